/*
 * Maps seven LinqToDB row classes: six for product data (containers, barcodes, cooking times,
 * disabled sizes, size factors and tags) and the UsersRoles link. Every class gets generated
 * ADO.NET helpers and a Guid column, marked IsForeignKey, that names its owner. Decimal columns
 * carry two Column attributes, one per mapping configuration. As a result, the same class yields
 * numeric(29,4) under SqlCe and numeric(15,4) under SQLite.
 */
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities {
    using System;

    using global::LinqToDB;
    using global::LinqToDB.Data;
    using global::LinqToDB.DataProvider;
    using global::LinqToDB.DataProvider.SQLite;
    using global::LinqToDB.DataProvider.SqlCe;
    using global::LinqToDB.Mapping;

    using Brarovo.CashServer.LinqToDB.MemberAccessor;

    [Table("ProductsContainers")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductsContainersTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        /// <summary>
        /// ProductsBarcodes repeats this ProductId and ContainerNumber pair of columns, so its rows
        /// line up with container rows.
        /// </summary>
        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Name { get; set; }

        /// <summary>
        /// The attribute that applies depends on the configuration the mapping schema is built
        /// with. SqlCe gets numeric(29,4), with up to 25 digits before the point. SQLite gets
        /// numeric(15,4), with up to 11, so at most 99999999999.9999. Both keep four decimal
        /// places.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Weight { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Amount { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Gross { get; set; }

        [Column(CanBeNull = false)]
        public bool IsDefault { get; set; }
    }
    
    [Table("ProductsBarcodes")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductsBarcodesTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Barcode { get; set; }

        /// <summary>
        /// The barcode's BarcodeKind, stored as its integer value.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Kind { get; set; }
    }

    [Table("ProductsCookingTimes")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductsCookingTimesTableItem {
        /// <summary>
        /// ProductId is the primary key here, the only table in this file with one. So each product
        /// has at most one cooking-time row, while the other tables may hold many rows per product.
        /// </summary>
        [Column(IsPrimaryKey = true), IsForeignKey]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Normal and Peak are TimeSpan properties stored in bigint columns, with conversion going
        /// through the MemberMapper for TimeSpan.
        /// </summary>
        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan))]
        public TimeSpan Normal { get; set; }

        [Column(DataType = DataType.Int64, DbType = "bigint", CanBeNull = true), MemberMapper(typeof(TimeSpan))]
        public TimeSpan Peak { get; set; }
    }
    
    [Table("ProductsDisabledSizes")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductDisabledSizesTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public Guid SizeId { get; set; }
    }

    [Table("ProductsSizeFactors")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductSizeFactorsTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public Guid SizeId { get; set; }

        /// <summary>
        /// Amount and Factor follow the same per-configuration precision as the container decimals.
        /// </summary>
        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Amount { get; set; }

        [Column(DbType = "numeric(29,4)", Configuration = "SqlCe", CanBeNull = false)]
        [Column(DbType = "numeric(15,4)", Configuration = "SQLite", CanBeNull = false)]
        public decimal Factor { get; set; }
    }
    
    [Table("ProductsTags")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductTagsTableItem {
         [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public Guid ProductTagId { get; set; }
    }

    /// <summary>
    /// UsersRoles is the one link table here not owned by a product; it pairs a user id with a role
    /// id.
    /// </summary>
    [Table("UsersRoles")]
    [GenerateAdoNetHelpers]
    internal sealed class UsersRolesTableItem {
         [Column(CanBeNull = false), IsForeignKey]
        public Guid UserId { get; set; }

        [Column(CanBeNull = false)]
        public Guid RoleId  { get; set; }
    }
}
