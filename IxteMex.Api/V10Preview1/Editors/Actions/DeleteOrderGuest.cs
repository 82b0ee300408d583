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
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.Data;
    using Brarovo.Framework.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors;
    using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;

    /// <summary>
    /// Delete order guest.
    /// </summary>
    [Serializable]
    internal sealed class DeleteOrderGuest : IEditActionBase
    {
        /// <summary>
        /// Удаление гостя из заказа.
        /// </summary>
        /// <param name="order">Заказ, из которого удаляем гостя</param>
        /// <param name="guest">Удаляемый гость.</param>
        /// <param name="context">Контекст сессии.</param>
        private static void Apply(IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            // The final false argument is passed as shown; its meaning is defined by RemoveGuest,
            // and no user event is recorded for a guest removal here.
            ServiceFactory.Instance.Orders.RemoveGuest(order, guest, false);
        }

        /// <summary>
        /// ID of order.
        /// </summary>
        public IOrderStub Order { get; set; }

        /// <summary>
        /// ID of guest to delete.
        /// </summary>
        public IOrderGuestItem Guest { get; set; }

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
            // Only an existing order carries an entity ID to lock; a stub for an order created
            // earlier in the session yields nothing, so the sequence may be empty.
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
            // Empty list, not null: the interface requires a non-null set, and the real permission
            // checks run later in CheckArguments against the resolved order.
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Checks action arguments.
        /// </summary>
        /// <param name="context">Session context.</param>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // Only nulls are rejected here; whether the guest belongs to the order can be checked
            // only after the order is resolved in WriteChanges.
            if (Order == null)
            {
                throw new ArgumentNullException("DeleteOrderGuest.Order");
            }

            if (Guest == null)
            {
                throw new ArgumentNullException("DeleteOrderGuest.Guest");
            }
        }

        /// <summary>
        /// Checks action arguments.
        /// </summary>
        /// <param name="order">Order to delete guest from.</param>
        /// <param name="guest">Guest to delete.</param>
        /// <param name="context">Session context.</param>
        private void CheckArguments(IBaseOrderBuilder order, IBaseOrderGuest guest, SessionContext context)
        {
            // Status and access are checked before any guest rule, so a closed or foreign order
            // fails with those errors rather than a guest error.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            // A guest who still owns any item, printed or not, cannot be removed; the caller must
            // delete the products first.
            if (order.Items.Any(item => item.GuestId == guest.Id))
            {
                throw new ConstraintViolationException(
                    "Guest “{0}” ({1}) has products. Guest with products cannot be deleted. Delete products first.",
                    guest.Name, guest.Id);
            }

            // With one guest the order would become guestless, so removal is refused even if that
            // guest is not in the order at all, since this check comes before the membership
            // check.
            if (order.Guests.Count == 1)
            {
                throw new ConstraintViolationException(
                    "Order №{0} ({1}) contains single guest {2} ({3}). Cannot delete last guest from order because order " +
                    "must contain at least one guest.",
                    order.Number, order.Id, guest.Name, guest.Id);
            }

            // Membership is tested with Contains on the resolved guest, so the guest object must
            // be the same one the order holds, or compare equal to it.
            if (!order.Guests.Contains(guest))
            {
                throw new ArgumentException(
                    string.Format("Order №{0} ({1}) doesn\'t contain guest “{2}” ({3}).", order.Number, order.Id,
                        guest.Name, guest.Id), "guest");
            }

            // The guest ID is released from the session's used predefined IDs only after every
            // check has passed, so a failed action leaves the set unchanged.
            context.UsedPredefinedId.Remove(guest.Id);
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
            // The order is resolved from entities created earlier in this session or from the
            // cache, so a guest can be deleted from an order added by a previous action.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var guest = EditSessionWriter.GetOrderGuestItem(createdEntities, Guest, () => EditSessionWriter.ConvertOrderGuestItem(Guest, order));
            // Checks must run on the resolved builders before Apply mutates the order; marking it
            // changed last keeps a failed action from registering the order.
            CheckArguments(order, guest, context);
            Apply(order, guest, context);
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Checks entity stubs passed in this action for validness.
        /// </summary>
        /// <param name="sessionNumber">Session number.</param>
        /// <param name="actionIndex">Action index.</param>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new-entity stub must point to an action earlier in the session; any other value
            // must be an existing order entity, and the cast throws if it is neither.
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
                "\", Guest=\"" + (Guest?.Id.ToString() ?? "null") + "\"";
        }
    }
}
