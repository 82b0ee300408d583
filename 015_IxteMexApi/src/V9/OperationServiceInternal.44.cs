/*
 * Gives plugins the V9 API's order and cash-register operations by forwarding each call to a
 * same-named overload of this partial class that takes server-side source objects. Every method
 * follows one pattern. It records a tagged telemetry counter and writes a trace start line when
 * trace is enabled. It then validates arguments and turns the API argument into a source object.
 * Inside a PreventDisposing scope it calls the internal overload and writes a matching trace end
 * line. The cash-register methods also reject calls when extensionPoint is not None, and they
 * resolve the user from credentials inside that scope. The plugin field is read by every method,
 * and a per-call GUID ties each start line to its end line.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using log4net;
using log4net.Core;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Users;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.V9;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using Telemetry = Brarovo.Telemetry;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V9 {
    /// <summary>
    /// Internal brarovo operation service
    /// </summary>
    sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region Implementation of IOperationServiceInternal

        /// <inheritdoc cref="IOperationService.GetCurrencyRatesForOrder"/>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order) {
            // The trace level is read once per call. The start and end lines therefore agree, and
            // the GUID and string formatting are skipped entirely when trace is off.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // callId is a fresh GUID only when tracing. It ends both the start and the end trace
            // line, so the two can be matched among interleaved calls from several plugins. With
            // trace off it stays empty and is only used inside trace branches.
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // A new tag set is built per call from the API version and the calling plugin's name
            // and version. The same three keys appear in every method here; only the metric name
            // passed to RecordWithTags differs.
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            // The counter is recorded before any argument check, so calls that then throw
            // ArgumentNullException are still counted.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_currency_rates_for_order", tags);
            if (isTraceEnabled) {
                // order?.Id keeps the start line from throwing on a null order; string.Format
                // writes a null argument as an empty string, so the line shows order="".
                Log.Trace(string.Format("Start method GetCurrencyRatesForOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                                        plugin.Name, order?.Id, callId));
            }
            // Only the order is checked here. This method takes no credentials, resolves no user
            // and makes no extension-point check.
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            // The API order becomes its server-side source before the PreventDisposing scope
            // opens. An exception from GetOrderSource therefore propagates with no end trace line
            // and no scope to dispose.
            var orderSource = GetOrderSource(order);
            // The scope returned by PreventDisposing spans the internal call and the end trace.
            // The using statement disposes it whether the method returns or throws.
            using (PreventDisposing()) {
                     // isMetricValue only carries the plugin name into the debug line that
                     // follows.
                     var isMetricValue = plugin.Name;
                    Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation",
                                    isMetricValue);
                    // The internal overload receives the resolved order source, and its dictionary
                    // is returned without change.
                    var result = GetCurrentOrFixedCurrencyRates(orderSource);
                    if (isTraceEnabled) {
                        // A Dictionary formatted with {1} prints its type name, not its entries,
                        // so this line records completion rather than the rates themselves.
                        Log.Trace(string.Format("End method GetCurrencyRatesForOrder from plugin “{0}” with {1} ({2})",
                                                plugin.Name, result, callId));
                    }

                    return result;
            }
        }

        /// <inheritdoc cref="IOperationService.OpenCashRegisterSession"/>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister,
                                                                     ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            // As in every wrapper, the metric is recorded before validation, so rejected calls
            // count too.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_register_session", tags);
            if (isTraceEnabled) {
                // cashRegister is logged through ?. because this method does not null-check it; it
                // is handed as is to GetCashRegisterInfoSource.
                Log.Trace(string.Format("Start method OpenCashRegisterSession from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
                                        plugin.Name, cashRegister?.Id, callId));
            }
            // Credentials are checked before the extension point. A call with null credentials on
            // a notification handler's service therefore fails with ArgumentNullException, not
            // InvalidOperationException.
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // A non-None extensionPoint marks the operation service given to a notification event
            // handler. Opening a session is refused there, and the message tells the plugin to use
            // the default operation service.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The register is resolved before the scope opens, so a failure here leaves nothing to
            // unwind and skips the end trace line.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                // The user is resolved inside the scope, after the register. The internal overload
                // takes the user first and the register second.
                var userSource    = GetUser(credentials);
                var isMetricValue = plugin.Name;
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation",
                                isMetricValue);
                // The PostResult from the internal call is traced and then returned without
                // change.
                var result = OpenCashRegisterSession(userSource, cashRegisterInfoSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method OpenCashRegisterSession from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }

                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.DoZReport"/>
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister,
                                                       bool printCashRegisterTape,
                                                       ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            // The metric name for this wrapper is do_z_report. The tags match those of the other
            // wrappers.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.do_z_report", tags);
            
            if (isTraceEnabled) {
                // printCashRegisterTape is logged next to the register id, so a trace shows
                // whether a tape print was requested for this call.
                Log.Trace(string.Format("Start method DoZReport from plugin “{0}” with argument(s) cashRegister=\"{1}\" printCashRegisterTape=\"{2}\" ({3})",
                                        plugin.Name, cashRegister?.Id, printCashRegisterTape, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // The check order is the same as in OpenCashRegisterSession: null credentials first,
            // then the extension point.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // printCashRegisterTape is passed unchanged as the third argument, after the user
                // and register sources.
                var result = DoZReport(userSource, cashRegisterInfoSource, printCashRegisterTape);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method DoZReport from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.CashRegisterOpenDrawer"/>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister,
                                                              bool ignoreSuspending,
                                                              ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_open_drawer", tags);
            
            if (isTraceEnabled) {
                // ignoreSuspending is logged with the register id. bool formats as True or False
                // in the start line.
                Log.Trace(string.Format("Start method CashRegisterOpenDrawer from plugin “{0}” with argument(s) cashRegister=\"{1}\" ignoreSuspending=\"{2}\" ({3})",
                                        plugin.Name, cashRegister?.Id, ignoreSuspending, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The register is resolved outside the scope, so any failure surfaces before a user is
            // looked up.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                // ignoreSuspending goes through unchanged. The internal call returns nothing, so
                // there is no result to trace or return.
                CashRegisterOpenDrawer(userSource, cashRegisterInfoSource, ignoreSuspending);
                if (isTraceEnabled) {
                    // With no result to format, the end line is built by concatenation and carries
                    // only the plugin name and callId.
                    Log.Trace("End method CashRegisterOpenDrawer from plugin “" + plugin.Name + "” (" + callId + ")");
                }
            }
        }

        /// <inheritdoc cref="IOperationService.CashRegisterDrawerIsOpened"/>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister,
                                                                  ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_drawer_is_opened", tags);
            
            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method CashRegisterDrawerIsOpened from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
                                        plugin.Name, cashRegister?.Id, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // In this wrapper cashRegister is also null-checked, after credentials and before the
            // extension point. A null register therefore throws ArgumentNullException here, before
            // reaching GetCashRegisterInfoSource.
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource    = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                // The bool from the internal call is traced as True or False and returned as is.
                var result = CashRegisterDrawerIsOpened(userSource, cashRegisterInfoSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method CashRegisterDrawerIsOpened from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }

                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.GetCashRegisterData"/>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister,
                                                                 ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_register_data", tags);

            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method GetCashRegisterData from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
                                        plugin.Name, cashRegister?.Id, callId));
            }
            
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The register is resolved before PreventDisposing and the user inside it, the same
            // order as in the other cash-register wrappers.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
                // The internal overload gets the user and register sources, and its PostResult is
                // returned without change.
                var result = GetCashRegisterData(userSource, cashRegisterInfoSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetCashRegisterData from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.GetCashRegisterStatus"/>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister,
                                                                           IReadOnlyList<
                                                                               CashRegisterStatusField>
                                                                               statusFields,
                                                                           ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_register_status", tags);
            
            if (isTraceEnabled) {
                // The (object) cast gives the conditional a common type with the string "null".
                // With three requested fields the line reads "statusFields within 3 items".
                Log.Trace(string.Format("Start method GetCashRegisterStatus from plugin “{0}” with argument(s) cashRegister=\"{1}\" statusFields within {2} items ({3})",
                                        plugin.Name, cashRegister?.Id,
                                        statusFields == null ? "null" : (object)statusFields.Count, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // statusFields is checked after credentials. An empty list passes this check and
            // reaches the internal overload as is.
            if (statusFields == null) {
                throw new ArgumentNullException("statusFields");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
                // statusFields is passed through as the third argument without copying or
                // filtering.
                var result = GetCashRegisterStatus(userSource, cashRegisterInfoSource, statusFields);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetCashRegisterStatus from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.GetQueryInfo"/>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister,
                                                               ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_query_info", tags);
            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method GetQueryInfo from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
                                        plugin.Name, cashRegister?.Id, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                // This wrapper writes no debug line; the internal call runs directly after the
                // user is resolved.
                var userSource = GetUser(credentials);
                // The QueryInfoResult is returned unchanged after the end trace line.
                var result     = GetQueryInfo(userSource, cashRegisterInfoSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetQueryInfo from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.CashRegisterDirectIO"/>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister,
                                                                      DirectIoTask task,
                                                                      ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_direct_io", tags);
            
            if (isTraceEnabled) {
                // task appears in the start line through its ToString. This happens before its
                // null check, so a null task logs as an empty value.
                Log.Trace(string.Format("Start method CashRegisterDirectIO from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})",
                                        plugin.Name, cashRegister?.Id, task, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // Both credentials and task must be non-null; credentials are checked first, then
            // task, then the extension point.
            if (task == null) {
                throw new ArgumentNullException("task");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                // task is passed unchanged as the third argument, and the DirectIoResult comes
                // back without change.
                var result = CashRegisterDirectIO(userSource, cashRegisterInfoSource, task);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.AutosearchSettings"/>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister,
                                                                                    ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            // The metric name for this wrapper is autosearch_settings, recorded with the same
            // three tags.
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.autosearch_settings", tags);
            if (isTraceEnabled) {
                Log.Trace(string.Format("Start method AutosearchSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
                                        plugin.Name, cashRegister?.Id, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The register is resolved before the scope, the user inside it, matching the other
            // wrappers.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
                // The internal overload gets only the user and register sources; its result is
                // traced and returned as is.
                var result = AutosearchSettings(userSource, cashRegisterInfoSource);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        /// <inheritdoc cref="IOperationService.GetDocumentFiscalTags"/>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister,
                                                                         GetFiscalTagsTask task,
                                                                         ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            var tags = new Dictionary<string, object>
            {
                ["brarovo.api_version"] = "V9",
                ["brarovo.plugin.name"] = plugin.Name,
                ["brarovo.plugin.version"] = plugin.Version
            };
            Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_document_fiscal_tags", tags);
            
            if (isTraceEnabled) {
                // Like the direct-IO wrapper, task is formatted in the start line before it is
                // null-checked.
                Log.Trace(string.Format("Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})",
                                        plugin.Name, cashRegister?.Id, task, callId));
            }
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // task is validated after credentials and before the extension point, so a null task
            // fails even on a notification handler's service.
            if (task == null) {
                throw new ArgumentNullException("task");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
                // task is passed unchanged as the third argument, and the FiscalTagsResult is
                // returned after the end trace.
                var result = GetDocumentFiscalTags(userSource, cashRegisterInfoSource, task);
                if (isTraceEnabled) {
                    Log.Trace(string.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})",
                                            plugin.Name, result, callId));
                }
                return result;
            }
        }

        #endregion
    }
}
