/*
 * Maps the Plugins table for LinqToDB with one row per plugin, and is marked for ADO.NET helper
 * generation.
 */
namespace Brarovo.CashServer.Plugins
{
	[global::LinqToDB.Mapping.Table(Name = "Plugins")]
	[Brarovo.CashServer.LinqToDB.AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class PluginMetadata
	{
		#region Properties

		/// <summary>
		/// Name is the primary key, so two plugins cannot share one name.
		/// </summary>
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true, DbType = "nvarchar(4000)", CanBeNull = false)]
		public string Name { get; set; }
		
		[global::LinqToDB.Mapping.Column(DbType = "nvarchar(4000)", CanBeNull = false)]
		public string FileName { get; set; }
		
		[global::LinqToDB.Mapping.Column(DbType = "nvarchar(4000)", CanBeNull = false)]
		public string TypeName { get; set; }

		[global::LinqToDB.Mapping.Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string ApiVersion { get; set; }
		
		/// <summary>
		/// ModuleId and RestartOnCrash map to nullable types and may hold no value, while the four
		/// string columns are declared with CanBeNull false.
		/// </summary>
		[global::LinqToDB.Mapping.Column]
		public int? ModuleId { get; set; }

		[global::LinqToDB.Mapping.Column]
		public bool IsSingleInstance { get; set; }

		[global::LinqToDB.Mapping.Column]
		public bool? RestartOnCrash { get; set; }

		[global::LinqToDB.Mapping.Column]
		public long LastWrite { get; set; }

		#endregion
	}
}
