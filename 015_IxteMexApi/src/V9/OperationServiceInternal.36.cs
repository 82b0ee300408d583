/*
 * Explicit IOperationServiceInternal implementations through which a V9 plugin reaches preliminary
 * orders, discount cards, order clients and session or cash register queries. Every method follows
 * the same sequence: read the trace level once, record a tagged metric, write a start trace,
 * validate arguments, convert plugin-facing objects to internal ones, then, inside a
 * PreventDisposing scope, call the class's own same-named method. Most results are then passed
 * through a fresh Projector and logged in an end trace. The state shared by all of them is the
 * plugin, used for log and metric tags, the Log logger and, for discount card writes,
 * extensionPoint.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using IClient = IxteMexApiV9::IxteMex.Api.Data.Brd.IClient;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Методы IOperationServiceInternal

        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
        {
            // Trace level is read once per call so the start and end messages agree even if the
            // level changes midway, and the GUID is only generated when trace output will actually
            // be written.
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The invocation id ties the start and end trace lines of one call together; when
            // trace is off it stays empty and is never printed.
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded on every call, before any validation or work, so calls that
            // later throw are still counted; tags carry the API version and the calling plugin's
            // name and version.
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.is_all_cafe_sessions_closed",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method IsAllCafeSessionsClosed from plugin “{plugin.Name}” ({invocationId})");

            // The scope returned by PreventDisposing spans the internal call and the end trace,
            // and is disposed when the block exits, including when the call throws; in that case
            // no end trace is written.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
                // The unqualified name binds to the class's own method, not to this explicit
                // interface implementation, so this is not a recursive call.
                var result = IsAllCafeSessionsClosed();
                if (isTraceMessageEnabled)
                    Log.Trace($"End method IsAllCafeSessionsClosed from plugin “{plugin.Name}” with {result} ({invocationId})");
                // Returning from inside the using block still disposes the scope, but only after
                // the result has been computed.
                return result;
            }
        }

        /// <summary>
        /// Same wrapper pattern as IsAllCafeSessionsClosed: the internal bool is returned
        /// unchanged, with no projection step.
        /// </summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.is_multi_cash_register_configuration",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” ({invocationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
                var result = IsMultiCashRegisterConfiguration();
                if (isTraceMessageEnabled)
                    Log.Trace($"End method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        // BCE-8393
#pragma warning disable 618 // IEntity is deprecated
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            // Rebinds the plugin's order to its internal counterpart and returns the internal
            // grouping of its cooking items, one inner list per group.
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.get_order_item_product_groups",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Uses order?.Id because this trace runs before the null check below, so a null order
            // logs an empty id instead of throwing here.
            if (isTraceMessageEnabled)
                Log.Trace($"Start method GetOrderItemProductGroups from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");

            // Argument validation comes after the metric and start trace, so a null order is still
            // counted and traced before ArgumentNullException is thrown.
            if (order == null)
                throw new ArgumentNullException("order");

            // The order is converted to its internal source outside the PreventDisposing scope; if
            // this conversion throws, the scope is never entered.
            var orderSource = GetOrderSource(order);
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
                // The result is returned without passing through a Projector, unlike the
                // preliminary order and discount card methods.
                var result = GetOrderItemProductGroups(orderSource);
                if (isTraceMessageEnabled)
                    Log.Trace($"End method GetOrderItemProductGroups from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }
#pragma warning restore 618 // IEntity is deprecated

        /// <summary>
        /// Returns every preliminary order known to the internal layer, each projected into a
        /// plugin-facing object.
        /// </summary>
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.get_preliminary_orders",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method GetPreliminaryOrders from plugin “{plugin.Name}” ({invocationId})");

            using (PreventDisposing())
            {
                // A single Projector is created here and reused for every element, rather than one
                // per item.
                var projector = new IxteMex.Api.V9.Data.Projector();
                // ToList forces all projections to run while the scope is still held; an empty
                // internal sequence yields an empty list, not null.
                var result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
                // The end trace logs only the item count, not the items themselves.
                if (isTraceMessageEnabled)
                    Log.Trace($"End method GetPreliminaryOrders from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                return result;
            }
        }

        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.get_preliminary_order_by_id",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method GetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({invocationId})");

            using (PreventDisposing())
            {
                // A new Projector is built for this single object; what happens for an unknown id
                // depends on the internal GetPreliminaryOrderById and on CreateFrom.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method GetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.try_get_preliminary_order_by_id",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({invocationId})");

            using (PreventDisposing())
            {
                // Same projection as GetPreliminaryOrderById, but delegates to the internal Try
                // variant; the value returned for a missing id is whatever CreateFrom yields for
                // that variant's result.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Creates a preliminary order from a number, an origin name and a product list, and
        /// returns the created order projected for the plugin.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(
            string number,
            string originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.create_preliminary_order",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method CreatePreliminaryOrder from plugin “{plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products within {(products == null ? "null" : products.Count().ToString())} items ({invocationId})");

            // Only products is checked; number and originName are passed on as given, including
            // null values.
            if (products == null)
                throw new ArgumentNullException("products");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                // The created internal order is projected before being returned, so the plugin
                // never receives the internal object.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method CreatePreliminaryOrder from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        /// <summary>
        /// Deletes a preliminary order by first mapping the plugin's object back to its internal
        /// source.
        /// </summary>
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.delete_preliminary_order",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method DeletePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");

            // Order is null-checked after the start trace, which uses order?.Id for the same
            // reason.
            if (order == null)
                throw new ArgumentNullException("order");

            // The conversion to the internal order runs before the scope is entered, so a failing
            // lookup throws without entering PreventDisposing.
            var orderSource = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                // There is no result here; the end trace is written only if the deletion returns
                // normally.
                DeletePreliminaryOrder(orderSource);
                if (isTraceMessageEnabled)
                    Log.Trace($"End method DeletePreliminaryOrder from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Replaces the number, origin name and product list of an existing preliminary order.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(
            IPreliminaryOrder order,
            string newNumber,
            string newOriginName,
            IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.change_preliminary_order",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method ChangePreliminaryOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" newNumber=\"{newNumber}\" newOriginName=\"{newOriginName}\" newProducts within {(newProducts == null ? "null" : newProducts.Count().ToString())} items ({invocationId})");

            // Order is checked before newProducts, so when both are null the exception names
            // order.
            if (order == null)
                throw new ArgumentNullException("order");
            // NewNumber and newOriginName are not validated here and are forwarded as given.
            if (newProducts == null)
                throw new ArgumentNullException("newProducts");

            // Mapped to the internal order outside the scope, as in DeletePreliminaryOrder.
            var orderSource = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
                if (isTraceMessageEnabled)
                    Log.Trace($"End method ChangePreliminaryOrder from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        /// <summary>
        /// Takes no arguments and returns nothing; only the metric, the traces and the debug line
        /// surround the internal call.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.enable_preliminary_orders_screen",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({invocationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
                if (isTraceMessageEnabled)
                    Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({invocationId})");
            }
        }

        // BCE-5499
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.search_discount_card_by_number",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({invocationId})");
            
            // Uses nameof, which yields the same parameter name string as the literals in the
            // methods above.
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
                // The found card is projected for the plugin; the result for a number with no card
                // depends on the internal search and CreateFrom.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        // BCE-5513
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName,
            IPriceCategory priceCategory, IDiscountType discountType)
        {
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.create_discount_card",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({invocationId})");
            
            // Checks run in a fixed order, cardNumber, then ownerName, then the extension point,
            // so the first failing one decides the exception.
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // Only the default operation service may create cards; when extensionPoint is anything
            // other than None, InvalidOperationException is thrown, after the metric and start
            // trace have already been recorded.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            // Price category and discount type are optional: null is forwarded as null, and only
            // non-null values are converted to their internal sources.
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            var discountTypeSource = discountType == null ? null : GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                // Argument conversion happens outside the scope, while creation and projection
                // happen inside it.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        // BCE-5514
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName,
            IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            // The card is identified by id, which is a Guid value type and is not checked, so
            // Guid.Empty is forwarded as is; ownerName is required.
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.update_discount_card",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            if (isTraceMessageEnabled)
                Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({invocationId})");

            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // Same restriction as CreateDiscountCard: calls made through a notification handler's
            // operation service are rejected before any conversion.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            
            // A null price category or discount type is forwarded as null rather than rejected.
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            var discountTypeSource = cardDiscountType == null ? null : GetDiscountTypeSource(cardDiscountType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                // Returns the updated card projected for the plugin.
                var result = new IxteMex.Api.V9.Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, discountTypeSource));
                if (isTraceMessageEnabled)
                    Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        // BCE-5513
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            // Attaches a client to an order on behalf of the user identified by the credentials,
            // returning the internal method's bool unchanged.
            bool isTraceMessageEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string invocationId = isTraceMessageEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                 "brarovo.api.add_client_to_order",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V9" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });
            // Credentials are left out of the start trace; only the order and client ids are
            // logged.
            if (isTraceMessageEnabled)
                Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({invocationId})");

            // Credentials are checked first, then order, then client; with several nulls the first
            // in this order is reported.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            
            // Order and client are mapped to internal sources before the scope is entered; a
            // failure in either skips the scope.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope, unlike the order and
                // client, so a failure here still disposes the scope.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                // The order, client and resolved user are all handed to the internal method, and
                // its bool is returned without projection.
                var result = AddClientToOrder(user, orderSource, clientSource);
                if (isTraceMessageEnabled)
                    Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} ({invocationId})");
                return result;
            }
        }

        #endregion
    }
}
