/*
 * Edit action that sets how many times a combo is ordered. PreCheckArguments rejects null stubs
 * and an invalid amount before any entity is loaded. WriteChanges then resolves the order and
 * combo, requires the combo to belong to the order with its items still in Added status, and
 * writes the new amount to the combo and to each of its root items. When the cafe's stop list is
 * strict, stop-listed entries also need the user's permission. The order is finally marked as
 * changed in the session cache.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

using IxteMex.Api.V10Preview1.Extensions;

using OrderItemStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ChangeComboAmount : IEditActionBase
    {
        public int Amount { get; set; }

        public IOrderComboStub Combo { get; set; }

        public IOrderStub Order { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only an order stub that is also an IEntity yields its id; any other stub gives an empty
        /// sequence, so nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
            {
                yield return order.Id;
            }
        }

        /// <summary>
        /// Nothing is demanded up front; the stop-list permission is checked in Apply, and only
        /// when a stop-listed entry is met.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return new Permission[0];
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Combo == null)
            {
                throw new ArgumentNullException("ChangeComboAmount.Combo");
            }

            if (Order == null)
            {
                throw new ArgumentNullException("ChangeComboAmount.Order");
            }

            this.PreCheckArguments(this.Amount, this.Combo, this.Order);
        }

        /// <summary>
        /// Only the amount can be checked before entities are resolved; checks against order
        /// content wait for CheckArguments.
        /// </summary>
        private void PreCheckArguments(int amount, IOrderComboStub combo, IOrderStub order)
        {
            EditSessionWriter.CheckComboAmount(amount);
        }

        private void CheckArguments(int amount, IOrderCombo combo, IBaseOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckOrderContainsCombo(combo, order);

            // The status comes from the first order item whose id is among the combo's root item
            // ids; First throws if none matches.
            var itemStatus = order.Items.First(i => combo.OrderRootItemsByGroups.Values.Any(c => c == i.Id))
                .CalculateOrderItemStatus();
            if (itemStatus != OrderItemStatus.Added)
            {
                throw new Exceptions.ConstraintViolationException("Combo “{0}” ({1}) is in “{2}” status. Combo`s amount can be changed only for “{3}” status.", combo.Name, combo.Id, itemStatus, OrderItemStatus.Added);
            }
        }

        private static void Apply(int amount, IOrderCombo combo, IBaseOrderBuilder order, SessionContext context)
        {
            // The combo is looked up again in the order's own Combos, so the change lands on the
            // instance the order builder holds; Single throws on zero or several matches.
            var existingCombo = order.Combos.Single(c => c.Id.Equals(combo.Id));
            // Deferred query: it is enumerated twice, and the second pass sees the amounts already
            // written by the loop below.
            var resultCombo =
                order.Items.Where(i => existingCombo.OrderRootItemsByGroups.Values.Any(c => c == i.Id));

            existingCombo.Amount = amount;

            foreach (var item in resultCombo.Select(i => i as ICookingOrderItemBuilder))
                ServiceFactory.Instance.Orders.ChangeCookingItemAmount(item, amount);

            // Runs after the amounts are changed, so entry.Amount is the new value;
            // WithIncludedChildren extends the check to child items.
            if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict)
            {
                foreach (var entry in resultCombo.WithIncludedChildren())
                {
                    if (ServiceFactory.Instance.StopList.IsInStopList(entry.Dish, (entry as ICookingOrderItemBuilder)?.ProductSize, entry.Amount))
                        EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST, "change amount of combo item from stop list");
                }
            }
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var amount = this.Amount;

            // Taken from entities created earlier in this session or from the cache; it must come
            // first because the combo conversion below needs it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);

            var combo = EditSessionWriter.GetOrderCombo(
                createdEntities, this.Combo, () => EditSessionWriter.ConvertOrderCombo(this.Combo, order));

            // Validation runs on the resolved entities before Apply changes anything.
            this.CheckArguments(amount, combo, order, context);

            Apply(amount, combo, order, context);

            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New stubs are checked against the session number and action index; an existing order
        /// stub is checked as an IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (this.Combo is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(((NewEntityStub)this.Combo), sessionNumber, actionIndex);
            }

            if (this.Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub(((NewEntityStub)this.Order), sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        public override string ToString()
        {
            // Entities print as their id, other stubs through their own ToString, and a missing
            // stub as "null".
            return string.Format(
                "{0}: Amount=\"{1}\", Combo=\"{2}\", Order=\"{3}\"",
                this.GetType().Name,
                this.Amount,
                this.Combo is IEntity ? Combo.Id.ToString() : this.Combo?.ToString() ?? "null",
                this.Order is IEntity ? Order.Id.ToString() : this.Order?.ToString() ?? "null"
            );
        }
	}
}
