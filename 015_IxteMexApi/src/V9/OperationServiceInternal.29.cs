/*
 * Explicit V9 implementations of IOperationServiceInternal that wrap the class's internal
 * operations with telemetry, trace logging and a PreventDisposing scope. Every method follows one
 * path: read the trace level once, make a correlation id, record a metric tagged with the API
 * version and the plugin's name and version, log the start, call the internal method of the same
 * name inside the scope, log the end and return. Some results go through a Projector before they
 * are returned, and others are returned as they come. The delivery-changing methods also validate
 * arguments, refuse to run unless extensionPoint is ExtensionPoints.None, convert plugin objects
 * with the Get…Source helpers and resolve the user from credentials before making the call.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region GetReserves

        /// <summary>
        /// Returns every reserve from the internal GetReserves, each converted by one Projector
        /// instance that is shared across the whole list.
        /// </summary>
        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            // The trace level is read once, so the Start and End lines of a single call are either
            // both written or both skipped. A Guid is made only when tracing is on, and it pairs
            // the two lines in the log; otherwise uid stays an empty string.
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // The metric is recorded on every call before any other work, so calls that later
            // throw are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_reserves", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetReserves from plugin “{plugin.Name}” ({uid})");
            // The using block releases the PreventDisposing handle when the block exits, including
            // when the internal call throws; in that case the exception propagates and no End
            // trace is written.
            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList forces the lazy Select to run inside the using scope. Without it,
                // projection would happen later, when the caller enumerates, after the scope has
                // already been released.
                var result = GetReserves().Select(e => projector.CreateFrom(e)).ToList();
                if (traceEnabled) Log.Trace($"End method GetReserves from plugin “{plugin.Name}” with {result.Count} items ({uid})");
                return result;
            }
        }

        #endregion

        #region GetOrganizationDetailsById

        /// <summary>
        /// Forwards the id unchanged. Guid is a value type, so there is no null check, and
        /// Guid.Empty reaches the internal method as it is.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(Guid eInvoiceOrganizationId)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_organization_details_by_id", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetOrganizationDetailsById from plugin “{plugin.Name}” with argument(s) eInvoiceOrganizationId=\"{eInvoiceOrganizationId}\" ({uid})");
            using (PreventDisposing())
            {
                // The internal result is returned directly, without going through a Projector.
                var result = GetOrganizationDetailsById(eInvoiceOrganizationId);
                if (traceEnabled) Log.Trace($"End method GetOrganizationDetailsById from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }            
        }

        #endregion

        #region GetChanged

        /// <summary>
        /// Pass-through for changed orders. revisionFrom is not range-checked, so zero or a
        /// negative value reaches the internal method unchanged, and excludeDeliveryOrders is
        /// forwarded as given.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_orders", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({uid})");
            using (PreventDisposing())
            {
                // The interface method and the internal overload share a name; because the
                // interface is implemented explicitly, this call binds to the class's own
                // GetChangedOrders and not back to this wrapper.
                var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
                if (traceEnabled) Log.Trace($"End method GetChangedOrders from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Same wrapper shape as GetChangedOrders, for delivery orders, with no filter flag.
        /// revisionFrom is forwarded without checks.
        /// </summary>
        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_delivery_orders", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({uid})");
            using (PreventDisposing())
            {
                // The ChangedEntities result is returned as produced, with no projection.
                var result = GetChangedDeliveryOrders(revisionFrom);
                if (traceEnabled) Log.Trace($"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Kitchen-order variant of the changed-entities wrappers. It forwards revisionFrom and
        /// returns the internal result unchanged.
        /// </summary>
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_kitchen_orders", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetChangedKitchenOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({uid})");
            using (PreventDisposing())
            {
                var result = GetChangedKitchenOrders(revisionFrom);
                if (traceEnabled) Log.Trace($"End method GetChangedKitchenOrders from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Reserve variant of the changed-entities wrappers. Unlike GetReserves, it applies no
        /// Projector to the result.
        /// </summary>
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_reserves", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({uid})");
            using (PreventDisposing())
            {
                var result = GetChangedReserves(revisionFrom);
                if (traceEnabled) Log.Trace($"End method GetChangedReserves from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }
        
        /// <summary>
        /// Stop-list variant. The return type is written with the IxteMexApiV9 alias so it resolves
        /// to the aliased assembly's ChangedStopListItemsDto.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Common.ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(int revisionFrom)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_changed_stop_list_items", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetChangedStopListItems from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({uid})");
            using (PreventDisposing())
            {
                // The DTO from the internal call is returned directly.
                var result = GetChangedStopListItems(revisionFrom);
                if (traceEnabled) Log.Trace($"End method GetChangedStopListItems from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        #endregion

        #region IsActiveForDeliveries

        /// <summary>
        /// Validates discountType, converts it to its source form and asks
        /// IsActiveForDeliveriesImpl for the answer.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_active_for_deliveries", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // The start trace logs the discount type's Id, or an empty value when the argument is
            // null. This happens before the null check, so a rejected call still leaves a Start
            // line with no matching End line.
            if (traceEnabled) Log.Trace($"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=\"{(discountType != null ? (Guid?)discountType.Id : null)}\" ({uid})");
            #region Request preparation
            // The null check comes after the metric and trace, so the call is counted even when it
            // fails here.
            if (discountType == null) { throw new ArgumentNullException(nameof(discountType)); }

            // The conversion runs outside the PreventDisposing scope. A failure here throws before
            // the scope is entered.
            var discountType_source = GetDiscountTypeSource(discountType);
            #endregion
            using (PreventDisposing())
            {
                // This debug line is written whatever the trace setting is, unlike the Start and
                // End trace lines.
                Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
                // Only the converted source object is passed on; the plugin's discountType is not
                // used after conversion.
                var result = IsActiveForDeliveriesImpl(discountType_source);
                if (traceEnabled) Log.Trace($"End method IsActiveForDeliveries from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        #endregion

        #region CalculateDeliveryTerminalWorkload

        /// <summary>
        /// Computes the delivery terminal workload internally and returns it converted by a fresh
        /// Projector.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.calculate_delivery_terminal_workload", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({uid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
                // A new Projector is created for each call, so no projector state is shared with
                // other wrappers or between calls.
                var result = new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
                if (traceEnabled) Log.Trace($"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        #endregion

        #region GetDelivery

        /// <summary>
        /// Returns the delivery section from GetDeliverySectionImpl, converted by a new Projector.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_delivery_section", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method GetDeliverySection from plugin “{plugin.Name}” ({uid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
                // GetDeliverySectionImpl is called here, not a same-named overload, because the
                // name GetDeliverySection belongs to this interface method.
                var result = new Projector().CreateFrom(GetDeliverySectionImpl());
                if (traceEnabled) Log.Trace($"End method GetDeliverySection from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Boolean pass-through with no arguments; the value from the internal IsDeliveryActive is
        /// returned unchanged.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_active", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method IsDeliveryActive from plugin “{plugin.Name}” ({uid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
                var result = IsDeliveryActive();
                if (traceEnabled) Log.Trace($"End method IsDeliveryActive from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Forwards orderId without validation, so Guid.Empty is passed on as it is, and returns
        /// the internal boolean.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_order_has_vat_invoice", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({uid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
                var result = IsOrderHasVatInvoice(orderId);
                if (traceEnabled) Log.Trace($"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Boolean pass-through, following the same wrapper steps as IsDeliveryActive.
        /// </summary>
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_delivery_confirmation_active", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({uid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
                var result = IsDeliveryConfirmationActive();
                if (traceEnabled) Log.Trace($"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with {result} ({uid})");
                return result;
            }
        }

        /// <summary>
        /// Cancels a delivery after validation, conversion of the delivery and cause to source
        /// form, and resolution of the calling user.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // cancelComment is logged as given. A null comment produces an empty value in the
            // trace, because interpolating a null string yields an empty string.
            if (traceEnabled) Log.Trace($"Start method CancelNewDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{(delivery != null ? (Guid?)delivery.Id : null)}\" cancelCause=\"{(cancelCause != null ? (Guid?)cancelCause.Id : null)}\" cancelComment=\"{cancelComment}\" ({uid})");
            #region Request preparation
            // The checks run in a fixed order: credentials, then delivery, then cancelCause. For
            // example, if credentials and delivery are both null, the exception names credentials.
            // cancelComment is never checked and may be null.
            if (credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if (delivery == null) { throw new ArgumentNullException(nameof(delivery)); }
            if (cancelCause == null) { throw new ArgumentNullException(nameof(cancelCause)); }
            // The context check runs after the null checks, so a null argument is reported before
            // the wrong-context error. The method proceeds only when extensionPoint equals
            // ExtensionPoints.None.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service."); }

            // Both conversions happen before the scope is entered, so a failure in either one
            // throws before GetUser runs.
            var delivery_source = GetDeliveryOrderSource(delivery);
            var cancelCause_source = GetDeliveryCancelCauseSource(cancelCause);
            #endregion
            using (PreventDisposing())
            {
                // The user is resolved inside the scope and only after every check has passed. It
                // is then passed as the first argument of the internal call.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // The method returns nothing, so the End trace carries no result; an exception
                // here skips that trace.
                CancelNewDelivery(user, delivery_source, cancelCause_source, cancelComment);
                if (traceEnabled) Log.Trace($"End method CancelNewDelivery from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Validates its inputs, converts the delivery and forwards throwOnChanges unchanged to the
        /// internal PrepareDeliveryForSending together with the resolved user.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.prepare_delivery_for_sending", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            // throwOnChanges is included in the start trace so the chosen mode can be seen when
            // reading logs.
            if (traceEnabled) Log.Trace($"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{(delivery != null ? (Guid?)delivery.Id : null)}\" throwOnChanges=\"{throwOnChanges}\" ({uid})");
            #region Request preparation
            // credentials is checked before delivery, so when both are null the exception names
            // credentials.
            if (credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if (delivery == null) { throw new ArgumentNullException(nameof(delivery)); }
            // This context check matches the one in CancelNewDelivery. Any extensionPoint other
            // than None is rejected, even when every argument is valid.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service."); }

            // Only the converted delivery goes on to the internal call; the plugin's object is
            // used only for the Id in the trace.
            var delivery_source = GetDeliveryOrderSource(delivery);
            #endregion
            using (PreventDisposing())
            {
                // GetUser runs inside the PreventDisposing scope, after validation and conversion.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                PrepareDeliveryForSending(user, delivery_source, throwOnChanges);
                if (traceEnabled) Log.Trace($"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({uid})");
            }
        }

        /// <summary>
        /// Sends a delivery using the same guard sequence as the other delivery-changing wrappers:
        /// null checks, context check, conversion, then user resolution.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var uid = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });

            if (traceEnabled) Log.Trace($"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{(delivery != null ? (Guid?)delivery.Id : null)}\" ({uid})");
            #region Request preparation
            // credentials is checked first, then delivery. Only the delivery's Id is logged; the
            // credentials never appear in the trace.
            if (credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if (delivery == null) { throw new ArgumentNullException(nameof(delivery)); }
            // When extensionPoint is anything but ExtensionPoints.None, the call is rejected with
            // InvalidOperationException, after the null checks and before conversion.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service."); }

            // The conversion happens outside the scope. A failure here throws before any user
            // lookup is made.
            var delivery_source = GetDeliveryOrderSource(delivery);
            #endregion
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                // This is a void call with no result to log. The End trace is reached only if the
                // internal SendDelivery returns normally.
                SendDelivery(user, delivery_source);
                if (traceEnabled) Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({uid})");
            }
        }

        #endregion
    }
}
