/*
 * Sets the amount of one modifier under a product item in an order, within an edit session.
 * PreCheckArguments rejects missing stubs and validates the raw amounts. CheckEntityStubs
 * validates the stub references. WriteChanges turns the stubs into builders, runs
 * CheckArgumentsCore against the live data, applies the new amount and registers the order as
 * changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Editors.Actions
{
	[Serializable]
	internal sealed class ChangeOrderModifierItemAmount : IEditActionBase
	{
		/// <summary>
		/// Validation runs in this order: deleted modifiers are refused, then decreases, total and
		/// per-item limits, order status and access, and finally the stop list.
		/// </summary>
		internal static void CheckArgumentsCore(int amount, decimal parentAmount, IBaseOrderBuilder order, ICookingOrderItemBuilder cookingItem,
			IChoiceBindingEntryBuilder modifier, SessionContext context)
		{
			if (modifier.IsDeleted())
				throw new Exceptions.ConstraintViolationException("Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.",
					modifier.GetEntryName(), modifier.Id);

			// The stored modifier amount includes the parent multiplier unless the modifier is
			// independent of it. For example, amount 3 with parent amount 2 gives 6, while an
			// independent modifier gives 3.
			decimal childrenIndependentParentAmount = modifier.IsAmountIndependentOfParentAmount() ? decimal.One : parentAmount;
			decimal amountWithParent = amount * childrenIndependentParentAmount;
			// Only a decrease on a cooking item not yet printed needs the delete permission. For
			// example, a stored 6 lowered to amount 2 under parent 2 gives 4, which triggers the
			// check. Increases and printed items skip it.
			if (cookingItem.PrintTime == null && modifier.Amount > amountWithParent)
				EditSessionWriter.CheckPermission(context.User, "decrease modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

			// Total amount of modifier (with parent amount) should be more or equal to required amount.
			EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);

			EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());
			EditSessionWriter.CheckOrderStatusIsNew(order.Status);
			EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

			var config = ServiceFactory.Instance.Config.CafeSetup.Instance;
			// With a strict stop list, only increases of parent-dependent modifiers are checked,
			// using the new total amount. An item in the stop list then requires the stop-list
			// selling permission.
			if (config.StopListIsStrict && amountWithParent > modifier.Amount && !modifier.IsAmountIndependentOfParentAmount() &&
				ServiceFactory.Instance.StopList.IsInStopList(modifier.Dish, null, amountWithParent))
				EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
					$"Add product from stop list.{Environment.NewLine}Product “{modifier.GetEntryName()}” ({modifier.Dish.Id})");
		}

		#region apply

		/// <summary>
		/// Uses the same parent multiplier as CheckArgumentsCore, so the stored total equals the
		/// value that was validated. The payable amount is stored unscaled, and the acting user
		/// becomes the item's waiter.
		/// </summary>
		private static void Apply(int amount, int? payableAmount, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
		{
			decimal childrenIndependentParentAmount = modifier.IsAmountIndependentOfParentAmount() ? decimal.One : orderItem.Amount;
			modifier.Amount = amount * childrenIndependentParentAmount;
			modifier.PredefinedPayableAmount = payableAmount;

			orderItem.Waiter = context.User;
		}

		#endregion apply

		#region action implementation

		public int Amount { get; set; }

		public int? PayableAmount { get; set; }

		public IOrderStub Order { get; set; }

		public IOrderProductItemStub OrderItem { get; set; }

		public IOrderModifierItemStub Modifier { get; set; }

		string IEditActionBase.Description
		{
			get
			{
				return GetType().Name;
			}
		}

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			// Only the order is locked, and only when it is an existing entity; a new order stub
			// yields no ids.
			if (Order is IEntity entity)
				yield return entity.Id;
		}

		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			// No fixed permissions are required up front, because CheckArgumentsCore checks
			// permissions only for the kinds of change that need them.
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Order == null) throw new ArgumentNullException("ChangeOrderModifierItemAmount.Order");
			if (OrderItem == null) throw new ArgumentNullException("ChangeOrderModifierItemAmount.OrderItem");
			if (Modifier == null) throw new ArgumentNullException("ChangeOrderModifierItemAmount.Modifier");

			PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
		}

		private void PreCheckArguments(
			[AutoGenerated] int amount, [AutoGenerated] int? payableAmount,
			[AutoGenerated] IOrderStub order, [AutoGenerated] IOrderProductItemStub orderItem,
			[AutoGenerated] IOrderModifierItemStub modifier)
		{
			EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
		}

		private void CheckArguments(
			[AutoGenerated] int amount, [AutoGenerated] int? payableAmount,
			[AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] IProductOrderItemBuilder orderItem,
			[AutoGenerated] IChoiceBindingEntryBuilder modifier, SessionContext context)
		{
			// The product item's amount is the parent amount, matching the multiplier used in
			// Apply.
			CheckArgumentsCore(amount, orderItem.Amount, order, orderItem, modifier, context);
		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			int amount = Amount;
			int? payableAmount = PayableAmount;
			var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			// The conversion lambdas build the item under the resolved order and the modifier
			// under the resolved item, so the resolution order matters.
			var orderItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem,
				() => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
			var modifier = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier,
				() => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));

			// Checks must run before Apply, because Apply overwrites modifier.Amount, which the
			// checks compare against the new value.
			CheckArguments(amount, payableAmount, order, orderItem, modifier, context);
			Apply(amount, payableAmount, order, orderItem, modifier, context);
			context.CachedEntities.AddChangedOrder(order);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			if (Order is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
			else
				EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);

			// An existing order is checked as an order entity, but the item and modifier are
			// checked only when they are new stubs.
			if (OrderItem is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);

			if (Modifier is INewEntityStub)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
		}

		public override string ToString()
		{
			// Entity stubs print their Id, other stubs print their own string, and missing ones
			// print "null".
			return string.Format(
				"{0}: Amount=\"{1}\", PayableAmount=\"{2}\", Order=\"{3}\", OrderItem=\"{4}\", Modifier=\"{5}\"",
				GetType().Name, Amount, PayableAmount,
				(Order is IEntity) ? Order.Id.ToString() : Order?.ToString() ?? "null",
				(OrderItem is IEntity) ? OrderItem.Id.ToString() : OrderItem?.ToString() ?? "null",
				(Modifier is IEntity) ? Modifier.Id.ToString() : Modifier?.ToString() ?? "null");
		}

		#endregion action implementation
	}
}
