/*
 * Explicit implementations of IOperationServiceInternal that plugins call for cash-session
 * closing, printing, external operations, configuration, storno of past orders, order services and
 * kitchen statuses. Each method follows the same order: reject null required arguments, then check
 * the license flag or extension point where it applies, then turn incoming API objects into
 * internal source objects through the Get…Source helpers. Only after that does it enter a
 * PreventDisposing scope, resolve credentials with GetUser, log the plugin name and delegate to a
 * same-named private method or PrinterService. Results that leave the service are rebuilt through
 * Projector.CreateFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Devices;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview3.Data;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V9Preview3
{
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Policeman Access

        /// <summary>
        /// Closes the cafe session on behalf of the user named by the credentials. It needs both
        /// the PaymentExecuting license bit and the default extension point.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");

            // License gate: the bitwise AND is zero when the plugin's AllowedOperations lacks
            // PaymentExecuting, so the call is refused before any work is done.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");

            // Only the default operation service may close a session. A service handed to any
            // other extension point fails here, before credentials are resolved.
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // Everything that touches the service's state runs inside this scope. The credential
            // lookup and the real work therefore happen while disposal is held off.
            using (PreventDisposing())
            {
                // Credentials are resolved to a user inside the scope. A failed lookup leaves the
                // session untouched because CloseCafeSession has not yet been called.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(user);
            }
        }

        /// <summary>
        /// Returns the cash sum of a cafe session, gated by the same license and extension-point
        /// rules as CloseCafeSession.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            if (cafeSession == null) throw new ArgumentNullException("cafeSession");

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");

            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // The session is converted to its internal source before PreventDisposing is entered,
            // so a conversion failure throws without opening the scope.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                return GetHostTerminalCafeSessionCashSum(cafeSessionSource);
            }
        }

        #endregion

        #region Printer Access

        /// <summary>
        /// Looks up the bill printer queue for an optional section. The raw result goes through
        /// Projector before it is returned to the plugin.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // A null section is allowed and passed on as null rather than rejected. Any non-null
            // section must convert through GetRestaurantSectionSource.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // A new Projector is created per call. checkIsConfigured is forwarded unchanged to
                // PrinterService, which decides what it filters.
                return new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, but asks PrinterService for the document printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            // A null section stays null, and a non-null one is converted before the scope opens.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                return new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, but asks PrinterService for the sticker printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                return new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Takes no section, unlike the other Try…Printer methods. Only checkIsConfigured reaches
        /// PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter( checkIsConfigured));
            }
        }

        /// <summary>
        /// Takes no arguments and no checkIsConfigured flag. It still requires the default
        /// extension point before it asks PrinterService for the report printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, but asks PrinterService for the dish printer.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if (extensionPoint != ExtensionPoints.Default)
                throw new InvalidOperationException(string.Format("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                return new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
            }
        }

        /// <summary>
        /// Prints a document on a queue obtained earlier from one of the printer getters. There is
        /// no extension-point or license check here, so any operation service may print.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            if (printer == null) throw new ArgumentNullException("printer");
            if (document == null) throw new ArgumentNullException("document");

            // The plugin-facing printer reference must convert back to its internal source. Both
            // null checks have already passed by this point.
            var printerSource = GetPrinterQueueRefSource(printer);

            // The result is captured inside the scope and returned after the scope is disposed.
            // PrintOnPrintingDevice in the other overload returns from inside the scope instead.
            bool result;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                result = PrinterService.Print(printerSource, document, checkIsCompleted);
            }
            return result;
        }

        /// <summary>
        /// This overload takes device info rather than a queue reference. The printer goes to
        /// PrintOnPrintingDevice as is, with no Get…Source conversion.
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
        /// Opens the cash drawer attached to the given printer queue. As with Print, only the null
        /// check and the source conversion run before the scope.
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
        /// Builds receipt markup from a cheque task, its extensions and a cash register. All three
        /// are required, and all three go to the private GetReceiptMarkup without conversion.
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
        /// The device info is optional: null becomes a null device and is passed on that way. The
        /// markup document itself must be non-null.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            if (documentMarkup == null) throw new ArgumentNullException("documentMarkup");

            var printingDevice = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                return PrinterService.FormatDocumentOnPrintingDevice(printingDevice, documentMarkup);
            }
        }

        /// <summary>
        /// reportId is required, while the cash register is optional. A null register reaches
        /// GetReportMarkupById as a null source.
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

        /// <summary>
        /// cashRegisterId is a Guid value type, so there is no null check for it. Only the document
        /// is validated before delegating.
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

        #endregion

        #region External Operations

        /// <summary>
        /// Registers a callback for the service and operation name pair. The callback gets a tuple
        /// of request bytes, terminal name, plugin module id and a change Guid, and returns
        /// response bytes.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<(byte[] request, string terminalName, int terminalPluginModuleId, Guid changeSeq), byte[]> callback)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (callback == null) throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);

                // The registration object is used twice below. The plugin tracks it as a resource,
                // and the caller receives it wrapped.
                var registration = RegisterExternalOperation(serviceName, operationName, callback);

                // Adding the registration to the plugin's resources ties it to the plugin as well
                // as to the handle returned below.
                plugin.AddResource(registration);

                // The registration is wrapped in RemotableDisposable so the returned handle can
                // cross the remoting boundary like the other marshalled objects here.
                return new RemotableDisposable(registration);
            }
        }

        /// <summary>
        /// Calls an operation registered through RegisterExternalOperation, identified by plugin
        /// module id, service name and operation name. The request bytes are required, while the
        /// terminal is optional.
        /// </summary>
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            if (serviceName == null) throw new ArgumentNullException("serviceName");
            if (operationName == null) throw new ArgumentNullException("operationName");
            if (request == null) throw new ArgumentNullException("request");

            // A null terminal is passed on as a null source. Any other terminal must convert
            // before the scope opens.
            var terminalSource = terminal != null ? GetTerminalSource(terminal) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                return CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalSource);
            }
        }

        /// <summary>
        /// Lists the registered external operations as tuples of module id, service name and
        /// operation name. Both the list and the tuples come straight from the private method,
        /// without projection.
        /// </summary>
        IReadOnlyList<(int pluginModuleId, string serviceName, string operationName)> IOperationServiceInternal.GetExternalOperations()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalOperations operation", plugin.Name);
                return GetExternalOperations();
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Reads transport settings from Services.Config and projects them. Unlike most methods
        /// here, it writes no debug log line and has no extension-point check.
        /// </summary>
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(Services.Config.GetTransportSettings());
            }
        }

        /// <summary>
        /// Runs a continuous operation callback that receives an IOperationService. It is allowed
        /// from the default service or from any extension point that carries the OrderEditor flag.
        /// </summary>
        void IOperationServiceInternal.ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation)
        {
            if (continuousOperation == null) throw new ArgumentNullException("continuousOperation");

            // The test passes when extensionPoint equals Default, or when the OrderEditor bit is
            // set even alongside other flags. Any other value throws, and the message names that
            // value.
            if (extensionPoint != ExtensionPoints.Default && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format("Method “ExecuteContinuousOperation” cannot be called using operation service of {0} event handler.", extensionPoint));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                ExecuteContinuousOperation(continuousOperation);
            }
        }

        /// <summary>
        /// Finds the cafe session for a cash register. The lookup runs on the converted register
        /// source, and its result is projected before it is returned.
        /// </summary>
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null) throw new ArgumentNullException("cashRegister");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCafeSessionByCashRegister operation", plugin.Name);
                return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterSource));
            }
        }

        /// <summary>
        /// Returns the payment system key of a payment type after converting the type to its
        /// internal source.
        /// </summary>
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            if (paymentType == null) throw new ArgumentNullException("paymentType");
            
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentSystemKey operation", plugin.Name);
                return GetPaymentSystemKey(paymentTypeSource);
            }
        }

        /// <summary>
        /// All three strings are required, and orderId is a Guid value type that cannot be null.
        /// There is no license or extension-point check before the private method is called.
        /// </summary>
        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            if (guestName == null) throw new ArgumentNullException("guestName");
            if (guestId == null) throw new ArgumentNullException("guestId");
            if (roomNumber == null) throw new ArgumentNullException("roomNumber");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SendHrsCardTransactionToServer operation", plugin.Name);
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }

        #endregion Configuration

        #region StornoPastOrders

        /// <summary>
        /// The annotation marks the result as possibly null, so callers must handle a missing past
        /// order.
        /// </summary>
        [CanBeNull]
        PastOrder IOperationServiceInternal.GetPastOrder(Guid orderId)
        {
            // This method and the two past-order searches below write no debug log line, unlike
            // the other entry points.
            using (PreventDisposing())
            {
                return GetPastOrder(orderId);
            }
        }

        /// <summary>
        /// Every filter except isEndOfOrderNumber is nullable. All of them go unchanged to
        /// GetPastOrderByCloseTimeIntervalAndNumber, which decides how the nulls are treated.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrders(
            int? orderNumber,
            DateTime? minCloseTime,
            DateTime? maxCloseTime,
            bool isEndOfOrderNumber
        )
        {
            using (PreventDisposing())
            {
                return GetPastOrderByCloseTimeIntervalAndNumber(orderNumber, minCloseTime, maxCloseTime, isEndOfOrderNumber);
            }
        }

        /// <summary>
        /// The payment-sum bounds are required decimals and the close-time bounds are optional. All
        /// four are forwarded in the same order to GetPastOrdersByPaymentSum.
        /// </summary>
        IReadOnlyCollection<PastOrder> IOperationServiceInternal.GetPastOrdersBySum(
            decimal minPaymentSum,
            decimal maxPaymentSum,
            DateTime? minCloseTime,
            DateTime? maxCloseTime)
        {
            using (PreventDisposing())
            {
                return GetPastOrdersByPaymentSum(
                    minPaymentSum,
                    maxPaymentSum,
                    minCloseTime,
                    maxCloseTime);
            }
        }

        /// <summary>
        /// Reverses a whole past order using the user named by the credentials. It needs the
        /// PaymentExecuting license bit, but no extension-point check is made.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrder(
            PastOrder pastOrder,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? taxationSystem,
            OrganizationDetailsInfo organizationDetailsInfo
        )
        {
            // Credentials are checked first, then the order, payment type, removal type and
            // section. The first missing one named in that order is the one reported.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (pastOrder == null)
                throw new ArgumentNullException(nameof(pastOrder));
            
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            
            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));
           
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));
            
            // The license gate comes after the null checks, so a call with null arguments fails
            // with ArgumentNullException even when it is unlicensed.
            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “StornoPastOrder” isn't licensed.");

            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            // orderType is optional and stays null when absent. chequeAdditionalInfo,
            // taxationSystem and organizationDetailsInfo are never checked and may reach
            // StornoPastOrder as null.
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;
            
            using (PreventDisposing())
            {
                // The user is resolved inside the scope, after every conversion has succeeded.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrder operation", plugin.Name);
                StornoPastOrder(user, pastOrder, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
            }
        }

        /// <summary>
        /// Item-level counterpart of StornoPastOrder, with the same checks and conversions. The
        /// list itself must be non-null, but its items are not inspected here.
        /// </summary>
        void IOperationServiceInternal.StornoPastOrderItems(
            IReadOnlyList<PastOrderItem> items,
            IPaymentType paymentType,
            IRemovalType removalType,
            IRestaurantSection restaurantSection,
            IOrderType orderType,
            ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo,
            TaxationSystem? taxationSystem,
            OrganizationDetailsInfo organizationDetailsInfo
        )
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (items == null)
                throw new ArgumentNullException(nameof(items));
            
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            if ((plugin.AllowedOperations & LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “StornoPastOrderItems” isn't licensed.");

            // The conversions run in the same order as in StornoPastOrder, and each must succeed
            // before the scope opens.
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            var removalTypeSource = GetRemovalTypeSource(removalType);
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var orderTypeSource = orderType != null ? GetOrderTypeSource(orderType) : null;

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StornoPastOrderItems operation", plugin.Name);
                StornoPastOrderItems(user, items, paymentTypeSource, removalTypeSource, restaurantSectionSource, orderTypeSource, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo);
            }
        }

        /// <summary>
        /// Returns the removal types usable for item storno, each one projected for the plugin.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetRemovalTypesToStornoPastOrderItems()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRemovalTypesToStornoPastOrderItems operation", plugin.Name);
                // One Projector serves the whole list. ToList forces the lazy Select to run inside
                // the scope, so every projection happens while disposal is still prevented.
                var projector = new Projector();
                return GetRemovalTypesToStornoPastOrderItems().Select(x => projector.CreateFrom(x)).ToList();
            }
        }

        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToStornoPastOrderItems()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToStornoPastOrderItems operation", plugin.Name);
                // As with removal types, ToList makes the projections run before the scope closes.
                var projector = new Projector();
                return GetPaymentTypesToStornoPastOrderItems().Select(x => projector.CreateFrom(x)).ToList();
            }
        }
        
        /// <summary>
        /// Taxation systems are returned without projection, directly from the private method.
        /// </summary>
        IReadOnlyList<TaxationSystem> IOperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetTaxationSystemsToStornoPastOrderItems operation", plugin.Name);
                return GetTaxationSystemsToStornoPastOrderItems();
            }
        }

        #endregion StornoPastOrders
        
        #region services

        /// <summary>
        /// Starts a service item on an order for the user named by the credentials. It is allowed
        /// from the default service or from any OrderEditor extension point.
        /// </summary>
        void IOperationServiceInternal.StartService(
            IOrder order,
            IOrderServiceItem service,
            ICredentials credentials
        )
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            // This is the same Default-or-OrderEditor rule used by ExecuteContinuousOperation.
            if (extensionPoint != ExtensionPoints.Default && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format("Method “StartService” cannot be called using operation service of {0} event handler.", extensionPoint));

            // Only the order is converted to its source. The service item is passed to
            // StartService as the plugin supplied it.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StartService operation", plugin.Name);
                StartService(user, orderSource, service);
            }
        }

        /// <summary>
        /// Mirror of StartService with the same checks, calling StopService instead.
        /// </summary>
        void IOperationServiceInternal.StopService(
            IOrder order,
            IOrderServiceItem service,
            ICredentials credentials
        )
        {
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            
            if (extensionPoint != ExtensionPoints.Default && (extensionPoint & ExtensionPoints.OrderEditor) == 0)
                throw new InvalidOperationException(string.Format("Method “StopService” cannot be called using operation service of {0} event handler.", extensionPoint));
            
            // The order is converted before the scope, and the service item goes through
            // unchanged, as in StartService.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling StopService operation", plugin.Name);
                StopService(user, orderSource, service);
            }
        }
        #endregion

        /// <summary>
        /// Returns the organization fingerprint bytes with no argument, license or extension-point
        /// checks.
        /// </summary>
        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                return GetOrganizationFingerprint();
            }
        }

        /// <summary>
        /// Sets the processing status of a kitchen order. newStatus is nullable and is forwarded as
        /// is, including null.
        /// </summary>
        void IOperationServiceInternal.SetKitchenOrderProcessingStatus(IKitchenOrder order, KitchenOrderProcessingStatus? newStatus)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The kitchen order must convert to its internal source before the scope opens.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling SetKitchenOrderProcessingStatus operation", plugin.Name);
                SetKitchenOrderProcessingStatus(orderSource, newStatus);
            }
        }
    }
}
