/*
 * Adds a user-sourced discount of a chosen type to an order during an edit session.
 * PreCheckArguments rejects a missing Discount or Order. WriteChanges later resolves both stubs to
 * a discount type and an order builder, runs the status, permission and discount checks, applies
 * the discount, and records the order as changed in the session cache. Only the order is offered
 * for locking.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Editors.Actions {
	[Serializable]
	sealed class AddDiscount : IEditActionBase {
		public IDiscountType Discount { get; set; }

		public IOrderStub Order { get; set; }

		string IEditActionBase.Description {
			get { return GetType().Name; }
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			// Only an Order that is an IEntity yields its id; any other stub yields nothing to
			// lock.
			if (Order is IEntity orderEntity) {
				yield return orderEntity.Id;
			}
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			yield return Permission.CAN_INCREASE_AND_DISCOUNT;
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Discount == null) {
				throw new ArgumentNullException($"{nameof(AddDiscount)}.{nameof(Discount)}");
			}
			if (Order == null) {
				throw new ArgumentNullException($"{nameof(AddDiscount)}.{nameof(Order)}");
			}
		}

		/// <summary>
		/// Confirmed result sums are recalculated only for an order whose bill was cancelled
		/// without confirmation. For any other order, adding the item is the whole change.
		/// </summary>
		static void Apply(IBaseDiscountType discountType, IBaseOrderBuilder order, SessionContext context) {
			EditSessionWriter.AddDiscountItem(order, discountType.CreateDiscountItem(DiscountSource.User, context.AuthData));
			if (order.BillCancelledWithoutConfirmation) {
				ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
			}
		}

		void CheckArguments(IBaseDiscountType discount, IBaseOrderBuilder order, SessionContext context) {
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
			EditSessionWriter.CheckDiscountIsNotFlyer(discount);
			EditSessionWriter.CheckDiscountIsNotServiceFee(discount);
			EditSessionWriter.CheckDiscountIsNotFullyAutomatic(discount);
			EditSessionWriter.CheckDiscountIsActiveAndApplicable(discount, order);
			EditSessionWriter.CheckDiscountIsNotFlexible(discount);
			EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, null);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			IBaseDiscountType discountType = EditSessionWriter.GetDiscountType(Discount);
			IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The checks run on the resolved objects before Apply, so a check that throws stops
			// the action before the discount item is added.
			CheckArguments(discountType, order, context);
			Apply(discountType, order, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		/// <summary>
		/// An order created earlier in the session is checked as a new stub against the session and
		/// action numbers. Any other order is checked as an existing order entity.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
			if (Order is INewEntityStub) {
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			} else {
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
			}
		}

		public override string ToString() {
			// Each value shows the entity id when there is one, else its own ToString, else the
			// text null.
			return $"{GetType().Name}: {nameof(Discount)}=\"{((IEntity) Discount)?.Id.ToString() ?? Discount?.ToString() ?? "null"}\", {nameof(Order)}=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\"";
		}
	}
}
