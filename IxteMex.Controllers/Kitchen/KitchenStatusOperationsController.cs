/*
 * Changes the kitchen processing status of the separately tracked items of a kitchen order, either
 * to a given status or one step forward or back from the selected items' current statuses. The
 * public entry points narrow the selection to separate items, and the relative variants walk the
 * status sequence to find a target that at least one item can move to. A shared private overload
 * applies the configured status filters, pulls in modifiers, guards the Idle status and asks the
 * user to confirm mixed or skipping changes. It then either saves at once or hands cheque-printing
 * items to the screen controller's delayed timer. Saving may first prompt for a cooked amount,
 * sends item revisions to the kitchen service, refreshes previews from the returned revisions and
 * fires front events for each moved item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Common.Exceptions;
using Brarovo.Common.Ui.Retail;
using Brarovo.Common.Utility;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.Popups.Hall;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.Kitchen
{
    [UsedImplicitly]
    internal sealed partial class KitchenStatusOperationsController : OperationsController, IKitchenStatusOperationsController
    {
        /// <summary>
        /// Pairs each item with its full current amount from GetAmount and forwards to the tuple
        /// overload, so the whole quantity of every item changes status.
        /// </summary>
        public void ChangeKitchenProductsStatus(
            [NotNull] IKitchenOrderModel order,
            [NotNull] IEnumerable<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus newStatus,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController)
        {
            ChangeKitchenProductsStatus(
                order,
                orderItemModels.Select(i => (i, i.GetAmount())),
                newStatus,
                allKitchenProductsModel,
                kitchenScreenController);
        }

        /// <summary>
        /// Keeps only separate items whose current status differs from newStatus, that are not from
        /// an adjacent section, and whose section's cooking scenario has the target cooking status
        /// active. If nothing is left, it returns before any filter check, confirmation dialog or
        /// service call, so a request that changes nothing stays silent.
        /// </summary>
        public void ChangeKitchenProductsStatus([NotNull] IKitchenOrderModel order, [NotNull] IEnumerable<(IKitchenOrderItemModel item, decimal amount)> orderItemModelsWithAmounts, ProductProcessingStatus newStatus, IAllKitchenProductsModel allKitchenProductsModel, IKitchenScreenController kitchenScreenController)
        {
            var separateItems = orderItemModelsWithAmounts
                .Where(orderItem => orderItem.item.IsSeparate)
                .Where(orderItem => OrderItemFilter(orderItem.item, newStatus, (x, y) => x != y))
                .ToList();
            if (separateItems.Count == 0)
            {
                return;
            }

            ChangeKitchenProductsStatus(order, separateItems, newStatus, allKitchenProductsModel, kitchenScreenController);
        }

        /// <summary>
        /// Moves items forward, with Served as the upper bound. In min mode it starts from the
        /// lowest status among the separate items and uses NextStatus, which stops at the first
        /// candidate that at least one item is still below. Otherwise it starts from the highest
        /// status and uses NextGeneralStatus, which keeps stepping until every item differs from
        /// the candidate.
        /// </summary>
        public void ChangeKitchenProductsStatusToNext(
            [NotNull] IKitchenOrderModel orderModel,
            [NotNull] IEnumerable<IKitchenOrderItemModel> orderItemModels,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController,
            bool isChangeRelativeToMinStatus = true)
        {
            ChangeKitchenProductsStatusToRelative(
                orderModel,
                orderItemModels,
                allKitchenProductsModel,
                ProductProcessingStatus.Served,
                items => isChangeRelativeToMinStatus
                    ? items.Min(y => y.ProcessingStatus)
                    : items.Max(y => y.ProcessingStatus),
                isChangeRelativeToMinStatus
                    ? NextStatus
                    : NextGeneralStatus,
                kitchenScreenController);
        }

        /// <summary>
        /// Moves items back, with Idle as the lower bound. It starts from the highest status among
        /// the separate items and stops at the first earlier status that at least one item is still
        /// above.
        /// </summary>
        public void ChangeKitchenProductsStatusToPrevious(
            [NotNull] IKitchenOrderModel orderModel,
            [NotNull] IEnumerable<IKitchenOrderItemModel> orderItemModels,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController)
        {
            ChangeKitchenProductsStatusToRelative(
                orderModel,
                orderItemModels,
                allKitchenProductsModel,
                ProductProcessingStatus.Idle,
                items => items.Max(y => y.ProcessingStatus),
                PreviousStatus,
                kitchenScreenController);
        }

        /// <summary>
        /// Shared driver for the next and previous operations. It returns without action when no
        /// separate items remain or when the start status is already the bound. For example, if the
        /// lowest status in min mode is already Served, there is no next status. Otherwise it
        /// computes the target, keeps the items that would actually change, and pairs them with
        /// their full amounts.
        /// </summary>
        private void ChangeKitchenProductsStatusToRelative(
            IKitchenOrderModel orderModel,
            IEnumerable<IKitchenOrderItemModel> orderItemModels,
            IAllKitchenProductsModel allKitchenProductsModel,
            ProductProcessingStatus lastStatus,
            Func<IReadOnlyCollection<IKitchenOrderItemModel>, ProductProcessingStatus> getStartStatus,
            Func<IReadOnlyCollection<IKitchenOrderItemModel>, ProductProcessingStatus, ProductProcessingStatus, ProductProcessingStatus> getRelativeStatus,
            IKitchenScreenController kitchenScreenController)
        {
            var separateItems = orderItemModels
                .Where(orderItem => orderItem.IsSeparate)
                .ToList();
            if (separateItems.Count == 0)
            {
                return;
            }

            // The empty check above is required because Min and Max over an empty sequence of an
            // enum value type throw InvalidOperationException.
            var startStatus = getStartStatus(separateItems);
            // This guard is also a precondition of RelativeStatus. Its do-while loop always steps
            // at least once, so it must not start at the bound.
            if (startStatus == lastStatus)
            {
                return;
            }
            var relativeStatus = getRelativeStatus(separateItems, startStatus, lastStatus);
            var relativeItems = GetFilteredOrderItems(separateItems, relativeStatus, (x, y) => x != y);
            var itemsWithAmount = relativeItems
                .Select(i => (i, i.GetAmount()))
                .ToList();

            ChangeKitchenProductsStatus(orderModel, itemsWithAmount, relativeStatus, allKitchenProductsModel, kitchenScreenController);
        }

        private void ChangeKitchenProductsStatus(
            [NotNull] IKitchenOrderModel order,
            [NotNull] List<(IKitchenOrderItemModel item, decimal amount)> separateItems,
            ProductProcessingStatus newStatus,
            IAllKitchenProductsModel allKitchenProductsModel,
            IKitchenScreenController kitchenScreenController)
        {
            // The status is dropped silently when neither the regular nor the recall status filter
            // includes it.
            if (IsStatusDisabledByFilter(newStatus))
            {
                Log.Debug($"{order.ToLogString()}: product status is disabled by filter, not changed.");
                return;
            }

            // The order must still be present in FrontEntities; otherwise nothing is changed and
            // only a debug line is logged.
            var kitchenOrder = Services.FrontEntities.TryGet<IKitchenOrder>(order.Id);
            if (kitchenOrder == null)
            {
                Log.Debug($"{order.ToLogString()}: kitchen order not found, product status not changed.");
                return;
            }
            
            // For Served or Processed, separate modifiers of cooking items that are not from an
            // adjacent section and are still below the target are appended with their own Amount,
            // so they move together with their dish.
            if (newStatus.In(ProductProcessingStatus.Served, ProductProcessingStatus.Processed))
            {
                // Iterates over a snapshot because the loop appends to separateItems, and
                // modifying a List during foreach would throw.
                foreach (var productOrder in separateItems.ToList())
                {
                    var modifiers = (productOrder.item as IKitchenOrderItemCookingModel)?.Modifiers
                        .Where(i => i.IsSeparate && !i.IsFromAdjacentSection && i.ProcessingStatus < newStatus)
                        .ToArray() ?? Array.Empty<IKitchenOrderItemModifierModel>();

                    foreach (var modifier in modifiers)
                    {
                        // Skips modifiers that are already in the selection, so a modifier that
                        // was picked explicitly or reached through another dish is not added
                        // twice.
                        if (!separateItems.Select(x => x.item).Contains(modifier))
                        {
                            separateItems.Add((modifier, modifier.Amount));
                        }
                    }
                }
            }

            // An item may go back to Idle only if its section's ready-for-cooking settings are
            // active, it is print-only, or its remaining time still exceeds its cooking time. If
            // no item qualifies, the whole change is abandoned.
            if (newStatus == ProductProcessingStatus.Idle)
            {
                // The time peak is read once, so every item is compared against cooking times for
                // the same peak mode.
                var isTimePeak = Services.CookingTime.IsTimePeakNow();
                separateItems = separateItems.Where(orderItem => orderItem.item.Kitchen.RestaurantSection.CookingScenario.ReadyForCookingSettings.IsActive ||
                                                                 orderItem.item.PrintedOnly ||
                                                                 orderItem.item.TimeLeft > orderItem.item.GetCookingTime(isTimePeak)).ToList();
                if (separateItems.Count == 0)
                {
                    Log.Debug($"{order.ToLogString()}: this order cannot have idle status!");
                    return;
                }
            }

            // At most one confirmation is shown. Items with different current statuses get the
            // heterogeneous prompt. Otherwise, any item whose target is not its nearest active
            // next or previous status gets the jump prompt. Declining either prompt aborts the
            // change.
            if (separateItems.Select(item => item.item.ProcessingStatus).Distinct().Count() > 1)
            {
                string questionText = string.Format(
                    KitchenDisplayLocalResources.ConfirmHeterogeneousStatusChange,
                    GetProcessingStatusName(separateItems.Select(item => item.item.Kitchen.RestaurantSection), newStatus));

                if (!MessageBox.ShowYesNo(questionText, CommonUILocalResources.Confirm))
                {
                    Log.Debug($"{order.ToLogString()}: order items have different statuses. User cancelled status change.");
                    return;
                }
            }
            else if (separateItems.Any(orderItem => !IsAdjacentStatuses(orderItem.item, newStatus)))
            {
                string questionText = string.Format(
                    KitchenDisplayLocalResources.ConfirmJumpStatusChange,
                    GetProcessingStatusName(separateItems.Select(item => item.item.Kitchen.RestaurantSection), newStatus));

                if (!MessageBox.ShowYesNo(questionText, CommonUILocalResources.Confirm))
                {
                    Log.Debug($"{order.ToLogString()}: inconsequent status change. User cancelled status change.");
                    return;
                }
            }

            // Delayed status changes that are already pending for these item ids are cancelled
            // before this change is applied or scheduled.
            kitchenScreenController.CancelDelayedProcessingStatusChanging(separateItems.Select(i => i.item.Id));

            // A zero or negative cheque print delay saves every item at once. Otherwise items that
            // need a cheque are delayed, and the rest are saved immediately.
            if (Services.Config.CafeSetup.Instance.CookingCompleteChequePrintDelay <= TimeSpan.Zero)
            {
                SetKitchenProductsStatus(order, separateItems, newStatus, allKitchenProductsModel);
            }
            else
            {
                separateItems.Split(i => IsNeedPrintingCheque(i.item, newStatus), out var readyToPrintCheque, out var notReadyToPrintCheque);
                if (notReadyToPrintCheque.Any())
                {
                    SetKitchenProductsStatus(order, notReadyToPrintCheque, newStatus, allKitchenProductsModel);
                }

                if (readyToPrintCheque.Any())
                {
                    // Amount prompts and amount saving happen now, even though the status change
                    // for these items waits for the timer.
                    var itemsIdsWithRevisionAndAmount = ChangeAmountIfRequired(order, readyToPrintCheque, newStatus, Services.CurrentUser.ActiveSession.User);

                    kitchenScreenController.StartOrChangeItemsProcessingStatusTimer(readyToPrintCheque, newStatus, order);

                    // A null revision marks this preview as pending: the new status is shown
                    // before the service has confirmed it.
                    allKitchenProductsModel.UpdateItemsStatusesPreview(readyToPrintCheque.Select(i => (i.item, (int?) null, newStatus)));
                    UpdateAmountPreview(separateItems, newStatus, allKitchenProductsModel, itemsIdsWithRevisionAndAmount);
                }
            }
        }

        /// <summary>
        /// Saves the new status for the given item and amount pairs through the kitchen service,
        /// then refreshes the previews and raises front events. It is called directly for immediate
        /// changes and is public, so the delayed timer path can also use it.
        /// </summary>
        public void SetKitchenProductsStatus(IKitchenOrderModel orderModel,
                                             IReadOnlyCollection<(IKitchenOrderItemModel item, decimal amount)> separateItems,
                                             ProductProcessingStatus newStatus,
                                             IAllKitchenProductsModel allKitchenProductsModel)
        {
            // Amount changes are saved first, because their returned revisions and amounts must
            // replace the model's values in the status request that follows.
            var itemsIdsWithRevisionAndAmount = ChangeAmountIfRequired(orderModel, separateItems, newStatus, Services.CurrentUser.ActiveSession.User);

            // Statuses are captured before the save, so the events can tell whether each item
            // moved forward or back.
            var oldStatuses = separateItems.Select(item => (item, item.item.ProcessingStatus)).ToList();

            // Deleted items are left out. Each remaining item is matched to an amount result by
            // BaseOrderItemId, and an all-default tuple means there was no match. For example, if
            // the amount save returned revision 6 and amount 2 for an item, the request carries 6
            // and 2; an unmatched item sends its own Revision and the amount from its tuple.
            // SingleOrDefault throws if two amount results share an id.
            var itemsIdsWithRevision = separateItems
                .Where(productModel => !productModel.item.Deleted)
                .Select(
                    productModel => new
                    {
                        productModel,
                        itemIdWithRevisionAndAmount = itemsIdsWithRevisionAndAmount
                            .SingleOrDefault(i => i.itemId == productModel.item.KitchenOrderItem.BaseOrderItemId)
                    })
                .Select(
                    a => new
                    {
                        withItem = a,
                        revision = !a.itemIdWithRevisionAndAmount.Equals(default((Guid, decimal, int, ProductProcessingStatus))) ? a.itemIdWithRevisionAndAmount.revision : a.productModel.item.Revision
                    })
                .Select(
                    a => new
                    {
                        withRevision = a,
                        amount = !a.withItem.itemIdWithRevisionAndAmount.Equals(default((Guid, decimal, int, ProductProcessingStatus))) ? a.withItem.itemIdWithRevisionAndAmount.amount : a.withItem.productModel.amount
                    })
                .Select(a => new ItemIdAndRevision(a.withRevision.withItem.productModel.item.Id, a.withRevision.revision, (a.amount, a.withRevision.withItem.productModel.item.ProcessingStatus)))
                .ToArray();
            // A null result means the save failed. The error is shown and the preview is reset to
            // the stored KitchenOrderItem status, which discards the pending status shown earlier.
            var newRevisions = ViewManager.ExecuteWithProgressBar(
                Services.Kitchen.SetOrderItemsProcessingStatus(orderModel.Id, itemsIdsWithRevision, newStatus),
                KitchenDisplayLocalResources.ItemStatusUpdatingProgressText);

            if (newRevisions == null)
            {
                MessageBox.ShowError(KitchenDisplayLocalResources.ProcessingStatusSaveFailed);
                allKitchenProductsModel.UpdateItemsStatusesPreview(
                    separateItems.Select(i => (i.item, (int?) null, i.item.KitchenOrderItem.ProcessingStatus)));
                return;
            }

            // Only tuples that moved the item's whole stored amount are joined to the returned
            // revisions by item id. Partial-amount tuples get no status preview here.
            var resentItemsIds = separateItems
                .Where(x => x.item.KitchenOrderItem.GetAmount() == x.amount)
                .Select(x => x.item)
                .GroupBy(i => i.Id)
                .Join(
                    newRevisions,
                    g => g.Key,
                    x => x.ItemId,
                    (g, x) => g.Select(item => Tuples.Pair(item, x.Revision)))
                .SelectMany(x => x)
                .ToList();

            // Each returned revision is paired with every selected tuple for the same item id, so
            // an item that appears with several amounts fires one event per tuple.
            var afterApplyItemsWithResults = newRevisions
                .Join(separateItems, x => x.ItemId, item => item.item.Id, (x, item) => (item, revision: x.Revision))
                .ToList();

            allKitchenProductsModel.UpdateItemsStatusesPreview(resentItemsIds.Select(i => (i.First, (int?) i.Second, newStatus)));
            afterApplyItemsWithResults.ForEach(
                x => FireEventsIfRequired(
                    x.item.item,
                    oldStatuses.First(
                            i =>
                                ReferenceEquals(i.Item1.item, x.item.item) && i.Item1.amount == x.item.amount)
                        .Item2,
                    newStatus));
            UpdateAmountPreview(separateItems, newStatus, allKitchenProductsModel, itemsIdsWithRevisionAndAmount);
        }

        /// <summary>
        /// Pushes the saved amounts into the preview. A result is used only if its id and returned
        /// status match a selected item's id and current status; Single throws if more than one
        /// selected item matches both. It then fires events for every selected tuple, from the
        /// item's status at this point to newStatus.
        /// </summary>
        private static void UpdateAmountPreview(IReadOnlyCollection<(IKitchenOrderItemModel item, decimal amount)> separateItems, ProductProcessingStatus newStatus, IAllKitchenProductsModel allKitchenProductsModel, IReadOnlyCollection<(Guid itemId, decimal amount, int revision, ProductProcessingStatus processingStatus)> itemsIdsWithRevisionAndAmount)
        {
            var oldStatuses = separateItems.Select(item => (item, item.item.ProcessingStatus)).ToList();

            // An empty amount result list skips the preview call entirely.
            if (itemsIdsWithRevisionAndAmount.Any()) allKitchenProductsModel.UpdateItemsAmountsPreview(
                itemsIdsWithRevisionAndAmount
                    .Where(
                        itemIdWithRevisionAndAmount =>
                            separateItems.Any(
                                i =>
                                    i.item.Id == itemIdWithRevisionAndAmount.itemId &&
                                    i.item.ProcessingStatus == itemIdWithRevisionAndAmount.processingStatus))
                    .Select(
                        itemIdWithRevisionAndAmount => new Pair<IKitchenOrderItemModel, decimal>(
                            separateItems
                                .Select(i => i.item)
                                .Single(
                                    i => i.Id == itemIdWithRevisionAndAmount.itemId &&
                                         i.ProcessingStatus == itemIdWithRevisionAndAmount.processingStatus),
                            itemIdWithRevisionAndAmount.amount)));

            foreach (var item in oldStatuses)
            {
                var (productModel, oldStatus) = item;
                FireEventsIfRequired(productModel.item, oldStatus, newStatus);
            }
        }

        /// <summary>
        /// Maps a processing status to its display name. The Processing statuses use the cooking
        /// status names of the given sections, and Processed depends on whether the packed status
        /// is enabled. Any value that is not handled throws.
        /// </summary>
        private static string GetProcessingStatusName(IEnumerable<IRestaurantSection> kitchens, ProductProcessingStatus status)
        {
            switch (status)
            {
                case ProductProcessingStatus.Idle:
                    return KitchenDisplayLocalResources.ProcessingStatusIdleName;
                case ProductProcessingStatus.Processing1:
                    return KitchenProductCookingStatus.Cooking1.GetCookingStatusName(kitchens);
                case ProductProcessingStatus.Processing2:
                    return KitchenProductCookingStatus.Cooking2.GetCookingStatusName(kitchens);
                case ProductProcessingStatus.Processing3:
                    return KitchenProductCookingStatus.Cooking3.GetCookingStatusName(kitchens);
                case ProductProcessingStatus.Processing4:
                    return KitchenProductCookingStatus.Cooking4.GetCookingStatusName(kitchens);
                case ProductProcessingStatus.Processed:
                    return Services.Config.PackedStatusOnCookingEnabled
                        ? KitchenDisplayLocalResources.ProcessingStatusPackedName
                        : KitchenDisplayLocalResources.ProcessingStatusProcessedName;
                case ProductProcessingStatus.Served:
                    return KitchenDisplayLocalResources.ProcessingStatusServedName;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status));
            }
        }

        /// <summary>
        /// The regular and recall filters are combined with OR, so a status is disabled only when
        /// its flag is missing from both. For example, Processing2 with Cooking2 absent from both
        /// filters returns true.
        /// </summary>
        private static bool IsStatusDisabledByFilter(ProductProcessingStatus newStatus)
        {
            var filter = Services.Config.KitchenSettings.ProductRegularStatusesFilter |
                         Services.Config.KitchenSettings.ProductRecallStatusesFilter;
            switch (newStatus)
            {
                case ProductProcessingStatus.Idle:
                    return (filter & KitchenProductStatusFilter.Queued) == 0;

                case ProductProcessingStatus.Processing1:
                    return (filter & KitchenProductStatusFilter.Cooking1) == 0;

                case ProductProcessingStatus.Processing2:
                    return (filter & KitchenProductStatusFilter.Cooking2) == 0;

                case ProductProcessingStatus.Processing3:
                    return (filter & KitchenProductStatusFilter.Cooking3) == 0;

                case ProductProcessingStatus.Processing4:
                    return (filter & KitchenProductStatusFilter.Cooking4) == 0;

                case ProductProcessingStatus.Processed:
                    return (filter & KitchenProductStatusFilter.ReadyForServing) == 0;

                case ProductProcessingStatus.Served:
                    return (filter & KitchenProductStatusFilter.Served) == 0;

                default:
                    throw new ArgumentOutOfRangeException(nameof(newStatus));
            }
        }

        /// <summary>
        /// Treats a change as adjacent when newStatus equals the item's nearest next or previous
        /// status that is active for it, so inactive steps in its scenario do not count as a jump.
        /// At Served there is no next status and at Idle there is no previous one; the null never
        /// equals newStatus.
        /// </summary>
        private static bool IsAdjacentStatuses(
            [NotNull] IKitchenOrderItemModel orderItemModel,
            ProductProcessingStatus newStatus)
        {
            if (orderItemModel == null) throw new ArgumentNullException(nameof(orderItemModel));

            var nextStatus = orderItemModel.ProcessingStatus == ProductProcessingStatus.Served
                ? (ProductProcessingStatus?) null : NextStatus(new[] {orderItemModel}, orderItemModel.ProcessingStatus, ProductProcessingStatus.Served);
            var previousStatus = orderItemModel.ProcessingStatus == ProductProcessingStatus.Idle
                ? (ProductProcessingStatus?) null : PreviousStatus(new[] {orderItemModel}, orderItemModel.ProcessingStatus, ProductProcessingStatus.Idle);
            return newStatus == nextStatus || 
                   newStatus == previousStatus;
        }

        /// <summary>
        /// Raises a next or previous front event for one item. Nothing is raised when the order is
        /// no longer in FrontEntities or when the status did not change. The event carries the
        /// scenario's name for the cooking status derived from newStatus and the estimated cooking
        /// begin time.
        /// </summary>
        private static void FireEventsIfRequired(
            IKitchenOrderItemModel kitchenOrderItemModel,
            ProductProcessingStatus oldStatus,
            ProductProcessingStatus newStatus)
        {
            var order = Services.FrontEntities.TryGet<IKitchenOrder>(kitchenOrderItemModel.Order.Id);
            if (order == null) return;

            var item = kitchenOrderItemModel.KitchenOrderItem;
            var cookingStatus = item.Kitchen.CookingScenario.GetStatusName(newStatus.CalculateCookingStatus(item.EstimatedCookingBeginTime));
            if (oldStatus < newStatus)
            {
                Services.FrontEvents.FireStatusChangedToNext(order, item, cookingStatus, null);
            }
            else if (oldStatus > newStatus)
            {
                Services.FrontEvents.FireStatusChangedToPrevious(order, item, cookingStatus, null);
            }
        }

        #region RelativeStatus

        /// <summary>
        /// Steps forward until at least one item is strictly below the candidate and can take it,
        /// or until lastStatus is reached.
        /// </summary>
        private static ProductProcessingStatus NextStatus(
            IReadOnlyCollection<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus currentStatus,
            ProductProcessingStatus lastStatus)
        {
            if (orderItemModels == null) throw new ArgumentNullException(nameof(orderItemModels));

            return RelativeStatus(orderItemModels, currentStatus, lastStatus, ProductProcessingStatusExtensions.NextStatus, (x, y) => x < y);
        }

        /// <summary>
        /// Repeats single-item next steps, taking the furthest result each round. It stops once
        /// every item differs from the candidate and can take it, or once lastStatus is reached.
        /// </summary>
        private static ProductProcessingStatus NextGeneralStatus(
            IReadOnlyCollection<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus currentStatus,
            ProductProcessingStatus lastStatus)
        {
            if (orderItemModels == null) throw new ArgumentNullException(nameof(orderItemModels));

            do
            {
                // ReSharper disable once AccessToModifiedClosure
                currentStatus = orderItemModels.Select(item => NextStatus(new[] {item}, currentStatus, lastStatus)).Max();
                if (currentStatus == lastStatus)
                {
                    break;
                }
            }
            while (GetFilteredOrderItems(orderItemModels, currentStatus, (x, y) => x != y).Count != orderItemModels.Count);

            return currentStatus;
        }

        private static ProductProcessingStatus PreviousStatus(
            IReadOnlyCollection<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus currentStatus,
            ProductProcessingStatus lastStatus)
        {
            if (orderItemModels == null) throw new ArgumentNullException(nameof(orderItemModels));

            return RelativeStatus(orderItemModels, currentStatus, lastStatus, ProductProcessingStatusExtensions.PreviousStatus, (x, y) => x > y);
        }

        /// <summary>
        /// Applies getRelativeStatus at least once, then keeps stepping while no item passes the
        /// filter for the candidate. lastStatus is returned even if no item qualifies for it, which
        /// is why callers compare the result with the bound.
        /// </summary>
        private static ProductProcessingStatus RelativeStatus(
            [CanBeNull] IReadOnlyCollection<IKitchenOrderItemModel> orderItemModels,
            ProductProcessingStatus status,
            ProductProcessingStatus lastStatus,
            [NotNull] Func<ProductProcessingStatus, ProductProcessingStatus> getRelativeStatus,
            [NotNull] Func<ProductProcessingStatus, ProductProcessingStatus, bool> compareStatus)
        {
            if (orderItemModels == null) throw new ArgumentNullException(nameof(orderItemModels));
            if (getRelativeStatus == null) throw new ArgumentNullException(nameof(getRelativeStatus));

            // The items are copied once, so each step of the loop filters the same list.
            var separateOrderItems = orderItemModels.ToList();
            do
            {
                status = getRelativeStatus(status);
            } while (status != lastStatus && GetFilteredOrderItems(separateOrderItems, status, compareStatus).IsEmpty());

            return status;
        }

        private static List<IKitchenOrderItemModel> GetFilteredOrderItems(
            IEnumerable<IKitchenOrderItemModel> separateOrderItems,
            ProductProcessingStatus newStatus,
            Func<ProductProcessingStatus, ProductProcessingStatus, bool> compareStatus)
        {
            return separateOrderItems
                .Where(orderItem => OrderItemFilter(orderItem, newStatus, compareStatus))
                .ToList();
        }

        /// <summary>
        /// An item qualifies when compareStatus holds for its current status against the target and
        /// it is not from an adjacent section. The cooking status derived from the target and its
        /// estimated begin time must also be active in its section's cooking scenario.
        /// </summary>
        private static bool OrderItemFilter(IKitchenOrderItemModel orderItem,
                                            ProductProcessingStatus newStatus,
                                            Func<ProductProcessingStatus, ProductProcessingStatus, bool> compareStatus)
        {
            if (!compareStatus(orderItem.ProcessingStatus, newStatus))
            {
                return false;
            }

            var cookingStatus = newStatus.CalculateCookingStatus(orderItem.EstimatedCookingBeginTime);
            return orderItem.Kitchen.RestaurantSection.CookingScenario.GetStatusSettings(cookingStatus).IsActive &&
                   !orderItem.IsFromAdjacentSection;
        }

        #endregion

        /// <summary>
        /// Asks for and saves a new cooked amount when the target is one of the cooked statuses. It
        /// returns an empty result when there is nothing to do, the user changes nothing, or the
        /// save fails. Otherwise it returns one tuple per returned revision.
        /// </summary>
        private static IReadOnlyCollection<(Guid itemId, decimal amount, int revision, ProductProcessingStatus processingStatus)> ChangeAmountIfRequired([NotNull] IKitchenOrderModel orderModel,
                                                                                              [NotNull] IEnumerable<(IKitchenOrderItemModel item, decimal amount)> separateItems,
                                                                                              ProductProcessingStatus newStatus,
                                                                                              [NotNull] IUser user)
        {
            if (orderModel == null)
            {
                throw new ArgumentNullException(nameof(orderModel));
            }

            if (separateItems == null)
            {
                throw new ArgumentNullException(nameof(separateItems));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var result = Array.Empty<(Guid itemId, decimal amount, int revision, ProductProcessingStatus processingStatus)>();
            if (newStatus.NotIn(Services.Kitchen.ProcessingStatusesForCooked))
                return result;

            // Candidates are product items still below the target whose cooked amount may change
            // and either has not changed yet or was changed while the item was not in a cooked
            // status.
            var kitchenOrderProductItems = separateItems
                .Where(i => i.item.ProcessingStatus < newStatus)
                .Select(i => i.item.KitchenOrderItem)
                .OfType<IKitchenOrderProductItem>()
                .Where(i => i.CanChangeCookedDishAmount &&
                            (!i.CookedDishAmountChanged ||
                             i.ProcessingStatus.NotIn(Services.Kitchen.ProcessingStatusesForCooked)))
                .ToList();

            if (!kitchenOrderProductItems.Any())
                return result;

            // The Select is lazy, so ToArray shows one popup per candidate in turn. Cancelled
            // popups return null, and unchanged values are dropped.
            var itemsIdWithAmount = kitchenOrderProductItems
                .Select(
                    kitchenOrderProductItem => new
                    {
                        kitchenOrderProductItem,
                        newAmount = ViewManager.ShowAmountEditPopup(kitchenOrderProductItem.Dish, kitchenOrderProductItem.Amount, 0.001m, 999.999m, false, null)
                    })
                .Where(a => a.newAmount != null && a.newAmount != a.kitchenOrderProductItem.Amount)
                .Select(a => new KeyValuePair<Guid, decimal>(a.kitchenOrderProductItem.BaseOrderItemId, a.newAmount.Value))
                .ToArray();

            if (!itemsIdWithAmount.Any())
                return result;

            var newRevisions = ViewManager.ExecuteWithProgressBar(
                Services.Kitchen.SetOrderItemsAmount(
                    orderModel.Id,
                    itemsIdWithAmount,
                    user.Id),
                KitchenDisplayLocalResources.ItemStatusUpdatingProgressText);
            if (newRevisions == null)
            {
                MessageBox.ShowError(KitchenDisplayLocalResources.ItemAmountUpdateFailed);
                return result;
            }

            // Fewer revisions than requests means some amounts were not saved. Those dishes are
            // named in one error message, and the revisions that did come back are still returned.
            if (newRevisions.Length < itemsIdWithAmount.Length)
            {
                var itemsWithBadAmountUpdate = kitchenOrderProductItems
                    .Where(kitchenOrderProductItem => newRevisions.All(i => i.ItemId != kitchenOrderProductItem.BaseOrderItemId))
                    .Select(kitchenOrderProductItem => kitchenOrderProductItem.Dish.GetKitchenNameOrDefault())
                    .Join(", ");
                MessageBox.ShowError(
                    string.Format(KitchenDisplayLocalResources.ItemsAmountUpdateFailed, itemsWithBadAmountUpdate));
            }

            return newRevisions.Select(
                itemWithRevision => (
                    itemId: itemWithRevision.ItemId,
                    amount: itemsIdWithAmount.SingleOrDefault(i => i.Key == itemWithRevision.ItemId).Value,
                    revision: itemWithRevision.Revision,
                    processingStatus: itemWithRevision.ProcessingStatus)).ToList();
        }
    }
}
