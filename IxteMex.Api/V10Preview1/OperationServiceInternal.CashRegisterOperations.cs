/*
 * Exposes cash register, point-of-sale lookup, printer driver and main-terminal queries to a
 * plugin through explicit IOperationServiceInternal members. Each member follows the same
 * pipeline: it decides once whether trace logging is on, records a metric tagged with the API
 * version and the plugin's name and version, traces its arguments, and validates them. It then
 * refuses to run unless extensionPoint is ExtensionPoints.None and maps API objects to their
 * sources with the Get...Source helpers. Finally, inside a PreventDisposing scope, it resolves the
 * user from credentials where it has them and delegates to the same-named overload that takes the
 * mapped sources. The plugin, extensionPoint and Log members are shared state that every wrapper
 * reads, and start and end trace lines carry the same id so they can be paired.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using static Brarovo.Telemetry.BrarovoMetrics;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Device

        /// <summary>
        /// Reads the status of one cash register for the fields the plugin lists. It checks
        /// credentials and statusFields for null, but not cashRegister, which goes straight to
        /// GetCashRegisterInfoSource.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(
            ICashRegisterInfo cashRegister,
            IReadOnlyList<CashRegisterStatusField> statusFields,
            ICredentials credentials) {
            #region Locals

            // The trace level is sampled once per call, so every later trace line is guarded by a
            // plain bool. A GUID is generated only when tracing is on; otherwise logId is the
            // empty string and nothing else reads it.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            // The metric is recorded before any argument or invariant check, so calls that go on
            // to throw are counted too. Each wrapper uses its own metric name with identical tags.
            RecordWithTags(
                name: "brarovo.api.get_cash_register_status",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // The trace shows only the number of status fields, or the word "null". For example, a
            // list of three fields logs "statusFields within 3 items (<logId>)". Because this runs
            // before validation, a null list still produces a start line before the exception.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method GetCashRegisterStatus from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "statusFields within {2} items ({3})",
                    plugin.Name,
                    cashRegister?.Id,
                    statusFields == null ? "null" : statusFields.Count().ToString(),
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Credentials are checked first. If both arguments are null, the caller sees the
            // credentials exception.
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // The source lookup above runs outside this scope, while user resolution and the real
            // work run inside it. The using statement disposes the scope object on both normal
            // return and exception.
            using (PreventDisposing()) {
                // The user is resolved from credentials inside the scope and is the identity
                // passed to the overload that does the work.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
                // Calls the overload that takes the resolved user and the mapped source rather
                // than the API objects. The interface member is explicit, so this name resolves to
                // that class method and not back to this wrapper.
                var result = GetCashRegisterStatus(user, cashRegisterSource, statusFields);
                // The result is formatted through its ToString, so the end line shows whatever the
                // result type prints. No end line is written when the overload throws.
                if (logTrace) Log.Trace(string.Format("End method GetCashRegisterStatus from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        /// <summary>
        /// Returns query info for a cash register. It follows the same pipeline, but it resolves
        /// the user inline in the delegation call and writes no debug line before delegating.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials) {
            #region Locals

            // Computed the same way as in the other wrappers: an id only when tracing is on, so
            // start and end lines of one call share it.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.get_query_info",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // cashRegister is traced through a null-conditional access, so a null register logs an
            // empty id instead of throwing here.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method GetQueryInfo from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    cashRegister?.Id,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // Only credentials are validated before this point. Whatever cashRegister was passed
            // has already gone through GetCashRegisterInfoSource.
            using (PreventDisposing()) {
                // GetUser runs as the argument expression, still inside the PreventDisposing
                // scope, before GetQueryInfo is entered.
                var result = GetQueryInfo(GetUser(credentials), cashRegisterSource);
                if (logTrace) Log.Trace(string.Format("End method GetQueryInfo from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        /// <summary>
        /// Passes a direct I/O task to a cash register and returns its result. It requires non-null
        /// credentials and a non-null task.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.cash_register_direct_io",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // The task is logged through its ToString. Since this trace precedes the null check, a
            // null task is still logged, and string.Format renders it as empty quotes.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method CashRegisterDirectIO from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "task=\"{2}\" " +
                    "({3})",
                    plugin.Name,
                    cashRegister?.Id,
                    task,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Checked after credentials, so with both null, only the credentials exception is
            // raised.
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // Delegation happens inside the scope after the user is resolved. The task object is
            // handed to the overload as received, without mapping.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                var result = CashRegisterDirectIO(user, cashRegisterSource, task);
                if (logTrace) Log.Trace(string.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        /// <summary>
        /// Runs automatic settings search for a cash register and returns the overload's result.
        /// Only credentials are validated.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.autosearch_settings",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            if (logTrace)
                Log.Trace(string.Format(
                    "Start method AutosearchSettings from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    cashRegister?.Id,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // The same three steps as the other device wrappers: resolve the user, write a debug
            // line, then delegate with the mapped register source.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
                var result = AutosearchSettings(user, cashRegisterSource);
                if (logTrace) Log.Trace(string.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        /// <summary>
        /// Fetches fiscal tags for a document using the given task. Credentials and task must be
        /// non-null.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials) {
            #region Locals

            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.get_document_fiscal_tags",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // Like the direct I/O trace, this logs the task before the null check, so a rejected
            // null task still leaves a start line with an empty task value.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "task=\"{2}\" " +
                    "({3})",
                    plugin.Name,
                    cashRegister?.Id,
                    task,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Validation order here is credentials and then task, and the extensionPoint check
            // comes only after both.
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // Everything from user lookup to the end trace sits inside the scope, so an exception
            // from GetUser also leaves through the using block.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
                var result = GetDocumentFiscalTags(user, cashRegisterSource, task);
                if (logTrace) Log.Trace(string.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        /// <summary>
        /// Applies a list of device settings to a cash register. An empty list passes validation
        /// and is forwarded as is; only a null list is rejected.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(
            ICashRegisterInfo cashRegister,
            List<DeviceSetting> settings,
            ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.configure_settings",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // Only the item count is traced, never the settings themselves. For example, two
            // settings log "settings within 2 items".
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method ConfigureSettings from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "settings within {2} items ({3})",
                    plugin.Name,
                    cashRegister?.Id,
                    settings == null ? "null" : settings.Count().ToString(),
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // The list is checked after credentials, and the same list reference is then passed to
            // the overload at the delegation step.
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // Delegation happens inside the scope, with the user resolved from credentials and the
            // register mapped to its source.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
                var result = ConfigureSettings(user, cashRegisterSource, settings);
                if (logTrace) Log.Trace(string.Format("End method ConfigureSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }


        /// <summary>
        /// Starts a cash register. Nothing is returned, so the end trace carries only the plugin
        /// name and correlation id.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.cash_register_start",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            if (logTrace)
                Log.Trace(string.Format(
                    "Start method CashRegisterStart from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    cashRegister?.Id,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // Unlike the returning wrappers, the end trace is written after the void call
            // completes, so it appears only when CashRegisterStart does not throw.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
                CashRegisterStart(user, cashRegisterSource);
                if (logTrace) Log.Trace($"End method CashRegisterStart from plugin “{plugin.Name}” ({logId})");
            }
        }

        /// <summary>
        /// Stops a cash register, mirroring CashRegisterStart step for step, with its own metric
        /// name and error message.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.cash_register_stop",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            if (logTrace)
                Log.Trace(string.Format(
                    "Start method CashRegisterStop from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    cashRegister?.Id,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // The scope, user lookup, debug line and delegation match the start wrapper; only the
            // overload called differs.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
                CashRegisterStop(user, cashRegisterSource);
                if (logTrace) Log.Trace($"End method CashRegisterStop from plugin “{plugin.Name}” ({logId})");
            }
        }

        /// <summary>
        /// Checks the marking data of a sale cheque against the cash register and returns the
        /// overload's result. Credentials and chequeSale must be non-null.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(
            ICashRegisterInfo cashRegister,
            ChequeSale chequeSale,
            ICredentials credentials) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.check_ffd12_marking",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // The cheque sale is written in full through its ToString, while the register
            // contributes only its id.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method CheckFfd12Marking from plugin “{0}” with argument(s) " +
                    "cashRegister=\"{1}\" " +
                    "chequeSale=\"{2}\" " +
                    "({3})",
                    plugin.Name,
                    cashRegister?.Id,
                    chequeSale,
                    logId));

            // Check arguments.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // A null cheque is rejected only after the metric and start trace have already been
            // recorded.
            if (chequeSale == null)
                throw new ArgumentNullException(nameof(chequeSale));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // The cheque is passed through unmapped, alongside the resolved user and the mapped
            // register source.
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
                var result = CheckFfd12Marking(user, cashRegisterSource, chequeSale);
                if (logTrace) Log.Trace(string.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        #endregion

        #region Organization

        /// <summary>
        /// Looks up a point of sale for a cooking place type. This wrapper takes no credentials,
        /// resolves no user, and writes no debug line.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.try_get_point_of_sale_by_cooking_place_type",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // The cooking place type is traced by id with a null-conditional access, so a null
            // argument is logged before the null check below rejects it.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with argument(s) " +
                    "cookingPlaceType=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    cookingPlaceType?.Id,
                    logId));

            // Check arguments.
            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
            // Only the mapped cooking place type source reaches the overload. Whatever it returns,
            // including null, is traced and returned unchanged.
            using (PreventDisposing()) {
                var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
                if (logTrace) Log.Trace(string.Format("End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        #endregion

        #region PrintingDevice

        /// <summary>
        /// Gets driver parameters for a printing device. It is the only wrapper here that accepts a
        /// null argument instead of rejecting it.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer) {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.get_printer_driver_parameters",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // printer?.Id keeps the start trace valid for the null printer this method accepts.
            if (logTrace)
                Log.Trace(string.Format(
                    "Start method GetPrinterDriverParameters from plugin “{0}” with argument(s) " +
                    "printer=\"{1}\" " +
                    "({2})",
                    plugin.Name,
                    printer?.Id,
                    logId));

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
            // With a null printer, the source mapping above is skipped and null is passed on to
            // GetPrinterDriverParameters. No user is resolved because no credentials are taken.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
                var result = GetPrinterDriverParameters(printerSource);
                if (logTrace) Log.Trace(string.Format("End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }

        #endregion

        #region ApplicationContext

        /// <summary>
        /// Reports whether this terminal is connected to the main terminal. It has no arguments, so
        /// only the extensionPoint invariant is checked.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal() {
            #region Locals

            // Same per-call trace flag and correlation id as the other wrappers.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string logId = logTrace ? Guid.NewGuid().ToString() : String.Empty;

            #endregion

            RecordWithTags(
                name: "brarovo.api.is_connected_to_main_terminal",
                tags: new Dictionary<string, object> {

                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version },
                }
            );

            // There are no arguments to report, so the start line holds only the plugin name and
            // the correlation id.
            if (logTrace) Log.Trace($"Start method IsConnectedToMainTerminal from plugin “{plugin.Name}” ({logId})");

            // Check invariants.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            // Implementation.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
                // The bool result comes straight from the parameterless overload. In the end trace
                // it formats as True or False.
                var result = IsConnectedToMainTerminal();
                if (logTrace) Log.Trace(string.Format("End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, logId));
                return result;
            }
        }
        #endregion
    }
}
