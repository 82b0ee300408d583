extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.Print;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V7.Data;
using BaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using BaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using DeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using SectionType = Brarovo.CashServer.Services.Data.IRestaurantSection;
using PaymentType = Brarovo.CashServer.Services.Data.IPaymentType;
using DonationType = Brarovo.CashServer.Services.Data.IDonationType;
using DeliveryCancelCause = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using CashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using Terminal = Brarovo.CashServer.Services.Data.ITerminal;
using User = Brarovo.CashServer.Services.Data.IUser;
using Role = Brarovo.CashServer.Services.Data.IRole;
using KitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;

using RestaurantSection = IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards a prepayment for the order on behalf of the user behind the credentials; needs
        /// the PaymentExecuting licence and the default operation service.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            // PaymentExecuting is a flag in AllowedOperations, so the licence check masks that one
            // bit and compares with None; any other licensed bits on the plugin do not matter
            // here.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
                throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");

            // Only the default operation service has ExtensionPoints.None; a service handed to any
            // event handler carries a non-None extension point and is refused here.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");

            // The order is resolved before PreventDisposing is entered, so an argument that cannot
            // be mapped to its source object fails without ever holding the disposal guard.
            var orderSource = GetOrderSource(order);

            // PreventDisposing keeps this service from being disposed while the forwarded call
            // runs; every call that touches the underlying services stays inside this block.
            using (PreventDisposing())
            {
                // Credentials are resolved inside the guarded block, and GetUser comes before the
                // log line, so a call with credentials that do not resolve to a user stops before
                // anything is logged or changed.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);

                // The two info arguments are passed on as given; they are not null-checked here.
                ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
            }
        }

        /// <summary>
        /// Adds a donation payment item to the order and returns it projected against the same
        /// order source.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (donationType == null) throw new ArgumentNullException("donationType");
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            
            // This method is stricter than most: besides the default service it also allows a
            // handler whose extension point includes ProcessPayment, so donations can be added
            // while a payment is being processed. Any other handler gets its extension point named
            // in the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == ExtensionPoints.None)
               throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");

            // All three sources are resolved before the guard, so a foreign order, donation type
            // or payment type fails before the user lookup.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);

                // The projection gets orderSource as well as the new item so the returned payment
                // item is tied to the order it was added to.
                return new Projector().CreateFrom(AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum), orderSource);
            }
        }

        /// <summary>
        /// Removes a donation payment item from the order; unlike AddDonation it is refused from
        /// every event handler, including ProcessPayment.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(ICredentials credentials, IOrder order, IPaymentItem paymentItem)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);

                // paymentItem is passed on as the plugin-side object and is not resolved to a
                // source here.
                DeleteDonation(user, orderSource, paymentItem);
            }
        }

        /// <summary>
        /// Deletes the order and hides its items from OLAP; this method has no licence check, only
        /// the context check.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(ICredentials credentials, IOrder order)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);

                DeleteOrderAndHideItemsFromOlap(user, orderSource);
            }
        }
        /// <summary>
        /// Cancels a new delivery with the given cause and hides its items from OLAP; like order
        /// deletion, it has no licence check.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (cancelCause == null) throw new ArgumentNullException("cancelCause");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");

            // Both the delivery and the cancel cause must resolve to their sources before the user
            // is looked up.
            var deliveryOrderSource = GetDeliveryOrderSource(delivery);
            var deliveryCancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);

                CancelNewDeliveryAndHideItemsFromOlap(user, deliveryOrderSource, deliveryCancelCauseSource);
            }
        }

        /// <summary>
        /// Opening and closing a cafe session fall under the PaymentExecuting licence.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);

                OpenCafeSession(user);
            }
        }

        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == LicensableOperations.None)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);

                CloseCafeSession(user);
            }
        }

        /// <summary>
        /// Printer lookups take no credentials and have no licence check; a null section is allowed
        /// and is passed on as null rather than rejected.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.CafeSessionsPrintersAndReceipts.cs
        IPrinterRef IOperationServiceInternal.TryGetBillPrinter(RestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // Only a non-null section is resolved; null goes straight to PrinterService, which
            // decides what a section-less lookup returns.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                return new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.CafeSessionsPrintersAndReceipts.cs
        IPrinterRef IOperationServiceInternal.TryGetDocumentPrinter(RestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                return new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.CafeSessionsPrintersAndReceipts.cs
        IPrinterRef IOperationServiceInternal.TryGetStickerPrinter(RestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                return new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
            }
        }
#endif

        /// <summary>
        /// The receipt cheque printer lookup takes no section at all.
        /// </summary>
        IPrinterRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
            }
        }

        /// <summary>
        /// Unlike the TryGet methods, this one takes no checkIsConfigured flag.
        /// </summary>
        IPrinterRef IOperationServiceInternal.GetReportPrinter()
        {
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
            }
        }

        /// <summary>
        /// Printing is allowed from any context, including event handlers, since there is no
        /// extension point check here.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterRef printer, Document document, bool checkIsCompleted)
        {
            if (printer == null) throw new ArgumentNullException("printer");
            if (document == null) throw new ArgumentNullException("document");

            // The printer reference must resolve to its source before printing; the document is
            // passed on unchanged.
            var printerSource = GetPrinterRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);

                return PrinterService.Print(printerSource, document, checkIsCompleted);
            }
        }

        /// <summary>
        /// Builds receipt markup for a cheque task; the cash register info is passed on as given
        /// rather than resolved to a source.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");
            if (chequeExtensions == null) throw new ArgumentNullException("chequeExtensions");
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);

                return GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
            }
        }

        /// <summary>
        /// The device id is not checked here; only the markup must be non-null.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(Guid printingDeviceId, Document documentMarkup)
        {
            if (documentMarkup == null) throw new ArgumentNullException("documentMarkup");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);

                return PrinterService.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
            }
        }

        /// <summary>
        /// A null cash register is allowed and passed on as null; only a non-null one is resolved.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            if (reportId == null) throw new ArgumentNullException("reportId");

            var cashRegisterSource = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);

                return GetReportMarkupById(reportId, cashRegisterSource);
            }
        }

        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, Document document)
        {
            if (document == null) throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);

                PrintReceiptCheque(cashRegisterId, document);
            }
        }

        /// <summary>
        /// Registers a plugin-provided handler for an external operation and returns a handle that
        /// can be used to unregister it.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<(byte[], string, int, Guid), byte[]> callback)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);

                // The remotable callback is wrapped through its Invoke method, so the call crosses
                // back into the plugin's domain each time the operation is invoked.
                var result = RegisterExternalOperation(serviceName, operationName, callback.Invoke);

                // Recording the registration as a plugin resource ties its lifetime to the plugin,
                // so it is released with the plugin even if the returned handle is never disposed.
                plugin.AddResource(result);

                // The plugin receives a remotable wrapper around the same registration, so it can
                // dispose the registration across the remoting boundary.
                return new RemotableDisposable(result);
            }
        }

        /// <summary>
        /// Calls an external operation registered by the plugin module with the given id; a null
        /// terminal is allowed and passed on as null.
        /// </summary>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (request == null) throw new ArgumentNullException("request");

            var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);

                return CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
            }
        }

        /// <summary>
        /// Lists the registered external operations as plugin id, service name and method triples.
        /// </summary>
        IReadOnlyList<(int PluginId, string ServiceName, string Method)> IOperationServiceInternal.GetExternalOperations()
        {
            using (PreventDisposing())
            {
                return GetExternalOperations();
            }
        }

        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
            }
        }

        /// <summary>
        /// Runs a continuous operation with an operation service passed to the callback; allowed
        /// from the default service or from a handler whose extension point includes OrderEditor.
        /// </summary>
        /// <summary>
        /// As V10's (and V6's): the callback runs on a continuous service of this plugin, extension
        /// point and locked-objects token, whose locks outlive each single call until it is disposed.
        /// </summary>
        private void ExecuteContinuousOperation(Action<IOperationService> continuousOperation)
        {
            // This instance is already inside a continuous operation: nesting would mix two lock lifetimes.
            if (continuousLocks != null)
                throw new InvalidOperationException(
                    "Cannot execute nested continuous operation inside current continuous operation. Use PluginContext.Operations to execute unrelated continuous operations.");

            try
            {
                using (var serviceContext = new OperationService(plugin, extensionPoint, lockedObjectsToken, true))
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

        void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            if (continuousOperation == null) throw new ArgumentNullException(nameof(continuousOperation));

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);

                // The remotable action is passed through its Invoke method, so the callback runs
                // in the plugin's domain.
                ExecuteContinuousOperation(continuousOperation.Invoke);
            }
        }
        /// <summary>
        /// Returns the cafe session of the given cash register, projected for the plugin.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null) throw new System.ArgumentNullException("cashRegister");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                return new V7.Data.Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
            }
        }
        /// <summary>
        /// Returns the payment system key of the given payment type after resolving it to its
        /// source.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                return GetPaymentSystemKey(paymentTypeSource);
            }
        }
        /// <summary>
        /// All three guest strings must be non-null; the order id is not checked here.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null) throw new ArgumentNullException("guestName");
            if (guestId == null) throw new ArgumentNullException("guestId");
            if (roomNumber == null) throw new ArgumentNullException("roomNumber");

            using (PreventDisposing())
            {
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }
        /// <summary>
        /// Neither the id nor the number is validated here; the lookup itself decides what matches.
        /// </summary>
        IPastOrder IOperationServiceInternal.GetPastOrder(Guid orderId, int orderNumber)
        {
            using (PreventDisposing())
            {
                return GetPastOrder(orderId, orderNumber);
            }
        }

        /// <summary>
        /// Starting and stopping a service on an order use the same OrderEditor rule as
        /// ExecuteContinuousOperation; neither call is logged.
        /// </summary>
        void IOperationServiceInternal.StartService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
               throw new InvalidOperationException($"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                // service is passed on as the plugin-side item and is not resolved to a source.
                StartService(user, orderSource, service);
            }
        }
        
        void IOperationServiceInternal.StopService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (service == null) throw new ArgumentNullException("service");

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                StopService(user, orderSource, service);
            }
        }
        
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);

                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// Both item lists must be non-null but may be empty; the returned flag comes from the
        /// forwarded status change.
        /// </summary>
        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (cookingItems == null) throw new ArgumentNullException("cookingItems");
            if (separateModifiers == null) throw new ArgumentNullException("separateModifiers");

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);

                return ChangeKitchenOrderItemsProcessingStatus(orderSource, cookingItems, separateModifiers, newStatus);
            }
        }
        
        /// <summary>
        /// A section is required here, unlike the printer lookups where null is allowed.
        /// </summary>
        IReadOnlyList<KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(RestaurantSection restaurantSection)
        {
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);

                return GetAvailableKitchenStatuses(restaurantSectionSource);
            }
        }

        /// <summary>
        /// Opens a personal session; role and user are optional and are passed on as null when not
        /// given, while the credentials user is always resolved.
        /// </summary>
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            var roleSource = role != null ? GetRoleSource(role) : null;
            var userSource = user != null ? GetUserSource(user) : null;
            
            using (PreventDisposing())
            {
                var credentialsUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);

                return OpenPersonalSession(credentialsUser, roleSource, userSource);
            }
        }

        /// <summary>
        /// Closes a personal session; a null user is passed on as null.
        /// </summary>
        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            
            var userSource = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                var credentialsUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                return ClosePersonalSession(credentialsUser, userSource);
            }
        }

        /// <summary>
        /// Returns the user's active roles, projected for the plugin.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            if (user == null) throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList builds the result while the guard is still held, so nothing is read from
                // the user's roles after the block has been left.
                return userSource.GetActiveRoles().Select(role => projector.CreateFrom(role)).ToList();
            }
        }
    }
}
