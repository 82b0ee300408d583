extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Configuration;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;

using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using ProductType = IxteMexApiV6::IxteMex.Api.Data.Assortment.ProductType;
using V6 = IxteMexApiV6::IxteMex.Api.V6;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
	{
		#region API V6

		#region IPreliminaryOrderService members

		// a repeat: the built copy stands in OperationService.PreliminaryOrders.cs
#if REPEAT_OF_OperationService_10_2
		private PreliminaryOrderModifierItem ConvertPreliminaryOrderModifierItem(IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects.PreliminaryOrderItemModifier modifierItem)
		{
			if (modifierItem == null)
				throw new ArgumentNullException("modifierItem");

			// Amount must be within 1 to 99 inclusive.
			if (modifierItem.Amount < 1)
				throw new Api.Exceptions.ConstraintViolationException("Modifier item amount {0} is too small, it must be greater than zero.", modifierItem.Amount);

			if (modifierItem.Amount > 99)
				throw new Api.Exceptions.ConstraintViolationException("Modifier item amount {0} is too large, it cannot be greater than {1}.", modifierItem.Amount, 99);

			// Child modifiers accept only modifier products; simple modifiers accept dishes,
			// modifiers or goods.
			if (modifierItem.IsChildModifier)
			{
				if (modifierItem.Dish.Type != ProductType.Modifier)
					throw new Api.Exceptions.ConstraintViolationException("Unsupported product type '{0}' of child modifier item's dish. Only '{1}' product type allowed.", modifierItem.Dish.Type, ProductType.Modifier);
			}
			else if (modifierItem.Dish.Type.NotIn(ProductType.Dish, ProductType.Modifier, ProductType.Goods))
				throw new Api.Exceptions.ConstraintViolationException("Unsupported product type '{0}' of simple modifier item's dish. Only '{1}', '{2}' and '{3}' product types allowed.", modifierItem.Dish.Type, ProductType.Dish, ProductType.Modifier, ProductType.Goods);

			return new PreliminaryOrderModifierItem(GetProductSource(modifierItem.Dish), modifierItem.Amount, modifierItem.IsChildModifier);
		}
#endif

		// a repeat: the built copy stands in OperationService.PreliminaryOrders.cs
#if REPEAT_OF_OperationService_10_2
		private static void EnablePreliminaryOrdersScreen()
		{
			Services.PreliminaryOrders.EnablePreliminaryOrdersScreen();
		}
#endif

		#endregion

		#region IDiscountService members

		private static IDiscountCard SearchDiscountCardByNumber(string cardNumber)
		{
			return Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
		}

		private static IDiscountCard CreateDiscountCard(string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
		{
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			// Exactly one of price category or discount type must be given; both or neither is
			// rejected.
			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			// Card number is limited to 60 characters and must pass the card number format check
			// before any lookup.
			V6.Editors.EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
			V6.Editors.EditSessionWriter.CheckCardNumber(cardNumber);

			// Card numbers are unique; creating a card with an existing number fails and reports
			// the existing card id.
			var existingCard = Services.Discounts.GetCardInfo(cardNumber) as IDiscountCard;
			if (existingCard != null)
				throw new InvalidOperationException(string.Format("Discount card with number {0} already exists: {1}", cardNumber, existingCard.Id));

			// A discount type that is not an ICardDiscountType is passed as null.
			var newCard = Services.DataFactory.CreateDiscountCard(cardNumber, ownerName, priceCategory, cardDiscountType as ICardDiscountType);

			// The card is queued for sending to the server under a fresh task id; the returned
			// object is the local instance.
			SendDiscountCardToServer(newCard);

			return newCard;
		}

		private static IDiscountCard UpdateDiscountCard(Guid id, string cardNumber, string ownerName, IClientPriceCategory priceCategory, IBaseDiscountType cardDiscountType)
		{
			if (cardNumber == null)
				throw new ArgumentNullException("cardNumber");
			if (ownerName == null)
				throw new ArgumentNullException("ownerName");
			if (priceCategory != null && cardDiscountType != null)
				throw new InvalidOperationException("Discount card can have either a discount type or price category.");
			if (priceCategory == null && cardDiscountType == null)
				throw new InvalidOperationException("Discount card must have either a discount type or price category.");

			V6.Editors.EditSessionWriter.PrecheckStringPropertyConstraints(cardNumber, "cardNumber", true, 60);
			V6.Editors.EditSessionWriter.CheckCardNumber(cardNumber);

			var discountCard = Services.ServerEntities.TryGet<IDiscountCard>(id);
			if (discountCard == null)
				throw new ArgumentException(string.Format("Discount card with id {0} doesn't exist.", id), "id");

			// The card number is validated but not written by Update; only owner, discount type
			// and price category change.
			discountCard.Update(ownerName, cardDiscountType as ICardDiscountType, priceCategory);

			SendDiscountCardToServer(discountCard);

			return discountCard;
		}

		private static void SendDiscountCardToServer(IDiscountCard discountCard)
		{
			Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(new ByValueSaveOrUpdateEntity(Guid.NewGuid(), ObjectType.DiscountCard, discountCard.Id, new ByValue<PersistedEntity>(discountCard.ConvertTo())));
		}

		// a repeat: the built copy stands in OperationService.PreliminaryOrders.cs
#if REPEAT_OF_OperationService_10_2
		private static void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IClientPriceCategory priceCategory, IDiscountCardInfo discountCard,
											  AuthCard authCard, Guid clientId)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException("orderBuilder");

			// A null price category is passed through to clear the applied category on the order.
			var appliedPriceCategory = priceCategory != null ?
				Services.DataFactory.GetAppliedPriceCategory(priceCategory, discountCard, authCard, clientId) : null;
			Services.Orders.AssignPriceCategory(orderBuilder, appliedPriceCategory);
		}
