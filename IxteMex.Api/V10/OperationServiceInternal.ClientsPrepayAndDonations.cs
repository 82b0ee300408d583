/*
 * Explicit implementations of IOperationServiceInternal for API version V10, covering order
 * clients, client lookup, payment types, selective discount settings, prepay, payment reversal,
 * donations and deletion or cancellation of orders and deliveries. Each method follows one
 * sequence: make a request id, record a metric tagged with the API version and the plugin name and
 * version, write a start trace, then run its guards. It then converts the API objects it was given
 * through the matching Get*Source call. Inside the scope returned by PreventDisposing, it resolves
 * the user from the credentials where it has them and calls the private overload of the same name.
 * Results are converted back through a Projector where needed, and an end trace carrying the same
 * request id is written.
 */
using System;
using System.Linq;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMex.Api.Exceptions;
using Brarovo.Telemetry;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// The credentials are resolved to a user, and the order and client are converted, before
		/// the inner RemoveOrderClient is called. Its boolean result is logged and returned
		/// unchanged.
		/// </summary>
		bool IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, ICredentials credentials)
		{
			// The same id appears in the start and end traces, so the two lines of one call can be
			// matched in the log.
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RemoveOrderClient", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			// The start trace runs before the null checks, so it reads the ids through ?. to avoid
			// failing on a null argument before the proper ArgumentNullException is thrown.
			Log.Trace("Start method RemoveOrderClient from plugin “{0}” with argument(s) order=\"{1}\" client=\"{2}\" ({3})".FormatWith(plugin.Name, order?.Id, client?.Id, requestId));
			// The checks run in a fixed order, so when several arguments are null the credentials
			// exception wins. For example, with both credentials and order null, the caller sees
			// "credentials".
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (client == null) throw new ArgumentNullException(nameof(client));
			// The order and client are converted outside the PreventDisposing scope; only the user
			// lookup and the operation itself run inside it.
			var orderEntity = GetOrderSource(order);
			var clientEntity = GetClientSource(client);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
				var result = RemoveOrderClient(user, orderEntity, clientEntity);
				Log.Trace("End method RemoveOrderClient from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, result, requestId));
				return result;
			}
		}

		/// <summary>
		/// This method takes no credentials and resolves no user. The referrer id is passed
		/// unchecked, so Guid.Empty reaches the inner overload as is.
		/// </summary>
		void IOperationServiceInternal.AddBraratroCardReferrerToOrder
		(
			IOrder order,
			Guid referrerId
		)
		{
			var requestId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method AddBraratroCardReferrerToOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" referrerId=\"{referrerId}\" ({requestId})");

			if (order == null) throw new ArgumentNullException(nameof(order));
			
			// Only the default operation service may call this. Any extensionPoint other than
			// None, meaning a service handed to an event handler, throws before the order is
			// converted.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(AddBraratroCardReferrerToOrder)}” cannot be called using operation service of notification event handler, use default operation service.");
				
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
				AddBraratroCardReferrerToOrder(orderEntity, referrerId);
				Log.Trace($"End method {nameof(AddBraratroCardReferrerToOrder)} from plugin “{plugin.Name}” ({requestId})");
			}
		}

		/// <summary>
		/// This method has no credentials and no extension-point guard. It returns the active
		/// payment types for the key, each converted through the Projector.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(string paymentSystemKey)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetActivePaymentTypes", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method GetActivePaymentTypes from plugin “{0}” with argument(s) paymentSystemKey=\"{1}\" ({2})".FormatWith(plugin.Name, paymentSystemKey, requestId));
			if (paymentSystemKey == null) throw new ArgumentNullException("paymentSystemKey");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
				// One Projector is created and reused for every element of the sequence.
				var projector = new Projector();
				// ToList forces the projection while still inside the PreventDisposing scope, so
				// no deferred enumeration runs after the scope is left. An empty source yields an
				// empty list, and the end trace logs a count of 0.
				var result = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace("End method GetActivePaymentTypes from plugin “{0}” with {1} items ({2})".FormatWith(plugin.Name, result.Count, requestId));
				return result;
			}
		}

		/// <summary>
		/// The parameters are capitalised, so nameof yields "Order" and "DiscountItem" in the
		/// exceptions. The discount item is passed to GetSelectiveDiscountItemSettings without
		/// conversion, and its result is returned without projection.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings
		(
			IOrder Order, 
			IDiscountItem DiscountItem
		)
		{
			var requestId = Guid.NewGuid();
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings", new System.Collections.Generic.Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			// The discount item is logged as the object itself rather than by its Id, unlike the
			// order.
			Log.Trace("Start method TryGetSelectiveDiscountItemSettings from plugin “{0}” with argument(s) Order=\"{1}\" DiscountItem=\"{2}\" ({3})".FormatWith(plugin.Name, Order?.Id, DiscountItem, requestId));

			if (Order == null) throw new ArgumentNullException(nameof(Order));
			if (DiscountItem == null) throw new ArgumentNullException(nameof(DiscountItem));
			
			var orderEntity = GetOrderSource(Order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
				var result = GetSelectiveDiscountItemSettings(orderEntity, DiscountItem);
				Log.Trace("End method TryGetSelectiveDiscountItemSettings from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, result, requestId));
				return result;
			}
		}

		/// <summary>
		/// The lookup requires credentials and uses the resolved user. The returned value is
		/// converted through a new Projector before it is traced and returned.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByPhone(string phone, ICredentials credentials)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetClientByPhone", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method TryGetClientByPhone from plugin “{0}” with argument(s) phone=\"{1}\" ({2})".FormatWith(plugin.Name, phone, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			// Only null is rejected here; an empty phone string still reaches the inner lookup.
			if (phone == null) throw new ArgumentNullException("phone");
			using (PreventDisposing())
			{
				var userEntity = GetUser(credentials);
				var client = new Projector().CreateFrom(TryGetClientByPhone(userEntity, phone));
				Log.Trace("End method TryGetClientByPhone from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, client, requestId));
				return client;
			}
		}

		/// <summary>
		/// This mirrors TryGetClientByPhone but searches by card number. Only a null card number is
		/// rejected before the lookup runs.
		/// </summary>
		IClient IOperationServiceInternal.TryGetClientByCardNumber(string cardNumber, ICredentials credentials)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetClientByCardNumber", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method TryGetClientByCardNumber from plugin “{0}” with argument(s) cardNumber=\"{1}\" ({2})".FormatWith(plugin.Name, cardNumber, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (cardNumber == null) throw new ArgumentNullException("cardNumber");
			using (PreventDisposing())
			{
				var userEntity = GetUser(credentials);
				var client = new Projector().CreateFrom(TryGetClientByCardNumber(userEntity, cardNumber));
				Log.Trace("End method TryGetClientByCardNumber from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, client, requestId));
				return client;
			}
		}

		/// <summary>
		/// The guards run in this order: null checks, then the licence check, then the
		/// extension-point check. The cheque and organization details are not checked and are
		/// passed through as given. The payment item is passed without conversion; only the order
		/// goes through GetOrderSource.
		/// </summary>
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ProcessPrepay", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method ProcessPrepay from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" organizationDetailsInfo=\"{4}\" ({5})".FormatWith(plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, organizationDetailsInfo, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			// AllowedOperations is a flag set. Masking it with PaymentExecuting gives zero exactly
			// when that flag is absent, and then the call is refused before any entity is
			// converted. For example, a plugin holding other flags but not PaymentExecuting fails
			// here.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
			// Prepay, like the other payment operations in this file except AddDonation, is
			// refused from any event handler's operation service.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
				ProcessPrepay(user, orderEntity, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
				Log.Trace("End method ProcessPrepay from plugin “{0}” ({1})".FormatWith(plugin.Name, requestId));
			}
		}

		/// <summary>
		/// These are the same guards as ProcessPrepay. The isReturnUnfiscalWhenCannotReturnFiscal
		/// flag is forwarded unchanged to the inner UnprocessPayment.
		/// </summary>
		void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("UnprocessPayment", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method UnprocessPayment from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" chequeAdditionalInfo=\"{3}\" isReturnUnfiscalWhenCannotReturnFiscal=\"{4}\" ({5})".FormatWith(plugin.Name, order?.Id, paymentItem?.Id, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
				UnprocessPayment(user, orderEntity, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
				Log.Trace("End method UnprocessPayment from plugin “{0}” ({1})".FormatWith(plugin.Name, requestId));
			}
		}

		/// <summary>
		/// The additional data and guest are optional as far as these guards go. The guest is
		/// passed without conversion, while the order, donation type and payment type are each
		/// converted first.
		/// </summary>
		IPaymentItem IOperationServiceInternal.AddDonation(IOrder order, IDonationType donationType, IPaymentType paymentType, IPaymentItemAdditionalData additionalData, bool isProcessed, decimal donationSum, ICredentials credentials, IOrderGuestItem guest)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddDonation", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method AddDonation from plugin “{0}” with argument(s) order=\"{1}\" donationType=\"{2}\" paymentType=\"{3}\" additionalData=\"{4}\" isProcessed=\"{5}\" donationSum=\"{6}\" guest=\"{7}\" ({8})".FormatWith(plugin.Name, order?.Id, donationType?.Id, paymentType?.Id, additionalData, isProcessed, donationSum, guest?.Id, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (donationType == null) throw new ArgumentNullException("donationType");
			if (paymentType == null) throw new ArgumentNullException("paymentType");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “AddDonation” isn't licensed.");
			// Unlike the other guarded methods, AddDonation is also allowed from a handler whose
			// extensionPoint includes the ProcessPayment bit. For example, ProcessPayment alone
			// passes, because masking leaves a non-zero value. A non-None value without that bit
			// throws, and the message names the offending extension point.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ProcessPayment) == 0)
				throw new InvalidOperationException($"Method “AddDonation” cannot be called using operation service of {extensionPoint} event handler.");
			var orderEntity = GetOrderSource(order);
			var donationTypeEntity = GetDonationTypeSource(donationType);
			var paymentTypeEntity = GetPaymentTypeSource(paymentType);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddDonation operation", plugin.Name);
				// The projector receives the order entity as well as the new payment item, so the
				// returned item is built in the context of that order.
				var result = new Projector().CreateFrom(AddDonation(user, orderEntity, donationTypeEntity, paymentTypeEntity, additionalData, isProcessed, donationSum, guest), orderEntity);
				Log.Trace("End method AddDonation from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, result, requestId));
				return result;
			}
		}

		/// <summary>
		/// This method needs the PaymentExecuting licence and the default operation service. The
		/// payment item is passed as given, and only the order is converted.
		/// </summary>
		void IOperationServiceInternal.DeleteDonation(IOrder order, IPaymentItem paymentItem, ICredentials credentials)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DeleteDonation", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method DeleteDonation from plugin “{0}” with argument(s) order=\"{1}\" paymentItem=\"{2}\" ({3})".FormatWith(plugin.Name, order?.Id, paymentItem?.Id, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0) throw new LicenseRestrictionException("Method “DeleteDonation” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “DeleteDonation” cannot be called using operation service of notification event handler, use default operation service.");
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteDonation operation", plugin.Name);
				DeleteDonation(user, orderEntity, paymentItem);
				Log.Trace("End method DeleteDonation from plugin “{0}” ({1})".FormatWith(plugin.Name, requestId));
			}
		}

		/// <summary>
		/// This method has no licence check, unlike the payment operations. It still requires
		/// credentials and the default operation service.
		/// </summary>
		void IOperationServiceInternal.DeleteOrderAndHideItemsFromOlap(IOrder order, ICredentials credentials)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DeleteOrderAndHideItemsFromOlap", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method DeleteOrderAndHideItemsFromOlap from plugin “{0}” with argument(s) order=\"{1}\" ({2})".FormatWith(plugin.Name, order?.Id, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (order == null) throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “DeleteOrderAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrderAndHideItemsFromOlap operation", plugin.Name);
				DeleteOrderAndHideItemsFromOlap(user, orderEntity);
				Log.Trace("End method DeleteOrderAndHideItemsFromOlap from plugin “{0}” ({1})".FormatWith(plugin.Name, requestId));
			}
		}

		/// <summary>
		/// Both the delivery and the cancel cause are converted before entering the
		/// PreventDisposing scope. A failure in either conversion therefore happens before the user
		/// is resolved.
		/// </summary>
		void IOperationServiceInternal.CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials)
		{
			var requestId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CancelNewDeliveryAndHideItemsFromOlap", new Dictionary<string, object>
			{
				{ "ApiVersion", "V10"},
				{ "Plugin.name", plugin.Name},
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method CancelNewDeliveryAndHideItemsFromOlap from plugin “{0}” with argument(s) delivery=\"{1}\" cancelCause=\"{2}\" ({3})".FormatWith(plugin.Name, delivery?.Id, cancelCause?.Id, requestId));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (cancelCause == null) throw new ArgumentNullException("cancelCause");
			// The same default-service rule applies here: any extensionPoint other than None is
			// rejected.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “CancelNewDeliveryAndHideItemsFromOlap” cannot be called using operation service of notification event handler, use default operation service.");
			var deliveryEntity = GetDeliveryOrderSource(delivery);
			var cancelCauseEntity = GetDeliveryCancelCauseSource(cancelCause);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDeliveryAndHideItemsFromOlap operation", plugin.Name);
				CancelNewDeliveryAndHideItemsFromOlap(user, deliveryEntity, cancelCauseEntity);
				Log.Trace($"End method CancelNewDeliveryAndHideItemsFromOlap from plugin “{plugin.Name}” ({requestId})");
			}
		}
	}
}
