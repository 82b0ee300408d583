/*
 * Maps rows of the GroupModifiers table, which link a product (ProductId) to a product group
 * (ProductGroupId) with integer amount limits, a rank and a splittable flag; every column is
 * declared non-nullable.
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
	[Table(Name = "GroupModifiers")]
	[GenerateAdoNetHelpers]
	public sealed class GroupModifiersTableItem
	{
		/// <summary>
		/// Under the SQLite configuration the second Column replaces the first: the Guid is stored
		/// as TEXT and the column is created with COLLATE NOCASE, so comparisons ignore letter
		/// case.
		/// </summary>
		[Column(CanBeNull = false)]
		[IsForeignKey]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid ProductId { get; set; }

		[Column(CanBeNull = false)]
		[Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public Guid ProductGroupId { get; set; }

		[Column(CanBeNull = false)]
		public int MinimumAmount { get; set; }

		[Column(CanBeNull = false)]
		public int MaximumAmount { get; set; }

		[Column(CanBeNull = false)]
		public int FreeOfChargeAmount { get; set; }

		[Column(CanBeNull = false)]
		public int Rank { get; set; }

		[Column(CanBeNull = false)]
		public bool IsSplittable { get; set; }
	}
}
