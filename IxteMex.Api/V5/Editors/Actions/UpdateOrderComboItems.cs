/*
 * Reassigns which cooking items of an order fill each group of one existing combo in that order.
 * WriteChanges resolves the order and every item stub into builders, preferring entities created
 * by earlier actions in the same session. CheckArguments then validates them, and only after that
 * does Apply rewrite the combo's group-to-item mapping and pass the combo to the combo service.
 * The resulting combo is stored under the action's index so that later actions can refer to it.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
namespace IxteMex.Api.V5.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
    using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
    using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
    using IxteMex.Api.V5.Extensions;

    using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;
    using IOrderCookingItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder;
    using IOrderComboBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IOrderComboBuilder;

    [Serializable]
    internal sealed class UpdateOrderComboItems : IEditActionBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Keys are combo group ids, because Apply wraps each key in a ComboGroupIdAndName; values
        /// are stubs of the cooking items that should fill those groups.
        /// </summary>
        public IReadOnlyDictionary<Guid, IOrderCookingItemStub> ComboItems { get; set; }

        public IOrderStub Order { get; set; }

        /// <summary>
        /// Only an order stub that is an existing IEntity yields an id to lock; a new order stub
        /// yields nothing.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = this.Order as IEntity;
            if (order != null)
            {
                yield return order.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Only null checks are possible here; the checks against the order need resolved builders
        /// and run later in CheckArguments.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (this.ComboItems == null)
            {
                throw new ArgumentNullException("UpdateOrderComboItems.ComboItems");
            }

            if (this.Order == null)
            {
                throw new ArgumentNullException("UpdateOrderComboItems.Order");
            }
        }

        private void CheckArguments(Guid id, IReadOnlyDictionary<Guid, IOrderCookingItemBuilder> comboItems, IBaseOrderBuilder order, SessionContext context)
        {
            // SingleOrDefault throws if two combos share the id, and returns null when none has
            // it, which is reported as a constraint violation.
            var combo = order.Combos.SingleOrDefault(c => c.Id == id);
            if (combo == null)
            {
                throw new ConstraintViolationException(
                    "Combo with specified id not exists in order. OrderId = {0}, comboId = {1}",
                    order.Id,
                    id);
            }

            // The requested group ids are matched against the combo's specification, so the whole
            // action is rejected if the groups differ.
            if (!ComboSpecificationValidator.HasExactGroupSet(combo, comboItems.Keys))
            {
                throw new ConstraintViolationException("Existing combo contains different specification.");
            }

            // A left outer join keeps every requested pair even when no cooking item in the order
            // has that id, so a missing item raises an error instead of being silently dropped.
            foreach (var pair in comboItems.LeftOuterJoin(order.Items.OfType<IOrderCookingItemBuilder>(), item => item.Value.Id, item => item.Id).ToList())
            {
                if (!pair.Second.HasValue)
                {
                    throw new ConstraintViolationException("CookingOrderItem with id={0} not exists in order.", pair.First.Key);
                }

                var orderItem = pair.Second.Value;

                // For example, a combo of amount 2 with an item of amount 1 is rejected.
                if (orderItem.GetAmount() != combo.Amount)
                {
                    throw new ConstraintViolationException(
                        "Combo and order items must be with same amount (Item amount={0}, Combo amount={1}).",
                        orderItem.GetAmount(),
                        combo.Amount);
                }

                if (orderItem.GuestId != combo.GuestId)
                {
                    throw new ConstraintViolationException(
                        "Combo and order items must be with same amount (Item guest={0}, Combo guest={1}).",
                        orderItem.GuestId,
                        combo.GuestId);
                }

                // An item that already belongs to this same combo may be reassigned, but an item
                // held by a different combo may not.
                var comboOfItem = orderItem.TryGetCombo(order);
                if (comboOfItem != null && comboOfItem.Id != combo.Id)
                {
                    throw new ConstraintViolationException(
                        "CookingOrderItem with id={0} contains in another combo.",
                        orderItem.Id);
                }
            }
        }

        private static ActionResult<IOrderComboBuilder> Apply(Guid id, IReadOnlyDictionary<Guid, IOrderCookingItemBuilder> comboItemsDictionary, IBaseOrderBuilder order, SessionContext context)
        {
            // Single relies on CheckArguments having already found exactly one combo with this id.
            var combo = order.Combos.Single(c => c.Id == id);
            // An inner join pairs each group key with the matching order item's id; the group name
            // is left empty and Set replaces the combo's whole mapping with these pairs.
            var comboItems = comboItemsDictionary.Join(order.Items.OfType<IOrderCookingItemBuilder>(), item => item.Value.Id, item => item.Id, (pair, item) => new KeyValuePair<Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName, Guid>(new Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName(pair.Key, string.Empty), item.Id)).ToList();
            combo.OrderRootItemsByGroups.Set(comboItems);

            ServiceFactory.Instance.Combo.UpdateCombo(order, combo);

            return ActionResult.FromEntity(combo, p => p.CreateFrom(combo));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var id = this.Id;

            // The order is resolved first, because the item conversion below needs it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            // The lambda converts a stub against the resolved order and is passed to
            // GetOrderCookingItem as a fallback.
            var comboItems = this.ComboItems.ToDictionary(p => p.Key, p => EditSessionWriter.GetOrderCookingItem(createdEntities, p.Value, () => EditSessionWriter.ConvertOrderCookingItem(p.Value, order)));

            // Validation runs before Apply, so invalid input throws before the combo or the order
            // is modified.
            this.CheckArguments(id, comboItems, order, context);
            var action = Apply(id, comboItems, order, context);

            // Both dictionaries are keyed by the action index, so later actions can look up this
            // combo.
            createdEntities[i] = action.Entity;
            actionNumbersToCreatedApiEntities[i] = action;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New stubs are checked against the session number and action index; an order that is not
        /// a new stub is checked as an existing order entity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            foreach (var item in this.ComboItems.Values)
            {
                if (item is INewEntityStub)
                {
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)item, sessionNumber, actionIndex);
                }
            }

            if (this.Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)this.Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            }
        }
    }
}
