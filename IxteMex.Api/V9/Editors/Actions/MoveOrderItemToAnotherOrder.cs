/*
 * An API edit action that moves one root order item, with all its children, from a source order to
 * a chosen guest of a destination order. PreCheckArguments and CheckEntityStubs validate the four
 * stub properties. WriteChanges then resolves the stubs into builders from the session's created
 * or cached entities, runs CheckArguments, and calls Apply. Apply does the move through the order
 * service and repoints the session's element-to-order map. Finally both orders are recorded as
 * changed in the session cache.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using InvalidOperationException = System.InvalidOperationException;
using IEntity = IxteMexApiV9::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V9.Editors.Actions
{
    [Serializable]
    internal sealed class MoveOrderItemToAnotherOrder : IEditActionBase
    {
        /// <summary>
        /// Works on builders that are already resolved and validated, so it must run after
        /// CheckArguments, as WriteChanges does. When the source bill was cancelled without
        /// confirmation, the item's confirmed result sums are reset before the move and the source
        /// order's sums are recalculated after it.
        /// </summary>
        private static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderBuilder sourceOrder, 
            IBaseOrderGuest destinationGuest, IBaseOrderBuilder order, SessionContext context)
        {
            var newRestaurantSection = order.RestaurantSection;
            // Stays null when both orders share a restaurant section, and it is passed to
            // MoveProductsToAnotherOrder in that state.
            IReadOnlyDictionary<IProduct, (IRestaurantSection target, IReadOnlyList<IRestaurantSection> candidates)> cookingPlaces = null;
            try
            {
                if (!newRestaurantSection.Equals(sourceOrder.RestaurantSection))
                {
                    // Cooking places are collected for this single item against the destination
                    // section. A missing cooking place type configuration is rethrown as
                    // EntityUsingException, with a message naming the item and the target section.
                    cookingPlaces = ServiceFactory.Instance.Orders.CollectCookingPlaces(orderItem.AsSequence(), newRestaurantSection);
                }
            }
            catch (CookingPlaceTypeNotConfiguredException ex)
            {
                throw new EntityUsingException(orderItem.Id, $"Cannot move the order item \"{orderItem.GetName()}\" ({orderItem.Id}) to another restaurant section {newRestaurantSection.Name}. {ex.Message}");
            }

            if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.ResetConfirmedResultSums(orderItem.AsSequence());
            }

            ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(sourceOrder, order, 
                new[] { orderItem }, new[] { destinationGuest }, cookingPlaces);

            // Runs after the move, so the session map sends the item and its children to the
            // destination order.
            UpdateOrderElementToOrderReferences(orderItem, order, context);

            if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
            }
        }

        private static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder,
            SessionContext context)
        {
            // The root id is appended to its children's ids and duplicates are dropped. Only ids
            // already present in the map are overwritten; none are added. Example: a root R has
            // children A and B, and only R and A are keys, so R and A now map to the new order and
            // B is skipped.
            orderItem
                .WithAllChildren()
                .Select(i => i.Id)
                .ContinueWith(orderItem.Id)
                .Distinct()
                .Where(context.OrderElementToOrder.ContainsKey)
                .ForEach(elementId => context.OrderElementToOrder[elementId] = newOrder);
        }

        /// <summary>
        /// Each stub may be a new-entity stub or an existing one; WriteChanges resolves it to a
        /// builder.
        /// </summary>
        public IOrderRootItemStub OrderItem { get; set; }

        public IOrderStub SourceOrder { get; set; }

        public IOrderGuestItemStub DestinationGuest { get; set; }

        public IOrderStub DestinationOrder { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// Only the two orders are reported for locking. A stub that isn't IEntity yields nothing,
        /// so zero, one or two ids result.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (SourceOrder is IEntity sourceOrderEntity)
            {
                yield return sourceOrderEntity.Id;
            }

            if (DestinationOrder is IEntity destinationOrderEntity)
            {
                yield return destinationOrderEntity.Id;
            }
        }

        /// <summary>
        /// Nothing is demanded up front; the printed-item and other-waiter permissions are checked
        /// later in CheckArguments, once the builders are known.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() => Array.Empty<Permission>();

        /// <summary>
        /// Checks for null only, and names the failing property as
        /// "MoveOrderItemToAnotherOrder.&lt;Property&gt;".
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (OrderItem == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + '.' + nameof(OrderItem));
            }

            if (SourceOrder == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + '.' + nameof(SourceOrder));
            }

            if (DestinationGuest == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + '.' + nameof(DestinationGuest));
            }

            if (DestinationOrder == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + '.' + nameof(DestinationOrder));
            }
        }

        /// <summary>
        /// Structural rules come first: different orders, a guest that belongs to the destination,
        /// time pay service limits, and no combo parts. Status, access, bill cancellation,
        /// permission and course checks follow. Any failure throws before Apply changes anything.
        /// </summary>
        private void CheckArguments(
            [AutoGenerated] IRootOrderItemBuilder orderItem,
            [AutoGenerated] IBaseOrderBuilder sourceOrder,
            [AutoGenerated] IBaseOrderGuest destinationGuest,
            [AutoGenerated] IBaseOrderBuilder destinationOrder,
            SessionContext context)
        {
            if (destinationOrder.Equals(sourceOrder))
            {
                throw new EntityUsingException(sourceOrder.Id,
                    "Can't move item to the same order №{0} ({1}).",
                    destinationOrder.Number, destinationOrder.Id);
            }

            if (!destinationOrder.Guests.Contains(destinationGuest))
            {
                throw new ArgumentException(
                    $"Order №{destinationOrder.Number} ({destinationOrder.Id}) doesn't contain guest “{destinationGuest.Name}” ({destinationGuest.Id}).",
                    nameof(destinationGuest));
            }

            // Both limits apply only to time pay service items: a destination with a non-null
            // TabName, or a fast food destination, is refused.
            if (orderItem is ITimePayServiceOrderItem)
            {
                if (destinationOrder.TabName != null)
                {
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) is time pay service and cannot be moved to order marked as a tab.",
                        orderItem.GetName(), orderItem.Id);
                }

                if (destinationOrder.IsFastFoodOrder())
                {
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) is time pay service and cannot be moved to FastFood order.",
                        orderItem.GetName(), orderItem.Id);
                }
            }

            // A combo member is looked up in the source order, and any match rejects the move
            // outright; the message points to the V10 action for this case.
            var combo = orderItem.TryGetCombo(sourceOrder);
            if (combo != null)
            {
                throw new InvalidOperationException(
                    $"Item ({orderItem.Id}) is a part of combo “{combo.Name}” ({combo.Id}) and cannot be moved to another order using API." +
                    " Use MoveOrderItemsToAnotherOrder available in API V10.");
            }

            // Both orders must be new, and the user must have access to each of them.
            EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
            EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
            EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
            EditSessionWriter.CheckBillCancelledWithoutConfirmation(sourceOrder, context.User,
                Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));

            // A non-null PrintTime means the item was printed, which requires CAN_MOVE_PRINTED.
            if (orderItem.PrintTime != null)
            {
                EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
            }

            // Moving between orders with different waiters requires CAN_CHANGE_ORDER_WAITER.
            if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter))
            {
                EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order", Permission.CAN_CHANGE_ORDER_WAITER);
            }

            // The course is cast to the V9 API course type that the compatibility check expects.
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse)orderItem.GetCourse(), orderItem.GetName(), destinationOrder);

        }

        /// <summary>
        /// The resolution order matters. The source order is resolved before the item because
        /// converting the item needs that order. Likewise the destination order comes before the
        /// guest, whose conversion needs it. Then checks, the move and change tracking follow in
        /// that order.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities,
            IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
            var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, sourceOrder));
            var destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
            var destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));

            CheckArguments(orderItem, sourceOrder, destinationGuest, destinationOrder, context);

            Apply(orderItem, sourceOrder, destinationGuest, destinationOrder, context);

            context.CachedEntities.AddChangedOrder(sourceOrder);
            context.CachedEntities.AddChangedOrder(destinationOrder);
        }

        /// <summary>
        /// The item and guest stubs are checked only when they are new stubs. Each order is checked
        /// either as a new stub or as an existing IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (OrderItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            }

            if (SourceOrder is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)SourceOrder, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
            }

            if (DestinationGuest is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationGuest, sessionNumber, actionIndex);
            }

            if (DestinationOrder is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationOrder, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
            }
        }

        /// <summary>
        /// Each stub prints as its Id when it is an IEntity, otherwise through its own ToString, or
        /// as "null" when unset.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: " +
                   $"OrderItem=\"{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}\", " +
                   $"SourceOrder=\"{(SourceOrder as IEntity)?.Id.ToString() ?? SourceOrder?.ToString() ?? "null"}\", " +
                   $"DestinationGuest=\"{(DestinationGuest as IEntity)?.Id.ToString() ?? DestinationGuest?.ToString() ?? "null"}\", " +
                   $"DestinationOrder=\"{(DestinationOrder as IEntity)?.Id.ToString() ?? DestinationOrder?.ToString() ?? "null"}\"";
        }
    }
}
