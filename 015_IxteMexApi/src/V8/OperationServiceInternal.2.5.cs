/*
 * Implements the API's kitchen-order operations: changing the processing status of cooking items
 * and separate modifiers, listing the statuses a restaurant section's cooking scenario shows, and
 * creating or deleting kitchen orders. A status change is checked against the order's whole item
 * tree, sent to the kitchen service as item id and revision pairs, and then, unless the order is
 * local on the main cash, waits up to one second for an updated order carrying the new revisions.
 * Creating and deleting orders work only on the main cash, and both hand the work to
 * Services.Kitchen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IKitchenOrderCookingItem = IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderModifierItem = IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;
using KitchenOrderItemProcessingStatus = IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;
using KitchenStatusInfo = IxteMex.Api.Data.Kitchen.KitchenStatusInfo;

namespace IxteMex.Api.V8
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Throws on invalid input. Returns false only when the kitchen service returns a null
        /// result, and true otherwise, even if the wait below times out.
        /// </summary>
        private static bool ChangeKitchenOrderItemsProcessingStatus(
            IKitchenOrder order,
            IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            KitchenOrderItemProcessingStatus newStatus)
        {
            // One of the two lists may be empty, but not both.
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty())
            {
                throw new ArgumentException(@"Both cookingItems and separateModifiers are empty.");
            }

            if (cookingItems.Contains(null))
            {
                throw new ArgumentException(@"Cooking items collection contains null elements", nameof(cookingItems));
            }

            if (separateModifiers.Contains(null))
            {
                throw new ArgumentException(@"Separate modifiers collection contains null elements", nameof(separateModifiers));
            }
            // Each requested id is matched against every item of the order, including nested
            // children, so modifiers under products are found too. A pair whose Second is empty
            // means the order has no item with that id.
            var joinedByIds =
                cookingItems.Select(cookingItem => cookingItem.Id).Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
                    .LeftOuterJoin(
                        order.Items.SelectMany(item => item.WithAllChildren()),
                        id => id, // outer key selector
                        item => item.Id) // inner key selector
                    .ToList();

            // The exception names the type by where the id came from. An id found only in
            // separateModifiers is reported as IKitchenOrderModifierItem.
            var missingId = joinedByIds.FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);
            if (missingId != null)
            {
                throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value)
                    ? typeof(IKitchenOrderCookingItem)
                    : typeof(IKitchenOrderModifierItem));
            }

            // Every pair has a match at this point, so Second.Value can be read.
            var items = joinedByIds.Select(p => p.Second.Value).ToList();
            var deleted = items.FirstOrDefault(i => i.Deleted);
            if (deleted != null)
            {
                throw new ConstraintViolationException(
                    $@"Item “{deleted.GetDishName()}” ({deleted.Id}) is deleted. Cannot change deleted item status.");
            }
            #pragma warning disable 612, 618
            var modifier = items.FirstOrDefault(i => !i.IsSeparate);
            #pragma warning restore 612, 618
            if (modifier != null)
            {
                throw new ConstraintViolationException(
                    $@"Modifier “{modifier.GetDishName()}” ({modifier.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");
            }

            Log.Debug($@"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.WithId().Id}/{order.BaseOrderId}): {items.Join(", ", i => i.Id.ToString())}");

            // Each item's base order item id, revision, amount and current status are captured and
            // sent together with the new status.
            var notLoggedItemIdAndRevisions =
                items
                    .Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
                    .ToArray();

            // The call is blocked on with .Result, so this method runs synchronously.
            var result = Services.Kitchen.SetOrderItemsProcessingStatus(
                order.WithId().Id, notLoggedItemIdAndRevisions, newStatus.FromApi(), false).Result;

            // was not able to set any of order items statuses → report error
            if (result == null)
            {
                Log.Debug("Could not change status of the kitchen order items");
                return false;
            }

            // A local order on the main cash needs no wait for a distributed update.
            if (!order.IsRemote && Services.MainCash.IsMainCash)
            {
                return true;
            }

            // The subject lets the method push a freshly read order into the same stream after
            // waiting, and the using block disposes it on return.
            using (var observable = new System.Reactive.Subjects.Subject<IKitchenOrder>())
            {
                // This stream carries update events for this order id only, merged with whatever
                // is pushed into the subject.
                var distributedOrder =
                    Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
                        .Where(e => e.EventType == EntityEventType.Updated)
                        .Select(e => e.Entity).Where(updatedOrder => updatedOrder.WithId().Id == order.WithId().Id)
                        .Merge(observable);

                // For each updated order, its items are joined to the result by base order item
                // id, giving one bool per matched item that is true once the item's revision
                // reaches the returned one. For example, a returned revision of 5 with a current
                // revision of 4 gives false, and a current revision of 5 gives true.
                var currentItems =
                    distributedOrder
                        .Select(
                            updatedOrder =>
                                updatedOrder.Items.SelectMany(
                                    i => i.WithAllChildren()))
                        .Select(
                            updatedItems =>
                                updatedItems.Join(
                                    result,
                                    item => item.BaseOrderItemId,
                                    r => r.ItemId,
                                    (item, r) => item.Revision >= r.Revision));

                // The stream ends at the first snapshot in which at least one matched item has
                // reached its revision.
                var KitchenOrderItemWithExpectedRevision = currentItems
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1);

                // Wait returns after at most one second whether or not a match arrived, and its
                // result is ignored.
                KitchenOrderItemWithExpectedRevision.ToTask().Wait(TimeSpan.FromSeconds(1));

                // After the wait, the order as currently held is pushed to the merged stream, and
                // then the subject completes.
                var kitchenOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.WithId().Id);
                if (kitchenOrder != null)
                {
                    observable.OnNext(kitchenOrder);
                }

                observable.OnCompleted();
                return true;
            }
        }

        /// <summary>
        /// Each active status is paired with the display name that the section's cooking scenario
        /// gives it.
        /// </summary>
        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) => GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario).Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x))).ToList();

        /// <summary>
        /// Statuses come in a fixed order: New, Cooking, Cooked, ReadyToServe, Served, Rejected,
        /// Cancelled. A status is included only when the scenario reports it active for the given
        /// filter and status pair.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario)
        {
            // The bitwise OR combines both filters, so a status visible in either the regular or
            // the recall filter counts.
            var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.New, KitchenProductCookingStatus.New)))
                yield return KitchenProductCookingStatus.New;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Processing, KitchenProductCookingStatus.Cooking)))
                yield return KitchenProductCookingStatus.Cooking;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Complete, KitchenProductCookingStatus.Cooked)))
                yield return KitchenProductCookingStatus.Cooked;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.ReadyToServe, KitchenProductCookingStatus.ReadyToServe)))
                yield return KitchenProductCookingStatus.ReadyToServe;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.RejectedFromPreparation, KitchenProductCookingStatus.Rejected)))
                yield return KitchenProductCookingStatus.Rejected;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled)))
                yield return KitchenProductCookingStatus.Cancelled;
        }

        /// <summary>
        /// Works only on the main cash and deletes by base order id through the kitchen service.
        /// </summary>
        private void DeleteKitchenOrderItems(Guid baseOrderId)
        {
            if (!Services.MainCash.IsMainCash)
            {
                throw new ConstraintViolationException("Kitchen order items deleting is supported for main cash only.");
            }

            Services.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        /// <summary>
        /// Checks the DTO's references on the main cash and returns the id produced by the kitchen
        /// service.
        /// </summary>
        private Guid CreateKitchenOrder(IxteMex.Api.Data.Kitchen.KitchenOrderDto apiKitchenOrder)
        {
            if (!Services.MainCash.IsMainCash)
            {
                throw new ConstraintViolationException("Kitchen order creating is supported for main cash only.");
            }

            // Order type and waiter are optional: a null id gives null, but a non-null id that
            // does not resolve throws. The table is always required.
            var orderType = apiKitchenOrder.OrderTypeId == null
                ? null
                : Services.ServerEntities.TryGet<IOrderType>(apiKitchenOrder.OrderTypeId.Value) ??
                    throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(IxteMex.Api.Data.Organization.IOrderType));

            var waiter = apiKitchenOrder.WaiterId == null
                ? null
                : Services.ServerEntities.TryGet<IUser>(apiKitchenOrder.WaiterId.Value) ??
                    throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(IUser));

            var table = Services.ServerEntities.TryGet<ITable>(apiKitchenOrder.TableId) ??
                    throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof(ITable));

            var items = GetKitchenOrderItems(apiKitchenOrder.Items);

            // Items must not share a base order item id. Two items with the same id raise
            // InvalidOperationException before anything is created.
            if (items
                .GroupBy(i => i.BaseOrderItemId, x => x)
                .Any(g => g.Count() > 1))
            {
                throw new InvalidOperationException(
                    $"There are several items with the same {nameof(IKitchenOrderCookingItemDto.BaseOrderItemId)}");
            }

            // The resolved entities replace the raw ids in the service-side DTO, and the other
            // fields are copied as given.
            var order = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                apiKitchenOrder.BaseOrderId, 
                apiKitchenOrder.Number, 
                orderType, 
                table, 
                waiter, 
                apiKitchenOrder.OrderOpenTime, 
                apiKitchenOrder.InitialGuestsCount, 
                apiKitchenOrder.ActualGuestsCount, 
                items);

            return Services.Kitchen.CreateKitchenOrderFromApi(order);
        }
    }
}
