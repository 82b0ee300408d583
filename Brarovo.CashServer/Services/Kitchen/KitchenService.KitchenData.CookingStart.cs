/*
 * Manages the cooking lifecycle of kitchen orders. Each course starts once its print time plus
 * course delay has passed. Items then get estimated cooking begin times so that a course finishes
 * together. Cooking-completion stickers are printed at most once per item and status, and external
 * kitchen orders can be added or deleted. The internal entry points take the syncObj lock, call
 * private per-order helpers and save only orders that became dirty. The printedStickers
 * dictionary, keyed by (parent base item id, base item id, status), is shared state: this code
 * checks it before printing and trims it when items are deleted.
 */
namespace Brarovo.CashServer.Services.Kitchen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Data;
    using Data.Kitchen;
    using Data.Orders;

    using Extensions;

    using Helpers;

    using IpcServiceFramework.Interfaces;

    using JetBrains.Annotations;

    using log4net;

    using Brarovo.CashServer.Data.Kitchen;
    using Brarovo.CashServer.Services.Core;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using IxteMex.Controllers.Core;
    using Brarovo.CashServer.EntityBuilders.Kitchen;
    using Brarovo.CashServer.Services.Extensions;
    using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
    using CourseDishesCookingMode = Brarovo.CashServer.Services.Data.Kitchen.CourseDishesCookingMode;

    /// <summary>
    /// Сервис кухни.
    /// </summary>
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable, IExternalIpcService, IIpcService, IRemoteKitchenService, IHostedRemoteService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
        {
            private sealed partial class KitchenData
            {
                /// <summary>
                /// Flushes the buffered delayedPrintingItems. It groups them first by order id,
                /// then by cooking status, and prints one cooking-completed cheque per (order,
                /// status) group.
                /// </summary>
                private void PrintDelayedItems()
                {
                    foreach (var deletedItemsByOrder in delayedPrintingItems.GroupBy((i) => i.Order.Id).ToList())
                    {
                        foreach (var deletedItemsByKitchenStatusesGroup in deletedItemsByOrder.GroupBy((i) => i.CookingStatus).ToList())
                        {
                            var itemsForPrint = deletedItemsByKitchenStatusesGroup.ToList();
                            if (itemsForPrint.Any())
                            {
                                // All items in a group share an order id, so the first item's
                                // Order stands for the whole group.
                                Controller.PrintManager.PrintCookingCompletedCheque(itemsForPrint.First().Order, itemsForPrint);
                            }
                        }
                    }

                    // Clear runs only after every group has printed, so if a print call throws,
                    // the buffer stays intact because this line is never reached.
                    delayedPrintingItems.Clear();
                }

                /// <summary>
                /// Печатает информацию о завершении готовки, если требуется.
                /// </summary>
                private void PrintCookingCompleteStickerIfRequired([NotNull] IKitchenOrder kitchenOrder, [NotNull] IKitchenOrderCookingItem orderItem, [CanBeNull] IKitchenOrderModifierItem modifier, KitchenProductCookingStatus oldStatus, KitchenProductCookingStatus newStatus,
                    [CanBeNull] Pair<decimal, decimal>? amountsForSkipAndPrint = null)
                {
                    if (kitchenOrder == null)
                    {
                        throw new ArgumentNullException(nameof(kitchenOrder));
                    }

                    if (orderItem == null)
                    {
                        throw new ArgumentNullException(nameof(orderItem));
                    }

                    // The statuses are compared by their enum order, so a call must describe a
                    // strict forward move; equal statuses throw as well.
                    if (oldStatus >= newStatus)
                    {
                        throw new InvalidOperationException("Old status must be less than new status");
                    }

                    // A modifier that is not separate gets no sticker of its own; only base items
                    // and separate modifiers reach the printing loop.
                    if (modifier != null && !modifier.IsSeparate)
                    {
                        return;
                    }

                    // The sticker identity uses the modifier's base item id when a modifier is
                    // given, otherwise the item's own.
                    var baseOrderItemId = modifier?.BaseOrderItemId ?? orderItem.BaseOrderItemId;

                    var parentInfo = modifier != null
                        ? $", ParentItem={orderItem.GetDishName()} (ParentId={orderItem.Id}, ParentBaseId={orderItem.BaseOrderItemId})"
                        : string.Empty;

                    // A plain item is keyed as (Guid.Empty, itemBaseId, status). A separate
                    // modifier carries its parent's base id, so the same modifier under two
                    // parents gets separate entries.
                    var parentBaseOrderItemId = modifier != null
                        ? orderItem.BaseOrderItemId
                        : Guid.Empty;

                    var itemNameForLog = modifier?.GetDishName()
                        ?? orderItem.GetDishName();

                    // The scenario comes from the modifier's kitchen when a modifier is present,
                    // because a separate modifier may be cooked on a different kitchen than its
                    // parent.
                    var cookingScenario = modifier?.Kitchen.CookingScenario
                        ?? orderItem.Kitchen.CookingScenario;
                    // Every active status the scenario reports between the two statuses is
                    // considered, so a jump over several statuses can print a sticker for each one
                    // that requires it.
                    var statuesToPrint = cookingScenario.GetActiveStatusesBetween(oldStatus, newStatus);

                    // The lock makes the check-then-mark on printedStickers atomic, so two
                    // concurrent transitions of one item cannot both print the same sticker.
                    lock (syncObj)
                    {
                        foreach (var status in statuesToPrint)
                        {
                            if (!cookingScenario.NeedPrintCookingCompleteSticker(status))
                            {
                                continue;
                            }

                            // A key stays in the dictionary until ClearPrintedStickersForItem
                            // removes it, so repeating a transition for the same item and status
                            // prints nothing the second time.
                            if (printedStickers.ContainsKey((parentBaseOrderItemId, baseOrderItemId, status)))
                            {
                                log.DebugFormat(
                                    "Skipping duplicate sticker: Item '{0}' (BaseId={1}), Status={2}, Parent={3}",
                                    itemNameForLog,
                                    baseOrderItemId,
                                    status,
                                    string.IsNullOrEmpty(parentInfo) ? "null" : parentInfo);
                                continue;
                            }

                            // The key is marked before printing. If the print call throws, the
                            // sticker still counts as printed and later transitions will not retry
                            // it.
                            printedStickers[(parentBaseOrderItemId, baseOrderItemId, status)] = true;

                            log.DebugFormat(
                                "Printing sticker: Item '{0}' (BaseId={1}), Status={2}, Parent={3}",
                                itemNameForLog,
                                baseOrderItemId,
                                status,
                                string.IsNullOrEmpty(parentInfo) ? "null" : parentInfo);

                            // The print call gets no status argument, so every qualifying status
                            // in the range triggers the same call with the same arguments.
                            Controller.PrintManager.PrintCookingCompleteStickers(kitchenOrder, orderItem, modifier, amountsForSkipAndPrint);
                        }
                    }
                }

                /// <summary>
                /// Removes the sticker history whose base item id equals itemId, whether recorded
                /// as a plain item or as a separate modifier under any parent. Entries where the
                /// item appears only as the parent are kept. With minStatus, only statuses ordered
                /// at or after it are removed; for example, minStatus Cooked keeps Queued entries.
                /// </summary>
                private void ClearPrintedStickersForItem(Guid itemId, KitchenProductCookingStatus? minStatus = null)
                {
                    // This method must be called from within lock statement
                    var keysToRemove = printedStickers.Keys
                        .Where((k) => k.Item2 == itemId && (!minStatus.HasValue || k.Item3 >= minStatus.Value))
                        .ToArray();

                    // The keys were copied with ToArray first, so removal does not happen while
                    // the dictionary's keys are being enumerated.
                    foreach (var key in keysToRemove)
                    {
                        printedStickers.Remove(key);
                    }
                }

                /// <summary>
                /// Fire auto front event if required.
                /// </summary>
                private void FireAutoFrontEventsIfRequired(
                    [NotNull] IKitchenOrder kitchenOrder,
                    [NotNull] IKitchenOrderItem kitchenOrderItem,
                    ProductProcessingStatus oldStatus,
                    ProductProcessingStatus newStatus,
                    bool fireAutoFrontEvent)
                {
                    // Callers pass false to run a status change without notifying the front.
                    if (!fireAutoFrontEvent)
                    {
                        return;
                    }

                    // Automatic events are attributed to the predefined automatic-operations user
                    // rather than to a real operator.
                    var automaticUser = serverEntitiesManager.Get<IUser>(PredefinedGuids.USER_AUTOMATIC_OPERATIONS.Id);
                    // The display name is derived from the new processing status together with the
                    // item's estimated cooking begin time, then mapped through the item's kitchen
                    // scenario.
                    var newKitchenCookingStatus = kitchenOrderItem.Kitchen.CookingScenario
                        .GetStatusName(newStatus.CalculateCookingStatus(kitchenOrderItem.EstimatedCookingBeginTime));
                    // The direction is decided by comparing the processing statuses; equal
                    // statuses fire no event.
                    if (oldStatus < newStatus)
                    {
                        frontEventsService.FireStatusChangedToNext(kitchenOrder, kitchenOrderItem, newKitchenCookingStatus, automaticUser);
                    }
                    else if (oldStatus > newStatus)
                    {
                        frontEventsService.FireStatusChangedToPrevious(kitchenOrder, kitchenOrderItem, newKitchenCookingStatus, automaticUser);
                    }
                }

                /// <summary>
                /// Soft-deletes every item and child of an external kitchen order. Each item is
                /// stamped with a delete time and a revision bump, its sticker history is cleared,
                /// and the order is saved once.
                /// </summary>
                internal void DeleteKitchenOrderItems(Guid baseOrderId)
                {
                    lock (syncObj)
                    {
                        var order = data.GetKitchenOrderByBaseOrderId(baseOrderId);

                        // Deletion is refused while a local base order exists, so only kitchen
                        // orders with no base order here can be removed this way.
                        if (data.TryGetBaseOrderById(baseOrderId) != null)
                        {
                            throw new InvalidOperationException($"Cannot delete external kitchen order, because base order exists. KitchenOrderId [{order.Id}], BaseOrderId [{order.BaseOrderId}].");
                        }

                        // One timestamp is shared by all items deleted in this call.
                        var now = DateTime.Now;
                        order.Items.WithAllChildren().ForEach(i =>
                        {
                            // Items that are already deleted keep their original DeleteTime and
                            // Revision.
                            if (!i.Deleted)
                            {
                                i.DeleteTime = now;
                                ++i.Revision;

                                // Clear printed stickers for deleted item
                                ClearPrintedStickersForItem(i.BaseOrderItemId);
                            }
                        });

                        // The save is unconditional, unlike the dirty-checked saves in the other
                        // entry points.
                        Save(order);
                        log.DebugFormat("External kitchen order items deleted. KitchenOrderId [{0}], BaseOrderId [{1}].", order.Id, order.BaseOrderId);
                    }
                }

                /// <summary>
                /// Registers an external kitchen order, rejecting a second order for the same base
                /// order id, and immediately runs one start-cooking pass for it.
                /// </summary>
                internal void AddKitchenOrderAndStartCookingIfRequired(KitchenOrderBuilder kitchenOrder)
                {
                    lock (syncObj)
                    {
                        var existingKitchenOrder = data.TryGetKitchenOrderByBaseOrderId(kitchenOrder.BaseOrderId);
                        if (existingKitchenOrder != null)
                        {
                            throw new InvalidOperationException(
                                $"Cannot add external kitchen order, because kitchen order already exists. ExistingKitchenOrderId [{existingKitchenOrder.Id}], KitchenOrderId [{kitchenOrder.Id}], BaseOrderId [{kitchenOrder.BaseOrderId}].");
                        }

                        var now = DateTime.Now;
                        data.Add(kitchenOrder);
                        // No base order is passed here; this same null flows into delayed cooking
                        // and into the included-items lookup inside StartCookingIfRequiredImpl.
                        StartCookingIfRequired(kitchenOrder, null, now);
                        // The KDS change time is stamped after the cooking pass, whatever that
                        // pass changed; the save below still depends on IsDirty.
                        kitchenOrder.LastKdsChangeTime = now;
                        if (kitchenOrder.IsDirty)
                        {
                            Save(kitchenOrder);
                        }

                        log.DebugFormat("External kitchen order added. KitchenOrderId [{0}], BaseOrderId [{1}].", kitchenOrder.Id, kitchenOrder.BaseOrderId);
                    }
                }

                /// <summary>
                /// Запускает приготовление, после того как пройдено время задержки, для всех заказов.
                /// </summary>
                /// <param name="now">Текущее время.</param>
                internal void StartCookingIfRequired(DateTime now)
                {
                    lock (syncObj)
                    {
                        // Orders with no matching base order are skipped by this periodic pass, so
                        // external orders get their start-cooking pass in
                        // AddKitchenOrderAndStartCookingIfRequired.
                        foreach (var order in data.KitchenOrders)
                        {
                            var baseOrder = data.TryGetBaseOrderById(order.BaseOrderId);
                            if (baseOrder == null)
                            {
                                continue;
                            }

                            StartCookingIfRequired(order, baseOrder, now);
                            // Only orders whose state changed during the pass are persisted.
                            if (order.IsDirty)
                            {
                                Save(order);
                            }
                        }
                    }
                }

                /// <summary>
                /// Изменяет статусы блюд на кухне для всех заказов, если требуется.
                /// </summary>
                /// <param name="now">Текущее время.</param>
                /// <param name="fireAutoFrontEvent">Если true — генерировать автоматические события фронта.</param>
                internal void ChangeKitchenProductsStatusIfRequired(DateTime now, bool fireAutoFrontEvent)
                {
                    lock (syncObj)
                    {
                        foreach (var order in data.KitchenOrders)
                        {
                            // As in the start-cooking pass, kitchen orders without a base order
                            // are left out of automatic status changes.
                            var baseOrder = data.TryGetBaseOrderById(order.BaseOrderId);
                            if (baseOrder == null)
                            {
                                continue;
                            }

                            ChangeKitchenProductsStatusIfRequired(order, baseOrder, now, fireAutoFrontEvent);
                            if (order.IsDirty)
                            {
                                // Only orders whose state changed during the pass are persisted.
                                Save(order);
                            }
                        }
                    }
                }

                /// <summary>
                /// Запускает приготовление, если требуется.
                /// </summary>
                private void StartCookingIfRequired([NotNull] KitchenOrderBuilder order, [CanBeNull] IBaseOrderEntity baseOrder, DateTime now)
                {
                    if (order == null)
                    {
                        throw new ArgumentNullException(nameof(order));
                    }

                    // Any exception is logged with the order number, id and base order id, then
                    // rethrown with its stack trace kept. When baseOrder is null, the id falls
                    // back to order.BaseOrderId.
                    try
                    {
                        StartCookingIfRequiredImpl(order, baseOrder, now);
                    }
                    catch
                    {
                        log.ErrorFormat("Unhandled exception on starting cooking for kitchen order №{0} ({1}) created from order {2}",
                            order.Number,
                            order.Id,
                            baseOrder?.Id ?? order.BaseOrderId);
                        throw;
                    }
                }

                private void StartCookingIfRequiredImpl([NotNull] KitchenOrderBuilder order, [CanBeNull] IBaseOrderEntity baseOrder, DateTime now)
                {
                    // Peak time is read once, so every course in this pass uses the same
                    // cooking-time basis.
                    var isTimePeak = cookingTimeService.IsTimePeakNow();
                    var settings = configService.CafeSetup.Instance.RestaurantKitchenSettings;
                    // Deleted items are excluded. The rest are grouped by ServeGroupNumber, and
                    // each group is treated as one course.
                    var courseGrouppedItems = order.Items
                        .Where(orderItem => !orderItem.Deleted)
                        .GroupBy(orderItem => orderItem.ServeGroupNumber)
                        .Select(group => group.ToList());

                    // обрабатываем по отдельности по группам
                    foreach (var itemsInCourse in courseGrouppedItems)
                    {
                        // The first item of the group stands for the whole course: its started
                        // flag, course number and print time are used for all items.
                        var courseCouldBeStarted = itemsInCourse[0].IsCookingStarted;
                        var course = itemsInCourse[0].Course;
                        var printTime = itemsInCourse[0].PrintTime;
                        // items adds the separate children and drives the timing logic, while
                        // itemsInCourse keeps only top-level items for starting and delayed
                        // cooking.
                        var items = itemsInCourse.SelectMany(i => i.WithIncludedSeparateChildren()).ToList();

                        // The first course has no delay. For example, course 2 printed at 12:00
                        // with a 10-minute delay can start at or after 12:10.
                        var courseDelay = course > 1 ? this.GetCourseDelayTime(items.Select(x => x.ToKitchenOrderItem()), course, isTimePeak, settings) : TimeSpan.Zero;

                        // A course not yet started begins once print time plus course delay has
                        // passed. In by-serve-cheque mode no course is started here.
                        if (!courseCouldBeStarted
                            && configService.CourseDishesCookingMode != CourseDishesCookingMode.ByServeCheque
                            && printTime + courseDelay <= now)
                        {
                            // Only the top-level items are marked as started; their separate
                            // children are not touched here.
                            itemsInCourse.ForEach(product => product.SetCookingStarted());
                            courseCouldBeStarted = true;

                            // The join passes only those included cooking items of the base order
                            // whose id matches a builder's BaseOrderItemId; unmatched items are
                            // dropped.
                            delayedData.StartDelayedCooking(
                                baseOrder,
                                (from builder in itemsInCourse
                                 join item in orderService.GetIncludedItems(baseOrder).OfType<ICookingOrderItem>()
                                     on builder.BaseOrderItemId equals item.Id
                                 select item)
                                .ToList());

                            // In finish-after-delay mode every item in the course gets a completion time
                            // from the print time plus the per-course print-to-cooking delay.
                            if (configService.CourseDishesCookingMode == CourseDishesCookingMode.FinishCookingAfterDelay)
                            {
                                // если блюда идут друг за другом, то запланируем время завершения первого из группы
                                itemsInCourse.ForEach(product => product
                                    .SetCookingCompleteTimeByCourse(printTime + settings.GetPrintToCookingDelayFor(course)));
                            }
                        }

                        // A course that is still waiting for its delay gets no estimates and no
                        // auto-start in this pass.
                        if (!courseCouldBeStarted)
                        {
                            continue;
                        }

                        // Если курс ещё не стартовал, то и EstimatedBeginTime можно не смотреть.
                        if (items.All(item => !item.EstimatedCookingBeginTime.HasValue))
                        {
                            // When the guard refuses, the course is left without estimates until a
                            // later pass.
                            if (!CanSetEstimatedCookingBeginTime(itemsInCourse, items, isTimePeak, now))
                            {
                                continue;
                            }

                            // MaxBy yields every item tied for the longest cooking time, and all
                            // of them begin now. For example, with A at 10 min, B at 6 min and C
                            // at 10 min, A and C are scheduled and B stays unset until the branch
                            // below runs on a later pass.
                            items.MaxBy(item => GetCookingTime(item, isTimePeak))
                                .ForEach(item =>
                                {
                                    item.SetEstimatedCookingBeginTime(now, GetCookingTime(item, isTimePeak));
                                    // With the ready-for-cooking step active, the Queued to
                                    // ReadyForCooking transition is printed at once instead of
                                    // waiting for a status change.
                                    if (item.Kitchen.CookingScenario.ReadyForCookingSettings.IsActive)
                                    {
                                        // печатаем стикер и чек сразу, если задействовали READYFORCOOKING_DRAFT
                                        PrintCookingCompleteChequeAndStickerIfRequired(
                                            order.ToKitchenOrder(),
                                            item.ToKitchenOrderItem(),
                                            KitchenProductCookingStatus.Queued,
                                            KitchenProductCookingStatus.ReadyForCooking,
                                            false);
                                    }
                                });
                        }
                        else if (items.Any(item => !item.EstimatedCookingBeginTime.HasValue))
                        {
                            // The reference item is the longest-cooking item that already has an
                            // estimate, taking the first of any ties. The course completion time
                            // is its begin time plus its cooking time.
                            var lastItem = items
                                .Where(item => item.EstimatedCookingBeginTime.HasValue)
                                .MaxBy(item => GetCookingTime(item, isTimePeak))
                                .First();
                            var estimatedCompleteTime = lastItem.EstimatedCookingBeginTime.Value + GetCookingTime(lastItem, isTimePeak);

                            items
                                .Where(item =>
                                    KitchenDelayedCookingItemsSelectorHelper.ShouldSetEstimatedCookingBeginTime(
                                    item.EstimatedCookingBeginTime,
                                    item.ProcessingStatus,
                                    GetCookingTime(item, isTimePeak),
                                    estimatedCompleteTime,
                                    now))
                                .ToList()
                                .ForEach(item =>
                                {
                                    // The begin time is the completion time minus the item's
                                    // cooking time, but never earlier than the current clock. With
                                    // completion at 12:20 and 8 minutes of cooking, the item
                                    // begins at 12:12 if it is now 12:05. At 12:15 it begins
                                    // immediately. The comparison reads DateTime.Now rather than
                                    // the now argument.
                                    item.SetEstimatedCookingBeginTime(
                                        DateTime.Now + GetCookingTime(item, isTimePeak) > estimatedCompleteTime
                                            ? DateTime.Now
                                            : estimatedCompleteTime - GetCookingTime(item, isTimePeak),
                                        GetCookingTime(item, isTimePeak));
                                    // As in the first branch, an active ready-for-cooking step
                                    // prints the Queued to ReadyForCooking transition right after
                                    // the estimate is set.
                                    if (item.Kitchen.CookingScenario.ReadyForCookingSettings.IsActive)
                                    {
                                        // печатаем стикер и чек сразу, если задействовали READYFORCOOKING_DRAFT
                                        PrintCookingCompleteChequeAndStickerIfRequired(
                                            order.ToKitchenOrder(),
                                            item.ToKitchenOrderItem(),
                                            KitchenProductCookingStatus.Queued,
                                            KitchenProductCookingStatus.ReadyForCooking,
                                            false);
                                    }
                                });
                        }

                        // Reached only for started courses, with separate children included in the
                        // items passed on.
                        AutoStartDishesCooking(order, baseOrder, items);
                    }
                }
            }
        }
    }
}
