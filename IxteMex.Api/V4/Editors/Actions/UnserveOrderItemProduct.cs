/*
 * Clears the serve time of one cooking order item as a step of an edit session. WriteChanges
 * resolves the item and the order from their stubs. It then checks that the item was printed and,
 * for cooking items, that cooking started and a serve time exists. After checking the order's
 * status and the user's access, it resets the serve time and records the order as changed.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Editors.Stubs;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;

namespace IxteMex.Api.V4.Editors.Actions
{
    [Serializable]
    internal sealed class UnserveOrderItemProduct : IEditActionBase
    {
        #region IEditActionBase Implementation

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // The item stub adds nothing to the lock set; only an existing order's ID is yielded.
            if (Order is ExistingEntityStub order) yield return order.Id;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (OrderItemProduct == null)
                throw new ArgumentNullException(nameof(UnserveOrderItemProduct) + '.' + nameof(OrderItemProduct));

            if (Order == null)
                throw new ArgumentNullException(nameof(UnserveOrderItemProduct) + '.' + nameof(Order));
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, ICreatedCashServerEntityToApiEntityConverter> actionNumbersToCreatedApiEntities,
            int i)
        {
            var orderItemProduct = EditSessionWriter.GetOrderItemProduct(createdEntities, context.CachedEntities, OrderItemProduct);
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);

            CheckArguments(orderItemProduct, order, context);

            Apply(orderItemProduct, order, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // An existing item stub is not checked here; only a new one is.
            if (OrderItemProduct is NewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItemProduct, sessionNumber, actionIndex);

            if (Order is ExistingEntityStub)
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>((ExistingEntityStub)Order);
            else
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
        }
        
        #endregion

        private static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderBuilder order, SessionContext context)
        {
            // Only cooking items carry a serve time. For any other item type Apply changes
            // nothing, though WriteChanges still records the order as changed. SetServeTime
            // receives null to clear the time.
            if (orderItem is ICookingOrderItemBuilder cookingOrderItem)
                ServiceFactory.Instance.Orders.SetServeTime(cookingOrderItem, null, false);
        }

        private static void CheckArguments(IRootOrderItemBuilder orderItemProduct, IBaseOrderBuilder order, SessionContext context)
        {
            // Checks run in the order print, cooking start, serve time, so the caller is told
            // about the first condition that is missing.
            if (orderItemProduct.PrintTime == null)
                throw new ConstraintViolationException(
                    "Order item product “{0}” ({1}) isn't printed, so it cannot be served.",
                    ((IDishOrderEntry)orderItemProduct).Dish.Name,
                    orderItemProduct.Id);

            // Non-cooking items skip the cooking-start and serve-time checks and only need to be
            // printed.
            if (orderItemProduct is ICookingOrderItemBuilder op)
            {
                if (op.CookingStartTime == null)
                    throw new ConstraintViolationException(
                        "Cooking of order item product “{0}” ({1}) isn't started, so it cannot be served.",
                        ((IDishOrderEntry)orderItemProduct).Dish.Name,
                        orderItemProduct.Id);
                // An item without a serve time is rejected, since there is nothing to clear.
                if (op.ServeTime == null)
                    throw new ConstraintViolationException(
                        "Order item product “{0}” ({1}) isn't served.",
                        ((IDishOrderEntry)orderItemProduct).Dish.Name,
                        orderItemProduct.Id);
            }

            // Order status and access are checked only after all item checks pass.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        #region Properties

        public IOrderItemProductStub OrderItemProduct { get; set; }

        public IOrderStub Order { get; set; }

        #endregion
    }
}
