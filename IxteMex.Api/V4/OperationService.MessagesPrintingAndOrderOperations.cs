/*
 * Exposes cash-system operations to client plugins as explicit IOperationService members that
 * validate their inputs and then forward to implementation methods of this partial class or to
 * Services.CommonEntities. Every operation that takes an IOrder, and the delivery lookups by list
 * or id, refuse to run unless extensionPoint is ExtensionPoints.None. The two payment operations
 * also require the PaymentExecuting bit in allowedOperations. Plugin-facing objects are turned
 * into internal entities by the Get*Source helpers, the work runs inside the scope returned by
 * PreventDisposing, and entity results are mapped back through Projector.CreateFrom. Operations
 * that take credentials resolve the acting user through authentication.Value.GetUser inside that
 * scope, and most of them log pluginName at debug level.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
#pragma warning disable 1591

#region

using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Licensing;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
#endregion

namespace IxteMex.Api.V4 {
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    /// <summary>
    /// Предоставляет общий интерфейс доступа к операциям кассовой системы, вызываемый из клиентских плагинов.
    /// </summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
        /// <inheritdoc/>
        void IOperationService.AddErrorMessage(string message, string sender) {
            // Both arguments are required in every message overload; a null is rejected before the
            // disposal scope is entered, so nothing is logged for a rejected call.
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            // The scope returned by PreventDisposing is disposed when the block exits, including
            // when the implementation throws, so the forwarded call runs entirely inside it.
            using(PreventDisposing()) {
                // pluginName identifies the calling plugin, so the debug log shows which plugin
                // raised the message.
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", pluginName);
                // This overload forwards only the text and sender; the timed overloads pass their
                // nullable timeout through unchanged, null included, with no range check.
                AddErrorMessageImpl(message, sender);
            }
        }

        /// <inheritdoc/>
        void IOperationService.AddErrorMessage(string message, string sender, TimeSpan? timeout) {
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", pluginName);
                AddErrorMessageImpl(message, sender, timeout);
            }
        }

        /// <inheritdoc/>
        void IOperationService.AddWarningMessage(string message, string sender) {
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", pluginName);
                // Warning messages go through the same validation, scope and logging steps as
                // error messages and differ only in the implementation method they reach.
                AddWarningMessageImpl(message, sender);
            }
        }

        /// <inheritdoc/>
        void IOperationService.AddWarningMessage(string message, string sender, TimeSpan? timeout) {
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", pluginName);
                AddWarningMessageImpl(message, sender, timeout);
            }
        }

        /// <inheritdoc/>
        void IOperationService.AddNotificationMessage(string message, string sender) {
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", pluginName);
                AddNotificationMessageImpl(message, sender);
            }
        }

        /// <inheritdoc/>
        void IOperationService.AddNotificationMessage(string message, string sender, TimeSpan? timeout) {
            if(message == null) throw new ArgumentNullException("message");
            if(sender == null) throw new ArgumentNullException("sender");
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", pluginName);
                AddNotificationMessageImpl(message, sender, timeout);
            }
        }

        /// <inheritdoc/>
        void IOperationService.PrintOrderItemProducts(ICredentials credentials, IOrder order, List<IOrderItemProduct> products) {
            // All three arguments are required; an empty product list passes these checks and is
            // forwarded as an empty sequence.
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(products == null) throw new ArgumentNullException("products");
            // Only the service whose extensionPoint is ExtensionPoints.None may print; a service
            // bound to a notification event handler is refused with InvalidOperationException
            // before any lookup or authentication.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PrintOrderItemProducts” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            // The order is resolved to its internal entity before the disposal scope is entered,
            // so a lookup failure surfaces before authentication or logging.
            var orderEntity = GetOrderSource(order);
            // Select is deferred: GetOrderItemProductSource runs for each product only when the
            // implementation enumerates the sequence inside the scope below, and again on any
            // further enumeration. Individual elements are not null-checked here.
            var orderItemProductEntities = products.Select(o => GetOrderItemProductSource(o).Entity);
            using(PreventDisposing()) {
                // The acting user comes from authentication.Value.GetUser only after every
                // argument and guard check has passed, and is handed to the implementation in
                // place of the raw credentials.
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintOrderItemProducts operation", pluginName);
                PrintOrderItemProducts(user, orderEntity, orderItemProductEntities);
            }
        }

        /// <inheritdoc/>
        void IOperationService.PrintBillCheque(ICredentials credentials, IOrder order) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PrintBillCheque” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", pluginName);
                // Printing a bill cheque needs only the user and the order entity; no tape width
                // is involved, unlike BillOrder below.
                PrintBillCheque(user, orderEntity);
            }
        }

        /// <inheritdoc/>
        string IOperationService.BillOrder(ICredentials credentials, IOrder order, int tapeWidth) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", pluginName);
                // tapeWidth is passed through without a range check, so any integer, including
                // zero or a negative value, reaches the implementation that builds the returned
                // string.
                return BillOrder(user, orderEntity, tapeWidth);
            }
        }

        /// <inheritdoc/>
        void IOperationService.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", pluginName);
                // course is neither null-checked nor validated here and goes straight to the
                // implementation together with the resolved order.
                StartCourseCooking(user, orderEntity, course);
            }
        }

        /// <inheritdoc/>
        void IOperationService.StartProductsCooking(ICredentials credentials, IOrder order, List<IOrderItemProduct> products) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(products == null) throw new ArgumentNullException("products");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            // As in PrintOrderItemProducts, the product lookup is deferred until
            // StartProductsCooking enumerates the sequence inside the scope.
            var orderItemProductEntities = products.Select(o => GetOrderItemProductSource(o).Entity);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", pluginName);
                StartProductsCooking(user, orderEntity, orderItemProductEntities);
            }
        }

        /// <inheritdoc/>
        List<IProduct> IOperationService.GetActiveProducts() {
            using(PreventDisposing()) {
                // ToList forces the projection while the disposal scope is still open; a plain
                // deferred Select would run Projector.CreateFrom only when the plugin enumerated
                // it, after the scope had been disposed.
                return GetActiveProducts().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IProduct> IOperationService.GetInactiveProducts() {
            using(PreventDisposing()) {
                // The three product queries differ only in which implementation list they start
                // from; each is projected and materialized inside the scope.
                return GetInactiveProducts().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IProduct> IOperationService.GetAllProducts() {
            using(PreventDisposing()) {
                return GetAllProducts().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        HierarchicalMenu IOperationService.GetHierarchicalMenu() {
            // The menu from the implementation is returned as it is, with no projection step.
            using(PreventDisposing())
                return GetHierarchicalMenu();
        }

        /// <inheritdoc/>
        List<IQuickMenuPage> IOperationService.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
            if(restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            // The section is resolved before the scope is entered; dayOfWeek, an enum value, is
            // passed through unchecked.
            var restaurantSectionEntity = GetRestaurantSectionSource(restaurantSection);
            using(PreventDisposing())
                return GetQuickMenu(restaurantSectionEntity, dayOfWeek);
        }

        /// <inheritdoc/>
        Dictionary<IProduct, decimal> IOperationService.GetProductsRemainingAmounts() {
            using(PreventDisposing()) {
                // The dictionary built by the implementation is returned directly to the plugin,
                // without copying or projection here.
                return GetProductsRemainingAmounts();
            }
        }

        /// <inheritdoc/>
        bool IOperationService.IsProductSellingRestricted(IProduct product) {
            if(product == null) throw new ArgumentNullException("product");
            // Only the product reference is validated and resolved here; the restriction decision
            // is made entirely by the implementation.
            var productEntity = GetProductSource(product);
            using(PreventDisposing())
                return IsProductSellingRestricted(productEntity);
        }

        /// <inheritdoc/>
        decimal? IOperationService.TryGetPriceForCategory(Guid productId, Guid? clientPriceCategoryId) {
            using(PreventDisposing()) {
                // Neither id is validated; a null clientPriceCategoryId is forwarded, and a null
                // price from the implementation is returned to the plugin unchanged.
                return TryGetPriceForCategoryImpl(productId, clientPriceCategoryId);
            }
        }

        /// <inheritdoc/>
        List<IStreet> IOperationService.GetAllStreets() {
            using(PreventDisposing()) {
                // Streets come straight from Services.CommonEntities rather than from an
                // implementation method of this class; no filter is applied, so deleted streets
                // are included.
                return Services.CommonEntities.GetAllStreets().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IStreet> IOperationService.GetActiveStreets() {
            using(PreventDisposing()) {
                // Same source as GetAllStreets, keeping only streets whose IsDeleted flag is
                // false; for example, of a deleted street A and a live street B only B is
                // projected.
                return Services.CommonEntities.GetAllStreets().Where(street => !street.IsDeleted).AsEnumerable().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IClient> IOperationService.GetClients() {
            using(PreventDisposing()) {
                // Customers are taken from the revision range starting at 0 and ending at the
                // CurrentRevision value read during this call, then projected inside the scope.
                return Services.CommonEntities.GetEntitiesByLocalRevisionRange(0, Services.CommonEntities.CurrentRevision).Customers.Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IDelivery> IOperationService.GetSplitDeliveries(IDelivery delivery) {
            if(delivery == null) throw new ArgumentNullException("delivery");
            // Unlike the other delivery reads, this method has no extensionPoint check, so a
            // notification handler's service is not refused here.
            var deliveryEntity = GetDeliverySource(delivery);
            using(PreventDisposing()) {
                return GetSplitDeliveries(deliveryEntity).Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        List<IDelivery> IOperationService.GetDeliveries() {
            // Delivery reads by list or id are limited to the default operation service, in the
            // same way as the order operations.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “GetDeliveries” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            using(PreventDisposing()) {
                return GetDeliveries().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        IDelivery IOperationService.TryGetDeliveryById(Guid id) {
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “TryGetDeliveryById” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            using(PreventDisposing()) {
                // The lookup result goes to Projector.CreateFrom without a null check here, so the
                // outcome for an unknown id rests on those two methods.
                return Projector.CreateFrom(TryGetDeliveryById(id));
            }
        }

        /// <inheritdoc/>
        IDelivery IOperationService.GetDeliveryById(Guid id) {
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “GetDeliveryById” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            using(PreventDisposing()) {
                // Differs from TryGetDeliveryById only in the implementation called; any failure
                // for an unknown id comes from GetDeliveryById.
                return Projector.CreateFrom(GetDeliveryById(id));
            }
        }

        /// <inheritdoc/>
        void IOperationService.PrintBanquet(ICredentials credentials, IReserve banquet) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(banquet == null) throw new ArgumentNullException("banquet");
            // Reserve printing has no extensionPoint check, so unlike order printing it is not
            // refused by a notification handler's service; the reserve is resolved before the
            // scope.
            var banquetEntity = GetReserveSource(banquet);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", pluginName);
                PrintBanquet(user, banquetEntity);
            }
        }

        /// <inheritdoc/>
        void IOperationService.PrintTableReservedCheque(ICredentials credentials, IReserve reserve) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(reserve == null) throw new ArgumentNullException("reserve");
            var reserveEntity = GetReserveSource(reserve);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", pluginName);
                PrintTableReservedCheque(user, reserveEntity);
            }
        }

        /// <inheritdoc/>
        List<IRestaurantSection> IOperationService.GetRestaurantSections() {
            using(PreventDisposing()) {
                // Sections come from GetSections and are projected and materialized before the
                // scope ends.
                return GetSections().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        void IOperationService.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(paymentType == null) throw new ArgumentNullException("paymentType");
            // The license check comes before the extension-point check: if allowedOperations lacks
            // the PaymentExecuting bit, the AND is zero and LicenseRestrictionException is thrown
            // even when the extension-point check would also fail.
            if((allowedOperations & LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            // The order and the payment type are both resolved before authentication; sum is not
            // range-checked, so zero or negative amounts reach the implementation.
            var paymentTypeEntity = GetPaymentTypeSource(paymentType);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", pluginName);
                PayOrderAndPayOutOnUser(user, orderEntity, paymentTypeEntity, sum);
            }
        }

        /// <inheritdoc/>
        void IOperationService.PayOrder(ICredentials credentials, IOrder order) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            // PayOrder requires the same PaymentExecuting license bit as PayOrderAndPayOutOnUser
            // and is then limited to the default operation service.
            if((allowedOperations & LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", pluginName);
                PayOrder(user, orderEntity);
            }
        }

        /// <inheritdoc/>
        ISubmittedEntities IOperationService.SubmitChanges(ICredentials credentials, IEditSession editSession) {
            // SubmitChanges has neither a license nor an extensionPoint check and writes no debug
            // log.
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(editSession == null) throw new ArgumentNullException("editSession");
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                // The edit session is passed on as the plugin's own object, not converted to an
                // entity, together with the resolved user.
                return SubmitChanges(user, editSession);
            }
        }

        /// <inheritdoc/>
        List<IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder> IOperationService.SplitOrderBetweenCashRegisters(ICredentials credentials, IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder order) {
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(order == null) throw new ArgumentNullException("order");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                var user = authentication.Value.GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", pluginName);
                // Each order produced by the split is projected back to the plugin-facing IOrder
                // type and materialized before the scope ends.
                return SplitOrderBetweenCashRegisters(user, orderEntity).Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        CheckSplitRequiredResult IOperationService.NeedToSplitOrderBeforePayment(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrder order) {
            if(order == null) throw new ArgumentNullException("order");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            // No credentials are needed; the check inspects only the resolved order and returns
            // the implementation's CheckSplitRequiredResult as it is.
            var orderEntity = GetOrderSource(order);
            using(PreventDisposing()) {
                return NeedToSplitOrderBeforePayment(orderEntity);
            }
        }

        /// <inheritdoc/>
        List<IPaymentType> IOperationService.GetPaymentTypesToPayOutOnUser() {
            using(PreventDisposing()) {
                // Payment types are projected and materialized inside the scope, like the product
                // lists.
                return GetPaymentTypesToPayOutOnUser().Select(e => Projector.CreateFrom(e)).ToList();
            }
        }

        /// <inheritdoc/>
        IEditSession IOperationService.CreateEditSession() {
            // The returned session has the type SubmitChanges accepts; creating one needs no
            // credentials, which are required only when changes are submitted.
            using(PreventDisposing())
                return CreateEditSession();
        }
    }
}
