/*
 * Lets plugins read terminal groups, terminal addresses, the host restaurant, delivery and
 * auto-addition settings, and set a delivery terminal ID, through explicit implementations of the
 * V10Preview1 operation service interface. Each method follows the same sequence: read the trace
 * level once, record a usage metric tagged with the API version and the calling plugin, write a
 * start trace, validate arguments, and convert API arguments with the Get*Source helpers. It then
 * enters a PreventDisposing scope, where it calls the host-side overload or service and, for most
 * methods, maps the result back to an API object with Projector. The plugin, extensionPoint,
 * Services and Log members are shared by all of these methods.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the group's terminals as API objects. A null group throws ArgumentNullException
        /// only after the metric and the start trace have been written.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup) {
            // The level is read once so that the start and end trace lines of one call agree, even
            // if the configured level changes during the call.
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A GUID is created only when tracing is on, and the same value ends both the Start
            // and End lines so they can be paired. For example, both lines end with the same
            // "(3f2a…)" suffix.
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before argument validation, so calls that then throw are
            // still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                // The ?. operator lets a null argument log as empty quotes, so the
                // ArgumentNullException below is the one raised.
                Log.Trace($"Start method {nameof(GetTerminalsGroupTerminals)} from plugin “{plugin.Name}” with argument(s) {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({logRequestId})");
            }

            if (terminalsGroup == null) {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // The conversion runs before the PreventDisposing scope is entered, so an exception
            // thrown here leaves the scope unopened.
            var preparedTerminalsGroup = GetTerminalsGroupSource(terminalsGroup);
            // The using block disposes the scope object on normal return and on exception alike.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetTerminalsGroupTerminals operation", plugin.Name);
                // One projector instance serves every element of this call's result.
                var projector = new Projector();

                // ToList forces enumeration inside the scope, so every element is projected before
                // the scope is released. For example, three host terminals give a list of three,
                // and the trace reads "with 3 items".
                var result = GetTerminalsGroupTerminals(preparedTerminalsGroup)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetTerminalsGroupTerminals)} from plugin “{plugin.Name}” with {result.Count} items ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the host-side string as is, with no projection step. A null terminal throws
        /// ArgumentNullException after the metric and the start trace.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_terminal_address", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(TryGetTerminalAddress)} from plugin “{plugin.Name}” with argument(s) {nameof(terminal)}=\"{terminal?.Id}\" ({logRequestId})");
            }

            if (terminal == null) {
                throw new ArgumentNullException(nameof(terminal));
            }

            var preparedTerminal = GetTerminalSource(terminal);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetTerminalAddress operation", plugin.Name);
                var result = TryGetTerminalAddress(preparedTerminal);

                if (loggerIsTraceEnabled) {
                    // The string is interpolated directly, so a null result appears as nothing
                    // between "with" and the request ID.
                    Log.Trace($"End method {nameof(TryGetTerminalAddress)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so it does no validation. The host restaurant from the inner
        /// overload is projected with a fresh Projector.
        /// </summary>
        IRestaurant IOperationServiceInternal.GetHostRestaurant() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetHostRestaurant)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostRestaurant operation", plugin.Name);
                // A new Projector is created for this single object, because no list shares it.
                var result = new Projector().CreateFrom(GetHostRestaurant());

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetHostRestaurant)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Same flow as GetHostRestaurant, projecting the host delivery settings returned by the
        /// inner overload.
        /// </summary>
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetHostDeliverySettings)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
                var result = new Projector().CreateFrom(GetHostDeliverySettings());

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetHostDeliverySettings)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Takes the front delivery settings straight from the front entity store as a singleton,
        /// instead of going through an inner overload.
        /// </summary>
        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(GetFrontDeliverySettings)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
                var result = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(GetFrontDeliverySettings)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Passes whatever TryGetAdditionSettings returns straight to CreateFrom. This method does
        /// no null check of its own.
        /// </summary>
        IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings() {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_auto_addition_settings", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(TryGetAutoAdditionSettings)} from plugin “{plugin.Name}” ({logRequestId})");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);
                var result = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(TryGetAutoAdditionSettings)} from plugin “{plugin.Name}” with {result} ({logRequestId})");
                }

                return result;
            }
        }

        /// <summary>
        /// Stores the given delivery terminal ID through the delivery terminal service. It returns
        /// nothing, so the end trace carries no result.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId) {
            bool loggerIsTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            string logRequestId = loggerIsTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal", new Dictionary<string, object> {
                {"brarovo.api_version", "V10Preview1"},
                {"brarovo.plugin.name", plugin.Name},
                {"brarovo.plugin.version", plugin.Version}
            });

            if (loggerIsTraceEnabled) {
                Log.Trace($"Start method {nameof(RegisterDeliveryTerminal)} from plugin “{plugin.Name}” with argument(s) deliveryTerminalId=\"{deliveryTerminalId}\" ({logRequestId})");
            }

            // Only an operation service whose extensionPoint is None may register. Any other value
            // throws InvalidOperationException, after the metric and the start trace have already
            // been written.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “{nameof(RegisterDeliveryTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
                // The ID is passed on unchecked. This method does not reject Guid.Empty or any
                // other particular value.
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);

                if (loggerIsTraceEnabled) {
                    Log.Trace($"End method {nameof(RegisterDeliveryTerminal)} from plugin “{plugin.Name}” ({logRequestId})");
                }
            }
        }
    }
}
