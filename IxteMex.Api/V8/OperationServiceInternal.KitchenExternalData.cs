extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region KitchevaldeNexternalData

        /// <summary>
        /// Explicit implementation of the plugin-facing call; it delegates to a same-named overload
        /// that takes the server-side order. Each wrapper in this file follows the same order:
        /// trace the start, check arguments, resolve source objects, record the metric under
        /// PreventDisposing, call through, then trace the end.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {
            Guid callId = Guid.NewGuid();
            // The start trace is written before any argument check, so a call rejected for a null
            // argument still leaves a "Start" line with its callId but no matching "End" line.
            // order?.Id keeps this line from throwing on a null order.
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})", plugin.Name, order?.Id, key, callId));
            // Null checks come before GetKitchenOrderSource, so a null order is reported as
            // ArgumentNullException for "order" rather than failing inside the lookup.
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            // The plugin-side order is resolved to its server-side source outside the
            // PreventDisposing scope; any failure here is thrown before a metric is recorded.
            var orderSrc = GetKitchenOrderSource(order);
            // The metric, the delegated call and the end trace all sit inside this using block, so
            // the scope returned by PreventDisposing is disposed on both normal return and
            // exception.
            using (PreventDisposing()) {
                // Usage is recorded once per call that passed its checks, tagged with the API
                // version and the calling plugin's name and version. A call that throws later
                // still counts, because recording happens before the work.
                BrarovoMetrics.RecordWithTags(nameof(TryGetKitchevaldeNexternalDataByKey), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                // The result may be null for a missing key, as the "TryGet" name and the string
                // return suggest; it is passed back unchanged and logged as an empty value.
                var result = TryGetKitchevaldeNexternalDataByKey(orderSrc, key);
                Log.Trace(string.Format("End method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// baseOrderItemId is a value type and is not checked; only order, key and value are
        /// required to be non-null. isPublic is passed through to control whether the entry is
        /// returned when callers later ask for public data only.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, string value, bool isPublic) {
            Guid callId = Guid.NewGuid();
            // The value being written appears in full in the trace log, so whatever a plugin
            // stores here ends up in trace output.
            Log.Trace(string.Format("Start method AddOrUpdateKitchenOrderItemExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" value=\"{4}\" isPublic=\"{5}\" ({6})", plugin.Name, order?.Id, baseOrderItemId, key, value, isPublic, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchenOrderItemExternalData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                // Write operations also log at debug level, so they remain visible when trace
                // logging is off; read-only calls here skip this line.
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(orderSrc, baseOrderItemId, key, value, isPublic);
                Log.Trace(string.Format("End method AddOrUpdateKitchenOrderItemExternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Deletes one key from one item of the order; no result is returned, so the caller cannot
        /// tell from this call whether the key existed.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method DeleteKitchenOrderItemExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" ({4})", plugin.Name, order?.Id, baseOrderItemId, key, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(DeleteKitchenOrderItemExternalData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
                DeleteKitchenOrderItemExternalData(orderSrc, baseOrderItemId, key);
                Log.Trace(string.Format("End method DeleteKitchenOrderItemExternalData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Item-level counterpart of TryGetKitchevaldeNexternalDataByKey; the item is picked by
        /// baseOrderItemId inside the order resolved from the plugin object.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" key=\"{3}\" ({4})", plugin.Name, order?.Id, baseOrderItemId, key, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(TryGetKitchenOrderItemExternalDataByKey), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                var result = TryGetKitchenOrderItemExternalDataByKey(orderSrc, baseOrderItemId, key);
                Log.Trace(string.Format("End method TryGetKitchenOrderItemExternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// With publicDataOnly set to true, only entries written with isPublic set to true are
        /// meant to be returned; the flag is passed through without a check here.
        /// </summary>
        IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetKitchenOrderItemAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" publicDataOnly=\"{3}\" ({4})", plugin.Name, order?.Id, baseOrderItemId, publicDataOnly, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(GetKitchenOrderItemAllExternalData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                var result = GetKitchenOrderItemAllExternalData(orderSrc, baseOrderItemId, publicDataOnly);
                // The list is formatted with {1}, which prints its type name rather than its
                // elements, so the end trace does not show the returned data.
                Log.Trace(string.Format("End method GetKitchenOrderItemAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        IReadOnlyList<string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetKitchenOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})", plugin.Name, order?.Id, publicDataOnly, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(GetKitchenOrderAllExternalData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                var result = GetKitchenOrderAllExternalData(orderSrc, publicDataOnly);
                Log.Trace(string.Format("End method GetKitchenOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// The public name says "External", but it delegates to AddOrUpdateKitchenOrderTab; the
        /// interface name and the internal name differ.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method AddOrUpdateExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" tabName=\"{2}\" ({3})", plugin.Name, order?.Id, tabName, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (tabName == null) throw new ArgumentNullException(nameof(tabName));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
                AddOrUpdateKitchenOrderTab(orderSrc, tabName);
                Log.Trace(string.Format("End method AddOrUpdateExternalKitchenOrderTab from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        /// <summary>
        /// Only the order is needed, as there is at most one tab per order to remove through this
        /// call.
        /// </summary>
        void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order) {
            Guid callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method DeleteExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, callId));
            if (order == null) throw new ArgumentNullException(nameof(order));
            var orderSrc = GetKitchenOrderSource(order);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.DeleteExternalKitchenOrderTab), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
                DeleteKitchenOrderTab(orderSrc);
                Log.Trace(string.Format("End method DeleteExternalKitchenOrderTab from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }
        #endregion

        /// <summary>
        /// Changing the main terminal needs a user, so credentials are mandatory, and it is allowed
        /// only from the default operation service.
        /// </summary>
        void IOperationServiceInternal.ChangeGroupMainTerminal(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal newTerminal, IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method ChangeGroupMainTerminal from plugin “{0}” with argument(s) newTerminal=\"{1}\" ({2})", plugin.Name, newTerminal?.Id, callId));
            // Credentials are checked before newTerminal, so if both are null the exception names
            // "credentials".
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (newTerminal == null) throw new ArgumentNullException(nameof(newTerminal));
            // A service created for a notification event handler has extensionPoint set to
            // something other than None; such calls are refused before any lookup or metric. Every
            // method below that carries this check follows the same rule.
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.ChangeGroupMainTerminal)}” cannot be called using operation service of notification event handler, use default operation service."); }
            // The terminal is resolved before entering PreventDisposing, while the user from
            // GetUser is resolved inside it, as part of the delegated call.
            var newTerminalSrc = GetTerminalSource(newTerminal);
            using (PreventDisposing()) {
                // This and the later metrics use nameof on IOperationService members, while the
                // kitchen methods above use the local overload names. Both give the same plain
                // method name as the metric key.
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.ChangeGroupMainTerminal), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                ChangeGroupMainTerminal(GetUser(credentials), newTerminalSrc);
                Log.Trace(string.Format("End method ChangeGroupMainTerminal from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }

        #region External data

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateCustomData // a repeat: OperationServiceInternal.AddOrUpdateCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Custom data is keyed by plugin-supplied strings; both key and value must be non-null,
        /// and an existing key is overwritten.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method AddOrUpdateCustomData from plugin “{0}” with argument(s) key=\"{1}\" value=\"{2}\" ({3})", plugin.Name, key, value, callId));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.AddOrUpdateCustomData)}” cannot be called using operation service of notification event handler, use default operation service."); }
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.AddOrUpdateCustomData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                AddOrUpdateCustomData(key, value);
                Log.Trace(string.Format("End method AddOrUpdateCustomData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryRemoveCustomData // a repeat: OperationServiceInternal.TryRemoveCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Returns the delegated result, which is expected to be false when nothing was stored
        /// under the key.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method TryRemoveCustomData from plugin “{0}” with argument(s) key=\"{1}\" ({2})", plugin.Name, key, callId));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.TryRemoveCustomData)}” cannot be called using operation service of notification event handler, use default operation service."); }
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryRemoveCustomData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                var result = TryRemoveCustomData(key);
                Log.Trace(string.Format("End method TryRemoveCustomData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCustomData // a repeat: OperationServiceInternal.TryGetCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
        string IOperationServiceInternal.TryGetCustomData(string key) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method TryGetCustomData from plugin “{0}” with argument(s) key=\"{1}\" ({2})", plugin.Name, key, callId));
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.TryGetCustomData)}” cannot be called using operation service of notification event handler, use default operation service."); }
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryGetCustomData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                var result = TryGetCustomData(key);
                Log.Trace(string.Format("End method TryGetCustomData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ClearCustomData // a repeat: OperationServiceInternal.ClearCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Clears all custom data in one call; there is no argument to check, so only the
        /// extension-point rule applies.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData() {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method ClearCustomData from plugin “{0}” ({1})", plugin.Name, callId));
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.ClearCustomData)}” cannot be called using operation service of notification event handler, use default operation service."); }
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.ClearCustomData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                ClearCustomData();
                Log.Trace(string.Format("End method ClearCustomData from plugin “{0}” ({1})", plugin.Name, callId));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAllCustomData // a repeat: OperationServiceInternal.GetAllCustomData is built in OperationServiceInternal.RidesAndCustomData.cs
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData() {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetAllCustomData from plugin “{0}” ({1})", plugin.Name, callId));
            if (extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.GetAllCustomData)}” cannot be called using operation service of notification event handler, use default operation service."); }
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetAllCustomData), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var result = GetAllCustomData();
                // As with the lists above, the dictionary is logged by its type name, not by its
                // content.
                Log.Trace(string.Format("End method GetAllCustomData from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
#endif
        #endregion

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalRestaurantSections // a repeat: OperationServiceInternal.GetHostTerminalRestaurantSections is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Has no extension-point check, unlike the custom-data and device calls, so a notification
        /// handler's service may call it too.
        /// </summary>
        IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections() {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method GetHostTerminalRestaurantSections from plugin “{0}” ({1})", plugin.Name, callId));
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(GetHostTerminalRestaurantSections), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                // A new Projector is created on every call; each server-side section is mapped to
                // its plugin-facing form.
                var projector = new Projector();
                // ToList materialises the projection inside the PreventDisposing scope, so every
                // section is converted before the scope ends. The lambda's parameter type is
                // written out to choose the server-side IRestaurantSection.
                var hostTerminalRestaurantSections = GetHostTerminalRestaurantSections().Select((Brarovo.CashServer.Services.Data.IRestaurantSection e) => projector.CreateFrom(e)).ToList();
                // Only the item count is logged; an empty host-terminal section list logs "0
                // items".
                Log.Trace(string.Format("End method GetHostTerminalRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, hostTerminalRestaurantSections.Count, callId));
                return hostTerminalRestaurantSections;
            }
        }
#endif

        /// <summary>
        /// Opening a cash register session needs a user from the credentials and is refused for
        /// notification-handler services.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.OpenCashRegisterSession(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister,
                                                       IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method OpenCashRegisterSession from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, callId));
            // The parameter name is given as a string literal here rather than with nameof, so a
            // rename of the parameter would not update it.
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.OpenCashRegisterSession)}” cannot be called using operation service of notification event handler, use default operation service."); }
            // cashRegister itself is not null-checked here; a null value goes straight to
            // GetCashRegisterInfoSource, unlike the kitchen and terminal calls.
            var cashRegisterSrc = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.OpenCashRegisterSession), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                // The user is resolved after the metric is recorded, so a call with credentials
                // that fail to resolve is still counted.
                var userSrc = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                var result = OpenCashRegisterSession(userSrc, cashRegisterSrc);
                Log.Trace(string.Format("End method OpenCashRegisterSession from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }

        /// <summary>
        /// The Z-report follows the same checks and order as OpenCashRegisterSession;
        /// printCashRegisterTape is passed through unchanged and is the last argument of the
        /// internal call.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.DoZReport(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister,
                                               bool printCashRegisterTape,
                                               IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials credentials) {
            var callId = Guid.NewGuid();
            Log.Trace(string.Format("Start method DoZReport from plugin “{0}” with argument(s) cashRegister=\"{1}\" printCashRegisterTape=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, printCashRegisterTape, callId));
            if(credentials == null) throw new ArgumentNullException("credentials");
            if(extensionPoint != ExtensionPoints.None) { throw new InvalidOperationException($"Method “{nameof(IOperationService.DoZReport)}” cannot be called using operation service of notification event handler, use default operation service."); }
            var cashRegisterSrc = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags(nameof(IOperationService.DoZReport), new Dictionary<string, object> {
                    {"ApiVersion", "V8"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version}
                });
                var userSrc = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // The PostResult from the device operation is returned as is; this wrapper does
                // not inspect it for failure.
                var result = DoZReport(userSrc, cashRegisterSrc, printCashRegisterTape);
                Log.Trace(string.Format("End method DoZReport from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
                return result;
            }
        }
    }
}
