/*
 * Exposes a set of order, discount card, client, payment and donation operations to a plugin by
 * forwarding each call to a same-named internal method on this class. Every method follows the
 * same path: it writes a Start trace tagged with a fresh request id, then rejects null required
 * arguments, then checks the license or the extension point where one applies. Next it maps
 * plugin-side objects to internal ones. Inside a PreventDisposing scope it records a telemetry
 * metric, resolves the user where credentials are taken, calls the internal method, projects the
 * result and writes an End trace. The plugin and extensionPoint fields shape every call's logging
 * and checks.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Forwards to the internal EnablePreliminaryOrdersScreen with no arguments and without any
        /// extension-point or license check, so it runs from whatever handler context the service
        /// was created for.
        /// </summary>
        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            // The request id pairs the Start and End trace lines of a single call. If the internal
            // call throws, no End line is written, so a Start line without a matching End marks a
            // call that failed.
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({requestId})");
            // The scope returned by PreventDisposing is disposed when the block exits, normally or
            // by exception, so it spans the telemetry, the internal call and the End trace.
            using (PreventDisposing())
            {
                // The metric name equals the method name, tagged with the API version and the
                // plugin's name and version. It is recorded before the internal call, so calls
                // that later throw are still counted.
                Telemetry.BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();

                Log.Trace($"End method EnablePreliminaryOrdersScreen from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Read-only lookup with no extension-point check and no debug log line. The internal
        /// result is converted to the plugin-facing type by a fresh Data.Projector.
        /// </summary>
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method SearchDiscountCardByNumber from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ({requestId})");
            // The null check comes after the Start trace, so a rejected call still leaves a trace
            // line carrying its argument.
            if (cardNumber == null)
            {
                throw new ArgumentNullException("cardNumber");
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var returnValue = new Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));

                Log.Trace($"End method SearchDiscountCardByNumber from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// cardNumber and ownerName are required. priceCategory and discountType are optional and
        /// reach the internal call as null when omitted.
        /// </summary>
        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method CreateDiscountCard from plugin “{plugin.Name}” with argument(s) cardNumber=\"{cardNumber}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" discountType=\"{discountType?.Id}\" ({requestId})");
            if (cardNumber == null)
            {
                throw new ArgumentNullException("cardNumber");
            }
            if (ownerName == null)
            {
                throw new ArgumentNullException("ownerName");
            }
            // Any extension point other than Unspecified is rejected, so only the default
            // operation service may create cards. This check follows the null checks, so a null
            // argument is reported first.
            if (extensionPoint != ExtensionPoints.Unspecified)
            {
                throw new InvalidOperationException($"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The optional arguments are mapped to internal objects before the PreventDisposing
            // scope opens. A null argument skips the lookup and passes null.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                var returnValue = new Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource));

                Log.Trace($"End method CreateDiscountCard from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// The card is chosen by id, which as a Guid is passed on unchecked. ownerName is required,
        /// while both category arguments may be null, as in CreateDiscountCard.
        /// </summary>
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method UpdateDiscountCard from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ownerName=\"{ownerName}\" priceCategory=\"{priceCategory?.Id}\" cardDiscountType=\"{cardDiscountType?.Id}\" ({requestId})");
            if (ownerName == null)
            {
                throw new ArgumentNullException("ownerName");
            }
            // Like CreateDiscountCard, editing a card is allowed only through the default
            // operation service.
            if (extensionPoint != ExtensionPoints.Unspecified)
            {
                throw new InvalidOperationException($"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var cardDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("UpdateDiscountCard", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                var returnValue = new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategorySource, cardDiscountTypeSource));

                Log.Trace($"End method UpdateDiscountCard from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Returns the internal call's bool directly, without projection. credentials, order and
        /// client are all required, and no license or extension-point check applies.
        /// </summary>
        bool IOperationServiceInternal.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            var requestId = Guid.NewGuid();
            // Only the order and client ids are logged. The credentials never appear in any trace
            // line.
            Log.Trace($"Start method AddClientToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            // Order and client are mapped before the scope opens, while the user is resolved from
            // credentials inside it, after the metric is recorded. If a mapping throws, no metric
            // is recorded.
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("AddClientToOrder", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                var returnValue = AddClientToOrder(userSource, orderSource, clientSource);

                Log.Trace($"End method AddClientToOrder from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Mirrors AddClientToOrder step for step, with the same required arguments, and returns
        /// the internal bool unchanged.
        /// </summary>
        bool IOperationServiceInternal.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method RemoveOrderClient from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" client=\"{client?.Id}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            var orderSource = GetOrderSource(order);
            var clientSource = GetClientSource(client);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("RemoveOrderClient", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                var returnValue = RemoveOrderClient(userSource, orderSource, clientSource);

                Log.Trace($"End method RemoveOrderClient from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Only the order is converted; referrerId is passed through as given. Outside the default
        /// operation service the call is rejected.
        /// </summary>
        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({requestId})");
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (extensionPoint != ExtensionPoints.Unspecified)
            {
                throw new InvalidOperationException($"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(orderSource, referrerId);

                Log.Trace($"End method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// The key must be non-null and is passed to the internal query unchanged. Each returned
        /// element is converted for the plugin.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method GetActivePaymentTypes from plugin “{plugin.Name}” with argument(s) paymentSystemKey=\"{paymentSystemKey}\" ({requestId})");
            if (paymentSystemKey == null)
            {
                throw new ArgumentNullException("paymentSystemKey");
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("GetActivePaymentTypes", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                // A single projector instance converts every element of the result.
                var projector = new Data.Projector();
                // ToList runs the lazy Select while the PreventDisposing scope is still held. A
                // deferred sequence would run the internal query and the projections only when the
                // caller enumerates it, after the scope has closed. It also provides the Count
                // used in the End trace.
                var returnValue = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();

                // The End line records how many items were returned, not the items themselves.
                Log.Trace($"End method GetActivePaymentTypes from plugin “{plugin.Name}” with {returnValue.Count} items ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Only the order is converted. DiscountItem is passed to GetSelectiveDiscountItemSettings
        /// in its plugin form, and that method's result is returned without projection.
        /// </summary>
        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            var requestId = Guid.NewGuid();
            // DiscountItem is logged through its string form rather than an Id, unlike the order.
            Log.Trace($"Start method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with argument(s) Order=\"{Order?.Id}\" DiscountItem=\"{DiscountItem}\" ({requestId})");
            if (Order == null)
            {
                throw new ArgumentNullException("Order");
            }
            if (DiscountItem == null)
            {
                throw new ArgumentNullException("DiscountItem");
            }
            var OrderSource = GetOrderSource(Order);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var returnValue = GetSelectiveDiscountItemSettings(OrderSource, DiscountItem);

                Log.Trace($"End method TryGetSelectiveDiscountItemSettings from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// phone is passed on as given, together with the user resolved from credentials, and the
        /// internal result is then projected for the plugin.
        /// </summary>
        IClient IOperationServiceInternal.TryGetClientByPhone(ICredentials credentials, string phone)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method TryGetClientByPhone from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (phone == null)
            {
                throw new ArgumentNullException("phone");
            }

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("TryGetClientByPhone", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                var returnValue = new Data.Projector().CreateFrom(TryGetClientByPhone(userSource, phone));

                Log.Trace($"End method TryGetClientByPhone from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Guards run in this order: null checks on credentials, order and paymentItem, then the
        /// license, then the extension point. chequeAdditionalInfo and organizationDetailsInfo are
        /// not checked and are passed on unchanged.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(ICredentials credentials, IOrder order, IPaymentItem paymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method ProcessPrepay from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" chequeAdditionalInfo=\"{chequeAdditionalInfo}\" organizationDetailsInfo=\"{organizationDetailsInfo}\" ({requestId})");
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
            // Example: if the plugin's AllowedOperations lacks the SaleAndPayments flag, the
            // masked value equals Unspecified. LicenseRestrictionException is then thrown before
            // any lookup, telemetry or internal call.
            if ((plugin.AllowedOperations & AllowedOperations.SaleAndPayments) == AllowedOperations.Unspecified)
            {
                throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            }
            if (extensionPoint != ExtensionPoints.Unspecified)
            {
                throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("ProcessPrepay", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                // paymentItem is handed over in its plugin form. Only the order has been
                // converted.
                ProcessPrepay(userSource, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);

                Log.Trace($"End method ProcessPrepay from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// credentials, order, donationType and paymentType are required. additionalData,
        /// isProcessed and donationSum go through unchecked.
        /// </summary>
        IPaymentItem IOperationServiceInternal.AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method AddDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" donationType=\"{donationType?.Id}\" paymentType=\"{paymentType?.Id}\" additionalData=\"{additionalData}\" isProcessed=\"{isProcessed}\" donationSum=\"{donationSum}\" ({requestId})");
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            if ((plugin.AllowedOperations & AllowedOperations.SaleAndPayments) == AllowedOperations.Unspecified)
            {
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            }
            // Unlike the other writing methods, AddDonation also accepts a non-default service
            // whose extensionPoint includes the PaymentProcessor flag. Example: a PaymentProcessor
            // handler passes this check, while a handler whose extensionPoint masks to Unspecified
            // gets InvalidOperationException naming that extension point.
            if (extensionPoint != ExtensionPoints.Unspecified && ((extensionPoint & ExtensionPoints.PaymentProcessor) == ExtensionPoints.Unspecified))
            {
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // Order, donation type and payment type are each mapped to internal objects before the
            // scope opens. If any mapping throws, no metric is recorded.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("AddDonation", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The projector receives the order source together with the new payment item, so
                // the returned item is built in the context of that order.
                var returnValue = new Data.Projector().CreateFrom(AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource, additionalData, isProcessed, donationSum), orderSource);

                Log.Trace($"End method AddDonation from plugin “{plugin.Name}” with {returnValue} ({requestId})");
                return returnValue;
            }
        }

        /// <summary>
        /// Uses the same guard sequence as ProcessPrepay: required arguments, then the
        /// SaleAndPayments license, then default service only.
        /// </summary>
        void IOperationServiceInternal.DeleteDonation(ICredentials credentials, IOrder order, IPaymentItem paymentItem)
        {
            var requestId = Guid.NewGuid();
            Log.Trace($"Start method DeleteDonation from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" paymentItem=\"{paymentItem?.Id}\" ({requestId})");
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
            if ((plugin.AllowedOperations & AllowedOperations.SaleAndPayments) == AllowedOperations.Unspecified)
            {
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            }
            // Deleting a donation, unlike adding one, is refused for every non-default extension
            // point, including PaymentProcessor.
            if (extensionPoint != ExtensionPoints.Unspecified)
            {
                throw new InvalidOperationException($"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Telemetry.BrarovoMetrics.RecordWithTags("DeleteDonation", new Dictionary<string, object> { {"ApiVersion", "V7"}, {"Plugin.name", plugin.Name}, {"Plugin.version", plugin.Version} });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                // The payment item is passed in its plugin form, not converted. Only the order and
                // user are internal objects.
                DeleteDonation(userSource, orderSource, paymentItem);

                Log.Trace($"End method DeleteDonation from plugin “{plugin.Name}” ({requestId})");
            }
        }
    }
}
