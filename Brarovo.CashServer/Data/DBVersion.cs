/*
 * Maps two row shapes onto the same DBVersion table through LinqToDB. DBAndAppVersion reads the
 * key together with a nullable AppVersion text column, while DBVersion reads only the key and also
 * holds the CurrentVersion constant. In both classes the Guid key has a general mapping plus one
 * used only under SQLite.
 */
using System;
using LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data
{
	[global::LinqToDB.Mapping.Table("DBVersion")]
	[GenerateAdoNetHelpers]
	public sealed class DBAndAppVersion
	{
		public DBAndAppVersion()
		{
		}

		public DBAndAppVersion(Guid dbVersion)
		{
			Id = dbVersion;
		}

		/// <summary>
		/// Under the SQLite configuration the key is stored as TEXT with NOCASE collation, so
		/// stored GUID strings compare the same whatever their letter case.
		/// </summary>
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true)]
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid Id { get; set; }
		[global::LinqToDB.Mapping.Column(DbType = "nvarchar(255)", CanBeNull = true)]
		public string AppVersion { get; set; }
	}

	[global::LinqToDB.Mapping.Table("DBVersion")]
	[GenerateAdoNetHelpers]
	public sealed class DBVersion
	{
		public DBVersion()
		{
		}
		public DBVersion(Guid dbVersion)
		{
			Id = dbVersion;
		}

		/// <summary>
		/// Текущая версия БД
		/// </summary>
		public static readonly Guid CurrentVersion = new Guid("12373E55-FC33-42FE-BFE1-8290F79A6F37");

		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true)]
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid Id { get; set; }
	}

}
