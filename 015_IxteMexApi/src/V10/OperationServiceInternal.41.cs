/*
 * Exposes plugin-facing order, payment, delivery and cafe session operations of the V10 operation
 * service as explicit interface methods, each wrapping an overload of the same name that takes a
 * resolved user. Each wrapper runs one sequence: record a telemetry counter tagged with API
 * version and plugin, write a start trace if enabled, reject null arguments, check license bits
 * and the extension point, convert API arguments, then resolve the user and call the overload
 * inside the scope returned by PreventDisposing. The plugin and extensionPoint fields are read by
 * every method, and the first failing check decides which exception the caller sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Brd;
using Brarovo.CashServer.Services.Data.Cashbox;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using CoreDevice=Brarovo.CashServer.Services.Data.Device;
using CoreOlap=Brarovo.CashServer.Services.Data.Olap;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.Settings;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Printing;
using IxteMex.Api.V9;
using Telemetry = Brarovo.Telemetry;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up a client by card number and returns its API projection. Unlike the order
        /// operations below, it has no license check and no extension point check, so it also runs
        /// on an operation service handed to an event handler.
        /// </summary>
        IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, ICredentials credentials)
        {
            // The trace level is read once, so start and end lines stay paired even if the level
            // changes during the call; when trace is off no GUID is made and the interpolated
            // messages are never built.
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID only ties together the start and end trace lines of one call; it is empty
            // when tracing is off and goes nowhere else.
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_client_by_card_number",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            // The telemetry counter above is recorded before any argument check, so rejected calls
            // are counted too; the start trace quotes the card number exactly as received.
            if (traceEnabled) Log.Trace($"Start method TryGetClientByCardNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({guid})");

            // Credentials are checked before the card number, so a call with both null reports
            // credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (cardNumber == null)
            {
                throw new ArgumentNullException("cardNumber");
            }

            // The using statement disposes the scope from PreventDisposing on every exit,
            // including when the lookup or projection throws; in that case the end trace is
            // skipped, leaving a start line with no matching end for that GUID.
            using (PreventDisposing())
            {
                // The user is resolved only after every argument check has passed.
                var user = GetUser(credentials);
                // The internal lookup works with the resolved user, and Projector turns its result
                // into the API type handed back to the plugin.
                var result = new Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));

                // The result appears in the trace through its string form.
                if (traceEnabled) Log.Trace($"End method TryGetClientByCardNumber from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }

        /// <summary>
        /// Processes a prepayment item of an order for the plugin user. It needs the
        /// OrdersManipulate license bit and may only be called on the default operation service,
        /// one whose extension point is None.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.process_prepay",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            // This line runs before the null checks, so null-conditional access keeps a null order
            // or payment item from throwing here; the two info objects are written via their
            // string form.
            if (traceEnabled) Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }

            // License test by bit mask: when AllowedOperations lacks the OrdersManipulate bit, the
            // AND yields zero and the call is refused before anything is converted or changed.
            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “ProcessPrepay” isn't licensed."));
            }

            // Any extension point other than None marks a service given to an event handler, and
            // this operation is refused there.
            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The order is converted before the scope is entered, so a failure here surfaces
            // before the user is resolved.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                // This debug entry names only the plugin, not the arguments, and is written
                // independently of the trace setting.
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                // Only the order is converted; the payment item and both info objects are
                // forwarded as received.
                ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);

                if (traceEnabled) Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Reverses processing of a payment item of an order. The
        /// isReturnUnfiscalWhenCannotReturnFiscal flag is forwarded unchanged and not interpreted
        /// here; argument checks, license bit and extension point rule match ProcessPrepay.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.unprocess_payment",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            // The boolean flag is traced alongside the ids so the chosen return mode is visible in
            // the start line.
            if (traceEnabled) Log.Trace($"Start method UnprocessPayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{isReturnUnfiscalWhenCannotReturnFiscal}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }

            // Same OrdersManipulate bit test as ProcessPrepay.
            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “UnprocessPayment” isn't licensed."));
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Only the order is converted; the payment item is forwarded as received.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                // The internal overload receives the flag unchanged.
                UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);

                if (traceEnabled) Log.Trace($"End method UnprocessPayment from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Adds a donation payment item to an order and returns it as an API payment item.
        /// Credentials, order, donation type and payment type are required; additionalData and
        /// guest are not checked here and are forwarded as they are.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IxteMex.Api.Data.Payments.IDonationType donationType, IxteMex.Api.Data.Payments.IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_donation",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            // Ids are read null-conditionally because the null checks come later; additionalData
            // is written via its string form.
            if (traceEnabled) Log.Trace($"Start method AddDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" donationType=\"{donationType?.Id}\" paymentType=\"{paymentType?.Id}\" additionalData=\"{additionalData}\" isProcessed=\"{isProcessed}\" donationSum=\"{donationSum}\" guest=\"{guest?.Id}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            // Both type arguments are checked before the license, so a missing argument is
            // reported even for an unlicensed plugin.
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }

            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “AddDonation” isn't licensed."));
            }

            // Unlike the other operations here, this one is also allowed on an event handler
            // service whose extension point includes the ProcessPayment bit. For example, None
            // passes the first test and ProcessPayment fails the second test's zero check, so both
            // proceed, while any nonzero value lacking that bit throws with the extension point's
            // name in the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == 0)
            {
                throw new InvalidOperationException(
                    $"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // Order, donation type and payment type are converted in that order, all before the
            // scope is entered.
            var orderSource = GetOrderSource(order);

            var donationTypeSource = GetDonationTypeSource(donationType);

            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The new payment item is projected in the context of its order, passed as
                // IBaseOrder; donationSum and isProcessed are forwarded without any check of their
                // values here.
                var result = new Projector().CreateFrom(AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), (IBaseOrder)orderSource);

                // The end trace includes the projected payment item through its string form.
                if (traceEnabled) Log.Trace($"End method AddDonation from plugin “{plugin.Name}” with {result} ({guid})");

                return result;
            }
        }

        /// <summary>
        /// Removes a donation payment item from an order, with the same argument checks, license
        /// bit and extension point rule as ProcessPrepay; the payment item is forwarded
        /// unconverted.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_donation",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (traceEnabled) Log.Trace($"Start method DeleteDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (paymentItem == null)
            {
                throw new ArgumentNullException("paymentItem");
            }

            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “DeleteDonation” isn't licensed."));
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(user, orderSource, paymentItem);

                if (traceEnabled) Log.Trace($"End method DeleteDonation from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Forwards an order to the internal DeleteOrderAndHideItemsFromOlap overload for the
        /// resolved user. No license bit is tested here, only the extension point, so any plugin
        /// calling through the default operation service reaches the internal call.
        /// </summary>
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_order_and_hide_items_from_olap",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (traceEnabled) Log.Trace($"Start method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            // The default-service rule is the only restriction this method applies.
            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The converted order is the only argument passed on besides the user.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(user, orderSource);

                if (traceEnabled) Log.Trace($"End method DeleteOrderAndHideItemsFromOlap from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Forwards a delivery and a cancel cause to the internal overload of the same name. As
        /// with order deletion there is no license test, only the default-service rule, and both
        /// arguments are converted before the scope is entered.
        /// </summary>
        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.cancel_new_delivery_and_hide_items_from_olap",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (traceEnabled) Log.Trace($"Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            // Both the delivery and the cancel cause must be non-null; credentials are still
            // checked first.
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (cancelCause == null)
            {
                throw new ArgumentNullException("cancelCause");
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var deliverySource = GetDeliveryOrderSource(delivery);

            // The cancel cause is converted after the delivery, so a delivery that cannot be
            // converted fails first.
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(user, deliverySource, cancelCauseSource);

                if (traceEnabled) Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Opens a cafe session without naming a cash register; it needs the OrdersManipulate bit
        /// and the default operation service, and takes no argument besides credentials.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.open_cafe_session",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            // Both OpenCafeSession overloads record the same counter name with the same tags, so
            // the metric cannot tell them apart; only the start trace shows whether a cash
            // register was given.
            if (traceEnabled) Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “OpenCafeSession” isn't licensed."));
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(user);

                if (traceEnabled) Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Opens a cafe session on a given cash register, with the same license and extension point
        /// rules as the overload without one.
        /// </summary>
        void IOperationServiceInternal.OpenCafeSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.open_cafe_session",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (traceEnabled) Log.Trace($"Start method OpenCafeSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            // Credentials are checked before the cash register, matching the order used by every
            // method here.
            if (cashRegister == null)
            {
                throw new ArgumentNullException("cashRegister");
            }

            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “OpenCafeSession” isn't licensed."));
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The cash register is converted before the scope is entered, so the user is resolved
            // only if the conversion succeeds.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                // The internal overload receives the converted cash register together with the
                // user.
                OpenCafeSession(user, cashRegisterSource);

                if (traceEnabled) Log.Trace($"End method OpenCafeSession from plugin “{plugin.Name}” ({guid})");
            }
        }

        /// <summary>
        /// Closes the cafe session for the resolved user; it takes only credentials and follows the
        /// same license and extension point rules as OpenCafeSession.
        /// </summary>
        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var guid = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // Telemetry: Record API call
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.close_cafe_session",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            
            if (traceEnabled) Log.Trace($"Start method CloseCafeSession from plugin “{plugin.Name}” ({guid})");

            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if ((plugin.AllowedOperations & AllowedOperations.OrdersManipulate) == 0) 
            {
                throw new LicenseRestrictionException(string.Format("Method “CloseCafeSession” isn't licensed."));
            }

            if (extensionPoint != ExtensionPoints.None) 
            {
                throw new InvalidOperationException($"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                // No cash register is passed, so the internal overload receives only the user.
                CloseCafeSession(user);

                if (traceEnabled) Log.Trace($"End method CloseCafeSession from plugin “{plugin.Name}” ({guid})");
            }
        }
    }
}
