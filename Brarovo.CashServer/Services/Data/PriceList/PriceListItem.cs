/*
 * An immutable price list entry for one id: menu inclusion, an optional price, a tax category
 * override, and per-category inclusion and price data. The constructor copies the category
 * collections into Guid-keyed sets and dictionaries using GuidComparer.Default, and stores null
 * instead of an empty copy. The two collection properties turn those nulls back into empty
 * collections, so they never return null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.PriceList
{
    public sealed class PriceListItem
    {
        public PriceListItem(Guid id, bool isIncludedInMenu, decimal? price, bool isTaxCategoryOverridden, ITaxCategory taxCategory, 
                             IReadOnlyCollection<Guid> categoriesWithNonBaseMenuInclusion, IDictionary<Guid, decimal> pricesByCategories,
                             bool isFlyerProgram)
        {
            Id = id;
            IsIncludedInMenu = isIncludedInMenu;
            Price = price;
            IsTaxCategoryOverridden = isTaxCategoryOverridden;
            TaxCategory = taxCategory;
            // Null and empty inputs both end up as null, so nothing is allocated for them. A
            // non-empty input is copied, which detaches the item from later changes to the
            // caller's collection.
            this.categoriesWithNonBaseMenuInclusion = categoriesWithNonBaseMenuInclusion != null && categoriesWithNonBaseMenuInclusion.Count > 0
                ? new HashSet<Guid>(categoriesWithNonBaseMenuInclusion, GuidComparer.Default)
                : null;
            this.pricesByCategories = pricesByCategories != null && pricesByCategories.Count > 0
                                          ? new Dictionary<Guid, decimal>(pricesByCategories, GuidComparer.Default)
                                          : null;
            IsFlyerProgram = isFlyerProgram;
        }

        private readonly IReadOnlyDictionary<Guid, decimal> pricesByCategories;
        private readonly IReadOnlyCollection<Guid> categoriesWithNonBaseMenuInclusion;

        public Guid Id { get; }
        public bool IsIncludedInMenu { get; }
        public decimal? Price { get; }
        public bool IsTaxCategoryOverridden { get; }
        public ITaxCategory TaxCategory { get; }
        /// <summary>
        /// Falls back to the shared empty array when no categories were stored.
        /// </summary>
        public IReadOnlyCollection<Guid> CategoriesWithNonBaseMenuInclusion => categoriesWithNonBaseMenuInclusion ?? Array.Empty<Guid>();
        public IReadOnlyDictionary<Guid, decimal> PricesByCategories => pricesByCategories ?? EmptyPricesByCategories;
        public bool IsFlyerProgram { get; }
        /// <summary>
        /// A single empty dictionary shared by every item whose category prices were null or empty.
        /// </summary>
        private static readonly IReadOnlyDictionary<Guid, decimal> EmptyPricesByCategories = new Dictionary<Guid, decimal>();
    }
}
