/*
 * Handles kitchen orders: it changes the processing status of chosen kitchen order items, lists
 * the cooking statuses a restaurant section can show, and deletes or creates kitchen orders. A
 * status change is checked against the order's item tree, including nested items, and is then sent
 * to the kitchen service. Unless the order is local and this is the main cash, the method then
 * waits briefly for an order update that carries the new revisions. Deleting and creating are
 * allowed only on the main cash, and both hand the work to the kitchen service once the entities
 * they reference are resolved. Status lists come from configured filters combined with the
 * section's cooking scenario.
 */
#pragma warning disable 693

using System;
using System.Collections.Generic;
using System.Reactive.Threading.Tasks;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen.Extensions;
using Brarovo.CashServer.Services.Data.Products;
using Brarovo.CashServer.Services.Data.Profiles;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.GlobalId;
using Brarovo.CashServer.Services.HumanResources;
using Brarovo.CashServer.Services.Ids;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using Brarovo.Data.Cooking;
using Brarovo.Data.Organization;
using Brarovo.Data.Profiles;
using Brarovo.Data.Timecards;
using Brarovo.Framework.Authorization;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Timing;
using IxteMex.Api.Data;
using IxteMex.Api.Data.CashShifts;
using IxteMex.Api.Data.HumanResources;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Messaging;
using IxteMex.Api.Printing;
using IxteMex.Api.V8Preview5.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Messaging;
using Authorizations = Brarovo.Framework.Authorization.Authorizations;
using CommonOrderDto = Brarovo.CashServer.Services.Data.CommonOrderDto;
using CommonOrderItemDto = Brarovo.CashServer.Services.Data.CommonOrderItemDto;
using CommonPosition = Brarovo.CashServer.Services.Data.CommonPosition;
using CommonUserDto = Brarovo.CashServer.Services.Data.CommonUserDto;
using ElapsedTimeSpan = Brarovo.CashServer.Services.Timing.ElapsedTimeSpan;
using ForeignKeyReference = Brarovo.CashServer.Services.Ids.ForeignKeyReference;
using IConfigurationHierarchyView = IxteMex.Api.Data.Common.IConfigurationHierarchyView;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using IProduct = Brarovo.CashServer.Services.Data.Products.IProduct;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using OperationServiceInternalUnit = IxteMex.Api.Unit;
using PaymentDto = Brarovo.CashServer.Services.Data.PaymentDto;
using PriceUpdateEventArgs = Brarovo.CashServer.Services.PriceUpdateEventArgs;
using ProductDto = Brarovo.CashServer.Services.Data.Products.ProductDto;
using Services = Brarovo.CashServer.Services.Service;
using SettlementToken = Brarovo.CashServer.Services.SettlementToken;
using Unit = Brarovo.Data.Products.Unit;
using UpdateOrderItemDto = Brarovo.CashServer.Services.Data.UpdateOrderItemDto;
using IPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using PaymentDeleteInfo = Brarovo.CashServer.Services.Data.PaymentDeleteInfo;
using PaymentItem = Brarovo.CashServer.Services.Data.PaymentItem;
using PaymentType = Brarovo.CashServer.Services.PaymentType;
using Position = Brarovo.CashServer.Services.Data.Position;
using ProductPriceDto = Brarovo.CashServer.Services.Data.ProductPriceDto;
using UserDto = Brarovo.CashServer.Services.Data.Employees.UserDto;

