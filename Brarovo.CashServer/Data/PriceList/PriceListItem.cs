/*
 * Immutable price list entry built from a PriceListItemDto, holding the base price, menu
 * inclusion, flyer flag, and optional per-category prices and inclusion flags. Per-category maps
 * are copied only when non-empty and stored as null otherwise. The properties then return shared
 * empty dictionaries, so callers never get null.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.PriceList
{
    internal sealed class PriceListItem : IPriceListItem
    {
        /// <summary>
        /// Shared by all instances as the fallback for the per-category properties.
        /// </summary>
        private static readonly IDictionary<Guid, decimal> EmptyPricesByCategories =
            new Dictionary<Guid, decimal>().AsReadOnly();

        private static readonly IDictionary<Guid, bool> EmptyIsIncludedInMenuByCategories =
            new Dictionary<Guid, bool>().AsReadOnly();

        private readonly Guid id;
        [DontSerializeIfDefaultValue]
        private readonly decimal? price;
        private readonly bool isIncludedInMenu;
        [DontSerializeIfDefaultValue]
        private readonly bool isFlyerProgram;
        [DontSerializeIfDefaultValue]
        private readonly IDictionary<Guid, decimal> pricesByCategories;
        [DontSerializeIfDefaultValue]
        private readonly IDictionary<Guid, bool> isIncludedInMenuByCategories;

        private PriceListItem()
        {
        }

        public PriceListItem(PriceListItemDto serverItem)
        {
            if (serverItem == null)
                throw new ArgumentNullException("serverItem");

            id = serverItem.Id;
            price = serverItem.Price;
            isFlyerProgram = serverItem.IsFlyerProgram;
            isIncludedInMenu = serverItem.Included;
            // Copying into a new Dictionary detaches the stored map from later changes to the
            // DTO's collection; null and empty sources both become null.
            pricesByCategories = serverItem.PricesForCategories != null && serverItem.PricesForCategories.Count > 0
                ? new Dictionary<Guid, decimal>(serverItem.PricesForCategories)
                : null;
            isIncludedInMenuByCategories = serverItem.IncludedForCategories != null && serverItem.IncludedForCategories.Count > 0
                ? new Dictionary<Guid, bool>(serverItem.IncludedForCategories)
                : null;
        }

        #region Public properties

        public Guid Id
        {
            get { return id; }
        }

        /// <summary>
        /// Null when the DTO gave no base price; per-category prices are kept separately.
        /// </summary>
        public decimal? Price
        {
            get { return price; }
        }

        public bool IsIncludedInMenu
        {
            get { return isIncludedInMenu; }
        }

        public bool IsFlyerProgram
        {
            get { return isFlyerProgram; }
        }

        public IDictionary<Guid, decimal> PricesByCategories
        {
            // Falls back to the shared empty map when nothing was stored, for example for an item
            // with no category prices.
            get { return pricesByCategories ?? EmptyPricesByCategories; }
        }

        public IDictionary<Guid, bool> IsIncludedInMenuByCategories
        {
            get { return isIncludedInMenuByCategories ?? EmptyIsIncludedInMenuByCategories; }
        }

        #endregion
    }
}
