/*
 * Serves read-only views of cash server state (cash registers, cafe sessions, sections,
 * assortment, reserves, orders, streets and clients) and creates orders. Each member fetches
 * domain objects from the cash server or assortment services and passes each one through
 * projector.CreateFrom into an API interface. Most results are copied into new arrays or lists, so
 * callers receive a snapshot rather than a live view. Order creation first tries TryCreateOrder
 * and then falls back to a privileged CashServer.CreateOrder call. Explicit IOperationService
 * implementations wrap the public creators and add MarkNotWebOrder. Modifier lookups validate the
 * product and price category before filtering bindings.
 */
extern alias IxteMexApiV7;
extern alias CashServerServicesData;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cashboxes;
using IxteMex.Api.Data.Cashfront;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Leds;
using IxteMex.Api.Data.Marketing;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PosServer;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Remote;
using IxteMex.Api.Data.Rpc;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Virtual;
using IxteMexApiV7::IxteMex.Api;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V10;
using IxteMex.Api.V10.Attributes.JetBrains;
using IxteMex.Api.V7.Data.Cashfront.Cheques;
using IxteMex.Api.V7.Data.Leds;
using IxteMex.Api.V7.Data.Server;
using IxteMex.Api.V8.Endpoint.Client.Discounts;
using IxteMex.Api.V9.Data.Cashboxes;
using IxteMex.Api.V9.Data.Reinit;

