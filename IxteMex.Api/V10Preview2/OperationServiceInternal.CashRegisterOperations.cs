/*
 * Explicit implementations of IOperationServiceInternal for cash-register, printer, cooking-place
 * and kitchen-order operations. Each one is a thin wrapper that a plugin call passes through
 * before it reaches a same-named overload of this class that works on server-side objects. Every
 * wrapper follows the same order: decide once whether trace logging is on, record a tagged metric,
 * write a start trace, validate arguments, and refuse the call on a service bound to an extension
 * point where the method checks this. It then converts the API-side argument, where there is one,
 * into its server counterpart, runs the inner call inside a PreventDisposing scope and traces the
 * result. The state shared by all wrappers is read from the plugin and extensionPoint fields.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using RequestCompletionData = IxteMexApiV10::IxteMex.Api.Data.Device.Results.RequestCompletionData;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10;
using IxteMex.Api.V9;
using Brarovo.Telemetry;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IPrintingDeviceInfo = IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo;
using IPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.View;
using ICookingPlaceType = IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    /// <summary>
    /// Реализация внутреннего сервиса внешней операции.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#pragma warning disable 612, 618, 672, 3002
        /// <summary>
        /// Because this is an explicit interface implementation, it is reached only through an
        /// IOperationServiceInternal reference. The call to GetQueryInfo inside therefore binds to
        /// another overload of this class, one that takes a server user and cash register, and not
        /// back to this method.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            // Read once, so the start and end trace entries follow the same decision even if the
            // log level changes during the call. The flag also decides whether the call_id below
            // is allocated.
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            // A fresh GUID tags the start and end trace lines of one call so they can be paired in
            // the log. When tracing is off, no GUID is created and the empty string is never
            // written. If the inner call throws, the end line is skipped, so a start line with no
            // matching id marks a call that failed.
            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            // Recorded before any argument check, so calls that later throw on null credentials or
            // on a wrong extension point are still counted. The tags are the fixed API version
            // plus the calling plugin's name and version, taken from the plugin field.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_query_info",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Only the cash register Id is logged. The null-conditional keeps the trace from
            // throwing when cashRegister is null, which this method does not reject itself but
            // passes on to GetCashRegisterInfoSource.
            if (is_trace)
                Log.Trace(string.Format(
                    "Start method GetQueryInfo from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id,
                    call_id));

            // Credentials are required because the inner call receives the server user that
            // GetUser obtains from them.
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            // A service instance created for a notification event handler carries an
            // extensionPoint other than None. This operation is refused there, and the message
            // directs the plugin to the default operation service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");

            // Converted outside the PreventDisposing scope, so a failure while resolving the
            // register propagates before that scope is entered.
            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            // The using block guarantees that the object returned by PreventDisposing is disposed
            // when the inner call returns or throws. The end trace sits inside the block, so it is
            // written before that disposal.
            using (PreventDisposing())
            {
                // Unlike the other wrappers that take credentials, GetUser is called inline here
                // and no debug line announces the call.
                QueryInfoResult result = GetQueryInfo(GetUser(credentials), cashRegisterInfoSource);

                if (is_trace)
                    Log.Trace(String.Format("End method GetQueryInfo from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Same flow as GetQueryInfo, with an extra required task that is forwarded unchanged to
        /// the inner CashRegisterDirectIO overload.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            // Each wrapper uses its own metric name under brarovo.api, so counts can be split per
            // operation while all share the same three tags.
            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_direct_io",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // The task is embedded through its ToString, so the trace shows whatever text that
            // type produces rather than a specific field.
            if (is_trace)
                Log.Trace(string.Format(
                    "Start method CashRegisterDirectIO from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id,
                    task,
                    call_id));

            // Credentials are checked before the task, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (task == null)
                throw new ArgumentNullException("task");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after the register has been converted and
                // the extension-point rule has passed.
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                // Written at debug level independently of the is_trace flag, so the call can
                // appear in the log even when the start and end traces are not written.
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                DirectIoResult result = CashRegisterDirectIO(user, cashRegisterInfoSource, task);

                if (is_trace)
                    Log.Trace(String.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Needs only the register and credentials. The result of the inner AutosearchSettings
        /// overload is returned directly to the plugin.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.autosearch_settings",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method AutosearchSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id,
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
                // If GetUser or the inner call throws, the exception leaves through the using
                // block, and the end trace for this call_id is never written.
                AutosearchDeviceSettingsResult result = AutosearchSettings(user, cashRegisterInfoSource);

                if (is_trace)
                    Log.Trace(String.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Requires both credentials and a GetFiscalTagsTask. Validation runs in the order
        /// credentials, task, extension point, so a null task on a notification-bound service
        /// throws ArgumentNullException rather than InvalidOperationException.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister,
            GetFiscalTagsTask task, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_document_fiscal_tags",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // The task object itself is formatted into the start trace, next to the register Id.
            if (is_trace)
                Log.Trace(string.Format(
                    "Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id,
                    task,
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (task == null)
                throw new ArgumentNullException("task");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
                FiscalTagsResult result = GetDocumentFiscalTags(user, cashRegisterInfoSource, task);

                if (is_trace)
                    Log.Trace(String.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// The settings list is handed to the inner ConfigureSettings overload as the same
        /// reference; this wrapper does not copy it.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.configure_settings",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Only the item count is traced, not the settings themselves. Because tracing comes
            // before the null check, a null list is logged as "null" and then rejected. For a list
            // of three settings, the trace reads "settings within 3 items".
            if (is_trace)
                Log.Trace(string.Format(
                    "Start method ConfigureSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" settings within {2} items ({3})", plugin.Name, cashRegister?.Id,
                    settings == null ? "null" : settings.Count().ToString(),
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // An empty list passes this check; only null is rejected.
            if (settings == null)
                throw new ArgumentNullException("settings");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
                ConfigureDeviceSettingsResult result = ConfigureSettings(user, cashRegisterInfoSource, settings);

                if (is_trace)
                    Log.Trace(String.Format("End method ConfigureSettings from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Returns nothing, so the end trace carries only the plugin name and the call id.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_start",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method CashRegisterStart from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id,
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
                // Any exception from the inner call leaves the method before the end trace, so a
                // missing end line for this call_id means the call threw.
                CashRegisterStart(user, cashRegisterInfoSource);

                if (is_trace)
                    Log.Trace("End method CashRegisterStart from plugin “" + plugin.Name + "” (" + call_id + ")");
            }
        }

        /// <summary>
        /// Mirrors CashRegisterStart with the same checks in the same order; only the metric name,
        /// messages and inner call differ.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_stop",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method CashRegisterStop from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id,
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
                CashRegisterStop(user, cashRegisterInfoSource);

                if (is_trace)
                    Log.Trace("End method CashRegisterStop from plugin “" + plugin.Name + "” (" + call_id + ")");
            }
        }

        /// <summary>
        /// Takes a ChequeSale in addition to the register, and the whole sale object, not just an
        /// id, is formatted into the start trace.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister,
            ChequeSale chequeSale, ICredentials credentials)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.check_ffd12_marking",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method CheckFfd12Marking from plugin “{0}” with argument(s) cashRegister=\"{1}\" chequeSale=\"{2}\" ({3})", plugin.Name, cashRegister?.Id,
                    chequeSale,
                    call_id));

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // A null sale is rejected before the extension-point rule is checked and before the
            // register is converted.
            if (chequeSale == null)
                throw new ArgumentNullException("chequeSale");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");

            ICashRegister cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
                // The sale is passed to the inner CheckFfd12Marking overload as received, next to
                // the converted register and the resolved user.
                CheckFfd12MarkingResult result = CheckFfd12Marking(user, cashRegisterInfoSource, chequeSale);

                if (is_trace)
                    Log.Trace(String.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Takes no credentials and resolves no user, so the inner call gets only the converted
        /// cooking place type. That type is the only required argument.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_point_of_sale_by_cooking_place_type",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with argument(s) cookingPlaceType=\"{1}\" ({2})", plugin.Name, cookingPlaceType?.Id,
                    call_id));

            // Unlike the cash register parameters in this file, this argument is null-checked
            // before it is converted.
            if (cookingPlaceType == null)
                throw new ArgumentNullException("cookingPlaceType");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");

            // Converts the API cooking place type into the server-side type that the inner
            // overload accepts. This happens outside the PreventDisposing scope, so a conversion
            // failure escapes before the scope opens.
            Brarovo.CashServer.Services.Data.ICookingPlaceType cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);

            using (PreventDisposing())
            {
                IPointOfSale result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);

                // String.Format turns a null result into an empty string, so the end trace shows
                // nothing after "with" when no point of sale is returned.
                if (is_trace)
                    Log.Trace(String.Format("End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// The one wrapper here whose argument may be null: printer has no null check, and no
        /// credentials are taken.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.get_printer_driver_parameters",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (is_trace)
                Log.Trace(string.Format(
                    "Start method GetPrinterDriverParameters from plugin “{0}” with argument(s) printer=\"{1}\" ({2})", plugin.Name, printer?.Id,
                    call_id));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");

            // Conversion is skipped for a null printer, so GetPrintingDeviceInfoSource is never
            // given null. The inner overload then receives null as the printer source.
            Brarovo.CashServer.Services.Data.IPrintingDevice printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
                // Neither credentials nor a user are involved. The scope is entered and the inner
                // call made even when printerSource is null.
                PrinterDriverParameters result = GetPrinterDriverParameters(printerSource);

                if (is_trace)
                    Log.Trace(String.Format("End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Has no parameters, so there is nothing to validate or convert; the only guard is the
        /// extension-point rule.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.is_connected_to_main_terminal",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Plain concatenation is enough here because no argument is logged.
            if (is_trace)
                Log.Trace("Start method IsConnectedToMainTerminal from plugin “" + plugin.Name + "” (" + call_id + ")");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
                bool result = IsConnectedToMainTerminal();

                // The bool result is written by String.Format as True or False in the end trace.
                if (is_trace)
                    Log.Trace(String.Format("End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result,
                        call_id));

                return result;
            }
        }

        /// <summary>
        /// Forwards an order plus two external-data dictionaries to the inner overload in a single
        /// call. The first dictionary is keyed by string; the second is keyed by cooking item, and
        /// each item's value is its own string-keyed dictionary.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order,
            IDictionary<string, ExternalDataItem> orderExternalData,
            IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            bool is_trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);

            string call_id = is_trace ? Guid.NewGuid().ToString() : string.Empty;

            BrarovoMetrics.RecordWithTags("brarovo.api.complex_add_or_update_kitchen_order_and_items_external_data",
                new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V10Preview2" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Both dictionaries are formatted through their ToString, so the trace shows that text
            // rather than their entries. Only the order is logged by its Id.
            if (is_trace)
                Log.Trace(string.Format(
                    "Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})",
                    plugin.Name, order?.Id,
                    orderExternalData,
                    itemsExternalData,
                    call_id));

            // Only the order is required. Either dictionary may be null at this point, and it is
            // passed on unchanged to the inner call.
            if (order == null)
                throw new ArgumentNullException("order");

            // This wrapper has no extension-point check, so unlike the others in this file it also
            // runs on a service bound to a notification event handler. Only the order is converted
            // before the scope opens; the dictionaries and their IKitchenOrderCookingItem keys are
            // passed without conversion.
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation",
                    plugin.Name);
                // No value is returned, so success shows only through the end trace that follows,
                // and only when tracing is on.
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);

                if (is_trace)
                    Log.Trace("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “" + plugin.Name +
                              "” (" + call_id + ")");
            }
        }
#pragma warning restore 612, 618, 672, 3002
    }
}
