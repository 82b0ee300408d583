/*
 * Exposes the V8 operation-service entry points that plugins call, each one a wrapper around an
 * internal method of the same name on this partial class. The wrappers share one sequence. They
 * write a trace-level start line tagged with a per-call GUID and reject null required arguments.
 * Some of them also refuse a non-zero extensionPoint, and they resolve API objects into internal
 * sources. Then, inside the PreventDisposing scope, they record a usage metric tagged with the
 * plugin name and version, run the internal operation, project its result back to V8 types where
 * needed, and trace the end. Shared state is the plugin, extensionPoint and Log members.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Identity.Core;
using Brarovo.CashServer.Services.Identity.Domain;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;
using IPaymentType = IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Deletes a preliminary order. Only the order is required, and it is resolved to its
        /// internal source before any metric is recorded.
        /// </summary>
        void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
        {
            // Trace enablement is read once per call, so the GUID and the argument formatting cost
            // nothing when trace logging is off.
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID pairs this call's start and end trace lines. When trace is off it stays
            // empty and is never written.
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method DeletePreliminaryOrder from plugin “{plugin.Name}” "
                    + $"with argument(s) order=\"{order?.Id}\" ({traceGuid})");

            #region validate arguments

            // Checked before GetPreliminaryOrderSource, so a null order fails with
            // ArgumentNullException instead of failing inside the lookup.
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            #endregion

            // Resolved outside the using block. If the lookup throws, no metric is recorded and
            // the PreventDisposing scope is never entered.
            var orderSource = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                // The metric is recorded before the operation runs, so a call whose operation
                // later throws is still counted.
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.delete_preliminary_order",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(orderSource);

                // Reached only when the operation returns normally. A start trace line with no
                // matching end line for the same GUID therefore marks a call that threw.
                if (hasTraceLevel)
                    Log.Trace($"End method DeletePreliminaryOrder from plugin “{plugin.Name}” " + $"({traceGuid})");
            }
        }

        /// <summary>
        /// Changes a preliminary order's number, origin name and products. The order and
        /// newProducts are required. newNumber and newOriginName are not checked and are passed
        /// through even when null.
        /// </summary>
        void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            // The product count uses LINQ Count(). For 3 products the line reads "newProducts
            // within 3 items". A null list prints "null", although validation then throws.
            if (hasTraceLevel)
                Log.Trace($"Start method ChangePreliminaryOrder from plugin “{plugin.Name}” "
                    + $"with argument(s) order=\"{order?.Id}\" newNumber=\"{newNumber?.ToString()}\" newOriginName=\"{newOriginName?.ToString()}\" newProducts within {newProducts?.Count().ToString() ?? "null"} items ({traceGuid})");

            #region validate arguments

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // An empty list passes this check. Only null is rejected.
            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));

            #endregion

            var orderSource = GetPreliminaryOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.change_preliminary_order",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                // The order source and the unchanged new values go to the internal overload in
                // this argument order.
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);

                if (hasTraceLevel)
                    Log.Trace($"End method ChangePreliminaryOrder from plugin “{plugin.Name}” " + $"({traceGuid})");
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation or source lookup before entering the
        /// scope.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” "

                    + $"({traceGuid})");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.enable_preliminary_orders_screen",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();

                if (hasTraceLevel)
                    Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” " + $"({traceGuid})");
            }
        }

        /// <summary>
        /// Looks up a discount card by number. Unlike most wrappers here, it writes no debug line
        /// before calling the internal search.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” "
                    + $"with argument(s) cardNumber=\"{cardNumber}\" ({traceGuid})");

            #region validate arguments

            // Only null is rejected, so an empty card number still reaches the internal search.
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));

            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.search_discount_card_by_number",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // The internal search result is converted to the V8 IDiscountCard through a new
                // Projector. If the search or the projection throws, the end trace is skipped.
                var result = new Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
                if (hasTraceLevel)
                    Log.Trace(
                        $"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {result} ({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Creates a discount card. The card number and owner name are required, while the price
        /// category and discount type are optional.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” "
                    + $"with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({traceGuid})");

            #region validate arguments

            // Both string checks run before the context check, so a null argument is reported even
            // from a notification handler's service.
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));

            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            #region Context

            // A non-zero extensionPoint is rejected. The message ties it to the operation service
            // given to notification event handlers, so this call needs the default one.
            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            #endregion

            #endregion

            // An optional argument that is null stays null as a source. Otherwise it is converted
            // through the matching Get…Source helper before the scope is entered.
            var priceCategorySource = priceCategory == null ? null : this.GetPriceCategorySource(priceCategory);
            var discountTypeSource = discountType == null ? null : this.GetDiscountTypeSource(discountType);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.create_discount_card",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                // The internal creation result is projected to the V8 card type. That projection
                // is what the caller gets back.
                var result =
                    new Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource,
                        discountTypeSource));
                if (hasTraceLevel)
                    Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Updates an existing card by id. The id is a value type and is not checked, so Guid.Empty
        /// is passed on as is.
        /// </summary>
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” "
                    + $"with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({traceGuid})");

            #region validate arguments

            // The owner name is required here too, while the price category and discount type may
            // be null.
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));

            #region Context

            // Same context rule as card creation: a service created for a notification handler
            // cannot update cards.
            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");

            #endregion

            #endregion

            // Null optional values map to null sources, exactly as in CreateDiscountCard.
            var priceCategorySource = priceCategory == null ? null : this.GetPriceCategorySource(priceCategory);
            var discountTypeSource = cardDiscountType == null ? null : this.GetDiscountTypeSource(cardDiscountType);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.update_discount_card",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                // The projected update result is traced and returned to the plugin.
                var result = new Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource,
                    discountTypeSource));
                if (hasTraceLevel)
                    Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Attaches a client to an order as the user identified by the credentials, and returns the
        /// internal operation's boolean result.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, ICredentials credentials)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” "
                    + $"with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({traceGuid})");

            #region validate arguments

            // Credentials are checked first. If credentials and order are both null, the exception
            // names credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (client == null)
                throw new ArgumentNullException(nameof(client));

            // The order and client are resolved inside the validation region, so a failed lookup
            // throws before the metric.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.add_client_to_order",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // The user is resolved inside the scope after the metric. A call that fails on its
                // credentials is therefore still counted.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                // Arguments go to the internal overload in the order user, order, client.
                var result = AddClientToOrder(userSource, orderSource, clientSource);
                if (hasTraceLevel)
                    Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Removes a client from an order. It mirrors AddClientToOrder in checks, source
        /// resolution, user lookup and boolean result.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method RemoveOrderClient from plugin “{plugin.Name}” "
                    + $"with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({traceGuid})");

            #region validate arguments

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (client == null)
                throw new ArgumentNullException(nameof(client));

            // As in AddClientToOrder, both lookups run before the scope is entered.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.remove_order_client",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // Resolved after the metric, exactly as in AddClientToOrder.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                var result = RemoveOrderClient(userSource, orderSource, clientSource);
                if (hasTraceLevel)
                    Log.Trace($"End method RemoveOrderClient from plugin “{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Links a referrer to an order. The referrerId is a value type and is not validated.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” "
                    + $"with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({traceGuid})");

            #region validate arguments

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            #region Context

            // A non-zero extensionPoint is rejected before the order is resolved, so a call in the
            // wrong context performs no lookup.
            if (extensionPoint != 0)
                throw new InvalidOperationException(
                    $"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");

            #endregion

            #endregion

            // Resolved only after both the argument check and the context check have passed.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.add_braratro_card_referrer_to_order",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(orderSource, referrerId);

                if (hasTraceLevel)
                    Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” " + $"({traceGuid})");
            }
        }

        /// <summary>
        /// Returns the payment types of one payment system, each projected to the V8 IPaymentType.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method GetActivePaymentTypes from plugin “{plugin.Name}” "
                    + $"with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({traceGuid})");

            #region validate arguments

            // Only null is rejected. An empty key is passed to the internal query.
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));

            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.get_active_payment_types",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // One Projector instance is reused for every element, rather than creating a new
                // one per item.
                var projector = new Projector();
                // ToList forces the deferred Select to run inside the using block. Without it,
                // projection would happen after the scope is released, and again on each
                // enumeration.
                var result =
                    GetActivePaymentTypes(paymentSystemKey)
                        .Select(e => projector.CreateFrom(e))
                        .ToList();
                // Only the item count is traced, not the items themselves. Three payment types
                // give "with 3 items".
                if (hasTraceLevel)
                    Log.Trace(
                        $"End method GetActivePaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Returns selective-discount settings for one discount item of an order. Only the order is
        /// converted to a source. The discount item is passed to the internal method unconverted,
        /// and the result is returned without projection.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” "
                    + $"with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem?.ToString()}\" ({traceGuid})");

            #region validate arguments

            // Both arguments are required, even though the result comes from a Try-named method.
            if (Order == null)
                throw new ArgumentNullException(nameof(Order));

            if (DiscountItem == null)
                throw new ArgumentNullException(nameof(DiscountItem));

            // Only the order needs resolving here. The discount item goes straight to the internal
            // call.
            var OrderSource = GetOrderSource(Order);
            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.try_get_selective_discount_item_settings",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // The internal method is GetSelectiveDiscountItemSettings, and its return value
                // reaches the caller unchanged.
                var result = GetSelectiveDiscountItemSettings(OrderSource, DiscountItem);
                if (hasTraceLevel)
                    Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin " + $"“{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }

        /// <summary>
        /// Finds a client by phone as the user given by the credentials. Like the search and Try
        /// wrappers, it writes no debug line.
        /// </summary>
        IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
        {
            var hasTraceLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceGuid = hasTraceLevel ? Guid.NewGuid().ToString() : string.Empty;
            if (hasTraceLevel)
                Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” "
                    + $"with argument(s) phone=\"{phone}\" ({traceGuid})");

            #region validate arguments

            // Credentials are checked before the phone, so with both null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (phone == null)
                throw new ArgumentNullException(nameof(phone));

            #endregion

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.try_get_client_by_phone",
                    new Dictionary<string, object>
                    {
                        ["brarovo.api_version"] = "V8",
                        ["brarovo.plugin.name"] = plugin.Name,
                        ["brarovo.plugin.version"] = plugin.Version
                    });

                // The user is resolved inside the scope, after the metric has been recorded.
                var userSource = GetUser(credentials);

                // The found client is converted to the V8 IClient through a new Projector before
                // it is traced and returned.
                var result = new Projector().CreateFrom(TryGetClientByPhone(userSource, phone));
                if (hasTraceLevel)
                    Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {result} " + $"({traceGuid})");

                return result;
            }
        }
    }
}
