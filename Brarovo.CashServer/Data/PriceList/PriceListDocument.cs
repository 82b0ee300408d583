/*
 * Wraps a menu change document and its items as a read-only price list. Header fields are taken
 * over as they are, items are indexed by product, size and combo ids, and a second index groups
 * the same items by product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.PriceList
{
    internal sealed class PriceListDocument : IPriceListDocument
    {
        public PriceListDocument(MenuChangeDocument document, IReadOnlyList<MenuChangeDocumentItem> items)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            Id = document.Id;
            Name = document.Name;
            DateFrom = document.DateFrom;
            DateTo = document.DateTo;

            Dictionary<TimeInterval, List<DayOfWeek>> intervals = document.Intervals;
            // Intervals stays null when the document has none; otherwise each list of days is
            // exposed as a read-only collection.
            Intervals = intervals?.ToDictionary(kvp => (ITimeInterval)kvp.Key, kvp => (IReadOnlyCollection<DayOfWeek>)kvp.Value);

            // Items with equal keys make ToDictionary throw ArgumentException, so each combination
            // of product, size, combo group and combo size must appear only once.
            Items = items.ToDictionary(
                item => new PriceListItemKey(item.Product, item.ProductSize, item.ComboGroupId, item.ComboSizeId),
                item => new Services.Data.PriceList.PriceListItem(
                    item.Id,
                    item.IsIncludedInMenu,
                    item.Price,
                    item.IsTaxCategoryOverridden,
                    item.TaxCategory,
                    item.CategoriesWithNonBaseMenuInclusion,
                    item.PricesByCategories,
                    item.IsFlyerProgram)
            );

            // Built from Items, so both indexes hold the same item objects. A product with several
            // sizes or combo entries gets all of them in one collection.
            ItemsByProduct = Items
                .GroupBy(kvp => kvp.Key.Product, kvp => kvp.Value)
                .ToDictionary(group => group.Key, group => (IReadOnlyCollection<Services.Data.PriceList.PriceListItem>)group.ToList());
        }

        public Guid Id { get; }
        public string Name { get; }
        public DateTime DateFrom { get; }
        public DateTime DateTo { get; }
        public IReadOnlyDictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>> Intervals { get; }
        public IReadOnlyDictionary<PriceListItemKey, Services.Data.PriceList.PriceListItem> Items { get; }
        public IReadOnlyDictionary<IProduct, IReadOnlyCollection<Services.Data.PriceList.PriceListItem>> ItemsByProduct { get; }
    }
}
