extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using JetBrains.Annotations;

using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;

using ExtensionPoints = IxteMex.Api.ExtensionPoints;
using IDiscountCard = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard;
using IDiscountType = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType;
using IPaymentType = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType;
using IPreliminaryOrder = IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IPriceCategory = IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory;
using ISelectiveDiscountItemSettings = IxteMexApiV9::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	[JetBrains.Annotations.UsedImplicitly]
	[SuppressMessage("ReSharper", "AccessToDisposedClosure")]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject,
#pragma warning disable CS0618
		IOperationServiceInternal
#pragma warning restore CS0618
	{

		/// <summary>
		/// Every explicit member here follows the same order. It records a telemetry tag set,
		/// writes a trace line, checks arguments, enforces any license and calling-context limits,
		/// and resolves the API objects to their source entities. Only then does it enter
		/// PreventDisposing for the actual work. Because telemetry is recorded first, calls that
		/// later fail on validation are still counted.
		/// </summary>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			// The tags carry the API version string and the calling plugin's name and version.
			// Keep "ApiVersion" as "V9" in every member so counts group consistently across this
			// class.
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetPreliminaryOrders", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method GetPreliminaryOrders");
			// PreventDisposing is held only around the core call and the projection of its result.
			// The service therefore stays usable for the whole time the returned data is being
			// built.
			using (PreventDisposing())
			{
				// One projector is created per call and reused for every item in the list, rather
				// than one per element.
				var projector = new Data.Projector();
				// The list is materialized with ToList before the using block ends. The projection
				// therefore runs while disposal is still prevented, and the count in the trace
				// line is final.
				var result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetPreliminaryOrders with {result.Count} items");
				return result;
			}
		}

		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method GetPreliminaryOrderById with argument(s) id={id} ");
			using (PreventDisposing())
			{
				var result = new Data.Projector().CreateFrom(GetPreliminaryOrderById(id));
				Log.Trace($"End method GetPreliminaryOrderById with {result}");
				return result;
			}
		}

		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method TryGetPreliminaryOrderById with argument(s) id={id} ");
			using (PreventDisposing())
			{
				var result = new Data.Projector().CreateFrom(TryGetPreliminaryOrderById(id));
				Log.Trace($"End method TryGetPreliminaryOrderById with {result}");
				return result;
			}
		}

		IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder([JetBrains.Annotations.CanBeNull] String number, [JetBrains.Annotations.CanBeNull] String originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("CreatePreliminaryOrder", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			// The null-conditional Count keeps this trace line from throwing when products is
			// null, so the start of the call is logged before the null check rejects it.
			Log.Trace($"Start method CreatePreliminaryOrder with argument(s) number={number} originName={originName} products within {products?.Count()} items ");
			// Number and origin name may be null and are passed through unchecked; only the
			// product list is required.
			if (products == null)
				throw new ArgumentNullException(nameof(products));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
				Log.Trace($"End method CreatePreliminaryOrder with {result}");
				return result;
			}
		}

		void IOperationServiceInternal.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("DeletePreliminaryOrder", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method DeletePreliminaryOrder with argument(s) order={order} ");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// The order is resolved to its source entity before PreventDisposing is entered. A
			// failure to resolve it therefore throws before the debug line and the core call.
			var orderEntity = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", plugin.Name);
				DeletePreliminaryOrder(orderEntity);
				Log.Trace("End method DeletePreliminaryOrder");
			}
		}

		void IOperationServiceInternal.ChangePreliminaryOrder(IPreliminaryOrder order, String newNumber, String newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("ChangePreliminaryOrder", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method ChangePreliminaryOrder with argument(s) order={order} newNumber={newNumber} newOriginName={newOriginName} newProducts within {newProducts?.Count()} items ");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// Only the order and the new product list are required. The new number and origin name
			// are passed through unchecked, including null.
			if (newProducts == null)
				throw new ArgumentNullException(nameof(newProducts));
			var orderEntity = GetPreliminaryOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", plugin.Name);
				ChangePreliminaryOrder(orderEntity, newNumber, newOriginName, newProducts);
				Log.Trace("End method ChangePreliminaryOrder");
			}
		}

		void IOperationServiceInternal.EnablePreliminaryOrdersScreen()
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("EnablePreliminaryOrdersScreen", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace("Start method EnablePreliminaryOrdersScreen");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", plugin.Name);
				EnablePreliminaryOrdersScreen();
				Log.Trace("End method EnablePreliminaryOrdersScreen");
			}
		}

		IDiscountCard IOperationServiceInternal.SearchDiscountCardByNumber(String cardNumber)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("SearchDiscountCardByNumber", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method SearchDiscountCardByNumber with argument(s) cardNumber={cardNumber} ");
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling SearchDiscountCardByNumber operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(SearchDiscountCardByNumber(cardNumber));
				Log.Trace($"End method SearchDiscountCardByNumber with {result}");
				return result;
			}
		}

		/// <summary>
		/// A null price category or discount type is passed on as null instead of being resolved.
		/// </summary>
		IDiscountCard IOperationServiceInternal.CreateDiscountCard([JetBrains.Annotations.CanBeNull] String cardNumber, [JetBrains.Annotations.CanBeNull] String ownerName, [JetBrains.Annotations.CanBeNull] IPriceCategory priceCategory, [JetBrains.Annotations.CanBeNull] IDiscountType discountType)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("CreateDiscountCard", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method CreateDiscountCard with argument(s) cardNumber={cardNumber} ownerName={ownerName} priceCategory={priceCategory} discountType={discountType} ");
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			// Discount cards may only be created through the default operation service. A service
			// handed to a notification event handler is rejected here, after the null checks and
			// before any entity lookup.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CreateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The source lookup runs only for a supplied object, so an omitted price category
			// never reaches GetPriceCategorySource.
			var priceCategoryEntity = priceCategory is null ? null : GetPriceCategorySource(priceCategory);
			var discountTypeEntity = discountType is null ? null : GetDiscountTypeSource(discountType);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateDiscountCard operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(CreateDiscountCard(cardNumber, ownerName, priceCategoryEntity, discountTypeEntity));
				Log.Trace($"End method CreateDiscountCard with {result}");
				return result;
			}
		}

		IDiscountCard IOperationServiceInternal.UpdateDiscountCard(Guid id, [JetBrains.Annotations.CanBeNull] String ownerName, [JetBrains.Annotations.CanBeNull] IPriceCategory priceCategory, [JetBrains.Annotations.CanBeNull] IDiscountType cardDiscountType)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("UpdateDiscountCard", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method UpdateDiscountCard with argument(s) id={id} ownerName={ownerName} priceCategory={priceCategory} cardDiscountType={cardDiscountType} ");
			// The card id is a value type and is not checked here. Only the owner name is
			// required, and the price category and discount type stay optional as in
			// CreateDiscountCard.
			if (ownerName == null)
				throw new ArgumentNullException(nameof(ownerName));
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “UpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var priceCategoryEntity = priceCategory is null ? null : GetPriceCategorySource(priceCategory);
			var discountTypeEntity = cardDiscountType is null ? null : GetDiscountTypeSource(cardDiscountType);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDiscountCard operation", plugin.Name);
				var result = new Data.Projector().CreateFrom(UpdateDiscountCard(id, ownerName, priceCategoryEntity, discountTypeEntity));
				Log.Trace($"End method UpdateDiscountCard with {result}");
				return result;
			}
		}

