extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;

    /// <summary>
    /// Deletes comment of a not printed order item.
    /// </summary>
    [Serializable]
    internal sealed class DeleteOrderItemComment : IEditActionBase
    {
        /// <summary>
        /// Удаление комментария для блюда.
        /// </summary>
        /// <param name="order">Заказ, в котором удаляется комментарий.</param>
        /// <param name="cookingItem">Блюдо, у которого удаляется комментарий.</param>
        /// <param name="context">Контекст сессии.</param>
        private static void Apply(
            IBaseOrderBuilder order,
            ICookingOrderItemBuilder cookingItem,
            SessionContext context)
        {
            // Only the comment is cleared; no user event is recorded and no hook is called, unlike
            // item deletion.
            cookingItem.Comment = null;
        }

        /// <summary>
        /// ID of order.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// ID of order item.
        /// </summary>
        public IOrderCookingItemStub CookingItem { get; set; }

        /// <summary>
        /// Description.
        /// </summary>
        string IEditActionBase.Description
        {
            get { return GetType().Name; }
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
                throw new ArgumentNullException("DeleteOrderItemComment.Order");
            }

            if (CookingItem == null)
            {
                throw new ArgumentNullException("DeleteOrderItemComment.CookingItem");
            }
        }

        /// <summary>
        /// Checks action arguments.
        /// </summary>
        /// <param name="order">Order to delete comment from.</param>
        /// <param name="cookingItem">Item to delete comment from.</param>
        /// <param name="context">Session context.</param>
        private void CheckArguments(IBaseOrderBuilder order, ICookingOrderItemBuilder cookingItem, SessionContext context)
        {
            // Any print time means the item has gone to print; such comments must be removed with
            // DeletePrintedOrderItemComment.
            if (cookingItem.PrintTime != null)
            {
                throw
                    new ConstraintViolationException(
                        String.Format(
                            "Cannot delete comment associated with printed item {0} ({1}). Printed item`s comment should " +
                            "be deleted with \"{2}\" operation.",
                            cookingItem.GetName(), cookingItem.Id, nameof(DeletePrintedOrderItemComment)));
            }

            // Access is checked after the print check, and no separate delete permission is needed
            // for an unprinted comment.
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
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
            // The cooking item is converted in the context of the resolved order, so items created
            // earlier in the session are found.
            var cookingItem = EditSessionWriter.GetOrderCookingItem(createdEntities, CookingItem, () => EditSessionWriter.ConvertOrderCookingItem(CookingItem, order));

            CheckArguments(order, cookingItem, context);
            Apply(order, cookingItem, context);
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

            // Only a new-entity stub for the cooking item is validated; an existing item is
            // checked when it is resolved in WriteChanges.
            if (CookingItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)CookingItem, sessionNumber, actionIndex);
            }
        }

        /// <summary>
        /// Converts this instance to its string representation.
        /// </summary>
        /// <returns>String representation of this instance.</returns>
        public override string ToString()
        {
            return GetType().Name + ": Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null") +
                "\", CookingItem=\"" + ((CookingItem as IEntity)?.Id.ToString() ?? CookingItem?.ToString() ?? "null") + "\"";
        }
    }
}
