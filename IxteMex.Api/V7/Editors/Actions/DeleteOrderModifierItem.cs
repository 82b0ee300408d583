/*
 * Deletes one modifier from an order item that has not been printed, as a single action of an edit
 * session. PreCheckArguments rejects missing stubs and CheckEntityStubs validates the order and
 * item stubs. WriteChanges turns the order, item and modifier stubs into builders through
 * EditSessionWriter, taking entities created by earlier actions of the session from
 * createdEntities. It then checks status and permissions, runs the before-delete extension hook,
 * removes the modifier and records the order as changed in the session cache. Only the order's id
 * is offered for locking.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7.Editors.Actions {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using IxteMex.Api.Extensions;
    using IxteMexApiV7::IxteMex.Api.Extensions;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;

    using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

    using IxteMexApiV7::IxteMex.Api.Data.Common;
    using Data.Orders;

    using IxteMexApiV7::IxteMex.Api.Exceptions;

    using Extensions;
    using IOrderModifierItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem;
    using OrderItemStatus = IxteMexApiV7::IxteMex.Api.Data.Orders.OrderItemStatus;


    [Serializable]
    internal sealed class DeleteOrderModifierItem : IEditActionBase {
        /// <summary>
        /// The hook gets the modifier's id before removal. A DeleteOperationException from it is
        /// rethrown as EntityUsingException for the order, with the modifier's name and the hook's
        /// message, and RemoveModifier is then never reached.
        /// </summary>
        private static void Apply(IBaseOrderBuilder order, IProductOrderItemBuilder orderItem, IChoiceBindingEntryBuilder modifier, SessionContext context) {
            try {
                ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeleteNonPrintedItem(order, new[] { modifier.Id }, context.User);
            }
            catch(Brarovo.CashServer.Services.Exceptions.DeleteOperationException ex) {
                throw new EntityUsingException(order.Id, $"Cannot delete “{modifier.GetEntryName()}”. {ex.Message}", new object[] { });
            }
            ServiceFactory.Instance.Orders.RemoveModifier(order, orderItem, modifier);
        }

        /// <summary>
        /// Static so that it can run without an action instance. The status tested belongs to the
        /// parent item, not to the modifier itself.
        /// </summary>
        internal static void CheckArgumentsCore(
            IBaseOrderBuilder order, 
            IRootOrderItemBuilder orderItem, 
            IChoiceBindingEntryBuilder modifier, 
            SessionContext context) {

            var status = orderItem.CalculateOrderItemStatus();

            // Any status other than NEW fails, and the message points the caller to
            // DeletePrintedOrderModifierItem instead.
            if(status != OrderItemStatus.NEW) {
                throw new ConstraintViolationException(
                    "Order item modifier “{0}” ({1}) is in “{2}” status. Items with only “{3}” status can be deleted. Printed items should be deleted with “{4}” operation.", 
                    modifier.GetEntryName(), 
                    modifier.Id, 
                    status, 
                    OrderItemStatus.NEW, 
                    nameof(DeletePrintedOrderModifierItem)
                );
            }
            // The permission checks run only after the status check, so a printed item fails with
            // a constraint violation even for a user who lacks the permission.
            EditSessionWriter.CheckPermission(context.User, "delete modifiers", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        public IOrderStub Order { get; set; }

        public IOrderProductItemStub OrderItem { get; set; }

        public IOrderModifierItem Modifier { get; set; }

        string IEditActionBase.Description =>
            $"{GetType().Name} (Mofifier: '{Modifier?.Id}', Order Item: {(OrderItem as IEntity)?.Id}, Order: '{(Order as IEntity)?.Id}')";

        /// <summary>
        /// Yields nothing when Order is not an IEntity, and never yields the item or modifier ids.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            var order = Order as IEntity;
            if(order != null) {
                yield return order.Id;
            }
        }

        /// <summary>
        /// Empty because permissions are checked in CheckArgumentsCore while the changes are
        /// written.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() { return Enumerable.Empty<Permission>(); }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if(Order == null) {
                throw new ArgumentNullException("DeleteOrderModifierItem.Order");
            }
            if(OrderItem == null) {
                throw new ArgumentNullException("DeleteOrderModifierItem.OrderItem");
            }
            if(Modifier == null) {
                throw new ArgumentNullException("DeleteOrderModifierItem.Modifier");
            }
        }

        private void CheckArguments([AutoGenerated]IBaseOrderBuilder order, [AutoGenerated]IProductOrderItemBuilder orderItem, [AutoGenerated]IChoiceBindingEntryBuilder modifier, SessionContext context) {
            CheckArgumentsCore(order, orderItem, modifier, context);
        }

        void IEditActionBase.WriteChanges(
            SessionContext context,
            IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
            int i) {

            // The order is resolved first because the item's conversion fallback needs it, and the
            // modifier's fallback in turn needs the resolved item.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            var orderItem = EditSessionWriter.GetOrderProductItem(createdEntities, OrderItem,
                () => EditSessionWriter.ConvertOrderProductItem(OrderItem, order));
            var modifier = EditSessionWriter.GetOrderModifierItem(createdEntities, Modifier,
                () => EditSessionWriter.ConvertOrderModifierItem(Modifier, orderItem));

            // Checks run before Apply, so a failed check leaves the order unchanged.
            CheckArguments(order, orderItem, modifier, context);
            Apply(order, orderItem, modifier, context);
            // Reached only when the checks and Apply have not thrown.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new Order stub is checked against the session number and action index, and any other
        /// Order is checked as an existing IBaseOrderEntity. OrderItem is checked only when it is a
        /// new stub, and Modifier is not checked here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if(Order is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(Order);
            }

            if(OrderItem is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            }
        }

        public override string ToString() {
            // Each part shows the entity Id when the stub is an IEntity, otherwise its own
            // ToString, and "null" when it is missing.
            return $"{GetType().Name}: Order=\"{(Order as IEntity)?.Id ?? (object)Order?.ToString() ?? "null"}\", OrderItem=\"{(OrderItem as IEntity)?.Id ?? (object)OrderItem?.ToString() ?? "null"}\", Modifier=\"{((IEntity)Modifier)?.Id ?? (object)Modifier?.ToString() ?? "null"}\"";
        }
    }
}
