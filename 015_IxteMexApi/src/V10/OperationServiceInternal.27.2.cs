/*
 * Implements the V10 plugin-facing operations of IOperationServiceInternal for cash registers,
 * printers, cooking places and kitchen orders as thin wrappers. Every wrapper follows the same
 * order: record a metric tagged with the API version and the plugin's name and version, write a
 * start trace tagged with a fresh action id, check arguments, and in most wrappers reject calls
 * made through a notification event handler's service. Each then turns the plugin-supplied objects
 * into source objects and enters a PreventDisposing scope. Inside that scope it resolves the user
 * from the credentials where needed and passes everything to the overload of the same name that
 * takes the resolved sources. It ends with a trace that carries the same action id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using Brarovo.Data;
using ChequeSale = IxteMex.Api.Data.Device.Tasks.ChequeSale;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Runs a direct I/O task on a cash register. Both credentials and task are required, and
        /// the result of the resolved-source overload is returned unchanged.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(
            ICashRegisterInfo cashRegister,
            DirectIoTask task,
            ICredentials credentials)
        {
            // A new id for each call, written into both the start and end trace lines so
            // interleaved calls from several plugins can be paired. If anything below throws, the
            // exception leaves the method before the end trace, so only the start line carries
            // this id.
            var actionId = Guid.NewGuid();
            // The metric is recorded before any validation, so calls that are later rejected for
            // null arguments or the wrong extension point are still counted.
            BrarovoMetrics.RecordWithTags("CashRegisterDirectIO", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            // The null-conditional access keeps the trace from throwing on a null register before
            // the argument checks run. The task is written through its own ToString.
            Log.Trace(string.Format("Start method CashRegisterDirectIO from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, actionId));
            // Credentials are checked before task, so when both are null the exception names
            // credentials.
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (task == null)
                throw new ArgumentNullException("task");
            // A value other than None means this service instance was handed to a notification
            // event handler. Device operations refuse to run there and require the default
            // operation service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterDirectIO” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            // The register is resolved before the PreventDisposing scope is entered and before the
            // user is looked up. A failure here therefore happens without touching the scope or
            // the credentials.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            // The disposable from PreventDisposing covers the user lookup and the delegated call.
            // The using block releases it on a normal return and also when either step throws.
            using (PreventDisposing())
            {
                // The user is looked up only after every argument and extension-point check has
                // passed, so a rejected call never triggers a credentials lookup.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                // The resolved user and register are passed together with the task, which goes
                // through as the plugin supplied it.
                var direct = CashRegisterDirectIO(userSource, cashRegisterSource, task);
                Log.Trace(string.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})", plugin.Name, direct, actionId));
                return direct;
            }
        }

        /// <summary>
        /// Same flow as the direct I/O wrapper, but with no task. Only credentials are null-checked
        /// here.
        /// </summary>
        AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(
            ICashRegisterInfo cashRegister,
            ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("AutosearchSettings", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method AutosearchSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
                var result = AutosearchSettings(userSource, cashRegisterSource);
                Log.Trace(string.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Reads fiscal tags for a document described by task. Credentials and task are required,
        /// in that order.
        /// </summary>
        FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(
            ICashRegisterInfo cashRegister,
            GetFiscalTagsTask task,
            ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetDocumentFiscalTags", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (task == null)
                throw new ArgumentNullException("task");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetDocumentFiscalTags” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
                var result = GetDocumentFiscalTags(userSource, cashRegisterSource, task);
                Log.Trace(string.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Writes a list of device settings to a register. The list is required, but an empty list
        /// passes the check and goes to the resolved-source overload as is.
        /// </summary>
        ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(
            ICashRegisterInfo cashRegister,
            List<DeviceSetting> settings,
            ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ConfigureSettings", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            // The ternary needs the object cast so both branches share a type. A null list logs
            // "settings within null items", and three settings log "settings within 3 items". The
            // log line is written before the null check, so a null list is still traced.
            Log.Trace(string.Format("Start method ConfigureSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" settings within {2} items ({3})", plugin.Name, cashRegister?.Id, settings == null ? "null" : (object)settings.Count(), actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            // Checked after credentials, so a call with both null reports credentials.
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “ConfigureSettings” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
                var result = ConfigureSettings(userSource, cashRegisterSource, settings);
                Log.Trace(string.Format("End method ConfigureSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Starts a register. It returns nothing, so the end trace carries only the action id and
        /// no result.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CashRegisterStart", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method CashRegisterStart from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterStart” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
                CashRegisterStart(userSource, cashRegisterSource);
                Log.Trace(string.Format("End method CashRegisterStart from plugin “{0}” ({1})", plugin.Name, actionId));
            }
        }

        /// <summary>
        /// Stops a register. This is the counterpart of CashRegisterStart and uses the same checks
        /// and order.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CashRegisterStop", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method CashRegisterStop from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, cashRegister?.Id, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CashRegisterStop” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
                CashRegisterStop(userSource, cashRegisterSource);
                Log.Trace(string.Format("End method CashRegisterStop from plugin “{0}” ({1})", plugin.Name, actionId));
            }
        }

        /// <summary>
        /// ChequeSale here is the Tasks type, through the using alias at the top. The sale is
        /// required, together with credentials.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CheckFfd12Marking", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            // The sale is written through its own ToString, and unlike the register it is not
            // reduced to an id.
            Log.Trace(string.Format("Start method CheckFfd12Marking from plugin “{0}” with argument(s) cashRegister=\"{1}\" chequeSale=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, chequeSale, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (chequeSale == null)
                throw new ArgumentNullException("chequeSale");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “CheckFfd12Marking” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
                var result = CheckFfd12Marking(userSource, cashRegisterSource, chequeSale);
                Log.Trace(string.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Looks up a point of sale from a cooking place type. It takes no credentials, so there is
        /// no user lookup, and unlike the device wrappers it writes no debug line before
        /// delegating. Whatever the resolved-source overload returns is passed back, and the name
        /// suggests that this may be nothing.
        /// </summary>
        IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetPointOfSaleByCookingPlaceType", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with argument(s) cookingPlaceType=\"{1}\" ({2})", plugin.Name, cookingPlaceType?.Id, actionId));
            // The only argument check is on cookingPlaceType. It still comes before the
            // extension-point check, so a null argument is reported first.
            if (cookingPlaceType == null)
                throw new ArgumentNullException("cookingPlaceType");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            // Resolved outside the PreventDisposing scope, like the register sources in the other
            // wrappers.
            var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
            using (PreventDisposing())
            {

                var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
                Log.Trace(string.Format("End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Reads driver parameters for a printer. The printer is optional, and there are no
        /// credentials.
        /// </summary>
        PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPrinterDriverParameters", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method GetPrinterDriverParameters from plugin “{0}” with argument(s) printer=\"{1}\" ({2})", plugin.Name, printer?.Id, actionId));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “GetPrinterDriverParameters” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            // The conditional skips resolution for a null printer and passes a null source down
            // instead. The delegated overload therefore has to accept null.
            var printingDeviceInfoSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
                var result = GetPrinterDriverParameters(printingDeviceInfoSource);
                Log.Trace(string.Format("End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so the extension-point check is the only guard before delegating.
        /// The boolean result appears in the end trace as True or False.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("IsConnectedToMainTerminal", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method IsConnectedToMainTerminal from plugin “{0}” ({1})", plugin.Name, actionId));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
                var result = IsConnectedToMainTerminal();
                Log.Trace(string.Format("End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})", plugin.Name, result, actionId));
                return result;
            }
        }

        /// <summary>
        /// Adds or updates external data on a kitchen order and its cooking items in one call.
        /// Unlike the device wrappers, this one has no extension-point check, so it also runs on a
        /// notification handler's service.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ComplexAddOrUpdateKitchenOrderAndItemsExternalData", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            // The two dictionaries are formatted through ToString, so the trace shows whatever
            // text their types produce, not their entries.
            Log.Trace(string.Format("Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalData, itemsExternalData, actionId));
            // Only the order is null-checked. Both dictionaries are passed down exactly as
            // received, null included.
            if (order == null)
                throw new ArgumentNullException("order");
            // Only the order is converted to a source. The item keys inside itemsExternalData
            // remain the plugin's own IKitchenOrderCookingItem objects.
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {

                Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);
                Log.Trace(string.Format("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, actionId));
            }
        }

        /// <summary>
        /// Removes external data by key from a kitchen order and its items. This is the deletion
        /// counterpart of the add-or-update wrapper: it has the same missing extension-point check
        /// and the same order-only null check.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ComplexDeleteKitchenOrderAndItemsExternalData", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            Log.Trace(string.Format("Start method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalDataKeys=\"{2}\" itemsExternalDataKeys=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalDataKeys, itemsExternalDataKeys, actionId));
            if (order == null)
                throw new ArgumentNullException("order");
            var orderSource = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {

                Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
                // The key sets are forwarded unchanged, including null sets or sets that name no
                // existing keys.
                ComplexDeleteKitchenOrderAndItemsExternalData(orderSource, orderExternalDataKeys, itemsExternalDataKeys);
                Log.Trace(string.Format("End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, actionId));
            }
        }

        /// <summary>
        /// Prints a cash memo cheque for a past order. Credentials and pastOrder are required,
        /// while the printer is optional.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            var actionId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("PrintCashMemoCheque", new Dictionary<string, object>
            {
                { "ApiVersion",  "V10"},
                { "Plugin.name",  plugin.Name},
                { "Plugin.version",  plugin.Version}
            });
            // The past order is written through its own ToString, and the printer only by id when
            // one is given.
            Log.Trace(string.Format("Start method PrintCashMemoCheque from plugin “{0}” with argument(s) pastOrder=\"{1}\" printer=\"{2}\" ({3})", plugin.Name, pastOrder, printer?.Id, actionId));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (pastOrder == null)
                throw new ArgumentNullException("pastOrder");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    "Method “PrintCashMemoCheque” cannot be called using operation service of notification event " +
                    "handler, use default operation service.");
            // A null printer becomes a null source, as in GetPrinterDriverParameters, and the past
            // order itself is passed on without any source resolution.
            var printingDeviceInfoSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after all checks, as in the other
                // credentialed wrappers.
                var userSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
                PrintCashMemoCheque(userSource, pastOrder, printingDeviceInfoSource);
                Log.Trace(string.Format("End method PrintCashMemoCheque from plugin “{0}” ({1})", plugin.Name, actionId));
            }
        }
    }
}
