namespace Brarovo.CashServer.Data.PriceList
{
    using System;
    using System.Collections.Generic;

    using global::LinqToDB;
    using global::LinqToDB.Mapping;

    using Brarovo.CashServer.LinqToDB;
    using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Data;

    /// <summary>
    /// Document item.
    /// </summary>
    [TableAttribute(Name = "MenuChangeDocumentItems")]
    [GenerateAdoNetHelpers]
    public sealed class MenuChangeDocumentItem
    {
        /// <summary>
        /// Gets or sets ID.
        /// </summary>
        [ColumnAttribute(CanBeNull = false, DbType = "uniqueidentifier", IsPrimaryKey = true)]
        [ColumnAttribute(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", IsPrimaryKey = true, Configuration = "SQLite")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets document ID.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid DocumentId { get; set; }

        /// <summary>
        /// Gets or sets product.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IProduct))]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public IProduct Product { get; set; }

        /// <summary>
        /// Gets or sets product size.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IProductSize))]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public IProductSize ProductSize { get; set; }

        /// <summary>
        /// Gets or sets include to menu flag.
        /// </summary>
        [Column]
        public bool IsIncludedInMenu { get; set; }

        /// <summary>
        /// Gets or sets price.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [ColumnAttribute(CanBeNull = true, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal? Price { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether tax category is overridden.
        /// </summary>
        [Column]
        public bool IsTaxCategoryOverridden { get; set; }

        /// <summary>
        /// Gets or sets tax category.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [MemberMapper(typeof(ITaxCategory))]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public ITaxCategory TaxCategory { get; set; }

        /// <summary>
        /// Gets list of categories with different from item inclusion to menu.
        /// </summary>
        public List<Guid> CategoriesWithNonBaseMenuInclusion { get; private set; }

        /// <summary>
        /// Gets or sets raw list of categories with different from item inclusion to menu.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "ntext")]
        [ColumnAttribute(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe")]
        public string CategoriesWithNonBaseMenuInclusionString
        {
            // Warning: LINQ2DB serializes empty collections as Nulls and after deserialization we get Null
            // instead of the initial collection
            get { return CategoriesWithNonBaseMenuInclusion == null ? null : SimpleCacheItem.Serialize(CategoriesWithNonBaseMenuInclusion); }
            // A null or missing value yields a null list rather than an empty one, so readers must
            // treat null as "no category differs from the base inclusion".
            set { CategoriesWithNonBaseMenuInclusion = SimpleCacheItem.Deserialize<List<Guid>>(value); }
        }

        /// <summary>
        /// Gets dictionary category ID - price.
        /// </summary>
        public Dictionary<Guid, decimal> PricesByCategories { get; private set; }

        /// <summary>
        /// Gets or sets raw dictionary category ID - price.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "ntext")]
        [ColumnAttribute(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe")]
        public string PricesByCategoriesString
        {
            set
            {
                // The dictionary is stored only when non-empty; a null here means no per-category
                // price overrides, and the getter then writes a null column.
                PricesByCategories = SimpleCacheItem.Deserialize<Dictionary<Guid, decimal>>(value);
            }
            // Warning: LINQ2DB serializes empty collections as Nulls and after deserialization we get Null
            // instead of the initial collection
            get { return PricesByCategories == null ? null : SimpleCacheItem.Serialize(PricesByCategories); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether item is from Flyer program.
        /// </summary>
        [Column]
        public bool IsFlyerProgram { get; set; }

        /// <summary>
        /// Gets or sets combo group ID.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ComboGroupId { get; set; }

        /// <summary>
        /// Gets or sets combo size ID.
        /// </summary>
        [ColumnAttribute(CanBeNull = true, DbType = "uniqueidentifier")]
        [ColumnAttribute(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? ComboSizeId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuChangeDocumentItem"/> this object is needed for LINQ2DB.
        /// </summary>
        public MenuChangeDocumentItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuChangeDocumentItem"/> from key and dto.
        /// </summary>
        /// <param name="priceListItemKey">Price list item key.</param>
        /// <param name="priceListItemDto">Price list item dto.</param>
        /// <exception cref="ArgumentNullException"><paramref name="priceListItemKey"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="priceListItemDto"/> is null.</exception>
        /// <exception cref="ArgumentException"> if Document id of price list item dto is null</exception>
        public MenuChangeDocumentItem(PriceListItemKey priceListItemKey, PriceListItemDto priceListItemDto)
        {
            // Both arguments are dereferenced below, so the checks come before any field is
            // assigned and no half-built item is returned.
            if (priceListItemKey == null)
            {
                throw new ArgumentNullException("priceListItemKey");
            }
            if (priceListItemDto == null)
            {
                throw new ArgumentNullException("priceListItemDto");
            }
            // DocumentId is a non-nullable Guid, so a missing document id is rejected instead of
            // being silently stored as Guid.Empty.
            if (!priceListItemDto.DocumentId.HasValue)
            {
                throw new ArgumentException(string.Format("Document id of price list item [{0}] is null.", priceListItemDto.Id), "priceListItemDto");
            }

            Id = priceListItemDto.Id;
            DocumentId = priceListItemDto.DocumentId.Value;
            // Product is resolved from the key, not the dto; the key's product must be non-null,
            // while size, combo group and combo size may be absent.
            Product = ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<global::Brarovo.CashServer.Data.Product>(priceListItemKey.Product.Id);
            ProductSize = priceListItemKey.ProductSize == null
                              ? null
                              : ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<global::Brarovo.CashServer.Data.ProductSize>(priceListItemKey.ProductSize.Id);
            IsIncludedInMenu = priceListItemDto.Included;
            Price = priceListItemDto.Price;
            // The override flag and the category are copied independently, so an item can hold a
            // category while the flag is false, or the reverse.
            IsTaxCategoryOverridden = priceListItemDto.TaxCategory.Enabled;
            TaxCategory = priceListItemDto.TaxCategory.Value == null
                              ? null
                              : ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<ITaxCategory>(priceListItemDto.TaxCategory.Value.Id);

            // Only categories whose inclusion differs from the item's own flag are kept. Example:
            // Included is true and the map is {A: true, B: false}, so only B is stored.
            CategoriesWithNonBaseMenuInclusion = GetCategoriesWithNonBaseMenuInclusion(priceListItemDto.Included, priceListItemDto.IncludedForCategories);

            // An empty source map is stored as null to match what the serialized column reads back
            // as; the copy keeps later changes to the dto from reaching this item.
            PricesByCategories = priceListItemDto.PricesForCategories != null && priceListItemDto.PricesForCategories.Count > 0
                                     ? new Dictionary<Guid, decimal>(priceListItemDto.PricesForCategories)
                                     : null;

            IsFlyerProgram = priceListItemDto.IsFlyerProgram;
            // The combo group column is non-nullable in the class, so a missing group is written
            // as Guid.Empty, while a missing combo size stays null.
            ComboGroupId = priceListItemKey.ComboGroup?.Id ?? Guid.Empty;
            ComboSizeId = priceListItemKey.ComboSize?.Id;
        }

        /// <summary>
        /// Returns null both for no input and for no differing entries, so the list is never empty
        /// and the serialized column never holds an empty list.
        /// </summary>
        private static List<Guid> GetCategoriesWithNonBaseMenuInclusion(bool baseInclusion, Dictionary<Guid, bool> includedForCategories)
        {
            if (includedForCategories == null || includedForCategories.Count == 0)
            {
                return null;
            }

            var values = new List<Guid>();

            foreach (var singleInclusion in includedForCategories)
            {
                if (singleInclusion.Value != baseInclusion)
                {
                    values.Add(singleInclusion.Key);
                }
            }

            // An all-matching map carries no information beyond the base flag, so it is collapsed
            // to null like an empty one.
            if (values.Count == 0)
            {
                return null;
            }

            return values;
        }
    }
}
