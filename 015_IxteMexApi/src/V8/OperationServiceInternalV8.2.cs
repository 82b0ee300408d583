/*
 * Exposes cash-server operations to a V8 plugin through explicit implementations of
 * IOperationServiceInternal, each following the same pipeline. A call first writes a start trace
 * tagged with a fresh Guid. It then rejects null arguments, a plugin lacking the IntegrationMain
 * flag where that is checked, and calls made through an event-handler operation service. API
 * objects are mapped to their server-side counterparts. Inside a PreventDisposing scope the method
 * records a usage metric, resolves the acting user from the credentials where needed, runs the
 * matching server-side overload and projects any result back to an API type. Every method reads
 * the instance's plugin and extensionPoint state, and a failure at any step skips the end trace.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

using IBasePayment = Brarovo.CashServer.Services.Data.Payments.IBasePayment;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using ICredentials = IxteMexApiV8::IxteMex.Api.Data.Security.ICredentials;
using IDeliveryCancelCause = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IPrepaidPayment = Brarovo.CashServer.Services.Data.Payments.IPrepaidPayment;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ProcessPrepaidResult = Brarovo.CashServer.Services.Data.Payments.ProcessPrepaidResult;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationService Members

        /// <summary>
        /// Reverses the processing of one payment item on an order. Null checks run after the start
        /// trace, the permission and extension-point checks come next, and only then is the order
        /// mapped. The flag isReturnUnfiscalWhenCannotReturnFiscal and chequeAdditionalInfo are
        /// passed through unchanged to the server-side overload.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials,
            IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // The Guid appears in both the start and end trace lines, so the two can be paired in
            // a log shared by concurrent calls. A call that throws leaves only the start line with
            // this id.
            var operationId = Guid.NewGuid();
            // Null-conditional access is required because tracing happens before the argument
            // checks. A null order logs an empty Id instead of throwing NullReferenceException
            // ahead of the intended ArgumentNullException.
            Log.Trace(
                $"Start method UnprocessPayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{isReturnUnfiscalWhenCannotReturnFiscal}\" ({operationId})");

            // Credentials are checked first, so a call with both credentials and order null
            // reports credentials as the offending parameter.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (paymentItem == null) throw new ArgumentNullException(nameof(paymentItem));
            // AllowedOperations is a flag set, and masking with IntegrationMain yields None only
            // when that bit is absent. For example, a plugin holding other flags but not
            // IntegrationMain is refused with LicenseRestrictionException before any server state
            // is touched.
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            // Any non-None extensionPoint means this service instance was handed to an event
            // handler. This operation is only permitted from the default instance, whose
            // extensionPoint is None.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            // Mapping happens outside the PreventDisposing scope, so if it throws, no metric is
            // recorded and no user is resolved.
            var orderSource = GetOrderSource(order);
            // The scope covers metric recording, user lookup, the server call and the end trace.
            // Its Dispose runs on leaving the block, including when the server call throws.
            using (PreventDisposing())
            {
                // Records one metric sample per call that passed validation, tagged with the API
                // version and the calling plugin's name and version. The same tag set is repeated
                // in every method here.
                BrarovoMetrics.RecordWithTags(nameof(UnprocessPayment), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                // The user is resolved inside the scope, after all argument checks, and is passed
                // as the first argument of the server-side overload.
                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // Delegates to the overload that takes the server-side order and user. The API
                // paymentItem is passed as received and is not mapped to a server object here.
                UnprocessPayment(userSource, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                Log.Trace($"End method UnprocessPayment from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Adds a donation payment to an order and returns it as an API payment item. Order,
        /// donation type and payment type must be non-null. additionalData and guest are not
        /// checked and go through as given, as do isProcessed and donationSum. Unlike the other
        /// members, this one can also be called from an OrderCalculated event handler.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType,
            IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method AddDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" donationType=\"{donationType?.Id}\" paymentType=\"{paymentType?.Id}\" additionalData=\"{additionalData}\" isProcessed=\"{isProcessed}\" donationSum=\"{donationSum}\" guest=\"{guest?.Id}\" ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (donationType == null) throw new ArgumentNullException(nameof(donationType));
            if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            // Passes when extensionPoint is None or its flags include OrderCalculated. For
            // example, the default service (None) and an OrderCalculated handler are accepted. A
            // handler whose extensionPoint lacks the OrderCalculated bit is rejected, and its
            // value is named in the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderCalculated) != ExtensionPoints.OrderCalculated)
                throw new InvalidOperationException(
                    $"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            // All three lookups run before the scope, in this order, and the first that throws
            // stops the call. The donation type and payment type are therefore mapped only after
            // the order has been.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(AddDonation), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The server-side result is projected back with orderSource as context, so the
                // returned item is built against the same order that was modified.
                IPaymentItem paymentItem =
                    new Projector().CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), orderSource);
                Log.Trace($"End method AddDonation from plugin “{plugin.Name}” with {paymentItem} ({operationId})");
                return paymentItem;
            }
        }

        /// <summary>
        /// Removes a donation payment item from an order, with the same validation order as
        /// UnprocessPayment. paymentItem is checked for null but handed to the server-side overload
        /// without mapping.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Log.Trace($"Start method DeleteDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (paymentItem == null) throw new ArgumentNullException(nameof(paymentItem));
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(DeleteDonation), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(userSource, orderSource, paymentItem);
                Log.Trace($"End method DeleteDonation from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Deletes an order and hides its items from OLAP. No IntegrationMain check is made here,
        /// so any plugin may call it from the default operation service once credentials and order
        /// are non-null.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(DeleteOrderAndHideItemsFromOlap), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
                Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Cancels a delivery with the given cause and hides its items from OLAP. Like
        /// DeleteOrderAndHideItemsFromOlap, it has no IntegrationMain check. All three arguments
        /// must be non-null, and the call must come from the default service.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (delivery == null) throw new ArgumentNullException(nameof(delivery));
            if (cancelCause == null) throw new ArgumentNullException(nameof(cancelCause));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            // Both the delivery and the cause are mapped to server-side entities before entering
            // the scope, delivery first.
            IDeliveryOrderEntity deliveryOrderSource = GetDeliveryOrderSource(delivery);
            IDeliveryCancelCause cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CancelNewDeliveryAndHideItemsFromOlap), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliveryOrderSource, cancelCauseSource);
                Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Opens a cafe session on behalf of the user resolved from the credentials; it takes no
        /// other input.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(OpenCafeSession), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(userSource);
                Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Closes a cafe session for the user from the credentials, with the same checks and order
        /// of steps as OpenCafeSession.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var operationId = Guid.NewGuid();
            Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({operationId})");

            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CloseCafeSession), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(userSource);
                Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Returns the cash sum of the given cafe session on the host terminal. It takes no
        /// credentials and resolves no user, so the server-side overload receives only the mapped
        /// session.
        /// </summary>
        decimal IOperationServiceInternal.GetHostTerminalCafeSessionCashSum(ICafeSession cafeSession)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with argument(s) cafeSession=\"{cafeSession?.Id}\" ({operationId})");

            // cafeSession is the only argument checked here, and it is checked before the
            // permission flag and the extension point.
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            if ((plugin.AllowedOperations & AllowedOperations.IntegrationMain) == AllowedOperations.None)
                throw new LicenseRestrictionException("Method “GetHostTerminalCafeSessionCashSum” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “GetHostTerminalCafeSessionCashSum” cannot be called using operation service of notification event handler, use default operation service.");
            var cafeSessionSource = GetCafeSessionSource(cafeSession);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetHostTerminalCafeSessionCashSum), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalCafeSessionCashSum operation", plugin.Name);
                // The decimal from the server-side overload is returned unchanged and is also
                // written to the end trace.
                decimal total = GetHostTerminalCafeSessionCashSum(cafeSessionSource);
                Log.Trace($"End method GetHostTerminalCafeSessionCashSum from plugin “{plugin.Name}” with {total} ({operationId})");
                return total;
            }
        }

        /// <summary>
        /// Looks up the bill printer for a section, or with no section when section is null. The
        /// result comes from PrinterService and is projected to an API printer reference. Neither
        /// this nor the other printer lookups below checks credentials or the IntegrationMain flag.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetBillPrinter(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method TryGetBillPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            // Null is a valid section: it skips mapping and is passed to PrinterService as null. A
            // non-null section is mapped to its server-side object.
            IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(TryGetBillPrinter), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                // checkIsConfigured is forwarded unchanged to PrinterService, and the Projector
                // converts whatever PrinterService returns into the API IPrinterQueueRef.
                IPrinterQueueRef printer = new Projector().CreateFrom(PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetBillPrinter from plugin “{plugin.Name}” with {printer} ({operationId})");
                return printer;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter, but asks PrinterService for the document printer. Null
        /// section handling and projection are identical.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetDocumentPrinter(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method TryGetDocumentPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(TryGetDocumentPrinter), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IPrinterQueueRef printer = new Projector().CreateFrom(PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetDocumentPrinter from plugin “{plugin.Name}” with {printer} ({operationId})");
                return printer;
            }
        }

        /// <summary>
        /// Same flow as TryGetBillPrinter, resolving the sticker printer for the section, or for no
        /// section when section is null.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetStickerPrinter(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section, bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            Log.Trace(
                $"Start method TryGetStickerPrinter from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            IRestaurantSection sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(TryGetStickerPrinter), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IPrinterQueueRef printer = new Projector().CreateFrom(PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured));
                Log.Trace($"End method TryGetStickerPrinter from plugin “{plugin.Name}” with {printer} ({operationId})");
                return printer;
            }
        }

        /// <summary>
        /// Resolves the receipt cheque printer. It takes no section, so only checkIsConfigured
        /// reaches PrinterService.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            var operationId = Guid.NewGuid();
            Log.Trace($"Start method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with argument(s) checkIsConfigured=\"{checkIsConfigured}\" ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(TryGetReceiptChequePrinter), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                IPrinterQueueRef printer = new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
                Log.Trace($"End method TryGetReceiptChequePrinter from plugin “{plugin.Name}” with {printer} ({operationId})");
                return printer;
            }
        }

        /// <summary>
        /// Returns the report printer. The only guard is the extension-point check, and
        /// PrinterService is queried without arguments.
        /// </summary>
        IPrinterQueueRef IOperationServiceInternal.GetReportPrinter()
        {
            var operationId = Guid.NewGuid();
            Log.Trace($"Start method GetReportPrinter from plugin “{plugin.Name}” ({operationId})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetReportPrinter), new Dictionary<string, object> { { "ApiVersion", "V8" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });

                // The printer from PrinterService is projected into an API reference and returned
                // without further checks.
                IPrinterQueueRef printer = new Projector().CreateFrom(PrinterService.GetReportPrinter());
                Log.Trace($"End method GetReportPrinter from plugin “{plugin.Name}” with {printer} ({operationId})");
                return printer;
            }
        }

        #endregion
    }
}
