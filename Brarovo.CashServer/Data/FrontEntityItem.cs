/*
 * Maps one row of the FrontEntities table, with the same columns as the Entities row: a Guid key
 * with a case-insensitive TEXT form under SQLite, a non-null type name of up to 4000 characters,
 * and a nullable serialized body in the Xml column, typed NText under SqlCe.
 */
using System;
using LinqToDB;
using Brarovo.Framework.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Запись
	/// </summary>
	[global::LinqToDB.Mapping.Table("FrontEntities")]
	[GenerateAdoNetHelpers]
	public sealed class FrontEntityItem : IEntity
	{
		public FrontEntityItem()
		{ }

		/// <summary>
		/// Fills all three columns at once and checks none of them, so a null type must be avoided
		/// because the Type column is declared non-null.
		/// </summary>
		public FrontEntityItem(Guid id, string type, string xml)
		{
			Id = id;
			Type = type;
			Xml = xml;
		}

		/// <summary>
		/// Идентификатор сущности
		/// </summary>
		[global::LinqToDB.Mapping.Column(Name = "Id", IsPrimaryKey = true)]
		[global::LinqToDB.Mapping.Column(Name = "Id", IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public Guid Id { get; set; }

		/// <summary>
		/// Тип сущности
		/// </summary>
		[global::LinqToDB.Mapping.Column(Name = "Type", DbType = "nvarchar(4000)", CanBeNull = false)]
		public string Type { get; set; }

		/// <summary>
		/// Сериализованная сущность
		/// </summary>
		[global::LinqToDB.Mapping.Column(Name = "Xml", DbType = "ntext", CanBeNull = true)]
		[global::LinqToDB.Mapping.Column(Name = "Xml", DbType = "ntext", CanBeNull = true, DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
		public string Xml { get; set; }
	}
}
