/*
 * Maps rows of the SimpleModifiers table, which link a product to one modifier product with
 * minimum, maximum, free-of-charge and default amounts, a rank and a splittable flag, all
 * non-nullable.
 */
using System;
using System.Data;
using System.Transactions;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
	[Table(Name = "SimpleModifiers")]
	[GenerateAdoNetHelpers]
	public sealed class SimpleModifiersTableItem
	{
		/// <summary>
		/// For SQLite the Guid is stored as TEXT and the column is created with COLLATE NOCASE, so
		/// ids match whatever their letter case.
		/// </summary>
		[Column(CanBeNull = false)]
		[IsForeignKey]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid ProductId { get; set; }

		/// <summary>
		/// The modifier id uses the same case-insensitive SQLite TEXT mapping as ProductId.
		/// </summary>
		[Column(CanBeNull = false)]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid ModifierProductId { get; set; }

		[Column(CanBeNull = false)]
		public int MinimumAmount { get; set; }

		[Column(CanBeNull = false)]
		public int MaximumAmount { get; set; }

		[Column(CanBeNull = false)]
		public int FreeOfChargeAmount { get; set; }

		[Column(CanBeNull = false)]
		public int DefaultAmount { get; set; }

		[Column(CanBeNull = false)]
		public int Rank { get; set; }

		[Column(CanBeNull = false)]
		public bool IsSplittable { get; set; }
	}
}
