/*
 * Handles kitchen order status work: changing the processing status of cooking items and separate
 * modifiers, listing the statuses a restaurant section shows, and deleting items of external
 * kitchen orders. Each ChangeKitchenOrderItemsProcessingStatus overload takes an order id or an
 * order, with or without a user, and ends in the five-parameter core; the overloads that take a
 * user check permission first. The core validates input, matches ids against the order's item tree
 * and calls the kitchen service. It then fires status-changed events, and for remote orders or off
 * the main cash it waits for the replicated update.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Common;

using EntityEventType = Brarovo.CashServer.Services.EntityEventType;
using KitchenOrderItemProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus;
using KitchenOrderProcessingStatus = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenOrderProcessingStatus;
using KitchenProductCookingScenarioExtensions = Brarovo.CashServer.Services.Extensions.KitchenProductCookingScenarioExtensions;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using KitchenProductStatusFilter = Brarovo.CashServer.Services.Data.Kitchen.KitchenProductStatusFilter;
using KitchenStatusInfo = IxteMexApiV10::IxteMex.Api.Data.Kitchen.KitchenStatusInfo;
using IProductCookingScenario = Brarovo.CashServer.Services.Data.Kitchen.IProductCookingScenario;
using IKitchenOrderInternal = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Resolves the order by id and delegates with no user, so no permission check happens on
		/// this path.
		/// </summary>
		private static void SetKitchenOrderProcessingStatus(Guid kitchenOrderId, KitchenOrderProcessingStatus? newStatus) {
			SetKitchenOrderProcessingStatus(Services.FrontEntities.Get<IKitchenOrderInternal>(kitchenOrderId), newStatus, null);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(
			[NotNull] IUser user,
			Guid kitchenOrderId,
			[NotNull] IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			[NotNull] IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus) {
			// The permission check runs before the order is looked up, so a denied caller fails
			// without reading front entities.
			EditSessionWriter.CheckPermission(user, ChangeKitchenOrderItemsProcessingStatusOperation, KitchenOrderPermission);
			return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrderInternal>(kitchenOrderId), cookingItems, separateModifiers, newStatus, user);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(
			Guid kitchenOrderId,
			[NotNull] IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			[NotNull] IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus) {
			// Without a user there is no permission check, and the events fired later carry a null
			// user.
			return ChangeKitchenOrderItemsProcessingStatus(Services.FrontEntities.Get<IKitchenOrderInternal>(kitchenOrderId), cookingItems, separateModifiers, newStatus, null);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(
			[NotNull] IUser user,
			[CanBeNull] IKitchenOrderInternal order,
			[NotNull] IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			[NotNull] IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus) {
			// Same permission gate as the id-based overload, for a caller that already holds the
			// order.
			EditSessionWriter.CheckPermission(user, ChangeKitchenOrderItemsProcessingStatusOperation, KitchenOrderPermission);
			return ChangeKitchenOrderItemsProcessingStatus(order, cookingItems, separateModifiers, newStatus, user);
		}

		private static bool ChangeKitchenOrderItemsProcessingStatus(
			[CanBeNull] IKitchenOrderInternal order,
			[NotNull] IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			[NotNull] IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus) {
			return ChangeKitchenOrderItemsProcessingStatus(order, cookingItems, separateModifiers, newStatus, null);
		}

		/// <summary>
		/// Returns false only when the kitchen service returns null; every validation failure
		/// throws instead. The user is used only when firing events.
		/// </summary>
		private static bool ChangeKitchenOrderItemsProcessingStatus(
			[CanBeNull] IKitchenOrderInternal order,
			[NotNull] IReadOnlyList<IKitchenOrderCookingItem> cookingItems,
			[NotNull] IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
			KitchenOrderItemProcessingStatus newStatus,
			[CanBeNull] IUser user = null) {
			// Only both lists being empty is rejected; one empty list is accepted.
			if (cookingItems.IsEmpty() && separateModifiers.IsEmpty()) {
				throw new ArgumentException("Both cookingItems and separateModifiers are empty.");
			}
			// Null elements are rejected before their Id is read in the projection below.
			if (cookingItems.Contains(null)) {
				throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
			}
			if (separateModifiers.Contains(null)) {
				throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
			}

			// Build a list of items which processing status we are trying to change
			var idsToUpdate = cookingItems.Select(cookingItem => cookingItem.Id)
				.Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
				.LeftOuterJoin(
					order.Items.SelectMany(item => item.WithAllChildren()),
					id => id,
					item => item.Id)
				.ToList();

			// Each pair holds a requested id and its match among the order's items and all their
			// descendants; this picks the first id with no match, or null when every id matched.
			var missingId = idsToUpdate.FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);
			// The exception reports a cooking item type if the missing id came from cookingItems,
			// otherwise a modifier item type.
			if (missingId != null) {
				// Item we are trying to update could be deleted after the moment when the method is called.
				// In that case, we should make user understand that he is trying to modify some unmodifiable object.
				throw new EntityNotFoundException(
					missingId.Value,
					cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));
			}

			// Every pair is known to have a match here, so Value is read without a check.
			var items = idsToUpdate.Select(p => p.Second.Value).ToList();

			// Only the first deleted item is named; the rest are not reported.
			var deletedItem = items.FirstOrDefault(i => i.Deleted);
			if (deletedItem != null) {
				throw new ConstraintViolationException($"Item “{deletedItem.GetDishName()}” ({deletedItem.Id}) is deleted. Cannot change deleted item status.");
			}

			// The check runs over all resolved items, so resolved cooking items must also have
			// IsSeparate set or the call fails.
			var notSeparateModifierItem = items.FirstOrDefault(i => !i.IsSeparate);
			if (notSeparateModifierItem != null) {
				throw new ConstraintViolationException(
					$"Modifier “{notSeparateModifierItem.GetDishName()}” ({notSeparateModifierItem.Id}) is not separate, it is cooked with its product. " +
					$"Cannot directly change status of the dependent modifier, change status of its product instead.");
			}

			Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): " +
				$"{items.Join(", ", item => item.Id.ToString())}");

			// Each entry is a snapshot sent to the kitchen service: base order item id, the
			// revision held now, and a tuple of current amount and status.
			var statusInfos = items
				.Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
				.ToArray();

			// Result blocks the calling thread until the service task finishes.
			var result = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, statusInfos, newStatus.FromApi(), false).Result;
			// When the result is null, no events are fired and nothing is waited on.
			if (result == null) {
				Log.Debug("Could not change status of the kitchen order items");
				return false;
			}

			// Events pair each base order item id with its status from the snapshot taken before
			// the change, together with the new status.
			var updatesToFire = statusInfos.Select(info => (info.ItemId, info.ProcessingStatus));
			EventsHelper.FireStatusChangedEvents(order, updatesToFire, newStatus.FromApi(), user);

			// The pipeline watches Updated events for this order, merged with a local subject.
			// Each emission joins the order's items to the result by base order item id and tests
			// item revision at least result revision. It stops at the first emission where any one
			// item reached its revision, or after one second.
			if (order.IsRemote || !Services.MainCash.IsMainCash) {
				// Need to wait until updated status is replicated
				using (var waiter = new System.Reactive.Subjects.Subject<IKitchenOrderInternal>()) {
					// Wait returns false on timeout; that value is ignored, and the method still
					// returns true.
					Services.FrontEntities.GetObserverableFor<IKitchenOrderInternal>()
						.Where(e => e.EventType == EntityEventType.Updated)
						.Select(e => e.Entity)
						.Where(updatedOrder => updatedOrder.Id == order.Id)
						.Merge(waiter)
						.Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
						.Select(updatedItems => updatedItems.Join(result, item => item.BaseOrderItemId, r => r.ItemId, (item, r) => item.Revision >= r.Revision))
						.Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
						.Take(1)
						.ToTask()
						.Wait(TimeSpan.FromSeconds(1));

					// To firstly wait and then notify remote order has been processed
					var refreshedOrder = Services.FrontEntities.TryGet<IKitchenOrderInternal>(order.Id);
					// Pushing the current order through the subject gives the pipeline one more
					// check if it is still subscribed after a timeout; the task is not awaited
					// again.
					if (refreshedOrder != null) {
						waiter.OnNext(refreshedOrder);
					}

					// Completing the subject ends the local source before the using block disposes
					// it.
					waiter.OnCompleted();

					return true;
				}
			}

			return true;
		}

		/// <summary>
		/// Pairs each visible status's API value with the display name the section's cooking
		/// scenario gives it.
		/// </summary>
		private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection) {
			return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
				.Select(x => new KitchenStatusInfo(x.ToApi(), KitchenProductCookingScenarioExtensions.GetStatusName(restaurantSection.CookingScenario, x)))
				.ToList();
		}

		/// <summary>
		/// Lazily yields statuses in a fixed order: Queued, Cooking, WaitingForWaiter,
		/// CookingCompleted, Served, Cancelled, Delivered. Visible filters are read from config on
		/// first enumeration and are the union of regular and recall filters. A status is yielded
		/// only when the scenario reports it active for that filter pair.
		/// </summary>
		private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario) {
			var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter | Services.Config.KitchenSettings.ProductRecallStatusesFilter;

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Queued, KitchenProductCookingStatus.Queued))) {
				yield return KitchenProductCookingStatus.Queued;
			}

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.Cooking))) {
				yield return KitchenProductCookingStatus.Cooking;
			}

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.WaitingForWaiter, KitchenProductCookingStatus.WaitingForWaiter))) {
				yield return KitchenProductCookingStatus.WaitingForWaiter;
			}

			// The ReadyForServing filter flag controls the CookingCompleted status; the names
			// differ.
			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.ReadyForServing, KitchenProductCookingStatus.CookingCompleted))) {
				yield return KitchenProductCookingStatus.CookingCompleted;
			}

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served))) {
				yield return KitchenProductCookingStatus.Served;
			}

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled))) {
				yield return KitchenProductCookingStatus.Cancelled;
			}

			if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Delivered, KitchenProductCookingStatus.Delivered))) {
				yield return KitchenProductCookingStatus.Delivered;
			}
		}

		/// <summary>
		/// Preconditions: the order is non-null, external and has at least one item not deleted. An
		/// order with no items fails the last check, since All is true on an empty sequence.
		/// </summary>
		private void DeleteKitchenOrderItems(IKitchenOrderInternal kitchenOrder) {
			if (kitchenOrder == null) {
				throw new ArgumentNullException(nameof(kitchenOrder));
			}
			if (!kitchenOrder.IsExternal) {
				throw new InvalidOperationException("Cannot delete items from non-external kitchen order.");
			}
			if (kitchenOrder.Items.All(i => i.Deleted)) {
				throw new InvalidOperationException("Kitchen order items already deleted.");
			}

			// Any exception from the service is rethrown as ExternalOperationFailedException; only
			// the caught exception's message is carried over.
			try {
				Services.Kitchen.DeleteKitchenOrderItemsFromApi(kitchenOrder.BaseOrderId);
			}
			catch (Exception exception) {
				throw new ExternalOperationFailedException("Could not delete items from kitchen order: " + exception.Message);
			}
		}
	}
}
