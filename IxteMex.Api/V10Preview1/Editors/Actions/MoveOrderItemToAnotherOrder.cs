/*
 * Moves one root order item from a source order to a chosen guest of a destination order, as one
 * edit-session action. PreCheckArguments only checks the four stubs for null, and CheckEntityStubs
 * checks them for consistency with the session. WriteChanges then resolves the stubs to builders,
 * runs CheckArguments, and only then runs Apply, after which it records both orders as changed.
 * Apply works out new cooking places when the restaurant section changes, moves the item through
 * the orders service, and repoints the session's element-to-order map to the destination order.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [UsedImplicitly]
    [Serializable]
    internal sealed class MoveOrderItemToAnotherOrder : IEditActionBase
    {
        /// <summary>
        /// Root item to move. It may be a new-entity stub from an earlier action in the same
        /// session; WriteChanges converts such a stub in the context of the source order.
        /// </summary>
        public IOrderRootItemStub OrderItem { get; set; }

        public IOrderStub SourceOrder { get; set; }

        /// <summary>
        /// Guest who receives the item; CheckArguments rejects a guest that is not in
        /// DestinationOrder's Guests.
        /// </summary>
        public IOrderGuestItemStub DestinationGuest { get; set; }

        public IOrderStub DestinationOrder { get; set; }

        string IEditActionBase.Description
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Only stubs that implement IEntity yield an Id, so a new-order stub adds nothing. With
        /// two existing orders, two Ids are returned, source first.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (this.SourceOrder is IEntity sourceEntity)
                yield return sourceEntity.Id;

            if (this.DestinationOrder is IEntity destinationEntity)
                yield return destinationEntity.Id;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Only null checks happen here; the relations between the stubs are checked later, in
        /// CheckArguments, once WriteChanges has resolved them to builders.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (OrderItem == null)
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.OrderItem");
            if (SourceOrder == null)
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.SourceOrder");
            if (DestinationGuest == null)
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationGuest");
            if (DestinationOrder == null)
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationOrder");
        }

        private static void Apply([NotNull] IRootOrderItemBuilder orderItem,
            [NotNull] IBaseOrderBuilder sourceOrder,
            [NotNull] IBaseOrderGuest destinationGuest,
            [NotNull] IBaseOrderBuilder order,
            SessionContext context)
        {
            #region Определить цехи приготовления для позиций заказа, если они перемещаются в другой ресторанный раздел

            var destinationRestaurantSection = order.RestaurantSection;
            IReadOnlyDictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> otherCookingPlacesByRestaurantSections = null;
            try
            {
                // Cooking places are collected only when the destination section differs from the
                // source section; otherwise the map stays null when it is passed to
                // MoveProductsToAnotherOrder.
                if (!destinationRestaurantSection.Equals(sourceOrder.RestaurantSection))
                    otherCookingPlacesByRestaurantSections = ServiceFactory.Instance.Orders.CollectCookingPlaces(orderItem.AsSequence(), destinationRestaurantSection);
            }
            catch (CookingPlaceTypeNotConfiguredException exception)
            {
                // A CookingPlaceTypeNotConfiguredException is rethrown as an EntityUsingException
                // tied to the item Id, with the original message appended after the section name.
                throw new EntityUsingException(orderItem.Id, $"Cannot move the order item \"{orderItem.GetName()}\" ({orderItem.Id}) to another restaurant section {destinationRestaurantSection.Name}. {exception.Message}");
            }

            #endregion

            // When the source bill was cancelled without confirmation, the item's confirmed result
            // sums are reset before the move and the source order's sums are recalculated after
            // it.
            if (sourceOrder.BillCancelledWithoutConfirmation)
                ServiceFactory.Instance.Orders.ResetConfirmedResultSums(orderItem.AsSequence());
            ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(
                sourceOrder,
                order,
                new[] { orderItem },
                new[] { destinationGuest },
                otherCookingPlacesByRestaurantSections);


            // Runs after the move, so that later actions in the session that look up the item or
            // its children find the destination order.
            UpdateOrderElementToOrderReferences(orderItem, order, context);

            if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
            }
        }

        /// <summary>
        /// Gathers the Ids of all children plus the item itself and removes duplicates. Each Id
        /// already present in context.OrderElementToOrder is repointed to newOrder; Ids that are
        /// absent from the map are not added.
        /// </summary>
        private static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder, SessionContext context)
        {
            orderItem.WithAllChildren()
                .Select(i => i.Id)
                .ContinueWith(orderItem.Id)
                .Distinct()
                .Where(context.OrderElementToOrder.ContainsKey)
                .ForEach(elementId => context.OrderElementToOrder[elementId] = newOrder);
        }

        /// <summary>
        /// Runs on the resolved builders before Apply. Any check that throws stops WriteChanges, so
        /// Apply and the changed-order registration are not reached.
        /// </summary>
        private void CheckArguments([NotNull] IRootOrderItemBuilder orderItem,
            [NotNull] IBaseOrderBuilder sourceOrder,
            [NotNull] IBaseOrderGuest destinationGuest,
            [NotNull] IBaseOrderBuilder destinationOrder,
            SessionContext context)
        {
            if (destinationOrder.Equals(sourceOrder))
                throw new EntityUsingException(sourceOrder.Id, $"Can't move item to the same order №{destinationOrder.Number} ({destinationOrder.Id}).");

            if (!destinationOrder.Guests.Contains(destinationGuest))
                throw new ArgumentException($"Order №{destinationOrder.Number} ({destinationOrder.Id}) doesn't contain guest “{destinationGuest.Name}” ({destinationGuest.Id}).",
                    nameof(destinationGuest));

            // Time-pay service items may not go to an order that has a tab name, nor to a
            // fast-food order.
            if (orderItem is ITimePayServiceOrderItem)
            {
                if (destinationOrder.TabName != null)
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) is time pay service and cannot be moved to order marked as a tab.",
                        orderItem.GetName(),
                        orderItem.Id);

                if (destinationOrder.IsFastFoodOrder())
                    throw new ConstraintViolationException(
                        "Order item “{0}” ({1}) is time pay service and cannot be moved to FastFood order.",
                        orderItem.GetName(),
                        orderItem.Id);
            }

            // The combo lookup uses the source order, where the item still sits; items that belong
            // to a combo are refused by this action.
            var orderItemCombo = orderItem.TryGetCombo(sourceOrder);
            if (orderItemCombo != null)
                throw new InvalidOperationException($"Item ({orderItem.Id}) is a part of combo “{orderItemCombo.Name}” ({orderItemCombo.Id}) and cannot be moved to another order using API. Use MoveOrderItemsToAnotherOrder available in API V10.");

            // Both orders must have New status and be accessible to the session user. The source
            // order is also checked for the cancelled-without-confirmation state, with this item
            // passed as the left side of the Either.
            EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
            EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
            EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
            EditSessionWriter.CheckBillCancelledWithoutConfirmation(
                sourceOrder,
                context.User,
                Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));
            // A non-null PrintTime means the item was printed, which needs CAN_MOVE_PRINTED.
            // Moving to an order with a different waiter needs CAN_CHANGE_ORDER_WAITER.
            if (orderItem.PrintTime.HasValue)
                EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
            if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter))
                EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order", Permission.CAN_CHANGE_ORDER_WAITER);
            // The item's course is cast to the V10Preview1 course type before its compatibility
            // with the destination order type is checked.
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemCourse)orderItem.GetCourse(), orderItem.GetName(), destinationOrder);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            // The order of these steps matters: the source order is resolved before the item,
            // because converting a new item stub needs it, and the destination order is resolved
            // before the guest for the same reason.
            IBaseOrderBuilder sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
            IRootOrderItemBuilder orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, sourceOrder));
            IBaseOrderBuilder destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
            IBaseOrderGuest destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));
            CheckArguments(orderItem, sourceOrder, destinationGuest, destinationOrder, context);
            Apply(orderItem, sourceOrder, destinationGuest, destinationOrder, context);
            // Both orders are registered as changed only after Apply has completed.
            context.CachedEntities.AddChangedOrder(sourceOrder);
            context.CachedEntities.AddChangedOrder(destinationOrder);
        }

        /// <summary>
        /// New stubs are checked against the session number and action index. Existing order stubs
        /// are checked as IBaseOrderEntity; existing item and guest stubs get no check here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)OrderItem, sessionNumber, actionIndex);
            if (SourceOrder is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)SourceOrder, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
            if (DestinationGuest is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationGuest, sessionNumber, actionIndex);
            if (DestinationOrder is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)DestinationOrder, sessionNumber,
                                                              actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
        }

        public override string ToString()
        {
            // Each stub is shown by its Id when it is an IEntity, otherwise by its own ToString,
            // or as "null".
            return
                $"{GetType().Name}: OrderItem=\"{(OrderItem as IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"}\", SourceOrder=\"{(SourceOrder as IEntity)?.Id.ToString() ?? SourceOrder?.ToString() ?? "null"}\", DestinationGuest=\"{(DestinationGuest as IEntity)?.Id.ToString() ?? DestinationGuest?.ToString() ?? "null"}\", DestinationOrder=\"{(DestinationOrder as IEntity)?.Id.ToString() ?? DestinationOrder?.ToString() ?? "null"}\"";
        }
    }
}
