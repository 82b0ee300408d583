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
    /// Действие по изменению произвольного названия блюда в модификаторе заказа
    /// </summary>
    [Serializable]
    internal sealed class SetOrderModifierItemCustomName : IEditActionBase
    {
        /// <summary>
        /// Выполняет изменение произвольного названия блюда в модификаторе заказа
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        /// <param name="context">Контекст действия</param>
        private static void Apply(string customName, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // An unchanged name writes nothing, since its checks were skipped.
            if (modifier.DishCustomName == customName)
                return;

            // The name is stored on the modifier entry itself, not on the order item; only the
            // waiter goes onto the item.
            modifier.DishCustomName = customName;
            // The user who made the edit becomes the item's waiter, replacing any earlier waiter
            // when the name changes.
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
        /// Блюдо, у которого изменяется модификатор
        /// </summary>
        public IOrderProductItemStub OrderItem { get; set; }

        /// <summary>
        /// Модификатор заказа, у которого изменяется произвольное название блюда
        /// </summary>
        public IOrderModifierItemStub Modifier { get; set; }


        #region Члены интерфейса IEditAction

        string IEditActionBase.Description { get { return GetType().Name; } }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is reported for locking, and only when its stub carries an Id; a stub
            // that is not an IEntity yields an empty sequence, so nothing is locked for it.
            if (Order is IEntity stubIdHolder)
                yield return stubIdHolder.Id;
        }

        /// <summary>
        /// No permission is demanded by this action itself; any rule on who may rename is left to
        /// CheckArgumentsCore.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The three references are checked before anything else because WriteChanges and
            // CheckEntityStubs dereference and cast them without further null checks.
            if (Order == null)
                throw new ArgumentNullException(nameof(SetOrderModifierItemCustomName) + '.' + nameof(Order));
            if (OrderItem == null)
                throw new ArgumentNullException(nameof(SetOrderModifierItemCustomName) + '.' + nameof(OrderItem));
            if (Modifier == null)
                throw new ArgumentNullException(nameof(SetOrderModifierItemCustomName) + '.' + nameof(Modifier));

            // CustomName is not checked for null here; whether null or empty is allowed is decided
            // by the shared check it is passed on to.
            PreCheckArguments(CustomName, Order, OrderItem, Modifier);
        }

        /// <summary>
        /// Выполняет предварительную проверку аргументов по EntityStub (null-неймспейс)
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        private void PreCheckArguments(string customName, IOrderStub order, IOrderProductItemStub orderItem, IOrderModifierItemStub modifier)
        {
            SetProductItemCustomName.PreCheckArgumentsCore(customName);
        }

        /// <summary>
        /// Выполняет проверку аргументов для метода
        /// <see cref="Apply" />
        /// </summary>
        /// <param name="customName">Новое произвольное название блюда</param>
        /// <param name="order">Заказ, в котором находится изменяемый модификатор заказа</param>
        /// <param name="orderItem">Блюдо, у которого изменяется модификатор</param>
        /// <param name="modifier">Модификатор заказа, у которого изменяется произвольное название блюда</param>
        /// <param name="context">Контекст действия</param>
        private void CheckArguments(string customName, IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context)
        {
            // The current name is passed along with the new one, so the shared check can compare
            // old and new values against the order and the session context.
            SetProductItemCustomName.CheckArgumentsCore(modifier.DishCustomName, customName, order, context);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var customName = CustomName;
            // Order is resolved first because the item conversion below needs it, and the item is
            // resolved before the modifier for the same reason.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The conversion lambda runs only when the stub is not found among entities created
            // earlier in the session.
            var orderItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            var modifier = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier, () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));
            // The check runs on resolved builders, after conversion, so an invalid edit throws
            // before Apply changes the modifier or the waiter.
            CheckArguments(customName, order, orderItem, modifier, context);
            Apply(customName, order, orderItem, modifier, context);
            // Without registering the order as changed, the new name and waiter would be set on
            // the builders but not counted among the session's changed orders.
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A stub that is not new is cast to IEntity without a type test, so any other stub
            // type throws InvalidCastException here.
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            // Existing item and modifier stubs are not validated here, only new ones; an existing
            // one is first looked up in WriteChanges.
            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            if (Modifier is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Modifier, sessionNumber, actionIndex);
        }

        #endregion

        /// <returns>Возвращает строковое представление объекта</returns>
        public override string ToString()
        {
            // Each stub is shown by its Id when it is an IEntity, otherwise by its own ToString,
            // and as "null" when absent.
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
