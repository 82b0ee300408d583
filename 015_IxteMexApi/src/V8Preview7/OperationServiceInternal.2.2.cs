/*
 * Checks kitchen-order requests that come in through the API, then passes them to the kitchen
 * service: changing item processing status, listing a section's available statuses, deleting items
 * and creating orders. A status change looks up each requested id in the order's full item tree
 * and rejects missing, deleted or non-separate items. It then calls the service and blocks on the
 * result. For remote orders, or when this node is not main cash, it waits up to a second for the
 * local order copy to show the new revisions. Creating and deleting orders are allowed on main
 * cash only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview7.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Api.V8Preview7 {

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Returns false when the service returns no revisions and true otherwise; rule breaks are
        /// thrown as exceptions before any change is attempted.
        /// </summary>
        private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems,
                                                                    IReadOnlyList<Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers,
                                                                    Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus) {
            // Only both lists being empty is rejected; either one may be empty by itself.
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty()) {
                throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
            }

            if (cookingItems.Contains(null)) {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }

            if (separateModifiers.Contains(null)) {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }

            // Cooking-item ids come first, then modifier ids, each matched against every item of
            // the order and all of its children; each pair holds a requested id and a Maybe that
            // is empty when nothing matched.
            List<Pair<Guid, Maybe<IKitchenOrderItem>>> foundItems = cookingItems.Select(cookingItem => cookingItem.Id)
               .Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
               .LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()), id => id, item => item.Id)
               .ToList();

            // The cast to Guid? makes FirstOrDefault return null when all ids matched, rather than
            // Guid.Empty, which a real id could be confused with.
            Guid? missingId = foundItems.Where(p => p.Second.IsEmpty).Select(p => (Guid?) p.First).FirstOrDefault();
            if (missingId != null) {
                // The reported entity type depends on which input list holds the missing id; an id
                // found only among the separate modifiers is reported as a modifier item.
                throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value)
                                                          ? typeof(Api.Data.Kitchen.IKitchenOrderCookingItem)
                                                          : typeof(Api.Data.Kitchen.IKitchenOrderModifierItem));
            }

            // Every Maybe is non-empty here, because any empty one was thrown on above.
            var items = foundItems.Select(p => p.Second.Value).ToList();

            IKitchenOrderItem deletedItem = items.FirstOrDefault(i => i.Deleted);
            if (deletedItem != null) {
                throw new ConstraintViolationException(string.Format("Item “{0}” ({1}) is deleted. Cannot change deleted item status.",
                                                                     deletedItem.GetDishName(), deletedItem.Id));
            }

            // This check covers every resolved item, cooking items included, so any item with
            // IsSeparate false stops the whole request.
            IKitchenOrderItem notSeparateDependantModifier = items.FirstOrDefault(i => !i.IsSeparate);
            if (notSeparateDependantModifier != null) {
                throw new ConstraintViolationException(string.Format("Modifier “{0}” ({1}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.",
                                                                     notSeparateDependantModifier.GetDishName(), notSeparateDependantModifier.Id));
            }

            Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {items.Join(", ", i => i.Id.ToString())}");
            // Each item is sent with its base order item id, the revision read from this order
            // snapshot, and a pair of its current amount and processing status.
            var itemsToChangeProcessingStatus = items.Select(item => new ItemIdAndRevision(
                item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus))).ToArray();
            // Blocks on the task's Result, so a failed service task surfaces here as an exception
            // on the calling thread.
            var newRevisions = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id,
                                                                              itemsToChangeProcessingStatus,
                                                                              newStatus.FromApi(),
                                                                              false).Result;
            // A null result means nothing was applied; the caller gets false, not an exception.
            if (newRevisions == null) {
                Log.Debug("Could not change status of the kitchen order items");
                return false;
            }

            // In these cases the front-entity copy of the order is updated asynchronously, so the
            // method waits for it to show the new revisions before returning.
            if (order.IsRemote || !Services.MainCash.IsMainCash) {
                // The subject is merged into the update stream so the current stored order can be
                // pushed into the same pipeline after the wait; the using block disposes it on
                // exit.
                using (var stateWaitSubject = new System.Reactive.Subjects.Subject<IKitchenOrder>()) {
                    // An update passes when at least one item's revision has reached its returned
                    // revision; for example, returned revision 5 for item A is satisfied by A at
                    // revision 5 or 6. The result of Wait is ignored, so a timeout after one
                    // second does not fail the call.
                    Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
                       .Where(e => e.EventType == EntityEventType.Updated)
                       .Select(e => e.Entity)
                       .Where(updatedOrder => updatedOrder.Id == order.Id)
                       .Merge(stateWaitSubject)
                       .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                       .Select(updatedItems => updatedItems.Join(newRevisions, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
                       .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                       .Take(1)
                       .ToTask()
                       .Wait(TimeSpan.FromSeconds(1));
                    // After the wait, the currently stored order, if any, is fed through the same
                    // revision check, and the subject is then completed.
                    IKitchenOrder kitchenOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
                    if (kitchenOrder != null) {
                        stateWaitSubject.OnNext(kitchenOrder);
                    }
                    stateWaitSubject.OnCompleted();
                }
            }

            return true;
        }

        /// <summary>
        /// Each available status is paired with its API value and the display name that the
        /// section's cooking scenario gives it.
        /// </summary>
        private static IReadOnlyList<Api.Data.Kitchen.KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
            return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
                   .Select(x => new Api.Data.Kitchen.KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x)))
                   .ToList();
        }

        /// <summary>
        /// Statuses are yielded lazily in a fixed order, from CookAll through Cancelled. Each one
        /// appears only if the scenario marks it active under the union of the configured regular
        /// and recall filters. The config is read when enumeration starts.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario) {
            var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.CookAll, KitchenProductCookingStatus.CookAll))) {
                yield return KitchenProductCookingStatus.CookAll;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.OnHolding, KitchenProductCookingStatus.OnHolding))) {
                yield return KitchenProductCookingStatus.OnHolding;
            }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.AwaitingCooking, KitchenProductCookingStatus.AwaitingCooking))) {
                yield return KitchenProductCookingStatus.AwaitingCooking;
            }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking))) {
                yield return KitchenProductCookingStatus.Cooking;
            }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooked, KitchenProductCookingStatus.Cooked))) {
                yield return KitchenProductCookingStatus.Cooked;
            }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served))) {
                yield return KitchenProductCookingStatus.Served;
            }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled))) {
                yield return KitchenProductCookingStatus.Cancelled;
            }
        }

        /// <summary>
        /// Rejected on any node other than main cash; otherwise deletion by base order id is handed
        /// to the kitchen service.
        /// </summary>
        private void DeleteKitchenOrderItems(Guid baseOrderId) {
            if (!Services.MainCash.IsMainCash) {
                throw new ConstraintViolationException("Kitchen order items deleting is supported for main cash only.");
            }

            Services.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        /// <summary>
        /// Resolves the ids in the API order into entities and returns the id produced by the
        /// kitchen service; only main cash may create orders.
        /// </summary>
        private Guid CreateKitchenOrder(Api.Data.Kitchen.KitchenOrderDto apiKitchenOrder) {
            if (!Services.MainCash.IsMainCash) {
                throw new ConstraintViolationException("Kitchen order creating is supported for main cash only.");
            }
            // Order type is optional: a null id leaves it null, but an id that resolves to nothing
            // throws.
            var orderType = apiKitchenOrder.OrderTypeId == null
                                ? null
                                : Services.ServerEntities.TryGet<IOrderType>(apiKitchenOrder.OrderTypeId.Value);
            if (orderType == null && apiKitchenOrder.OrderTypeId != null) {
                throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(Api.Data.Organization.IOrderType));
            }

            // Waiter follows the same optional rule as order type.
            var waiter = apiKitchenOrder.WaiterId == null ? null : Services.ServerEntities.TryGet<IUser>(apiKitchenOrder.WaiterId.Value);
            if (waiter == null && apiKitchenOrder.WaiterId != null) {
                throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof (IUser));
            }

            // Table is required, so an unknown table id always throws.
            var table = Services.ServerEntities.TryGet<ITable>(apiKitchenOrder.TableId);
            if (table == null) {
                throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof (ITable));
            }

            IReadOnlyCollection<IKitchenOrderCookingItemDto> kitchenOrderItems = GetKitchenOrderItems(apiKitchenOrder.Items);

            // Repeated BaseOrderItemId values are rejected; for example, ids X, Y, X form a group
            // X of size 2 and throw, unlike the other checks, an InvalidOperationException.
            var existsItemsWithTheSameOrderItemId =
                kitchenOrderItems.Select(i => i.BaseOrderItemId)
                                 .GroupBy(x => x)
                                 .Any(g => g.Count() > 1);

            if (existsItemsWithTheSameOrderItemId) {
                throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
            }

            // The service DTO takes the resolved entities in place of the API ids, plus the
            // converted items.
            var kitchOrder = new KitchenOrderDto(
                apiKitchenOrder.BaseOrderId,
                apiKitchenOrder.Number,
                orderType,
                table,
                waiter,
                apiKitchenOrder.OrderOpenTime,
                apiKitchenOrder.InitialGuestsCount,
                apiKitchenOrder.ActualGuestsCount,
                kitchenOrderItems);

            return Services.Kitchen.CreateKitchenOrderFromApi(kitchOrder);
        }
    }
}