using CashServerData = CashServerServicesData::Brarovo.CashServer.Services.Data;
using CashServerPaymentOperations = CashServerServicesData::Brarovo.CashServer.Services.PaymentOperations;
using CashServerServerStuff = CashServerServicesData::Brarovo.Data;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    [SaasApi]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region IOperationService

        #region Device

        #region Cash

        /// <summary>
        /// Uses the identity's VisibleCashRegisters when that list is set. Otherwise it asks the
        /// cash server inside a security context, and returns an empty array when
        /// ValidateLoanAccounting fails, so callers never get null.
        /// </summary>
        public IReadOnlyList<ICashRegisterInfo> GetCashRegisters() {
            return Services.Security.CurrentIdentity.VisibleCashRegisters != null
                   ? Services.Security.CurrentIdentity.VisibleCashRegisters.EmptyIfNull().Select(e => projector.CreateFrom(e)).ToArray()
                   : Services.Security.ExecuteInContext(Services.CashServer,
                                                        context => context.ValidateLoanAccounting() ? context.GetVisibleCashRegisters().Select(e => projector.CreateFrom(e)).ToArray() : new ICashRegisterInfo[0]);
        }

        #endregion

        #region CafeSession

        /// <summary>
        /// Projects the cash server's pre-opened sessions. The companion method below does the same
        /// for sessions that are already open.
        /// </summary>
        public IReadOnlyList<ICafeSession> GetPreOpenedCafeSessions() {
            return Services.CashServer.GetPreOpenedCafeSessions().Select(e => projector.CreateFrom(e)).ToArray();
        }

        public IReadOnlyList<ICafeSession> GetOpenedCafeSessions() {
            return Services.CashServer.GetOpenedCafeSessions().Select(e => projector.CreateFrom(e)).ToArray();
        }

        #endregion

        #endregion

        #region Organization

        #region Sections

        /// <summary>
        /// Returns a freshly projected array on each call, so changes to sections after the call
        /// are not reflected in it.
        /// </summary>
        public IReadOnlyCollection<IRestaurantSection> GetRestaurantSections() {
            return Services.CashServer.GetRestaurantSections().Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Passes the cash server's result for the id straight to the projector, with no null check
        /// here, unlike TryGetProductSizeById below.
        /// </summary>
        public IRestaurantSection GetRestaurantSection(Guid id) {
            return projector.CreateFrom(Services.CashServer.GetRestaurantSection(id));
        }
        #endregion

        #endregion

        #region AssortmentProvider

        /// <summary>
        /// Every read of this property and its siblings re-projects the whole provider collection
        /// into a new list, so cache the value in a local when iterating more than once.
        /// </summary>
        public IReadOnlyList<IProductSize> ProductSizes {
            get { return Services.CashServer.AssortmentProvider.ProductSizes.Select(e => projector.CreateFrom(e)).ToList(); }
        }

        public IReadOnlyList<IProductSize> ActiveProductSizes {
            get { return Services.CashServer.AssortmentProvider.ActiveProductSizes.Select(e => projector.CreateFrom(e)).ToList(); }
        }

        public IReadOnlyList<IProductSize> ActiveSalesProductSizes {
            get { return Services.CashServer.AssortmentProvider.ActiveSalesProductSizes.Select(e => projector.CreateFrom(e)).ToList(); }
        }

        public IReadOnlyList<ITemplatedModifierParams> TemplatedModifiers {
            get { return Services.CashServer.AssortmentProvider.TemplatedModifiers.Select(e => projector.CreateFrom(e)).ToList(); }
        }

        public IReadOnlyList<ITemplatedModifierParams> ActiveTemplatedModifiers {
            get { return Services.CashServer.AssortmentProvider.ActiveTemplatedModifiers.Select(e => projector.CreateFrom(e)).ToList(); }
        }

        /// <summary>
        /// Returns null for an unknown id instead of handing null to the projector.
        /// </summary>
        public IProductSize TryGetProductSizeById(Guid id) {
            var productSize = Services.CashServer.AssortmentProvider.TryGetProductSizeById(id);
            return productSize == null ? null : projector.CreateFrom(productSize);
        }

        #endregion

        #region AssortmentProvider

        #region Products

        /// <summary>
        /// Built from the provider's AllProducts, whereas the following properties use its active
        /// and active-for-sales subsets.
        /// </summary>
        public IReadOnlyCollection<IProduct> Products {
            get {
                return Services.CashServer.AssortmentProvider.AllProducts.Select(e => projector.CreateFrom(e)).ToArray();
            }
        }

        public IReadOnlyCollection<IProduct> ActiveProducts {
            get {
                return Services.CashServer.AssortmentProvider.ActiveProducts.Select(e => projector.CreateFrom(e)).ToArray();
            }
        }

        public IReadOnlyCollection<IProduct> ActiveSalesProducts {
            get {
                return Services.CashServer.AssortmentProvider.ActiveSalesProducts.Select(e => projector.CreateFrom(e)).ToArray();
            }
        }

        public IReadOnlyList<IProduct> ActiveProductsWithoutSizes
        {
            get
            {
                return Services.CashServer.AssortmentProvider.ActiveProductsWithoutSizes.Select(e => projector.CreateFrom(e)).ToArray();
            }
        }

        public IReadOnlyList<IProduct> ActiveSalesProductsWithoutSizes
        {
            get
            {
                return Services.CashServer.AssortmentProvider.ActiveSalesProductsWithoutSizes.Select(e => projector.CreateFrom(e)).ToArray();
            }
        }

        #endregion

        #region Product groups

        /// <summary>
        /// Both asserts must pass before lookup. The group is resolved by id to the server-side
        /// tree entity, and only its children whose Parent equals the given source are kept and
        /// projected.
        /// </summary>
        public IReadOnlyCollection<IProductGroup> ActiveGroupsIn(IProductGroup source) {
            Dbc.Assert(!source.IsDeleted, "Group is deleted.");
            Dbc.Assert(source.IsActive, "Group is inactive.");
            return
                ((IProductGroup)ResolveProductTreeEntity(source.Id)).Children.Where(subGroup => subGroup.Parent == source)
                 .Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Uses the same assertions, resolution and child filter as ActiveGroupsIn.
        /// </summary>
        public IReadOnlyCollection<IProductGroup> ActiveSalesGroupsIn(IProductGroup source) {
            Dbc.Assert(!source.IsDeleted, "Group is deleted.");
            Dbc.Assert(source.IsActive, "Group is inactive.");
            return
                ((IProductGroup)ResolveProductTreeEntity(source.Id)).Children.Where(subGroup => subGroup.Parent == source)
                .Select(e => projector.CreateFrom(e)).ToArray();
        }

        #endregion

        #endregion

        #region CafeOperations

        #region Status

        /// <summary>
        /// Steps: find the product, resolve the optional price category, resolve the size, then
        /// keep bindings that are valid for that price category, whose IsSplittable exactly equals
        /// the flag, and that are allowed for the product and size. With isSplittable false, only
        /// non-splittable modifiers come back.
        /// </summary>
        public IReadOnlyCollection<ISimpleModifier> GetAvailableSimpleModifiers(Guid productId, Guid? sizeId, bool isSplittable, string priceCategoryId, DateTime? productPriceDateTime) {
            Dbc.Assert(productId != Guid.Empty, "productId cannot be empty");

            var product = Services.AssortmentProviders.AssortmentProvider.GetProduct(productId);
            // A missing product goes to the stop-list/product-not-found helper together with the
            // current operation's IdCode.
            if (product == null) {
                AssortmentExceptionHelper.ThrowStopListItemOrProductNotFound(productId, sizeId, priceCategoryId, OperationContext.Current.IdCode);
            }

            // A null id means no price category is applied. For a non-null id, the indexer's
            // collection is taken and its first entry used. If "X" yields no entry, the same
            // not-found helper is called as for a missing product.
            IPriceCategory priceCategory = priceCategoryId == null ? null : Services.PriceListService.PriceCategories[priceCategoryId].EmptyIfNull().FirstOrDefault();
            if (priceCategoryId != null && priceCategory == null) {
                AssortmentExceptionHelper.ThrowStopListItemOrProductNotFound(productId, sizeId, priceCategoryId, OperationContext.Current.IdCode);
            }

            // The size must be resolved before the binding query, because both
            // GetAllowedSimpleBindingsForProduct and IsAllowed take it.
            var size = CafeOperationHelper.ResolveProductSize(sizeId, product);
            return Services.AssortmentProviders.AssortmentProvider.GetAllowedSimpleBindingsForProduct(product, size)
                .Where(m => Services.Products.IsValid(m, null, priceCategory, null, false))
                .Where(m => m.IsSplittable == isSplittable)
                .Where(m => Services.Products.IsAllowed(product, size, m))
                .Select(m => projector.CreateFrom(m)).ToArray();
        }

        /// <summary>
        /// Returns an empty array, not null, when the product is unknown or has no sizes. Otherwise
        /// only sizes the provider reports as valid are returned.
        /// </summary>
        public IReadOnlyCollection<IProductSize> GetAvailableSizes(Guid productId) {
            var product = Services.AssortmentProviders.AssortmentProvider.GetProduct(productId);
            return product == null || product.Sizes.IsNullOrEmpty()
                ? new IProductSize[0]
                : product.Sizes.Where(size => Services.AssortmentProviders.AssortmentProvider.IsValid(product, size)).Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Returns null when the product is unknown, has no sizes, or has no valid size. Otherwise
        /// it prefers the active size with the requested id that belongs to this product, and falls
        /// back to that product's DefaultIncludedInMenu active size. For example, itemSizeId null
        /// matches no id and goes straight to the default. Single throws when the product has zero
        /// or several such defaults.
        /// </summary>
        public IProductSize TryGetValidSizeForProduct(Guid productId, Guid? itemSizeId) {
            var product = Services.AssortmentProviders.AssortmentProvider.GetProduct(productId);
            return product == null || product.Sizes.IsNullOrEmpty() || !product.Sizes.Any(size => Services.AssortmentProviders.AssortmentProvider.IsValid(product, size))
                ? null
                : projector.CreateFrom(Services.CashServer.AssortmentProvider.ActiveProductSizes.FirstOrDefault(s => s.Id == itemSizeId && s.Product == product) ?? Services.CashServer.AssortmentProvider.ActiveProductSizes.Single(s => s.Product == product && s.DefaultIncludedInMenu));
        }

        #endregion

        #region Modifiers

        /// <summary>
        /// Uses the same product, price-category and size checks as GetAvailableSimpleModifiers,
        /// but there is no splittable filter, and projection also receives priceCategoryFront.
        /// </summary>
        public IReadOnlyCollection<IGroupModifier> GetAvailableModifiers(Guid productId, Guid? sizeId, string priceCategoryId) {
            Dbc.Assert(productId != Guid.Empty, "productId cannot be empty");

            var product = Services.AssortmentProviders.AssortmentProvider.GetProduct(productId);
            if (product == null) {
                AssortmentExceptionHelper.ThrowStopListItemOrProductNotFound(productId, sizeId, priceCategoryId, OperationContext.Current.IdCode);
            }

            IPriceCategory priceCategory = priceCategoryId == null ? null : Services.PriceListService.PriceCategories[priceCategoryId].EmptyIfNull().FirstOrDefault();
            if (priceCategoryId != null && priceCategory == null) {
                AssortmentExceptionHelper.ThrowStopListItemOrProductNotFound(productId, sizeId, priceCategoryId, OperationContext.Current.IdCode);
            }

            var size = CafeOperationHelper.ResolveProductSize(sizeId, product);
            return Services.AssortmentProviders.AssortmentProvider.GetAllowedGroupBindingsForProduct(product, size)
                .Where(m => Services.Products.IsValid(m, null, priceCategory, null, false))
                .Where(m => Services.Products.IsAllowed(product, size, m))
                .Select(m => projector.CreateFrom(m, priceCategoryFront)).ToArray();
        }

        #endregion

        #region Reserves

        /// <summary>
        /// Returns every reserve the cash server lists, whatever its state. The other listing
        /// methods narrow this set.
        /// </summary>
        public IReadOnlyList<IReserve> ListReserves() {
            return Services.CashServer.ListReserves().Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Maps the API reserve type to a server state: Confirmed to Confirmed, Waiting to
        /// OccurDebursement, SeatedGuests to Opened. Any other value throws
        /// ConstraintViolationException before the server is queried.
        /// </summary>
        public IReadOnlyList<IReserve> ListConfirmedReserves(TimeSpan duration, TimeSpan? graceInterval, ConfirmedReserveReserveType reserveTypeToListOrNull)
        {
            ReserveState state;

            switch (reserveTypeToListOrNull)
            {
                case ConfirmedReserveReserveType.Confirmed:
                    state = ReserveState.Confirmed;
                    break;
                case ConfirmedReserveReserveType.Waiting:
                    state = ReserveState.OccurDebursement;
                    break;
                case ConfirmedReserveReserveType.SeatedGuests:
                    state = ReserveState.Opened;
                    break;
                default:
                    throw new ConstraintViolationException("Unknown reserve type");
            }



            // The server lists reserves in the chosen state, and each one must also pass
            // IsReserveActiveAt for the given duration and optional grace interval.
            return Services.CashServer.ListReserves(reserveInList => IsReserveActiveAt(reserveInList, duration, graceInterval, state), state)
                .Select(projector.CreateFrom).ToArray();
        }

        /// <summary>
        /// Projects all reserves first, then keeps not-confirmed ones whose slot contains the local
        /// current time. Note that after is passed before before into Slot.Contains.
        /// </summary>
        public IReadOnlyList<IReserve> ListNotConfirmedReserves(TimeSpan? before, TimeSpan? after) {
            return ListReserves().Where(e => e.State == ReserveState.NotConfirmed && e.Slot.Contains(DateTime.Now, after, before)).ToArray();
        }

        /// <summary>
        /// Single throws when no reserve has the id, and also when more than one does.
        /// </summary>
        public IReserve GetReserveById(Guid id) {
            return projector.CreateFrom(Services.CashServer.ListReserves().Single(e => e.Id == id));
        }

        #endregion

        #region WebOperations

        /// <summary>
        /// Casts each server reserve to IReserve to read ExternalId. It returns null when none
        /// matches, and the first in listing order when several match.
        /// </summary>
        public IReserve TryGetReserveByExternalId(string externalId) {
            return
                Services.CashServer.ListReserves().Where(r => ((IReserve)r).ExternalId == externalId).Select(projector.CreateFrom).
                    FirstOrDefault();
        }
        #endregion

        #endregion

        #region Orders

        #region Produce

        /// <summary>
        /// The first TryCreateOrder runs with the caller's rights. If it returns null, the
        /// privileged scope retries it and only then creates a regular order for the current
        /// cashier in the validated section, resolving it to the API order.
        /// </summary>
        public IOrder CreateOrder(Guid sectionId) {
            return TryCreateOrder(sectionId)
                   ??
                   Services.Security.ExecuteAsPrivileged(
                       () => TryCreateOrder(sectionId) ??
                             (IOrder)ResolveOrder(Services.CashServer.CreateOrder(CurrentCashier, GetValidSection(sectionId), null, null, RegularOrderType)));
        }

        /// <summary>
        /// Orders created through the IOperationService interface are marked as not web orders.
        /// Calls to the public method on this class skip that marking.
        /// </summary>
        IOrder IOperationService.CreateOrder(Guid sectionId) {
            var result = CreateOrder(sectionId);
            MarkNotWebOrder(result);
            return result;
        }

        [SaasApiOrderTransformerOverride]
        public IOrder CreatePrintFreeOrder(Guid sectionId) {
            // Same fallback sequence as CreateOrder, but the created order uses
            // PrintFreeOrderType.
            return TryCreateOrder(sectionId)
                   ??
                   Services.Security.ExecuteAsPrivileged(
                       () => TryCreateOrder(sectionId) ??
                             (IOrder)ResolveOrder(Services.CashServer.CreateOrder(CurrentCashier, GetValidSection(sectionId), null, null, PrintFreeOrderType)));
        }

        [SaasApiOrderTransformerOverride]
        IOrder IOperationService.CreatePrintFreeOrder(Guid sectionId) {
            // Adds the not-web-order mark that the public CreatePrintFreeOrder does not apply.
            var result = CreatePrintFreeOrder(sectionId);
            MarkNotWebOrder(result);
            return result;
        }

        [SaasApiOrderTransformerOverride]
        public IOrder CreateFastPaymentOrder(Guid sectionId) {
            // Same fallback sequence as CreateOrder, with FastPaymentOrderType.
            return TryCreateOrder(sectionId)
                   ??
                   Services.Security.ExecuteAsPrivileged(
                       () => TryCreateOrder(sectionId) ??
                             (IOrder)ResolveOrder(Services.CashServer.CreateOrder(CurrentCashier, GetValidSection(sectionId), null, null, FastPaymentOrderType)));
        }

        [SaasApiOrderTransformerOverride]
        IOrder IOperationService.CreateFastPaymentOrder(Guid sectionId) {
            // Adds the not-web-order mark on top of the public CreateFastPaymentOrder.
            var result = CreateFastPaymentOrder(sectionId);
            MarkNotWebOrder(result);
            return result;
        }

        /// <summary>
        /// Creates the order with no section and without the TryCreateOrder or privileged path. The
        /// cast throws InvalidCastException if ResolveOrder does not yield a delivery order.
        /// </summary>
        public IDeliveryOrder CreateDeliveryOrder() {
            return (IDeliveryOrder)ResolveOrder(Services.CashServer.CreateOrder(CurrentCashier, null, null, null, DeliveryOrderType));
        }

        /// <summary>
        /// Marks the delivery order as not a web order before returning it through the interface.
        /// </summary>
        IOrder IOperationService.CreateDeliveryOrder() {
            var result = CreateDeliveryOrder();
            MarkNotWebOrder(result);
            return result;
        }

        #endregion

        /// <summary>
        /// Reads from Brarovo.CashServer rather than Services.CashServer, as do the other order
        /// listings below.
        /// </summary>
        public IReadOnlyList<IOrder> GetOpenedOrders() {
            return Brarovo.CashServer.GetOpenedOrders().Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Passes the kitchen product status filter to the cash server unchanged, then projects
        /// each resulting order.
        /// </summary>
        public IReadOnlyList<IOrder> GetOpenedOrders(Kitchen.KitchenProductStatusFilter filter) {
            return Brarovo.CashServer.GetOpenedOrders(filter).Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Returns pending deliveries typed as plain IOrder. GetPendingDeliveryOrders returns the
        /// same set as IDeliveryOrder.
        /// </summary>
        public IReadOnlyList<IOrder> GetPendingDeliveries() {
            return Brarovo.CashServer.GetPendingDeliveries().Select(e => projector.CreateFrom(e)).ToArray();
        }

        /// <summary>
        /// Each projection is cast to IDeliveryOrder, so a pending entry that projects to another
        /// order type throws InvalidCastException.
        /// </summary>
        public IReadOnlyList<IDeliveryOrder> GetPendingDeliveryOrders() {
            return Brarovo.CashServer.GetPendingDeliveries()
                .Select(e => (IDeliveryOrder)projector.CreateFrom(e))
                .ToArray();
        }

        #endregion

        #region Management calls

        [Obsolete("Будет удалён. Используйте синхронную версию метода.")]
        public IReserve UpdateReserve(Guid id, string reserveName, string externalId, DateTimeSlot slot, int numberOfGuests,
                                      Client client, IRemovalType removalType, ReserveState state, string description) {
            // The update runs inside PerformReserveOperation keyed by the reserve name. A null
            // client is sent as null, while a non-null client must be a ClientBaseWithId, or the
            // cast throws, and its Item is sent. A null removalType becomes Guid.Empty, and the
            // remaining trailing parameters are filled with Guid.Empty and nulls.
            return PerformReserveOperation(reserveName, () =>
                projector.CreateFrom(
                    Services.CashServer.UpdateReserve(id, reserveName, externalId, slot, numberOfGuests,
                                                      client == null ? (ClientBase)null : ((ClientBaseWithId)client).Item, state, description,
                                                      removalType?.Id ?? Guid.Empty, Guid.Empty, null, null, null, null))
            );
        }

        #endregion

        #region Streets

        /// <summary>
        /// Projects every street the provider lists, with no filter or limit.
        /// </summary>
        public IReadOnlyList<IStreet> ListStreets() {
            return Services.CashServer.StreetProvider.ListStreets().Select(projector.CreateFrom).ToArray();
        }

        /// <summary>
        /// Passes the city id and seed to the provider unchanged and projects each street it finds.
        /// </summary>
        public IReadOnlyList<IStreet> FindStreets(Guid cityId, string seed) {
            return Services.CashServer.StreetProvider.FindStreets(cityId, seed).Select(projector.CreateFrom).ToArray();
        }

        /// <summary>
        /// Coordinates and the maximum border offset go to the provider unchanged, and this layer
        /// only projects the result.
        /// </summary>
        public IReadOnlyList<IStreet> FindStreetsWithHomeBorderCheck(Guid cityId, double cityLatitude, double cityLongitude, double cityBorderMaxOffset, string seed) {
            return Services.CashServer.StreetProvider.FindStreetsWithHomeBorderCheck(cityId, cityLatitude, cityLongitude, cityBorderMaxOffset, seed).Select(projector.CreateFrom).ToArray();
        }

        #endregion

        #region Clients

        /// <summary>
        /// Caps the result at SEARCH_CLIENTS_LIMIT. Any seed, phone or custom-field filtering is
        /// done by the cash server.
        /// </summary>
        public IReadOnlyList<IClient> SearchClients(string nameSeed, string surnameSeed, string phone, IEnumerable<ICustomField> customFields) {
            return Services.CashServer.SearchClients(nameSeed, surnameSeed, phone, customFields, SEARCH_CLIENTS_LIMIT)
                .Select(projector.CreateFrom).ToArray();
        }

        #endregion
        #region Session operations

        /// <summary>
        /// When the cashier call returns null, the null-conditional yields null instead of an
        /// operation result, so callers must check for null.
        /// </summary>
        public ISyncOperationResult<Guid?> ValidateQrForPayment(string token) {
            var callResult = CurrentCashier.ValidateQrForPayment(token);
            return callResult?.ToApiOperationResult();
        }

        #endregion

        #endregion

    }
}
