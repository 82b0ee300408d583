extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V10Preview1.Extensions;
    using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
    using OrderItemStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus;

    /// <summary>
    /// Delete order item.
    /// </summary>
    [Serializable]
    internal sealed class DeleteOrderItem : IEditActionBase
    {
        /// <summary>
        /// Удаление позиции из заказа.
        /// </summary>
        /// <param name="order">Заказ, из которого будет удаляться блюдо.</param>
        /// <param name="orderItemProduct">Блюдо.</param>
        /// <param name="context">Контекст сессии.</param>
        private static void Apply(
            IBaseOrderBuilder order,
            IRootOrderItemBuilder orderItemProduct,
            SessionContext context)
        {
            try
            {
                // The extension hook may veto the deletion by throwing DeleteOperationException;
                // it is rewrapped so the caller gets the item name plus the veto reason.
                ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeleteNonPrintedItem(
                    order, new[] { orderItemProduct.Id }, context.User);
            }
            catch (DeleteOperationException ex)
            {
                throw new EntityUsingException(
                    order.Id, @"Cannot delete “" + orderItemProduct.GetName() + "”. " + ex.Message);
            }

            // Fixed prices are taken before RemoveItem, while the item is still in the order,
            // because the deleted-items event below is priced from them.
            var fixedPriceInfos =
                ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);

            // The item is removed before the event is built, so the event describes an item that
            // is no longer in the order.
            ServiceFactory.Instance.Orders.RemoveItem(order, orderItemProduct, true);

            // The event entries are copied into a read-only list so later changes to the order
            // cannot alter what the event reports.
            context.UserEvents.Add(
                ServiceFactory.Instance.FrontEvents.CreateDeletedNewItems(
                    order,
                    orderItemProduct.ToRootOrderItem().GetLinearEventEntries(fixedPriceInfos).ToList().AsReadOnly(),
                    context.User
                )
            );
        }

        /// <summary>
        /// ID of order.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// ID of order item to delete.
        /// </summary>
        public IOrderRootItem OrderItem { get; set; }

        /// <summary>
        /// Description.
        /// </summary>
        string IEditActionBase.Description
        {
            // Both IDs use null-conditional access, so the description stays printable for an
            // action whose arguments failed the null check.
            get { return string.Format($@"{GetType().Name} (Item: '{OrderItem?.Id}', Order: '{(Order as IEntity)?.Id}')"); }
        }

        /// <summary>
        /// Gets the tokens of entities whose locks comprise lock set of given edit action.
        /// </summary>
        /// <returns>Entity tokens.</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            var order = Order as IEntity;
            if (order != null)
            {
                yield return order.Id;
            }
        }

        /// <summary>
        /// Gets the set of permissions required for this action.
        /// </summary>
        /// <remarks>Permission set should not be null.</remarks>
        /// <returns>Permissions needed by this action.</returns>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // Empty list, not null: the interface requires a non-null set; the delete permission
            // is checked per item in CheckArguments.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Checks action arguments.
        /// </summary>
        /// <param name="context">Session context.</param>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Order == null)
            {
                throw new ArgumentNullException("DeleteOrderItem.Order");
            }

            if (OrderItem == null)
            {
                throw new ArgumentNullException("DeleteOrderItem.OrderItem");
            }
        }

        /// <summary>
        /// Checks action arguments.
        /// </summary>
        /// <param name="order">Order to delete item from.</param>
        /// <param name="orderItem">Item to delete.</param>
        /// <param name="context">Session context.</param>
        private void CheckArguments(IBaseOrderBuilder order, IRootOrderItemBuilder orderItem, SessionContext context)
        {
            var itemStatus = orderItem.CalculateOrderItemStatus();
            
            // Only items still in Added status may go; any other status, such as printed, must use
            // DeletePrintedOrderItems instead.
            if (itemStatus != OrderItemStatus.Added)
            {
                throw new ConstraintViolationException(
                    "Order item “{0}” ({1}) is in “{2}” status. Items with only “{3}” status can be deleted. Printed items " +
                    "should be deleted with “{4}” operation.",
                    orderItem.GetName(), orderItem.Id, itemStatus, OrderItemStatus.Added, nameof(DeletePrintedOrderItems));
            }

            // Status is checked before permissions, so a user lacking the right still gets the
            // status error for a printed item.
            EditSessionWriter.CheckPermission(context.User, "delete products", Brarovo.Data.Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // The item's ID is released from the used predefined IDs only after all checks pass.
            context.UsedPredefinedId.Remove(orderItem.Id);
        }

        /// <summary>
        /// Writes changes made by the action into the edit context.
        /// </summary>
        /// <param name="context">Session editing context.</param>
        /// <param name="actionNumbersToCreatedApiEntities">
        /// Archive that maps IDs of actions (being sequence numbers of actions in a session) to the API objects
        /// returned as a result of their execution.
        /// </param>
        /// <param name="i">
        /// Ordinal of currently running action in the session.</param>
        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i)
        {
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // The item is resolved against the already resolved order, so an item added earlier in
            // the same session can be deleted.
            var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, order));

            CheckArguments(order, orderItem, context);
            Apply(order, orderItem, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Checks entity stubs passed in this action for validness.
        /// </summary>
        /// <param name="sessionNumber">Session number.</param>
        /// <param name="actionIndex">Action index.</param>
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
        }

        /// <summary>
        /// Converts this instance to its string representation.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") +
                "\", OrderItem=\"" + (OrderItem?.Id.ToString() ?? "null") + "\"";
        }
    }
}
