/*
 * Supplies product prices for order screens and caches each computed price under its price-list
 * item key. ProductPriceProvider owns the cache and the pricing parameters. It clears cached
 * entries when products, price lists, the price category, the price-list document choice or the
 * pricing time change. After every such clearing it signals PriceChangedObservable so that
 * consumers call GetPrice again. OrderProductPriceProvider wraps a provider from ModelFactoryBase
 * and feeds it the order's category and document choice, and ReserveOrderProductPriceProvider also
 * feeds it the reserve's date as pricing time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Model.Reserves;

namespace IxteMex.Model.Products.Menus.ProductPriceProviders {
    /// <summary>
    /// Поставщик цен продуктов для новых заказов.
    /// Работает на UI-потоке.
    /// </summary>
    /// <threadsafety static="false" instance="false"/>
    internal class OrderProductPriceProvider : IProductPriceProvider, IDisposable {
        /// <summary>
        /// Inner provider that does the real pricing; it is protected so that derived classes can
        /// push extra parameters into it, and this wrapper disposes it.
        /// </summary>
        protected readonly IProductPriceProvider productPriceProvider;
        /// <summary>
        /// Holds every order and reserve subscription, including those a derived class adds, so
        /// that Dispose stops them together.
        /// </summary>
        protected readonly CompositeDisposable subscriptions = new CompositeDisposable();

        public OrderProductPriceProvider(IOrderModel order) {
            if (order == null) throw new ArgumentNullException("order");

            productPriceProvider = ModelFactoryBase.Instance.GetProductPriceProvider();

            // An explicit order category wins over the section's default category. The value is
            // re-read when the section or category property changes and on any restaurant section
            // change, because the default may change there. StartWith supplies the first value on
            // subscription, and DistinctUntilChanged keeps an unchanged result from clearing the
            // cache.
            var priceCategoryChangeObservable = ObjectPath
                .Merge(OrderModel.SectionProperty, OrderModel.PriceCategoryProperty)
                .CreateObservableFor(order)
                .Merge(
                    UiServerEntityChanged<IRestaurantSection>.UiDispatcherObservable.Select(_ => order)
                )
                .StartWith(order)
                .Select(o => o.PriceCategory != null
                    ? o.PriceCategory.ClientPriceCategory
                    : o.Section.RestaurantSection.DefaultPriceCategory)
                .DistinctUntilChanged();
            subscriptions.Add(priceCategoryChangeObservable.Subscribe(priceCategory => productPriceProvider.ChangePriceCategory(priceCategory)));

            // Empty means the base price list is used; otherwise the schedule-selected document is
            // wrapped, so a change of either property yields a comparable value for
            // DistinctUntilChanged.
            var priceListDocumentChangeObservable = ObjectPath
                .Merge(OrderModel.SelectedPriceListDocumentByScheduleProperty, OrderModel.UseBasePriceListDocumentProperty)
                .CreateObservableFor(order)
                .StartWith(order)
                .Select(o => o.UseBasePriceListDocument
                    ? Maybe<IPriceListDocument>.Empty
                    : new Maybe<IPriceListDocument>(o.SelectedPriceListDocumentBySchedule))
                .DistinctUntilChanged();
            // HasValue is inverted back into the flag: for example, UseBasePriceListDocument true
            // gives Empty, which gives ChangePriceListDocument(true, default).
            subscriptions.Add(priceListDocumentChangeObservable.Subscribe(priceListDocument => productPriceProvider.ChangePriceListDocument(!priceListDocument.HasValue, priceListDocument.GetValueOrDefault())));
        }

        public decimal GetPrice(IProduct product) {
            return productPriceProvider.GetPrice(product);
        }

        public IObservable<Unit> PriceChangedObservable {
            get { return productPriceProvider.PriceChangedObservable; }
        }

        /// <summary>
        /// A direct call here holds only until the order's observables emit again and replace the
        /// category.
        /// </summary>
        public void ChangePriceCategory(IClientPriceCategory priceCategory) {
            productPriceProvider.ChangePriceCategory(priceCategory);
        }

        public void ChangePriceListDocument(bool _useBasePriceListDocument, IPriceListDocument _selectedPriceListDocumentBySchedule) {
            productPriceProvider.ChangePriceListDocument(_useBasePriceListDocument, _selectedPriceListDocumentBySchedule);
        }

        public void ChangePricingTime(DateTime? deliveryDate) {
            productPriceProvider.ChangePricingTime(deliveryDate);
        }

        /// <summary>
        /// Subscriptions are disposed first so that no Change call reaches the inner provider after
        /// it is disposed.
        /// </summary>
        public void Dispose() {
            subscriptions.Dispose();
            productPriceProvider.Dispose();
        }
    }

    /// <summary>
    /// Поставщик цен продуктов, отслеживающий изменения в прейскурантах.
    /// Работает на UI-потоке.
    /// </summary>
    /// <threadsafety static="false" instance="false"/>
    internal sealed class ProductPriceProvider : IProductPriceProvider, IDisposable {
        /// <summary>
        /// Lazy cache filled by GetPrice; the key combines a product and a size.
        /// </summary>
        readonly IDictionary<PriceListItemKey, decimal> productsWithPrice = new Dictionary<PriceListItemKey, decimal>();
        readonly Subject<Unit> priceChangedSubject = new Subject<Unit>();
        readonly IDisposable priceListChangedSubscription;
        readonly IDisposable productPriceChangeSubscription;

        /// <summary>
        /// Pricing parameters read by GetProductPrice; they keep their default values until the
        /// first Change call.
        /// </summary>
        IClientPriceCategory priceCategory;
        IPriceListDocument selectedPriceListDocumentBySchedule;
        bool useBasePriceListDocument;
        DateTime? pricingTime;

        /// <summary>
        /// Each product change is expanded into one key per available, non-disabled size, or into a
        /// single key with a null size when the product has no scale. Each key is invalidated
        /// separately, so a scaled product with three sizes raises three notifications.
        /// </summary>
        public ProductPriceProvider() {
            // Подписываемся на изменения цен в номенклатуре. 
            productPriceChangeSubscription = UiServerEntityChanged<IProduct>.UiDispatcherObservable
                .Where(e => !e.Entity.IsOuter()) // В операциях не может быть внешних блюд, которые являются лишь частями комбо.
                .SelectMany(e => e.Entity.Scale != null
                    ? e.Entity.Scale.GetAvailableSizes(e.Entity.DisabledSizes).Select(size =>
                        ServiceFactory.Instance.PriceList.GetPriceListItemKey(e.Entity, size))
                    : EnumerableExtensions.AsSequence(
                        ServiceFactory.Instance.PriceList.GetPriceListItemKey(e.Entity, null)))
                .Subscribe(priceListItemKey =>
                    UpdateProductsPrices(EnumerableExtensions.AsSequence(priceListItemKey)));

            // Подписываемся на изменения в прайс-листах.
            priceListChangedSubscription = ServiceFactory.Instance.PriceList.ChangesOnDispatcherThread.Subscribe(UpdateProductsPrices);
        }

        /// <summary>
        /// Any parameter change makes every cached price stale, so the whole cache is cleared
        /// rather than updated entry by entry.
        /// </summary>
        public void ChangePriceCategory(IClientPriceCategory newPriceCategory) {
            priceCategory = newPriceCategory;
            UpdateAllProductsPrices();
        }

        public void ChangePriceListDocument(bool newUseBasePriceListDocument, IPriceListDocument newSelectedPriceListDocumentBySchedule) {
            useBasePriceListDocument = newUseBasePriceListDocument;
            selectedPriceListDocumentBySchedule = newSelectedPriceListDocumentBySchedule;
            UpdateAllProductsPrices();
        }

        public void ChangePricingTime(DateTime? newPricingTime) {
            pricingTime = newPricingTime;
            UpdateAllProductsPrices();
        }

        public IObservable<Unit> PriceChangedObservable {
            get { return priceChangedSubject; }
        }

        /// <summary>
        /// Only the default or first available size is priced. For example, a product with sizes S
        /// and M and default M is cached under the key for M. A hit returns the cached price; a
        /// miss computes the price once and stores it.
        /// </summary>
        public decimal GetPrice(IProduct product) {
            if (product == null) throw new ArgumentNullException("product");
            
            var productSize = product.GetDefaultOrFirstAvailableProductSize();
            var priceListItemKey = ServiceFactory.Instance.PriceList.GetPriceListItemKey(product, productSize);
            decimal price;
            if (productsWithPrice.TryGetValue(priceListItemKey, out price))
                return price;

            price = GetProductPrice(product, productSize);
            // Add cannot collide here, because TryGetValue has just reported the key as absent.
            productsWithPrice.Add(priceListItemKey, price);
            return price;
        }

        /// <summary>
        /// The price-list service picks the document id from the selected document and the base
        /// flag, then prices with the current category and pricing time.
        /// </summary>
        private decimal GetProductPrice(IProduct product, IProductSize productSize) {
            if (product == null) throw new ArgumentNullException("product");
            return ServiceFactory.Instance.PriceList.GetPrice(product, productSize, priceCategory,
                ServiceFactory.Instance.PriceList.GetSelectedForOrderPriceListDocumentId(product, productSize,
                    selectedPriceListDocumentBySchedule, useBasePriceListDocument),
                pricingTime);
        }

        /// <summary>
        /// Only keys already in the cache are removed, but the notification is raised even when
        /// nothing was removed.
        /// </summary>
        private void UpdateProductsPrices(IEnumerable<PriceListItemKey> priceListItemKeys) {
            if (priceListItemKeys == null) throw new ArgumentNullException("priceListItemKeys");

            foreach (var key in priceListItemKeys.Where(key => productsWithPrice.ContainsKey(key)))
                productsWithPrice.Remove(key);

            priceChangedSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// Clearing before notifying ensures that subscribers reacting to the signal recompute with
        /// the new parameters.
        /// </summary>
        private void UpdateAllProductsPrices() {
            productsWithPrice.Clear();
            priceChangedSubject.OnNext(Unit.Default);
        }

        public void Dispose() {
            // Completion is sent only while the subject is live, so that a second Dispose does not
            // call OnCompleted on a disposed subject.
            if (!priceChangedSubject.IsDisposed) priceChangedSubject.OnCompleted();
            priceChangedSubject.Dispose();
            priceListChangedSubscription.Dispose();
            productPriceChangeSubscription.Dispose();
        }
    }

    /// <summary>
    /// Поставщик цен продуктов для заказов, созданных из брони.
    /// Работает на UI-потоке.
    /// </summary>
    /// <threadsafety static="false" instance="false"/>
    internal class ReserveOrderProductPriceProvider : OrderProductPriceProvider {
        /// <summary>
        /// The base constructor runs first, so productPriceProvider is already set and its category
        /// and document subscriptions are active before the date is pushed.
        /// </summary>
        public ReserveOrderProductPriceProvider(IReserveModel reserve, IOrderModel order) : base(order) {
            var reserveDateChangeObservable = ObjectPath
                .CreatePath(ReserveModel.DateTimeProperty)
                .CreateObservableFor(reserve)
                .StartWith(reserve)
                .Select(d => d.DateTime)
                .DistinctUntilChanged();
            // StartWith sends the reserve's current date at once, so prices follow the reserve
            // date from the start, and later date edits clear the cache again.
            subscriptions.Add(reserveDateChangeObservable.Subscribe(reserveDate => productPriceProvider.ChangePricingTime(reserveDate)));
        }
    }
}
