extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.V7.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region PreliminaryOrders
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.RegistrationReservesAndPreliminaryOrders.cs
        IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            // Read operations record metrics but write no debug log. Only state-changing
            // operations below log the calling plugin.
            using (PreventDisposing())
            {
                // Every operation records a metric tagged with API version V7 and the calling
                // plugin's name and version. The metric name always matches the operation name.
                BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                // The result is materialised with ToList inside the using block, so projection
                // happens while disposal is prevented, not lazily afterwards.
                return GetPreliminaryOrders().Select(e=> projector.CreateFrom(e)).ToList();
            }
        }

        IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                // Throwing on a missing id is left to the inner GetPreliminaryOrderById. The Try
                // variant below is the lookup meant for absent orders.
                return projector.CreateFrom(GetPreliminaryOrderById(id));
            }
        }

        IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                // The result of the inner Try lookup is projected directly. Whether a missing
                // order comes back as null depends on how Projector.CreateFrom handles null.
                return projector.CreateFrom(TryGetPreliminaryOrderById(id));
            }
        }
#endif

        IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> products)
        {
            // Only products is null-checked. Number and originName are passed through to the inner
            // call, even when null.
            if (products == null)
                throw new ArgumentNullException(nameof(products));
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
                var projector = new Projector();
                return projector.CreateFrom(CreatePreliminaryOrder(number, originName, products));
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.RegistrationReservesAndPreliminaryOrders.cs
        void IOperationServiceInternal.DeletePreliminaryOrder(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
                    
            // The order is resolved to its source object before PreventDisposing and before
            // metrics. If resolving it throws, the call is neither counted nor logged.
            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
                DeletePreliminaryOrder(orderSource);
            }
        }
