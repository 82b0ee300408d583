/*
 * Moves one root order item, together with its child elements, from one order to a given guest of
 * another order, as a single edit action in a session. WriteChanges turns the four stubs into
 * builders, taking them from entities created earlier in the session or from the session cache. It
 * then runs CheckArguments, which validates the move and checks permissions, and after that Apply,
 * which performs the move. Finally it registers both orders as changed in the cache.
 * PreCheckArguments and CheckEntityStubs only validate the stubs themselves, and
 * GetLockableEntitiesIds exposes the order ids to lock.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Events;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8.Editors.Actions {
    /// <summary>
    /// Перемещает элемент заказа в другой заказ
    /// </summary>
    [Serializable]
    internal sealed class MoveOrderItemToAnotherOrder : IEditActionBase {
        /// <summary>
        /// Перемещаемый элемент заказа
        /// </summary>
        public IOrderRootItemStub OrderItem { get; set; }

        /// <summary>
        /// Заказ, из которого перемещаем элемент заказа
        /// </summary>
        public IOrderStub SourceOrder { get; set; }

        /// <summary>
        /// Гость в заказе, куда перемещаем элемент заказа
        /// </summary>
        public IOrderGuestItemStub DestinationGuest { get; set; }

        /// <summary>
        /// Заказ, в который перемещаем элемент заказа
        /// </summary>
        public IOrderStub DestinationOrder { get; set; }

        /// <summary>
        /// The description is just the runtime type name, so it contains no argument values;
        /// ToString adds those.
        /// </summary>
        string IEditActionBase.Description {
            get { return GetType().Name; }
        }

        /// <summary>
        /// Yields an id only for an order stub that implements IEntity, so the sequence may hold
        /// zero, one or two ids. If both stubs refer to the same order, its id appears twice, and
        /// CheckArguments later rejects that move.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            var sourceOrderEntity = SourceOrder as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;
            if (sourceOrderEntity != null) {
                yield return sourceOrderEntity.Id;
            }
            var destinationOrderEntity = DestinationOrder as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;
            if (destinationOrderEntity != null) {
                yield return destinationOrderEntity.Id;
            }
        }

        /// <summary>
        /// Only null checks are made here, and each exception names the missing property. Checks on
        /// how the objects relate to each other need resolved builders and so wait for
        /// CheckArguments.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (OrderItem == null) {
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.OrderItem");
            }
            if (SourceOrder == null) {
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.SourceOrder");
            }
            if (DestinationGuest == null) {
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationGuest");
            }
            if (DestinationOrder == null) {
                throw new ArgumentNullException("MoveOrderItemToAnotherOrder.DestinationOrder");
            }
        }

        /// <summary>
        /// No permission is required up front, because each permission check depends on the data.
        /// Order access, printed items and a change of waiter are checked in CheckArguments.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            return Enumerable.Empty<Permission>();
        }

        /// <summary>
        /// Runs only after CheckArguments has passed. The steps are ordered around the move itself:
        /// cooking places and the reset of confirmed sums are handled before moving, and context
        /// references and the source's recalculated sums after it.
        /// </summary>
        private static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderBuilder sourceOrder, IBaseOrderGuest destinationGuest,
            IBaseOrderBuilder order, SessionContext context) {
            var destinationSection = order.RestaurantSection;
            // Stays null when both orders share a restaurant section, and is then passed to
            // MoveProductsToAnotherOrder as null.
            Dictionary<IProduct, (IRestaurantSection, IReadOnlyList<IRestaurantSection>)> cookingPlaces = null;
            try
            {
                // For example, if both orders are in the same section, nothing is collected. If
                // the sections differ, cooking places for the item are looked up in the
                // destination section.
                if (!destinationSection.Equals(sourceOrder.RestaurantSection))
                {
                    cookingPlaces =
                        ServiceFactory.Instance.Orders.CollectCookingPlaces(new[] { orderItem }, destinationSection);
                }
            }
            catch (CookingPlaceTypeNotConfiguredException exception)
            {
                // The configuration exception is rethrown as EntityUsingException keyed by the
                // item id. Its message names the item and the target section and appends the
                // original message.
                throw new EntityUsingException(orderItem.Id, $"Cannot move the order item \"{orderItem.GetName()}\" ({orderItem.Id}) to another restaurant section {destinationSection.Name}. {exception.Message}");
            }

            // Пересчитаем результирующие суммы для отмененных без подтверждения заказов, т.к. после перемещения заказ будет подтвержден
            if (sourceOrder.BillCancelledWithoutConfirmation) {
                // This is done while the item still belongs to the source order, so the reset
                // applies before the move confirms it.
                ServiceFactory.Instance.Orders.ResetConfirmedResultSums(new[] {orderItem});
            }

            // The single item goes to the single destination guest, each wrapped in a one-element
            // array.
            ServiceFactory.Instance.Orders.MoveProductsToAnotherOrder(sourceOrder, 
                order, new[] {orderItem}, new[] {destinationGuest}, cookingPlaces);

            // Обновим ссылки элементов заказа на новый заказ
            UpdateOrderElementToOrderReferences(orderItem, order, context);

            // Пересчитаем результирующие суммы для старого отмененного без подтверждения заказа
            if (sourceOrder.BillCancelledWithoutConfirmation) {
                // Runs after the move, so the source order's sums are computed without the moved
                // item.
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(sourceOrder);
            }
        }

        /// <summary>
        /// Collects the ids of the item and all its descendants, with the root id appended and
        /// duplicates removed by Distinct. It repoints only the ids already present in
        /// context.OrderElementToOrder, so ids missing from the map are not added.
        /// </summary>
        private static void UpdateOrderElementToOrderReferences(IRootOrderItemBuilder orderItem, IBaseOrderBuilder newOrder,
            SessionContext context) {
            (from newElementId in orderItem.WithAllChildren().Select(i => i.Id)
                                    .ContinueWith(orderItem.Id).Distinct()
                where context.OrderElementToOrder.ContainsKey(newElementId)
                select newElementId)
            .ForEach(elementId => context.OrderElementToOrder[elementId] = newOrder);
        }

        /// <summary>
        /// Throws on the first failed check. Because WriteChanges calls it before Apply, a failure
        /// leaves both orders unmodified. Structural checks come first, then order status and
        /// access, then permission checks that depend on the data, and finally course
        /// compatibility.
        /// </summary>
        private void CheckArguments([AutoGenerated] IRootOrderItemBuilder orderItem,
                                    [AutoGenerated] IBaseOrderBuilder sourceOrder,
                                    [AutoGenerated] IBaseOrderGuest destinationGuest,
                                    [AutoGenerated] IBaseOrderBuilder destinationOrder,
                                    SessionContext context) {
            // Moving into the source order itself is rejected with an EntityUsingException keyed
            // by the source order id.
            if (destinationOrder.Equals(sourceOrder)) {
                throw new EntityUsingException(sourceOrder.Id, "Can't move item to the same order №{0} ({1}).",
                                               destinationOrder.Number, destinationOrder.Id);
            }
            // The target guest must already belong to the destination order.
            if (!destinationOrder.Guests.Contains(destinationGuest)) {
                throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain guest “{2}” ({3}).", destinationOrder.Number, 
                    destinationOrder.Id, destinationGuest.Name, destinationGuest.Id), "destinationGuest");
            }
            // A time-pay service item may not go to an order that has a tab name (TabName not
            // null) or to a fast-food order. Other items skip both checks.
            if (orderItem is ITimePayServiceOrderItem) {
                if (destinationOrder.TabName != null) {
                    throw new ConstraintViolationException("Order item “{0}” ({1}) is time pay service and cannot be moved to order marked as a tab.",
                        orderItem.GetName(), orderItem.Id);
                }
                if (destinationOrder.IsFastFoodOrder()) {
                    throw new ConstraintViolationException("Order item “{0}” ({1}) is time pay service and cannot be moved to FastFood order.",
                        orderItem.GetName(), orderItem.Id);
                }
            }
            // Комбо недоступно для перемещения
            var combo = orderItem.TryGetCombo(sourceOrder);
            // A combo that the item is part of in the source order blocks the move entirely.
            if (combo != null) {
                throw new InvalidOperationException(
                $"Item ({orderItem.Id}) is a part of combo “{combo.Name}” ({combo.Id}) and cannot be moved to another order using API. Use MoveOrderItemsToAnotherOrder available in API V10.");
            }

            // Остальные проверки - в контексте заказа
            EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
            // Together with the preceding check on the source, both orders must have status New.
            EditSessionWriter.CheckOrderStatusIsNew(destinationOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
            EditSessionWriter.CheckOrderAccessPermissions(destinationOrder, context.User);
            // Runs the source order's check for a bill cancelled without confirmation against this
            // specific item and the current user.
            EditSessionWriter.CheckBillCancelledWithoutConfirmation(sourceOrder, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));

            // A non-null PrintTime marks the item as printed, which requires CAN_MOVE_PRINTED.
            if (orderItem.PrintTime != null) {
                EditSessionWriter.CheckPermission(context.User, "move printed items", Permission.CAN_MOVE_PRINTED);
            }

            // Only a move between orders of different waiters needs CAN_CHANGE_ORDER_WAITER.
            if (!sourceOrder.Waiter.Equals(destinationOrder.Waiter)) {
                EditSessionWriter.CheckPermission(context.User, "move items to another waiter's order",
                                           Permission.CAN_CHANGE_ORDER_WAITER);
            }

            // The item's course is checked against the destination order's type.
            EditSessionWriter.CheckProductCourseAndOrderTypeCompatibility((OrderItemCourse)orderItem.GetCourse(), orderItem.GetName(), destinationOrder);
        }

        /// <summary>
        /// The order of resolution matters. The source order is resolved before the item, and the
        /// destination order before the guest, because the conversion callbacks for the item and
        /// the guest take the already resolved order.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            var sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
            var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, OrderItem, () => EditSessionWriter.ConvertOrderRootItem(OrderItem, sourceOrder));
            var destinationOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, DestinationOrder);
            var destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(DestinationGuest, destinationOrder));

            CheckArguments(orderItem, sourceOrder, destinationGuest, destinationOrder, context);

            Apply(orderItem, sourceOrder, destinationGuest, destinationOrder, context);

            // Both orders are registered, since the move changes the contents of each.
            context.CachedEntities.AddChangedOrder(sourceOrder);
            context.CachedEntities.AddChangedOrder(destinationOrder);
        }

        /// <summary>
        /// Any stub marked as new is checked against the session number and action index. Of the
        /// existing stubs, only the two orders are checked, as IBaseOrderEntity, while existing
        /// item and guest stubs get no check here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (OrderItem is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) OrderItem, sessionNumber, actionIndex);
            }
            if (SourceOrder is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) SourceOrder, sessionNumber, actionIndex);
            }
            else {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
            }
            if (DestinationGuest is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) DestinationGuest, sessionNumber, actionIndex);
            }
            if (DestinationOrder is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) DestinationOrder, sessionNumber, actionIndex);
            }
            else {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(DestinationOrder);
            }
        }

        /// <summary>
        /// Each property is printed as its Id if it implements IEntity, otherwise through its own
        /// ToString, and as "null" if it is absent. For example, a null DestinationGuest yields
        /// DestinationGuest="null".
        /// </summary>
        public override string ToString() {
            return String.Concat(this.GetType().Name, ": OrderItem=\"", ((OrderItem as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? OrderItem?.ToString() ?? "null"), "\", SourceOrder=\"", ((SourceOrder as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? SourceOrder?.ToString() ?? "null"), "\", DestinationGuest=\"", ((DestinationGuest as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? DestinationGuest?.ToString() ?? "null"), "\", DestinationOrder=\"", ((DestinationOrder as IxteMexApiV8::IxteMex.Api.Data.Common.IEntity)?.Id.ToString() ?? DestinationOrder?.ToString() ?? "null"), "\"");
        }
    }
}
