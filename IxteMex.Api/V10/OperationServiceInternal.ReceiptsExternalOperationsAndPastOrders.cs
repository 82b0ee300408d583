using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Helpers;
using Brarovo.Telemetry;
using Document = IxteMex.Api.Data.Print.Document;
using ITerminal = IxteMex.Api.Data.Organization.ITerminal;
using ITransportSettings = IxteMex.Api.Data.Organization.ITransportSettings;
using IRestaurantKitchenSettings = IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;
using IPaymentType = IxteMex.Api.Data.Payments.IPaymentType;
using ICafeSession = IxteMex.Api.Data.Device.ICafeSession;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Formats markup for a printing device. A null printingDeviceInfo is allowed and reaches
        /// PrinterService as null, while null markup is rejected; the returned value is cast to the
        /// API Document type.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            // Fresh id used only to pair the start and end trace lines of this one call; it is not
            // passed to the operation itself.
            var operationId = Guid.NewGuid();
            const string MetricName = "FormatDocumentOnPrintingDevice";
            // Recorded before any argument check, so a call later rejected for a null argument is
            // still counted and leaves a start trace with no matching end trace.
            BrarovoMetrics.RecordWithTags(MetricName, new Dictionary<string, object>()
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            // The device is logged through ?.Id, so a null device logs as an empty value instead
            // of throwing here.
            Log.Trace($"Start method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with argument(s) printingDeviceInfo=\"{printingDeviceInfo?.Id}\" documentMarkup=\"{documentMarkup}\" ({operationId})");
            
            if (documentMarkup == null)
                throw new ArgumentNullException(nameof(documentMarkup));

            // Converted before the PreventDisposing scope is entered, so any exception from the
            // conversion is thrown outside that scope.
            var arg_printingDeviceInfo = printingDeviceInfo != null ? this.GetPrintingDeviceInfoSource(printingDeviceInfo) : null;

            // The delegated call runs inside the scope returned by PreventDisposing, which the
            // using statement disposes whether the call returns or throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                // PrinterService is called directly here, not through a same-named member of this
                // class.
                var result = PrinterService.FormatDocumentOnPrintingDevice(arg_printingDeviceInfo, documentMarkup);
                Log.Trace($"End method FormatDocumentOnPrintingDevice from plugin “{plugin.Name}” with {result} ({operationId})");

                return (Document)result;
            }
        }
        
        /// <summary>
        /// Returns report markup for a report id. The cash register is optional: null passes
        /// through as null, otherwise it is converted to its source object. The call on this binds
        /// to the class's own GetReportMarkupById member, not back to this explicit implementation,
        /// because an explicit interface member is reachable only through the interface.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetReportMarkupById", new Dictionary<string, object>()
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            Log.Trace($"Start method GetReportMarkupById from plugin “{plugin.Name}” with argument(s) reportId=\"{reportId}\" cashRegister=\"{cashRegister?.Id}\" ({operationId})");

            if (reportId == null)
                throw new ArgumentNullException(nameof(reportId));

            // Both conditions test the same value, so the result is the converted source when
            // cashRegister is non-null and null otherwise.
            var arg_cashRegister = cashRegister != null ? cashRegister != null ? this.GetCashRegisterInfoSource(cashRegister) : null : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                var result = this.GetReportMarkupById(reportId, arg_cashRegister);
                Log.Trace($"End method GetReportMarkupById from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }
        
        /// <summary>
        /// Prints a document on the cash register with the given id. The Guid is not checked, so
        /// Guid.Empty is forwarded unchanged, and only a null document is rejected. The same-named
        /// call inside resolves to a class member rather than to this explicit implementation, so
        /// it does not recurse.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "PrintReceiptCheque"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            // The document is logged through string interpolation, that is, by its ToString
            // result.
            Log.Trace($"Start method PrintReceiptCheque from plugin “{plugin.Name}” with argument(s) cashRegisterId=\"{cashRegisterId}\" document=\"{document}\" ({operationId})");

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                this.PrintReceiptCheque(cashRegisterId, document);
                Log.Trace($"End method PrintReceiptCheque from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Registers a callback for a service name and operation name pair. All three arguments are
        /// required. The registration returned by the class member is recorded as a plugin
        /// resource, and the caller receives it wrapped in a RemotableDisposable.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[], string, int, Guid), byte[]> callback)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "RegisterExternalOperation"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            Log.Trace($"Start method RegisterExternalOperation from plugin “{plugin.Name}” with argument(s) serviceName=\"{serviceName}\" operationName=\"{operationName}\" callback=\"{callback}\" ({operationId})");

            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));

            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // The remotable callback is adapted through
                // RemotableCallbackHelper.InvokeRemotable before it is handed to the registration.
                var result = this.RegisterExternalOperation(serviceName, operationName, RemotableCallbackHelper.InvokeRemotable(callback));
                // Adding the registration to the plugin's resources ties it to the plugin in
                // addition to the handle returned to the caller.
                plugin.AddResource(result);
                var remotableResult = new RemotableDisposable(result);
                Log.Trace($"End method RegisterExternalOperation from plugin “{plugin.Name}” with {remotableResult} ({operationId})");

                return remotableResult;
            }
        }

        /// <summary>
        /// Forwards a raw request together with the module id, service name and operation name, and
        /// returns the raw response unchanged. An empty request array passes the null check and is
        /// forwarded. A null terminal passes through as null.
        /// </summary>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "CallExternalOperation"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            
            // Only the request length is logged, through LINQ Count on the array, never its bytes;
            // for example, a 3-byte request logs "within 3 items".
            Log.Trace($"Start method CallExternalOperation from plugin “{plugin.Name}” with argument(s) pluginModuleId=\"{pluginModuleId}\" serviceName=\"{serviceName}\" operationName=\"{operationName}\" request within {(request == null ? "null" : request.Count())} items terminal=\"{terminal?.Id}\" ({operationId})");
            
            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));

            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));

            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // Same pattern as for cashRegister above: converted when non-null, null otherwise.
            var arg_terminal = terminal != null ? terminal != null ? this.GetTerminalSource(terminal) : null : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                var result = this.CallExternalOperation(pluginModuleId, serviceName, operationName, request, arg_terminal);
                Log.Trace($"End method CallExternalOperation from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Lists external operations as (int, string, string) tuples; it takes no arguments and
        /// returns the delegated result unchanged.
        /// </summary>
        IReadOnlyList<(int, string, string)> IOperationServiceInternal.GetExternalOperations()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetExternalOperations"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            Log.Trace($"Start method GetExternalOperations from plugin “{plugin.Name}” ({operationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                var result = this.GetExternalOperations();
                Log.Trace($"End method GetExternalOperations from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Reads transport settings from Services.RmsConfig and maps them to the API type. Unlike
        /// most entry points here, it writes no debug line and does not delegate to a same-named
        /// member.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetTransportSettings"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            Log.Trace($"Start method GetTransportSettings from plugin “{plugin.Name}” ({operationId})");

            using (PreventDisposing())
            {
                // A new Projector is created on each call to map the settings object.
                var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
                Log.Trace($"End method GetTransportSettings from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Same shape as GetTransportSettings, but it reads the kitchen settings from the cafe
        /// setup in Services.Config.
        /// </summary>
        IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings()
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetRestaurantKitchenSettings"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            
            Log.Trace($"Start method GetRestaurantKitchenSettings from plugin “{plugin.Name}” ({operationId})");

            using (PreventDisposing())
            {
                var result = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());
                Log.Trace($"End method GetRestaurantKitchenSettings from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// As V6's: the callback runs on a continuous service of this plugin, extension point and
        /// locked-objects token, whose locks outlive each single call until that service is disposed.
        /// </summary>
        private void ExecuteContinuousOperation(Action<IOperationService> continuousOperation)
        {
            // This instance is already inside a continuous operation: nesting would mix two lock lifetimes.
            if (continuousLocks != null)
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

            // The try surrounds the using block, so when the callback throws, the nested service
            // is disposed first. The error is then logged with the plugin name and rethrown with
            // throw, which keeps the original stack.
            try
            {
                // The nested internal service is built with this instance's plugin, extension
                // point and locked-objects token plus an extra true argument, and the callback
                // receives the OperationService that wraps it.
                using (var serviceContext = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, true)))
                {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
                    // The callback runs synchronously, so every operation it performs finishes
                    // before the nested service is disposed at the end of the using block.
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

        /// <summary>
        /// Public entry point for continuous operations. After the null check it limits which event
        /// handlers may start one. It then adapts the remotable action to a local Action and passes
        /// it to the private overload above, which also refuses nesting.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "ExecuteContinuousOperation"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            Log.Trace($"Start method ExecuteContinuousOperation from plugin “{plugin.Name}” with argument(s) continuousOperation=\"{continuousOperation}\" ({operationId})");

            if (continuousOperation == null)
                throw new ArgumentNullException(nameof(continuousOperation));

            // Allowed when the service is not tied to an event handler (None) or when its
            // extension point flags include OrderEditor. A service from any other handler, for
            // example one whose flags lack OrderEditor, gets an InvalidOperationException that
            // names its extension point.
            if (extensionPoint != ExtensionPoints.None && !extensionPoint.HasFlag(ExtensionPoints.OrderEditor))
                throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // The nesting check in the private overload runs only after PreventDisposing has
                // been entered, so a nested call is rejected inside that scope.
                this.ExecuteContinuousOperation(RemotableCallbackHelper.InvokeRemotable(continuousOperation));
                Log.Trace($"End method ExecuteContinuousOperation from plugin “{plugin.Name}” ({operationId})");
            }
        }
        
        /// <summary>
        /// Looks up the cafe session for a cash register and maps it to the API type with a new
        /// Projector. Unlike GetReportMarkupById, a null register is rejected here.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetCafeSessionByCashRegister"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            
            Log.Trace($"Start method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");

            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            // Conversion happens only after the null check, so GetCashRegisterInfoSource never
            // receives null on this path.
            var arg_cashRegister = this.GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(arg_cashRegister));
                Log.Trace($"End method TryGetCafeSessionByCashRegister from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Returns the payment system key for a payment type; the type is required and is converted
        /// to its source object before the lookup.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            var operationId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetPaymentSystemKey", new Dictionary<string, object>()
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            Log.Trace($"Start method GetPaymentSystemKey from plugin “{plugin.Name}” with argument(s) paymentType=\"{paymentType?.Id}\" ({operationId})");

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            var arg_paymentType = this.GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                var result = GetPaymentSystemKey(arg_paymentType);
                Log.Trace($"End method GetPaymentSystemKey from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Forwards an order id with guest name, guest id and room number. Each string must be
        /// non-null, though empty strings pass, and the Guid is not checked.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            var operationId = Guid.NewGuid();
            
            BrarovoMetrics.RecordWithTags(
                "SendHrsCardTransactionToServer"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });

            Log.Trace($"Start method SendHrsCardTransactionToServer from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" guestName=\"{guestName}\" guestId=\"{guestId}\" roomNumber=\"{roomNumber}\" ({operationId})");

            if (guestName == null)
                throw new ArgumentNullException(nameof(guestName));

            if (guestId == null)
                throw new ArgumentNullException(nameof(guestId));

            if (roomNumber == null)
                throw new ArgumentNullException(nameof(roomNumber));

            using (PreventDisposing())
            {   
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                this.SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                Log.Trace($"End method SendHrsCardTransactionToServer from plugin “{plugin.Name}” ({operationId})");
            }
        }


        /// <summary>
        /// Fetches one past order by id with no argument checks and no debug line, and returns the
        /// delegated result as is.
        /// </summary>
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags("GetPastOrder", new Dictionary<string, object>()
            {
                { "ApiVersion", "V10" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            Log.Trace($"Start method GetPastOrder from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({operationId})");
            
            using (PreventDisposing())
            {
                var result = GetPastOrder(orderId);
                Log.Trace($"End method GetPastOrder from plugin “{plugin.Name}” with {result} ({operationId})");
            
                return result;
            }
        }

        /// <summary>
        /// All filters are optional and go unchanged to the helper. Nothing here checks that
        /// minCloseTime precedes maxCloseTime or that orderNumber is positive, and
        /// isEndOfOrderNumber is passed straight through.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetPastOrders" 
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetPastOrders from plugin “{plugin.Name}” " +
                      $"with argument(s) orderNumber=\"{orderNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" isEndOfOrderNumber=\"{isEndOfOrderNumber}\" ({operationId})");
            
            using (PreventDisposing())
            {
                var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);

                Log.Trace($"End method GetPastOrders from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Filters past orders by a payment-sum range and an optional close-time range. Neither
        /// range is validated here; for example, minPaymentSum 100 with maxPaymentSum 50 is
        /// forwarded as given.
        /// </summary>
        IReadOnlyCollection<IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetPastOrdersBySum"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetPastOrdersBySum from plugin “{plugin.Name}” " +
                      $"with argument(s) minPaymentSum=\"{minPaymentSum}\" maxPaymentSum=\"{maxPaymentSum}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\" ({operationId})");

            using (PreventDisposing())
            {
                var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);

                Log.Trace($"End method GetPastOrdersBySum from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }

        /// <summary>
        /// Looks up past orders by external number within an optional close-time range. Unlike the
        /// required strings of other entry points, externalNumber has no null check. It reaches the
        /// helper unchanged together with the isPartOfExternalNumber flag.
        /// </summary>
        IReadOnlyCollection<IxteMex.Api.Data.Orders.PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            var operationId = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(
                "GetPastOrdersByExternalNumber"
                , new Dictionary<string, object>()
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” " +
                      $"with argument(s) externalNumber=\"{externalNumber}\" minCloseTime=\"{minCloseTime}\" maxCloseTime=\"{maxCloseTime}\"" +
                      $" isPartOfExternalNumber=\"{isPartOfExternalNumber}\" ({operationId})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);

                Log.Trace($"End method GetPastOrdersByExternalNumber from plugin “{plugin.Name}” with {result} ({operationId})");

                return result;
            }
        }
    }
}
