extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CashServer.Services.Terminals;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Extensions.MarshalByRefLoggers;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetPaymentTypesToStornoPastOrderItems // a repeat: OperationServiceInternal.GetPaymentTypesToStornoPastOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
        private static IEnumerable<IPaymentType> GetPaymentTypesToStornoPastOrderItems()
        {
            // Only non-deleted payment types that allow a return without an order are listed.
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.CanProcessReturnWithoutOrder());
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTaxationSystemsToStornoPastOrderItems // a repeat: OperationServiceInternal.GetTaxationSystemsToStornoPastOrderItems is built in OperationServiceInternal.PermissionsAndButtons.cs
        private static IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Device.Tasks.TaxationSystem> GetTaxationSystemsToStornoPastOrderItems()
        {
            return ServiceFactory.Instance.Config.Group.Current.GetAvailableTaxationSystemsToReturnWithoutOrder()
                .Select(ts => ts.ConvertToApi().Value)
                .ToList();
        }
#endif

        private static bool ChangeKitchenOrderItemsProcessingStatus(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            // At least one of the two lists must hold an item; nulls in either list are rejected
            // before any lookup.
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty()) {
                throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
            }

            if (cookingItems.Contains(null)) {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }

            if (separateModifiers.Contains(null)) {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }
                            
            // Ids from both lists are joined against the order items and all their nested
            // children, so a modifier id is found at any depth. Ids are kept in input order,
            // cooking items first.
            var idToItemPairs = cookingItems.Select(cookingItem => cookingItem.Id)
                .Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
                .LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()), id => id, item => item.Id)
                .ToList();

            // Only the first missing id is reported; its exception type names the cooking item
            // type if that id was in cookingItems, otherwise the modifier type.
            var missingId = idToItemPairs.Where(p => p.Second.IsEmpty).Select(p => (Guid?)p.First).FirstOrDefault();
            if (missingId != null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem) : typeof(IxteMexApiV8::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem));
            }

            var items = idToItemPairs.Select(p => p.Second.Value).ToList();

            var deletedItem = items.FirstOrDefault(i => i.Deleted);
            if (deletedItem != null) {
                throw new ConstraintViolationException($"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");
            }

            // Every requested item, cooking items included, must be separate; dependent modifiers
            // change only through their product.
            var notSeparate = items.FirstOrDefault(i => !i.IsSeparate);
            if (notSeparate != null) {
                throw new ConstraintViolationException($"Modifier “{notSeparate.GetDishName()}” ({notSeparate.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");
            }

            Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {items.Join(", ", i => i.Id.ToString())}");

            // Each item is sent with its revision, amount and current status so the kitchen
            // service can match the request against the state this cash saw.
            var ids = items.Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus))).ToArray();
            // Blocks on the task result; a null list means the change was refused and the method
            // reports false instead of throwing.
            var itemInfoList = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, ids, newStatus.FromApi(), false).Result;
            if (itemInfoList == null) {
                Log.Debug("Could not change status of the kitchen order items");
                return false;
            }

            // Events carry the revisions and statuses captured before the call, not those returned
            // by the kitchen service.
            var asReceived = ids.Select(info => (info.ItemId, info.ProcessingStatus));
            EventsHelper.FireStatusChangedEvents(order, asReceived, newStatus.FromApi(), null);

            // A local order on the main cash is already current here, so there is nothing to wait
            // for; remote orders, or any order on a non-main cash, must wait for the update to
            // arrive.
            if (!order.IsRemote && Services.MainCash.IsMainCash) {
                return true;
            }

            // Wait for changes to propagate to this cash.
            using (var orderUpdatedSignal = new Subject<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()) {
                // The signal subject lets the wait end as soon as the cash copy is found already
                // updated, since a change event that fired before subscribing would otherwise be
                // missed. The wait succeeds when any one item reaches at least the returned
                // revision, and gives up silently after one second; the method still returns true
                // either way.
                Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .Where(e => e.EventType == Brarovo.CashServer.Services.EntityEventType.Updated)
                    .Select(e => e.Entity)
                    .Where(updatedOrder => updatedOrder.Id == order.Id)
                    .Merge(orderUpdatedSignal)
                    .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                    .Select(updatedItems => updatedItems.Join(itemInfoList, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1)
                    .ToTask()
                    .Wait(TimeSpan.FromSeconds(1));

                // This runs after the wait, so pushing the current cash copy here only completes
                // an already finished or timed-out sequence; disposal of the subject follows on
                // leaving the using block.
                var orderInCash = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(order.Id);
                if (orderInCash != null) {
                    orderUpdatedSignal.OnNext(orderInCash);
                }
                orderUpdatedSignal.OnCompleted();

                return true;
            }
        }

        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario).Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x))).ToList();
        }

        /// <summary>
        /// Yields statuses in a fixed order from Waiting to Cooked, keeping each one only when the
        /// scenario has it active under the union of the regular and recall filters.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario)
        {
            // A status shown in either the regular or the recall view counts as visible.
            var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Waiting, KitchenProductCookingStatus.WAITING_COOKING))) {
                yield return KitchenProductCookingStatus.WAITING_COOKING;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Started, KitchenProductCookingStatus.COOKING_STARTED))) {
                yield return KitchenProductCookingStatus.COOKING_STARTED;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.AmountCooking, KitchenProductCookingStatus.AmountCooking))) {
                yield return KitchenProductCookingStatus.AmountCooking;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.AmountCooked, KitchenProductCookingStatus.AmountCooked))) {
                yield return KitchenProductCookingStatus.AmountCooked;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking))) {
                yield return KitchenProductCookingStatus.Cooking;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready))) {
                yield return KitchenProductCookingStatus.Ready;
            }

            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooked, KitchenProductCookingStatus.COOKED))) {
                yield return KitchenProductCookingStatus.COOKED;
            }
        }

        /// <summary>
        /// Only external orders with at least one item not yet deleted may be cleared; an order
        /// with no items counts as already deleted.
        /// </summary>
        private void DeleteKitchenOrderItems(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrder) {
            if (kitchenOrder == null)
                throw new ArgumentNullException(nameof(kitchenOrder));
            if (!kitchenOrder.IsExternal)
                throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");
            if (kitchenOrder.Items.All(i => i.Deleted))
                throw new InvalidOperationException("Kitchen order items already deleted.");

            try {
                Services.Kitchen.DeleteKitchenOrderItemsFromApi(kitchenOrder.BaseOrderId);
            } catch (Exception ex) {
                throw new ExternalOperationFailedException("Could not delete items from kitchen order: " + ex.Message);
            }
        }
    }
}
