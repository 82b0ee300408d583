/*
 * Adds a discount to an order through a discount card and binds the order to the first card
 * customer who is neither deleted nor blacklisted. PreCheckArguments rejects a null CardNumber,
 * Order or DiscountCard, and also an empty card number. WriteChanges resolves the order and the
 * card, runs the card check and then the same discount-type checks as a plain discount. Apply then
 * looks up the card's customers, may attach one to the order, and adds the discount item. Finally
 * the order is registered as changed in the session cache.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V9.Editors.Actions {
	[Serializable]
	sealed class AddDiscountByCardNumber : IEditActionBase {
		public string CardNumber { get; set; }

		public IOrderStub Order { get; set; }

		/// <summary>
		/// This property is fully qualified because the API and service namespaces both define an
		/// IDiscountCard. WriteChanges resolves this stub to the service type that Apply uses.
		/// </summary>
		public IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard DiscountCard { get; set; }

		string IEditActionBase.Description {
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			if (Order is IEntity orderEntity) {
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			// Two permissions are yielded; the caller decides how they combine.
			yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD;
			yield return Permission.CAN_INCREASE_AND_DISCOUNT_BY_CARD_NUMBER;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (CardNumber == null) {
				throw new ArgumentNullException($"{nameof(AddDiscountByCardNumber)}.{nameof(CardNumber)}");
			}
			if (Order == null) {
				throw new ArgumentNullException($"{nameof(AddDiscountByCardNumber)}.{nameof(Order)}");
			}
			if (DiscountCard == null) {
				throw new ArgumentNullException($"{nameof(AddDiscountByCardNumber)}.{nameof(DiscountCard)}");
			}
			PreCheckArguments(CardNumber, Order, DiscountCard);
		}

		void PreCheckArguments(string cardNumber, IOrderStub order, IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard discountCard) {
			// The interface method has already rejected null, so the case left here is the empty
			// string.
			if (string.IsNullOrEmpty(cardNumber)) {
				throw new ConstraintViolationException("Card number cannot be null or empty.");
			}
		}

		static void Apply(string cardNumber, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IDiscountCard discountCard, SessionContext context) {
			var customers = discountCard.GetAllCustomersByCardNumber().ToList();
			// The Any guard matters because All returns true on an empty list. Without the guard,
			// a card with no customers would throw instead of adding a discount with no customer.
			if (customers.Any()) {
				// For example, customers [deleted, blacklisted] throws, while [deleted, active]
				// goes on with the active customer.
				if (customers.All(c => c.IsDeleted || c.InBlackList)) {
					throw new EntityUsingException(
						discountCard.Id,
						$"Card number {cardNumber} assigned to deleted customer or customer from black list");
				}
			}

			// With no usable customer, customer is null: the order's customers are left untouched
			// and the discount item gets a null customer id.
			var customer = customers.FirstOrDefault(c => !c.IsDeleted && !c.InBlackList);
			if (customer != null) {
				// This runs only when a usable customer exists, and it comes before the order is
				// queued with that customer for the card update.
				EditSessionWriter.DeleteCustomersWithDiscountsIfRequired(order, context.AuthData, context);
				context.CachedEntities.AddOrderWithClientToUpdateInBraratroCard(order, customer);
			}

			EditSessionWriter.AddDiscountItem(order, discountCard.CreateDiscountItem(DiscountSource.User, context.AuthData, customer?.Id));
			if (order.BillCancelledWithoutConfirmation) {
				ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
			}
		}

		void CheckArguments(string cardNumber, IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IDiscountCard discountCard, SessionContext context) {
			// The card-specific check runs first. After it, the order and the card's discount type
			// go through the same checks as in a plain discount.
			EditSessionWriter.CheckCanAddDiscountByCard(discountCard, cardNumber);
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckDiscountIsNotFlyer(discountCard.Type);
			EditSessionWriter.CheckDiscountIsNotServiceFee(discountCard.Type);
			EditSessionWriter.CheckDiscountIsNotFullyAutomatic(discountCard.Type);
			EditSessionWriter.CheckDiscountIsActiveAndApplicable(discountCard.Type, order);
			EditSessionWriter.CheckDiscountIsNotFlexible(discountCard.Type);
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, null);
		}

		void IEditActionBase.WriteChanges(
			SessionContext context,
			IDictionary<int, object> createdEntities,
			IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i) {
			var cardNumberLocal = CardNumber;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			var discountCard = EditSessionWriter.GetDiscountCard(DiscountCard);
			CheckArguments(cardNumberLocal, order, discountCard, context);
			// Apply receives the resolved service card, not the stub, so it can list the card's
			// customers and create the discount item.
			Apply(cardNumberLocal, order, discountCard, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if (Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString() {
			return $"{GetType().Name}: {nameof(CardNumber)}=\"{CardNumber}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", {nameof(DiscountCard)}=\"{DiscountCard?.Id.ToString() ?? DiscountCard?.ToString() ?? "null"}\"";
		}
	}
}
