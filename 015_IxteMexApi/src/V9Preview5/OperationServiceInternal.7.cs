/*
 * Explicit implementations of IOperationServiceInternal for a plugin's calls to receipt and report
 * markup, printing, external operations, transport settings, continuous operations, cafe sessions,
 * payment keys, hotel card transactions, and past-order lookup and storno. Each method logs its
 * start at trace level and rejects null required arguments. It resolves the API objects it
 * receives into internal source objects through the Get...Source helpers, then runs the work
 * inside a using block on PreventDisposing() and hands it to a like-named overload in this class.
 * Results are projected back through a fresh Projector where needed and logged at trace level
 * before returning. The plugin and extensionPoint fields shared across the class decide naming in
 * logs, licensing, resource ownership and which calls are allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using Brarovo.Framework.Attributes.Diagnostics;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Loyalty;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Services.Payment.Printing;
using CashServer = Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Debt;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Commands;
using IxteMex.Api.Data.Device.CommandsChain;
using IxteMex.Api.Data.Device.FiscalPrinter;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Display;
using IxteMex.Api.Data.KitchenPrinter;
using IxteMex.Api.Data.Menu;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Scales;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.StopList;
using IxteMex.Api.EventArgs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Data.Synchronization;
using IxteMex.Api.Data.TechCards;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.View.Queries;
using IxteMex.Api.Data.Views;
using IxteMex.Api.Extensions;
using IxteMex.Api.Grans;
using IxteMex.Api.Ipc;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.Data.Print.System;
using IxteMex.Api.Location;
using IxteMex.Api.V9Preview5.Data;
using Brarovo.Struct;

using Menu = Brarovo.Data.Menu;

namespace IxteMex.Api.V9Preview5 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Requires the cheque task, its extensions and the cash register, and passes all three
        /// unchanged to the internal overload. Unlike GetReportMarkupById, the cash register is not
        /// resolved to a source object first.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetReceiptMarkup)} with argument(s) chequeTask={chequeTask} chequeExtensions={chequeExtensions} cashRegister={cashRegister} ");

            if (chequeTask == null) { throw new ArgumentNullException(nameof(chequeTask));}
            if (chequeExtensions == null) { throw new ArgumentNullException(nameof(chequeExtensions));}
            if (cashRegister == null) { throw new ArgumentNullException(nameof(cashRegister));}

            // The scope from PreventDisposing() is disposed when the block exits, whether the
            // internal call returns or throws.
            using(PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                var result = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetReceiptMarkup)} with " +result);
return result;
            }
        }
        /// <summary>
        /// Formats a markup document for a printing device through PrinterService. Only the markup
        /// is required; a null printingDeviceInfo is forwarded as a null device.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} with argument(s) printingDeviceInfo={printingDeviceInfo} documentMarkup={documentMarkup} ");

            if (documentMarkup == null) { throw new ArgumentNullException(nameof(documentMarkup));}

            // The device lookup runs before the scope opens. If resolution throws, the debug log
            // line below is never written.
            var printingDevice = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var result = PrinterService.FormatDocumentOnPrintingDevice(printingDevice, documentMarkup);
                Log.Trace($"End method {nameof(IOperationServiceInternal.FormatDocumentOnPrintingDevice)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Builds report markup from a report id, which must not be null. The cash register is
        /// optional: null is forwarded as null, otherwise it is resolved to its source object
        /// before the call.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetReportMarkupById)} with argument(s) reportId={reportId} cashRegister={cashRegister} ");

            if(reportId == null) { throw new ArgumentNullException(nameof(reportId)); }

            var cashRegisterInfo = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                var result = GetReportMarkupById(reportId, cashRegisterInfo);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetReportMarkupById)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Prints a prepared receipt document on the register with the given id. The id is a Guid
        /// value, so only the document needs a null check. Nothing is returned.
        /// </summary>
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.PrintReceiptCheque)} with argument(s) cashRegisterId={cashRegisterId} document={document} ");

            if(document == null) { throw new ArgumentNullException(nameof(document)); }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                PrintReceiptCheque(cashRegisterId, document);
Log.Trace($"End method {nameof(IOperationServiceInternal.PrintReceiptCheque)}");
            }
        }

        /// <summary>
        /// Registers a callback that serves one named operation of one named service. Each
        /// invocation hands the callback a tuple of request bytes, IP address, calling plugin
        /// module id and calling replica id, and it must return the response bytes.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<(byte[] request, string ipAddress, int fromPluginModuleId, Guid callingReplicaId), byte[]> callback) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.RegisterExternalOperation)} with argument(s) serviceName={serviceName} operationName={operationName} callback={callback} ");

            if(serviceName == null) { throw new ArgumentNullException(nameof(serviceName)); }
            if(operationName == null) { throw new ArgumentNullException(nameof(operationName)); }
            if(callback == null) { throw new ArgumentNullException(nameof(callback)); }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                var registration = RegisterExternalOperation(serviceName, operationName, (RemotableFunc<(byte[] request, string ipAddress, int fromPluginModuleId, Guid callingReplicaId), byte[]>) callback);
// The registration is handed to plugin.AddResource as well as wrapped for the caller. Both the
// plugin's resource list and the returned RemotableDisposable therefore refer to the same
// registration object.
plugin.AddResource(registration);
                // RemotableDisposable wraps the registration so the caller, on the plugin side of
                // the remoting boundary, can release it through a plain IDisposable.
                var result = new RemotableDisposable(registration);
                Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterExternalOperation)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Invokes an external operation registered by another plugin module, identified by module
        /// id, service name and operation name, and returns the response bytes. The terminal is
        /// optional and is resolved to its source object only when given.
        /// </summary>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.CallExternalOperation)} with argument(s) pluginModuleId={pluginModuleId} serviceName={serviceName} operationName={operationName} request within {request.Count()} items terminal={terminal} ");

            if(serviceName == null) { throw new ArgumentNullException(nameof(serviceName)); }
            if(operationName == null) { throw new ArgumentNullException(nameof(operationName)); }
            if(request == null) { throw new ArgumentNullException(nameof(request)); }

            var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                var result = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.CallExternalOperation)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Lists every registered external operation as (pluginModuleId, serviceName,
        /// operationName) tuples. These are the same three keys that CallExternalOperation takes,
        /// so each entry can be passed straight back to it.
        /// </summary>
        IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> IOperationServiceInternal.GetExternalOperations() {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetExternalOperations)}");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                var result = GetExternalOperations();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetExternalOperations)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Reads transport settings from Services.RmsConfig and projects them into the API type. It
        /// writes no debug line naming the calling plugin, unlike most methods here.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings() {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetTransportSettings)}");

            using (PreventDisposing()) {
                var result = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetTransportSettings)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Runs a plugin action that receives an IOperationService, through the internal overload.
        /// It checks the extension point this service was created for before doing anything.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.ExecuteContinuousOperation)} with argument(s) continuousOperation={continuousOperation} ");
            if(continuousOperation == null) { throw new ArgumentNullException(nameof(continuousOperation)); }

            // The call is allowed when extensionPoint is None or has the ServiceOperation flag
            // set. For example, ServiceOperation combined with any other flag passes the test. An
            // extensionPoint carrying only other flags has a zero masked value and throws
            // InvalidOperationException, naming the extension point in the message.
            if(extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ServiceOperation) == ExtensionPoints.None) {
                throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
            }
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                ExecuteContinuousOperation((RemotableAction<IOperationService>) continuousOperation);
Log.Trace($"End method {nameof(IOperationServiceInternal.ExecuteContinuousOperation)}");
            }
        }

        /// <summary>
        /// Finds the cafe session for a cash register, which is required here and resolved to its
        /// source object before the scope opens. The internal result is projected into an
        /// ICafeSession.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister)} with argument(s) cashRegister={cashRegister} ");

            if(cashRegister == null) { throw new ArgumentNullException(nameof(cashRegister)); }

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                var result = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterInfoSource));
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetCafeSessionByCashRegister)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Returns the payment system key for a payment type. The type must not be null and is
        /// resolved to its internal source object before the lookup.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPaymentSystemKey)} with argument(s) paymentType={paymentType} ");

            if(paymentType == null) { throw new ArgumentNullException(nameof(paymentType)); }

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                var result = GetPaymentSystemKey(paymentTypeSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPaymentSystemKey)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Sends a hotel card transaction for an order to the server. Guest name, guest id and room
        /// number are all required. The order id is a Guid value and needs no null check.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.SendHrsCardTransactionToServer)} with argument(s) orderId={orderId} guestName={guestName} guestId={guestId} roomNumber={roomNumber} ");

            if(guestName == null) { throw new ArgumentNullException(nameof(guestName)); }
            if(guestId == null) { throw new ArgumentNullException(nameof(guestId)); }
            if(roomNumber == null) { throw new ArgumentNullException(nameof(roomNumber)); }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SendHrsCardTransactionToServer)}");
            }
        }

        /// <summary>
        /// Loads one past order by id. It writes no debug line naming the plugin, and the PastOrder
        /// from the internal overload is returned without projection.
        /// </summary>
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPastOrder)} with argument(s) orderId={orderId} ");

            using (PreventDisposing()) {
                var result = GetPastOrder(orderId);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrder)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Searches past orders by number and close-time window. Every filter is nullable and
        /// passed through as is, including isEndOfOrderNumber. Any narrowing or matching of the
        /// number is left to GetPastOrderByCloseTimeIntervalAndNumber.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPastOrders)} with argument(s) orderNumber={orderNumber} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} isEndOfOrderNumber={isEndOfOrderNumber} ");

            using (PreventDisposing()) {
                var result = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrders)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Searches past orders whose payment sum lies between minPaymentSum and maxPaymentSum,
        /// optionally within a close-time window. The decimal bounds are values and cannot be null.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPastOrdersBySum)} with argument(s) minPaymentSum={minPaymentSum} maxPaymentSum={maxPaymentSum} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} ");

            using (PreventDisposing()) {
                var result = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrdersBySum)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Searches past orders by external number within an optional close-time window.
        /// isPartOfExternalNumber is passed through to the internal search unchanged. This one of
        /// the three searches writes a debug line naming the plugin.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPastOrdersByExternalNumber)} with argument(s) externalNumber={externalNumber} minCloseTime={minCloseTime} maxCloseTime={maxCloseTime} isPartOfExternalNumber={isPartOfExternalNumber} ");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);
                var result = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPastOrdersByExternalNumber)} with " +result);
return result;
            }
        }

        /// <summary>
        /// Cancels (storno) a whole past order on behalf of the user behind the credentials. The
        /// trace line deliberately leaves credentials out of the logged arguments.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.StornoPastOrder)} with argument(s) pastOrder={pastOrder} paymentType={paymentType} removalType={removalType} restaurantSection={restaurantSection} orderType={orderType} chequeAdditionalInfo={chequeAdditionalInfo} taxationSystem={taxationSystem} organizationDetailsInfo={organizationDetailsInfo} ");

            if(credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if(pastOrder == null) { throw new ArgumentNullException(nameof(pastOrder)); }
            if(paymentType == null) { throw new ArgumentNullException(nameof(paymentType)); }
            if(removalType == null) { throw new ArgumentNullException(nameof(removalType)); }
            if(restaurantSection == null) { throw new ArgumentNullException(nameof(restaurantSection)); }
            // The licence test runs after the null checks, so a null argument raises
            // ArgumentNullException even for an unlicensed plugin. The test masks
            // plugin.AllowedOperations with the Storno flag and throws LicenseRestrictionException
            // when the result is zero.
            if((plugin.AllowedOperations & LicenseOperations.Storno) == 0) {
                throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrder)}” isn't licensed.");
            }

            // Required payment type, removal type and section are resolved before the scope opens.
            // The order type is optional and stays null when not given.
            var paymentTypeInfoSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeInfoSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing()) {
                // Credentials are turned into a user inside the scope, after all argument
                // resolution has succeeded. That user is passed first to the internal storno call.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                StornoPastOrder(user, pastOrder, paymentTypeInfoSource, removalTypeSource, restaurantSectionSource, orderTypeInfoSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrder)}");
            }
        }

        /// <summary>
        /// Cancels only the listed items of past orders. Validation, licensing and argument
        /// resolution match StornoPastOrder, with the item list in place of the order.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(IReadOnlyList<PastOrderItem> items, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo) {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.StornoPastOrderItems)} with argument(s) items within {items.Count()} items paymentType={paymentType} removalType={removalType} restaurantSection={restaurantSection} orderType={orderType} chequeAdditionalInfo={chequeAdditionalInfo} taxationSystem={taxationSystem} organizationDetailsInfo={organizationDetailsInfo} ");

            if(credentials == null) { throw new ArgumentNullException(nameof(credentials)); }
            if(items == null) { throw new ArgumentNullException(nameof(items)); }
            if(paymentType == null) { throw new ArgumentNullException(nameof(paymentType)); }
            if(removalType == null) { throw new ArgumentNullException(nameof(removalType)); }
            if(restaurantSection == null) { throw new ArgumentNullException(nameof(restaurantSection)); }
            // Same Storno licence gate as StornoPastOrder. Cancelling items needs no separate
            // licence flag.
            if((plugin.AllowedOperations & LicenseOperations.Storno) == 0) {
                throw new LicenseRestrictionException($"Method “{nameof(IOperationServiceInternal.StornoPastOrderItems)}” isn't licensed.");
            }

            var paymentTypeInfoSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeInfoSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                StornoPastOrderItems(user, items, paymentTypeInfoSource, removalTypeSource, restaurantSectionSource, orderTypeInfoSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
                Log.Trace($"End method {nameof(IOperationServiceInternal.StornoPastOrderItems)}");
            }
        }

        /// <summary>
        /// Lists the removal types that may be used when cancelling past order items, each
        /// projected into IRemovalType.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems() {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)}");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                // One Projector is shared by all items. ToList forces the Select to run while the
                // scope from PreventDisposing() is still open; a lazy sequence would instead
                // project after the block had exited.
                var result = GetRemovalTypesToStornoPastOrderItems().Select(i => projector.CreateFrom(i)).ToList();
                // Only the item count is logged, not the list itself.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems)} with " + result.Count + " items");
return result;
            }
        }

        /// <summary>
        /// Lists the payment types allowed for cancelling past order items. It uses the same
        /// pattern as the removal-type list: one shared Projector, with ToList evaluating inside
        /// the scope.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems() {
            Log.Trace( $"Start method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)}");

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                var projector = new Projector();
                var result = GetPaymentTypesToStornoPastOrderItems().Select(i => projector.CreateFrom(i)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems)} with " + result.Count + " items");
return result;
            }
        }
    }
}
