extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using Brarovo.Telemetry;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;
using Projector = IxteMex.Api.V8.Data.Projector;

using IxteMex.Api.V8.Helpers;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_TryGetDishPrinter // a repeat: OperationServiceInternal.TryGetDishPrinter is built in OperationServiceInternal.PrintersAndPastOrders.cs
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            // This id is repeated in the start and end trace lines so that both lines of one call
            // can be matched in the log, even when calls interleave.
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method TryGetDishPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({log})");
            // Only the default operation service may look up dish printers. Any non-default
            // extension point is rejected here, whatever its flags, unlike
            // ExecuteContinuousOperation, which admits handlers whose flags include
            // ContinuousOperation.
            if (extensionPoint != default)
            {
                throw new InvalidOperationException($"Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // A null section is allowed and is forwarded as a null source. Only a non-null section
            // is converted to its source object.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            // The scope returned by PreventDisposing is held across the metrics call, the work and
            // the end trace. Argument checks and source lookups run before it is entered.
            using (PreventDisposing())
            {
                // Every method records one metric per call, tagged with API version V8 and the
                // plugin's name and version. Calls rejected by the argument checks above are never
                // counted. A call that fails inside the operation is counted, because recording
                // happens before the work.
                BrarovoMetrics.RecordWithTags(nameof(TryGetDishPrinter), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                // The core printer result is projected into the API type before it is returned to
                // the plugin.
                var result = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetDishPrinter from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_Print // a repeat: OperationServiceInternal.Print is built in OperationServiceInternal.PrintersAndPastOrders.cs
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            var log = Guid.NewGuid();
            Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" checkIsCompleted=\"{checkIsCompleted}\" ({log})");
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            // The source lookup runs before the metrics call, so a call whose printer cannot be
            // resolved throws without being counted.
            var printerSource = GetPrinterQueueRefSource(printer);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(Print), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                var result = PrinterService.Print(printerSource, document, checkIsCompleted);
                Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_Print // a repeat: OperationServiceInternal.Print is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// This overload targets a printing device rather than a printer queue. Unlike the queue
        /// overload, it takes no checkIsCompleted flag, and the device is handed on without first
        /// resolving a source object.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method Print from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" document=\"{document}\" ({log})");
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(Print), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                bool result = PrintOnPrintingDevice(printer, document);
                Log.Trace($"End method Print from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_OpenCashDrawer // a repeat: OperationServiceInternal.OpenCashDrawer is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// The cash drawer is opened through the printer queue it is attached to, so the queue is
        /// required.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method OpenCashDrawer from plugin “{plugin.Name}” with argument(s) printer=\"{printer?.Id}\" ({log})");
            if (printer == null)
            {
                throw new ArgumentNullException(nameof(printer));
            }
            var printerSource = GetPrinterQueueRefSource(printer);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(OpenCashDrawer), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(printerSource);
                Log.Trace($"End method OpenCashDrawer from plugin “{plugin.Name}” ({log})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetReceiptMarkup // a repeat: OperationServiceInternal.GetReceiptMarkup is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// All three arguments are mandatory. The markup is built from the cheque task, its
        /// extensions and the cash register.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method GetReceiptMarkup from plugin “{plugin.Name}” with argument(s) chequeTask=\"{chequeTask}\" chequeExtensions=\"{chequeExtensions}\" cashRegister=\"{cashRegister?.Id}\" ({log})");
            if (chequeTask == null)
            {
                throw new ArgumentNullException(nameof(chequeTask));
            }
            if (chequeExtensions == null)
            {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetReceiptMarkup), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace($"End method GetReceiptMarkup from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_FormatDocumentOnPrintingDevice // a repeat: OperationServiceInternal.FormatDocumentOnPrintingDevice is built in OperationServiceInternal.PrintersAndPastOrders.cs
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with argument(s) printingDeviceInfo=\"{printingDeviceInfo?.Id}\" documentMarkup=\"{documentMarkup}\" ({log})");
            if (documentMarkup == null)
            {
                throw new ArgumentNullException(nameof(documentMarkup));
            }
            // A null device is allowed and is passed through as null, so only the markup is
            // mandatory for formatting.
            IPrintingDevice deviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(FormatDocumentOnPrintingDevice), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var result = PrinterService.FormatDocumentOnPrintingDevice(deviceInfoSource, documentMarkup);
                Log.Trace($"End method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetReportMarkupById // a repeat: OperationServiceInternal.GetReportMarkupById is built in OperationServiceInternal.PrintersAndPastOrders.cs
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            var log = Guid.NewGuid();
            Log.Trace($"Start method GetReportMarkupById from plugin “{plugin.Name}” with argument(s) reportId=\"{reportId}\" cashRegister=\"{cashRegister?.Id}\" ({log})");
            if (reportId == null)
            {
                throw new ArgumentNullException(nameof(reportId));
            }
            // The cash register is optional here, and a null one reaches the report lookup as a
            // null source. The report id, by contrast, must be non-null.
            ICashRegister cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetReportMarkupById), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                var result = GetReportMarkupById(reportId, cashRegisterSource);
                Log.Trace($"End method GetReportMarkupById from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintReceiptCheque // a repeat: OperationServiceInternal.PrintReceiptCheque is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// The cash register is identified by Guid, so no source lookup occurs and only the
        /// document is checked for null.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method PrintReceiptCheque from plugin “{plugin.Name}” with argument(s) cashRegisterId=\"{cashRegisterId}\" document=\"{document}\" ({log})");
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(PrintReceiptCheque), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                PrintReceiptCheque(cashRegisterId, document);
                Log.Trace($"End method PrintReceiptCheque from plugin “{plugin.Name}” ({log})");
            }
        }
#endif

        /// <summary>
        /// Registers a callback that other add-ons can reach by service and operation name. The
        /// callback receives the raw request bytes, the user name, the cash register number and the
        /// order id, and returns the response bytes.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<(byte[] request, string userName, int cashRegisterId, Guid orderId), byte[]> callback)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method RegisterExternalOperation from plugin “{plugin.Name}” with argument(s) serviceName=\"{serviceName}\" operationName=\"{operationName}\" callback=\"{callback}\" ({log})");
            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }
            if (operationName == null)
            {
                throw new ArgumentNullException(nameof(operationName));
            }
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(RegisterExternalOperation), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                var result = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
                // The registration is handed to the plugin as a resource before the wrapper is
                // returned. This ties its lifetime to the plugin as well as to the caller's
                // handle.
                plugin.AddResource(result);
                // The caller receives a RemotableDisposable wrapping the registration rather than
                // the registration itself, so it can be released across the remoting boundary.
                var projection = new RemotableDisposable(result);
                Log.Trace($"End method RegisterExternalOperation from plugin “{plugin.Name}” with {projection} ({log})");
                return projection;
            }
        }

#if REPEAT_OF_OperationServiceInternal_CallExternalOperation // a repeat: OperationServiceInternal.CallExternalOperation is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// Invokes an operation registered by another add-on, identified by its plugin module id
        /// and its names. The request must not be null, but an empty array passes the checks. The
        /// terminal is optional and is forwarded as null when absent.
        /// </summary>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            Guid log = Guid.NewGuid();
            // Only the request's length is logged, never its bytes. For example, a 512-byte
            // request appears as "request within 512 items". A null request is written as "null"
            // here and then rejected below.
            Log.Trace($"Start method CallExternalOperation from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : (object)request.Count())} items terminal=\"{terminal?.Id}\" ({log})");
            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }
            if (operationName == null)
            {
                throw new ArgumentNullException(nameof(operationName));
            }
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CallExternalOperation), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
                Log.Trace($"End method CallExternalOperation from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetExternalOperations // a repeat: OperationServiceInternal.GetExternalOperations is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// Takes no arguments and needs no checks. It returns the module id and names of each
        /// registered external operation.
        /// </summary>
        IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> IOperationServiceInternal.GetExternalOperations()
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({log})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetExternalOperations), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                var result = GetExternalOperations();
                Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTransportSettings // a repeat: OperationServiceInternal.GetTransportSettings is built in OperationServiceInternal.PrintersAndPastOrders.cs
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({log})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetTransportSettings), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                // Transport settings are read from the RMS configuration and projected to the API
                // type on every call.
                var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
                Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

        void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({log})");
            if (continuousOperation == null)
            {
                throw new ArgumentNullException(nameof(continuousOperation));
            }
            // The default operation service always passes. A handler's service passes only if its
            // extension point flags include ContinuousOperation. The flag test is bitwise, so a
            // combined extension point value is accepted when any of its bits is
            // ContinuousOperation.
            if (extensionPoint != default && (extensionPoint & ExtensionPoints.ContinuousOperation) == 0)
            {
                throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(ExecuteContinuousOperation), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                ExecuteContinuousOperation(continuousOperation.Invoke);
                Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({log})");
            }
        }

        /// <summary>
        /// As V10's: the callback runs on a continuous service of this plugin, extension point and
        /// locked-objects token, whose locks outlive each single call until that service is disposed.
        /// </summary>
        private void ExecuteContinuousOperation(Action<IOperationService> continuousOperation)
        {
            if (continuousLocks != null)
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

            try
            {
                using (var serviceContext = new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, true))
                {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
                    continuousOperation(serviceContext);
                    Log.Debug($"End calling “{plugin.Name}” plugin's continuousOperation callback");
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Exception on executing continuous operation for plugin {plugin.Name}", ex);
                throw;
            }
        }

