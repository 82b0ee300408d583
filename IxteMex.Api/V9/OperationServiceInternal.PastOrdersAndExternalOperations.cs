/*
 * Exposes the V9 plugin API operations for report markup, receipt printing, external operations
 * that plugins register and call, transport and kitchen settings, continuous operations, cafe
 * sessions, payment system keys, HRS card transactions, and lookup and storno of past orders. Each
 * explicit interface method records a metric, traces its arguments and rejects null required
 * arguments. It then converts V9 API objects into host service objects and does its work inside
 * the scope returned by PreventDisposing. Most of them call a method of this class, while the two
 * settings getters read Services directly. Where the host returns its own types, such as the
 * settings, the cafe session and the storno removal and payment types, a new Projector turns them
 * into V9 API objects; other results are returned as received. The shared state used here is
 * plugin, extensionPoint, lockedObjectsToken and continuousLocks.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Helpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Telemetry;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)
        {
            // The metric name matches the interface method, and the tags carry the constant "V9"
            // plus the calling plugin's name and version; a fresh tag dictionary is built on every
            // call, and the same pattern opens each entry point below.
            BrarovoMetrics.RecordWithTags("GetReportMarkupById", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            // Unlike most entry points, the cash register is formatted through IfNotNull before
            // being traced, since this argument has no null check.
            Log.Trace(string.Format("Start method {0} with argument(s) reportId={1} cashRegister={2} ",
                                   "GetReportMarkupById", reportId, cashRegister.IfNotNull(x => x.ToString())));

            // Only reportId is required; the check runs after the metric and trace, so a call with
            // a null id is still counted and logged.
            if (reportId == null)
                throw new ArgumentNullException("reportId");

            // No null check guards cashRegister; its conversion to the host cash register is
            // wrapped in IfNotNull, in contrast to TryGetCafeSessionByCashRegister, which requires
            // it. The conversion happens before PreventDisposing is entered.
            Brarovo.CashServer.Services.Data.ICashRegister cashRegisterSource = cashRegister.IfNotNull(x => GetCashRegisterInfoSource(cashRegister));

            // The delegated call runs inside the scope from PreventDisposing; the using block ends
            // that scope on return and on exception alike.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);

                // The Document comes back from the class's own GetReportMarkupById overload and is
                // returned without projection.
                var res = GetReportMarkupById(reportId, cashRegisterSource);

                Log.Trace("End method GetReportMarkupById with " + res);
                return res;
            }
        }

        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            BrarovoMetrics.RecordWithTags("PrintReceiptCheque", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) cashRegisterId={1} document={2} ",
                                   "PrintReceiptCheque", cashRegisterId, document));
            // Only document is checked; cashRegisterId is a Guid and is forwarded as is, including
            // Guid.Empty.
            if (document == null)
                throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);

                PrintReceiptCheque(cashRegisterId, document);
                
                Log.Trace("End method PrintReceiptCheque");
            }
        }

        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[], string, int, Guid), byte[]> callback)
        {
            BrarovoMetrics.RecordWithTags("RegisterExternalOperation", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) serviceName={1} operationName={2} callback={3} ",
                                   "RegisterExternalOperation", serviceName, operationName, callback));

            if (serviceName == null)
                throw new ArgumentNullException("serviceName");

            if (operationName == null)
                throw new ArgumentNullException("operationName");

            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);

                // The remotable callback, which takes a tuple of bytes, a string, an int and a
                // Guid and returns bytes, is adapted through
                // RemotableCallbackHelper.InvokeRemotable before registration.
                var res = RegisterExternalOperation(serviceName, operationName, RemotableCallbackHelper.InvokeRemotable(callback));
                // The registration handle is passed to plugin.AddResource, and that same handle is
                // then wrapped for the caller.
                plugin.AddResource(res);

                // The caller gets a RemotableDisposable around the handle rather than the handle
                // itself, and that wrapper is what the trace prints.
                var remoteRes = new RemotableDisposable(res);
                Log.Trace("End method RegisterExternalOperation with " + remoteRes);
                return remoteRes;
            }
        }

        Byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, Byte[] request, IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            BrarovoMetrics.RecordWithTags("CallExternalOperation", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) pluginModuleId={1} serviceName={2} operationName={3} request within {4} items terminal={5} ",
                                   "CallExternalOperation", pluginModuleId, serviceName, operationName, request.Count(), terminal));

            // serviceName, operationName and request are required; pluginModuleId is passed as
            // given, and terminal has no null check and is converted through IfNotNull.
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");

            if (operationName == null)
                throw new ArgumentNullException("operationName");

            if (request == null)
                throw new ArgumentNullException("request");

            Brarovo.CashServer.Services.Data.ITerminal terminalSource = terminal.IfNotNull(x => GetTerminalSource(terminal));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);

                // The response bytes from the target operation are returned exactly as the
                // overload gives them, with no projection.
                var res = CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);

                Log.Trace("End method CallExternalOperation with " + res);
                return res;
            }
        }

        IReadOnlyList<(int, string, string)> IOperationServiceInternal.GetExternalOperations()
        {
            BrarovoMetrics.RecordWithTags("GetExternalOperations", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace("Start method GetExternalOperations");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);

                // The list of int and string tuples from the overload is returned directly; the
                // trace concatenates it into a string, so only its ToString result is logged.
                var res = GetExternalOperations();

                Log.Trace("End method GetExternalOperations with " + res);
                return res;
            }
        }

        IxteMexApiV9::IxteMex.Api.Data.Organization.ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            BrarovoMetrics.RecordWithTags("GetTransportSettings", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace("Start method GetTransportSettings");

            using (PreventDisposing())
            {
                // The host transport settings are read straight from Services.RmsConfig and
                // projected to the V9 type; unlike most entry points, no plugin debug line is
                // written.
                var res = new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());

                Log.Trace("End method GetTransportSettings with " + res);
                return res;
            }
        }

        IxteMexApiV9::IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings IOperationServiceInternal.GetRestaurantKitchenSettings()
        {
            BrarovoMetrics.RecordWithTags("GetRestaurantKitchenSettings", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace("Start method GetRestaurantKitchenSettings");

            using (PreventDisposing())
            {
                // Kitchen settings come from the cafe setup in Services.Config and are projected
                // the same way; this getter also writes no debug line.
                var res = new Projector().CreateFrom(Services.Config.CafeSetup.GetRestaurantKitchenSettings());

                Log.Trace("End method GetRestaurantKitchenSettings with " + res);
                return res;
            }
        }

        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
        {
            BrarovoMetrics.RecordWithTags("ExecuteContinuousOperation", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) continuousOperation={1} ",
                                   "ExecuteContinuousOperation", continuousOperation));

            // The null check precedes the extension-point rule, so a null action fails with
            // ArgumentNullException whatever the handler.
            if (continuousOperation == null)
                throw new ArgumentNullException("continuousOperation");

            // ExtensionPoints.None means the service is not being used from an event handler, and
            // then the call is always allowed. Any other value must include the OrderEditor
            // flag. For example, a handler whose point has only some other flag set fails here,
            // and one whose point has that flag plus OrderEditor passes.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
                throw new InvalidOperationException(string.Format("Method {0} cannot be called using operation service of {1} event handler.",
                    "“ExecuteContinuousOperation”", extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);

                // The remotable action is adapted into an Action over the V9 operation service and
                // handed to the private overload below, which refuses nesting.
                ExecuteContinuousOperation(RemotableCallbackHelper.InvokeRemotable(continuousOperation));
                
                Log.Trace("End method ExecuteContinuousOperation");
            }
        }

        /// <summary>
        /// Runs the plug-in's continuous operation on an operation service of its own, whose locks live until
        /// it is disposed after the callback; nesting is refused (V10's).
        /// </summary>
        private void ExecuteContinuousOperation(Action<IxteMexApiV9::IxteMex.Api.IOperationService> continuousOperation)
        {
            // A non-null continuousLocks is treated as already being inside a continuous
            // operation, so a second one is refused before any inner service is built.
            if (continuousLocks != null)
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

            try
            {
                // The inner OperationServiceInternal reuses this instance's plugin, extensionPoint
                // and lockedObjectsToken and is built with true as its last argument; wrapping it
                // in OperationService gives the callback the public service type, and the using
                // block disposes it once the callback returns or throws.
                using (var serviceContext = new OperationService(new OperationServiceInternal(plugin, extensionPoint, lockedObjectsToken, true)))
                {
                    Log.Debug($"Begin calling “{plugin.Name}” plugin's continuousOperation callback");
                    continuousOperation(serviceContext);
                    Log.Debug($"End calling “{plugin.Name}” plugin's continuousOperation callback");
                }
            }
            catch (Exception ex)
            {
                // The catch covers building the inner service, the callback and disposal alike;
                // the error is logged with the plugin name and rethrown with throw, which keeps
                // the original stack trace.
                Log.Error($"Exception on executing continuous operation for plugin {plugin.Name}", ex);
                throw;
            }
        }

        IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister)
        {
            BrarovoMetrics.RecordWithTags("TryGetCafeSessionByCashRegister", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) cashRegister={1} ",
                                   "TryGetCafeSessionByCashRegister", cashRegister));

            // Here cashRegister is required and converted directly, without IfNotNull.
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            Brarovo.CashServer.Services.Data.ICashRegister cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);

                // The host cafe session found for the register is projected to the V9 type before
                // returning.
                var res = new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));

                Log.Trace("End method TryGetCafeSessionByCashRegister with " + res);
                return res;
            }
        }

        string IOperationServiceInternal.GetPaymentSystemKey(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            BrarovoMetrics.RecordWithTags("GetPaymentSystemKey", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) paymentType={1} ",
                                   "GetPaymentSystemKey", paymentType));

            // paymentType is required; its host payment type is resolved before PreventDisposing
            // is entered, so a failing conversion throws before that scope opens.
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);

                var res = GetPaymentSystemKey(paymentTypeSource);

                Log.Trace("End method GetPaymentSystemKey with " + res);
                return res;
            }
        }

        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            BrarovoMetrics.RecordWithTags("SendHrsCardTransactionToServer", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) orderId={1} guestName={2} guestId={3} roomNumber={4} ",
                                   "SendHrsCardTransactionToServer", orderId, guestName, guestId, roomNumber));

            // orderId is a Guid and is forwarded unchecked; the three guest strings must be
            // non-null, though empty strings pass these checks.
            if (guestName == null)
                throw new ArgumentNullException("guestName");

            if (guestId == null)
                throw new ArgumentNullException("guestId");

            if (roomNumber == null)
                throw new ArgumentNullException("roomNumber");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);

                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
                
                Log.Trace("End method SendHrsCardTransactionToServer");
            }
        }

        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            BrarovoMetrics.RecordWithTags("GetPastOrder", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) orderId={1} ",
                                   "GetPastOrder", orderId));

            using (PreventDisposing())
            {
                // The only argument is a Guid, so there is nothing to reject; PastOrder here is
                // the V9 API type named by the alias at the top, so the result is returned without
                // projection, and no plugin debug line is written.
                var res = GetPastOrder(orderId);

                Log.Trace("End method GetPastOrder with " + res);
                return res;
            }
        }

        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            BrarovoMetrics.RecordWithTags("GetPastOrders", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) orderNumber={1} minCloseTime={2} maxCloseTime={3} isEndOfOrderNumber={4} ",
                                   "GetPastOrders", orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber));

            using (PreventDisposing())
            {
                // Every filter is optional and is forwarded unchanged to
                // GetPastOrderByCloseTimeIntervalAndNumber, along with the isEndOfOrderNumber
                // flag. No range check is made here, so a minCloseTime later than maxCloseTime is
                // passed on as is.
                var res = GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);

                Log.Trace("End method GetPastOrders with " + res);
                return res;
            }
        }

        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            BrarovoMetrics.RecordWithTags("GetPastOrdersBySum", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) minPaymentSum={1} maxPaymentSum={2} minCloseTime={3} maxCloseTime={4} ",
                                   "GetPastOrdersBySum", minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime));

            using (PreventDisposing())
            {
                // The payment sum bounds are plain decimals and are forwarded without checking
                // that minPaymentSum is at most maxPaymentSum, together with the optional close
                // time bounds.
                var res = GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);

                Log.Trace("End method GetPastOrdersBySum with " + res);
                return res;
            }
        }

        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersByExternalNumber(string externalNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isPartOfExternalNumber)
        {
            BrarovoMetrics.RecordWithTags("GetPastOrdersByExternalNumber", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) externalNumber={1} minCloseTime={2} maxCloseTime={3} isPartOfExternalNumber={4} ",
                                   "GetPastOrdersByExternalNumber", externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPastOrdersByExternalNumber operation", plugin.Name);

                // externalNumber is not null-checked here; it and the isPartOfExternalNumber flag
                // go straight to GetPastOrderByCloseTimeIntervalAndExternalNumber.
                var res = GetPastOrderByCloseTimeIntervalAndExternalNumber(externalNumber, minCloseTime, maxCloseTime, isPartOfExternalNumber);

                Log.Trace("End method GetPastOrdersByExternalNumber with " + res);
                return res;
            }
        }

        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder,
            IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType,
            IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType removalType,
            IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection,
            IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType orderType,
            IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
            IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem? taxationSystem,
            IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            BrarovoMetrics.RecordWithTags("StornoPastOrder", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            // The trace lists every argument except credentials, which is left out of the log
            // line.
            Log.Trace(string.Format("Start method {0} with argument(s) pastOrder={1} paymentType={2} removalType={3} restaurantSection={4} orderType={5} chequeAdditionalInfo={6} taxationSystem={7} organizationDetailsInfo={8} ",
                                   "StornoPastOrder", pastOrder, paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo));

            // credentials is checked first, then pastOrder, paymentType, removalType and
            // restaurantSection; orderType, chequeAdditionalInfo, taxationSystem and
            // organizationDetailsInfo are not checked here.
            if (credentials == null)
                throw new ArgumentNullException("credentials");

            if (pastOrder == null)
                throw new ArgumentNullException("pastOrder");

            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            if (removalType == null)
                throw new ArgumentNullException("removalType");

            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");

            // The license test masks AllowedOperations with PaymentExecuting: if the plugin's
            // allowed flags lack that bit, the AND yields 0 and the call is refused. Because this
            // runs after the null checks, an unlicensed plugin passing a null argument gets
            // ArgumentNullException rather than LicenseRestrictionException.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");

            // The four conversions run in this order before PreventDisposing is entered; orderType
            // alone goes through IfNotNull, since it has no null check.
            IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            IRemovalType removalTypeSource = GetRemovalTypeSource(removalType);
            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            IOrderType orderTypeSource = orderType.IfNotNull(x => GetOrderTypeSource(orderType));

            using (PreventDisposing())
            {
                // Credentials are resolved to a host user inside the PreventDisposing scope,
                // unlike the conversions above.
                var credentialsSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);

                // pastOrder, chequeAdditionalInfo, taxationSystem and organizationDetailsInfo are
                // forwarded as the V9 values received; only the payment, removal and order types,
                // the section and the user are host objects.
                StornoPastOrder(
                    credentialsSource, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource,
                    chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);

                Log.Trace("End method StornoPastOrder");
            }
        }

        void IOperationServiceInternal.StornoPastOrderItems(
            IReadOnlyList<PastOrderItem> items,
            IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType,
            IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType removalType,
            IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection,
            IxteMexApiV9::IxteMex.Api.Data.Organization.IOrderType orderType,
            IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials,
            IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
            IxteMexApiV9::IxteMex.Api.Data.Device.Tasks.TaxationSystem? taxationSystem,
            IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            BrarovoMetrics.RecordWithTags("StornoPastOrderItems", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method {0} with argument(s) items within {1} items paymentType={2} removalType={3} restaurantSection={4} orderType={5} chequeAdditionalInfo={6} taxationSystem={7} organizationDetailsInfo={8} ",
                                   "StornoPastOrderItems", items.Count(), paymentType, removalType, restaurantSection, orderType, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo));

            if (credentials == null)
                throw new ArgumentNullException("credentials");

            // items must be non-null, but an empty list is not rejected here and is forwarded to
            // the overload.
            if (items == null)
                throw new ArgumentNullException("items");

            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            if (removalType == null)
                throw new ArgumentNullException("removalType");

            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");

            // This follows the same order as StornoPastOrder: null checks first, then the
            // PaymentExecuting license flag, then conversion to host types.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");

            IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            IRemovalType removalTypeSource = GetRemovalTypeSource(removalType);
            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            IOrderType orderTypeSource = orderType.IfNotNull(x => GetOrderTypeSource(orderType));

            using (PreventDisposing())
            {
                var credentialsSource = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);

                // The items list is forwarded unconverted, alongside the same host objects and
                // pass-through values as in StornoPastOrder.
                StornoPastOrderItems(
                    credentialsSource, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource,
                    chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);

                Log.Trace("End method StornoPastOrderItems");
            }
        }

        IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            BrarovoMetrics.RecordWithTags("GetRemovalTypesToStornoPastOrderItems", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace("Start method GetRemovalTypesToStornoPastOrderItems");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);

                // One Projector serves every element; ToList materializes the projected removal
                // types before the count is logged, so the trace records how many were returned
                // rather than their contents.
                var projector = new Projector();
                var res = GetRemovalTypesToStornoPastOrderItems().Select(projector.CreateFrom).ToList();

                Log.Trace("End method GetRemovalTypesToStornoPastOrderItems with " + res.Count + " items");
                return res;
            }
        }

        IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            BrarovoMetrics.RecordWithTags("GetPaymentTypesToStornoPastOrderItems", new Dictionary<string, object> { {"ApiVersion", "V9"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version } });
            Log.Trace("Start method GetPaymentTypesToStornoPastOrderItems");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);

                var projector = new Projector();
                // Payment types are projected, materialized and counted the same way as the
                // removal types above.
                var res = GetPaymentTypesToStornoPastOrderItems().Select(projector.CreateFrom).ToList();

                Log.Trace("End method GetPaymentTypesToStornoPastOrderItems with " + res.Count + " items");
                return res;
            }
        }
    }
}
