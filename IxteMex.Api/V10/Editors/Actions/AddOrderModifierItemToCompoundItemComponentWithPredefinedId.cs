/*
 * Adds a modifier with a caller-supplied id to one component of a compound order item during an
 * edit session. The interface members run as stages. PreCheckArguments rejects null references, an
 * empty id and out-of-range amounts on the API stubs, and CheckEntityStubs validates the order and
 * component stubs. WriteChanges then turns the stubs into builders, runs CheckArguments and then
 * Apply, which builds the modifier and appends it to the component's Modifiers list. The result is
 * stored under the action's index in the two dictionaries WriteChanges receives, and the order is
 * marked as changed.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    /// Edit action whose public properties carry the request; Order and Component may each be a
    /// new-entity stub or a reference to an existing entity, and the stages treat the two cases
    /// differently.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderModifierItemToCompoundItemComponentWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// The owning compound item is looked up because CreateModifier needs its
        /// FixedSplittableSimpleModifiers and FixedSplittableGroupModifiers lists and the item
        /// itself; the component's own Amount is passed, not the whole item's amount.
        /// </summary>
        private static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, int? payableAmount, decimal? predefinedPrice, IProduct modifier, IProductGroup parentGroup, IBaseOrderBuilder order, ICompoundItemComponentBuilder component, SessionContext context)
        {
            var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
            var orderModifierItem = EditSessionWriter.CreateModifier(id, amount, payableAmount, component.Amount, predefinedPrice, modifier, parentGroup, order, compoundItem.FixedSplittableSimpleModifiers, compoundItem.FixedSplittableGroupModifiers, compoundItem, false, context, true);

            // Only the component's Modifiers list receives the new entity; the returned result is
            // what WriteChanges records under the action index.
            component.Modifiers.Add(orderModifierItem.Entity);

            return orderModifierItem;
        }

        /// <summary>
        /// Id добавляемого модификатора.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Количество добавляемого модификатора (если <see cref="IItemModifier.FastMatrix"/> == <c>false</c>) или позиций быстрой матрицы
        /// (если <see cref="IItemModifier.FastMatrix"/> == <c>true</c>).
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// Платное количество добавляемого модификатора.
        /// </summary>
        public int? PayableAmount { get; set; }

        /// <summary>
        /// Предопределенная цена модификатора.
        /// </summary>
        public decimal? PredefinedPrice { get; set; }

        /// <summary>
        /// Модификатор.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProduct Modifier { get; set; }

        /// <summary>
        /// Группа модификатора.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductGroup ParentGroup { get; set; }

        /// <summary>
        /// Заказ.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Компонент составной позиции, к которому добавляется модификатор.
        /// </summary>
        public IOrderCompoundItemComponentStub Component { get; set; }

        #region Implementation of IEditActionBase

        /// <summary>Возвращает описание действия для логирования.</summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>Возвращает список идентификаторов объектов, которые необходимо заблокировать при выполнении действия.</summary>
        /// <returns>Список идентификаторов объектов, которые необходимо заблокировать при выполнении действия.</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is locked; when Order is not an IEntity nothing is yielded and no
            // entity is locked.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>Возвращает список разрешений, необходимых текущей сессии для выполнения действия.</summary>
        /// <returns>Список разрешений, необходимых текущей сессии для выполнения действия.</returns>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// Null checks come first so the typed check and later stages can dereference Modifier,
        /// Order and Component; ParentGroup is optional and is not checked.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Modifier == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Modifier));

            if (Order == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Order));

            if (Component == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Component));

            PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order, Component);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMex.Api.Data.Assortment.IProduct modifier, [AutoGenerated] IxteMex.Api.Data.Assortment.IProductGroup parentGroup, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemComponentStub component)
        {
            // Guid.Empty is rejected here, before any builder is resolved or changed.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");

            // Amount, payable amount and predefined price rules are shared with
            // AddOrderModifierItem.PreCheckArguments, so changing them there changes this action
            // too.
            AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }

        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct modifier, [AutoGenerated] IProductGroup parentGroup, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundItemComponentBuilder component, SessionContext context)
        {
            // The id is recorded in the session's UsedPredefinedId before the shared check runs,
            // so it is recorded even if that check throws.
            context.UsedPredefinedId.Add(id);

            var compoundItem = EditSessionWriter.GetOrderCompoundItemByComponent(component, order);
            // Both the resolved builder modifier and the API-level Modifier property are handed to
            // the shared predefined-id check, together with the compound item found from the
            // component.
            AddOrderModifierItemWithPredefinedId.CheckArguments(amount, order, modifier, compoundItem, context, Modifier);
        }

        /// <summary>
        /// The order is resolved before the component because the component's conversion lambda
        /// uses that order builder; all checks run before Apply changes anything.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            Guid id = Id;
            int amount = Amount;
            int? payableAmount = PayableAmount;
            decimal? predefinedPrice = PredefinedPrice;
            IProduct modifier = EditSessionWriter.GetProduct(Modifier);
            // A null ParentGroup stays null instead of being looked up.
            IProductGroup parentGroup = (ParentGroup == null) ? null : EditSessionWriter.GetProductGroup(ParentGroup);
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The lambda gives the lookup a way to convert the component stub into a builder bound
            // to the resolved order.
            ICompoundItemComponentBuilder component = EditSessionWriter.GetOrderCompoundItemComponent(createdEntities, Component, () => EditSessionWriter.ConvertOrderCompoundItemComponent(Component, order));

            CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, component, context);
            var apiEntity = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, component, context);

            // Both dictionaries are keyed by i, the action's index; the first holds the builder
            // entity, the second the full action result.
            createdEntities[i] = apiEntity.Entity;
            actionNumbersToCreatedApiEntities[i] = apiEntity;

            // The order is registered as changed only after Apply returns; an exception earlier
            // leaves it unregistered.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// The order is always checked, either as a new stub or as an existing IBaseOrderEntity;
        /// the component is checked only when it is a new-entity stub.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub orderStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderStub, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }

            if (Component is INewEntityStub componentStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)componentStub, sessionNumber, actionIndex);
            }
        }

        #endregion

        /// <summary>Возвращает строку, представляющую текущий объект.</summary>
        /// <returns>Строка, представляющая текущий объект.</returns>
        public override string ToString()
        {
            // Each reference prints its Id when available, otherwise its own ToString, otherwise
            // "null"; for example a null ParentGroup appears as ParentGroup="null".
            return $"{GetType().Name}: Id=\"{Id}\", Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", PredefinedPrice=\"{PredefinedPrice}\", Modifier=\"{Modifier?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", ParentGroup=\"{ParentGroup?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", Component=\"{(Component as IEntity)?.Id.ToString() ?? Component?.ToString() ?? "null"}\"";
        }
    }
}