#if REPEAT_OF_OperationServiceInternal_TryGetCafeSessionByCashRegister // a repeat: OperationServiceInternal.TryGetCafeSessionByCashRegister is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// The cash register is required. The projected session is returned to the caller.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            var log = Guid.NewGuid();
            Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({log})");
            if (cashRegister == null)
            {
                throw new ArgumentNullException(nameof(cashRegister));
            }
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(TryGetCafeSessionByCashRegister), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                // The projector converts the session found for the cash register into the API
                // type.
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
                Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPaymentSystemKey // a repeat: OperationServiceInternal.GetPaymentSystemKey is built in OperationServiceInternal.PrintersAndPastOrders.cs
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            var log = Guid.NewGuid();
            Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({log})");
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // The payment type is converted to its source object before the key lookup. This
            // conversion happens outside the PreventDisposing scope and before the call is
            // counted.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetPaymentSystemKey), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                var result = GetPaymentSystemKey(paymentTypeSource);
                Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SendHrsCardTransactionToServer // a repeat: OperationServiceInternal.SendHrsCardTransactionToServer is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// All guest fields must be non-null, while empty strings pass the checks. The order is
        /// identified only by its Guid.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({log})");
            if (guestName == null)
            {
                throw new ArgumentNullException(nameof(guestName));
            }
            if (guestId == null)
            {
                throw new ArgumentNullException(nameof(guestId));
            }
            if (roomNumber == null)
            {
                throw new ArgumentNullException(nameof(roomNumber));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(SendHrsCardTransactionToServer), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({log})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPastOrder // a repeat: OperationServiceInternal.GetPastOrder is built in OperationServiceInternal.PrintersAndPastOrders.cs
        /// <summary>
        /// Has no argument checks. Any Guid, including Guid.Empty, is passed straight to the
        /// lookup.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.Data.Orders.PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            Guid log = Guid.NewGuid();
            Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({log})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetPastOrder), new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V8",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version
                });
                var result = GetPastOrder(orderId);
                Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({log})");
                return result;
            }
        }
#endif
    }
}