namespace IxteMex.Api.V8Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
		/// <summary>
		/// Returns false only when the kitchen service returns null. Every other path returns true
		/// or throws. It throws ArgumentException when both lists are empty or either holds null,
		/// EntityNotFoundException when an id is not in the order, and ConstraintViolationException
		/// for a deleted or non-separate item.
		/// </summary>
		private static bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus)
        {
            if (cookingItems.IsEmpty() && separateModifiers.IsEmpty())
            {
                throw new ArgumentException($"Both {nameof(cookingItems)} and {nameof(separateModifiers)} are empty.");
            }

            if (cookingItems.Contains(null))
            {
                throw new ArgumentException("Cooking items collection contains null elements", nameof(cookingItems));
            }

            if (separateModifiers.Contains(null))
            {
                throw new ArgumentException("Separate modifiers collection contains null elements", nameof(separateModifiers));
            }

            // Pairs each requested id with the matching item of the order, cooking item ids first
            // and then separate modifier ids. Nested children are searched as well, so an item
            // below another item is still found. An id with no match gets an empty second part.
            var itemIdsToHaveStatusChanged = cookingItems.Select(cookingItem => cookingItem.Id)
                .Concat(separateModifiers.Select(modifierItem => modifierItem.Id))
			    .LeftOuterJoin(
			        order.Items.SelectMany(item => item.WithAllChildren()),
			        id => id,
			        item => item.Id)
                .ToList();

            // Only the first unmatched id is reported. The exception names the cooking item
            // interface when that id was passed in cookingItems, and the modifier interface
            // otherwise. For example, a stray id passed only in separateModifiers is reported as
            // IKitchenOrderModifierItem.
            var missingId = itemIdsToHaveStatusChanged
                .FirstOrDefault(p => p.Second.IsEmpty, p => (Guid?)p.First);

            if (missingId != null)
            {
                throw new EntityNotFoundException(missingId.Value, cookingItems.Any(i => i.Id == missingId.Value) ? typeof(IKitchenOrderCookingItem) : typeof(IKitchenOrderModifierItem));
            }

			var itemsToHaveStatusChanged = itemIdsToHaveStatusChanged.Select(p => p.Second.Value).ToList();
			var deleted = itemsToHaveStatusChanged.FirstOrDefault(i => i.Deleted);
			if (deleted != null)
			{
				throw new ConstraintViolationException($"Item “{deleted.GetDishName()}” ({deleted.Id}) is deleted. Cannot change deleted item status.");
			}
			// Runs over every resolved item, whether it was passed as a cooking item or as a
			// modifier. Any item whose IsSeparate is false is rejected, so only items cooked on
			// their own can have their status set directly.
			var dependentModifier = itemsToHaveStatusChanged.FirstOrDefault(i => !i.IsSeparate);
			if (dependentModifier != null)
			{
				throw new ConstraintViolationException(String.Format("Modifier “{0}” ({1}) is not separate, it is cooked with its product. Cannot directly change status of the dependent modifier, change status of its product instead.", dependentModifier.GetDishName(), dependentModifier.Id));
			}
	        Log.Debug($"Trying to set status {newStatus} to the following items of the kitchen order #{order.Number} ({order.Id}/{order.BaseOrderId}): {itemsToHaveStatusChanged.Join(", ", i => i.Id.ToString())}");

            // Items go to the kitchen service under their base order item id, not their kitchen
            // item id. Each one also carries the revision, amount and processing status as read
            // here.
            var itemIdsWithRevisions = itemsToHaveStatusChanged
                .Select(item => new ItemIdAndRevision(item.BaseOrderItemId, item.Revision, (item.GetAmount(), item.ProcessingStatus)))
                .ToArray();

			// Blocks the calling thread until the kitchen service answers. A null answer is logged
			// and reported as false.
			var itemGuidsWithRevisions = Services.Kitchen.SetOrderItemsProcessingStatus(order.Id, itemIdsWithRevisions, newStatus.FromApi(), false).Result;
		    if (itemGuidsWithRevisions == null)
		    {
		        Log.Debug("Could not change status of the kitchen order items");
		        return false;
		    }

            // When the order is local and this instance is the main cash, success is reported
            // without waiting for an entity update.
            if (!order.IsRemote && Services.MainCash.IsMainCash)
		        return true;

		    // Waits up to one second for an update of the kitchen order with the same id. The wait
		    // ends when at least one changed item in that update has a revision at least as high
		    // as the one the service returned. Items are matched to the returned revisions by base
		    // order item id. The subject merges the stored order into the same pipeline. The
		    // boolean result of the wait is ignored.
		    using (var orderObserver = new Subject<IKitchenOrder>())
		    {
                Services.FrontEntities.GetObserverableFor<IKitchenOrder>()
                    .Where(e => e.EventType == EntityEventType.Update)
                    .Select(e => e.Entity)
                    .Where(updatedOrder => updatedOrder.Id == order.Id)
                    .Merge(orderObserver)
                    .Select(updatedOrder => updatedOrder.Items.SelectMany(i => i.WithAllChildren()))
                    .Select(updatedItems => updatedItems
                        .Join(itemGuidsWithRevisions,
                            item => item.BaseOrderItemId, r => r.ItemId,
                            (item, r) => item.Revision >= r.Revision))
                    .Where(itemRevisions => itemRevisions.Any(haveExpectedRevision => haveExpectedRevision))
                    .Take(1)
                    .ToTask()
                    .Wait(TimeSpan.FromSeconds(1));

                // Не нашли подходящую -- значит, она либо уже удалена, либо ещё не появилась.
                // Проверяем наличие заказа на кухне.
                var orderWithUpdatedStatus = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
                // Runs after the wait has ended or timed out. The stored order is pushed into the
                // subject only if it is still present, and the subject is completed before it is
                // disposed.
                if (orderWithUpdatedStatus != null)
                    orderObserver.OnNext(orderWithUpdatedStatus);

                orderObserver.OnCompleted();
                // True here does not confirm that a matching update was seen. It is returned after
                // a match, after a timeout, and when the order is no longer stored.
                return true;
            }
		}

        /// <summary>
        /// Maps each status from the core sequence to its API value and to the name the section's
        /// cooking scenario gives it, keeping the core order. ToList enumerates the lazy core
        /// sequence once, so the settings are read once per call.
        /// </summary>
        private static IReadOnlyList<KitchenStatusInfo> GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            return GetAvailableKitchenStatusesCore(restaurantSection.CookingScenario)
                .Select(x => new KitchenStatusInfo(x.ToApi(), restaurantSection.CookingScenario.GetStatusName(x)))
                .ToList();
        }

        /// <summary>
        /// Lazily yields, from ToCook through Closed, each of the seven statuses that the scenario
        /// reports as active for the visible filter set. Each check pairs a filter flag with a
        /// cooking status. A status the scenario reports as inactive is skipped.
        /// </summary>
        private static IEnumerable<KitchenProductCookingStatus> GetAvailableKitchenStatusesCore(IProductCookingScenario scenario)
        {
            // The visible set is the bitwise union of the regular and recall filters, so a filter
            // set in either counts. These settings are read when enumeration starts, not when the
            // method is called.
            var visibleStatuses = Services.Config.KitchenSettings.ProductRegularStatusesFilter
                | Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.ToBeginCooking, KitchenProductCookingStatus.ToCook)))
                yield return KitchenProductCookingStatus.ToCook;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Cooking, KitchenProductCookingStatus.OnTheWayToBeBelow)))
                yield return KitchenProductCookingStatus.OnTheWayToBeBelow;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.FinishedButStillCooking, KitchenProductCookingStatus.WaitingForCustomer)))
                yield return KitchenProductCookingStatus.WaitingForCustomer;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.FinishedCookingButWaitingToBeGiven, KitchenProductCookingStatus.Cooked)))
                yield return KitchenProductCookingStatus.Cooked;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Canceled, KitchenProductCookingStatus.Canceled)))
                yield return KitchenProductCookingStatus.Canceled;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Given, KitchenProductCookingStatus.Served)))
                yield return KitchenProductCookingStatus.Served;
            if (scenario.IsStatusActive(visibleStatuses, (KitchenProductStatusFilter.Closed, KitchenProductCookingStatus.Closed)))
                yield return KitchenProductCookingStatus.Closed;
        }

        /// <summary>
        /// Throws on any instance other than the main cash before the kitchen service is called. On
        /// the main cash it passes the base order id straight through.
        /// </summary>
        private void DeleteKitchenOrderItems(System.Guid baseOrderId)
        {
			if (!Services.MainCash.IsMainCash)
				throw new ConstraintViolationException("Kitchen order items deleting is supported for main cash only.");

            Services.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        /// <summary>
        /// Builds a kitchen service order from the API DTO and returns the Guid that the kitchen
        /// service's create call returns. Like deletion, it is refused outside the main cash.
        /// </summary>
        private Guid CreateKitchenOrder(KitchenOrderDto apiKitchenOrder)
        {
			if (!Services.MainCash.IsMainCash)
				throw new ConstraintViolationException("Kitchen order creating is supported for main cash only.");

            // The order type is optional: a null id leaves it null, but an id that is not found
            // throws. The not-found error names the API order type interface,
            // Data.Organization.IOrderType, not the service interface used for the lookup.
            var orderType = apiKitchenOrder.OrderTypeId == null ? null : Services.ServerEntities.TryGet<IOrderType>(apiKitchenOrder.OrderTypeId.Value);
            if (orderType == null && apiKitchenOrder.OrderTypeId != null)
                throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(Data.Organization.IOrderType));

            // The waiter follows the same rule: a null id leaves it null, and an id that is not
            // found throws.
            var waiter = apiKitchenOrder.WaiterId == null ? null : Services.ServerEntities.TryGet<IUser>(apiKitchenOrder.WaiterId.Value);
            if (waiter == null && apiKitchenOrder.WaiterId != null)
                throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(IUser));

            // The table has no null case. Its id is always looked up, and a missing table throws.
            var table = Services.ServerEntities.TryGet<ITable>(apiKitchenOrder.TableId);
            if (table == null)
                throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof(ITable));

			// Scalar fields are copied from the API DTO as they are. The resolved order type,
			// table and waiter are passed as entities, and items are converted by
			// GetKitchenOrderItems.
			var kitchenOrder = new CashServer.Services.Kitchen.KitchenOrderDto(
				baseOrderId: apiKitchenOrder.BaseOrderId,
				number: apiKitchenOrder.Number,
				orderType: orderType,
				table: table,
				waiter: waiter,
				orderOpenTime: apiKitchenOrder.OrderOpenTime,
				initialGuestsCount: apiKitchenOrder.InitialGuestsCount,
				actualGuestsCount: apiKitchenOrder.ActualGuestsCount,
				items: GetKitchenOrderItems(apiKitchenOrder.Items));

			return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrder);
        }
    }
}
