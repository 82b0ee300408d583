/*
 * Edit action that changes how many of a modifier sit on a product order item. PreCheckArguments
 * and CheckEntityStubs check the raw stubs. WriteChanges then resolves the order, the item and the
 * modifier to builders, validates them against live data in CheckArgumentsCore, applies the new
 * amount and marks the order as changed. Only the order's Id is offered for locking.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V8.Editors.Actions
{
    /// <summary>
    /// Действие по изменению количества модификатора, добавленного в заказ.
    /// </summary>
    [Serializable]
    internal sealed class ChangeOrderModifierItemAmount : IEditActionBase
    {
        /// <summary>
        /// Takes the parent amount as its own argument and does not read it from the item, so a
        /// caller supplies the quantity the modifier amount is scaled by. All checks run against
        /// the modifier's current, unchanged Amount.
        /// </summary>
        internal static void CheckArgumentsCore(int amount, decimal parentAmount, IOrderBuilder order, ICookingOrderItemBuilder cookingItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            if (modifier.IsDeleted())
            {
                throw new ConstraintViolationException("Modifier item “{0}” ({1}) is deleted. Amount can be changed only for non-deleted items.", modifier.GetEntryName(), modifier.Id);
            }

            // A modifier that depends on its parent is stored per parent unit. For example, amount
            // 3 on an item of amount 2 gives newAmount 6, while an independent modifier keeps 3.
            decimal coeff = modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount;

            var newAmount = amount * coeff;
            // Lowering a modifier on an item whose PrintTime is still null counts as deleting
            // unprinted items and needs CAN_DELETE_NOT_PRINTED_ITEMS.
            if (cookingItem.PrintTime == null && modifier.Amount > newAmount)
                EditSessionWriter.CheckPermission(context.User, "decrease modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

            EditSessionWriter.CheckModifierTotalAmount(parentAmount, modifier, amount);
            EditSessionWriter.CheckModifierAmount(amount, cookingItem, modifier.Id, modifier.GetEntryName());
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The strict stop list is consulted only on an increase, and only for modifiers that
            // scale with their parent. The scaled newAmount is the quantity queried.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict
                && newAmount > modifier.Amount
                && !modifier.IsAmountIndependentOfParentAmount()
                && ServiceFactory.Instance.StopList.IsInStopList(modifier.Dish, null, newAmount))
            {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                    $"Add product from stop list.{Environment.NewLine}Product “{modifier.GetEntryName()}” ({modifier.Dish.Id})");
            }
        }

        /// <summary>
        /// Must run after CheckArguments, because it overwrites modifier.Amount, which the checks
        /// compare against.
        /// </summary>
        private static void Apply(int amount, int? payableAmount, IOrderBuilder order, IProductOrderItemBuilder orderItem,
            IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // Uses the same orderItem.Amount that CheckArguments passed as parentAmount, so the
            // stored value equals the newAmount that was validated.
            decimal coeff = modifier.IsAmountIndependentOfParentAmount() ? 1 : orderItem.Amount;
            modifier.Amount = amount * coeff;
            modifier.PredefinedPayableAmount = payableAmount;
            // The acting user becomes the product item's waiter.
            orderItem.Waiter = context.User;
        }

        public int Amount { get; set; }

        public int? PayableAmount { get; set; }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

        public IOrderModifierItemStub Modifier { get; set; }

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // New, not yet saved order stubs are not IEntity, so nothing is yielded for them.
            if (Order is IEntity entity) yield return entity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No permissions are demanded up front. The permissions that apply depend on data and
            // are checked in CheckArgumentsCore.
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Order");
            }

            if (OrderItem == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.OrderItem");
            }

            if (Modifier == null)
            {
                throw new ArgumentNullException("ChangeOrderModifierItemAmount.Modifier");
            }

            // Runs only after all three stubs are known to be non-null. It validates the amount
            // and the payable amount alone.
            PreCheckArguments(Amount, PayableAmount, Order, OrderItem, Modifier);
        }

        private void PreCheckArguments([AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderProductItemStub orderItem, [AutoGenerated] IOrderModifierItemStub modifier)
        {
            EditSessionWriter.PreCheckModifierAmount(amount, payableAmount);
        }

        /// <summary>
        /// Supplies the product item's own Amount as the parent amount.
        /// </summary>
        private void CheckArguments([AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] IOrderBuilder order, [AutoGenerated] IProductOrderItemBuilder orderItem, [AutoGenerated] IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
           CheckArgumentsCore(amount, orderItem.Amount, order, orderItem, modifier, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
			int amount = Amount;
			int? payableAmount = PayableAmount;
			// The order is resolved first because the item's conversion closure needs it, and the
			// item in turn is needed by the modifier's closure.
			IOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
			IProductOrderItemBuilder orderItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
			IChoiceBindingEntryBuilder modifier = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
            CheckArguments(amount, payableAmount, order, orderItem, modifier, context);
            Apply(amount, payableAmount, order, orderItem, modifier, context);
            // Records the order in the session cache so the edited order is treated as changed.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // An existing order stub is checked as an IBaseOrderEntity. For the item and the
            // modifier, only new stubs are checked here.
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }

            if (OrderItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            }

            if (Modifier is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
            }
        }

        public override string ToString()
        {
			// Entity stubs print as their Id, other stubs through ToString, and missing ones as
			// "null".
			return string.Format("{0}: Amount=\"{1}\", PayableAmount=\"{2}\", Order=\"{3}\", OrderItem=\"{4}\", Modifier=\"{5}\"", GetType().Name, Amount, PayableAmount,
                Order is IEntity ? Order.Id.ToString() : Order?.ToString() ?? @"null",
                OrderItem is IEntity ? OrderItem.Id.ToString() : OrderItem?.ToString() ?? @"null",
                Modifier is IEntity ? Modifier.Id.ToString() : Modifier?.ToString() ?? @"null");
        }
    }
}
