/*
 * Answers price, menu-inclusion, tax-category and price-list-document queries for products and
 * order entries by passing them to an in-memory PriceList, using the current time when no pricing
 * time is given. Init loads that PriceList from storage under a lock and rebuilds the
 * item/document indexes. It then creates a PeriodNotifications whose PricesChanged stream is
 * forwarded into the changes subject. Update does nothing until Init has set periodNotifications,
 * then runs a full or partial update under the same lock. Observers receive changed item keys
 * either directly or through a shared stream moved to the main-thread scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;
using Brarovo.Data;
using PriceListItemKey = Brarovo.CashServer.Services.Data.PriceList.PriceListItemKey;

namespace Brarovo.CashServer.Services
{
    sealed internal partial class PriceListService : ServiceBase, IPriceListService, IInitable, IDisposable
    {
        /// <summary>
        /// Serializes Init, Update and Dispose so the priceList reference, both indexes and
        /// periodNotifications are replaced together; the query methods read priceList without
        /// taking this lock.
        /// </summary>
        private readonly object syncObj = new object();

        /// <summary>
        /// Starts as an empty PriceList so queries made before Init still have an object to read;
        /// Init swaps in a whole new instance rather than changing this one.
        /// </summary>
        private PriceList priceList = new PriceList();

        /// <summary>
        /// Gets the key collections pushed by periodNotifications.PricesChanged once Init
        /// subscribes it, and is exposed unchanged through the explicit IPriceListService.Changes.
        /// </summary>
        private readonly Subject<IReadOnlyCollection<PriceListItemKey>> changes = new Subject<IReadOnlyCollection<PriceListItemKey>>();
        IObservable<IReadOnlyCollection<PriceListItemKey>> IPriceListService.Changes => changes;

        /// <summary>
        /// Shared through Publish/RefCount: one subscription to the subject exists while at least
        /// one observer is attached, and it is dropped when the last one leaves.
        /// </summary>
        public IObservable<IReadOnlyCollection<PriceListItemKey>> ChangesOnDispatcherThread { get; }

        /// <summary>
        /// Index from each price-list item id to the id of the document holding it, rebuilt by
        /// FillIndexes.
        /// </summary>
        private readonly IDictionary<Guid, Guid> itemIdToDocumentId = new Dictionary<Guid, Guid>(GuidComparer.Default);
        /// <summary>
        /// Reverse index from each document id to its item ids; documents with no items still get
        /// an empty set.
        /// </summary>
        private readonly IDictionary<Guid, HashSet<Guid>> documentToItems = new Dictionary<Guid, HashSet<Guid>>(GuidComparer.Default);

        private PeriodNotifications periodNotifications;

        /// <summary>
        /// Casts to the concrete EntitiesManager to reach its storage; any other IEntitiesManager
        /// implementation makes this throw InvalidCastException.
        /// </summary>
        private static EntitiesStorage Storage => ((EntitiesManager)EntitiesManager).Storage;
        private static IEntitiesManager EntitiesManager => Services.EntitiesManager;

        public PriceListService(IMainThreadDispatcher mainThreadDispatcher, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            // Without a service provider mainThreadDispatcher is never touched, and observers get
            // changes on whatever thread raised them.
            if (serviceProvider == null)
            {
                ChangesOnDispatcherThread = changes.Publish().RefCount();
            }
            else
            {
                ChangesOnDispatcherThread = changes.ObserveOn(mainThreadDispatcher.MainThreadScheduler).Publish().RefCount();
            }
        }

        /// <summary>
        /// Unpacks the PriceList pair into a tuple; after Init it holds the stored revision and
        /// target day, or -1 and null when storage has no version record.
        /// </summary>
        public (int, DateTime?) RevisionToTargetDay
        {
            get
            {
                var revisionToTargetDay = priceList.RevisionToTargetDay;
                return (revisionToTargetDay.First, revisionToTargetDay.Second);
            }
        }

        /// <summary>
        /// Price resolution order: the category price when a category is given, then the general
        /// price-list price, then the product's SalePrice. For example, no category and no
        /// price-list entry for the key gives SalePrice. The size is coerced first so the key uses
        /// a valid size.
        /// </summary>
        public decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            var priceListItemKey = GetPriceListItemKey(product, validProductSize);
            decimal? priceForCategory = null;

            if (priceCategory != null)
            {
                priceForCategory = priceList.GetPriceForCategory(pricingTime ?? DateTime.Now, priceListItemKey, priceCategory, priceListDocumentId);
            }

            return priceForCategory ?? priceList.GetPrice(pricingTime ?? DateTime.Now, priceListItemKey, priceListDocumentId) ?? priceListItemKey.Product.SalePrice;
        }

        /// <summary>
        /// An unavailable size returns false without asking the price list; unlike GetPrice, the
        /// size is not coerced here.
        /// </summary>
        public bool GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
        {
            if (!product.IsProductSizeAvailable(productSize))
            {
                return false;
            }

            return priceList.GetIncludedInMenu(pricingTime ?? DateTime.Now,
                GetPriceListItemKey(product, productSize), restaurantSection, priceCategory, priceListDocumentId);
        }

        /// <summary>
        /// Product-level check: the product itself goes to the price list instead of a
        /// size-specific key.
        /// </summary>
        public bool GetIncludedInMenu(IProduct product, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return priceList.GetIncludedInMenu(pricingTime ?? DateTime.Now, product, restaurantSection, priceCategory, priceListDocumentId);
        }

        /// <summary>
        /// Modifiers get their size coerced instead of rejected, while other products with an
        /// unavailable size return false; a null answer from the price list is passed through.
        /// </summary>
        public bool? GetIncludedInMenuByPriceList(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, Guid? priceListDocumentId, DateTime? pricingTime)
        {
            if (product.Type == ProductType.MODIFIER)
            {
                productSize = product.CoerceProductSize(productSize);
            }
            else if (!product.IsProductSizeAvailable(productSize))
            {
                return false;
            }

            return priceList.GetIncludedInMenuByPriceList(pricingTime ?? DateTime.Now, GetPriceListItemKey(product, productSize), priceCategory, priceListDocumentId);
        }

        /// <summary>
        /// First asks about the default or first available size with no category, and tries the
        /// categories in order only when that answer is explicitly false. A null first answer is
        /// returned without trying any category. Example: first answer false, categories A then B,
        /// A gives null and B gives false, so the result is false, because the last answer wins
        /// unless one is true.
        /// </summary>
        public bool? GetIncludedInMenu(IProduct product, IEnumerable<IClientPriceCategory> priceCategories)
        {
            var size = product.GetDefaultOrFirstAvailableProductSize();
            var included = priceList.GetIncludedInMenuByPriceList(DateTime.Now, GetPriceListItemKey(product, size), null);
            if (included == false && priceCategories != null)
            {
                foreach (var category in priceCategories)
                {
                    included = priceList.GetIncludedInMenuByPriceList(DateTime.Now, GetPriceListItemKey(product, size), category);

                    if (included == true) break; // если хоть по одной из перечисленных категорий товар есть в меню, то прерываем итерацию
                }
            }

            return included;
        }

        /// <summary>
        /// Always evaluated at the current time, with no pricing-time override.
        /// </summary>
        public bool IsFlyerProgram(IProduct product, IProductSize productSize, Guid? priceListDocumentId)
        {
            if (!product.IsProductSizeAvailable(productSize))
            {
                return false;
            }

            return priceList.IsFlyerProgram(DateTime.Now, GetPriceListItemKey(product, productSize), priceListDocumentId);
        }

        /// <summary>
        /// Precedence: FixedPrice, then PredefinedPrice unless updatePredefinedPrice is true, then
        /// OpenPrice or the rounded price-list price for product items, then Cost for time-pay
        /// services, and otherwise the price-list lookup for the dish with SalePrice as fallback.
        /// Only the product-item lookup path is rounded.
        /// </summary>
        public decimal GetPriceWithCategory(IDishOrderEntry orderEntry, IProductSize productSize, IClientPriceCategory priceCategory, DateTime? pricingTime, bool updatePredefinedPrice = false)
        {
            if (orderEntry == null)
            {
                throw new ArgumentNullException(nameof(orderEntry));
            }
            if (orderEntry.FixedPrice != null)
            {
                return orderEntry.FixedPrice.Value;
            }
            if (updatePredefinedPrice == false)
            {
                if (orderEntry.PredefinedPrice != null)
                {
                    return orderEntry.PredefinedPrice.Value;
                }
            }
            // For product items a set OpenPrice wins over any price-list lookup.
            if (orderEntry is IProductOrderItem productItem)
            {
                if (!productItem.OpenPrice.HasValue)
                {
                    return GetPriceIgnoringOpenPrice(productItem, priceCategory, pricingTime, updatePredefinedPrice);
                }

                return productItem.OpenPrice.Value;
            }
            if (orderEntry is ITimePayServiceOrderItem timePayServiceOrderItem)
            {
                return timePayServiceOrderItem.Cost;
            }
            var size = orderEntry.Dish.CoerceProductSize(productSize);
            // When a category is given, a missing category price falls straight back to SalePrice;
            // the general price is not tried, unlike in GetPrice.
            var productPrice = priceCategory != null ? priceList.GetPriceForCategory(pricingTime ?? DateTime.Now, new PriceListItemKey(orderEntry.Dish, size), priceCategory, orderEntry.PriceListDocumentId) : priceList.GetPrice(pricingTime ?? DateTime.Now, new PriceListItemKey(orderEntry.Dish, size), orderEntry.PriceListDocumentId);
            return productPrice ?? orderEntry.Dish.SalePrice;
        }

        /// <summary>
        /// Repeats the FixedPrice and PredefinedPrice checks so it gives the same precedence when
        /// called directly. The pricing time falls back from the argument to the item's PrintTime,
        /// and inside GetPrice to the current time. The result goes through
        /// CurrencySpecificMoneyRound.
        /// </summary>
        public decimal GetPriceIgnoringOpenPrice(IProductOrderItem productItem, IClientPriceCategory priceCategory, DateTime? orderPricingTime, bool updatePredefinedPrice = false)
        {
            if (productItem == null)
            {
                throw new ArgumentNullException(nameof(productItem));
            }
            if (productItem.FixedPrice != null)
            {
                return productItem.FixedPrice.Value;
            }
            if (updatePredefinedPrice == false)
            {
                if (productItem.PredefinedPrice != null)
                {
                    return productItem.PredefinedPrice.Value;
                }
            }
            var validProductSize = productItem.Dish.CoerceProductSize(productItem.ProductSize);
            return CurrencyHelper.CurrencySpecificMoneyRound(GetPrice(productItem.Dish, validProductSize, priceCategory, productItem.PriceListDocumentId, orderPricingTime ?? productItem.PrintTime), false);
        }

        /// <summary>
        /// A FixedVat on the entry wins over the price list: its TaxCategoryId is looked up among
        /// server entities, and a null id gives a null category.
        /// </summary>
        private ITaxCategory GetTaxCategory(IDishOrderEntry orderEntry, IProductSize productSize, DateTime? pricingTime, IOrderType orderType, TaxationSystem taxationSystem)
        {
            if (orderEntry == null)
            {
                throw new ArgumentNullException(nameof(orderEntry));
            }
            if (orderEntry.FixedVat != null)
            {
                var taxCategoryId = orderEntry.FixedVat.TaxCategoryId;
                return taxCategoryId.HasValue ? Services.ServerEntities.Get<ITaxCategory>(taxCategoryId.Value) : null;
            }
            var size = orderEntry.Dish.CoerceProductSize(productSize);
            return priceList.GetTaxCategory(pricingTime ?? DateTime.Now, new PriceListItemKey(orderEntry.Dish, size), orderEntry.PriceListDocumentId, orderType, taxationSystem);
        }

        /// <summary>
        /// Uses the current time and no specific document; the size is not coerced before the key
        /// is built.
        /// </summary>
        public ITaxCategory GetTaxCategory(IProduct product, IProductSize productSize, IOrderType orderType, TaxationSystem taxationSystem)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            return priceList.GetTaxCategory(DateTime.Now, new PriceListItemKey(product, productSize), null, orderType, taxationSystem);
        }

        public IPriceListDocument GetPriceListDocument(Guid? priceListDocumentId)
        {
            return priceList.GetPriceListDocument(priceListDocumentId);
        }

        public IList<IPriceListDocument> GetActivePriceListDocuments()
        {
            return GetActivePriceListDocuments(DateTime.Now);
        }

        /// <summary>
        /// Copies the result into a new List, so callers get a snapshot rather than a live
        /// sequence.
        /// </summary>
        public IList<IPriceListDocument> GetActivePriceListDocuments(DateTime currentTime)
        {
            return priceList.GetActivePriceListDocuments(currentTime).ToList<IPriceListDocument>();
        }

        public IPriceListDocument GetActivePriceListDocument(IProduct product, IProductSize productSize)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            return priceList.GetActivePriceListDocument(DateTime.Now, GetPriceListItemKey(product, validProductSize));
        }

        public IList<IPriceListDocument> GetTodayActivePriceListDocuments()
        {
            return priceList.GetTodayActivePriceListDocuments(DateTime.Now).ToList<IPriceListDocument>();
        }

        public IList<IPriceListDocument> GetTodayInactivePriceListDocuments()
        {
            return GetTodayInactivePriceListDocuments(DateTime.Now);
        }

        public IList<IPriceListDocument> GetTodayInactivePriceListDocuments(DateTime now)
        {
            return priceList.GetTodayInactivePriceListDocuments(now).ToList<IPriceListDocument>();
        }

        public IEnumerable<IPriceListDocument> GetTodayInactivePriceListDocuments(IProduct product, IProductSize productSize)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            return priceList.GetTodayInactivePriceListDocuments(DateTime.Now, GetPriceListItemKey(product, validProductSize));
        }

        public IPriceListDocument GetActiveBasePriceListDocument(IProduct product, IProductSize productSize)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            return priceList.GetActiveBasePriceListDocument(DateTime.Now, GetPriceListItemKey(product, validProductSize));
        }

        /// <summary>
        /// A document chosen by schedule is returned only if it contains the item key, and
        /// otherwise the result is null. The active base document is used only when no scheduled
        /// document was supplied and useBasePriceListDocument is true.
        /// </summary>
        public IPriceListDocument GetSelectedForOrderPriceListDocument(IProduct product, IProductSize productSize, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            if (selectedPriceListDocumentBySchedule != null)
            {
                if (selectedPriceListDocumentBySchedule.Items.ContainsKey(GetPriceListItemKey(product, validProductSize)))
                {
                    return selectedPriceListDocumentBySchedule;
                }
            }
            else if (useBasePriceListDocument)
            {
                return GetActiveBasePriceListDocument(product, validProductSize);
            }
            return null;
        }

        /// <summary>
        /// A missing document maps to Guid.Empty when base documents are allowed, and to null
        /// otherwise. For example, with no scheduled document, base allowed and no active base
        /// document for the item, the result is Guid.Empty.
        /// </summary>
        public Guid? GetSelectedForOrderPriceListDocumentId(IProduct product, IProductSize productSize, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument)
        {
            var validProductSize = product.CoerceProductSize(productSize);
            var priceListDocument = GetSelectedForOrderPriceListDocument(product, validProductSize, selectedPriceListDocumentBySchedule, useBasePriceListDocument);
            if (priceListDocument == null)
            {
                return useBasePriceListDocument ? Guid.Empty : null;
            }
            return priceListDocument.Id;
        }

        /// <summary>
        /// Only the product is required; a null size produces a key without a size.
        /// </summary>
        public PriceListItemKey GetPriceListItemKey(IProduct product, IProductSize productSize = null)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            return new PriceListItemKey(product, productSize);
        }

        public decimal? GetComboItemPrice(PriceListItemKey key, IClientPriceCategory priceCategory = null, DateTime? pricingTime = null)
        {
            return priceList.GetComboItemPrice(pricingTime ?? DateTime.Now, key, priceCategory);
        }

        public bool? GetComboItemIncludedInMenu(PriceListItemKey key, IClientPriceCategory priceCategory = null, DateTime? pricingTime = null)
        {
            return priceList.GetComboItemIncludedInMenu(pricingTime ?? DateTime.Now, key, priceCategory);
        }

        /// <summary>
        /// Walks the root item and its included children and checks each one with the root's
        /// productSize and the root's PrintTime. Modifiers use the price-list-only check, where an
        /// undetermined (null) answer counts as included. Each excluded entry adds its name,
        /// formatted together with the size name when a size was given.
        /// </summary>
        public IReadOnlyCollection<string> GetExcludedFromMenuOrderItemNames(IRootOrderItem orderItem, IProductSize productSize, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime? orderPricingTime)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            var result = new List<string>();
            // The projection captures orderItem.PrintTime from the root, so every child is priced
            // at the root's time when orderPricingTime is null.
            foreach (var item in orderItem.WithIncludedChildren().Select(e => new { Product = e, orderItem.PrintTime, Size = productSize }))
            {
                bool ok;
                if (item.Product.Dish.Type != ProductType.MODIFIER)
                {
                    ok = GetIncludedInMenu(item.Product.Dish, item.Size, restaurantSection, priceCategory, item.Product.PriceListDocumentId, orderPricingTime ?? item.PrintTime);
                }
                else
                {
                    ok = GetIncludedInMenuByPriceList(item.Product.Dish, item.Size, priceCategory, item.Product.PriceListDocumentId, orderPricingTime ?? item.PrintTime) ?? true;
                }
                if (!ok)
                {
                    result.Add(item.Size != null ? string.Format(OrderScreenLocalResources.ProductNameWithSizeFormat, item.Product.GetEntryName(), item.Size.Name) : item.Product.GetEntryName());
                }
            }
            return result;
        }

        /// <summary>
        /// Joins the per-root results in input order; only ICookingOrderItem roots supply a size,
        /// and other roots are checked with a null size.
        /// </summary>
        public IReadOnlyCollection<string> GetExcludedFromMenuOrderItemNames(IEnumerable<IRootOrderItem> orderItems, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory, DateTime? orderPricingTime)
        {
            if (orderItems == null)
            {
                throw new ArgumentNullException(nameof(orderItems));
            }
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            return (from dish in orderItems from name in GetExcludedFromMenuOrderItemNames(dish, (dish as ICookingOrderItem)?.ProductSize, restaurantSection, priceCategory, orderPricingTime) select name).ToList();
        }

        /// <summary>
        /// Runs under syncObj so it cannot overlap Init or Dispose, and it returns silently while
        /// periodNotifications is still null. Update types other than ALL and PARTIAL throw
        /// NotSupportedException.
        /// </summary>
        public void Update(PriceListUpdateDto priceListUpdateDto)
        {
            if (priceListUpdateDto == null)
            {
                throw new ArgumentNullException(nameof(priceListUpdateDto));
            }

            lock (syncObj)
            {
                if (periodNotifications == null) return;

                switch (priceListUpdateDto.UpdateType)
                {
                    case PriceListUpdateType.ALL:
                        FullUpdate(priceListUpdateDto);
                        break;
                    case PriceListUpdateType.PARTIAL:
                        PartialUpdate(priceListUpdateDto);
                        break;
                    default:
                        throw new NotSupportedException($"{nameof(PriceListUpdateType)} = {priceListUpdateDto.UpdateType} is not supported.");
                }
            }
        }

        /// <summary>
        /// Under the lock: reads the entities version, reads all documents and items, builds the
        /// PriceList (revision -1 and no target day when no version record exists), then rebuilds
        /// the indexes from that same instance before notifications start.
        /// </summary>
        public void Init()
        {
            lock (syncObj)
            {
                var pricesDao = Storage.GetEntitiesVersion();

                var documentsAndItemsDao = Storage.GetAllMenuChangeDocumentsAndItems();

                priceList = new PriceList(documentsAndItemsDao.First, documentsAndItemsDao.Second, pricesDao?.MenuChangeDocumentsRevision ?? -1, pricesDao?.MenuChangeDocumentsTargetDay);

                FillIndexes(priceList);

                periodNotifications = new PeriodNotifications();
                // Subscribing before the OnPriceListChanged call means any change that call emits
                // reaches changes and its observers.
                periodNotifications.PricesChanged.Subscribe(changes);

                periodNotifications.OnPriceListChanged(priceList);
            }
        }


        /// <summary>
        /// Disposes the period notifier under the lock; if Init never ran this does nothing.
        /// </summary>
        public void Dispose()
        {
            lock (syncObj)
            {
                periodNotifications?.Dispose();
            }
        }

        /// <summary>
        /// Clears both indexes and refills them from the given PriceList. Dictionary.Add throws
        /// ArgumentException if a document id repeats or an item id appears in two documents, which
        /// leaves the indexes only partly filled.
        /// </summary>
        private void FillIndexes(PriceList prices)
        {
            itemIdToDocumentId.Clear();
            documentToItems.Clear();

            foreach (var doc in prices.Documents)
            {
                // Adds the entry before walking the items, so the indexer on the next lines always
                // finds the set.
                documentToItems.Add(doc.Id, new HashSet<Guid>(GuidComparer.Default));

                foreach (var item in doc.Items)
                {
                    itemIdToDocumentId.Add(item.Value.Id, doc.Id);

                    documentToItems[doc.Id].Add(item.Value.Id);
                }
            }
        }
    }
}
