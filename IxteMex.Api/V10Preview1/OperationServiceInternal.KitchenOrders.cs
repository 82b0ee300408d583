/*
 * Implements the API's kitchen-order operations: changing the processing status of cooking items
 * and separate modifiers, listing the cooking statuses a restaurant section shows, deleting the
 * items of external kitchen orders, and creating kitchen orders. Each operation first checks its
 * input against the order or the request. It then delegates to Services.Kitchen and turns service
 * failures into API exceptions. After a status change is accepted, status-changed events fire. If
 * the order is remote or this cash is not the main cash, the code also waits briefly for the
 * updated order to arrive through FrontEntities.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderModifierItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;
using ItemIdAndRevision = Brarovo.CashServer.Services.Kitchen.ItemIdAndRevision;
using EntityEventType = Brarovo.CashServer.Services.EntityEventType;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;


namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns false only when the kitchen service returns null, and no events fire in that
        /// case. Otherwise it returns true, even when the confirmation wait on a remote order or
        /// non-main cash times out after one second.
        /// </summary>
        private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order,
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus) {

            // One of the two lists may be empty, but not both.
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty()) {
                throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
            }

            if (cookingItems.Contains(null)) {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }

            if (separateModifiers.Contains(null)) {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }

            // Cooking item ids come first, then modifier ids. Each id is joined against every item
            // of the order, including nested children, so modifiers deep in the tree are found
            // too. Second is empty when no order item has that id.
            var idJoinResult = cookingItems.Select(cookingItem => cookingItem.Id)
                .Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
                .LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()), id => id, item => item.Id)
                .ToList();

            // An unmatched id is reported as a cooking item if it appears among cookingItems,
            // otherwise as a modifier.
            var missingId = idJoinResult.FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);
            if (missingId != null) {
                throw new EntityNotFoundException(missingId.Value,
                    cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));
            }

            // Every Second is non-empty here because the missing-id check above has already
            // thrown.
            var orderItems = idJoinResult.Select(p => p.Second.Value).ToList();

            var deletedItem = orderItems.FirstOrDefault(i => i.Deleted);
            if (deletedItem != null) {
                throw new ConstraintViolationException(
                    $"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");
            }

            // This check runs on every matched item, including those passed as cooking items, so
            // any item with IsSeparate false rejects the whole request.
            var notSeparateItem = orderItems.FirstOrDefault(i => !i.IsSeparate);
            if (notSeparateItem != null) {
                throw new ConstraintViolationException(
                    $"Modifier “{notSeparateItem.GetDishName()}” ({notSeparateItem.Id}) is not separate, " +
                        "it is cooked with its product. Cannot directly change status of the dependent modifier, " + 
                        "change status of its product instead.");
            }

            Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order " +
                $"#{order.Number} ({order.Id}/{order.BaseOrderId}): {orderItems.Join(", ", i => i.Id.ToString())}");

            // Keys are BaseOrderItemId, not the kitchen item Id. The current revision and the
            // current amount and status are captured before the change, and these pre-change
            // statuses later become the old values in the events.
            var itemInfos = orderItems.Select(item =>
                    new ItemIdAndRevision(item.BaseOrderItemId, item.Revision,
                        (item.GetAmount(), item.ProcessingStatus)))
                .ToArray();

            // Blocks synchronously on the service task.
            var result = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, itemInfos,
                newStatus.FromApi(), false)
                .Result;

            if (result == null) {
                Log.Debug("Could not change status of the kitchen order items");
                return false;
            }

            // Pairs each BaseOrderItemId with the status it had before the call, read from the
            // snapshot in itemInfos.
            var oldItemStatuses = itemInfos.Select(info => (info.ItemId, info.ProcessingStatus));
            EventsHelper.FireStatusChangedEvents(order, oldItemStatuses, newStatus.FromApi(), null);

            // In these cases the change is applied elsewhere, so the local copy of the order is
            // refreshed only through FrontEntities updates.
            if (order.IsRemote || !Services.MainCash.IsMainCash) {
                // Merged into the update stream so that an order fetched directly can also feed
                // the revision check. It is disposed when this block ends.
                using var notifier = new Subject<IKitchenOrder>();

                // wait for confirmation from main cash that the items got the requested revision
                Services.FrontEntities
                        .GetObserverableFor<IKitchenOrder>()
                        .Where(e => e.EventType == EntityEventType.Updated)
                        .Select(e => e.Entity)
                        .Where(updatedOrder => updatedOrder.Id == order.Id)
                        // main idea: just wait for any immediate change and then look into actual items state
                        .Merge(notifier)
                        .Select(updatedOrder =>
                            updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                        .Select(updatedItems => updatedItems
                                .Join(result,
                                    item => item.BaseOrderItemId,
                                    r => r.ItemId,
                                    (item, r) => item.Revision >= r.Revision)
                        )
                        .Where(itemRevisions => itemRevisions
                            .Any(haveExpectedRevision => haveExpectedRevision))
                        .Take(1)
                        .ToTask()
                        .Wait(TimeSpan.FromSeconds(1)); // it's better to wait less than more, this is just a cross-check of success

                // after all events fired and awaiting happened check main cash for actual item state via usual FrontEntities source of truth rather than relying on result of SetOrderItemsProcessingStatus now
                // that's just a nuance because result doesn't promise too much anyway
                var updatedOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
                // The wait succeeds on the first update in which any single item reaches its
                // expected revision, not all of them. For example, if result expects revision 5
                // for an item, an updated item with revision 5 or 6 counts. Feeding the freshly
                // read order lets the Take(1) subscription finish if it is still pending.
                if (updatedOrder != null) {
                    // turn off further waiting for relatedness of observable source
                    notifier.OnNext(updatedOrder);
                }
                // Tells the merged stream that the notifier will send no more values before it is
                // disposed.
                notifier.OnCompleted();
            }

            return true;
        }

        /// <summary>
        /// Pairs each visible status with its API value and the name the section's cooking scenario
        /// gives it. The list order follows the order of the checks in the core method.
        /// </summary>
        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
            return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
                .Select(x => new KitchenStatusInfo(
                    x.ToApi(),
                    restaurantSection.CookingScenario.GetStatusName(x)))
                .ToList();
        }

        /// <summary>
        /// Lazy iterator: config and scenario are read only when the result is enumerated.
        /// visibleStatuses combines the regular and recall filters with OR, so a status enabled in
        /// either filter can pass.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario) {
            var visibleStatuses =
                Services.Config.KitchenSettings.ProductRegularStatusesFilter |
                Services.Config.KitchenSettings.ProductRecallStatusesFilter;

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking))) {
                // The yield order from here to Served is fixed: Cooking, Completed, Printed,
                // Printing, Queued, ReadyForCooking, Served.
                yield return KitchenProductCookingStatus.Cooking;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Completed, KitchenProductCookingStatus.Completed))) {
                yield return KitchenProductCookingStatus.Completed;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Printed, KitchenProductCookingStatus.PRINTED))) {
                yield return KitchenProductCookingStatus.PRINTED;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Printing, KitchenProductCookingStatus.Printing))) {
                yield return KitchenProductCookingStatus.Printing;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Queued, KitchenProductCookingStatus.Queued))) {
                yield return KitchenProductCookingStatus.Queued;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.ReadyForCooking, KitchenProductCookingStatus.ReadyForCooking))) {
                yield return KitchenProductCookingStatus.ReadyForCooking;
            }

            if (scenario.IsStatusActive(
                visibleStatuses,
                (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served))) {
                yield return KitchenProductCookingStatus.Served;
            }
        }

        /// <summary>
        /// Only external orders may be cleared, and only while at least one item is not deleted.
        /// </summary>
        private void DeleteKitchenOrderItems(IKitchenOrder kitchenOrder) {
            if (kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));
            if (!kitchenOrder.IsExternal) {
                throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");
            }

            // All is true for an order with no items, so an empty order is reported as already
            // deleted.
            if (kitchenOrder.Items.All(i => i.Deleted)) {
                throw new InvalidOperationException("Kitchen order items already deleted.");
            }
            try {
                // Deletion is addressed by BaseOrderId, not by the kitchen order Id.
                Services.Kitchen.DeleteKitchenOrderItemsFromApi(kitchenOrder.BaseOrderId);
            } catch (Exception ex) {
                // Any failure is rethrown with only the original message carried over.
                throw new ExternalOperationFailedException($"Could not delete items from kitchen order: {ex.Message}");
            }

        }

        /// <summary>
        /// Returns the id of the new kitchen order produced by the kitchen service.
        /// </summary>
        private Guid CreateKitchenOrder(IUser user, KitchenOrderDto apiKitchenOrder) {
            // The permission check comes before any conversion or validation of the request.
            EditSessionWriter.CheckPermission(user, "create kitchen order", Permission.CAN_CREATE_KITCHEN_ORDERS);

            var items = GetKitchenOrderItems(apiKitchenOrder.Items);

            // For example, two items that share one BaseOrderItemId cause this throw before the
            // main cash is contacted.
            if (items.GroupBy(i => i.BaseOrderItemId, x => x).Any(g => g.Count() > 1)) {
                throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
            }

            // Runs after the local checks, so an invalid request fails the same way whether or not
            // the main cash is reachable.
            Services.MainCash.CheckMainCashConnected();

            // OrderType and Waiter may be null and pass a null id. Table is dereferenced directly,
            // so it must be set.
            var kitchenOrderData = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                baseOrderId: apiKitchenOrder.BaseOrderId,
                number: apiKitchenOrder.Number,
                orderTypeId: apiKitchenOrder.OrderType?.Id,
                tableId: apiKitchenOrder.Table.Id,
                waiterId: apiKitchenOrder.Waiter?.Id,
                orderOpenTime: apiKitchenOrder.OrderOpenTime,
                initialGuestsCount: apiKitchenOrder.InitialGuestsCount,
                actualGuestsCount: apiKitchenOrder.ActualGuestsCount,
                cookingPriority: apiKitchenOrder.CookingPriority,
                isTopCookingPriority: apiKitchenOrder.IsTopCookingPriority,
                externalNumber: apiKitchenOrder.ExternalNumber,
                tabName: apiKitchenOrder.TabName,
                originName: apiKitchenOrder.OriginName,
                items: items
                );
            try {
                return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrderData);
            } catch (OperationFaultException<Brarovo.CashServer.Services.Kitchen.EntityNotFound> ex) {
                // A not-found fault from the service keeps its entity id in the API exception.
                throw new EntityNotFoundException(ex.Detail.EntityId, ex.Message);
            } catch (Exception ex) {
                // Every other failure becomes an ExternalOperationFailedException that carries
                // only the message text.
                throw new ExternalOperationFailedException($"Could not create kitchen order: {ex.Message}");
            }
        }        
    }
}
