/*
 * Row of the Versions table holding the schema version. Current builds a new row with version 2,
 * and IsCurrent checks a loaded row against that value.
 */
using LinqToDB.Mapping;

using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Sync.DataManager
{
	[Table(Name = "Versions")]
	[GenerateAdoNetHelpers]
	internal sealed class DatabaseVersion
	{
		private const int CurrentVersion = 2;

		public static DatabaseVersion Current => new DatabaseVersion { Version = CurrentVersion };

		public bool IsCurrent => Version == CurrentVersion;

		[Column(IsPrimaryKey = true)]
		public int Version { get; set; }
	}
}
