/*
 * Reassigns which cooking order items fill each group of an existing combo in an order, as one
 * action of an edit session. WriteChanges resolves the order and each item stub into builders,
 * validates them with CheckArguments, and only then calls Apply. Apply rewrites the combo's
 * group-to-item mapping and passes the combo to the combo service. The resulting combo is stored
 * under the action's index in both output dictionaries, and the order is recorded as changed in
 * the session cache.
 */
namespace IxteMex.Api.V10.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Editors;
    using IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V10.Data;
    using IxteMex.Api.V10.Extensions;

    /// <summary>
    /// Edit action that updates the items of a combo in an order.
    /// </summary>
    [Serializable]
    internal sealed class UpdateOrderComboItems : IEditActionBase
    {
                /// <summary>
        /// Gets or sets the ComboId value which must be set on applying action.
        /// </summary>
        public Guid Id 
        { 
            get;
            set; 
        }
                
                /// <summary>
        /// Gets or sets the ComboItems value which must be set on applying action.
        /// </summary>
        public IReadOnlyDictionary<IxteMex.Api.Data.Orders.ComboGroupIdAndName, IOrderCookingItemStub> ComboItems 
        { 
            get;
            set; 
        }
                
                /// <summary>
        /// Gets or sets the Order value which must be set on applying action.
        /// </summary>
        public IOrderStub Order 
        { 
            get;
            set; 
        }
        /// <summary>
        /// Yields the runtime type name, here "UpdateOrderComboItems".
        /// </summary>
        string IEditActionBase.Description
        {
            get { return this.GetType().Name; }
        }
        
        
        /// <summary>
        /// Relies on CheckArguments having run: Single throws if the combo id matches no combo or
        /// more than one. The join is an inner join on item id, so only entries whose item is a
        /// cooking item of the order are kept. Example: groups G1→A and G2→B, with A and B both in
        /// the order, give two pairs (G1, A.Id) and (G2, B.Id).
        /// </summary>
        private static ActionResult<IOrderComboBuilder> Apply(System.Guid id, IReadOnlyDictionary<IxteMex.Api.Data.Orders.ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary, IBaseOrderBuilder order, SessionContext context)
        {
            var combo = order.Combos.Single(c=>c.Id == id);
            
            // calculate OrderRootItemsByGroups
            // mapping IRootOrderItem to Group
            var comboRootItemsGroup = comboItemsDictionary.Join(
                                                order.Items.OfType<ICookingOrderItemBuilder>(),
                                                item => item.Value.Id,
                                                item => item.Id,
                                                (pair, item) => new KeyValuePair<ComboGroupIdAndName, Guid>
                                                (
                                                    new ComboGroupIdAndName(pair.Key.GroupId, pair.Key.GroupName),
                                                    item.Id
                                                )
                                            ).ToList();
            // The new mapping is set on the combo before UpdateCombo is called, so the service
            // receives the combo with the new grouping.
            combo.OrderRootItemsByGroups.Set(comboRootItemsGroup);

            ServiceFactory.Instance.Combo.UpdateCombo(order, combo);
            return ActionResult.FromEntity(combo, p => p.CreateFrom(combo));
        }

        /// <summary>
        /// Only item stubs that are new-entity stubs are checked, using the session number and
        /// action index. The order is checked whether it is new or existing.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            foreach (var orderItemStub in this.ComboItems.Values)
            {
                var newEntityStub = orderItemStub as INewEntityStub;
                if (newEntityStub != null)
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
            }
            var newOrderStub = Order as INewEntityStub;
            if (newOrderStub != null)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newOrderStub, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }
        
        /// <summary>
        /// i is this action's index in the session and is the key under which the result is stored
        /// in both dictionaries.
        /// </summary>
        void IEditActionBase.WriteChanges
            (
                SessionContext context,
                IDictionary<int, object> createdEntities,
                IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
                int i
            )
        { 
            var id = this.Id;
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // Group keys are kept as they are and each stub is resolved to an item builder. The
            // fallback conversion captures the already resolved order, so the order must be
            // resolved first.
            var comboItems = this.ComboItems.ToDictionary
                                    (
                                        p => p.Key,
                                        p => EditSessionWriter.GetOrderCookingItem(createdEntities, p.Value, ()=> EditSessionWriter.ConvertOrderCookingItem(p.Value, order))
                                    );
            
            // Validation runs before Apply. Otherwise Apply's Single could throw a generic
            // exception, and its inner join could silently drop items that are not in the order.
            CheckArguments(id, comboItems, order, context);

            var result = Apply(id, comboItems, order, context);
            createdEntities[i] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Throws ConstraintViolationException at the first broken rule and changes nothing.
        /// </summary>
        private void CheckArguments([AutoGenerated] System.Guid id,
						 [AutoGenerated] IReadOnlyDictionary<IxteMex.Api.Data.Orders.ComboGroupIdAndName, ICookingOrderItemBuilder> comboItems,
						 [AutoGenerated] IBaseOrderBuilder order,
						 SessionContext context
                         )
        {
            var combo = order.Combos.SingleOrDefault(c => c.Id == id);

            // check combo and order and order items relation
            if (combo == null)
                throw new ConstraintViolationException("Combo with specified id not exists in order. OrderId = {0}, comboId = {1}", order.Id, id);

            // Items must be either all unprinted or all printed. Example: with one printed and one
            // unprinted item, both All checks fail, so it throws. An empty dictionary passes.
            if (!comboItems.Values.All(i => !i.PrintTime.HasValue))
            {
                if (!comboItems.Values.All(i => i.PrintTime.HasValue))
                    throw new ConstraintViolationException("Combo can`t contains printed and not printed items simultaneously.");
            }

            var totalGop = new HashSet<Guid>();
            // A left outer join keeps entries whose item is missing from the order, with an empty
            // Second, so the missing item is reported instead of being dropped.
            foreach (var pair in comboItems.LeftOuterJoin(order.Items.OfType<ICookingOrderItemBuilder>(), p => p.Value.Id, i => i.Id).ToList())
            {
                if (!pair.Second.HasValue)
                    throw new ConstraintViolationException("CookingOrderItem with id={0} not exists in order.", pair.First.Key);

                var item = pair.Second.Value;
                // Example: an item with amount 2 in a combo with amount 1 is rejected.
                if (item.GetAmount() != combo.Amount)
                    throw new ConstraintViolationException("Combo and order items must be with same amount (Item amount={0}, Combo amount={1}).", item.GetAmount(), combo.Amount);

                if (item.GuestId != combo.GuestId)
                    throw new ConstraintViolationException("Combo and order items must have the same guest (Item guest Id={0}, Combo guest Id={1}).", item.GuestId, combo.GuestId);

                // An item already in this same combo is allowed, while membership in any other
                // combo is rejected.
                var itemCombo = item.TryGetCombo(order);
                if (itemCombo != null && itemCombo.Id != combo.Id)
                    throw new ConstraintViolationException("CookingOrderItem with id={0} contains in another combo.", item.Id);

                // totalGop collects the item ids seen so far, so the same item placed under two
                // groups fails on the second Add.
                if (!totalGop.Add(item.Id))
                    throw new ConstraintViolationException("CookingOrderItem with id={0} already exists in another group", item.Id);
            }
        }

        /// <summary>
        /// Only the two references are checked here. Id is a Guid and cannot be null.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
			if (this.ComboItems == null)
				throw new ArgumentNullException("UpdateOrderComboItems.ComboItems");
			if (this.Order == null)
				throw new ArgumentNullException("UpdateOrderComboItems.Order");
        }
        /// <summary>
        /// Locks the order only when it is an IEntity, and yields nothing otherwise.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (this.Order is IEntity order)
                yield return order.Id;
        }
        
        /// <summary>
        /// No permissions are required for this action.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }
        
        /// <summary>
        /// Reports the item count or "null". For the order it shows the Id when the order is an
        /// IEntity, otherwise its own ToString, or "null".
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: Id=\"{Id}\", ComboItems within {(ComboItems == null ? "null" : ComboItems.Count)} items, Order=\"{(Order is IEntity ? Order.Id.ToString() : ((Object)Order)?.ToString() ?? "null")}\"";
        }
    }
}
