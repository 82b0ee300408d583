/*
 * Adds a modifier to a compound order item as one action in an edit session. The interface members
 * check the API-side stubs: CheckEntityStubs validates references and PreCheckArguments validates
 * nulls and values. WriteChanges then resolves the stubs to builder entities, checks them again
 * against the session context, and calls Apply. Apply creates the modifier entry and attaches it
 * to the compound item. WriteChanges stores the result under the action's index and marks the
 * order as changed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    internal sealed class AddOrderModifierItemToCompoundItem : IEditActionBase
    {
        /// <summary>
        /// CreateModifier receives the compound item's own amount as the parent amount and its
        /// fixed common simple and group modifiers as bindings. The compound item is also passed as
        /// the cooking item. The created entry is appended to the item's CommonModifiers. The full
        /// result is returned so WriteChanges can record both the entity and the API result.
        /// </summary>
        private static ActionResult<IChoiceBindingEntryBuilder> Apply(int amount, int? payableAmount,
            decimal? predefinedPrice, IProduct modifier, IProductGroup parentGroup, IBaseOrderBuilder order,
            ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            ActionResult<IChoiceBindingEntryBuilder> addOrderModifierEvent =
                EditSessionWriter.CreateModifier
                (
                    id: Guid.NewGuid(),
                    //Количество добавляемого модификатора
                    amount: amount,
                    payableAmount: payableAmount,
                    //Количество блюда - хозяина модификатора
                    parentAmount: compoundItem.GetAmount(),
                    predefinedPrice: predefinedPrice,
                    product: modifier,
                    parentGroup: parentGroup,
                    order: order,
                    simpleBindings: compoundItem.FixedCommonSimpleModifiers,
                    groupBindings: compoundItem.FixedCommonGroupModifiers,
                    cookingItem: compoundItem,
                    generateItemSaleEventIdSecondary: true,
                    context: context,
                    newlyAdded: true
                );

            compoundItem.CommonModifiers.Add(addOrderModifierEvent.Entity);
            return addOrderModifierEvent;
        }

        /// <summary>
        /// Количество добавляемого модификатора.
        /// </summary>
        public int Amount { get; set; }
        /// <summary>
        /// Оплачиваемое количество добавляемого модификатора.
        /// </summary>
        public int? PayableAmount { get; set; }
        /// <summary>
        /// Предустановленная цена.
        /// </summary>
        public decimal? PredefinedPrice { get; set; }
        /// <summary>
        /// Добавляемый модификатор.
        /// </summary>
        public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct Modifier { get; set; }
        /// <summary>
        /// Группа-родитель модификатора.
        /// </summary>
        public IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup ParentGroup { get; set; }
        /// <summary>
        /// Заказ.
        /// </summary>
        public IOrderStub Order { get; set; }
        /// <summary>
        /// Составное блюдо <see cref="Brarovo.Data.CompoundOrderItemKind.COMPOUND"/> заказа.
        /// </summary>
        public IOrderCompoundItemStub CompoundItem { get; set; }

        /// <summary>
        /// The description is just the runtime class name, "AddOrderModifierItemToCompoundItem".
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only the order is lockable, and only when the Order stub implements IEntity. For any
        /// other stub the sequence is empty.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity order) yield return order.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // The action requests no permissions.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Null checks run before the value checks. The exception names are prefixed with
        /// AddOrderModifierItem, not this class, e.g. "AddOrderModifierItem.Modifier". ParentGroup
        /// is optional and is not checked here.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Modifier == null) throw new ArgumentNullException(nameof(AddOrderModifierItem) + "."
                + nameof(Modifier));
            if (Order == null) throw new ArgumentNullException(nameof(AddOrderModifierItem) + "."
                + nameof(Order));
            if (CompoundItem == null)
            {
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "."
                                                + nameof(CompoundItem));
            }
            PreCheckArguments(
                amount: Amount,
                payableAmount: PayableAmount,
                predefinedPrice: PredefinedPrice,
                modifier: Modifier,
                parentGroup: ParentGroup,
                order: Order,
                compoundItem: CompoundItem);
        }

        /// <summary>
        /// Amount, payable amount and predefined price are checked by AddOrderModifierItem's shared
        /// rules, so both actions accept the same values.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] int amount,
            [AutoGenerated] int? payableAmount,
            [AutoGenerated] decimal? predefinedPrice,
            [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct modifier,
            [AutoGenerated] IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductGroup parentGroup,
            [AutoGenerated] IOrderStub order,
            [AutoGenerated] IOrderCompoundItemStub compoundItem)
        {
            AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }

        /// <summary>
        /// Runs the builder-level checks of AddOrderModifierItemWithPredefinedId, with the compound
        /// item in the cooking-item role. It also passes the API-level Modifier property alongside
        /// the resolved product.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] int amount,
            [AutoGenerated] int? payableAmount,
            [AutoGenerated] decimal? predefinedPrice,
            [AutoGenerated] IProduct modifier,
            [AutoGenerated] IProductGroup parentGroup,
            [AutoGenerated] IBaseOrderBuilder order,
            [AutoGenerated] ICompoundOrderItemBuilder compoundItem,
            SessionContext context)
        {
            AddOrderModifierItemWithPredefinedId.CheckArguments(
                amount: amount,
                order: order,
                modifier: modifier,
                cookingItem: compoundItem,
                context: context,
                apiModifier: Modifier);
        }

        /// <summary>
        /// i is this action's index in the session, and createdEntities maps earlier action indexes
        /// to the builders they produced. This lets Order or CompoundItem refer to entities created
        /// by previous actions.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            int amount = Amount;
            int? payableAmount = PayableAmount;
            decimal? predefinedPrice = PredefinedPrice;
            IProduct modifier = EditSessionWriter.GetProduct(Modifier);
            // A missing parent group stays null and is passed through to CreateModifier unchanged.
            IProductGroup parentGroup = ParentGroup == null ? null : EditSessionWriter.GetProductGroup(ParentGroup);
            // The order must be resolved first, because the conversion lambda below captures it.
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // If the compound item stub is not found among createdEntities, the convert callback
            // builds it from the stub against the resolved order.
            ICompoundOrderItemBuilder compoundItem = EditSessionWriter.GetOrderCompoundItem
            (
                entityStubs: createdEntities,
                entityStub: CompoundItem,
                convert: () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order)
            );

            // The checks run on the resolved builders, before Apply modifies the compound item.
            CheckArguments(amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);

            ActionResult<IChoiceBindingEntryBuilder> addOrderModifierEvent =
                Apply
                (
                    amount: amount,
                    payableAmount: payableAmount,
                    predefinedPrice: predefinedPrice,
                    modifier: modifier,
                    parentGroup: parentGroup,
                    order: order,
                    compoundItem: compoundItem,
                    context: context
                );

            // Storing the entity at index i lets later actions in the same session refer to the
            // new modifier through this action's number.
            createdEntities[i] = addOrderModifierEvent.Entity;
            actionNumbersToCreatedApiEntities[i] = addOrderModifierEvent;
            // Registers the order in the cached entities as changed.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new Order stub is checked against the session number and action index, and an existing
        /// one is checked as an IBaseOrderEntity. CompoundItem is checked only when it is a
        /// new-entity stub.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            if (CompoundItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CompoundItem, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Each reference prints its Id when it is an entity, otherwise the stub's own ToString,
        /// otherwise "null". For example, a missing modifier gives Modifier="null".
        /// </summary>
        public override string ToString() =>
            $"{GetType().Name}: Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", "
            + $"PredefinedPrice=\"{PredefinedPrice}\", Modifier=\"{Modifier?.Id.ToString() ?? "null"}\", "
            + $"ParentGroup=\"{ParentGroup?.Id.ToString() ?? "null"}\", "
            + $"Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", "
            + $"CompoundItem=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\"";
    }
}
