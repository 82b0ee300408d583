/*
 * Explicit implementations of IOperationServiceInternal for the V10Preview1 API that let a plugin
 * run delivery operations and read host, terminal and point-of-sale data. The extern alias lets
 * the file name types from the assembly referenced under that alias apart from the same-named
 * types in the global namespace. Every method first records a tagged metric and, when trace
 * logging is on, a start line. Some methods then validate arguments and convert plugin-supplied
 * objects into internal source objects. Each then calls a same-named inner member or reads host
 * services inside a PreventDisposing block, maps internal objects to API types with a
 * Data.Projector where needed, and writes an end trace line before returning.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using Telemetry = Brarovo.Telemetry;
using Data = IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Checks run in a fixed order: credentials, delivery, extension point, delivery
        /// conversion, then user lookup inside the guarded block. The first failure stops the call
        /// after the metric and start trace are already written. The throwOnChanges flag is not
        /// interpreted here; it only reaches the trace line and the inner call.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials, bool throwOnChanges)
        {
            // Read once, so the correlation GUID and the interpolated trace strings are built only
            // when trace is enabled and are skipped otherwise.
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID appears in both the start and end trace lines of one call, so they can be
            // paired in interleaved log output. The empty string used when trace is off is never
            // printed, because both trace writes check the same flag.
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            // Recorded before any argument check, so a call that later throws for a null argument
            // or a wrong extension point is still counted. The tags carry the API version and the
            // calling plugin's name and version.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.prepare_delivery_for_sending", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // delivery?.Id keeps this line from throwing when delivery is null; the
            // ArgumentNullException below is raised instead.
            if (isLogTraceEnabled)
                Log.Trace($"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" throwOnChanges=\"{throwOnChanges}\" ({log4netThreadStackBrickId})");

            // Credentials are checked before delivery, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            // A value other than default(ExtensionPoints) means this service instance belongs to a
            // notification event handler, and the operation is refused before any conversion or
            // user lookup takes place.
            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");

            // Runs outside the PreventDisposing block, so if the plugin's delivery cannot be
            // converted, the call throws before the guard is taken or the user is resolved.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            // The using statement disposes the object returned by PreventDisposing when the block
            // exits, both on a normal return and on an exception. Because the end trace is inside
            // the block after the inner call, it is written only when that call succeeds.
            using (PreventDisposing())
            {
                // The user is resolved from credentials only after the delivery has been
                // converted, and it is resolved inside the guarded block.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);

                // Calls the same-named inner overload with the resolved user and internal delivery
                // source; throwOnChanges is passed through unchanged.
                PrepareDeliveryForSending(user, deliveryOrderSource, throwOnChanges);

                if (isLogTraceEnabled)
                    Log.Trace($"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");
            }
        }
        /// <summary>
        /// Follows the same sequence as PrepareDeliveryForSending: metric, start trace, credentials
        /// and delivery checks, extension-point check, delivery conversion, then user lookup and
        /// the inner SendDelivery call inside the guarded block.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.send_delivery", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({log4netThreadStackBrickId})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");

            // The converted source, not the plugin's delivery object, is what the inner overload
            // receives.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);

                // Any exception from the inner send propagates out of the using block with no end
                // trace line.
                SendDelivery(user, deliveryOrderSource);

                if (isLogTraceEnabled)
                    Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");
            }
        }
        /// <summary>
        /// Same sequence as SendDelivery. It is refused on a notification-handler service in the
        /// same way.
        /// </summary>
        void IOperationServiceInternal.CancelSend(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_send", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method CancelSend from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({log4netThreadStackBrickId})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");

            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                // As in the other delivery operations, a credentials lookup failure surfaces here,
                // after the delivery has already been converted.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);

                CancelSend(user, deliveryOrderSource);

                if (isLogTraceEnabled)
                    Log.Trace($"End method CancelSend from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");
            }
        }
        /// <summary>
        /// Same sequence as SendDelivery, ending in the inner PrintDeliveryBill call with the
        /// resolved user and delivery source.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_delivery_bill", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method PrintDeliveryBill from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({log4netThreadStackBrickId})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (extensionPoint != default(ExtensionPoints))
                throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");

            // Conversion happens before the guard, so a delivery that cannot be converted never
            // reaches the inner call.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);

                PrintDeliveryBill(user, deliveryOrderSource);

                if (isLogTraceEnabled)
                    Log.Trace($"End method PrintDeliveryBill from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");
            }
        }
        /// <summary>
        /// Unlike the delivery operations above, this takes no credentials and performs no null or
        /// extension-point checks. All three arguments go unchanged to the inner overload, so any
        /// validation is left to it.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_delivery_opinion", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Marks is interpolated through ToString, which for a Dictionary<Guid, int> gives the
            // type name, not its entries. A null OpinionComment or Marks prints as empty.
            if (isLogTraceEnabled)
                Log.Trace($"Start method ChangeDeliveryOpinion from plugin “{plugin.Name}” with argument(s) DeliveryId=\"{DeliveryId}\" OpinionComment=\"{OpinionComment}\" Marks=\"{Marks}\" ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);

                // No user is resolved here. The call runs with only the delivery id, comment and
                // marks.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);

                if (isLogTraceEnabled)
                    Log.Trace($"End method ChangeDeliveryOpinion from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");
            }
        }
        /// <summary>
        /// Takes no arguments and does no validation. The Guid from the inner call is returned as
        /// is, with no projection.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_agent_id", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostAgentId from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);

                var result = GetHostAgentId();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostAgentId from plugin “{plugin.Name}” with {result} ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// Same shape as GetHostAgentId: metric, start trace, inner call inside the guard, end
        /// trace with the value, return.
        /// </summary>
        Guid IOperationServiceInternal.GetHostDatabaseId()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_database_id", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostDatabaseId from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDatabaseId operation", plugin.Name);

                var result = GetHostDatabaseId();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostDatabaseId from plugin “{plugin.Name}” with {result} ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// The inner call returns an internal terminal object, and the projector maps it to the API
        /// ITerminal type before it is returned to the plugin.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostTerminal from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminal operation", plugin.Name);

                // A new projector is created for each call, so no projector state is shared
                // between calls.
                var projector = new Data.Projector();
                var result = projector.CreateFrom(GetHostTerminal());

                // The end trace interpolates the projected object, so its text depends on that
                // object's ToString.
                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostTerminal from plugin “{plugin.Name}” with {result} ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// Builds one projected ITerminal for each terminal the inner GetTerminals call yields,
        /// keeping their order.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.ITerminal> IOperationServiceInternal.GetTerminals()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetTerminals from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminals operation", plugin.Name);

                var projector = new Data.Projector();
                // Select is lazy, so ToList forces every projection to run while the guard is
                // still held, not later when the plugin enumerates. The resulting List also
                // satisfies the IReadOnlyList return type. An empty source gives an empty list.
                var result = GetTerminals().Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetTerminals from plugin “{plugin.Name}” with {result.Count} items ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// The settings object from the inner call is returned directly, without passing through a
        /// projector.
        /// </summary>
        IxteMex.Api.Data.Organization.IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_settings", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostTerminalSettings from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalSettings operation", plugin.Name);

                var result = GetHostTerminalSettings();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostTerminalSettings from plugin “{plugin.Name}” with {result} ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// Reads the points of sale straight from Services.LocalDevices rather than through a
        /// same-named inner overload. Each entry is projected to the API IPointOfSale type.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_points_of_sale", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalPointsOfSale operation", plugin.Name);

                var projector = new Data.Projector();
                // AsEnumerable lets the LINQ Select apply to the collection. ToList then completes
                // the projection inside the guarded block.
                var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// The inner call returns an internal group object, which the projector maps to the API
        /// ITerminalsGroup type.
        /// </summary>
        IxteMex.Api.Data.Organization.ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminals_group", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetHostTerminalsGroup from plugin “{plugin.Name}” ({log4netThreadStackBrickId})");


            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalsGroup operation", plugin.Name);

                var projector = new Data.Projector();
                // The result of GetHostTerminalsGroup is passed straight to CreateFrom.
                var result = projector.CreateFrom(GetHostTerminalsGroup());

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// The group argument is the only input that is checked; no credentials or extension-point
        /// check applies to this read. The plugin's group is converted to an internal source before
        /// the guard is taken.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_points_of_sale", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({log4netThreadStackBrickId})");

            // The null check comes after the start trace, which uses terminalsGroup?.Id so the
            // trace itself cannot throw on null.
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // A group that cannot be converted throws here, outside the guarded block, before any
            // points of sale are read.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupPointsOfSale operation", plugin.Name);

                var projector = new Data.Projector();
                // ToList evaluates the projection while the guard is still held. A group with no
                // points of sale yields an empty list.
                var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({log4netThreadStackBrickId})");

                return result;
            }
        }
        /// <summary>
        /// Same steps as GetTerminalsGroupPointsOfSale, except that the inner call returns
        /// restaurant sections, and each one is projected to the API IRestaurantSection type.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            var isLogTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var log4netThreadStackBrickId = isLogTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview1" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isLogTraceEnabled)
                Log.Trace($"Start method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({log4netThreadStackBrickId})");

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The converted group source is what the inner overload receives, not the plugin's
            // ITerminalsGroup.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupRestaurantSections operation", plugin.Name);

                var projector = new Data.Projector();
                // Projection is forced inside the guard by ToList. The count of sections is the
                // only result detail written to the end trace.
                var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();

                if (isLogTraceEnabled)
                    Log.Trace($"End method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({log4netThreadStackBrickId})");

                return result;
            }
        }
    }
}
