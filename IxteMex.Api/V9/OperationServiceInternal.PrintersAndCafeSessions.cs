/*
 * Exposes donation, order-deletion, delivery-cancellation, cafe-session, printer-lookup, printing,
 * cash-drawer and receipt-markup operations to plugins through explicit IOperationServiceInternal
 * implementations. Each method records a metric tagged with API version and plugin name and
 * version, traces its arguments, and validates required arguments. Depending on the method, it
 * also checks the plugin's licence flags and the extension point this service instance was created
 * for. API-facing arguments are then converted to internal source objects with the Get*Source
 * helpers. The real work runs inside a PreventDisposing scope: the operator is resolved from
 * credentials where needed, a same-named class member or PrinterService is called, and returned
 * entities are projected back to API types. The plugin and extensionPoint fields are the state
 * every method here reads.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal members
        /// <summary>
        /// Only order, donationType and paymentType are converted to source objects. additionalData
        /// and guest reach the class member unconverted and unchecked, so null is forwarded for
        /// them. The created item is projected with orderSource as the second argument, so the
        /// projection gets the order the item belongs to.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            #region Метрика
            // The metric is recorded before any argument, licence or context check, so calls that
            // then throw are still counted under this method's name.
            Telemetry.BrarovoMetrics.RecordWithTags("AddDonation",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion

            // The trace lists every argument except credentials.
            Log.Trace($"Start method AddDonation with argument(s) order={order} donationType={donationType} paymentType={paymentType} additionalData={additionalData} isProcessed={isProcessed} donationSum={donationSum} guest={guest} ");

            // Credentials are checked first, so a call with both credentials and order null
            // reports credentials as the null argument.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            // Donations share the PaymentExecuting licence flag with the cash-session and cash-sum
            // methods. Any bit combination lacking PaymentExecuting is rejected.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException(@"Method “AddDonation” isn't licensed.");

            // AddDonation is the only method here that accepts a non-default context. It may run
            // from the default service (None) or from a handler whose extension point includes
            // ProcessPayment. Every other event context is rejected.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == ExtensionPoints.None)
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");

            // Conversions run before the PreventDisposing scope and before the operator lookup, so
            // a failure converting any of the three arguments throws before a user is resolved.
            // The order of conversion fixes which failure is reported when several arguments are
            // bad: order, then donation type, then payment type.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            // The using statement disposes whatever PreventDisposing returns when the block exits,
            // including when GetUser, the operation or the projection throws.
            using (PreventDisposing())
            {
                // The operator is resolved inside the scope and passed as the first argument of
                // the internal operation. That parameter list, with an operator first, is what
                // distinguishes the class member from this interface method.
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // Explicit interface implementations cannot be called by simple name in C#, so
                // this call binds to a class member named AddDonation, not recursively to this
                // method.
                IPaymentItem res = new Projector().CreateFrom(AddDonation(operator_, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
                Log.Trace($"End method AddDonation with {res}");
                return res;
            }
        }

        /// <summary>
        /// Only order is converted to a source object. paymentItem is passed to the class member
        /// exactly as received, after a null check.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("DeleteDonation",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method DeleteDonation with argument(s) order={order} paymentItem={paymentItem} ");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));

            // Deleting a donation requires the same PaymentExecuting licence flag as adding one.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException(@"Method “DeleteDonation” isn't licensed.");

            // Unlike AddDonation, any non-None extension point is rejected here, including a
            // ProcessPayment handler, so donations can be removed only through the default
            // operation service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                // The class member returns nothing. The trace below is reached only if it
                // completes without throwing.
                DeleteDonation(operator_, orderSource, paymentItem);
                Log.Trace("End method DeleteDonation");
            }
        }

        /// <summary>
        /// No licence flag is checked here. The method requires non-null credentials and order and
        /// the default (None) context, then converts the order and runs the deletion as the
        /// resolved operator.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap with argument(s) order={order} ");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Any extension point other than None is rejected, whatever handler type created the
            // service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(operator_, orderSource);
                Log.Trace("End method DeleteOrderAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// The delivery and the cancel cause are both required and both converted to source objects
        /// before the operator is resolved. No licence flag is checked.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap with argument(s) delivery={delivery} cancelCause={cancelCause} ");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            if (cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");

            // Delivery is converted before the cancel cause, so if both conversions would fail,
            // the delivery error is the one seen.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(operator_, deliverySource, cancelCauseSource);
                Log.Trace("End method CancelNewDeliveryAndHideItemsFromOlap");
            }
        }

        /// <summary>
        /// Credentials are the only input. The operator resolved from them is the sole argument of
        /// the internal call, and the operation returns nothing to the plugin.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("OpenCafeSession",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace("Start method OpenCafeSession");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // The licence check follows the null check, so null credentials yield
            // ArgumentNullException even for a plugin lacking PaymentExecuting.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException(@"Method “OpenCafeSession” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(operator_);
                Log.Trace("End method OpenCafeSession");
            }
        }

        /// <summary>
        /// Follows the same sequence as OpenCafeSession: null check, PaymentExecuting licence,
        /// default context only, then the operator-based call.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("CloseCafeSession",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace("Start method CloseCafeSession");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException(@"Method “CloseCafeSession” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                var operator_ = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(operator_);
                Log.Trace("End method CloseCafeSession");
            }
        }

        /// <summary>
        /// No credentials are taken and no user is resolved. The cafe session is converted to its
        /// source object, and the internal sum is returned unchanged.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("GetHostTerminalCafeSessionCashSum",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method GetHostTerminalCafeSessionCashSum with argument(s) cafeSession={cafeSession} ");

            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException(@"Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");

            // Conversion happens outside the PreventDisposing scope, as in the other methods.
            var cafeSessionSource = GetCafeSessionSource(cafeSession);

            // Unlike the session open and close methods, the scope here wraps only the lookup;
            // there is no GetUser call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                decimal res = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                Log.Trace($"End method GetHostTerminalCafeSessionCashSum with {res}");
                return res;
            }
        }

        /// <summary>
        /// No licence flag or credentials are involved. section may be null, and checkIsConfigured
        /// is forwarded unchanged. The printer is looked up in PrinterService, and its result is
        /// projected to IPrinterQueueRef.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetBillPrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method TryGetBillPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // The conditional keeps GetRestaurantSectionSource from being called with null. A null
            // section reaches PrinterService as a null source rather than throwing here.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetBillPrinter operation", plugin.Name);
                // Lookup goes straight to PrinterService instead of through a class member, and
                // only the found printer is passed to the projector.
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetBillPrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, with the lookup delegated to
        /// PrinterService.TryGetDocumentPrinter.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method TryGetDocumentPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // A null section is forwarded as null.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDocumentPrinter operation", plugin.Name);
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetDocumentPrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, with the lookup delegated to
        /// PrinterService.TryGetStickerPrinter.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetStickerPrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method TryGetStickerPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // A null section is forwarded as null.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetStickerPrinter operation", plugin.Name);
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetStickerPrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// Takes no section, so no conversion step runs; only the extension-point check precedes
        /// the lookup.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method TryGetReceiptChequePrinter with argument(s) checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReceiptChequePrinter operation", plugin.Name);
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                Log.Trace($"End method TryGetReceiptChequePrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// Takes no arguments and forwards none; no checkIsConfigured flag is passed to
        /// PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("GetReportPrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace("Start method GetReportPrinter");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReportPrinter operation", plugin.Name);
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                Log.Trace($"End method GetReportPrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// Same shape as TryGetBillPrinter, with the lookup delegated to
        /// PrinterService.TryGetDishPrinter.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDishPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("TryGetDishPrinter",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method TryGetDishPrinter with argument(s) section={section} checkIsConfigured={checkIsConfigured} ");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “TryGetDishPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // A null section is forwarded as null.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetDishPrinter operation", plugin.Name);
                IPrinterQueueRef res = new Projector().CreateFrom(PrinterService.TryGetDishPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetDishPrinter with {res}");
                return res;
            }
        }

        /// <summary>
        /// There is no extension-point or licence check, so this overload also works from an event
        /// handler's operation service. The printer reference is converted to its source object,
        /// while document and checkIsCompleted go to PrinterService unchanged.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrinterQueueRef printer, Document document, bool checkIsCompleted)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("Print",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method Print with argument(s) printer={printer} document={document} checkIsCompleted={checkIsCompleted} ");

            if (printer == null)
                throw new ArgumentNullException(nameof(printer));

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // PrinterService's boolean result is returned as is.
                bool res = PrinterService.Print(printerSource, document, checkIsCompleted);
                Log.Trace($"End method Print with {res}");
                return res;
            }
        }

        /// <summary>
        /// This overload targets a printing device rather than a printer queue. The device info is
        /// not converted and goes with the document to the class member PrintOnPrintingDevice. Like
        /// the queue overload, it has no context or licence check.
        /// </summary>
        bool IOperationServiceInternal.Print(IPrintingDeviceInfo printer, Document document)
        {
            #region Метрика
            // The metric name is "Print" for both overloads, so the counts do not separate queue
            // printing from device printing.
            Telemetry.BrarovoMetrics.RecordWithTags("Print",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method Print with argument(s) printer={printer} document={document} ");

            if (printer == null)
                throw new ArgumentNullException(nameof(printer));

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                bool res = PrintOnPrintingDevice(printer, document);
                Log.Trace($"End method Print with {res}");
                return res;
            }
        }

        /// <summary>
        /// Requires a non-null printer reference, converts it, and asks PrinterService to open the
        /// drawer. No licence flag or extension point is checked.
        /// </summary>
        void IOperationServiceInternal.OpenCashDrawer(IPrinterQueueRef printer)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("OpenCashDrawer",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method OpenCashDrawer with argument(s) printer={printer} ");

            if (printer == null)
                throw new ArgumentNullException(nameof(printer));

            var printerSource = GetPrinterQueueRefSource(printer);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling OpenCashDrawer operation", plugin.Name);
                PrinterService.OpenCashDrawer(printerSource);
                Log.Trace("End method OpenCashDrawer");
            }
        }

        /// <summary>
        /// All three arguments are required and passed unconverted to the class member
        /// GetReceiptMarkup. No licence or context check applies, and the markup document it builds
        /// is returned unchanged.
        /// </summary>
        Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("GetReceiptMarkup",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method GetReceiptMarkup with argument(s) chequeTask={chequeTask} chequeExtensions={chequeExtensions} cashRegister={cashRegister} ");

            if (chequeTask == null)
                throw new ArgumentNullException(nameof(chequeTask));

            if (chequeExtensions == null)
                throw new ArgumentNullException(nameof(chequeExtensions));

            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                Document res = GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
                Log.Trace($"End method GetReceiptMarkup with {res}");
                return res;
            }
        }

        /// <summary>
        /// Only documentMarkup is required. A null printingDeviceInfo is allowed and forwarded as a
        /// null source, and the formatted document from PrinterService is returned to the caller.
        /// </summary>
        Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(IPrintingDeviceInfo printingDeviceInfo, Document documentMarkup)
        {
            #region Метрика
            Telemetry.BrarovoMetrics.RecordWithTags("FormatDocumentOnPrintingDevice",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            #endregion
            Log.Trace($"Start method FormatDocumentOnPrintingDevice with argument(s) printingDeviceInfo={printingDeviceInfo} documentMarkup={documentMarkup} ");

            if (documentMarkup == null)
                throw new ArgumentNullException(nameof(documentMarkup));

            // The null test comes before conversion, so GetPrintingDeviceInfoSource is called only
            // with a real device.
            var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                var res = PrinterService.FormatDocumentOnPrintingDevice(printingDeviceInfoSource, documentMarkup);
                Log.Trace($"End method FormatDocumentOnPrintingDevice with {res}");
                return res;
            }
        }
        #endregion
    }
}