#if REPEAT_OF_OperationServiceInternal_AddClientToOrder // a repeat: OperationServiceInternal.AddClientToOrder is built in OperationServiceInternal.AddAndRemoveOrderClient.cs
		Boolean IOperationServiceInternal.AddClientToOrder(IOrder order, IClient client, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddClientToOrder", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			// Credentials are deliberately left out of the trace line even though they are an
			// argument.
			Log.Trace($"Start method AddClientToOrder with argument(s) order={order} client={client} ");
			// Credentials are checked before order and client. With several null arguments, the
			// exception names credentials first.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (client == null)
				throw new ArgumentNullException(nameof(client));
			// Order and client are resolved outside PreventDisposing, but the user is resolved
			// from the credentials inside it, next to the core call.
			var orderEntity = GetOrderSource(order);
			var clientEntity = GetClientSource(client);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", plugin.Name);
				// The boolean result is returned as reported by the core call, with no projection.
				var result = AddClientToOrder(user, orderEntity, clientEntity);
				Log.Trace($"End method AddClientToOrder with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveOrderClient // a repeat: OperationServiceInternal.RemoveOrderClient is built in OperationServiceInternal.AddAndRemoveOrderClient.cs
		Boolean IOperationServiceInternal.RemoveOrderClient(IOrder order, IClient client, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("RemoveOrderClient", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method RemoveOrderClient with argument(s) order={order} client={client} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (client == null)
				throw new ArgumentNullException(nameof(client));
			var orderEntity = GetOrderSource(order);
			var clientEntity = GetClientSource(client);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", plugin.Name);
				var result = RemoveOrderClient(user, orderEntity, clientEntity);
				Log.Trace($"End method RemoveOrderClient with {result}");
				return result;
			}
		}
#endif

		void IOperationServiceInternal.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("AddBraratroCardReferrerToOrder", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method AddBraratroCardReferrerToOrder with argument(s) order={order} referrerId={referrerId} ");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// Referrer assignment is allowed only through the default operation service, not from
			// notification event handlers.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “AddBraratroCardReferrerToOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddBraratroCardReferrerToOrder operation", plugin.Name);
				AddBraratroCardReferrerToOrder(orderEntity, referrerId);
				Log.Trace("End method AddBraratroCardReferrerToOrder");
			}
		}

		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetActivePaymentTypes(String paymentSystemKey)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("GetActivePaymentTypes", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method GetActivePaymentTypes with argument(s) paymentSystemKey={paymentSystemKey} ");
			if (paymentSystemKey == null)
				throw new ArgumentNullException(nameof(paymentSystemKey));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActivePaymentTypes operation", plugin.Name);
				var projector = new Data.Projector();
				// The list holds only the types returned for the given payment system key. An
				// empty result gives an empty list, never null from this method.
				var result = GetActivePaymentTypes(paymentSystemKey).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetActivePaymentTypes with {result.Count} items");
				return result;
			}
		}

		/// <summary>
		/// Only the order is resolved to a source entity; the discount item is passed to the core
		/// call as received. The parameter names are capitalized and nameof keeps them in the
		/// exception text.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationServiceInternal.TryGetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetSelectiveDiscountItemSettings", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method TryGetSelectiveDiscountItemSettings with argument(s) Order={Order} DiscountItem={DiscountItem} ");
			if (Order == null)
				throw new ArgumentNullException(nameof(Order));
			if (DiscountItem == null)
				throw new ArgumentNullException(nameof(DiscountItem));
			var orderEntity = GetOrderSource(Order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetSelectiveDiscountItemSettings operation", plugin.Name);
				// This result is returned without going through the projector, unlike the other
				// lookups here.
				var result = GetSelectiveDiscountItemSettings(orderEntity, DiscountItem);
				Log.Trace($"End method TryGetSelectiveDiscountItemSettings with {result}");
				return result;
			}
		}

		IClient IOperationServiceInternal.TryGetClientByPhone(String phone, ICredentials credentials)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetClientByPhone", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			// The phone is logged but the credentials are not.
			Log.Trace($"Start method TryGetClientByPhone with argument(s) phone={phone} ");
			// As in the other credentialed calls, credentials are checked before the lookup key.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (phone == null)
				throw new ArgumentNullException(nameof(phone));
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// The user is resolved inside PreventDisposing, so a credentials failure surfaces
				// after the call has been counted and logged.
				var result = new Data.Projector().CreateFrom(TryGetClientByPhone(user, phone));
				Log.Trace($"End method TryGetClientByPhone with {result}");
				return result;
			}
		}

		IClient IOperationServiceInternal.TryGetClientByCardNumber(String cardNumber, ICredentials credentials)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("TryGetClientByCardNumber", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method TryGetClientByCardNumber with argument(s) cardNumber={cardNumber} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (cardNumber == null)
				throw new ArgumentNullException(nameof(cardNumber));
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				var result = new Data.Projector().CreateFrom(TryGetClientByCardNumber(user, cardNumber));
				Log.Trace($"End method TryGetClientByCardNumber with {result}");
				return result;
			}
		}

		/// <summary>
		/// This member still records telemetry and is subject to the same license and context
		/// limits as UnprocessPayment.
		/// </summary>
		[Obsolete("Use OperationService.ProcessPayment instead of this.")]
		void IOperationServiceInternal.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("ProcessPrepay", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method ProcessPrepay with argument(s) order={order} paymentItem={paymentItem} chequeAdditionalInfo={chequeAdditionalInfo} organizationDetailsInfo={organizationDetailsInfo} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			// The license check comes before the calling-context check. A plugin without the
			// PaymentExecuting licence flag gets LicenseRestrictionException even when it calls
			// from a notification handler.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
			{
				throw new LicenseRestrictionException("Method “ProcessPrepay” isn't licensed.");
			}
			// Prepayment is refused from notification event handlers; only the default operation
			// service may run it.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “ProcessPrepay” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The order entity is resolved only after both the license and the context checks have
			// passed.
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ProcessPrepay operation", plugin.Name);
				// The payment item and the cheque and organization details are passed to the core
				// call as received. Only the order is resolved to an entity, and the cheque and
				// organization details are not null-checked.
				ProcessPrepay(user, orderEntity, paymentItem, chequeAdditionalInfo, organizationDetailsInfo);
				Log.Trace("End method ProcessPrepay");
			}
		}

		void IOperationServiceInternal.UnprocessPayment(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, Boolean isReturnUnfiscalWhenCannotReturnFiscal)
		{
			Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("UnprocessPayment", new Dictionary<string, Object>
			{
				{ "ApiVersion", "V9" } ,
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version }
			});
			Log.Trace($"Start method UnprocessPayment with argument(s) order={order} paymentItem={paymentItem} chequeAdditionalInfo={chequeAdditionalInfo} isReturnUnfiscalWhenCannotReturnFiscal={isReturnUnfiscalWhenCannotReturnFiscal} ");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (paymentItem == null)
				throw new ArgumentNullException(nameof(paymentItem));
			// Payment reversal needs the same PaymentExecuting licence flag as prepayment, and
			// it is checked in the same order.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
			{
				throw new LicenseRestrictionException("Method “UnprocessPayment” isn't licensed.");
			}
			// Reversal is likewise restricted to the default operation service.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “UnprocessPayment” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var orderEntity = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling UnprocessPayment operation", plugin.Name);
				// The flag for falling back to a non-fiscal return when a fiscal return is
				// impossible is passed through unchanged. This method does not interpret it.
				UnprocessPayment(user, orderEntity, paymentItem, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal);
				Log.Trace("End method UnprocessPayment");
			}
		}
	}
}
