/*
 * Exposes plugin-facing operations on preliminary orders, discount cards, order clients and
 * payment types, each as an explicit IOperationServiceInternal implementation that forwards to the
 * class's own same-named method. Every wrapper follows one sequence: decide once whether trace
 * logging is on, record a tagged metric, trace the start, validate arguments, map incoming API
 * objects to their source counterparts, then run the inner call inside a PreventDisposing scope
 * and project any result back into an API object. The two extern aliases let the V10 and
 * V10Preview2 assemblies, whose namespaces share the IxteMex.Api root, be told apart in the
 * usings.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Attributes;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Because this is an explicit interface implementation, the unqualified call inside it
        /// binds to the class's own GetPreliminaryOrderById overload rather than recursing; the
        /// returned source order is turned into an IPreliminaryOrder by a new Data.Projector.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id) {
            // Checked once per call, so the operation id and both the Start and End lines agree
            // even if the log level changes mid-call.
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The id only pairs the Start and End trace lines of one call; with tracing off it
            // stays empty and is never written.
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Recorded before any argument check, so calls that later fail are still counted,
            // tagged with the API version and the calling plugin's name and version.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_order_by_id", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method GetPreliminaryOrderById from plugin “{ plugin.Name }” with argument(s) id=\"{ id }\" ({ operationId })");
            }
            // The inner lookup and the projection both run inside the PreventDisposing scope,
            // which is left on return or on an exception.
            using (PreventDisposing()) {


                var result = new Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
                // No End line is written when the inner call throws, so a Start line with no
                // matching operation id marks a call that did not complete.
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method GetPreliminaryOrderById from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;


            }
        }
        /// <summary>
        /// Same flow as GetPreliminaryOrderById but forwards to TryGetPreliminaryOrderById;
        /// whatever that returns is handed to CreateFrom with no null check in this wrapper.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_preliminary_order_by_id", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{ plugin.Name }” with argument(s) id=\"{ id }\" ({ operationId })");
            }
            // Unlike the mutating operations further down, neither by-id lookup writes a Debug
            // line naming the plugin.
            using (PreventDisposing()) {


                var result = new Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;


            }
        }
        /// <summary>
        /// Only products is required here; number and originName reach the inner call exactly as
        /// given, null included.
        /// </summary>
        IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.create_preliminary_order", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                // The count is guarded against null because this trace line runs before the null
                // check; a list of three products traces as "products within 3 items".
                Log.Trace($"Start method CreatePreliminaryOrder from plugin “{ plugin.Name }” with argument(s) number=\"{ number }\" originName=\"{ originName }\" products within { (products == null ? "null" : products.Count().ToString()) } items ({ operationId })");
            }
            // Thrown after the metric and the Start trace, so a null list is still counted and
            // logged.
            if (products == null) {
                throw new ArgumentNullException("products");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method CreatePreliminaryOrder from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.delete_preliminary_order", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                // order?.Id keeps the Start trace from throwing on a null order, which is only
                // rejected on the next check; a null order traces as order="".
                Log.Trace($"Start method DeletePreliminaryOrder from plugin “{ plugin.Name }” with argument(s) order=\"{ order?.Id }\" ({ operationId })");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            // The API order is mapped to its source object before the PreventDisposing scope is
            // entered, so a mapping failure happens outside the scope and no Debug line is
            // written.
            var sourceOrder = GetPreliminaryOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                // Nothing is returned; for a successful call the End trace is the only record.
                DeletePreliminaryOrder(sourceOrder);
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method DeletePreliminaryOrder from plugin “{ plugin.Name }” ({ operationId })");
                }
            }
        }
        /// <summary>
        /// Both order and newProducts must be non-null, while newNumber and newOriginName pass
        /// through unchecked. The order is checked first, so when both are null the exception names
        /// order.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.change_preliminary_order", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method ChangePreliminaryOrder from plugin “{ plugin.Name }” with argument(s) order=\"{ order?.Id }\" newNumber=\"{ newNumber }\" newOriginName=\"{ newOriginName }\" newProducts within { (newProducts == null ? "null" : newProducts.Count().ToString()) } items ({ operationId })");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (newProducts == null) {
                throw new ArgumentNullException("newProducts");
            }
            var sourceOrder = GetPreliminaryOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                // The mapped source order replaces the caller's object; the new values are passed
                // on without mapping.
                ChangePreliminaryOrder(sourceOrder, newNumber, newOriginName, newProducts);
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method ChangePreliminaryOrder from plugin “{ plugin.Name }” ({ operationId })");
                }
            }
        }
        /// <summary>
        /// Takes no arguments, so there is nothing to validate or map; the wrapper only adds the
        /// metric, tracing and the PreventDisposing scope around the inner call.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen() {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.enable_preliminary_orders_screen", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{ plugin.Name }” ({ operationId })");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{ plugin.Name }” ({ operationId })");
                }
            }
        }
        /// <summary>
        /// Only a null cardNumber is rejected here; an empty string still reaches the inner search.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.search_discount_card_by_number", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{ plugin.Name }” with argument(s) cardNumber=\"{ cardNumber }\" ({ operationId })");
            }
            if (cardNumber == null) {
                throw new ArgumentNullException("cardNumber");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);

                // The source card found by the inner search is projected into an IDiscountCard
                // inside the scope.
                var result = new Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method SearchDiscountCardByNumber from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        /// <summary>
        /// cardNumber and ownerName are required, while priceCategory and discountType are
        /// optional: a null for either is passed on as null instead of being mapped.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.create_discount_card", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                // priceCategory and discountType may be null at this point, so their ids are read
                // through null-conditional access.
                Log.Trace($"Start method CreateDiscountCard from plugin “{ plugin.Name }” with argument(s) cardNumber=\"{ cardNumber }\" ownerName=\"{ ownerName }\" priceCategory=\"{ priceCategory?.Id }\" discountType=\"{ discountType?.Id }\" ({ operationId })");
            }
            if (cardNumber == null) {
                throw new ArgumentNullException("cardNumber");
            }
            if (ownerName == null) {
                throw new ArgumentNullException("ownerName");
            }
            // Checked after the null arguments, so a null cardNumber from a non-zero
            // extensionPoint raises ArgumentNullException, not InvalidOperationException. Per the
            // message, only the default operation service, where extensionPoint is zero, may
            // create cards.
            if (extensionPoint != 0) {
                throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Mapping happens outside the PreventDisposing scope, after all checks have passed.
            var sourcePriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var sourceDiscountType = discountType != null ? GetDiscountTypeSource(discountType) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);

                // The mapped arguments, possibly null, go to the inner CreateDiscountCard and its
                // result is projected into an IDiscountCard.
                var result = new Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, sourcePriceCategory, sourceDiscountType));
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method CreateDiscountCard from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        /// <summary>
        /// Identifies the card by id, which is not validated here. ownerName is required, and the
        /// price category and discount type follow the same optional mapping as CreateDiscountCard.
        /// </summary>
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.update_discount_card", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method UpdateDiscountCard from plugin “{ plugin.Name }” with argument(s) id=\"{ id }\" ownerName=\"{ ownerName }\" priceCategory=\"{ priceCategory?.Id }\" cardDiscountType=\"{ cardDiscountType?.Id }\" ({ operationId })");
            }
            if (ownerName == null) {
                throw new ArgumentNullException("ownerName");
            }
            // Same restriction as CreateDiscountCard: only a zero extensionPoint may update cards.
            if (extensionPoint != 0) {
                throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var sourcePriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var sourceDiscountType = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);

                var result = new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, sourcePriceCategory, sourceDiscountType));
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method UpdateDiscountCard from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        /// <summary>
        /// Requires credentials, order and client, checked in that order, so with all three null
        /// the exception names credentials. The credentials become a cash-server user inside the
        /// scope, and the inner call's bool is returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_client_to_order", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                // Credentials are not written to the Start trace; only the order and client ids
                // are logged.
                Log.Trace($"Start method AddClientToOrder from plugin “{ plugin.Name }” with argument(s) order=\"{ order?.Id }\" client=\"{ client?.Id }\" ({ operationId })");
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (client == null) {
                throw new ArgumentNullException("client");
            }
            // Both API objects are mapped before the scope is entered, the order first; a mapping
            // failure therefore never reaches GetUser.
            var sourceOrder = GetOrderSource(order);
            var sourceClient = GetClientSource(client);
            using (PreventDisposing()) {
                // Resolved inside the scope, before the Debug line, so a failure to resolve the
                // user leaves no Debug line for this call.
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);

                bool result = AddClientToOrder(user, sourceOrder, sourceClient);
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method AddClientToOrder from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        /// <summary>
        /// Mirrors AddClientToOrder in its checks, mapping order and user resolution, but forwards
        /// to RemoveOrderClient; there is no extensionPoint check in either client method.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.remove_order_client", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method RemoveOrderClient from plugin “{ plugin.Name }” with argument(s) order=\"{ order?.Id }\" client=\"{ client?.Id }\" ({ operationId })");
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (client == null) {
                throw new ArgumentNullException("client");
            }
            var sourceOrder = GetOrderSource(order);
            var sourceClient = GetClientSource(client);
            using (PreventDisposing()) {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);

                // The bool from the inner call is returned as is and also written to the End
                // trace.
                bool result = RemoveOrderClient(user, sourceOrder, sourceClient);
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method RemoveOrderClient from plugin “{ plugin.Name }” with { result } ({ operationId })");
                }
                return result;
            }
        }
        /// <summary>
        /// Takes no credentials; referrerId is a plain Guid passed on without checks, while a null
        /// order or a non-zero extensionPoint is rejected first.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.add_braratro_card_referrer_to_order", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{ plugin.Name }” with argument(s) order=\"{ order?.Id }\" referrerId=\"{ referrerId }\" ({ operationId })");
            }
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (extensionPoint != 0) {
                throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var sourceOrder = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                // Nothing is returned, so success is visible only through the End trace.
                AddBraratroCardReferrerToOrder(sourceOrder, referrerId);
                if (areTraceLogsEnabled) {
                    Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{ plugin.Name }” ({ operationId })");
                }
            }
        }
        /// <summary>
        /// paymentSystemKey is required; a null key is rejected after the metric and the Start
        /// trace.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey) {
            bool areTraceLogsEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = areTraceLogsEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_active_payment_types", new Dictionary<string, object> {

                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (areTraceLogsEnabled) {
                Log.Trace($"Start method GetActivePaymentTypes from plugin “{ plugin.Name }” with argument(s) paymentSystemKey=\"{ paymentSystemKey }\" ({ operationId })");
            }
            if (paymentSystemKey == null) {
                throw new ArgumentNullException("paymentSystemKey");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
                // One Projector instance is shared by every payment type in the list.
                var projector = new Data.Projector();
                // ToList forces the projection while the PreventDisposing scope is still held; a
                // lazy Select would otherwise run only when the caller enumerated, after the scope
                // had ended.
                var result = GetActivePaymentTypes(paymentSystemKey).Select((Brarovo.CashServer.Services.Data.IPaymentType e) => {
                    return projector.CreateFrom(e);
                }).ToList();
                if (areTraceLogsEnabled) {
                    // Only the item count is traced, not the items; an empty source yields an
                    // empty list and "with 0 items".
                    Log.Trace($"End method GetActivePaymentTypes from plugin “{ plugin.Name }” with { result.Count } items ({ operationId })");
                }
                return result;
            }
        }
    }
}