#endif

        void IOperationServiceInternal.ChangePreliminaryOrder(IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder order, string newNumber, string newOriginName, IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemProduct> newProducts)
        {
            // Only order and newProducts are checked. newNumber and newOriginName may be null and
            // are passed through unchanged.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));
                    
            var orderSource = GetPreliminaryOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
                ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
            }
        }

        void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
                EnablePreliminaryOrdersScreen();
            }
        }
        #endregion
        
        #region DiscountCard
        IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(string cardNumber)
        {
            // A null card number is rejected here. An empty string is passed through to the
            // search.
            if(cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                return projector.CreateFrom(SearchDiscountCardByNumber(cardNumber));
            }
        }

        IDiscountCard IOperationServiceInternal.CreateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType discountType)
        {
            if(cardNumber == null)
                throw new ArgumentNullException(nameof(cardNumber));
            if(ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // Calls made through an operation service handed to an event handler (any extension
            // point other than None) are refused. Only the default service may create cards.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            
            // A null price category stays null instead of being resolved, so callers may omit it.
            // Only a non-null value is resolved to its source. The same applies to the discount
            // type on the next line.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var discountTypeSource = discountType != null ? GetDiscountTypeSource(discountType) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
                var projector = new Projector();
                #pragma warning disable CS0618
                // CS0618 is suppressed because the inner CreateDiscountCard is marked obsolete.
                // The suppression covers only this call and is restored right after it.
                var discountCard = CreateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource);
                #pragma warning restore CS0618
                return projector.CreateFrom(discountCard);
            }
        }
        
        IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType)
        {
            if(ownerName == null)
                throw new ArgumentNullException(nameof(ownerName));
            // UpdateDiscountCard takes no card number. The card is identified by id alone, which
            // is not checked against Guid.Empty here.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
            
            // As in CreateDiscountCard, null price category and discount type are passed through
            // as null. Only non-null values are resolved to their sources.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            var cardDiscountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("UpdateDiscountCard", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
                var projector = new Projector();
                // Unlike CreateDiscountCard, this inner call needs no obsolete-warning
                // suppression.
                var discountCard = UpdateDiscountCard(id, ownerName, priceCategorySource, cardDiscountTypeSource);
                return projector.CreateFrom(discountCard);
            }
        }
        #endregion
        
        #region Client
        bool IOperationServiceInternal.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(client == null)
                throw new ArgumentNullException(nameof(client));
            
            // Both sources are resolved before PreventDisposing, so a bad order or client fails
            // before metrics are recorded.
            var orderSource = GetOrderSource(order);
            var customerSource = GetClientSource(client);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddClientToOrder", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                // Credentials are resolved to a user only after the metric is recorded. A call
                // with credentials that fail to resolve is still counted.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
                return AddClientToOrder(userSource, orderSource, customerSource);
            }
        }

        bool IOperationServiceInternal.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(client == null)
                throw new ArgumentNullException(nameof(client));
            
            var orderSource = GetOrderSource(order);
            var customerSource = GetClientSource(client);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RemoveOrderClient", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
                return RemoveOrderClient(userSource, orderSource, customerSource);
            }
        }

        void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
        {
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            // Refused from event-handler services. referrerId is passed on unchecked, including
            // Guid.Empty.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
            
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
                AddBraratroCardReferrerToOrder(orderSource, referrerId);
            }
        }

        
        #endregion
        
        #region Payment        
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes( string paymentSystemKey )
        {
            if(paymentSystemKey == null)
                throw new ArgumentNullException(nameof(paymentSystemKey));
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetActivePaymentTypes", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                // ToList forces projection inside the using block. A deferred Select would run
                // after PreventDisposing has ended.
                return GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
        {
            if(Order == null)
                throw new ArgumentNullException(nameof(Order));
            if(DiscountItem == null)
                throw new ArgumentNullException(nameof(DiscountItem));
            
             // The order is resolved to its source, but the discount item is passed as received.
             var OrderSource = GetOrderSource(Order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                // Neither a licence check nor an extension-point check guards this call. It runs
                // from any context.
                return GetSelectiveDiscountItemSettings(OrderSource, DiscountItem);
            }
        }
        #endregion

        #region Client
        /// <summary>
        /// A second Client region. Its only member is the phone lookup, which requires credentials.
        /// </summary>
        IClient IOperationServiceInternal.TryGetClientByPhone(ICredentials credentials, string phone)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(phone == null)
                throw new ArgumentNullException(nameof(phone));
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetClientByPhone", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                var projector = new Projector();
                // The Try lookup's result is projected directly. The projector decides what a
                // missing client becomes.
                return projector.CreateFrom(TryGetClientByPhone(userSource, phone));
            }
        }
        #endregion

        #region Payments
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        /// <summary>
        /// chequeAdditionalInfo and organizationDetailsInfo are optional and are passed through
        /// without a null check.
        /// </summary>
        void IOperationServiceInternal.ProcessPrepay(
            ICredentials credentials,
            IOrder order,
            IPaymentItem paymentItem,
            ChequeAdditionalInfo chequeAdditionalInfo,
            OrganizationDetailsInfo organizationDetailsInfo)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            // The licence check comes before the context check, so an unlicensed plugin always
            // gets LicenseRestrictionException, even when it is also calling from an event
            // handler. The operation is licensed only when the Payments bit is set in
            // AllowedOperations. Other bits set alongside it do not matter.
            if (((plugin.AllowedOperations) & AllowedOperations.Payments) == 0)
                throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ProcessPrepay", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                // The user is resolved after the metric, so failed credential lookups still appear
                // in usage metrics. The order was already resolved outside the block.
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
                ProcessPrepay(userSource, orderSource, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
            }
        }

        IPaymentItem IOperationServiceInternal.AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType,
            IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if(donationType == null)
                throw new ArgumentNullException(nameof(donationType));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // Same Payments licence bit as ProcessPrepay. Donations are gated by the payment
            // licence, not by a separate flag.
            if (((plugin.AllowedOperations) & AllowedOperations.Payments) == 0)
                throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
            // The only context check that admits an event handler: AddDonation may run from the
            // default service (None) or from a handler whose extension point includes the
            // OrderPaid flag. Every other extension point is rejected. The message names the
            // actual extension point, not just "notification".
            if(extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.OrderPaid) == 0)
                throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
            
            // All three sources are resolved before PreventDisposing. A failure on any one of them
            // stops the call before the metric is recorded.
            var orderSource = GetOrderSource(order);
            var donationTypeSource = GetDonationTypeSource(donationType);
            var paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddDonation", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
                // The sum and the isProcessed flag are passed through unchecked. Range validation
                // of donationSum is not done in this method.
                var paymentItem = AddDonation(userSource, orderSource, donationTypeSource, paymentTypeSource,  additionalData, isProcessed, donationSum);
                var projector = new Projector();
                // The order source is passed to the projector along with the payment item, unlike
                // the other projections here, which take a single argument.
                return projector.CreateFrom(paymentItem, orderSource);
            }
        }

        void IOperationServiceInternal.DeleteDonation(ICredentials credentials, IOrder order, IPaymentItem paymentItem)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            if (paymentItem == null)
                throw new ArgumentNullException(nameof(paymentItem));
            if (((plugin.AllowedOperations) & AllowedOperations.Payments) == 0)
                throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
            
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteDonation", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
                // The payment item is passed as received rather than resolved to a source, unlike
                // the order.
                DeleteDonation(userSource, orderSource, paymentItem);
            }
        }
