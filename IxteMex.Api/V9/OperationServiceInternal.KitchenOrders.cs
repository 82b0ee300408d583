/*
 * Carries out the API's kitchen-order operations on top of the cash server kitchen service:
 * changing the processing status of cooking items and separate modifiers, listing the statuses a
 * restaurant section shows, deleting the items of external orders, and creating kitchen orders
 * from API DTOs. A status change first checks the requested ids against the order's whole item
 * tree. It then sends item snapshots to the kitchen service and fires status-changed events. For a
 * remote order, or when this is not the main cash, it waits briefly for the cached entity to catch
 * up. Service failures are rethrown as API exception types.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Permission = Brarovo.Data.Permission;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderModifierItem = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;
using KitchenOrderDto = IxteMexApiV9::IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns false only when the kitchen service returns null, and true otherwise; invalid
		/// input, unknown ids, deleted items and non-separate items all throw before the service is
		/// called.
		/// </summary>
		private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order,
			IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus) {
			// Only both lists being empty is rejected; one empty list is fine.
			if (cookingItems.IsEmpty() && separateModifiers.IsEmpty())
				throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
			if (cookingItems.Contains(null))
				throw new ArgumentException("Cooking items collection contains null elements", "cookingItems");
			if (separateModifiers.Contains(null))
				throw new ArgumentException("Separate modifiers collection contains null elements", "separateModifiers");

			// Flattens the order's items with all their children and pairs each requested id with
			// its match, if any; for example, if ids A and B are requested and only A is found, B
			// is paired with an empty value.
			var items = cookingItems.Select(cookingItem => cookingItem.Id).Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
				.LeftOuterJoin(order.Items.SelectMany(item => item.WithAllChildren()),
					id => id,
					item => item.Id)
				.ToList();
			// The first unmatched id is reported; its type is the cooking item type if a cooking
			// item has that id, otherwise the modifier type.
			var missingId = items.FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);
			if (missingId.HasValue) {
				throw new EntityNotFoundException(missingId.Value,
					cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));
			}

			// Every pair has a value here, because any unmatched id has already thrown.
			var existingItems = items.Select(p => p.Second.Value).ToList();
			var deletedItem = existingItems.FirstOrDefault(i => i.Deleted);
			if (deletedItem != null)
				throw new ConstraintViolationException($"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");
			// This check runs over every resolved item, cooking items as well as modifiers, so
			// each one must report IsSeparate.
			var notSeparateModifier = existingItems.FirstOrDefault(i => !i.IsSeparate);
			if (notSeparateModifier != null)
				throw new ConstraintViolationException(
					$"Modifier “{notSeparateModifier.GetDishName()}” ({notSeparateModifier.Id}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.");

			Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {existingItems.Join(", ", i => i.Id.ToString())}");
			// Each snapshot holds the base order item id, the revision and the current amount and
			// status, all read before the change.
			var itemsInfo = existingItems.Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
			    .ToArray();
            var setOrderItemsProcessingStatusTask = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, itemsInfo, newStatus.FromApi(), false);
		    // Blocks the caller until the kitchen service answers; a null answer means nothing was
		    // changed and no events are fired.
		    var itemIdAndRevision = setOrderItemsProcessingStatusTask.Result;
		    if (itemIdAndRevision == null) {
				Log.Debug("Could not change status of the kitchen order items");
				return false;
			}
			// The events get the old status captured in the snapshots, with the new status passed
			// separately.
			var itemIdAndProcessingStatus = itemsInfo.Select(info => (info.ItemId, info.ProcessingStatus));
			EventsHelper.FireStatusChangedEvents(order, itemIdAndProcessingStatus, newStatus.FromApi(), null);
			// A local order on the main cash returns at once without waiting for cache updates.
			if (!order.IsRemote && Services.MainCash.IsMainCash) {
				return true;
			}
			// The subject is merged into the live update stream, so that a cached snapshot can be
			// fed through the same pipeline.
			using (var orderUpdates = new Subject<IKitchenOrder>()) {
			    // Waits for at most one second for an update of this order in which at least one
			    // joined item has reached the revision the service returned; after a timeout the
			    // method still returns true.
			    Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
			        .Where(e => e.EventType == EntityEventType.Updated)
			        .Select(e => e.Entity)
                    .Where(updatedOrder => updatedOrder.Id == order.Id)
                    .Merge(orderUpdates)
                    .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                    .Select(updatedItems => updatedItems.Join(itemIdAndRevision, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1)
                    .ToTask().Wait(TimeSpan.FromSeconds(1));

                // Runs after the wait has ended; the current cached entity, if any, is pushed into
                // the subject, and the subject is then completed.
                var updatedOrderEntity = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
				if (updatedOrderEntity != null)
                    orderUpdates.OnNext(updatedOrderEntity);

                orderUpdates.OnCompleted();
			}
			return true;
		}

		/// <summary>
		/// Pairs each visible status with its API value and the display name that the section's
		/// cooking scenario gives it.
		/// </summary>
		private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
			return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
				.Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x)))
				.ToList();
		}

		/// <summary>
		/// Both the regular and the recall filters count as visible, so a status in either one can
		/// be listed; statuses come out in the fixed order NEW, Confirmed, InProgress, Ready,
		/// Served, Cancelled, Returned, and each is included only when the scenario reports it
		/// active.
		/// </summary>
		private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario) {
			var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter |
								Services.Config.KitchenSettings.ProductRecallStatusesFilter;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.New, KitchenProductCookingStatus.NEW)))
				yield return KitchenProductCookingStatus.NEW;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Confirmed, KitchenProductCookingStatus.Confirmed)))
				yield return KitchenProductCookingStatus.Confirmed;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.InProgress, KitchenProductCookingStatus.InProgress)))
				yield return KitchenProductCookingStatus.InProgress;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready)))
				yield return KitchenProductCookingStatus.Ready;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
				yield return KitchenProductCookingStatus.Served;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled)))
				yield return KitchenProductCookingStatus.Cancelled;
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Returned, KitchenProductCookingStatus.Returned)))
				yield return KitchenProductCookingStatus.Returned;
		}

		/// <summary>
		/// Accepts only external orders; an order with no items also throws, because All returns
		/// true on an empty list.
		/// </summary>
		private void DeleteKitchenOrderItems(IKitchenOrder kitchenOrder) {
			if (kitchenOrder == null)
				throw new ArgumentNullException(nameof(kitchenOrder));
			if (!kitchenOrder.IsExternal)
				throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");

			if (kitchenOrder.Items.All(i => i.Deleted))
				throw new InvalidOperationException("Kitchen order items already deleted.");

			try {
				// Items are deleted by base order id, and any failure is rethrown keeping only its
				// message.
				Services.Kitchen.DeleteKitchenOrderItemsFromApi(kitchenOrder.BaseOrderId);
			} catch (Exception e) {
				throw new ExternalOperationFailedException($"Could not delete items from kitchen order: {e.Message}");
			}
		}

		/// <summary>
		/// Checks run in this order: the permission, duplicate BaseOrderItemId values (for example,
		/// two items sharing one id form a group of two and throw), then the main cash connection.
		/// </summary>
		private Guid CreateKitchenOrder(IUser user, KitchenOrderDto apiKitchenOrder) {
			EditSessionWriter.CheckPermission(user, "create kitchen order", Permission.CAN_CREATE_KITCHEN_ORDERS);

			var itemsDto = GetKitchenOrderItems(apiKitchenOrder.Items);
			if (itemsDto.Select(i => i.BaseOrderItemId).GroupBy(x => x).Any(g => g.Count() > 1)) {
				throw new InvalidOperationException("There are several items with the same BaseOrderItemId");
			}

			Services.MainCash.CheckMainCashConnected();
			// OrderType and Waiter may be null and pass a null id, but Table is dereferenced
			// directly.
			var dto = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
						apiKitchenOrder.BaseOrderId,
						apiKitchenOrder.Number,
						apiKitchenOrder.OrderType?.Id,
						apiKitchenOrder.Table.Id,
						apiKitchenOrder.Waiter?.Id,
						apiKitchenOrder.OrderOpenTime,
						apiKitchenOrder.InitialGuestsCount,
						apiKitchenOrder.ActualGuestsCount,
						apiKitchenOrder.CookingPriority,
						apiKitchenOrder.IsTopCookingPriority,
						apiKitchenOrder.ExternalNumber,
						apiKitchenOrder.TabName,
						apiKitchenOrder.OriginName,
						itemsDto);

			try {
				return Services.Kitchen.CreateKitchenOrderFromApi(dto);
			} catch (OperationFaultException<EntityNotFound> e) {
				throw new EntityNotFoundException(e.Detail.EntityId, e.Message);
			} catch (Exception e) {
				throw new ExternalOperationFailedException($"Could not create kitchen order: {e.Message}");
			}
		}
	}
}