#endif

		private bool AddClientToOrder(IUser user, IBaseOrderEntity order, ICustomer client)
		{
			// The order is locked for the whole read-modify-save sequence; CheckLock fails the
			// call if the lock was not obtained.
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);

				if (client.IsDeleted)
					throw new Api.Exceptions.EntityUsingException(client.Id, "Client is deleted.");
				if (client.InBlackList)
					throw new Api.Exceptions.EntityUsingException(client.Id, "Client in blacklist.");

				var authData = Services.DataFactory.CreateAuthData(user);

				IDiscountCard discountCard = null;
				if (!string.IsNullOrWhiteSpace(client.CardNumber))
					discountCard = Services.Discounts.GetCardInfo(client.CardNumber) as IDiscountCard;

				var orderBuilder = order.CreateBuilder();

				V6.Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

				if (discountCard != null && !Services.BraratroCard51.IsEnabled)
				{
					// Cards carrying a discount type take precedence; the price category branch
					// runs only when the card has no type. When BraratroCard51 is enabled neither
					// is applied here and only the customer binding happens.
					if (discountCard.Type != null)
					{
						V6.Editors.EditSessionWriter.CheckAddDiscountPermission(user);
						if (discountCard.Type == null)
							throw new Api.Exceptions.EntityUsingException(discountCard.Id, "discountCard.Type is null.");
						if (!discountCard.Type.IsCard || !discountCard.Type.CanApplyByCardNumber)
							throw new Api.Exceptions.EntityUsingException(discountCard.Id, "discountCard.Type (Id = {0}, Name = {1}) cannot be applied by card number", discountCard.Type.Id, discountCard.Type.Name);
						V6.Editors.EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
						V6.Editors.EditSessionWriter.AddDiscountItem(orderBuilder, discountCard.CreateDiscountItem(DiscountSource.Card, authData, client.Id));
					}
					else if (discountCard.PriceCategory != null)
					{
						V6.Editors.EditSessionWriter.CheckAssignPriceCategoryByCardPermission(user);
						// Reapplying the same price category is rejected instead of silently
						// reassigning it.
						if (orderBuilder.AppliedPriceCategory != null && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
							throw new Api.Exceptions.EntityUsingException(discountCard.PriceCategory.Id, "Price category already assigned the order.");
						AssignPriceCategory(orderBuilder, discountCard.PriceCategory, discountCard, null, client.Id);
					}
				}

				// Customers with discounts that must not coexist are removed before the new
				// customer is bound, so the binding sees the cleaned order.
				V6.Editors.EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(orderBuilder, authData);
				var result = Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, client).Result;
				// For an order whose bill was cancelled without confirmation, confirmed result
				// sums must be recalculated after the change and before saving.
				if (order.BillCancelledWithoutConfirmation)
					ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(orderBuilder);
				// Saving goes through the objects held by the lock taken above; it must stay
				// inside the using block.
				orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);

				return result;
			}
		}

		private bool RemoveOrderClient(IUser user, IBaseOrderEntity order, ICustomer customer)
		{
			using (var orderLock = GetLockSilent(order))
			{
				CheckLock(orderLock);

				V6.Editors.EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, user, null);

				var orderBuilder = order.CreateBuilder();
				// If the customer was not bound to the order nothing else is touched and nothing
				// is saved.
				if (!Services.CustomerToOrderBinding.RemoveCustomerFromOrder(orderBuilder, customer).Result)
					return false;

				// Only the first card discount tied to this customer is removed; any further ones
				// with the same customer id stay.
				var cardDiscountItem = orderBuilder.Discounts.Items.OfType<ICardDiscountItem>().FirstOrDefault(
					di => di.CustomerId == customer.Id);
				if (cardDiscountItem != null)
				{
					Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscountItem, user);
				}

				// Remove price category by card assigned form customer's card
				var priceCategoryByDiscountCard = orderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;
				// The price category is cleared only when it came from this customer's card,
				// leaving one assigned by other means intact.
				if (priceCategoryByDiscountCard != null && priceCategoryByDiscountCard.CustomerId == customer.Id)
				{
					Services.Orders.AssignPriceCategory(orderBuilder, null);
				}

				if (order.BillCancelledWithoutConfirmation)
					ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(orderBuilder);
				orderBuilder.ToBaseOrder().Save(orderLock.LockedObjects);
				return true;
			}
		}

		#endregion

		#region IPresetPaymentsService members

		private static IEnumerable<IPaymentType> GetActivePaymentTypes(IExternalPaymentProcessor processor)
		{
			if (processor == null) throw new ArgumentNullException("processor");

			// Only payment types whose payment system name matches the processor key exactly,
			// case-sensitively, and which are enabled are returned; the sequence is evaluated
			// lazily.
			return Services.ServerEntities.GetAllNotDeleted<IExternalPaymentType>()
				.Where(pt => pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(processor.PaymentSystemKey))
				.Where(pt => Services.Payment.IsEnabled(pt));
		}

		#endregion

		#region IFoodCourtService members

		private static IxteMexApiV6::IxteMex.Api.Data.Orders.ISelectiveDiscountItemSettings GetSelectiveDiscountItemSettings(IBaseOrderEntity order, IxteMexApiV6::IxteMex.Api.Data.Orders.IDiscountItem apiDiscountItem)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (apiDiscountItem == null)
				throw new ArgumentNullException("apiDiscountItem");

			var apiDiscountType = apiDiscountItem.DiscountType;
			// SingleOrDefault throws if the order holds more than one discount item of this type.
			var ordinaryDiscountItem = order.Discounts.Items.SingleOrDefault(i => i.Type.Id == apiDiscountType.Id);
			if (ordinaryDiscountItem == null)
				throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain discount item of type “{2}” ({3})", order.Number, order.Id, apiDiscountType.Name, apiDiscountType.Id));

			var selectiveDiscountItem = ordinaryDiscountItem as ISimpleDiscountItem;
			// Returns null both for non-selective items and for selective ones with no restriction
			// on entries.
			if (selectiveDiscountItem?.ApplicableEntryIds == null)
				return null;

			// One projector is shared by all three projections so prices and discounts are read
			// from the same snapshot of the order.
			var projector = new Projector();

			// Joining on ApplicableEntryIds keys keeps only top-level product items the discount
			// applies to; the joins are lazy and run when the result is enumerated.
			var productItems =
				order.Items.OfType<IProductOrderItem>().Join(
					selectiveDiscountItem.ApplicableEntryIds.Keys,
					item => item.Id,
					itemId => itemId,
					(item, _) => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]));
			var modifiers =
				order.Items.WithIncludedChildren().OfType<IChoiceBindingEntry>().Join(
					selectiveDiscountItem.ApplicableEntryIds.Keys,
					modifier => modifier.Id,
					modifierId => modifierId,
					(modifier, _) => projector.CreateFrom(modifier, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]));

			var compoundItemComponents =
				order.Items.WithIncludedChildren()
					.OfType<ICompoundItemComponent>()
					.Join(
						selectiveDiscountItem.ApplicableEntryIds.Keys,
						component => component.Id,
						id => id,
						(component, _) => projector.CreateFrom(component, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order]));

			return new V6.Data.Orders.SelectiveDiscountItemSettings(productItems, modifiers, compoundItemComponents);
		}

		#endregion

		#region IReportService members

		private IEnumerable<IAppliedDiscountItem> GetOrderAppliedDiscounts(IBaseOrder order)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// Materialised so the discounts are computed once, at call time, rather than on each
			// enumeration.
			return Services.Discounts.ApplyOrGetFixedDiscounts(order).ToList();
		}

		#endregion

		#region private methods

		private static ICustomerEntity TryGetClientByPhone(string phone)
		{
			if (phone == null)
				throw new ArgumentNullException("phone");

			// A blank phone yields null instead of searching.
			if (phone.Trim() == string.Empty)
				return null;

			// Normalisation uses the current UI culture; if it fails, the phone is searched as
			// given.
			var normalizedPhone = PhoneUtils.TryNormalize(phone, Localizer.Culture.Name) ?? phone;
			// More than one customer with the phone makes SingleOrDefault throw; none gives null.
			return Services.Search.SearchCustomersByPhone(normalizedPhone).SingleOrDefault();
		}

		#endregion

		#region External operations handling

		private IDisposable RegisterExternalOperation(string serviceName, string operationName, RemotableFunc<byte[], byte[]> operation)
		{
			// The registration is tagged with the calling plugin's name; disposing the returned
			// handle ends it.
			return ServiceProviderFactory.ExternalOperations.Register(
				plugin.ModuleId,
				serviceName,
				operationName,
				x => operation.Invoke(x.Item1),
				plugin.Name);
		}

		private byte[] CallExternalOperation(string serviceName, string operationName, byte[] request)
		{
			var operationIds = ServiceProviderFactory.ExternalOperations.GetOperationNames()
				.Where(i => i.Item2 == serviceName && i.Item3 == operationName)
				.OrderBy(i => i.Item1)
				.ToList();

			// With no match the call is logged and rejected with ArgumentException rather than
			// returning an empty result.
			if (operationIds.Count > 0)
			{
				return ServiceProviderFactory.ExternalOperations.Call(
					operationIds[0].Item1,
					serviceName,
					operationName,
					terminal: null,
					request,
					callerPluginName: plugin.Name,
					callerPluginModuleId: plugin.ModuleId,
					callerTerminalId: Services.LocalDevices.LocalTerminal.Id,
					MakeOperationException);
			}

			Log.Debug("Plugin “" + plugin.Name + "” tried to call nonexistent operation “" + serviceName + "." + operationName + "”");
			throw new ArgumentException("An operation with name “" + serviceName + "." + operationName + "” isn't registered.");
		}

		private IReadOnlyDictionary<string, IReadOnlyList<string>> GetExternalOperations()
		{
			// Operation names are grouped per service; names registered by several plug-in modules appear
			// once per registration.
			return ServiceProviderFactory.ExternalOperations.GetOperationNames()
				.GroupBy(i => i.Item2)
				.ToDictionary(g => g.Key, g => (IReadOnlyList<string>)g.Select(i => i.Item3).ToList());
		}

		/// <summary>V6's contract exception carries the message only, not the error code.</summary>
		private static Exception MakeOperationException(int errorCode, string message)
		{
			return new IxteMexApiV6::IxteMex.Api.Exceptions.ExternalOperationFailedException(message);
		}

		#endregion

		#endregion

		public IxteMexApiV6::IxteMex.Api.Editors.IEditSession CreateEditSession()
		{
			// Each edit session gets the next counter value; Interlocked keeps numbers unique
			// across concurrent calls.
			return new V6.Editors.EditSession(Interlocked.Increment(ref editSessionCounter));
		}
	}
}