#endif
        #endregion

        #region HideFromOlap
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(ICredentials credentials, IOrder order)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(order == null)
                throw new ArgumentNullException(nameof(order));
            // Refused from event-handler services. The order is resolved afterwards, so a handler
            // call fails before any lookup.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
                DeleteOrderAndHideItemsFromOlap(userSource, orderSource);
            }
        }

        void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if(delivery == null)
                throw new ArgumentNullException(nameof(delivery));
            if(cancelCause == null)
                throw new ArgumentNullException(nameof(cancelCause));
            // Refused from event-handler services before the delivery and cancel cause are
            // resolved.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
            
            // Both the delivery and the cancel cause are resolved before PreventDisposing, so a
            // bad cause stops the call before metrics are recorded.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
                CancelNewDeliveryAndHideItemsFromOlap(userSource, deliverySource, cancelCauseSource);
            }
        }
#endif

        #endregion
        
        #region CafeSessionManagement
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.OpenCafeSession(ICredentials credentials)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Opening a cafe session is gated by the Payments licence bit, the same one as the
            // prepay and donation operations.
            if (((plugin.AllowedOperations) & AllowedOperations.Payments) == 0)
                throw new LicenseRestrictionException("Method “OpenCafeSession” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “OpenCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("OpenCafeSession", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCafeSession operation", plugin.Name);
                OpenCafeSession(userSource);
            }
        }

        void IOperationServiceInternal.CloseCafeSession(ICredentials credentials)
        {
            if(credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Closing is gated by the same Payments bit as opening, so a plugin that can open a
            // session can also close it.
            if (((plugin.AllowedOperations) & AllowedOperations.Payments) == 0)
                throw new LicenseRestrictionException("Method “CloseCafeSession” isn't licensed.");
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CloseCafeSession” cannot be called using operation service of notification event handler, use default operation service.");
            
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CloseCafeSession", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CloseCafeSession operation", plugin.Name);
                CloseCafeSession(userSource);
            }
        }
#endif
        
        #endregion
        
        #region Printing
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.CafeSessionsPrintersAndReceipts.cs
        IPrinterRef IOperationServiceInternal.TryGetBillPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            // Printer lookups are refused from event-handler services. This check runs before the
            // section is resolved.
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetBillPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // The section is optional. Null is passed on as null, and what the printer service
            // does with a null section is up to it.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetBillPrinter", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                var printerRef = PrinterService.TryGetBillPrinter(sectionSource, checkIsConfigured);
                return projector.CreateFrom(printerRef);
            }
        }
        
        IPrinterRef IOperationServiceInternal.TryGetDocumentPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetDocumentPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // The section is optional. Null is passed through unresolved.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetDocumentPrinter", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                var printerRef = PrinterService.TryGetDocumentPrinter(sectionSource, checkIsConfigured);
                return projector.CreateFrom(printerRef);
            }
        }

        IPrinterRef IOperationServiceInternal.TryGetStickerPrinter(IRestaurantSection section, bool checkIsConfigured)
        {
            if(extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “TryGetStickerPrinter” cannot be called using operation service of notification event handler, use default operation service.");

            // The section is optional. Null is passed through unresolved.
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetStickerPrinter", new Dictionary<string, object>
			{
                { "ApiVersion", "V7" },
                { "Plugin.name", plugin.Name },
				{"Plugin.version", plugin.Version }
            });    
                var projector = new Projector();
                var printerRef = PrinterService.TryGetStickerPrinter(sectionSource, checkIsConfigured);
                return projector.CreateFrom(printerRef);
            }
        }
#endif
        #endregion PrintingRegion
    }
}
