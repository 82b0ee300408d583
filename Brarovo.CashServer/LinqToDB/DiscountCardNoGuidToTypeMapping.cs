/*
 * Maps rows of the DiscountCards table for LINQ to DB. Guid columns become TEXT under SQLite, and
 * the CardDiscountTypeId and PriceCategoryId columns are read into Type and PriceCategory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    [Table(Name = "DiscountCards")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    internal sealed class DiscountCardNoGuidToTypeMapping
    {
        /// <summary>
        /// This is the primary key, stored as TEXT under SQLite.
        /// </summary>
        [Column(IsPrimaryKey = true), Column(IsPrimaryKey = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid Id { get; set; }

        /// <summary>
        /// Revision and Deleted are non-null, so every row must carry both.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Revision { get; set; }

        [Column(CanBeNull = false)]
        public bool Deleted { get; set; }

        /// <summary>
        /// Номер карты
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Card { get; set; }

        /// <summary>
        /// The owner name is kept as two nullable strings, a value and a resource id, of up to 4000
        /// characters each.
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string OwnerNameValue { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string OwnerNameResourceId { get; set; }

        /// <summary>
        /// Тип карты
        /// </summary>
        [Column(Name = "CardDiscountTypeId", CanBeNull = true, DbType = "uniqueidentifier"), Column(Name = "CardDiscountTypeId", CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? Type { get; set; }

        /// <summary>
        /// Ценовая категория
        /// </summary>
        [Column(Name = "PriceCategoryId", CanBeNull = true, DbType = "uniqueidentifier"), Column(Name = "PriceCategoryId", CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? PriceCategory { get; set; }
    }
}
