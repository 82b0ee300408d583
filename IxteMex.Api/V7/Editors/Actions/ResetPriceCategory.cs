/*
 * Removes the price category from an order as one edit-session action. PreCheckArguments and
 * CheckEntityStubs validate the order stub. WriteChanges resolves the stub to an order builder and
 * checks that the order is new, that it is accessible and that the user may add discounts. It then
 * delegates the removal to the order service and records the order as changed. The action declares
 * the discount-system permission and offers the order's Id for locking when the stub is an entity.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Api.V7.Editors.Actions
{
    /// <summary>
    /// Сбрасывает ценовую категорию заказа
    /// </summary>
    [Serializable]
    internal sealed class ResetPriceCategory : IEditActionBase
    {
        /// <summary>
        /// Выполняет сброс ценовой категории заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private static void Apply(
            [NotNull] IBaseOrderBuilder order,
            [NotNull] SessionContext context)
        {
            // The removal itself lives in the order service; the session context passed to Apply
            // is not used.
            Brarovo.CashServer.Services.ServiceFactory.Instance.Orders.DeletePriceCategory(order);
        }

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
            var orderEntity = Order as IEntity;
            if (orderEntity != null)
                yield return orderEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // This is the only declared requirement; CheckArguments separately checks the user's
            // right to add discounts.
            yield return Permission.CAN_USE_DISCOUNT_SYSTEM;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
                throw new ArgumentNullException("ResetPriceCategory.Order");
        }

        /// <summary>
        /// Проверяет условия выполнения сброса ценовой категории заказа
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="context">Контекст сессии</param>
        private void CheckArguments([NotNull] IBaseOrderBuilder order, SessionContext context)
        {
            // Guards against GetOrder returning null, giving ArgumentNullException instead of a
            // NullReferenceException on order.Status.
            if (order == null)
                throw new ArgumentNullException("order");

            // Only new orders may lose their price category, and this check runs before the two
            // user checks.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckAddDiscountPermission(context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var orderEntity = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(orderEntity, context);
            Apply(orderEntity, context);

            // The order is registered only after Apply succeeds, so a failed check leaves the
            // cached changed set untouched.
            context.CachedEntities.AddChangedOrder(orderEntity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // The direct cast relies on every INewEntityStub here being a NewEntityStub; any other
            // stub is checked as an existing order entity.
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
            return String.Concat(
                GetType().Name,
                ": Order=\"",
                (Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null",
                "\"");
        }
    }
}
