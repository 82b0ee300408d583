/*
 * Implements the V10Preview2 plugin-facing operations of IOperationServiceInternal explicitly,
 * each as a wrapper around a same-named internal overload. Every wrapper records a metric tagged
 * with the API version and the plugin's name and version. It then writes a start trace with a
 * fresh call Guid, checks its arguments, and turns API objects into internal source objects
 * through the Get*Source helpers. Inside a PreventDisposing scope it resolves the user from
 * credentials where the method takes them, calls the internal overload, projects the result back
 * to an API type where needed, and writes an end trace with the same Guid. The plugin and
 * extensionPoint fields decide licensing and which event-handler contexts may call each method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

using Brarovo.CashServer.Services.Data.Orders;

using Brarovo.Framework.Common.Log;

using Brarovo.Telemetry;

using ApiDataPayments = IxteMex.Api.Data.Payments;
using ApiException = IxteMex.Api.Exceptions;

using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;

namespace IxteMex.Api.V10Preview2
{
    // ReSharper disable once PartialTypeWithSinglePart
    internal sealed partial class OperationServiceInternal :
        DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Updates a discount card without credentials, so no user is resolved. The price category
        /// and discount type are optional: null passes a null source to the internal overload, so
        /// only ownerName is required. It is callable only from the default operation service, not
        /// one handed to an event handler.
        /// </summary>
        Api.Data.Orders.IDiscountCard IOperationServiceInternal.UpdateDiscountCard(
            Guid id, string ownerName, Api.Data.Orders.IPriceCategory priceCategory, Api.Data.Orders.IDiscountType cardDiscountType)
        {
            // The Guid appears in both the start and end trace lines, so the two entries of one
            // call can be matched even when calls from several plugins interleave in the log.
            var callId = Guid.NewGuid();
            // The same three tags are sent by every method here: the fixed API version string and
            // the calling plugin's identity, keyed by the operation name.
            BrarovoMetrics.RecordWithTags(
                "UpdateDiscountCard",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            // The trace runs before the null checks, so it logs arguments with ?. on their Id; a
            // null argument logs an empty value instead of throwing before validation can report
            // it.
            Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({callId})");
            if (ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // A non-default extensionPoint means this service instance belongs to a notification
            // event handler. The check runs after the ownerName check, so a null ownerName is
            // reported first.
            if (extensionPoint != default)
                throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            // The lookups run before the PreventDisposing scope is entered, so a lookup that
            // throws leaves the call before the internal operation starts.
            var pricecategorySource = priceCategory != null ?
                GetPriceCategorySource(priceCategory) :
                null;
            var discountTypeSource = cardDiscountType != null ?
                GetDiscountTypeSource(cardDiscountType) :
                null;
            // The using block releases the PreventDisposing scope even when the internal call or
            // the projection throws; the end trace is then skipped.
            using (PreventDisposing())
            {
                Log.Debug($"Plugin “{plugin.Name}” is calling UpdateDiscountCard operation");
                // The internal card is converted back to the API interface by a new Projector, so
                // the plugin never receives the internal object.
                var result = new Projector().CreateFrom(UpdateDiscountCard(id, ownerName, pricecategorySource, discountTypeSource));
                Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// The null checks run in the order credentials, order, client, so a call with all three
        /// null reports credentials. There is no extensionPoint check, so event-handler services
        /// may call this too.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(Api.Data.Orders.IOrder order, Api.Data.Brd.IClient client, Api.Data.Security.ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "AddClientToOrder",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            // Both API objects are mapped to internal sources before the user is resolved; the
            // user lookup happens only inside the scope.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                // The user comes from the plugin's credentials on each call and is passed to the
                // internal overload.
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling AddClientToOrder operation");
                // The bool from the internal overload is returned unchanged; there is nothing to
                // project.
                var result = AddClientToOrder(user, orderSource, clientSource);
                Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Mirrors AddClientToOrder: same check order, same lack of an extensionPoint restriction,
        /// and the bool result is returned unprojected.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(Api.Data.Orders.IOrder order, Api.Data.Brd.IClient client, Api.Data.Security.ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "RemoveOrderClient",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method RemoveOrderClient from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (client == null)
                throw new ArgumentNullException(nameof(client));
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling RemoveOrderClient operation");
                var result = RemoveOrderClient(user, orderSource, clientSource);
                Log.Trace($"End method RemoveOrderClient from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Takes no credentials and returns nothing, so the end trace carries no result. referrerId
        /// is not validated here; Guid.Empty reaches the internal overload as is.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(Api.Data.Orders.IOrder order, Guid referrerId)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "AddBraratroCardReferrerToOrder",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({callId})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Rejected for any non-default extensionPoint, like UpdateDiscountCard.
            if (extensionPoint != default)
                throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.Debug($"Plugin “{plugin.Name}” is calling AddBraratroCardReferrerToOrder operation");
                AddBraratroCardReferrerToOrder(orderSource, referrerId);
                Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Needs neither credentials nor an extension-point check; only a null key is rejected,
        /// while an empty string is passed on.
        /// </summary>
        IReadOnlyList<ApiDataPayments.IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetActivePaymentTypes",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method GetActivePaymentTypes from plugin “{plugin.Name}” with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({callId})");
            if (paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));
            using (PreventDisposing())
            {
                Log.Debug($"Plugin “{plugin.Name}” is calling GetActivePaymentTypes operation");
                // One Projector serves every item of this call.
                var projector = new Projector();
                // ToList forces every projection to happen inside the scope, before it ends. With
                // three active payment types the end trace reads "with 3 items".
                var result = GetActivePaymentTypes(paymentSystemKey)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace($"End method GetActivePaymentTypes from plugin “{plugin.Name}” with {result.Count} items ({callId})");
                return result;
            }
        }

        /// <summary>
        /// The parameters are capitalised, so nameof reports "Order" and "DiscountItem". The
        /// discount item is logged through its own string form, not an Id.
        /// </summary>
        Api.Data.Orders.ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(Api.Data.Orders.IOrder Order, Api.Data.Orders.IDiscountItem DiscountItem)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetSelectiveDiscountItemSettings",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({callId})");
            if (Order == null)
                throw new ArgumentNullException(nameof(Order));
            if (DiscountItem == null)
                throw new ArgumentNullException(nameof(DiscountItem));
            // Only the order is mapped to a source. DiscountItem goes to the internal
            // GetSelectiveDiscountItemSettings unconverted, and its result is returned without
            // projection.
            var orderSource = GetOrderSource(Order);
            using (PreventDisposing())
            {
                Log.Debug($"Plugin “{plugin.Name}” is calling TryGetSelectiveDiscountItemSettings operation");
                var result = GetSelectiveDiscountItemSettings(orderSource, DiscountItem);
                Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Checks credentials before phone. Unlike most wrappers here it writes no Debug line
        /// before the internal call. The phone number appears in the start trace.
        /// </summary>
        Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByPhone(string phone, Api.Data.Security.ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetClientByPhone",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (phone == null)
                throw new ArgumentNullException(nameof(phone));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                // The internal client is projected before it is returned.
                var result = new Projector().CreateFrom(TryGetClientByPhone(user, phone));
                Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Same flow as TryGetClientByPhone, keyed by card number instead of phone; the card number
        /// appears in the start trace.
        /// </summary>
        Api.Data.Brd.IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, Api.Data.Security.ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "TryGetClientByCardNumber",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method TryGetClientByCardNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                var result = new Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));
                Log.Trace($"End method TryGetClientByCardNumber from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Checks run in a fixed order: null arguments first, then the license flag, then the
        /// extension point. So an unlicensed plugin passing a null order gets
        /// ArgumentNullException, not the license error. chequeAdditionalInfo and
        /// organizationDetailsInfo are not checked and may be null.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(Api.Data.Orders.IOrder order, Api.Data.Payments.IPaymentItem paymentItem, Api.Data.Security.ICredentials credentials, Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "ProcessPrepay",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // AllowedOperations is a flag set. ANDing it with PaymentProcessing yields zero only
            // when that bit is absent. For example, a plugin whose flags hold only other bits gets
            // 0 here and a LicenseRestrictionException.
            if ((plugin.AllowedOperations & Plugin.Operation.PaymentProcessing) == 0)
                throw new ApiException.LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            if (extensionPoint != default)
                throw new InvalidOperationException("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
            // Only the order is mapped; paymentItem and both info objects reach the internal
            // overload as the plugin gave them.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling ProcessPrepay operation");
                ProcessPrepay(user, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
                Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Uses the same validation order and payment-processing license gate as ProcessPrepay.
        /// isReturnUnfiscalWhenCannotReturnFiscal is passed through untouched to the internal
        /// overload.
        /// </summary>
        void IOperationServiceInternal.UnprocessPayment(Api.Data.Orders.IOrder order, Api.Data.Payments.IPaymentItem paymentItem, Api.Data.Security.ICredentials credentials, Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "UnprocessPayment",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method UnprocessPayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{isReturnUnfiscalWhenCannotReturnFiscal}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if ((plugin.AllowedOperations & Plugin.Operation.PaymentProcessing) == 0)
                throw new ApiException.LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
            if (extensionPoint != default)
                throw new InvalidOperationException("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling UnprocessPayment operation");
                UnprocessPayment(user, orderSource, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
                Log.Trace($"End method UnprocessPayment from plugin “{plugin.Name}” ({callId})");
            }
        }

        /// <summary>
        /// Requires credentials, order, donation type and payment type. additionalData and guest
        /// may be null, and donationSum is not range-checked here. It also needs the
        /// payment-processing license.
        /// </summary>
        Api.Data.Payments.IPaymentItem IOperationServiceInternal.AddDonation(Api.Data.Orders.IOrder order, Api.Data.Payments.IDonationType donationType, Api.Data.Payments.IPaymentType paymentType, Api.Data.Payments.IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, Api.Data.Security.ICredentials credentials, Api.Data.Orders.IOrderGuestItem guest)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "AddDonation",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method AddDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" donationType=\"{donationType?.Id}\" paymentType=\"{paymentType?.Id}\" additionalData=\"{additionalData}\" isProcessed=\"{isProcessed}\" donationSum=\"{donationSum}\" guest=\"{guest?.Id}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            if ((plugin.AllowedOperations & Plugin.Operation.PaymentProcessing) == 0)
                throw new ApiException.LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            // Looser than the other payment methods: the default service passes, and so does a
            // handler service whose extensionPoint includes the BeforeOrderCommit bit. For
            // example, extensionPoint equal to BeforeOrderCommit gives a non-zero AND and passes.
            // A non-zero extensionPoint without that bit gives zero and throws, naming the
            // extension point in the message.
            if (extensionPoint != default && (extensionPoint & ExtensionPoints.BeforeOrderCommit) == default)
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            // Three sources are resolved before the scope; any failure stops the call before the
            // user is resolved.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling AddDonation operation");
                // The projector receives the order source, cast to IBaseOrder, together with the
                // new payment item, so the projection is built against the order the donation was
                // added to.
                var result = new Projector().CreateFrom(AddDonation(user, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum, guest), (IBaseOrder)orderSource);
                Log.Trace($"End method AddDonation from plugin “{plugin.Name}” with {result} ({callId})");
                return result;
            }
        }

        /// <summary>
        /// Stricter than AddDonation: any non-default extensionPoint is rejected, including
        /// BeforeOrderCommit. So a donation added from such a handler cannot be deleted from the
        /// same service. paymentItem goes to the internal overload unconverted.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(Api.Data.Orders.IOrder order, Api.Data.Payments.IPaymentItem paymentItem, Api.Data.Security.ICredentials credentials)
        {
            var callId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "DeleteDonation",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version },
                });
            Log.Trace($"Start method DeleteDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" ({callId})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // Uses the same license gate as the other payment operations.
            if ((plugin.AllowedOperations & Plugin.Operation.PaymentProcessing) == 0)
                throw new ApiException.LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            if (extensionPoint != default)
                throw new InvalidOperationException("Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.Debug($"Plugin “{plugin.Name}” is calling DeleteDonation operation");
                DeleteDonation(user, orderSource, paymentItem);
                Log.Trace($"End method DeleteDonation from plugin “{plugin.Name}” ({callId})");
            }
        }
    }
}
