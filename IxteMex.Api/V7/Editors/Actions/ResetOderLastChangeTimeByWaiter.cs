/*
 * Sets an order's waiter last-change time to the current local time as one action of an edit
 * session. PreCheckArguments and CheckEntityStubs validate the order stub itself. WriteChanges
 * then resolves the stub to an order builder, runs CheckArguments, applies the new time and
 * registers the order as changed in the session's cached entities. The order's Id is offered for
 * locking only when the stub is an entity, and no permissions are declared beyond the order access
 * check.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Сбрасывает дату/время изменения блюда заказа с документом официанта до текущей
    /// </summary>
    [Serializable]
    internal sealed class ResetOderLastChangeTimeByWaiter : IEditActionBase
    {
        /// <summary>
        /// Выполняет сброс даты/времени изменения блюда заказа с документом официанта до текущей
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private static void Apply([NotNull] IBaseOrderBuilder order, [NotNull] SessionContext context)
        {
            // DateTime.Now is local server time, not UTC; the session context passed in is not
            // used here.
            order.LastChangeTimeByWaiter = DateTime.Now;
        }

        /// <summary>
        /// Заказ
        /// </summary>
        [NotNull]
        public IOrderStub Order { get; set; }

        string IEditActionBase.Description
        {
            // Returns the runtime class name, here "ResetOderLastChangeTimeByWaiter".
            get { return GetType().Name; }
        }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // A stub that is not an entity yields an empty sequence, so nothing is offered for
            // locking.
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
            if (Order == null)
                throw new ArgumentNullException("ResetOderLastChangeTimeByWaiter.Order");
        }

        /// <summary>
        /// Проверяет условия выполнения сброса даты/времени изменения блюда заказа с документом официанта до текущей
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private void CheckArguments([NotNull] IBaseOrderBuilder order, SessionContext context)
        {
            // The delivery and fast-food rejections run before the generic checks, so such orders
            // fail with NotSupportedException whatever their status or the user's access.
            if (order is Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder)
                throw new NotSupportedException("Changing order last change time by waiter is not supported for delivery order. Delivery orders aren't related to table alerts.");
            if (order.IsFastFoodOrder())
                throw new NotSupportedException("Changing order last change time by waiter is not supported for FastFood order. FastFood orders aren't related to table alerts.");

            // Unlike the price category and serve actions, this one requires the order to be open
            // rather than new.
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order is resolved from the entities created earlier in the session, the cached
            // entities and the stub before any check, because CheckArguments needs the builder's
            // type and status.
            var orderEntity = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(orderEntity, context);
            // Apply runs only if CheckArguments threw nothing, so a rejected order is left
            // unchanged and is never added to the changed set.
            Apply(orderEntity, context);

            context.CachedEntities.AddChangedOrder(orderEntity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
        }

        /// <summary>
        /// Строковое представление объекта
        /// </summary>
        /// <returns>Строковое представление объекта</returns>
        public override string ToString()
        {
            // Prints the Id for an entity stub, else the stub's own text, else "null"; a missing
            // order gives ResetOderLastChangeTimeByWaiter: Order="null".
            return String.Concat(
                GetType().Name,
                ": Order=\"",
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                "\"");
        }
    }
}
