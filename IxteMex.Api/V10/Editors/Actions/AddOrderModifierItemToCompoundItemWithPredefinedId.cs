/*
 * Adds a modifier with a caller-supplied id to the common modifiers of a compound order item
 * during an edit session. PreCheckArguments rejects null references, an empty id and out-of-range
 * amounts on the API stubs, and CheckEntityStubs validates the order and compound item stubs.
 * WriteChanges turns the stubs into builders, runs CheckArguments and then Apply. Apply builds the
 * modifier from the item's whole amount and its common fixed modifier lists and appends it to
 * CommonModifiers. The result is stored under the action's index in both dictionaries passed to
 * WriteChanges, and the order is marked as changed.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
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
    /// Edit action whose properties carry the request; Order and CompoundItem may be new-entity
    /// stubs or references to existing entities.
    /// </summary>
    [Serializable]
    internal sealed class AddOrderModifierItemToCompoundItemWithPredefinedId : IEditActionBase
    {
        /// <summary>
        /// The compound item's GetAmount() result is passed, together with
        /// FixedCommonSimpleModifiers and FixedCommonGroupModifiers, and the flag argument is true
        /// where the per-component action passes false.
        /// </summary>
        private static ActionResult<IChoiceBindingEntryBuilder> Apply(Guid id, int amount, int? payableAmount, decimal? predefinedPrice, IProduct modifier, IProductGroup parentGroup, IBaseOrderBuilder order, ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            var orderModifierItem = EditSessionWriter.CreateModifier(
                id, amount, payableAmount, compoundItem.GetAmount(), predefinedPrice, modifier, parentGroup, order, compoundItem.FixedCommonSimpleModifiers, compoundItem.FixedCommonGroupModifiers, compoundItem, true, context, true);

            // The new entity goes into the item's CommonModifiers list, not into any component's
            // list.
            compoundItem.CommonModifiers.Add(orderModifierItem.Entity);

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
        /// Составная позиция, куда добавляется модификатор.
        /// </summary>
        public IOrderCompoundItemStub CompoundItem { get; set; }

        #region Implementation of IEditActionBase

        /// <summary>Возвращает описание действия для логирования.</summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>Возвращает список идентификаторов объектов, которые необходимо заблокировать при выполнении действия.</summary>
        /// <returns>Список идентификаторов объектов, которые необходимо заблокировать при выполнении действия.</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is locked; a non-IEntity Order yields nothing, so nothing is locked.
            if (Order is IEntity entity)
                yield return entity.Id;
        }

        /// <summary>Возвращает список разрешений, необходимых текущей сессии для выполнения действия.</summary>
        /// <returns>Список разрешений, необходимых текущей сессии для выполнения действия.</returns>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// Modifier, Order and CompoundItem must be non-null before the typed check runs;
        /// ParentGroup may be null.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Modifier == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Modifier));

            if (Order == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(Order));

            if (CompoundItem == null)
                throw new ArgumentNullException(nameof(AddOrderModifierItem) + "." + nameof(CompoundItem));

            PreCheckArguments(Id, Amount, PayableAmount, PredefinedPrice, Modifier, ParentGroup, Order, CompoundItem);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IxteMex.Api.Data.Assortment.IProduct modifier, [AutoGenerated] IxteMex.Api.Data.Assortment.IProductGroup parentGroup, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderCompoundItemStub compoundItem)
        {
            // Guid.Empty is rejected because the id is used as given rather than generated.
            if (id == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(id), id, "Id of order modifier item cannot be Guid.Empty.");

            // Amount, payable amount and price rules are shared with
            // AddOrderModifierItem.PreCheckArguments.
            AddOrderModifierItem.PreCheckArguments(amount, payableAmount, predefinedPrice);
        }

        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] int amount, [AutoGenerated] int? payableAmount, [AutoGenerated] decimal? predefinedPrice, [AutoGenerated] IProduct modifier, [AutoGenerated] IProductGroup parentGroup, [AutoGenerated] IBaseOrderBuilder order, [AutoGenerated] ICompoundOrderItemBuilder compoundItem, SessionContext context)
        {
            // The id is recorded in UsedPredefinedId before the shared check, so it stays recorded
            // even if that check throws.
            context.UsedPredefinedId.Add(id);

            // The compound item builder is passed directly; both the builder modifier and the
            // API-level Modifier property go to the shared check.
            AddOrderModifierItemWithPredefinedId.CheckArguments(amount, order, modifier, compoundItem, context, Modifier);
        }

        /// <summary>
        /// The order is resolved first because the compound item's conversion lambda needs the
        /// order builder; checks then run before Apply changes the item.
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
            // The lambda lets the lookup convert the CompoundItem stub into a builder bound to the
            // resolved order.
            ICompoundOrderItemBuilder compoundItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, CompoundItem, () => EditSessionWriter.ConvertOrderCompoundItem(CompoundItem, order));

            CheckArguments(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);
            var apiEntity = Apply(id, amount, payableAmount, predefinedPrice, modifier, parentGroup, order, compoundItem, context);

            // Index i keys both dictionaries: the builder entity goes in the first and the full
            // action result in the second.
            createdEntities[i] = apiEntity.Entity;
            actionNumbersToCreatedApiEntities[i] = apiEntity;

            // The order is marked as changed only after Apply returns without an exception.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// The order is always checked, as a new stub or as an existing IBaseOrderEntity, while the
        /// compound item is checked only when it is a new-entity stub.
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

            if (CompoundItem is INewEntityStub compoundItemStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)compoundItemStub, sessionNumber, actionIndex);
            }
        }

        #endregion

        /// <summary>Возвращает строку, представляющую текущий объект.</summary>
        /// <returns>Строка, представляющая текущий объект.</returns>
        public override string ToString()
        {
            // Each reference prints its Id when available, otherwise its ToString, otherwise
            // "null"; for example a null Order appears as Order="null".
            return $"{GetType().Name}: Id=\"{Id}\", Amount=\"{Amount}\", PayableAmount=\"{PayableAmount}\", PredefinedPrice=\"{PredefinedPrice}\", Modifier=\"{Modifier?.Id.ToString() ?? Modifier?.ToString() ?? "null"}\", ParentGroup=\"{ParentGroup?.Id.ToString() ?? ParentGroup?.ToString() ?? "null"}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", CompoundItem=\"{(CompoundItem as IEntity)?.Id.ToString() ?? CompoundItem?.ToString() ?? "null"}\"";
        }
    }
}
