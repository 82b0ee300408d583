extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;


// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V8.Editors.Actions
{
    /// <summary>
    /// Действие по изменению произвольного названия общего модификатора составного блюда заказа
    /// </summary>
    [Serializable]
    internal sealed class SetCompoundItemCommonModifierCustomName : IEditActionBase
    {
        /// <summary>
        /// Выполняет изменение произвольного названия общего модификатора составного блюда заказа
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Составное блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        /// <param name="context">Контекст действия</param>
        private static void Apply(string customName, IBaseOrderBuilder order, ICompoundOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // An unchanged name writes nothing, since its checks were skipped.
            if (modifier.DishCustomName == customName)
                return;

            // The name lands on the common modifier entry, not on the compound item; only the
            // waiter goes onto the compound item.
            modifier.DishCustomName = customName;
            // The editing user replaces the compound item's waiter whenever the name changes.
            orderItem.Waiter = context.User;
        }

        /// <summary>
        /// Новое произвольное название блюда
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// Заказ, в котором находится изменяемый модификатор заказа
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Составное блюдо, у которого изменяется модификатор
        /// </summary>
        public IOrderCompoundItemStub OrderItem { get; set; }

        /// <summary>
        /// Модификатор заказа, у которого изменяется произвольное название блюда
        /// </summary>
        public IOrderModifierItemStub Modifier { get; set; }


        #region Члены интерфейса IEditAction

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is locked, and only when its stub exposes an Id through IEntity;
            // otherwise the sequence is empty.
            if (Order is IEntity stubIdHolder)
                yield return stubIdHolder.Id;
        }

        /// <summary>
        /// No permission is required by this action; any restriction on renaming sits in the shared
        /// CheckArgumentsCore.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Null references are rejected up front since later stages cast and dereference these
            // stubs directly.
            if (Order == null)
                throw new ArgumentNullException(nameof(SetCompoundItemCommonModifierCustomName) + '.' + nameof(Order));
            if (OrderItem == null)
                throw new ArgumentNullException(nameof(SetCompoundItemCommonModifierCustomName) + '.' + nameof(OrderItem));
            if (Modifier == null)
                throw new ArgumentNullException(nameof(SetCompoundItemCommonModifierCustomName) + '.' + nameof(Modifier));
            
            // Validation of the name itself is delegated to the same rule that ordinary dish
            // renames use, so both actions accept the same names.
            PreCheckArguments(CustomName, Order, OrderItem, Modifier);
        }

        /// <summary>
        /// Выполняет предварительную проверку аргументов по EntityStub (null-неймспейс)
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Составное блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        private void PreCheckArguments(string customName, IOrderStub order, IOrderCompoundItemStub orderItem, IOrderModifierItemStub modifier)
        {
            SetProductItemCustomName.PreCheckArgumentsCore(customName);
        }

        /// <summary>
        /// Выполняет проверку аргументов для метода
        /// <see cref="Apply" />
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Составное блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        /// <param name="context">Контекст действия</param>
        private void CheckArguments(string customName, IBaseOrderBuilder order, ICompoundOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // The modifier's current name is passed with the new one so the shared rule can judge
            // the change within the order and session.
            SetProductItemCustomName.CheckArgumentsCore(modifier.DishCustomName, customName, order, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var customName = CustomName;
            // Order is resolved before the compound item, and the item before the modifier,
            // because each conversion needs its parent builder.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // Conversion runs only when this stub was not created by an earlier action of the same
            // session.
            var orderItem = EditSessionWriter.GetOrderCompoundItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderCompoundItem(OrderItem, order));
            var item = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
            // Arguments are checked after the builders are resolved and before Apply, so a
            // rejected edit leaves the modifier and waiter untouched.
            CheckArguments(customName, order, orderItem, item, context);
            Apply(customName, order, orderItem, item, context);
            // Registering the order marks it as changed for the session; skipping this would leave
            // the edit outside the session's changed orders.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A stub that is not new is assumed to be an IEntity; any other type fails the cast
            // with InvalidCastException.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            // Only new item and modifier stubs are validated against the session and action index;
            // existing ones are first looked up in WriteChanges.
            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            if (Modifier is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
        }

        #endregion

        /// <returns>Возвращает строковое представление объекта</returns>
        public override string ToString()
        {
            // Stubs print as their Id when they are entities, otherwise by their own ToString, and
            // as "null" when unset.
            return string.Concat(
                GetType().Name, ": ",
                nameof(CustomName), "=\"", CustomName, "\", ",
                nameof(Order), "=\"", (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null", "\", ",
                nameof(OrderItem), "=\"", (OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null", "\", ",
                nameof(Modifier), "=\"", (Modifier as IEntity)?.Id.ToString() ?? Modifier?.ToString() ?? "null", "\""
            );
        }
    }
}
