// ReSharper disable RedundantUsingDirective, RedundantNameQualifier
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Extensions;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        void IOperationServiceInternal.CancelNewDelivery(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause,
            string cancelComment,
            IxteMex.Api.Data.Security.ICredentials credentials) {
            // The trace level is read once into a local. The start and end trace lines of one call
            // therefore agree even if the logging configuration changes while the call runs.
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A new identifier tags this call's start and end trace lines so they can be paired in
            // a log shared by concurrent calls. When tracing is off, no Guid is generated and the
            // empty string is never written.
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument check, so calls that later throw are
            // still counted. Its tags carry the fixed API version string and the calling plugin's
            // name and version, and a new tag dictionary is built on every call.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_new_delivery", new Dictionary<string, object> { 
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            // The arguments are read with ?. because this line runs before the null checks below.
            // A null delivery or cause logs as an empty Id instead of throwing here. The cancel
            // comment is logged verbatim.
            if (isTracingEnabled)
                Log.Trace($"Start method CancelNewDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" cancelComment=\"{cancelComment}\" ({operationGuid})");
            // The checks run in this order, so a call with both credentials and delivery null
            // reports credentials. Only these three arguments are checked; cancelComment may be
            // null and is passed on as given.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));
            // Only an instance whose extensionPoint is None may run this. An instance created for
            // a notification event handler carries another value and is refused before any entity
            // lookup or user resolution.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            // Both lookups convert the API-side objects into server-side entities. They run before
            // the PreventDisposing scope opens, so a failure to resolve either one throws without
            // entering that scope.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            Brarovo.CashServer.Services.Data.IDeliveryCancelCause deliveryCancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            // Resolving the user and doing the actual work both happen inside the scope returned
            // by PreventDisposing. The using statement disposes that scope on every exit,
            // including when the inner call throws.
            using (PreventDisposing()) {
                // The credentials become a user only after all argument checks have passed, so
                // invalid arguments never trigger a user lookup.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // Overload resolution picks the method that takes the resolved user and
                // server-side entities, not this explicit interface method, so there is no
                // recursion here.
                CancelNewDelivery(user, deliveryOrderSource, deliveryCancelCauseSource, cancelComment);
                // This end trace is reached only when the operation returns normally. An exception
                // leaves just the start line and its identifier in the log.
                if (isTracingEnabled)
                    Log.Trace($"End method CancelNewDelivery from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Follows the same gate-and-delegate sequence as CancelNewDelivery for a single delivery.
        /// throwOnChanges is not validated here; it is shown in the start trace and passed
        /// unchanged to the overload, which decides what it means.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials,
            bool throwOnChanges) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.prepare_delivery_for_sending", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" throwOnChanges=\"{throwOnChanges}\" ({operationGuid})");
            // Credentials are checked before the delivery, as in the other delivery methods, so a
            // call with both null reports credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            // Refused for notification-handler instances in the same way as cancellation, before
            // the delivery is resolved.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
            // Only the delivery needs converting here, and the lookup happens outside the scope,
            // like the other entity lookups in this file.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // The resolved user, the server-side delivery entity and the flag go to the
                // overload in that order.
                PrepareDeliveryForSending(user, deliveryOrderSource, throwOnChanges);
                if (isTracingEnabled)
                    Log.Trace($"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Needs only a delivery and credentials. After the null and extension point checks, it
        /// resolves the delivery entity and hands it with the user to the SendDelivery overload.
        /// Any failure from that overload propagates to the plugin after the scope is disposed.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
            // The delivery is resolved before the user. A delivery that cannot be converted fails
            // without any credentials lookup taking place.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                SendDelivery(user, deliveryOrderSource);
                if (isTracingEnabled)
                    Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Has the same shape and checks as SendDelivery, and delegates to the CancelSend overload.
        /// Any rule about which deliveries can be recalled lives in that overload, not here.
        /// </summary>
        void IOperationServiceInternal.CancelSend(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_send", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method CancelSend from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
            // The entity lookup sits outside the PreventDisposing scope, as in the other delivery
            // methods.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
                CancelSend(user, deliveryOrderSource);
                if (isTracingEnabled)
                    Log.Trace($"End method CancelSend from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Has the same shape as SendDelivery, and delegates to the PrintDeliveryBill overload with
        /// the resolved user and delivery entity.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(
            IxteMex.Api.Data.Orders.IDeliveryOrder delivery,
            IxteMex.Api.Data.Security.ICredentials credentials) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_delivery_bill", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method PrintDeliveryBill from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationGuid})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
            // A null delivery has already been rejected above, so the lookup always receives an
            // object.
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                PrintDeliveryBill(user, deliveryOrderSource);
                if (isTracingEnabled)
                    Log.Trace($"End method PrintDeliveryBill from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// Unlike the delivery methods above, this takes no credentials, resolves no user and makes
        /// no null or extension point checks. The id, comment and marks dictionary reach the
        /// overload exactly as received, so any validation of them happens there.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(
            Guid DeliveryId,
            string OpinionComment,
            System.Collections.Generic.IDictionary<Guid, int> Marks) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_delivery_opinion", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            // Marks is interpolated directly, so the trace shows whatever the dictionary's
            // ToString returns, not its individual keys and values.
            if (isTracingEnabled)
                Log.Trace($"Start method ChangeDeliveryOpinion from plugin “{plugin.Name}” with argument(s) DeliveryId=\"{DeliveryId}\" OpinionComment=\"{OpinionComment}\" Marks=\"{Marks}\" ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                // No entity lookup happens here; the overload receives a bare Guid instead of a
                // delivery object.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                if (isTracingEnabled)
                    Log.Trace($"End method ChangeDeliveryOpinion from plugin “{plugin.Name}” ({operationGuid})");
            }
        }

        /// <summary>
        /// A query with no arguments: it resolves no user and makes no extension point check, so
        /// any instance of this service can serve it, including one created for a notification
        /// handler.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_agent_id", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostAgentId from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
                // The identifier is returned as the overload gives it. The end trace prints it in
                // the Guid's default string format.
                var result = GetHostAgentId();
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostAgentId from plugin “{plugin.Name}” with {result} ({operationGuid})");
                // Returning from inside the using block still disposes the scope after the result
                // has been computed and before the caller receives it.
                return result;
            }
        }

        /// <summary>
        /// Mirrors GetHostAgentId, with no arguments, checks or credentials, and returns the Guid
        /// from the GetHostDatabaseId overload.
        /// </summary>
        Guid IOperationServiceInternal.GetHostDatabaseId() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_database_id", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostDatabaseId from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);
                var result = GetHostDatabaseId();
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostDatabaseId from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Unlike the Guid queries, the server-side terminal is never handed out. It is converted
        /// into the API's ITerminal before returning.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostTerminal from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);
                // A new Projector builds the API-side terminal from the server entity. The end
                // trace prints that projected object's ToString, not the server entity.
                IxteMex.Api.Data.Organization.ITerminal result = new Data.Projector().CreateFrom(GetHostTerminal());
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostTerminal from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Returns every terminal known to the overload, each converted to the API's ITerminal.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetTerminals from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);
                // One projector is created per call and shared by all the element conversions in
                // the lambda below.
                var projector = new Data.Projector();
                // Select is lazy, so ToList is what forces every conversion to run here, inside
                // the PreventDisposing scope, rather than later when the caller enumerates. If the
                // server returns three terminals, the caller gets a List of three projected items
                // and the trace logs "with 3 items". An empty source gives an empty list, not
                // null.
                System.Collections.Generic.List<IxteMex.Api.Data.Organization.ITerminal> result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
                if (isTracingEnabled)
                    Log.Trace($"End method GetTerminals from plugin “{plugin.Name}” with {result.Count} items ({operationGuid})");
                // The concrete List is returned through the read-only interface type.
                return result;
            }
        }

        /// <summary>
        /// Unlike the terminal queries, the settings object from the overload is returned as it is,
        /// without projection.
        /// </summary>
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_settings", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostTerminalSettings from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);
                // Because nothing is converted, the end trace prints the settings object's own
                // ToString.
                IHostTerminalSettings result = GetHostTerminalSettings();
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostTerminalSettings from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Reads the points of sale from Services.LocalDevices rather than through an overload of
        /// this class, then converts each one like GetTerminals does.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_points_of_sale", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);
                var projector = new Data.Projector();
                // AsEnumerable turns the collection into a sequence for the lambda. As before,
                // ToList runs every conversion inside the scope. An empty collection yields an
                // empty list and a trace of "with 0 items".
                System.Collections.Generic.List<IxteMex.Api.Data.Organization.IPointOfSale> result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Returns the group that the host terminal belongs to, projected into the API's
        /// ITerminalsGroup, with the same trace and scope handling as GetHostTerminal.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminals_group", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            if (isTracingEnabled)
                Log.Trace($"Start method GetHostTerminalsGroup from plugin “{plugin.Name}” ({operationGuid})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);
                // A separate Projector is created for the single conversion. The result's ToString
                // appears in the end trace.
                IxteMex.Api.Data.Organization.ITerminalsGroup result = new Data.Projector().CreateFrom(GetHostTerminalsGroup());
                if (isTracingEnabled)
                    Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({operationGuid})");
                return result;
            }
        }

        /// <summary>
        /// Converts an API-side group back into its server-side group, asks the overload for that
        /// group's points of sale, and returns them projected. It takes no credentials and makes no
        /// extension point check.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            var isTracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var operationGuid = isTracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_points_of_sale", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" }, 
                { "brarovo.plugin.name", plugin.Name }, 
                { "brarovo.plugin.version", plugin.Version }
            }
           );
            // The group's Id is read with ?. because the null check comes after this trace line.
            if (isTracingEnabled)
                Log.Trace($"Start method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({operationGuid})");
            // This is the only argument check in the method. A null group is rejected before the
            // lookup that would otherwise receive it.
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));
            // The group is resolved outside the PreventDisposing scope, so a group that cannot be
            // converted throws before the scope is entered.
            Brarovo.CashServer.Services.Data.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);
                var projector = new Data.Projector();
                // As in GetTerminals, one projector serves every element and ToList performs all
                // the conversions inside the scope. The caller receives as many points of sale as
                // the overload yields for that group.
                System.Collections.Generic.List<IxteMex.Api.Data.Organization.IPointOfSale> result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTracingEnabled)
                    Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({operationGuid})");
                return result;
            }
        }
    }
}
