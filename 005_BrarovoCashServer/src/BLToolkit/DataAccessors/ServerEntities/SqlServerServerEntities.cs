/*
 * Declares the row classes for server-side child and link tables, such as permissions, modifiers,
 * product details, rate schedules and user roles. Each class carries a parent Guid marked
 * IsForeignKey, and GenerateResultSetHelpers is applied to each. ProductsFoodValues and
 * ProductsCookingTimes declare ProductId as the primary key, so they allow one row per product.
 * The other classes declare no primary key and can hold several rows per parent. Every TimeSpan
 * property is stored in a bigint column through GenericMemberMapper.
 */
using System;
using System.Data.Linq.Mapping;
using BLToolkit.Mapping;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Brarovo.Data;
using Guid = System.Guid;

// ReSharper disable CheckNamespace

namespace Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities
{
    /// <summary>
    /// Stores one row for each owner and permission string, with its PermissionState. All three
    /// columns are required.
    /// </summary>
    [Table(Name = "Permissions")]
    [GenerateResultSetHelpers]
    internal sealed class PermissionsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid PermissionOwnerId { get; set; }
        [Column(CanBeNull = false)]
        public string Permission { get; set; }
        /// <summary>
        /// The PermissionState enum is stored directly in the column.
        /// </summary>
        [Column(CanBeNull = false)]
        public PermissionState PermissionState { get; set; }
    }

    /// <summary>
    /// Links a product to a single modifier product, with minimum, maximum, free-of-charge and
    /// default amounts, a rank and a splittable flag. All of these columns are required.
    /// </summary>
    [Table(Name = "SimpleModifiers")]
    [GenerateResultSetHelpers]
    internal sealed class SimpleModifiersTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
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

    /// <summary>
    /// Links a product to a whole modifier group rather than to one product. Compared with
    /// SimpleModifiers, this table has no DefaultAmount column.
    /// </summary>
    [Table(Name = "GroupModifiers")]
    [GenerateResultSetHelpers]
    internal sealed class GroupModifiersTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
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

    /// <summary>
    /// Per-product settings for one modifier product inside a modifier group. Unlike the group
    /// table, it has DefaultAmount and a HideIfDefaultAmount flag, and it has no Rank or
    /// IsSplittable.
    /// </summary>
    [Table(Name = "ChildModifiers")]
    [GenerateResultSetHelpers]
    internal sealed class ChildModifiersTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid ProductGroupId { get; set; }
        [Column(CanBeNull = false)]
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
        public bool HideIfDefaultAmount { get; set; }
    }

    /// <summary>
    /// Addition rows keyed by product, modifier group and modifier product.
    /// </summary>
    [Table(Name = "ModifierSchemaAdditions")]
    [GenerateResultSetHelpers]
    internal sealed class ModifierSchemaAdditionsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid ModifierProductGroupId { get; set; }
        [Column(CanBeNull = false)]
        public Guid ModifierProductId { get; set; }
        [Column(CanBeNull = false)]
        public int FreeOfChargeAmount { get; set; }
        [Column(CanBeNull = false)]
        public int DefaultAmount { get; set; }
        /// <summary>
        /// MinimumAmount and MaximumAmount are nullable here, unlike in every other modifier table
        /// in this file, so an addition row may leave them unset.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? MinimumAmount { get; set; }
        [Column(CanBeNull = true)]
        public int? MaximumAmount { get; set; }
    }

    /// <summary>
    /// A pure link table: each row pairs a product with one restaurant section.
    /// </summary>
    [Table(Name = "ProductsExcludedSections")]
    [GenerateResultSetHelpers]
    internal sealed class ProductsExcludedSectionsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid RestaurantSectionId { get; set; }
    }

    /// <summary>
    /// ProductId is the primary key, so a product has at most one row of fat, protein, carbohydrate
    /// and caloricity values. All four values are required decimals.
    /// </summary>
    [Table(Name = "ProductsFoodValues")]
    [GenerateResultSetHelpers]
    internal sealed class ProductsFoodValuesTableItem
    {
        [Column(IsPrimaryKey = true), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public decimal Fat { get; set; }
        [Column(CanBeNull = false)]
        public decimal Protein { get; set; }
        [Column(CanBeNull = false)]
        public decimal Carbohydrate { get; set; }
        [Column(CanBeNull = false)]
        public decimal Caloricity { get; set; }
    }

    /// <summary>
    /// Schedule settings keyed by product.
    /// </summary>
    [Table(Name = "RatesSchedulesSettings")]
    [GenerateResultSetHelpers]
    internal sealed class RatesSchedulesSettingsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public bool IsRelative { get; set; }
        /// <summary>
        /// MinimumDuration may be NULL, while DurationStep is required. Both are bigint columns
        /// converted to TimeSpan by GenericMemberMapper, so the nullable one uses the TimeSpan?
        /// mapper.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan?>))]
        public TimeSpan? MinimumDuration { get; set; }
        [Column(CanBeNull = false, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan>))]
        public TimeSpan DurationStep { get; set; }
    }

    /// <summary>
    /// Each row assigns a rate service product to one weekday interval of a product's schedule.
    /// </summary>
    [Table(Name = "RatesSchedulesRates")]
    [GenerateResultSetHelpers]
    internal sealed class RatesSchedulesRatesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid RateServiceProductId { get; set; }
        /// <summary>
        /// IntervalDay is stored as the DayOfWeek enum. IntervalBegin and IntervalEnd are required
        /// bigint columns mapped to TimeSpan.
        /// </summary>
        [Column(CanBeNull = false)]
        public DayOfWeek IntervalDay { get; set; }
        [Column(CanBeNull = false, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan>))]
        public TimeSpan IntervalBegin { get; set; }
        [Column(CanBeNull = false, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan>))]
        public TimeSpan IntervalEnd { get; set; }
    }

    /// <summary>
    /// One row per numbered container of a product. Name, weight, amount, gross and the IsDefault
    /// flag are all required.
    /// </summary>
    [Table(Name = "ProductsContainers")]
    [GenerateResultSetHelpers]
    internal sealed class ProductsContainersTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }
        [Column(CanBeNull = false)]
        public string Name { get; set; }
        [Column(CanBeNull = false)]
        public decimal Weight { get; set; }
        [Column(CanBeNull = false)]
        public decimal Amount { get; set; }
        [Column(CanBeNull = false)]
        public decimal Gross { get; set; }
        [Column(CanBeNull = false)]
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// Carries the same ProductId and ContainerNumber pair as ProductsContainersTableItem, plus a
    /// required barcode string.
    /// </summary>
    [Table(Name = "ProductsBarcodes")]
    [GenerateResultSetHelpers]
    internal sealed class ProductsBarcodesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public int ContainerNumber { get; set; }
        [Column(CanBeNull = false)]
        public string Barcode { get; set; }
    }

    /// <summary>
    /// ProductId is the primary key, so a product has at most one pair of Normal and Peak times.
    /// Both are required bigint columns mapped to TimeSpan.
    /// </summary>
    [Table(Name = "ProductsCookingTimes")]
    [GenerateResultSetHelpers]
    internal sealed class ProductsCookingTimesTableItem
    {
        [Column(IsPrimaryKey = true), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan>))]
        public TimeSpan Normal { get; set; }
        [Column(CanBeNull = false, DbType = "bigint"), MemberMapper(typeof(GenericMemberMapper<TimeSpan>))]
        public TimeSpan Peak { get; set; }
    }

    /// <summary>
    /// Link rows in the ProductsDisabledSizes table, one per product and size pair.
    /// </summary>
    [Table(Name = "ProductsDisabledSizes")]
    [GenerateResultSetHelpers]
    internal sealed class ProductDisabledSizesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid SizeId { get; set; }
    }

    /// <summary>
    /// Stored in ProductsSizeFactors. Each product and size pair carries a required Amount and
    /// Factor.
    /// </summary>
    [Table(Name = "ProductsSizeFactors")]
    [GenerateResultSetHelpers]
    internal sealed class ProductSizeFactorsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid SizeId { get; set; }
        [Column(CanBeNull = false)]
        public decimal Amount { get; set; }
        [Column(CanBeNull = false)]
        public decimal Factor { get; set; }
    }

    /// <summary>
    /// Stored in ProductsTags. Each row pairs a product with one tag.
    /// </summary>
    [Table(Name = "ProductsTags")]
    [GenerateResultSetHelpers]
    internal sealed class ProductTagsTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }
        [Column(CanBeNull = false)]
        public Guid ProductTagId { get; set; }
    }

    /// <summary>
    /// Link rows, one per user and role pair. UserId is the column marked IsForeignKey.
    /// </summary>
    [Table(Name = "UsersRoles")]
    [GenerateResultSetHelpers]
    internal sealed class UsersRolesTableItem
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid UserId { get; set; }
        [Column(CanBeNull = false)]
        public Guid RoleId { get; set; }
    }
}
