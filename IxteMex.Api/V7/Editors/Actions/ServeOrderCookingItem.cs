/*
 * Marks a cooking item of an order as served, stamping the serve time through the order service.
 * The action carries a cooking-item stub and an order stub; PreCheckArguments rejects either being
 * null, and CheckEntityStubs validates new stubs. WriteChanges resolves the order first, then
 * finds or converts the cooking item against that order. It checks the item's cooking state and
 * the order, applies the serve time and marks the order changed. Only the order is offered for
 * locking, and no permissions are declared.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using ConstraintViolationException = IxteMexApiV7::IxteMex.Api.Exceptions.ConstraintViolationException;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Отмечает блюдо заказа, как поданное
    /// </summary>
    [Serializable]
    internal sealed class ServeOrderCookingItem : IEditActionBase
    {
        /// <summary>
        /// Выполняет отметку блюда заказа, как поданного
        /// </summary>
        /// <param name="cookingItem">Блюдо заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private static void Apply(
            ICookingOrderItemBuilder cookingItem,
            IBaseOrderBuilder order,
            SessionContext context)
        {
            // DateTime.Now is local time; the order and context parameters are not used by this
            // step.
            ServiceFactory.Instance.Orders.SetServeTime(cookingItem, DateTime.Now, true);
        }

        /// <summary>
        /// Отмечаемое блюдо заказа
        /// </summary>
        [NotNull]
        public IOrderCookingItemStub CookingItem { get; set; }

        /// <summary>
        /// Заказ
        /// </summary>
        [NotNull]
        public IOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only the order is offered for locking, not the cooking item; a non-entity order stub
            // yields nothing.
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Enumerable.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (CookingItem == null)
                throw new ArgumentNullException("ServeOrderCookingItem.CookingItem");

            if (Order == null)
                throw new ArgumentNullException("ServeOrderCookingItem.Order");
        }

        /// <summary>
        /// Проверяет условия выполнения отметки блюда заказа, как поданного
        /// </summary>
        /// <param name="cookingItem">Блюдо заказа</param>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private void CheckArguments(
            [NotNull] ICookingOrderItemBuilder cookingItem,
            [NotNull] IBaseOrderBuilder order,
            SessionContext context)
        {
            // Every cooking item must already be printed, whatever its kind.
            if (!cookingItem.PrintTime.HasValue)
                throw new ConstraintViolationException("Order item product “{0}” ({1}) isn't printed, so it cannot be served.",
                    cookingItem.GetName(), cookingItem.Id);

            // Product items have two further rules, checked in order: cooking must have started,
            // and the item must not be served yet; other cooking items skip both. For example, a
            // printed product item with a start time but no serve time passes, while one that
            // already has a serve time fails with the already-served message.
            var productOrderItem = cookingItem as IProductOrderItemBuilder;
            if (productOrderItem != null)
            {
                if(!productOrderItem.CookingStartTime.HasValue)
                    throw new ConstraintViolationException("Cooking of order item product “{0}” ({1}) isn't started, so it cannot be served.",
                        cookingItem.GetName(), cookingItem.Id);

                if(productOrderItem.ServeTime.HasValue)
                    throw new ConstraintViolationException("Order item product “{0}” ({1}) has already been served, cannot serve it twice.",
                        cookingItem.GetName(), cookingItem.Id);
            }

            // Order-level checks come after the item checks, so an item error is reported even on
            // an order that is not new.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var orderEntity = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The fallback conversion lambda captures orderEntity, which is why the order must be
            // resolved first.
            var orderCookingItemEntity = EditSessionWriter.GetOrderCookingItem(createdEntities, CookingItem,
                () => EditSessionWriter.ConvertOrderCookingItem(CookingItem, orderEntity));

            // Apply runs only after every check passes, so a rejected item is not stamped and the
            // order is not marked changed.
            CheckArguments(orderCookingItemEntity, orderEntity, context);
            Apply(orderCookingItemEntity, orderEntity, context);

            context.CachedEntities.AddChangedOrder(orderEntity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A cooking item stub is checked only when it is new, while the order stub is checked
            // either way.
            if (CookingItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CookingItem, sessionNumber, actionIndex);

            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        /// <summary>
        /// Строковое представение объекта
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            // Each stub prints as its Id, its own text, or "null"; with both missing the result is
            // ServeOrderCookingItem: CookingItem="null", Order="null".
            return String.Concat(
                GetType().Name,
                ": CookingItem=\"", (CookingItem as IEntity)?.Id.ToString() ?? CookingItem?.ToString() ?? "null",
                "\", Order=\"", (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                "\"");
        }
    }
}
