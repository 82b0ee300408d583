/*
 * Passes cash-register, device, point-of-sale and kitchen-order calls from a plugin to the service
 * behind explicit IOperationServiceInternal implementations, each of which forwards to a
 * same-named overload elsewhere in the partial class. Every method follows one sequence: record a
 * usage metric tagged with the API version and the plugin's name and version, write a Trace start
 * line if Trace logging is on, validate arguments, convert the plugin-facing objects into source
 * objects, then run the overload inside the scope returned by PreventDisposing and write a Trace
 * end line. The shared fields plugin and extensionPoint supply the tags and log text, and drive a
 * guard that rejects most of these calls on a notification event handler's operation service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Sends a raw direct I/O task to a cash register for the calling user and returns the
        /// device's result. It is the model for the other methods here: the same metric, trace,
        /// validation, conversion and scoped delegation steps, in the same order.
        /// </summary>
        IxteMex.Api.Data.Device.Results.DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, IxteMex.Api.Data.Device.Tasks.DirectIoTask task, ICredentials credentials)
        {
            // The level is read once so the start and end lines agree even if the logger's level
            // changes mid-call.
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID is generated only when tracing, so the start and end lines of one call
            // can be paired in a busy log. Otherwise the id stays empty and no GUID is created.
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            // The metric is recorded before any validation, so calls that later throw on bad
            // arguments or on the extension-point guard are still counted.
            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_direct_io", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            // Logged before the null checks, so a rejected call still leaves its arguments in the
            // trace; cashRegister?.Id keeps this line from throwing when cashRegister is null.
            if (traceRequested)
                Log.Trace(String.Format("Start method CashRegisterDirectIO from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, traceId));

            // Checks run in a fixed order, so with both credentials and task null the caller gets
            // the exception for "credentials". cashRegister is not checked here and goes straight
            // to GetCashRegisterInfoSource.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (task == null) throw new ArgumentNullException("task");
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may run this call; a service handed to a notification event handler throws instead.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");

            // Converted outside the PreventDisposing scope, so a failure resolving the cash
            // register happens before that scope is entered.
            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            // The object returned by PreventDisposing is disposed when the block exits, whether by
            // return or by an exception from the work inside.
            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the scope, after the cash
                // register, so a bad cash register fails before credentials are looked up.
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);

                // Delegates to the overload that takes the resolved user and cash-register source
                // rather than the plugin's own objects.
                var result = CashRegisterDirectIO(userSDTO, cashRegisterInfoSDTO, task);
                // An exception from the call above skips this line, so a start line with no
                // matching end line for the same trace id marks a call that threw.
                if (traceRequested)
                    Log.Trace(String.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Asks the service to search for device settings for the given cash register and returns
        /// what it found. Unlike the direct I/O call there is no task argument, so only credentials
        /// are checked for null.
        /// </summary>
        IxteMex.Api.Data.Device.Results.AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.autosearch_settings", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method AutosearchSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, traceId));

            // credentials is the only argument checked; a null cashRegister reaches
            // GetCashRegisterInfoSource unchecked.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);

                // The result is returned as produced by the overload, after the optional end trace
                // line.
                var result = AutosearchSettings(userSDTO, cashRegisterInfoSDTO);
                if (traceRequested)
                    Log.Trace(String.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Returns the fiscal tags of a document selected by the task from the given cash register,
        /// using the same order of checks as CashRegisterDirectIO.
        /// </summary>
        IxteMex.Api.Data.Device.Results.FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, IxteMex.Api.Data.Device.Tasks.GetFiscalTagsTask task, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_document_fiscal_tags", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, traceId));

            if (credentials == null) throw new ArgumentNullException("credentials");
            // task is checked after credentials, so a call with both null reports "credentials".
            if (task == null) throw new ArgumentNullException("task");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);

                // The task object is passed unchanged; only the cash register and the user are
                // converted.
                var result = GetDocumentFiscalTags(userSDTO, cashRegisterInfoSDTO, task);
                if (traceRequested)
                    Log.Trace(String.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Applies a list of device settings to a cash register and returns the outcome reported by
        /// the overload.
        /// </summary>
        IxteMex.Api.Data.Device.Results.ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<IxteMex.Api.Data.Device.Settings.DeviceSetting> settings, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.configure_settings", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            // The item count is taken before the null check, so a null list is logged as "null"
            // and then rejected. For example, three settings are logged as "settings within 3
            // items".
            if (traceRequested)
                Log.Trace(String.Format("Start method ConfigureSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" settings within {2} items ({3})", plugin.Name, cashRegister?.Id, settings == null ? "null" : settings.Count(), traceId));

            if (credentials == null) throw new ArgumentNullException("credentials");
            // An empty list passes this check and is forwarded; only null is rejected.
            if (settings == null) throw new ArgumentNullException("settings");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);

                // The same List instance received from the plugin is handed to the overload.
                var result = ConfigureSettings(userSDTO, cashRegisterInfoSDTO, settings);
                if (traceRequested)
                    Log.Trace(String.Format("End method ConfigureSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Starts the given cash register on behalf of the user. It has no result, so its end trace
        /// line carries only the plugin name and trace id.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_start", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method CashRegisterStart from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, traceId));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);

                // If this throws, the end trace line is skipped and the exception reaches the
                // plugin after the PreventDisposing scope is disposed.
                CashRegisterStart(userSDTO, cashRegisterInfoSDTO);
                if (traceRequested)
                    Log.Trace(String.Format("End method CashRegisterStart from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }

        /// <summary>
        /// Stops the given cash register on behalf of the user, following the same steps and checks
        /// as CashRegisterStart.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_stop", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method CashRegisterStop from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, traceId));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);

                // As with start, no value comes back; success is signalled only by returning
                // without an exception.
                CashRegisterStop(userSDTO, cashRegisterInfoSDTO);
                if (traceRequested)
                    Log.Trace(String.Format("End method CashRegisterStop from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }

        /// <summary>
        /// Checks the marking data of a sale cheque against the given cash register and returns the
        /// result. Credentials are checked before chequeSale.
        /// </summary>
        IxteMex.Api.Data.Device.Results.CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, IxteMex.Api.Data.Device.Tasks.ChequeSale chequeSale, ICredentials credentials)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.check_ffd12_marking", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            // The whole chequeSale object is formatted into the trace line, whereas only the cash
            // register's Id is logged.
            if (traceRequested)
                Log.Trace(String.Format("Start method CheckFfd12Marking from plugin “{0}” with argument(s) cashRegister=\"{1}\" chequeSale=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, chequeSale, traceId));

            if (credentials == null) throw new ArgumentNullException("credentials");
            if (chequeSale == null) throw new ArgumentNullException("chequeSale");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSDTO = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var userSDTO = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);

                // chequeSale is forwarded as received; only the cash register and user are
                // converted.
                var result = CheckFfd12Marking(userSDTO, cashRegisterInfoSDTO, chequeSale);
                if (traceRequested)
                    Log.Trace(String.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Finds the point of sale linked to a cooking place type. It takes no credentials and
        /// never calls GetUser, so the lookup runs without a user.
        /// </summary>
        IxteMex.Api.Data.Organization.IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_point_of_sale_by_cooking_place_type", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with argument(s) cookingPlaceType=\"{1}\" ({2})", plugin.Name, cookingPlaceType?.Id, traceId));

            if (cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");

            // The conversion happens before the scope, like the cash-register conversions in the
            // methods above.
            var cookingPlaceTypeSDTO = GetCookingPlaceTypeSource(cookingPlaceType);

            using (PreventDisposing())
            {
                // The result is returned as produced by the overload; any null handling for "not
                // found" is the overload's.
                var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSDTO);
                if (traceRequested)
                    Log.Trace(String.Format("End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Returns driver parameters for a printer. Unlike most methods here it accepts a null
        /// printer and no credentials.
        /// </summary>
        Api.Data.Device.Settings.PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IxteMex.Api.Data.Device.IPrintingDeviceInfo printer)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_printer_driver_parameters", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method GetPrinterDriverParameters from plugin “{0}” with argument(s) printer=\"{1}\" ({2})", plugin.Name, printer?.Id, traceId));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");

            // A null printer skips conversion and reaches the overload as null; a non-null one is
            // converted to its source object first.
            var printerSDTO = printer != null ? GetPrintingDeviceInfoSource(printer) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);

                // No user is resolved for this call, so the overload receives only the printer
                // source or null.
                var result = GetPrinterDriverParameters(printerSDTO);
                if (traceRequested)
                    Log.Trace(String.Format("End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Reports whether this terminal is connected to the main terminal. It has no arguments, so
        /// the only check is the extension-point guard.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_connected_to_main_terminal", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method IsConnectedToMainTerminal from plugin “{0}” ({1})", plugin.Name, traceId));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);

                // The boolean comes straight from the overload and is written into the end trace
                // line when tracing.
                var result = IsConnectedToMainTerminal();
                if (traceRequested)
                    Log.Trace(String.Format("End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
                return result;
            }
        }

        /// <summary>
        /// Adds or updates external data on a kitchen order and on its cooking items in one call.
        /// It has no extension-point guard, so unlike the calls above it does not throw on a
        /// notification event handler's service.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.complex_add_or_update_kitchen_order_and_items_external_data", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalData, itemsExternalData, traceId));

            // Only the order is checked; orderExternalData and itemsExternalData are passed on as
            // received, null included.
            if (order == null) throw new ArgumentNullException("order");

            // The order is converted before the scope; the item keys inside itemsExternalData stay
            // plugin-facing objects.
            var orderSDTO = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);

                // No credentials or user are involved; the order source and both dictionaries go
                // to the overload as they are.
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSDTO, orderExternalData, itemsExternalData);
                if (traceRequested)
                    Log.Trace(String.Format("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }

        /// <summary>
        /// Deletes external data entries by key from a kitchen order and its cooking items in one
        /// call. Like the add-or-update call it has no extension-point guard and takes no
        /// credentials.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            var traceRequested = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceId = traceRequested ? Guid.NewGuid().ToString() : String.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.complex_delete_kitchen_order_and_items_external_data", new Dictionary<string, object> {
                { "brarovo.api_version", "V10" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version } });

            if (traceRequested)
                Log.Trace(String.Format("Start method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalDataKeys=\"{2}\" itemsExternalDataKeys=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalDataKeys, itemsExternalDataKeys, traceId));

            // Only order is checked for null; the key sets are forwarded as received.
            if (order == null) throw new ArgumentNullException("order");

            var orderSDTO = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);

                // The key sets are handed to the overload unchanged; only the order is converted
                // to its source object.
                ComplexDeleteKitchenOrderAndItemsExternalData(orderSDTO, orderExternalDataKeys, itemsExternalDataKeys);
                if (traceRequested)
                    Log.Trace(String.Format("End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, traceId));
            }
        }
    }
}
