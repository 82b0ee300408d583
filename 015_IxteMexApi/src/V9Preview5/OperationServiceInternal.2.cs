/*
 * Explicit implementations of IOperationServiceInternal that let a plugin run delivery, terminal,
 * restaurant and order external-data operations through the host. Each method first writes a Trace
 * entry with its arguments. Where it has reference arguments, it rejects nulls and converts the
 * API objects into host-side sources with the Get...Source helpers. Calls that act on deliveries
 * or register a terminal are refused unless extensionPoint is ExtensionPoints.None. Inside a
 * PreventDisposing() scope, each method logs the name of the calling plugin and calls the class's
 * own overload with the same name. Where the host returns its own entities, a Projector maps them
 * back into API types before the exit trace.
 */
namespace IxteMex.Api.V9Preview5
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Orders;
    using Data;
    using V7.Extensions;
    using V8.Extensions;
    using V9.Extensions;
    using Extensions;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Null checks cover credentials, delivery and cancelCause, in that order, so when several
        /// are null the exception names credentials. A null cancelComment is not rejected and is
        /// forwarded as is.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(global::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, global::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, string cancelComment, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // The entry trace is written before validation, so calls that fail the null checks
            // still appear in the log. Credentials are left out of the message.
            Log.Trace($"Start method {nameof(CancelNewDelivery)} with argument(s) {nameof(delivery)}={delivery} {nameof(cancelCause)}={cancelCause} {nameof(cancelComment)}={cancelComment} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));

            // This check runs before any source lookup or user resolution, so a refused call does
            // no conversion work. The message points the caller to the default operation service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(CancelNewDelivery)}” cannot be called using operation service of notification event handler, use default operation service.");

            // Both sources are resolved outside the PreventDisposing scope, so a delivery or cause
            // that cannot be mapped fails before the guard is taken.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            // The using block releases the guard from PreventDisposing when the host call returns
            // and also when it throws.
            using (PreventDisposing())
            {
                // The actor comes from the credentials inside the guarded scope, and any failure
                // there propagates to the plugin unchanged.
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelNewDelivery));
                CancelNewDelivery(actor, deliverySource, cancelCauseSource, cancelComment);
                // This exit trace runs only on success, because an exception skips it; an entry
                // line without a matching end line marks a failed call.
                Log.Trace($"End method {nameof(CancelNewDelivery)}");
            }
        }

        /// <summary>
        /// Follows the same sequence as CancelNewDelivery, with throwOnChanges passed unchanged to
        /// the host overload.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(global::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, global::IxteMex.Api.Data.Security.ICredentials credentials, Boolean throwOnChanges)
        {
            // throwOnChanges is logged together with the delivery so a trace shows which mode was
            // requested.
            Log.Trace($"Start method {nameof(PrepareDeliveryForSending)} with argument(s) {nameof(delivery)}={delivery} {nameof(throwOnChanges)}={throwOnChanges} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(PrepareDeliveryForSending)}” cannot be called using operation service of notification event handler, use default operation service.");

            // Only the delivery needs mapping here, and the mapping happens before the guarded
            // scope.
            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrepareDeliveryForSending));
                PrepareDeliveryForSending(actor, deliverySource, throwOnChanges);
                Log.Trace($"End method {nameof(PrepareDeliveryForSending)}");
            }
        }

        /// <summary>
        /// Same pattern as PrepareDeliveryForSending, with no extra options: null checks,
        /// extension-point check, source lookup, then the actor and the host call inside the guard.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(global::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(SendDelivery)} with argument(s) {nameof(delivery)}={delivery} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(SendDelivery)}” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SendDelivery));
                SendDelivery(actor, deliverySource);
                Log.Trace($"End method {nameof(SendDelivery)}");
            }
        }

        /// <summary>
        /// Identical in structure to SendDelivery; only the host overload that is called differs.
        /// </summary>
        void IOperationServiceInternal.CancelSend(global::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(CancelSend)} with argument(s) {nameof(delivery)}={delivery} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(CancelSend)}” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelSend));
                CancelSend(actor, deliverySource);
                Log.Trace($"End method {nameof(CancelSend)}");
            }
        }

        /// <summary>
        /// Same structure as SendDelivery and CancelSend, ending in the PrintDeliveryBill host
        /// overload.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(global::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, global::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            Log.Trace($"Start method {nameof(PrintDeliveryBill)} with argument(s) {nameof(delivery)}={delivery} ");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(PrintDeliveryBill)}” cannot be called using operation service of notification event handler, use default operation service.");

            var deliverySource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                var actor = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintDeliveryBill));
                PrintDeliveryBill(actor, deliverySource);
                Log.Trace($"End method {nameof(PrintDeliveryBill)}");
            }
        }

        /// <summary>
        /// Unlike the delivery methods above, this one has no null checks, no credentials and no
        /// extension-point check. DeliveryId, OpinionComment and Marks are forwarded as received.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, Int32> Marks)
        {
            // Marks appears in the trace through the dictionary's ToString, so its entries are not
            // listed.
            Log.Trace($"Start method {nameof(ChangeDeliveryOpinion)} with argument(s) {nameof(DeliveryId)}={DeliveryId} {nameof(OpinionComment)}={OpinionComment} {nameof(Marks)}={Marks} ");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(ChangeDeliveryOpinion));
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                Log.Trace($"End method {nameof(ChangeDeliveryOpinion)}");
            }
        }

        /// <summary>
        /// result is declared outside the using block so it can be returned after the guard has
        /// been released.
        /// </summary>
        System.Guid IOperationServiceInternal.GetHostAgentId()
        {
            Log.Trace($"Start method {nameof(GetHostAgentId)}");

            Guid result;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostAgentId));
                result = GetHostAgentId();
                // The exit trace includes the returned Guid.
                Log.Trace($"End method {nameof(GetHostAgentId)} with {result}");
            }
            return result;
        }

        /// <summary>
        /// Same shape as GetHostAgentId, returning the host database id after the guard has been
        /// released.
        /// </summary>
        System.Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            Log.Trace($"Start method {nameof(GetHostDatabaseId)}");

            Guid result;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostDatabaseId));
                result = GetHostDatabaseId();
                Log.Trace($"End method {nameof(GetHostDatabaseId)} with {result}");
            }
            return result;
        }

        /// <summary>
        /// The host terminal is mapped into the API ITerminal type through a new Projector created
        /// for this call.
        /// </summary>
        global::IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            Log.Trace($"Start method {nameof(GetHostTerminal)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostTerminal));
                var result = new Projector().CreateFrom(GetHostTerminal());
                Log.Trace($"End method {nameof(GetHostTerminal)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// ToList runs the projection while the guard is still held. A lazy Select would instead be
        /// enumerated by the caller after the using block had ended.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals()
        {
            Log.Trace($"Start method {nameof(GetTerminals)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetTerminals));
                var projector = new Projector();
                // A single Projector is shared by every element of the list. For example, three
                // host terminals give a list of Count 3, which the exit trace logs as "with 3
                // items".
                var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetTerminals)} with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// No Projector is used here, because the GetHostTerminalSettings overload already returns
        /// the API settings type, which is passed straight through.
        /// </summary>
        global::IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            Log.Trace($"Start method {nameof(GetHostTerminalSettings)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostTerminalSettings));
                var result = GetHostTerminalSettings();
                Log.Trace($"End method {nameof(GetHostTerminalSettings)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Points of sale come straight from Services.LocalDevices instead of a helper overload.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            Log.Trace($"Start method {nameof(GetHostTerminalPointsOfSale)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostTerminalPointsOfSale));
                var projector = new Projector();
                // AsEnumerable with the host IPointOfSale type fixes the element type, which
                // decides which Projector.CreateFrom overload maps each item.
                var result = Services.LocalDevices.PointsOfSale.AsEnumerable<global::Brarovo.CashServer.Services.Data.IPointOfSale>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetHostTerminalPointsOfSale)} with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// Same shape as GetHostTerminal, projecting the host terminals group into the API type.
        /// </summary>
        global::IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            Log.Trace($"Start method {nameof(GetHostTerminalsGroup)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostTerminalsGroup));
                var result = new Projector().CreateFrom(GetHostTerminalsGroup());
                Log.Trace($"End method {nameof(GetHostTerminalsGroup)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// The group is validated and mapped to its host source before the guard is taken. The
        /// host's points of sale for that group are then projected into a list.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(global::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method {nameof(GetTerminalsGroupPointsOfSale)} with argument(s) {nameof(terminalsGroup)}={terminalsGroup} ");
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetTerminalsGroupPointsOfSale));
                var projector = new Projector();
                var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetTerminalsGroupPointsOfSale)} with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// Same flow as GetTerminalsGroupPointsOfSale, returning the projected restaurant sections
        /// of the group.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(global::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method {nameof(GetTerminalsGroupRestaurantSections)} with argument(s) {nameof(terminalsGroup)}={terminalsGroup} ");
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetTerminalsGroupRestaurantSections));
                var projector = new Projector();
                var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetTerminalsGroupRestaurantSections)} with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// Same flow as the two methods above, returning the group's terminals as projected API
        /// terminals.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<global::IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(global::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method {nameof(GetTerminalsGroupTerminals)} with argument(s) {nameof(terminalsGroup)}={terminalsGroup} ");
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetTerminalsGroupTerminals));
                var projector = new Projector();
                var result = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(GetTerminalsGroupTerminals)} with {result.Count} items");
                return result;
            }
        }

        /// <summary>
        /// The terminal is mapped to its host source, and the string from the host overload is
        /// returned without projection.
        /// </summary>
        System.String IOperationServiceInternal.TryGetTerminalAddress(global::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            Log.Trace($"Start method {nameof(TryGetTerminalAddress)} with argument(s) {nameof(terminal)}={terminal} ");
            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            var terminalSource = GetTerminalSource(terminal);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryGetTerminalAddress));
                var result = TryGetTerminalAddress(terminalSource);
                // The exit trace prints whatever the host returned, so an empty or missing address
                // shows up as such in the log.
                Log.Trace($"End method {nameof(TryGetTerminalAddress)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Same shape as GetHostTerminal, projecting the host restaurant into the API type.
        /// </summary>
        global::IxteMex.Api.Data.Organization.IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            Log.Trace($"Start method {nameof(GetHostRestaurant)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostRestaurant));
                var result = new Projector().CreateFrom(GetHostRestaurant());
                Log.Trace($"End method {nameof(GetHostRestaurant)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Same shape as GetHostRestaurant, projecting the host delivery settings into the API
        /// type.
        /// </summary>
        global::IxteMex.Api.Data.Organization.IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            Log.Trace($"Start method {nameof(GetHostDeliverySettings)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHostDeliverySettings));
                var result = new Projector().CreateFrom(GetHostDeliverySettings());
                Log.Trace($"End method {nameof(GetHostDeliverySettings)} with {result}");
                return result;
            }
        }

        global::IxteMex.Api.Data.Orders.IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            Log.Trace($"Start method {nameof(GetFrontDeliverySettings)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetFrontDeliverySettings));
                // The front delivery settings come from Services.FrontEntities as a singleton of
                // the host type and are then projected. No helper overload is involved.
                var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<global::Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                Log.Trace($"End method {nameof(GetFrontDeliverySettings)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// Only the extension-point check guards this call. deliveryTerminalId is not validated
        /// before it is handed to Services.DeliveryTerminals.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(System.Guid deliveryTerminalId)
        {
            Log.Trace($"Start method {nameof(RegisterDeliveryTerminal)} with argument(s) {nameof(deliveryTerminalId)}={deliveryTerminalId} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “{nameof(RegisterDeliveryTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterDeliveryTerminal));
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
                Log.Trace($"End method {nameof(RegisterDeliveryTerminal)}");
            }
        }

        /// <summary>
        /// Both order and key must be non-null. The order is mapped to its host source before the
        /// guarded lookup, and the string result is returned without projection.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(global::IxteMex.Api.Data.Orders.IOrder order, string key)
        {
            Log.Trace($"Start method {nameof(TryGetOrderExternalDataByKey)} with argument(s) {nameof(order)}={order} {nameof(key)}={key} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryGetOrderExternalDataByKey));
                var result = TryGetOrderExternalDataByKey(orderSource, key);
                Log.Trace($"End method {nameof(TryGetOrderExternalDataByKey)} with {result}");
                return result;
            }
        }

        /// <summary>
        /// publicDataOnly is forwarded to the host overload, whose dictionary is returned as is.
        /// The exit trace logs that dictionary through its ToString.
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(global::IxteMex.Api.Data.Orders.IOrder order, bool publicDataOnly)
        {
            Log.Trace($"Start method {nameof(GetOrderAllExternalData)} with argument(s) {nameof(order)}={order} {nameof(publicDataOnly)}={publicDataOnly} ");
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetOrderAllExternalData));
                var result = GetOrderAllExternalData(orderSource, publicDataOnly);
                Log.Trace($"End method {nameof(GetOrderAllExternalData)} with {result}");
                return result;
            }
        }
    }
}
