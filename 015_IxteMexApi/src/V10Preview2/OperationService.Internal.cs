/*
 * Exposes a plugin-facing set of operations as thin wrappers that all follow one pattern. Each
 * wrapper makes a fresh Guid that ties its start and end trace lines together. It records a usage
 * metric tagged with this API version and the calling plugin's name and version, then checks its
 * arguments and maps plugin-facing objects to their source objects. Inside a PreventDisposing
 * scope it calls the same-named method that takes those source objects, and returned entities are
 * usually wrapped by a new Projector before the plugin gets them. Some operations on orders,
 * reserves and discount cards refuse to run when the service belongs to a notification handler's
 * extension point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMex.Api.V10Preview2.Data;
using DisconnectableMarshalByRefObject = IxteMex.Api.Extensions.DisconnectableMarshalByRefObject;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IOrderCookingItem = IxteMex.Api.Data.Orders.IOrderCookingItem;
using ICredentials = IxteMex.Api.Data.Security.ICredentials;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using ReserveCancelReason = IxteMex.Api.Data.Brd.ReserveCancelReason;
using IPreliminaryOrder = IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using PreliminaryOrderItemProduct = IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct;
using IDiscountCard = IxteMex.Api.Data.Orders.IDiscountCard;
using IPriceCategory = IxteMex.Api.Data.Orders.IPriceCategory;
using IDiscountType = IxteMex.Api.Data.Orders.IDiscountType;

namespace IxteMex.Api.V10Preview2 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves both plugin objects to their sources and delegates the payment check; both
        /// arguments are required.
        /// </summary>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            // The id only matches this call's Start and End trace lines; it is not passed to the
            // operation itself.
            Guid operationId = Guid.NewGuid();
            // The metric is recorded before any argument check, so calls that then throw
            // ArgumentNullException are still counted.
            BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The null-conditional Id reads let the Start line be written even for null arguments,
            // which are rejected just below; a null id prints as empty text.
            Log.Trace(string.Format("Start method CanProductBePaidWithPaymentType from plugin “{0}” with argument(s) product=\"{1}\" paymentType=\"{2}\" ({3})", plugin.Name, product?.Id, paymentType?.Id, operationId));
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // Source lookups run before the PreventDisposing scope is entered, so an object that
            // cannot be resolved fails before the guard is taken.
            var productSource = GetProductSource(product);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            // The using block holds the disposal guard for the delegated call and the End trace;
            // an exception inside still leaves the scope, but then no End line is written.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
                // This resolves to the overload taking source objects, not back to this method,
                // because an explicit interface implementation is reachable only through the
                // interface.
                var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                Log.Trace(string.Format("End method CanProductBePaidWithPaymentType from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Deletes an order on behalf of the user identified by the credentials.
        /// </summary>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DeleteOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method DeleteOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, operationId));
            // Credentials are checked before the order, so when both are null the exception names
            // credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Null arguments are rejected before this extension point test, so a notification
            // handler's service that passes null gets ArgumentNullException, not
            // InvalidOperationException. Only a service whose extension point is None may delete
            // orders.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");

            // The order is resolved before the guard and before the user is obtained from the
            // credentials, so an order that cannot be resolved fails first.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
                DeleteOrder(user, orderSource);
                Log.Trace(string.Format("End method DeleteOrder from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Cancels a reserve with the given reason, using the same order of steps as DeleteOrder:
        /// credentials, reserve, extension point, reserve source, then user inside the guard.
        /// </summary>
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CancelReserve", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The reason is an enum value that string.Format writes into the trace; it is not
            // validated here.
            Log.Trace(string.Format("Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})", plugin.Name, reserve?.Id, reason, operationId));
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");

            var reserveSource = GetReserveSource(reserve);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
                CancelReserve(user, reserveSource, reason);
                Log.Trace(string.Format("End method CancelReserve from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Looks up a reserve by its external id; with no argument to check, the extension point
        /// test is the only precondition.
        /// </summary>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})", plugin.Name, externalId, operationId));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
                // The raw lookup result goes straight to the Projector, so whatever the lookup
                // returns for an unmatched id is what the plugin receives.
                var result = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
                Log.Trace(string.Format("End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Has no extension point test, unlike the order and reserve operations, so a notification
        /// handler's service may call it; the two checks that follow behave the same way.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method IsAllCafeSessionsOpen from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
                var result = IsAllCafeSessionsOpen();
                Log.Trace(string.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Same shape as IsAllCafeSessionsOpen: it takes no arguments and returns the delegated
        /// value unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsClosed() {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method IsAllCafeSessionsClosed from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
                var result = IsAllCafeSessionsClosed();
                Log.Trace(string.Format("End method IsAllCafeSessionsClosed from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Delegates the configuration check and returns its result without conversion.
        /// </summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method IsMultiCashRegisterConfiguration from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
                var result = IsMultiCashRegisterConfiguration();
                Log.Trace(string.Format("End method IsMultiCashRegisterConfiguration from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Returns the order's items as a list of lists, taken straight from the delegated call
        /// with no Projector wrapping.
        /// </summary>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetOrderItemProductGroups from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, operationId));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
                var result = GetOrderItemProductGroups(orderSource);
                Log.Trace(string.Format("End method GetOrderItemProductGroups from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Returns every preliminary order, each one wrapped for the plugin.
        /// </summary>
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetPreliminaryOrders from plugin “{0}” ({1})", plugin.Name, operationId));
            using (PreventDisposing()) {
                // One Projector is shared by all items of this call.
                var projector = new Projector();
                // ToList forces the projection while the guard is still held; a lazy Select would
                // run only when the plugin enumerates, after the using block has ended.
                var result = GetPreliminaryOrders()
                    .Select(x => projector.CreateFrom(x))
                    .ToList();

                // The End line logs only the item count, e.g. "with 3 items", rather than each
                // order.
                Log.Trace(string.Format("End method GetPreliminaryOrders from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, operationId));

                return result;
            }
        }

        /// <summary>
        /// This wrapper and the Try variant below have the same shape, so any difference in how
        /// they treat an unknown id comes from the delegated lookups.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})", plugin.Name, id, operationId));
            using (PreventDisposing()) {
                var result = new Projector().CreateFrom(GetPreliminaryOrderById(id));
                Log.Trace(string.Format("End method GetPreliminaryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Delegates to the Try lookup; like GetPreliminaryOrderById, it writes no Debug line
        /// before the call.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetPreliminaryOrderById from plugin “{0}” with argument(s) id=\"{1}\" ({2})", plugin.Name, id, operationId));
            using (PreventDisposing()) {
                var result = new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                Log.Trace(string.Format("End method TryGetPreliminaryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Creates a preliminary order from a number, an origin name and product lines, and returns
        /// the created order wrapped by a Projector.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // The cast to object lets the conditional mix the "null" string with the int from
            // Count(); for a list of 4 products the Start line reads "products within 4 items".
            Log.Trace(string.Format("Start method CreatePreliminaryOrder from plugin “{0}” with argument(s) number=\"{1}\" originName=\"{2}\" products within {3} items ({4})", plugin.Name, number, originName, products == null ? "null" : (object)products.Count(), operationId));
            // Only products is checked for null; number and originName are passed on as given.
            if (products == null)
                throw new ArgumentNullException(nameof(products));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                var result = new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                Log.Trace(string.Format("End method CreatePreliminaryOrder from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Resolves the preliminary order to its source before taking the guard, then deletes it.
        /// </summary>
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method DeletePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, operationId));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(orderSource);
                Log.Trace(string.Format("End method DeletePreliminaryOrder from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Replaces the number, origin name and products of an existing preliminary order; the
        /// order and the new product list are required.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            // Uses the same null-safe formatting as CreatePreliminaryOrder, so the Start line is
            // written before the null checks below can throw.
            Log.Trace(string.Format(
                "Start method ChangePreliminaryOrder from plugin “{0}” with argument(s) order=\"{1}\" newNumber=\"{2}\" newOriginName=\"{3}\" newProducts within {4} items ({5})",
                plugin.Name,
                order?.Id,
                newNumber,
                newOriginName,
                newProducts == null ? "null" : (object)newProducts.Count(),
                operationId));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));

            // Resolves the order to its source before the guard, as DeletePreliminaryOrder does.
            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
                Log.Trace(string.Format("End method ChangePreliminaryOrder from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Takes no arguments and returns nothing; it only records the metric, logs, and delegates
        /// inside the guard.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen() {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format(
                "Start method EnablePreliminaryOrdersScreen from plugin “{0}” ({1})",
                plugin.Name,
                operationId));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
                Log.Trace(string.Format("End method EnablePreliminaryOrdersScreen from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Searches for a discount card by number and wraps the result; the number must not be
        /// null.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method SearchDiscountCardByNumber from plugin “{0}” with argument(s) cardNumber=\"{1}\" ({2})", plugin.Name, cardNumber, operationId));
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
                // The raw search result goes to a fresh Projector with no null check here, so how
                // a miss reaches the plugin depends on Projector.CreateFrom.
                var result = new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                Log.Trace(string.Format("End method SearchDiscountCardByNumber from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Creates a discount card for an owner. The card number and owner name are required, while
        /// the price category and discount type are optional.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
        {
            Guid operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, object> { { "ApiVersion", "V10Preview2" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method CreateDiscountCard from plugin “{0}” with argument(s) cardNumber=\"{1}\" ownerName=\"{2}\" priceCategory=\"{3}\" discountType=\"{4}\" ({5})", plugin.Name, cardNumber, ownerName, priceCategory?.Id, discountType?.Id, operationId));
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            // This test follows the null checks, so it applies only once both strings are present.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // A null price category or discount type skips the source lookup and passes null on.
            // For example, a card created with only a discount type gets a null price category
            // source.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                // The created card is wrapped by a Projector before it is traced and returned.
                var result = new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
                Log.Trace(string.Format("End method CreateDiscountCard from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }
    }
}
