/*
 * An edit action that adds a discount with a caller-chosen sum to an order, using a discount card
 * given by its number. The IEditActionBase members are the hooks the edit session calls: argument
 * pre-checks, stub checks, lock ids, required permissions and WriteChanges. WriteChanges resolves
 * the order builder and card, runs CheckArguments, then Apply, and only then registers the order
 * as changed. Apply links the first usable customer on the card, if any, creates the discount
 * item, sets its sum and adds it to the order.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
	[Serializable]
	internal sealed class AddFlexibleSumDiscountByCardNumber : IEditActionBase
	{
		/// <summary>
		/// Builds and attaches the discount. It throws before changing the order when the card's
		/// customers are all unusable or when the card's type does not yield a simple discount
		/// item.
		/// </summary>
		private static void Apply(
			string cardNumber,
			decimal sum,
			IBaseOrderBuilder order,
			IDiscountCard discountCard,
			SessionContext context)
		{
#pragma warning disable 0618
			var customers = discountCard.GetAllCustomersByCardNumber().ToList();
#pragma warning restore 0618
			// A card with no customers passes this check and continues with a null customer. It
			// throws only when customers exist and every one of them is deleted or blacklisted.
			if (customers.Any() && customers.All(c => c.IsDeleted || c.InBlackList))
			{
				throw new EntityUsingException(discountCard.Id, $"Card number {cardNumber} assigned to deleted customer or customer from black list");
			}

#pragma warning disable 0618
			// This is null when the card has no customers, so the discount item is created without
			// a customer id.
			var customer = customers.FirstOrDefault(c => !c.IsDeleted && !c.InBlackList);
#pragma warning restore 0618
			var discountItem = discountCard.CreateDiscountItem(DiscountSource.Card, context.AuthData, customer?.Id);
			var simpleDiscountItem = discountItem as ISimpleDiscountItem;

			// Only an ISimpleDiscountItem has SetSum, so any other item type cannot carry the
			// flexible sum and is rejected.
			if (simpleDiscountItem == null)
			{
				throw new EntityUsingException(discountCard.Id,
					"discountCard.Type (Id = {0}, Name = {1}) cannot be created.", discountCard.Type.Id, discountCard.Type.Name);
			}

			simpleDiscountItem.SetSum(sum);
			EditSessionWriter.AddDiscountItem(order, discountItem);

			// The customer-related updates run only when a usable customer was found.
			if (customer != null)
			{
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(order, context.AuthData, context);
				context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(order, customer);
			}
			// Result sums are recalculated only for a bill that was cancelled without
			// confirmation.
			if (order.BillCancelledWithoutConfirmation)
				ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
		}

		/// <summary>
		/// Дисконтная карта (строка).
		/// </summary>
		public string CardNumber { get; set; }

		/// <summary>
		/// Сумма скидки.
		/// </summary>
		public decimal Sum { get; set; }

		/// <summary>
		/// Заказ, к которому применяется скидка.
		/// </summary>
		public IOrderStub Order { get; set; }

		/// <summary>
		/// Тип дисконтной карты.
		/// </summary>
		public IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard DiscountCard { get; set; }

		string IEditActionBase.Description => GetType().Name;

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only an order stub that is also an IEntity has an id to lock. Otherwise nothing is
			// yielded.
			if (Order is IEntity orderEntity)
				yield return orderEntity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// Both permissions are yielded, so the action requires the card-number permission as
			// well as the guest-card one.
			yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
			yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (CardNumber == null)
			{
				throw new ArgumentNullException(nameof(AddFlexibleSumDiscountByCardNumber) + "." + nameof(CardNumber));
			}
			if (Order == null)
			{
				throw new ArgumentNullException(nameof(AddFlexibleSumDiscountByCardNumber) + "." + nameof(Order));
			}
			if (DiscountCard == null)
			{
				throw new ArgumentNullException(nameof(AddFlexibleSumDiscountByCardNumber) + "." + nameof(DiscountCard));
			}
			// The private overload adds the empty-string check. Sum is not checked here;
			// CheckDiscountIsFlexible receives it later.
			PreCheckArguments(CardNumber, Sum, Order, DiscountCard);
		}

		private void PreCheckArguments(
			[AutoGenerated]string cardNumber,
			[AutoGenerated]decimal sum,
			[AutoGenerated]IOrderStub order,
			[AutoGenerated]IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
		{
			// Covers the empty string, because the caller has already rejected null.
			if (String.IsNullOrEmpty(cardNumber))
			{
				throw new ConstraintViolationException("Card number cannot be null or empty.");
			}
		}

		private void CheckArguments(
			[AutoGenerated]string cardNumber,
			[AutoGenerated]decimal sum,
			[AutoGenerated]IBaseOrderBuilder order,
			[AutoGenerated]IDiscountCard discountCard,
			SessionContext context)
		{
			// These checks run on the resolved builder and card. Any of them can stop the action
			// before Apply touches the order.
			EditSessionWriter.CheckCanAddDiscountByCard(discountCard, cardNumber);
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckDiscountIsNotFlyer(discountCard.Type);
			EditSessionWriter.CheckDiscountIsNotServiceFee(discountCard.Type);
			EditSessionWriter.CheckDiscountIsNotFullyAutomatic(discountCard.Type);
			EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
			EditSessionWriter.CheckDiscountIsFlexible(discountCard.Type, sum);
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, null);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			var cardNumber = this.CardNumber;
			var sum = this.Sum;
			// The order is looked up through the session's created and cached entities rather than
			// read directly from the stub.
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var discountCard = EditSessionWriter.GetDiscountCard(DiscountCard);
			CheckArguments(cardNumber, sum, order, discountCard, context);
			Apply(cardNumber, sum, order, discountCard, context);
			// This is reached only if both checks and Apply succeed, so a failed action never
			// marks the order as changed.
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// A new-entity stub is checked against the session and action numbers. Any other stub
			// is checked as an existing order entity.
			if (Order is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			}
			else
			{
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString()
		{
			// Uses the entity id when one is available, otherwise the object's own ToString, and
			// prints "null" when the property is unset.
			return $@"{GetType().Name}: CardNumber=""{CardNumber}"", Sum=""{Sum}"", Order=""{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}"", DiscountCard=""{(DiscountCard as IEntity)?.Id.ToString() ?? DiscountCard?.ToString() ?? "null"}""";
		}
	}
}
