/*
 * Implements an edit-session action that moves one root order item from a source order to a chosen
 * guest of a different destination order. PreCheckArguments null-checks the four stubs and
 * CheckEntityStubs validates them. WriteChanges then resolves each stub, runs CheckArguments,
 * performs the move in Apply and registers both orders as changed in the session cache. Apply
 * gathers cooking places when the restaurant section changes. For a bill cancelled without
 * confirmation it brackets the move with a reset and a recalculation of confirmed sums. Finally it
 * repoints the session's element-to-order map at the destination order.
 */
namespace IxteMex.Api.V10.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    using Extensions;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.Data;
    using IxteMex.Api.Editors;
    using IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    using IEntity = IxteMex.Api.Data.Common.IEntity;
    using IApiOrderGuestItemEntity = IxteMex.Api.Data.Orders.OrderGuestItem;

    [Serializable]
    sealed class MoveOrderItemToAnotherOrder : IEditActionBase
    {
        /// <summary>
        /// Item to move; WriteChanges converts it against SourceOrder.
        /// </summary>
        public IOrderRootItemStub OrderItem { get; set; }
        public IOrderStub SourceOrder { get; set; }
        /// <summary>
        /// Target guest; WriteChanges converts it against DestinationOrder, and CheckArguments
        /// requires it to be one of that order's guests.
        /// </summary>
        public IOrderGuestItemStub DestinationGuest { get; set; }
        public IOrderStub DestinationOrder { get; set; }

        #region IEditActionBase members

        string IEditActionBase.Description { get { return this.GetType().Name; } }

        /// <summary>
        /// Yields up to two Ids, source first and then destination, each only when its stub
        /// implements IEntity; that the two orders differ is checked only later, in CheckArguments.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (SourceOrder is IEntity sourceEntity)
            {
                yield return sourceEntity.Id;
            }
            if (DestinationOrder is IEntity destinationEntity)
            {
                yield return destinationEntity.Id;
            }
        }

        /// <summary>
        /// Nothing is demanded up front; CheckArguments checks order access and, when needed, the
        /// printed-item and waiter-change permissions.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Reported in declaration order, so only the first missing stub appears in the exception.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (OrderItem == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + ".OrderItem");
            }
            if (SourceOrder == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + ".SourceOrder");
            }
            if (DestinationGuest == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + ".DestinationGuest");
            }
            if (DestinationOrder == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherOrder) + ".DestinationOrder");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            // Each order is resolved before the stub that depends on it: the item is converted
            // against the source order and the guest against the destination order.
            var sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
            var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, sourceOrder));
            var destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
            var destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));

            // Any failed check throws here, before Apply, so the orders service is not called.
            CheckArguments(orderItem, sourceOrder, destinationGuest, destinationOrder, context);
            Apply(orderItem, sourceOrder, destinationGuest, destinationOrder, context);

            // Both orders are marked changed only after Apply returns without throwing.
            context.CachedEntities.AddChangedOrder(sourceOrder);
            context.CachedEntities.AddChangedOrder(destinationOrder);
        }

        /// <summary>
        /// Item and guest are checked only as new stubs, while each order is checked either as a
        /// new stub or as an existing order entity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
        {
            if (OrderItem is INewEntityStub newEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
            }

            if (SourceOrder is INewEntityStub newEntityStub2)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub2, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
            }

            if (DestinationGuest is INewEntityStub newEntityStub3)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub3, sessionNumber, actionIndex);
            }

            if (DestinationOrder is INewEntityStub newEntityStub4)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub4, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
            }
        }

        #endregion

        /// <summary>
        /// Here order is the destination order, and section is the destination order's restaurant
        /// section.
        /// </summary>
        static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderBuilder sourceOrder, IBaseOrderGuest destinationGuest, IBaseOrderBuilder order, SessionContext context)
        {
            var section = order.RestaurantSection;

            IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> cookingPlaces = null;
            try
            {
                // Cooking places are collected only when the item crosses into a different
                // restaurant section; within the same section the map stays null and is passed as
                // null to the move. A section without a configured cooking place type becomes an
                // EntityUsingException naming the item and the target section.
                if (!section.Equals(sourceOrder.RestaurantSection))
                {
                    cookingPlaces = ServiceFactory.Instance.Orders.CollectCookingPlaces(
                            new[] { orderItem }
                        , section
                    );
                }
            }
            catch (CookingPlaceTypeNotConfiguredException ex)
            {
                throw new EntityUsingException(orderItem.Id, $"Cannot move the order item \"{orderItem.GetName()}\" ({orderItem.Id}) to another restaurant section {section.Name}. {ex.Message}");
            }

            // For a source bill cancelled without confirmation, the item's confirmed result sums
            // are reset before the move, and the source order's sums are recalculated after it.
            if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.ResetConfirmedResultSums(new[] { orderItem });
            }

            ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(
                sourceOrder
                , order
                , new[] { orderItem }
                , new[] { destinationGuest }
                , cookingPlaces
            );

            // Runs after the move so that the session map points the moved item and its children
            // at the destination order.
            UpdateOrderElementToOrderReferences(orderItem, order, context);

            if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
            }
        }

        /// <summary>
        /// Takes the Ids of the item's children, adds the item's own Id and keeps each Id once.
        /// Only Ids already present in context.OrderElementToOrder are rewritten, and none are
        /// added. E.g. for item A with children B and C, where the map holds A and C, A and C now
        /// map to newOrder and B stays absent.
        /// </summary>
        static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder, SessionContext context)
        {
            orderItem
                .WithAllChildren()
                .Select(i => i.Id)
                .ContinueWith(orderItem.Id)
                .Distinct()
                .Where(context.OrderElementToOrder.ContainsKey)
                .ForEach(elementId =>
                {
                    context.OrderElementToOrder[elementId] = newOrder;
                });
        }

        void CheckArguments(
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "0",
        Justification = "Checked in CheckArguments method")]
        IRootOrderItemBuilder orderItem,
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "1",
        Justification = "Checked in CheckArguments method")]
        IBaseOrderBuilder sourceOrder,
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "2",
        Justification = "Checked in CheckArguments method")]
        IBaseOrderGuest destinationGuest,
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "3",
        Justification = "Checked in CheckArguments method")]
        IBaseOrderBuilder destinationOrder, SessionContext context)
        {
            // Structural checks come first: a move within the same order, or to a guest outside
            // the destination order, is rejected before any status or permission check.
            if (destinationOrder.Equals(sourceOrder))
            {
                throw new EntityUsingException(sourceOrder.Id, "Can't move item to the same order №{0} ({1}).", destinationOrder.Number, destinationOrder.Id);
            }

            if (!destinationOrder.Guests.Contains(destinationGuest))
            {
                throw new ArgumentException($@"Order №{destinationOrder.Number} ({destinationOrder.Id}) doesn't contain guest “{destinationGuest.Name}” ({destinationGuest.Id}).",
                    nameof(destinationGuest));
            }

            // Time pay service items may not go to an order that has a TabName or to a fast-food
            // order.
            if (orderItem is ITimePayServiceOrderItem)
            {
                if (destinationOrder.TabName != null)
                {
                    throw new ConstraintViolationException($"Order item “{orderItem.GetName()}” ({orderItem.Id}) is time pay service and cannot be moved to order marked as a tab.");
                }

                if (destinationOrder.IsFastFoodOrder())
                {
                    throw new ConstraintViolationException($"Order item “{orderItem.GetName()}” ({orderItem.Id}) is time pay service and cannot be moved to FastFood order.");
                }
            }

            // Combo membership is looked up in the source order; items in a combo must be moved
            // together by the bulk action.
            var combo = orderItem.TryGetCombo(sourceOrder);
            if (combo != null)
            {
                throw new InvalidOperationException($"Item ({orderItem.Id}) is a part of combo “{combo.Name}” ({combo.Id}) and cannot be moved to another order using API. Use MoveOrderItemsToAnotherOrder to move all combo items at once.");
            }

            // Both orders must be new and accessible to the user, and the bill-cancelled check is
            // made on the source order for this item.
            EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
            EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
            EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
            EditSessionWriter.CheckBillCancelledWithoutConfirmation(sourceOrder, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));

            // A non-null PrintTime marks the item as printed, which additionally requires
            // CAN_MOVE_PRINTED.
            if (orderItem.PrintTime.HasValue)
            {
                EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
            }

            // A move between orders of different waiters additionally requires
            // CAN_CHANGE_ORDER_WAITER.
            if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter))
            {
                EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order", Permission.CAN_CHANGE_ORDER_WAITER);
            }

            // The item's course is cast to the API OrderItemCourse type and checked for
            // compatibility against the destination order.
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((IxteMex.Api.Data.Orders.OrderItemCourse)orderItem.GetCourse(), orderItem.GetName(), destinationOrder);
        }

        /// <summary>
        /// Each stub is shown by its Id when it implements IEntity, otherwise by its own ToString,
        /// or "null".
        /// </summary>
        public override string ToString()
        {
            return GetType().Name
                + ": OrderItem=\"" + ((OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null")
                + "\", SourceOrder=\"" + ((SourceOrder as IEntity)?.Id.ToString() ?? SourceOrder?.ToString() ?? "null")
                + "\", DestinationGuest=\"" + ((DestinationGuest as IEntity)?.Id.ToString() ?? DestinationGuest?.ToString() ?? "null")
                + "\", DestinationOrder=\"" + ((DestinationOrder as IEntity)?.Id.ToString() ?? DestinationOrder?.ToString() ?? "null")
                + "\"";
        }
    }
}
