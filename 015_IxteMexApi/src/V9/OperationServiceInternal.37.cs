/*
 * Exposes V9 plugin API operations through explicit IOperationServiceInternal implementations.
 * Each one wraps a same-named member of this partial class that takes internal source objects
 * instead of API contract objects. Every wrapper follows one sequence: decide once whether trace
 * logging is on, record a tagged usage metric, trace the start, validate arguments and
 * permissions, convert API objects with the Get*Source helpers, then enter a PreventDisposing
 * scope to resolve the user, call the inner member and trace the end. The plugin and
 * extensionPoint fields shared by all wrappers drive the metric tags, the license checks and which
 * event-handler contexts may call an operation. The extern alias lets the V9 contract types be
 * named with the IxteMexApiV9:: prefix even where other references define the same type names.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Detaches a client from an order on behalf of the user behind the credentials and returns
        /// the boolean from the inner RemoveOrderClient. Because this is an explicit interface
        /// implementation, the unqualified call inside cannot resolve back to this method. It binds
        /// to the class's own member taking the user and source objects.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                         IxteMexApiV9::IxteMex.Api.Data.Brd.IClient client,
                                                         IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            // Reading the trace level once keeps the start and end trace messages consistent
            // within one call. It also skips all string formatting when tracing is off.
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            // The GUID ties the start and end trace lines of one call together. When tracing is
            // off it stays empty, since it is used nowhere else.
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument check, so calls that go on to throw
            // ArgumentNullException are still counted. The tags identify the API version and the
            // calling plugin's name and version.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.remove_order_client", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // Arguments are traced before validation, which is why order and client are read with
            // ?. here. A null order logs an empty Id instead of raising NullReferenceException
            // ahead of the ArgumentNullException below.
            if (logTrace)
                Log.Trace(string.Format("Start method RemoveOrderClient from plugin “{0}” with argument(s) order=\"{1}\" client=\"{2}\" ({3})", plugin.Name, order?.Id, client?.Id, operationId));
            // Checks run in a fixed order, so when several arguments are null the exception names
            // credentials first, then order, then client.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            // Both API objects are converted to internal source objects before the
            // PreventDisposing scope is entered, so a conversion failure exits without entering
            // that scope.
            var orderS = GetOrderSource(order);
            var clientS = GetClientSource(client);
            // The using block holds the PreventDisposing guard around resolving the user and the
            // inner call, and releases it on both return and exception.
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                var result = RemoveOrderClient(user, orderS, clientS);
                if (logTrace)
                    Log.Trace(string.Format("End method RemoveOrderClient from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Attaches a referrer identified by a Guid to an order. This wrapper takes no credentials,
        /// so no user is resolved and the inner call receives only the order source and the
        /// referrer id. referrerId is a value type and is not validated, so Guid.Empty passes
        /// through unchanged.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                                  Guid referrerId)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_braratro_card_referrer_to_order", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
				Log.Trace(string.Format("Start method AddBraratroCardReferrerToOrder from plugin “{0}” with argument(s) order=\"{1}\" referrerId=\"{2}\" ({3})", plugin.Name, order?.Id, referrerId, operationId));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may run this. Any instance created for an event handler throws
            // InvalidOperationException before the order is converted.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            var orderS = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(orderS, referrerId);
                if (logTrace)
                    Log.Trace(string.Format("End method AddBraratroCardReferrerToOrder from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Returns the active payment types for a payment system key, projected into V9 contract
        /// objects. Only null is rejected; an empty key is passed on to the inner lookup as is.
        /// </summary>
        IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_active_payment_types", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method GetActivePaymentTypes from plugin “{0}” with argument(s) paymentSystemKey=\"{1}\" ({2})", plugin.Name, paymentSystemKey, operationId));
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
                // One projector instance is shared by every element of the result rather than
                // created per item.
                var projector = new Data.Projector();
                // Select is lazy, so ToList is what forces the inner enumeration and every
                // projection to run inside the PreventDisposing scope. Returning the bare query
                // would run it after the scope has been released. The list also supplies the Count
                // written to the end trace.
                var r = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
                if (logTrace)
                    Log.Trace(string.Format("End method GetActivePaymentTypes from plugin “{0}” with {1} items ({2})", plugin.Name, r.Count, operationId));
                return r;
            }
        }

        /// <summary>
        /// Looks up selective discount settings for one discount item of an order. Only the order
        /// is converted to a source object. The discount item goes to the inner
        /// GetSelectiveDiscountItemSettings as received, and its return value is handed back
        /// without projection.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder Order,
                                                                                                                                  IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountItem DiscountItem)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_selective_discount_item_settings", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // The discount item is formatted directly rather than by Id, so the trace shows
            // whatever its ToString produces.
            if (logTrace)
                Log.Trace(string.Format("Start method TryGetSelectiveDiscountItemSettings from plugin “{0}” with argument(s) Order=\"{1}\" DiscountItem=\"{2}\" ({3})", plugin.Name, Order?.Id, DiscountItem, operationId));
            if (Order == null)
                throw new ArgumentNullException(nameof(Order));
            if (DiscountItem == null)
                throw new ArgumentNullException(nameof(DiscountItem));
            var OrderS = GetOrderSource(Order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
                var result = GetSelectiveDiscountItemSettings(OrderS, DiscountItem);
                if (logTrace)
                    Log.Trace(string.Format("End method TryGetSelectiveDiscountItemSettings from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Finds a client by phone number for the user behind the credentials and projects the
        /// inner lookup's result into a V9 client object. Credentials are checked before phone, so
        /// a call with both null reports credentials.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByPhone(string phone,
                                                                                       IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_phone", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method TryGetClientByPhone from plugin “{0}” with argument(s) phone=\"{1}\" ({2})", plugin.Name, phone, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                // The inner TryGetClientByPhone result goes straight to CreateFrom, so what a
                // caller sees for an unmatched phone depends on those two members together.
                var result = new Data.Projector().CreateFrom(TryGetClientByPhone(user, phone));
                if (logTrace)
                    Log.Trace(string.Format("End method TryGetClientByPhone from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Same flow as TryGetClientByPhone but keyed by card number. The string is only checked
        /// for null here; it is not trimmed or tested for emptiness.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber,
                                                                                            IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_client_by_card_number", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method TryGetClientByCardNumber from plugin “{0}” with argument(s) cardNumber=\"{1}\" ({2})", plugin.Name, cardNumber, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                var result = new Data.Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));
                if (logTrace)
                    Log.Trace(string.Format("End method TryGetClientByCardNumber from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Records a prepayment for an order using the given payment item. The payment item, cheque
        /// info and organization details reach the inner ProcessPrepay unconverted, and only the
        /// payment item is null-checked.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                     IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem paymentItem,
                                                     IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials,
                                                     IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
                                                     IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.process_prepay", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method ProcessPrepay from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" organizationDetailsInfo=\"{4}\" ({5})", plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, organizationDetailsInfo, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // AllowedOperations is a flag set, and masking it with Cash yields zero when that flag
            // is absent. For example, a plugin licensed only for other operations gets
            // LicenseRestrictionException here. This check comes after the null checks, so an
            // unlicensed plugin passing null arguments sees ArgumentNullException first.
            if ((plugin.AllowedOperations & PluginLicenseOperations.Cash) == 0)
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            // The context check follows the license check, so an unlicensed plugin calling from an
            // event handler receives the license error rather than this one.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
            var orderS = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                ProcessPrepay(user, orderS, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
                if (logTrace)
                    Log.Trace(string.Format("End method ProcessPrepay from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Reverses processing of a payment item on an order. The boolean flag passes untouched to
        /// the inner UnprocessPayment, which alone decides what happens when a fiscal return is not
        /// possible.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                        IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem paymentItem,
                                                        IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials,
                                                        IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
                                                        bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.unprocess_payment", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method UnprocessPayment from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{4}\" ({5})", plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // Same Cash license gate as ProcessPrepay, applied after argument validation and
            // before the event-handler check.
            if ((plugin.AllowedOperations & PluginLicenseOperations.Cash) == 0)
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            var orderS = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
                UnprocessPayment(user, orderS, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                if (logTrace)
                    Log.Trace(string.Format("End method UnprocessPayment from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }

        /// <summary>
        /// Adds a donation payment to an order and returns the created payment item. Order,
        /// donation type and payment type are required and converted to source objects.
        /// additionalData and guest are not null-checked here; they go to the inner AddDonation as
        /// received, together with isProcessed and donationSum.
        /// </summary>
        IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem IOperationServiceInternal.AddDonation(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                                                         IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType donationType,
                                                                                         IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType,
                                                                                         IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItemAdditionalData additionalData,
                                                                                         Boolean isProcessed,
                                                                                         Decimal donationSum,
                                                                                         IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials,
                                                                                         IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderGuestItem guest)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_donation", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            // donationSum is traced as passed, and no sign or range check is made on it in this
            // wrapper.
            if (logTrace)
                Log.Trace(string.Format("Start method AddDonation from plugin “{0}” with argument(s) order=\"{1}\" donationType=\"{2}\" paymentType=\"{3}\" additionalData=\"{4}\" isProcessed=\"{5}\" donationSum=\"{6}\" guest=\"{7}\" ({8})", plugin.Name, order?.Id, donationType?.Id, paymentType?.Id, additionalData, isProcessed, donationSum, guest?.Id, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
			if ((plugin.AllowedOperations & PluginLicenseOperations.Cash) == 0)
				throw new IxteMexApiV9::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “AddDonation” isn't licensed.");
			// Unlike the other cash operations here, this one is also allowed from handlers whose
			// extensionPoint has the DiscountApplied bit set. Traced through: None passes the
			// first test. DiscountApplied, alone or combined with other bits, passes because the
			// mask is nonzero. Any other value throws, with the enum's ToString embedded in the
			// message.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.DiscountApplied) == 0)
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            // All three conversions happen before the guarded scope, in the order order, donation
            // type, payment type, so the first one to fail decides the exception.
            var orderS = GetOrderSource(order);
            var donationTypeS = GetDonationTypeSource(donationType);
            var paymentTypeS = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The projection receives orderS as well as the new payment item, so the returned
                // contract object is built in the context of that order.
                var result = new Data.Projector().CreateFrom(AddDonation(user, orderS, donationTypeS, paymentTypeS, additionalData, isProcessed, donationSum, guest), orderS);
                if (logTrace)
                    Log.Trace(string.Format("End method AddDonation from plugin “{0}” with {1} ({2})", plugin.Name, result, operationId));
                return result;
            }
        }

        /// <summary>
        /// Removes a donation payment item from an order under the same Cash license and
        /// default-service rules as ProcessPrepay. The payment item is passed to the inner
        /// DeleteDonation without conversion.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order,
                                                      IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem paymentItem,
                                                      IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            bool logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_donation", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (logTrace)
                Log.Trace(string.Format("Start method DeleteDonation from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" ({3})", plugin.Name, order?.Id, paymentItem?.Id, operationId));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if ((plugin.AllowedOperations & PluginLicenseOperations.Cash) == 0)
                throw new IxteMexApiV9::IxteMex.Api.Exceptions.LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            var orderS = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                DeleteDonation(user, orderS, paymentItem);
                if (logTrace)
                    Log.Trace(string.Format("End method DeleteDonation from plugin “{0}” ({1})", plugin.Name, operationId));
            }
        }
    }
}
