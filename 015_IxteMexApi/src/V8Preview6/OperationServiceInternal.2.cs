/*
 * Supplies the kitchen-order and return-without-order helpers of this class, working on server,
 * front and kitchen services. ChangeKitchenOrderItemsProcessingStatus checks the requested cooking
 * items and separate modifiers against the order's flattened item tree and sends their base ids
 * and revisions to the kitchen service. When the order is remote or this terminal is not the main
 * cash, it then waits briefly for the updated order to arrive through front entity events. Kitchen
 * status lists come from a fixed status sequence, filtered by the section's cooking scenario and
 * the configured visibility flags. Creating and deleting kitchen orders throw unless this terminal
 * is the main cash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview6.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IProductCookingScenario = Brarovo.CashServer.Services.Data.Kitchen.IProductCookingScenario;
using KitchenProductStatusFilter = Brarovo.CashServer.Services.Data.Kitchen.KitchenProductStatusFilter;
using ItemIdAndRevision = Brarovo.CashServer.Services.Kitchen.ItemIdAndRevision;

namespace IxteMex.Api.V8Preview6 {
    #pragma warning disable 1591
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Filtering is deferred, so the Where test runs each time the result is enumerated.
        /// </summary>
        private static IEnumerable<IRemovalType> GetRemovalTypesToStornoPastOrderItems() {
            return Services.ServerEntities.GetAllNotDeleted<IRemovalType>().Where(p => p.IsValidForReturnProducts());
        }

        private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems() {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
        }

        /// <summary>
        /// ToList fixes the converted API values at call time, so later enumeration does not repeat
        /// the conversion.
        /// </summary>
        private static IReadOnlyList<IxteMex.Api.Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems() {
            return ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder().Select(
                ts => ts.ConvertToApi().Value).ToList();
        }

        /// <summary>
        /// Returns false when the kitchen service yields a null result, otherwise true. Throws
        /// ArgumentException when both lists are empty or either holds null,
        /// EntityNotFoundException for an id absent from the order, and
        /// ConstraintViolationException for a deleted or non-separate item.
        /// </summary>
        private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus) {
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty()) {
                throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
            }
            if (cookingItems.Contains(null)) {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }
            if (separateModifiers.Contains(null)) {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }
            
            // Requested ids are left-joined to every item in the order, nested children included,
            // so unmatched ids survive with an empty Second. For example, ids A and B where only A
            // exists in the order give (A, itemA) and (B, empty).
            var itemAndParentIdsWithItemsToUpdate = cookingItems.Select(cookingItem => cookingItem.Id)
                .Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
                .LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()),
                    id => id,
                    item => item.Id)
                .ToList();

            // The reported entity type is the cooking item type if the missing id came from
            // cookingItems, otherwise the modifier type.
            Guid? missingId = itemAndParentIdsWithItemsToUpdate.Where(p => p.Second.IsEmpty).Select(p => (Guid?)p.First).FirstOrDefault();
            if (missingId != null) {
                throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value) ? (Type)typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));
            }
            // Every pair is matched at this point, so Value is read directly, keeping the order of
            // the requested ids.
            var menuItems = itemAndParentIdsWithItemsToUpdate.Select(p => p.Second.Value).ToList();
            
            var deletedMenuItem = menuItems.FirstOrDefault(i => i.Deleted);
            if (deletedMenuItem != null) {
                throw new ConstraintViolationException($"Item “{deletedMenuItem.GetDishName()}” ({deletedMenuItem.Id}) is deleted. Cannot change deleted item status.");
            }
            // The check covers all matched items, products and modifiers alike.
            var nonSeparateMenuItem = menuItems.FirstOrDefault(i => !i.IsSeparate);
            if (nonSeparateMenuItem != null) {
                throw new ConstraintViolationException($"Modifier “{nonSeparateMenuItem.GetDishName()}” ({nonSeparateMenuItem.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");
            }
            Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {menuItems.Join(", ", i => i.Id.ToString())}");
            // Each item goes to the service by its base order item id, with its current revision
            // and a snapshot of its amount and processing status.
            var idAndRevisionOfItemsToUpdate = menuItems.Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus))).ToArray();
            // Blocks on the service task; a null result means no status was changed.
            var result = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, idAndRevisionOfItemsToUpdate, newStatus.FromApi(), false).Result;
            if (result == null) {
                Log.Debug("Could not change status of the kitchen order items");    
                return false;
            }
            // A local order on the main cash returns at once, without waiting for front entity
            // updates.
            if (!order.IsRemote && Services.MainCash.IsMainCash) {
                return true;
            }
            // The subject feeds an order fetched directly into the same pipeline as the update
            // events. The chain passes the first Update event for this order in which at least one
            // item matched by base id to the service result has reached the returned revision. For
            // example, a result revision 5 is met by that item at revision 5 or 6. Wait allows up
            // to one second, and its outcome is ignored, so a timeout still ends in true.
            using (var updatedOrderSubject = new Subject<IKitchenOrder>()) {
                Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
                    .Where(e => e.EventType == EntityEventType.Update)
                    .Select(e => e.Entity)
                    .Where(updatedOrder => updatedOrder.Id == order.Id)
                    .Merge(updatedOrderSubject)
                    .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                    .Select(updatedItems => updatedItems.Join(result,
                            item => item.BaseOrderItemId,
                            r => r.ItemId,
                            (item, r) => item.Revision >= r.Revision))
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1)
                    .ToTask()
                    .Wait(TimeSpan.FromSeconds(1));
                // After the wait, the current front copy, if any, is pushed into the subject,
                // which is then completed before disposal.
                var actualOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
                if (actualOrder != null) {
                    updatedOrderSubject.OnNext(actualOrder);
                }
                updatedOrderSubject.OnCompleted();
                return true;
            }
        }

        /// <summary>
        /// Pairs each available status with its API value and the display name given by the
        /// section's scenario.
        /// </summary>
        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
            return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario).Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x))).ToList();
        }

        /// <summary>
        /// Visible statuses are the union of the regular and recall filter flags. Results are
        /// yielded lazily, always in the order New, InProgress, Cooked, Accomplished, Done, Served,
        /// Cancelled, skipping any the scenario reports inactive.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario) {
            var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.New, KitchenProductCookingStatus.New))) { yield return KitchenProductCookingStatus.New; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.InProgress, KitchenProductCookingStatus.InProgress))) { yield return KitchenProductCookingStatus.InProgress; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooked, KitchenProductCookingStatus.Cooked))) { yield return KitchenProductCookingStatus.Cooked; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Accomplished, KitchenProductCookingStatus.Accomplished))) { yield return KitchenProductCookingStatus.Accomplished; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Done, KitchenProductCookingStatus.Done))) { yield return KitchenProductCookingStatus.Done; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served))) { yield return KitchenProductCookingStatus.Served; }
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled))) { yield return KitchenProductCookingStatus.Cancelled; }
        }

        /// <summary>
        /// Any terminal other than the main cash is rejected before the kitchen service is called.
        /// </summary>
        private void DeleteKitchenOrderItems(Guid baseOrderId) {
            if(!Services.MainCash.IsMainCash){
                throw new ConstraintViolationException("Kitchen order items deleting is supported for main cash only.");
            }
            Services.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        private Guid CreateKitchenOrder(KitchenOrderDto apiKitchenOrder) {
            if(!Services.MainCash.IsMainCash){
                throw new ConstraintViolationException("Kitchen order creating is supported for main cash only.");
            }
            // Order type and waiter are optional: a null id gives null, but a given id that
            // resolves to nothing throws. For the order type, the exception names the API
            // interface type.
            var orderType = apiKitchenOrder.OrderTypeId == null ? null : Services.ServerEntities.TryGet<IOrderType>(apiKitchenOrder.OrderTypeId.Value) ?? 
                throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(IxteMex.Api.Data.Organization.IOrderType));
            var waiter = apiKitchenOrder.WaiterId == null ? null : Services.ServerEntities.TryGet<IUser>(apiKitchenOrder.WaiterId.Value) ?? 
                throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(IUser));
            // The table is required, so an unknown TableId always throws.
            var table = Services.ServerEntities.TryGet<ITable>(apiKitchenOrder.TableId) ?? 
                throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof(ITable));
            // The API DTO is mapped to the service DTO field by field, with its items converted by
            // GetKitchenOrderItems.
            var kitchenOrderDto = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                baseOrderId: apiKitchenOrder.BaseOrderId,
                number: apiKitchenOrder.Number,
                orderType: orderType,
                table: table,
                waiter: waiter,
                orderOpenTime: apiKitchenOrder.OrderOpenTime,
                initialGuestsCount: apiKitchenOrder.InitialGuestsCount,
                actualGuestsCount: apiKitchenOrder.ActualGuestsCount,
                items: GetKitchenOrderItems(apiKitchenOrder.Items));
            // Returns the id produced by the kitchen service for the new order.
            return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrderDto);
        }
    }
}
