/*
 * Exposes server operations to plugins through explicit IOperationServiceInternal members, most of
 * which follow the same pipeline. Each checks its required arguments for null, then for
 * payment-related calls requires the PaymentExecuting license flag, and for many calls requires
 * that the service was created for the default extension point rather than for an event handler.
 * Plugin-side API objects are then mapped to their server-side sources with the Get…Source
 * helpers. The work runs inside a PreventDisposing scope, where credentials become a user, the
 * call is logged and control passes to a same-named inner method or to PrinterService. Server
 * results go back through Projector so the plugin receives its own API types.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V8.Data;
using OrganizationDetailsInfo = IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using TaxationSystem = IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Reverses a payment on an order for the user behind the credentials; the fallback flag
        /// and cheque info are passed on unchanged to the inner overload.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // Null checks run before the license and extension-point checks, so a missing argument
            // raises ArgumentNullException even for an unlicensed plugin or a handler-bound
            // service.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            // AllowedOperations is a flag set: the AND result is zero exactly when the
            // PaymentExecuting bit is absent, whatever other bits the plugin holds.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed."); 
            // This is an equality test, not a bit test: only a service whose extension point is
            // exactly Default gets past it.
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “UnprocessPayment” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // The order is mapped to its server-side source before the scope opens, so if the
            // lookup throws, no scope is entered and nothing is logged.
            var orderSource = GetOrderSource(order);
            
            // The using block ends the PreventDisposing scope on every exit path, including an
            // exception from the delegated call.
            using (PreventDisposing())
            {
                // Credentials are turned into a user inside the scope; the inner overload receives
                // that user, never the raw credentials.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // Calls the private overload of the same name, which does the actual work.
                UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
            }
        }

        /// <summary>
        /// Adds a donation payment to an order and returns it projected to the plugin API; unlike
        /// most payment calls it is also allowed from payment-processing handlers.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            // The guest and additional data are optional and pass through unchecked; isProcessed
            // and donationSum are not validated here either.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (donationType == null) throw new ArgumentNullException("donationType");
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            // The same PaymentExecuting license gate as the other payment operations.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed."); 
            // Example: a Default service passes through the first clause; a service whose flags
            // include the ProcessPayment bit passes through the second; any other value is
            // rejected, with its value formatted into the message.
            if (extensionPoint != ExtensionPoints.Default && (extensionPoint & ExtensionPoints.ProcessPayment) == 0)
                throw new InvalidOperationException(String.Format("Method “AddDonation” cannot be called using operation service of {0} event handler.",
                    extensionPoint));

            // All three lookups run before the scope opens, so a failing lookup leaves no partial
            // work behind.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The inner overload returns the server-side payment item entity, which is not yet
                // a plugin-facing object.
                var paymentItemEntity = AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest);
                // Projector builds the plugin-facing IPaymentItem from the entity and the order
                // source; the order source is cast to IBaseOrder for this, and a source that does
                // not implement it makes the cast throw InvalidCastException.
                return new Projector().CreateFrom(paymentItemEntity, (Brarovo.CashServer.Services.Data.Orders.IBaseOrder)orderSource);
            }
        }

        /// <summary>
        /// Removes a donation payment from an order; only the default operation service may do
        /// this.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed."); 
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “DeleteDonation” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // Only the order is mapped to a source; the payment item is passed on in its
            // plugin-side form.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(user, orderSource, paymentItem);
            }
        }

        /// <summary>
        /// Deletes an order through the inner overload of the same name; there is no license check
        /// here, only the extension-point restriction.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (order == null) throw new ArgumentNullException("order");

            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // The order is resolved before the scope opens, as in the payment methods.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(user, orderSource);
            }
        }

        /// <summary>
        /// Cancels a delivery order with a given cancel cause through the inner overload of the
        /// same name; like order deletion it needs no license flag.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (delivery == null) throw new ArgumentNullException("delivery");
            if (cancelCause == null) throw new ArgumentNullException("cancelCause");

            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // Both the delivery and its cancel cause are mapped to server sources before the scope
            // opens.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(user, deliverySource, cancelCauseSource);
            }
        }

        /// <summary>
        /// Opens a cafe session for the user resolved from the credentials; this needs the payment
        /// license and the default service.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed."); 
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “OpenCafeSession” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                // The user is the only input the inner call takes, so an invalid credential fails
                // in GetUser before any session change.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(user);
            }
        }

        /// <summary>
        /// Mirror of OpenCafeSession with the same gates, delegating to the inner close call.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed."); 
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “CloseCafeSession” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(user);
            }
        }

        /// <summary>
        /// Returns a cash sum for the given cafe session; no credentials are needed, so no user is
        /// resolved, but the payment license and the default service are still required.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (cafeSession == null) throw new ArgumentNullException("cafeSession");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed."); 
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // The session is mapped to its server source before the scope opens.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                return GetHostTerminalCafeSessionCashSum(cafeSessionSource);
            }
        }

        /// <summary>
        /// Looks up the bill printer for an optional restaurant section and projects it for the
        /// plugin; there is no license check and no logging.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // A null section is not rejected: the lookup is skipped and PrinterService receives
            // null, with checkIsConfigured passed along unchanged.
            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            // Whatever PrinterService returns, including a possible absent printer, goes to
            // Projector.CreateFrom as is.
            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
        }

        /// <summary>
        /// Same pattern as TryGetBillPrinter, but asks PrinterService for the document printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
        }

        /// <summary>
        /// Same pattern as TryGetBillPrinter, but asks PrinterService for the sticker printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
        }

        /// <summary>
        /// Takes no section, since the receipt cheque printer lookup only receives the
        /// checkIsConfigured flag.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
        }

        /// <summary>
        /// Возвращает принтер отчетов
        /// </summary>
        /// <returns>Принтер отчетов</returns>
        /// <exception cref="System.InvalidOperationException">Операция недопустима при вызове из обработчика данного события.</exception>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “GetReportPrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            // Unlike the Try… lookups, it takes neither a section nor a checkIsConfigured flag.
            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
        }

        /// <summary>
        /// Same pattern as TryGetBillPrinter, but asks PrinterService for the dish printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(String.Format("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, "
                    + "use default operation service.", extensionPoint));

            var sectionSource = section == null ? null : GetRestaurantSectionSource(section);

            using (PreventDisposing())
                return new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
        }

        /// <summary>
        /// Prints a document on a printer queue; unlike the lookups it has no extension-point or
        /// license check, so event-handler services may also print.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            if (printer == null) throw new ArgumentNullException("printer");
            if (document == null) throw new ArgumentNullException("document");

            // The plugin-side queue reference is mapped to its server source, which
            // PrinterService.Print needs along with the checkIsCompleted flag.
            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                return PrinterService.Print(printerSource, document, checkIsCompleted);
            }
        }

        /// <summary>
        /// This overload targets a printing device description rather than a queue reference; the
        /// device info is handed to PrintOnPrintingDevice without mapping it to a source.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            if (printer == null) throw new ArgumentNullException("printer");
            if (document == null) throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                return PrintOnPrintingDevice(printer, document);
            }
        }

        /// <summary>
        /// Opens the cash drawer attached to the given printer queue, with the same checks as Print
        /// but no return value.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            if (printer == null) throw new ArgumentNullException("printer");

            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(printerSource);
            }
        }

        /// <summary>
        /// Builds receipt markup from a cheque task, its extensions and a cash register; all three
        /// are required and are passed on unmapped, unlike GetReportMarkupById, which maps its cash
        /// register.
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
        /// Formats markup for a printing device; the device is optional and a null one is forwarded
        /// as null instead of being mapped.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            if (documentMarkup == null) throw new ArgumentNullException("documentMarkup");

            var printingDeviceSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                return PrinterService.FormatDocumentOnPrintingDevice(printingDeviceSource, documentMarkup);
            }
        }

        /// <summary>
        /// Gets report markup by identifier for an optional cash register; a non-null register is
        /// mapped to its server source, despite the local variable being named after a printing
        /// device.
        /// </summary>
        Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            if (reportId == null) throw new ArgumentNullException("reportId");

            var printingDeviceSource = cashRegister == null ? null : GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                return GetReportMarkupById(reportId, printingDeviceSource);
            }
        }

        /// <summary>
        /// A Guid cannot be null, so only the document is checked; Guid.Empty is not rejected here
        /// and goes to the inner call as is.
        /// </summary>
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
        /// Registers a plugin callback as a named external operation; the callback takes a tuple of
        /// bytes, a string, an int and a Guid and returns bytes.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<ValueTuple<byte[], string, int, Guid>, byte[]> callback)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (callback == null) throw new ArgumentNullException("callback");
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // The inner call returns a disposable that represents the registration on the
                // server side.
                var serverDisposable = RegisterExternalOperation(serviceName, operationName, callback);
                // The registration is also recorded among the plugin's resources, so its lifetime
                // is tied to the plugin as well as to the handle returned below.
                plugin.AddResource(serverDisposable);
                // The server disposable is wrapped in RemotableDisposable so the handle can be
                // returned across the remoting boundary and disposed by the plugin.
                var remoteDisposable = new RemotableDisposable(serverDisposable);
                return remoteDisposable;
            }
        }

        /// <summary>
        /// Выполняет операцию расширения плагина pluginModuleId c услугой serviceName и операцией operationName и запросом request.
        /// </summary>
        /// <param name="pluginModuleId">Идентификатор модуля запрашиваемого плагина.</param>
        /// <param name="serviceName">Имя услуги.</param>
        /// <param name="operationName">Имя операции.</param>
        /// <param name="request">Запрос.</param>
        /// <param name="terminal">Терминал для которого выполняется операция.</param>
        /// <returns>Результат выполнения.</returns>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (request == null) throw new ArgumentNullException("request");
            
            // The terminal is optional; when it is null, no lookup is done and a null terminal
            // source is passed to the inner call.
            var terminalSource = terminal == null ? null : GetTerminalSource(terminal);
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                return CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
            }
        }

        /// <summary>
        /// Returns the inner list of registered external operations unchanged, with no checks and
        /// no logging.
        /// </summary>
        IReadOnlyList<ValueTuple<int, string, string>> IOperationServiceInternal.GetExternalOperations()
        {
            using (PreventDisposing())
            {
                return GetExternalOperations();
            }
        }

        /// <summary>
        /// Reads the transport settings from the configuration service and projects them to the
        /// plugin-facing interface.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            using (PreventDisposing())
                return new Projector().CreateFrom(Services.Config.GetTransportSettings());
        }
        
        /// <summary>
        /// Runs a plugin action that receives an IOperationService; it is allowed from the default
        /// service or from handlers whose extension point has the OrderEditor bit.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            if (continuousOperation == null) throw new ArgumentNullException("continuousOperation");

            // Example: Default passes through the first clause; a value that includes OrderEditor
            // passes through the second; any other value throws with that value in the message.
            if (extensionPoint != ExtensionPoints.Default && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(String.Format("Method “ExecuteContinuousOperation” cannot be called using operation service of {0} event handler.",
                    extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                ExecuteContinuousOperation(continuousOperation);
            }
        }

        /// <summary>
        /// Finds the cafe session for a cash register; the register must be non-null and is mapped
        /// to its source, and the inner result is projected whatever it is.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
                return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
        }

        /// <summary>
        /// Returns the payment system key for a payment type; there is no license or
        /// extension-point check, only the null check and the source lookup.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
                return GetPaymentSystemKey(paymentTypeSource);
        }

        /// <summary>
        /// All three strings must be non-null, but empty strings are accepted; the order id is
        /// passed on without any check.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null) throw new ArgumentNullException("guestName");
            if (guestId == null) throw new ArgumentNullException("guestId");
            if (roomNumber == null) throw new ArgumentNullException("roomNumber");

            using (PreventDisposing())
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
        }

        /// <summary>
        /// The PastOrder returned by the inner call is passed back as is, with no projection.
        /// </summary>
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            using (PreventDisposing())
                return GetPastOrder(orderId);
        }

        /// <summary>
        /// Every filter is optional and is forwarded unchanged, together with isEndOfOrderNumber,
        /// to the close-time and number search.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(int? orderNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber)
        {
            using (PreventDisposing())
                return GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
        }

        /// <summary>
        /// The sum bounds are plain decimals and are not ordered or validated here; only the
        /// close-time bounds are optional.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(decimal minPaymentSum, decimal maxPaymentSum, DateTime? minCloseTime, DateTime? maxCloseTime)
        {
            using (PreventDisposing())
                return GetPastOrdersByPaymentSum(minPaymentSum, maxPaymentSum, minCloseTime, maxCloseTime);
        }

        /// <summary>
        /// Cancels (storno) a past order for the resolved user; it needs the payment license but
        /// has no extension-point restriction.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(PastOrder pastOrder, IPaymentType paymentType, IRemovalType removalType, IRestaurantSection restaurantSection, IOrderType orderType, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem? taxationSystem, OrganizationDetailsInfo organizationDetailsInfo)
        {
            // Five arguments are required; the order type, cheque info, taxation system and
            // organization details may be null.
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (pastOrder == null) throw new ArgumentNullException("pastOrder");
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            if (removalType == null) throw new ArgumentNullException("removalType");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // Only the order type is optional among the mapped objects; a null one skips the
            // lookup and is forwarded as null.
            var orderTypeSource = orderType == null ? null : GetOrderTypeSource(orderType);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                // The past order and the three optional fiscal arguments go to the inner call
                // unmapped; only the four looked-up objects are replaced by their sources.
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
            }
        }
    }
}
