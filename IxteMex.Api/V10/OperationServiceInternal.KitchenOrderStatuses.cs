/*
 * Changes the processing status of kitchen order items, lists the cooking statuses a restaurant
 * section exposes, and deletes the items of external kitchen orders. The item-status overloads
 * look up the order by id and, when a user is given, check the user's permission. They then all
 * reach one core method. That method validates the request, maps the requested ids onto the
 * order's items and their children, and sends each item's revision to the kitchen service. It then
 * fires status-changed events and, for a remote order or a non-main cash, waits up to one second
 * for the local copy of the order to catch up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.Data.Backup;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Localization;
using Brarovo.DiscountsAndProductsSpecifications;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using EntityEventType = Brarovo.CashServer.Services.EntityEventType;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderModifierItem = IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		private static void SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus)
		{
		    // Looks up the order by id and passes null as the third argument of the three-argument
		    // overload.
		    SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), newStatus, null);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(
			IUser user, Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			// The permission check runs before the order lookup, so a caller without permission
			// fails before any entity is fetched.
			EditSessionWriter.CheckPermission(user, ChangeKitchenOrderItemsProcessingStatusOperation, KitchenOrderPermission);

			return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), cookingItems, separateModifiers, newStatus, user);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(Guid kitchenOrderId, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
		{
			// Runs with no permission check, and the status-changed events are fired with a null
			// user.
			return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), cookingItems, separateModifiers, newStatus, null);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(IUser user,
			IKitchenOrder order,
			IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus)
		{
			// Same as the id-based overload, but the caller already holds the order entity.
			EditSessionWriter.CheckPermission(user, ChangeKitchenOrderItemsProcessingStatusOperation, KitchenOrderPermission);

			return ChangeKitchenOrderItemsProcessingStatus(order, cookingItems, separateModifiers, newStatus, user);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
	    {
	        // Runs with no permission check, and the events carry a null user.
	        return ChangeKitchenOrderItemsProcessingStatus(order, cookingItems, separateModifiers, newStatus, null);
	    }

        private static bool ChangeKitchenOrderItemsProcessingStatus(
            IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
            IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus,
            IUser user)
		{
			// Only both lists being empty is rejected; either list alone may be empty.
			if (cookingItems.IsEmpty() && separateModifiers.IsEmpty())
				throw new ArgumentException("Both cookingItems and separateModifiers are empty.");

			if (cookingItems.Contains(null))
				throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));

			if (separateModifiers.Contains(null))
				throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));

			// Ids are taken cooking items first, then modifiers, so later lookups keep that order.
			var allItemIds = from cookingItem in cookingItems
							select cookingItem.Id;

			var allModifierIds = from modifierItem in separateModifiers
								select modifierItem.Id;

			var inputIds = allItemIds.Concat(allModifierIds);
			// Children are flattened in so that modifiers nested under a product can be matched by
			// id, not just top-level items.
			var items = from item in order.Items.SelectMany(item => item.WithAllChildren())
						select item;

            // Each input id is paired with an optional matching item, so an unknown id shows up as
            // an empty second value instead of being dropped.
            var idsToItems = inputIds.LeftOuterJoin(items, id => id, item => item.Id).ToList();

			// Finds the first id with no match. For example, with ids A and B where only A exists
			// in the order, this yields B.
			var missingId = idsToItems.FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);

			if (missingId.HasValue)
				throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));

			// Reading Value is valid here because the missing-id check above has ruled out every
			// empty match.
			var itemsToChange = idsToItems.Select(p => p.Second.Value).ToList();

			var deletedItem = itemsToChange.FirstOrDefault(i => i.Deleted);
			if (deletedItem != null)
				throw new ConstraintViolationException($"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");

			// This applies to every resolved item, not only to modifiers: anything not marked
			// separate is rejected.
			var independentModifierItem = itemsToChange.FirstOrDefault(i => !i.IsSeparate);
			if (independentModifierItem != null)
				throw new ConstraintViolationException($"Modifier “{independentModifierItem.GetDishName()}” ({independentModifierItem.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");

			Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {itemsToChange.Join(", ", i => i.Id.ToString())}");
			// Each item carries its base order item id, the revision read now, and its current
			// amount and status, all taken from this order snapshot.
			var itemInfos = itemsToChange
                .Select(
                    item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
				.ToArray();

			// Blocks on the task synchronously; a null result means the change was not applied,
			// and no events are fired.
			var result = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, itemInfos, newStatus.FromApi(), false).Result;
			if (result == null)
			{
				Log.Debug("Could not change status of the kitchen order items");
				return false;
			}

		    // Pairs each item id with the ProcessingStatus held in its ItemIdAndRevision, while
		    // the requested status is passed to the helper separately.
		    var newStatusByItem =
		                itemInfos.Select(info => (itemId: info.ItemId, newStatus: info.ProcessingStatus));
		    EventsHelper.FireStatusChangedEvents(order, newStatusByItem, newStatus.FromApi(), user);

		    // When the order is remote or this cash is not the main one, the local copy is
		    // refreshed by a later update, so the method waits for that update before returning.
		    if (order.IsRemote || !Services.MainCash.IsMainCash)
			{
				// The subject is merged into the update stream so that the order's current state
				// can also be pushed through the same revision check.
				using (var waitUpdate = new Subject<IKitchenOrder>())
				{
					// Completes on the first updated copy of this order where at least one item's
					// revision has reached the revision the service returned. Otherwise Wait gives
					// up after one second, and its outcome is ignored.
					Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
						.Where(e => e.EventType == EntityEventType.Updated)
						.Select(e => e.Entity)
						.Where(updatedOrder => updatedOrder.Id == order.Id)
						.Merge(waitUpdate)
						.Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
						.Select(updatedItems => updatedItems
							.Join(result, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
						.Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
						.Take(1)
						.ToTask()
						.Wait(TimeSpan.FromSeconds(1.0));

					// TryGet can return null if the order is no longer present, in which case
					// nothing is pushed.
					var finalOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
					if (finalOrder != null)
					{
						waitUpdate.OnNext(finalOrder);
					}

					waitUpdate.OnCompleted();
				}
			}

			// Returns true once the service accepted the change, even if the one-second wait timed
			// out.
			return true;
		}

		private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
		{
			// Keeps the order produced by the core method and pairs each status with the
			// scenario's own display name.
			return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
				.Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x)))
				.ToList();
		}

		private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario)
		{
			// Regular and recall filters are combined, so a status is offered if either filter
			// includes it and the scenario reports it active.
			var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
			// Statuses are checked lazily in a fixed order, Registered through Completed, which is
			// the order the caller receives.
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Registered, KitchenProductCookingStatus.Registered)))
				yield return KitchenProductCookingStatus.Registered;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.InProcessing, KitchenProductCookingStatus.InProcessing)))
				yield return KitchenProductCookingStatus.InProcessing;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking)))
				yield return KitchenProductCookingStatus.Cooking;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready)))
				yield return KitchenProductCookingStatus.Ready;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Paused, KitchenProductCookingStatus.Paused)))
				yield return KitchenProductCookingStatus.Paused;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.NotAvailable, KitchenProductCookingStatus.NotAvailable)))
				yield return KitchenProductCookingStatus.NotAvailable;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Completed, KitchenProductCookingStatus.Completed)))
				yield return KitchenProductCookingStatus.Completed;
		}

		private void DeleteKitchenOrderItems(IKitchenOrder kitchenOrder)
		{
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));

			// Only external kitchen orders may have their items deleted this way.
			if (!kitchenOrder.IsExternal)
				throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");

			// All returns true for an empty item list, so an order with no items is also rejected
			// as already deleted.
			if (kitchenOrder.Items.All(i => i.Deleted))
				throw new InvalidOperationException($"Kitchen order items already deleted.");

			try
			{
				// The kitchen service is addressed by the base order id, not the kitchen order id.
				Services.Kitchen.DeleteKitchenOrderItemsFromApi(kitchenOrder.BaseOrderId);
			}
			catch (Exception e)
			{
				// Only the message of the caught exception is carried over; the original exception
				// is not attached as an inner exception.
				throw new ExternalOperationFailedException($"Could not delete items from kitchen order: {e.Message}");
			}
		}
	}
}
