/*
 * Drives the orders-by-waiter and tables screen as a state machine. The controller subscribes to
 * UI events and forwards each one to the current state object. It picks that state from
 * ModelFactory.AllWaiters.Mode: states write the mode through ChangeState, and the controller
 * follows it in its ModeChanged handler. There are five modes: normal, delete, carry-over (move or
 * merge), print bill and pay on waiter. An action a state does not allow throws
 * InvalidOperationException. Work on an order follows one pattern: fetch the entity by id, take a
 * lock, check the status is open, open a disposable model, and pass the lock token to each change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Exceptions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Telemetry;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Controllers
{
    // Control-класс для вкладки "Столы"
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [SuppressMessage("ReSharper", "PatternAlwaysMatches")]
    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
    [SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
    internal sealed partial class TablesController : Core.Controller
    {
        /// <summary>
        /// Fetched once in the constructor and handed to every state object, so all states work
        /// through the same order-operations instance.
        /// </summary>
        private readonly IOrderOperationsController orderOperations;
        #region Подклассы
        
        /// <summary>
        /// Класс базового состояния TablesController
        /// </summary>
        private abstract class TablesControllerStateBase
        {
            #region Constantes
            
            /// <summary>
            /// Static, so one value is shared by every state object. The normal state sets it to
            /// true for CarryOverOrderOperation and to false for CarryOverOrderClick. The
            /// carry-over state reads it when a move is cancelled, to decide whether to navigate
            /// back. It also reads it to decide whether CAN_ACCESS_OTHERS_TABLES is checked for the
            /// target side only or for both sides.
            /// </summary>
            protected static bool NavigateBackOnCarryOverCancel;

            #endregion Constantes

            #region Fields

            /// <summary>
            /// Set once by the constructor. Subclasses use it for deleting, printing the bill and
            /// the donation, prepay and cafe-session checks.
            /// </summary>
            protected readonly IOrderOperationsController OrderOperations;

            /// <summary>
            /// Resolved on every read through the framework log factory under the TablesController
            /// type, so all states write to one logger.
            /// </summary>
            protected static log4net.ILog Log
            {
                get
                {
                    return Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof(TablesController));
                }
            }

            /// <summary>
            /// Open-orders model. Its SelectedOrderInfo is the selection that states read and
            /// write, and GetOrderDisposable turns an entity into an editable order model.
            /// </summary>
            protected static IAllOrdersModel AllOrders
            {
                get { return ModelFactory.AllOrders; }
            }

            /// <summary>
            /// Waiters model. It holds the selected waiter, the tabs-by-waiter flag and Mode, the
            /// value that decides which state object handles events.
            /// </summary>
            protected static IAllWaitersModel Waiters
            {
                get { return ModelFactory.AllWaiters; }
            }

            #endregion Fields

            #region Constructors

            protected TablesControllerStateBase(IOrderOperationsController orderOperations)
            {
                OrderOperations = orderOperations;
            }

            #endregion Constructors

            #region Private methods

            /// <summary>
            /// Only writes Waiters.Mode. The controller, subscribed to ModeChanged, maps the mode
            /// to a state object in SetState and calls Leave on the old state and Enter on the new
            /// one.
            /// </summary>
            protected static void ChangeState(ManageOrdersMode newState)
            {
                Waiters.Mode = newState;
            }

            #endregion Private methods

            #region Virtual methods

            /// <summary>
            /// Default navigation used by most states. The carry-over state overrides these three
            /// so that its source lock is released before leaving.
            /// </summary>
            public virtual void SwitchToAllTablesClick()
            {
                ViewManager.NavigateToOrdersByAllTables();
            }

            public virtual void SwitchToByWaiterClick()
            {
                ViewManager.NavigateToOrdersByWaiter();
            }

            public virtual void SwitchToTabsByWaiterClick()
            {
                ViewManager.NavigateToTabsByWaiter();
            }

            /// <summary>
            /// Handles three cases. A group of another waiter selects that waiter and then the
            /// group; the group is set after the waiter because SelectedGroup belongs to the newly
            /// selected waiter. Another group of the same waiter only changes the group. Clicking
            /// the already selected group again, outside the tabs-by-waiter view, hands over to the
            /// state's WaiterSwitchToByTablesClick. This method is not virtual, so every state
            /// behaves the same here.
            /// </summary>
            public void WaiterSlotGroupClick(ISlotGroup slotGroup)
            {
                if (Waiters.SelectedWaiter != slotGroup.Waiter)
                {
                    Waiters.SelectedWaiter = slotGroup.Waiter;
                    Waiters.SelectedWaiter.SelectedGroup = slotGroup;
                }
                else
                {
                    if (Waiters.SelectedWaiter.SelectedGroup != slotGroup)
                        Waiters.SelectedWaiter.SelectedGroup = slotGroup;
                    else
                    {
                        // Если выделенной группой была уже и была нажата кнопка отображения заказов по группам, то переключаемся на стандартный режим
                        if (!Waiters.IsTabsByWaiterActive)
                        {
                            WaiterSwitchToByTablesClick(slotGroup.Waiter);
                        }
                    }
                }
            }

            /// <summary>
            /// Hooks that SetState calls around a switch. They are empty here; the carry-over state
            /// overrides them to take and release its lock, and the normal state clears the
            /// selection on Leave.
            /// </summary>
            public virtual void Enter()
            {
            }

            public virtual void Leave()
            {
            }

            /// <summary>
            /// The base version only selects the waiter. The delete, normal, print-bill and
            /// pay-on-waiter states add navigation to the by-waiter view.
            /// </summary>
            public virtual void WaiterClick(IWaiterModel waiter)
            {
                Waiters.SelectedWaiter = waiter;
            }

            /// <summary>
            /// Every state must answer each slot and toolbar action. Actions a state does not
            /// support throw InvalidOperationException in its Forbid region.
            /// </summary>
            public abstract void OrderClick(IWaiterSlot waiterSlot);

            public abstract void SwitchToSectionSchemaClick();

            public abstract void DeleteOrderClick();

            public abstract void CarryOverOrderClick();

            public abstract void CarryOverOrderOperation();

            public abstract void ShowAllWaiterOrdersClick();

            public abstract void WaiterSwitchToByTablesClick(IWaiterModel waiter);

            public abstract void PrintBillClick();

            public abstract void PayOrderOnWaiterClick();

            /// <summary>
            /// Not virtual: from any state it first resets the mode to Normal, so delete, bill or
            /// carry-over mode does not stay active behind the fast-food edit screen.
            /// </summary>
            public void FastChequeClick()
            {
                ChangeState(ManageOrdersMode.Normal);
                ViewManager.NavigateToOrderEditFastFood();
            }

            /// <summary>
            /// Used by the delete, print-bill and pay-on-waiter states to refuse an order whose
            /// products have an open price conflict.
            /// </summary>
            protected static void ShowProductsOpenPriceConflictMessage(IReadOnlyCollection<IProductOrderItem> orderItemsWithOpenPriceConflict)
            {
                // Distinct removes repeated names, so a product that appears several times is
                // listed once in the joined text.
                var itemsConflictMessage = string.Join(", ", orderItemsWithOpenPriceConflict.Select(item => item.GetLocalizedName()).Distinct());
                // The template is chosen by item count, not by distinct names. Two items both
                // named "Tea" give a count of 2, so the plural template is used with the text
                // "Tea".
                var openPriceConflictMessageTemplate = orderItemsWithOpenPriceConflict.Count == 1 ? OrderScreenLocalResources.OrderItemOpenPricePurchaseConflict : OrderScreenLocalResources.OrderItemsOpenPricePurchaseConflict;
                var message = string.Format(openPriceConflictMessageTemplate, itemsConflictMessage);
                MessageBox.ShowOk(message, CommonUILocalResources.Attention);
            }

            #endregion Virtual methods
        }
        
        /// <summary>
        /// Состояние "Перенос заказа"
        /// </summary>
        private sealed class TablesControllerStateCarryOver : TablesControllerStateBase
        {
            #region Fields

            /// <summary>
            /// Lock on the order chosen as the move source. It is held across clicks, from
            /// selection until Leave or DeleteAfterMerge disposes it. Its LockedObjects token
            /// authorises the move or merge.
            /// </summary>
            private ILockHolder selectedOrderLock;

            #endregion Fields

            #region Constructors

            public TablesControllerStateCarryOver(IOrderOperationsController orderOperations)
                : base(orderOperations)
            {
            }

            #endregion Constructors

            #region Overrides
            
            public override void WaiterSwitchToByTablesClick(IWaiterModel waiter)
            {
                Waiters.SelectedWaiter = waiter;
            }
            
            /// <summary>
            /// If an order is already selected when this state is entered, it becomes the move
            /// source. A vanished entity or a failed lock clears the selection, so the next slot
            /// click picks a source instead.
            /// </summary>
            public override void Enter()
            {
                base.Enter();
                var selectedOrder = AllOrders.SelectedOrderInfo;
                if (selectedOrder == null)
                {
                    return;
                }

                var orderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(selectedOrder.Id);
                if (orderEntity == null)
                {
                    AllOrders.SelectedOrderInfo = null;
                    return;
                }

                selectedOrderLock = orderEntity.GetNewLock();
                if (!selectedOrderLock.IsSuccessLock)
                    AllOrders.SelectedOrderInfo = null;
            }

            public override void Leave()
            {
                // Null-conditional because no lock exists when no source was chosen.
                selectedOrderLock?.Dispose();
                base.Leave();
            }

            /// <summary>
            /// Works in two clicks. With nothing selected, the click picks the source. After that,
            /// a click on an empty slot moves the source there, and a click on another order merges
            /// the source into it. Clicking the selected order again does nothing.
            /// </summary>
            public override void OrderClick(IWaiterSlot waiterSlot)
            {
                var currentOrder = AllOrders.SelectedOrderInfo;
                var targetOrderInfo = waiterSlot.Order;

                if (targetOrderInfo == currentOrder)
                    return;

                if (currentOrder == null)
                {
                    // The clicked order becomes the source only if its entity exists, the lock
                    // succeeds and the order is still open. For a closed order the lock is
                    // released at once.
                    var sourceOrderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(targetOrderInfo.Id);
                    if (sourceOrderEntity == null)
                        return;

                    var sourceOrderLock = sourceOrderEntity.GetNewLock();
                    if (!sourceOrderLock.IsSuccessLock)
                        return;

                    if (!sourceOrderEntity.Status.IsOpenStatus())
                    {
                        sourceOrderLock.Dispose();
                        return;
                    }

                    AllOrders.SelectedOrderInfo = targetOrderInfo;

                    // Оставляем для того, чтобы при отмене переноса не разблокировать заказ
                    selectedOrderLock = sourceOrderLock;
                    return;
                }

                // The entity is read again by id because the selection holds only info. If it is
                // missing, the click ends with nothing changed.
                var sourceOrderInfo = Services.FrontEntities.TryGet<IBaseOrderEntity>(currentOrder.Id);
                if (sourceOrderInfo == null)
                    return;

                // Disposable model, so the editable source order is released when the move or
                // merge returns.
                using (var sourceOrder = AllOrders.GetOrderDisposable(sourceOrderInfo))
                {
                    // Пытаемся перенести заказ на свободный слот
                    if (targetOrderInfo == null)
                    {
                        MoveOrderToEmptySlot(sourceOrder, waiterSlot.Waiter, waiterSlot.Position, selectedOrderLock.LockedObjects);
                        return;
                    }

                    // Пытаемся слить заказы - целевой заказ становится единственным открытым
                    var targetOrderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(targetOrderInfo.Id);
                    if (targetOrderEntity == null)
                        return;

                    // The target is locked only for the merge, and the using block releases it
                    // afterwards. The source lock stays in selectedOrderLock.
                    using (var targetOrderLock = targetOrderEntity.GetNewLock())
                    {
                        if (!targetOrderLock.IsSuccessLock)
                            return;

                        if (!targetOrderEntity.Status.IsOpenStatus())
                            return;

                        using (var targetOrder = AllOrders.GetOrderDisposable(targetOrderEntity))
                        {
                            // The two tokens are concatenated so the merge may change objects
                            // covered by either lock.
                            MergeOrders(sourceOrder, targetOrder, selectedOrderLock.LockedObjects.Concat(targetOrderLock.LockedObjects));
                        }
                    }
                }
            }

            /// <summary>
            /// In carry-over mode this button cancels the move. It returns to Normal and navigates
            /// back only when the mode was entered through CarryOverOrderOperation.
            /// </summary>
            public override void CarryOverOrderClick()
            {
                ChangeState(ManageOrdersMode.Normal);

                // Нужно было обеспечить следующий алгоритм. Кассир выбирает заказ для переноса и нажимает кнопку переносить.
                // При отмене этой операции через закадровый экран — нужно оставить его либо в панели выбранных заказов на торговом экране,
                // либо перевести в панель выбранных на экране заказов по столам, родительским для экрана переноса
                if (NavigateBackOnCarryOverCancel)
                {
                    ViewManager.NavigateBackSafe();
                }
            }

            /// <summary>
            /// True when either order has a non-deleted product or compound item whose state is
            /// anything but Added. CanMergeOrders then adds CAN_MERGE_PRINTED.
            /// </summary>
            private static bool IsAnyOfOrdersPrinted(IOrderModel order1, IOrderModel order2 )
            {
                return order1.NotDeletedProducts.Any(i => i.State != OrderProductState.Added) ||
                       order1.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(i => i.State != OrderProductState.Added) ||
                       order2.NotDeletedProducts.Any(i => i.State != OrderProductState.Added) ||
                       order2.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>().Any(i => i.State != OrderProductState.Added);
            }

            /// <summary>
            /// Moves the order to an empty slot. The slot may belong to another waiter
            /// (ChangeWaiter) or be another position of the same waiter (ChangePosition), and the
            /// move may also turn the order into a tab or into a table order. Checks run in this
            /// order: personal session, time-pay products, permissions, cooking places. Any failure
            /// returns and leaves carry-over mode active.
            /// </summary>
            private static void MoveOrderToEmptySlot(IOrderModel order, IWaiterModel targetWaiter, int targetPosition, ILockedObjectsToken token)
            {
                // Throws if the token does not cover the order, before anything is read or
                // changed.
                token.VerifyLock(order);
                var waiterChanging = !targetWaiter.Equals(order.Waiter);
                TablesList targetTables = order.Builder.Tables;
                IRestaurantSection targetSection = order.Builder.RestaurantSection;
                // tabMoving: the tabs-by-waiter view is active and the order has no tab name, so
                // it becomes a tab. tabCreating: the all-tables view with a fast-food order, which
                // may be converted to a table-service order.
                var tabMoving = Waiters.IsTabsByWaiterActive && order.TabName == null;
                var tabCreating = !Waiters.IsTabsByWaiterActive && order.IsFastFoodOrder;

                if (tabMoving)
                {
                    // Tab moves target the default table. The section changes only when that table
                    // differs from the order's current tables; otherwise the section stays the
                    // same and no cooking places are collected.
                    targetTables = new TablesList(Services.Orders.GetDefaultTable());
                    if (!targetTables.Equals(order.Builder.Tables))
                    {
                        targetSection = targetTables.First.GetSection();
                    }
                }

                // Если открыта запись о сеансе данного официанта, то перенос разрешен
                if (waiterChanging && !Services.Users.HasPersonalSession(targetWaiter.User))
                {
                    MessageBox.ShowOk(string.Format(TableViewsLocalResources.CantMoveOrderToWaiterWithClosedPersonalSessionMessageTemplate, targetWaiter.Name), TableViewsLocalResources.CarryOverTableMessageBoxTitle, false);
                    return;
                }

                // Заказ с услугой с повременной оплатой нельзя перенести в таб
                if (tabMoving && order.Products.OfType<IOrderItemTimePayServiceModel>().Any())
                {
                    MessageBox.ShowOk(OrderMoveOperationsLocalResources.MoveOrderWithTimePayProductToTab, TableViewsLocalResources.CarryOverTableMessageBoxTitle, false);
                    return;
                }

                // All changes happen in one batch update under the token. The early returns inside
                // it leave the order unchanged.
                using (order.InBatchUpdate(token))
                {
                    // Permissions are collected first and checked in one dialog. An empty list
                    // skips the dialog.
                    var permissionsToCheck = new List<Permission>();
                    if (waiterChanging)
                        permissionsToCheck.Add(Permission.CAN_CHANGE_ORDER_WAITER);
                    // With the flag set, only the target waiter is checked. Otherwise
                    // CAN_ACCESS_OTHERS_TABLES is needed when the target waiter or the order's
                    // current waiter is not the current user, is not in the current user's team,
                    // and works in a section that does not let waiters open others' orders.
                    if (NavigateBackOnCarryOverCancel)
                    {
                        if (!targetWaiter.IsCurrentUser && !targetSection.WaiterCanOpenOthersOrders
                            && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, targetWaiter.User))
                        {
                            permissionsToCheck.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                        }
                    }
                    else if
                        (
                            (!targetWaiter.IsCurrentUser && !targetSection.WaiterCanOpenOthersOrders
                             && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, targetWaiter.User))
                            ||
                            (!order.Waiter.IsCurrentUser && !order.Builder.RestaurantSection.WaiterCanOpenOthersOrders
                             && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, order.Waiter.User))
                        )
                    {
                        permissionsToCheck.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                    }

                    if (tabMoving || tabCreating)
                    {
                        // A tab conversion needs CAN_MOVE_PRINTED if any non-deleted item,
                        // compounds included, has a state other than Added.
                        if (order.NotDeletedProductsWithCompounds.Any(p => p.GetState() != OrderProductState.Added))
                            permissionsToCheck.Add(Permission.CAN_MOVE_PRINTED);
                    }

                    // A null dialog result means the permissions were not granted, and the move
                    // stops before any change.
                    if (permissionsToCheck.Count > 0 &&
                        MessageBox.ShowCheckPermissions(permissionsToCheck, false) == null)
                        return;

                    // Filled only when the section changes; null lets the items keep their cooking
                    // places. CookingPlaceTypeNotConfiguredException aborts the move with an error
                    // that names the target section.
                    Dictionary<IProduct, (IRestaurantSection productSection, IReadOnlyList<IRestaurantSection> otherSections)> forAllCookingPlaces = null;
                    try
                    {
                        if (!targetSection.Equals(order.Builder.RestaurantSection))
                        {
                            forAllCookingPlaces = Services.Orders.CollectCookingPlaces(order.Builder.Items, targetSection);
                        }
                    }
                    catch (CookingPlaceTypeNotConfiguredException e)
                    {
                        MessageBox.ShowError($"{string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, targetSection.Name)} {e.Message}");
                        return;
                    }

                    // ChangeWaiter also takes the new position. For the same waiter,
                    // ChangePosition runs only when the position actually differs.
                    if (waiterChanging)
                    {
                        order.ChangeWaiter(targetWaiter, targetPosition, token);
                    }
                    else
                    {
                        if (order.PositionInWaiterOrders != targetPosition)
                            order.ChangePosition(targetPosition, token);
                    }

                    if (tabMoving)
                    {
                        order.SetOrderAsTabAndMoveToDefaultTableIfNeed(token, targetTables, forAllCookingPlaces);
                    }
                    else if (tabCreating)
                    {
                        // Conversion happens only for tabCreating. The order is saved only when
                        // the conversion reports a change.
                        if (Services.Orders.ConvertToTableServiceOrderIfNeed(order.Builder))
                        {
                            order.Save(token);//нужно сохранить заказ, так как ушел контекст и все изменения потерялись.
                        }
                    }
                }
                // Reached only after a completed move. The earlier returns keep carry-over mode so
                // the cashier can choose another slot.
                ChangeState(ManageOrdersMode.Normal);
            }
            
            /// <summary>
            /// Merges sourceOrder into targetOrder. The target stays open and the emptied source is
            /// deleted. Steps, in order: the reserve check (which may swap roles), merge rules and
            /// permissions, ActionOnBeforeDelete on the source, cooking places, banquet and
            /// discount confirmations, stopping time-pay, MergeWith, events, the move cheque, and
            /// deletion.
            /// </summary>
            private void MergeOrders(IOrderModel sourceOrder, IOrderModel targetOrder, ILockedObjectsToken token)
            {
                // False either when the merge is refused or when this method already ran the merge
                // with the orders swapped. In both cases this call must stop.
                if (!CheckReserveOrdersBeforeMerge(sourceOrder, targetOrder, token))
                {
                    return;
                }
                if (!CanMergeOrders(sourceOrder, targetOrder))
                {
                    return;
                }

                var currentUser = CurrentUser;
                try
                {
                    // ActionOnBeforeDelete runs on the source behind a progress bar. A
                    // DeleteOperationException shows its message and stops before MergeWith.
                    ViewManager.ExecuteWithProgressBar(changeMessage =>
                    {
                        Services.Orders.ActionOnBeforeDelete(sourceOrder.Builder, currentUser, changeMessage);
                    }, TableViewsLocalResources.ConfirmMergeOrderTitle);
                }
                catch (DeleteOperationException e)
                {
                    ViewManager.MessageBox.ShowError(e.Message);
                    return;
                }

                Dictionary<IProduct, (IRestaurantSection productSection, IReadOnlyList<IRestaurantSection> otherSections)> forAllCookingPlaces = null;

                try
                {
                    // Cooking places are collected only when the two orders belong to different
                    // restaurant sections. A configuration error aborts with the target section's
                    // name.
                    if (!sourceOrder.Section.RestaurantSection.Equals(targetOrder.Section.RestaurantSection))
                    {
                        forAllCookingPlaces = Services.Orders.CollectCookingPlaces(sourceOrder.Builder.Items, targetOrder.Section.RestaurantSection);
                    }
                }
                catch (CookingPlaceTypeNotConfiguredException e)
                {
                    MessageBox.ShowError($"{string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, targetOrder.Section.RestaurantSection.Name)} {e.Message}");
                    return;
                }
                
                // The second if is nested in the first, so the body runs only when the orders are
                // not both banquets and the cashier accepted the discount warning.
                // ChangeState(Normal) below still runs when either check declines, ending
                // carry-over mode. The returns inside the body skip it.
                if (CheckDoubleBanquet(sourceOrder, targetOrder))
                if (ConfirmDiscountIncreaseResetIfNecessary(sourceOrder, targetOrder))
                {
                    // Time-pay products are stopped only when the orders are on different sets of
                    // tables. A refusal ends the merge before MergeWith.
                    if (!targetOrder.Tables.SetEqual(sourceOrder.Tables))
                    {
                        if (!Controllers.GetOrderOperations().StopTimePayProductIfNeed( 
                            sourceOrder, TableViewsLocalResources.CarryOverTableMessageBoxTitle, token))
                            return;
                    }

                    // Event entries are read from the source before MergeWith and then passed to
                    // the dish-moved events fired after it.
                    var entryInfos = sourceOrder.NotDeletedProductsWithCompounds
                        .SelectMany(p => p.BaseOrderItem.GetLinearEventEntries(sourceOrder.OrderPrices))
                        .ToList();

                    // Holds the ids of the target's automatic discounts before the merge. They are
                    // compared as a set with the ids afterwards, and any difference shows a
                    // warning.
                    var sourceOrderAutomaticDiscounts = targetOrder.Discounts
                        .Where(d => d.Discount.Source == DiscountSource.Auto)
                        .Select(d => d.Discount.Type.Id)
                        .ToList();

                    try
                    {
                        // OrderMarkLimitReachedException shows an error whose format receives the
                        // literal 128. It stops before events, the cheque and deletion.
                        targetOrder.MergeWith(sourceOrder, token, forAllCookingPlaces);
                    }
                    catch (OrderMarkLimitReachedException)
                    {
                        MessageBox.ShowError($"{string.Format(CommodityMarkLocalResources.OrdersMergeProhibitetMaximumNumberOfMarksHasBeenReached, 128)}");
                        return;
                    }

                    var automaticDiscountsChanged = !sourceOrderAutomaticDiscounts.SetEqual(
                        targetOrder.Discounts
                            .Where(d => d.Discount.Source == DiscountSource.Auto)
                            .Select(d => d.Discount.Type.Id)
                            .ToList());

                    if (automaticDiscountsChanged)
                    {
                        MessageBox.ShowOk(TableViewsLocalResources.AutomaticDiscountAndMarkupAdditionWarning,
                            TableViewsLocalResources.CarryOverTableMessageBoxTitle);
                    }

                    // The moved-to-new-waiter event fires only when the waiters differ. The
                    // moved-between-orders event fires on every completed merge.
                    if (!targetOrder.Waiter.Equals(sourceOrder.Waiter))
                    {
                        Services.FrontEvents.FireDishMovedToNewWaiter(sourceOrder.Builder, targetOrder.Waiter.User, entryInfos);
                    }
                    Services.FrontEvents.FireDishMovedBetweenOrders(sourceOrder.Builder, targetOrder.Builder, entryInfos);
                    
                    Services.Orders.PrintOrderMoveCheque(sourceOrder.Builder, targetOrder.Builder);
                    
                    // The source is deleted last, after events and the move cheque, while its lock
                    // is still held.
                    DeleteAfterMerge(sourceOrder, token);
                }

                ChangeState(ManageOrdersMode.Normal);
            }

            /// <summary>
            /// Deletes the source after a merge. Preconditions: the lock covers it, it has no
            /// products or compounds, it has no reserve, and it has a real waiter. Each violation
            /// throws instead of showing a message.
            /// </summary>
            private void DeleteAfterMerge(IOrderModel order, ILockedObjectsToken token)
            {
                if (order == null)
                    throw new ArgumentNullException(nameof(order));

                token.VerifyLock(order);

                if (order.ProductsWithCompounds.Count > 0)
                    throw new ArgumentException("order is not empty");

                if (order.ReserveId != Guid.Empty)
                    throw new ArgumentException("order has reserve");

                if (order.Waiter == ModelFactory.NullWaiter)
                    throw new ArgumentException("order with null waiter");

                //Здесь не обязательно проводить проверку возможности удалить заказ в параллельной ветке, так как заказ и так уже пустой
                var currentUser = CurrentUser;
                // The subject relays DeleteOrder progress messages to the progress bar and is
                // disposed with the using block.
                using (var messages = new Subject<string>())
                {
                    var success = ViewManager.ExecuteWithProgressBar(
                        () => Services.Orders.DeleteOrder(order.Builder, null, token, currentUser, ViewManager.PermissionChecker, ViewManager.BackgroundRunner, messages.OnNext, ViewManager.CallerDeterminator, false), TableViewsLocalResources.ConfirmMergeOrderTitle, messages);

                    // The source lock is released right after the delete attempt, before the
                    // result is checked, so it is freed on failure too.
                    selectedOrderLock.Dispose();

                    // Заказ при переносе пуст, значит не удачей считается только взрыв исключения
                    if (!success)
                    {
                        // Failure raises BrarovoException. On success the order leaves the
                        // open-orders list, the orders are refreshed and the model is disposed.
                        throw new BrarovoException("Cannot delete order");
                    }
                }

                AllOrders.RemoveOpenedOrder(order.Id);
                ModelFactory.UpdateOrders();

                order.Dispose();
            }

            /// <summary>
            /// Refuses only when both orders carry a reserve id. One banquet order plus an ordinary
            /// order passes.
            /// </summary>
            private static bool CheckDoubleBanquet(IOrderModel firstOrder, IOrderModel secondOrder)
            {
                if (firstOrder.ReserveId != Guid.Empty && secondOrder.ReserveId != Guid.Empty)
                {
                    MessageBox.ShowOk(TableViewsLocalResources.BothOrdersAreBanquetsError, CommonUILocalResources.Attention);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Returns true without a dialog when neither order has discount items; otherwise it
            /// returns the OK/Cancel answer. Only the second has discounts: lost-info text with its
            /// first table. Only the first: the same text with the first order's table. Both, on
            /// equal table sets: the same-table text. Both, on different tables, such as 3 and 5:
            /// the two-order text with 3 and 5.
            /// </summary>
            private static bool ConfirmDiscountIncreaseResetIfNecessary(IOrderModel firstOrder, IOrderModel secondOrder)
            {
                var firstOrderHasDiscount = firstOrder.DiscountItems.Count > 0;
                var secondOrderHasDiscount = secondOrder.DiscountItems.Count > 0;
                if (!firstOrderHasDiscount && !secondOrderHasDiscount)
                {
                    return true;
                }

                string message;
                if (!firstOrderHasDiscount)
                {
                    message = string.Format(TableViewsLocalResources.DiscountAndMarkupInfoLostWarning,
                        secondOrder.FirstTable.Number);
                }
                else if (!secondOrderHasDiscount)
                {
                    message = string.Format(TableViewsLocalResources.DiscountAndMarkupInfoLostWarning,
                        firstOrder.FirstTable.Number);
                }
                else if (firstOrder.Tables.SetEqual(secondOrder.Tables))
                {
                    message = string.Format(TableViewsLocalResources.BothOrdersOnSameTableDiscountAndMarkupInfoLostWarning,
                        firstOrder.FirstTable.Number);
                }
                else
                {
                    message = string.Format(TableViewsLocalResources.BothOrdersDiscountAndMarkupInfoLostWarning,
                        firstOrder.FirstTable.Number, secondOrder.FirstTable.Number);
                }

                return MessageBox.ShowOkCancel(message, TableViewsLocalResources.CarryOverTableMessageBoxTitle);
            }

            /// <summary>
            /// Returns true when the source is not a reserve order. Two reserve orders are refused.
            /// When only the source is a reserve, confirming runs MergeOrders with the roles
            /// swapped, so the reserve order becomes the target, stays open and absorbs the other.
            /// The method then returns false so the original call stops. Cancel also returns false.
            /// </summary>
            private bool CheckReserveOrdersBeforeMerge(IOrderModel sourceOrder, IOrderModel targetOrder,
                ILockedObjectsToken token)
            {
                if (!sourceOrder.IsReserveOrder)
                    return true;
                if (targetOrder.IsReserveOrder)
                {
                    MessageBox.ShowOk(TableViewsLocalResources.UnableToMergeReserveOrders,
                        TableViewsLocalResources.CarryOverTableMessageBoxTitle);
                    return false;
                }

                if (MessageBox.ShowOkCancel(
                    string.Format(TableViewsLocalResources.ChangeReserveOrderToMergeFormat,
                        sourceOrder.FirstTable.Number, targetOrder.FirstTable.Number),
                    TableViewsLocalResources.CarryOverTableMessageBoxTitle))
                    MergeOrders(targetOrder, sourceOrder, token);

                return false;
            }

            /// <summary>
            /// Checks the merge rules in order and shows a message for the first one broken. Then
            /// it collects permissions and checks them in one dialog.
            /// </summary>
            private bool CanMergeOrders(IOrderModel sourceOrder, IOrderModel targetOrder)
            {
                // Orders with OrderSplit set in BraratroCard51Info, on either side, cannot be
                // merged.
                if (sourceOrder.Builder.BraratroCard51Info.OrderSplit || targetOrder.Builder.BraratroCard51Info.OrderSplit)
                {
                    MessageBox.ShowError(TableViewsLocalResources.UnableToMergeOrderWithSplitCombo);
                    return false;
                }
                // A fast-food target cannot take time-pay products; this is the same rule
                // MoveOrderToEmptySlot applies to tabs.
                if (targetOrder.IsFastFoodOrder && sourceOrder.Products.OfType<IOrderItemTimePayServiceModel>().Any())
                {
                    MessageBox.ShowOk(OrderMoveOperationsLocalResources.MoveOrderWithTimePayProductToTab, TableViewsLocalResources.CarryOverTableMessageBoxTitle);
                    return false;
                }
                // Only one of the orders may have a started time-pay service.
                if (sourceOrder.StartedTimePayService != null && targetOrder.StartedTimePayService != null)
                {
                    MessageBox.ShowError(TableViewsLocalResources.UnableToMergeOrdersWithStartedTimePayServices);
                    return false;
                }
                if (sourceOrder.IsBill || targetOrder.IsBill)
                {
                    MessageBox.ShowError(string.Format(TableViewsLocalResources.CantMergeOrdersInBillStateWarningPattern,
                        sourceOrder.FirstTable.Number, targetOrder.FirstTable.Number));
                    return false;
                }
                if (sourceOrder.Builder.IsFiscalizedBeforePayment() || targetOrder.Builder.IsFiscalizedBeforePayment())
                {
                    MessageBox.ShowError(string.Format(TableViewsLocalResources.CantMergeFiscalizedBeforePaymentOrdersWarningPattern,
                        sourceOrder.FirstTable.Number, targetOrder.FirstTable.Number));
                    return false;
                }
                // These helpers receive the message and title texts, and a true result stops the
                // merge. Only the source is checked for donation and prepay.
                if (OrderOperations.IsOrderDonated(sourceOrder.Builder, 
                    TableViewsLocalResources.UnableToMergeOrderWithDonation,
                    TableViewsLocalResources.ConfirmMergeOrderTitle))
                {
                    return false;
                }
                if (OrderOperations.IsOrderPrepaid(sourceOrder.Builder,
                    TableViewsLocalResources.UnableToMergeOrderWithPrepay,
                    TableViewsLocalResources.ConfirmMergeOrderTitle))
                {
                    return false;
                }
                // A source that was prepaid requires an open cafe session. The helper may navigate
                // to the session-opening wizard.
                if (sourceOrder.Builder.WasPrepaid && !OrderOperations.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot())
                {
                    return false;
                }
                // The target decides whether the combined guest count fits. The message receives
                // the literal 50, both counts and their sum, for example 30 + 25 = 55.
                if (!targetOrder.CheckSummaryGuestsCountAfterMergeWith(sourceOrder))
                {
                    var message = string.Format(
                        TableViewsLocalResources.CannotMergeOrdersMaxGuestCountExceedFormat,
                        50,
                        targetOrder.Guests.Count,
                        sourceOrder.Guests.Count,
                        targetOrder.Guests.Count + sourceOrder.Guests.Count
                        );
                    MessageBox.ShowOk(message, CommonUILocalResources.Attention);
                    return false;
                }
                //проверяем привязку карты, и при необходимости делаем привязку.
                if (ModelFactory.GroupSettings.EntryCardEnabled && targetOrder.Builder.IsTableServiceOrder())
                {
                    //Карта не привязана и у заказа и у того с которым происходит слияние,
                    //если кассир не может редактировать заказ без карты, то он не сможет объединить заказы
                    if (targetOrder.EntryCardBinded == false && MessageBox.ShowCheckPermission(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD,
                         false, false) == null)
                    {
                        return false;
                    }
                    //привязываем карту, если это необходимо.
                    //карта на заказе, в который сливаем, уже привязана
                    if (targetOrder.EntryCardBinded)
                    {
                        // With a card already bound to the target, the card must be entered again.
                        // In Rms or BraratroCard5 mode the popup is filled with the card number of
                        // the target's first customer; a missing customer or a cancelled popup
                        // blocks the merge. Other modes use the generic popup with the bound card
                        // track.
                        if (ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.Rms, EntryCardMode.BraratroCard5))
                        {
                            var customer = Services.CommonEntities.TryGet<ICustomerEntity>(targetOrder.Builder.CustomerIds.First());
                            if (customer == null || ViewManager.ShowBraratroCard5ClientCardInputPopup(customer.CardNumber) == null)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            //редактирование карты, пользователь принудительно ставит карту
                            if (ViewManager.ShowClientCardInputPopup(targetOrder.ClientCardBinding.CardTrack) == null)
                            {
                                return false;
                            }
                        }
                    }
                    /*
                     * Если карта не привязана на заказе, в который сливают, но привязана на том, который сливают,
                     * то тут ничего делать не надо. Т. к. карта будет переноситься из того, который сливаем, в тот,
                     * который остается.
                     */
                }

                // Same waiter and access rules as MoveOrderToEmptySlot, but each side uses its own
                // order's section. CAN_MERGE_PRINTED and CAN_CANCEL_BILL are added when they
                // apply.
                var permissionsToCheck = new List<Permission>();
                if (!targetOrder.Waiter.Equals(sourceOrder.Waiter))
                {
                    permissionsToCheck.Add(Permission.CAN_CHANGE_ORDER_WAITER);
                }

                if (NavigateBackOnCarryOverCancel)
                {
                    if (!targetOrder.Waiter.IsCurrentUser && !targetOrder.Section.RestaurantSection.WaiterCanOpenOthersOrders && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, targetOrder.Waiter.User))
                    {
                        permissionsToCheck.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                    }
                }
                else if (!targetOrder.Waiter.IsCurrentUser && !targetOrder.Section.RestaurantSection.WaiterCanOpenOthersOrders && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, targetOrder.Waiter.User)
                         || !sourceOrder.Waiter.IsCurrentUser && !sourceOrder.Section.RestaurantSection.WaiterCanOpenOthersOrders && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, sourceOrder.Waiter.User))
                {
                    permissionsToCheck.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                }

                if (IsAnyOfOrdersPrinted(sourceOrder, targetOrder))
                {
                    permissionsToCheck.Add(Permission.CAN_MERGE_PRINTED);
                }

                if (sourceOrder.Builder.BillCancelledWithoutConfirmation || targetOrder.Builder.BillCancelledWithoutConfirmation)
                {
                    permissionsToCheck.Add(Permission.CAN_CANCEL_BILL);
                }

                // True without a dialog when no permission is needed; otherwise the dialog result
                // must be non-null.
                return permissionsToCheck.IsEmpty() ||
                       MessageBox.ShowCheckPermissions(permissionsToCheck, false) != null;
            }

            #region Forbid

            /// <summary>
            /// The section schema cannot be opened while a move is in progress.
            /// </summary>
            public override void SwitchToSectionSchemaClick()
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Leave is called directly so the source lock is released before navigating to another
            /// view.
            /// </summary>
            public override void SwitchToAllTablesClick()
            {
                Leave();
                base.SwitchToAllTablesClick();
            }

            public override void SwitchToByWaiterClick()
            {
                Leave();
                base.SwitchToByWaiterClick();
            }

            public override void SwitchToTabsByWaiterClick()
            {
                Leave();
                base.SwitchToTabsByWaiterClick();
            }

            /// <summary>
            /// Delete, reselection for carry-over, all-orders, bill and pay actions are rejected
            /// while a move is in progress.
            /// </summary>
            public override void DeleteOrderClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderOperation()
            {
                throw new InvalidOperationException();
            }

            public override void ShowAllWaiterOrdersClick()
            {
                throw new InvalidOperationException();
            }

            public override void PrintBillClick()
            {
                throw new InvalidOperationException();
            }

            public override void PayOrderOnWaiterClick()
            {
                throw new InvalidOperationException();
            }

            #endregion Forbid

            #endregion Overrides
        }
        
        /// <summary>
        /// Состояние "Удаление заказа"
        /// </summary>
        private sealed class TablesControllerStateDelete : TablesControllerStateBase
        {
            #region Constructors

            public TablesControllerStateDelete(IOrderOperationsController orderOperations) : base(orderOperations)
            {
            }

            #endregion Constructors

            #region Private methods

            /// <summary>
            /// Products with an open price conflict show a message, clear the selection and keep
            /// Delete mode. Otherwise the order is selected and deleted. A failed deletion clears
            /// the selection and keeps Delete mode for another try; success returns to Normal.
            /// </summary>
            private void OrderClick(IOpenedOrderInfoModel orderInfo)
            {
                // The null-conditional yields null for an empty slot, so the conflict branch is
                // skipped.
                var productsWithOpenPriceConflict = orderInfo?.BaseOrder.GetProductsWithOpenPriceConflict();

                if (productsWithOpenPriceConflict != null &&
                    productsWithOpenPriceConflict.Count > 0)
                {
                    ShowProductsOpenPriceConflictMessage(productsWithOpenPriceConflict);
                    AllOrders.SelectedOrderInfo = null;
                    return;
                }

                AllOrders.SelectedOrderInfo = orderInfo;
                if (!OrderOperations.DeleteOrder(orderInfo))
                {
                    AllOrders.SelectedOrderInfo = null;
                    return;
                }
                ChangeState(ManageOrdersMode.Normal);
                AllOrders.SelectedOrderInfo = null;
            }

            #endregion Private methods

            #region Overrides

            public override void OrderClick(IWaiterSlot waiterSlot)
            {
                OrderClick(waiterSlot.Order);
            }

            /// <summary>
            /// Selecting a waiter keeps Delete mode and opens the by-waiter view, where the next
            /// order click deletes.
            /// </summary>
            public override void WaiterClick(IWaiterModel waiter)
            {
                base.WaiterClick(waiter);
                ViewManager.NavigateToOrdersByWaiter();
            }

            /// <summary>
            /// The first click on another waiter selects that waiter. A second click on the already
            /// selected waiter opens the all-tables view.
            /// </summary>
            public override void WaiterSwitchToByTablesClick(IWaiterModel waiter)
            {
                if (Waiters.SelectedWaiter != waiter)
                {
                    Waiters.SelectedWaiter = waiter;
                }
                else
                {
                    ViewManager.NavigateToOrdersByAllTables();
                }
            }

            /// <summary>
            /// Pressing Delete again while in Delete mode switches back to Normal.
            /// </summary>
            public override void DeleteOrderClick()
            {
                ChangeState(ManageOrdersMode.Normal);
            }

            #region Forbid

            /// <summary>
            /// Only DeleteOrderClick and the navigation handlers are allowed in this state.
            /// </summary>
            public override void SwitchToSectionSchemaClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderOperation()
            {
                throw new InvalidOperationException();
            }

            public override void ShowAllWaiterOrdersClick()
            {
                throw new InvalidOperationException();
            }


            public override void PrintBillClick()
            {
                throw new InvalidOperationException();
            }

            public override void PayOrderOnWaiterClick()
            {
                throw new InvalidOperationException();
            }

            #endregion Forbid

            #endregion Overrides
        }

        /// <summary>
        /// Состояние "Обычные операции с заказами"
        /// </summary>
        private sealed class TablesControllerStateNormal : TablesControllerStateBase
        {
            #region Constructors

            public TablesControllerStateNormal(IOrderOperationsController orderOperations)
                : base(orderOperations)
            {
            }

            #endregion Constructors

            #region Overrides
            
            /// <summary>
            /// Normal is the only state that opens the restaurant section schema.
            /// </summary>
            public override void SwitchToSectionSchemaClick()
            {
                ViewManager.NavigateToRestaurantSectionSchema();
            }

            public override void WaiterClick(IWaiterModel waiter)
            {
                base.WaiterClick(waiter);
                ViewManager.NavigateToOrdersByWaiter();
            }

            public override void WaiterSwitchToByTablesClick(IWaiterModel waiter)
            {
                if (Waiters.SelectedWaiter != waiter)
                {
                    Waiters.SelectedWaiter = waiter;
                }
                else
                {
                    ViewManager.NavigateToOrdersByAllTables();
                }
            }

            /// <summary>
            /// These three handlers only switch the mode. The next slot click is then handled by
            /// the print-bill, pay-on-waiter or delete state.
            /// </summary>
            public override void PrintBillClick()
            {
                ChangeState(ManageOrdersMode.PrintBill);
            }

            public override void PayOrderOnWaiterClick()
            {
                ChangeState(ManageOrdersMode.PayOrderOnWaiter);
            }

            public override void DeleteOrderClick()
            {
                ChangeState(ManageOrdersMode.Delete);
            }

            /// <summary>
            /// An empty slot creates an order for that waiter and position; an occupied slot opens
            /// the order.
            /// </summary>
            public override void OrderClick(IWaiterSlot waiterSlot)
            {
                if (waiterSlot == null)
                {
                    return;
                }
                var order = waiterSlot.Order;
                var waiter = waiterSlot.Waiter;
                var position = waiterSlot.Position;

                if (order == null) //Пытаемся создать заказ для слота
                {
                    // A waiter without an open personal session cannot get a new order.
                    if (!waiter.IsSessionOpen)
                    {
                        MessageBox.ShowError(string.Format(TableViewsLocalResources.CantCreateOrderForWaiterWithClosedPersonalSessionMessageTemplate, waiter.Name));
                        return;
                    }

                    // In the tabs view a fast-food order is added at the slot. Otherwise the table
                    // popup starts with no tables preselected, and a null result cancels creation.
                    if (Waiters.IsTabsByWaiterActive)
                    {
                        OrderOperations.AddFastFoodOrderAndNavigate(true, waiter, position);
                    }
                    else
                    {
                        //Показываем окошко выбора стола. После чего пытаемся создать.
                        TableModelsList tables = ViewManager.ShowTableSelectionPopup(Enumerable.Empty<ITableModel>());
                        if (tables != null)
                        {
                            OrderOperations.TryAddOrderAndCheckReserve(tables, waiter, position);
                        }
                    }
                }
                else //Иначе открываем заказ
                {
                    // The order is opened as a one-element list with the empty lock token, and its
                    // tables are wrapped in a new TableModelsList.
                    OrderOperations.OpenOrder(order.AsSequence().ToList(), LockedObjectsTokenExtensions.Empty, new TableModelsList(order.Tables));
                }
            }

            /// <summary>
            /// Entered from this screen: cancelling later stays on the screen, and both waiters are
            /// checked for access to others' tables.
            /// </summary>
            public override void CarryOverOrderClick()
            {
                // Переход в состояние "Перенос заказа"
                ChangeState(ManageOrdersMode.CarryOver);

                NavigateBackOnCarryOverCancel = false;
            }

            /// <summary>
            /// Entered as an operation from another screen: cancelling navigates back, and only the
            /// target side is checked for access to others' tables.
            /// </summary>
            public override void CarryOverOrderOperation()
            {
                // Переход в состояние "Перенос заказа"
                ChangeState(ManageOrdersMode.CarryOver);

                NavigateBackOnCarryOverCancel = true;
            }

            public override void ShowAllWaiterOrdersClick()
            {
                ViewManager.ShowAllWaiterOrdersPopup(Waiters.SelectedWaiter);
            }

            /// <summary>
            /// Clears the selection so that the next mode does not act on an order chosen in
            /// Normal.
            /// </summary>
            public override void Leave()
            {
                base.Leave();
                AllOrders.SelectedOrderInfo = null;
            }

            #endregion Overrides
        }
        
        /// <summary>
        /// Состояние "Оплата в долг"
        /// </summary>
        private sealed class TablesControllerStatePayOrderOnWaiter : TablesControllerStateBase
        {
            #region Constructors

            public TablesControllerStatePayOrderOnWaiter(IOrderOperationsController orderOperations) : base(orderOperations)
            {
            }

            #endregion Constructors

            #region Private methods

            /// <summary>
            /// Pays an order into the waiter's debt remotely. The steps are: an optional split, a
            /// fresh read of the entity, the lock and open check, combo collection, stopping
            /// time-pay, prices and discounts, a check of cancelled bills, the balance calculation,
            /// the amount prompt and the order-type fill. The remote payment runs after the lock is
            /// released, and the change is shown at the end.
            /// </summary>
            private static void CheckAndPay(IBaseOrderEntity order)
            {
                var user = CurrentUser;
                // True only when the fiscal group override is by cooking place type and the
                // cashier is asked about multi-register payment. It is passed to
                // PayOrderAndPayOutOnUser.
                var defaultCashRegisterIfAmbiguity = Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE && Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;

                // A false result means the split ran, was cancelled or failed, so no payment
                // follows.
                if (!CheckAndSplit(order, user.Id))
                {
                    // Случай, когда выбрано автоматическое наличие кассы, т.е. когда смешанный заказ будет пробит на 2 чека
                    return;
                }

                // после сплита заказ и блокировка ушли, их нужно перезапросить
                // можно делать без повторной блокировки, т.к. для оплаты в долг не используется факт блокировки
                order = Services.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
                if (order == null)
                    return;

                // Declared outside the lock block because they are assigned inside it and used
                // after it, when the payment result is shown.
                decimal resultSum;
                decimal prioritaryPaid;
                decimal balanceSum;
                IPaymentType paymentType;
                decimal paySum;

                using (var sourceOrderLock = order.GetNewLock())
                {
                    if (!sourceOrderLock.IsSuccessLock)
                        return;

                    if (!order.Status.IsOpenStatus())
                        return;

                    using (var orderModel = AllOrders.GetOrderDisposable(order))
                    {
                        // Объединяем комбо
                        Controllers.GetOrderOperations().AutoCollectCombos(orderModel, sourceOrderLock.LockedObjects);

                        // Останавливаем оплату по времени 
                        if (!Controllers.GetOrderOperations().StopTimePayProductIfNeed(orderModel, OrderScreenLocalResources.StopTimePayProductForPaymentTitle, sourceOrderLock.LockedObjects))
                            return;

                        // Price list, discounts and taxes are computed, or fixed values read, once
                        // and reused for the entry check and the result sum.
                        var pricelist = Services.PriceList.CalculateOrGetFixedPriceInfos(orderModel.Builder);
                        var applied = Services.Discounts.ApplyOrGetFixedDiscounts(orderModel.Builder, pricelist)
                            .ToList();
                        var taxInfo = Services.PriceList.CalculateOrGetFixedTaxInfos(orderModel.Builder, pricelist, applied);

                        if (orderModel.Builder.BillCancelledWithoutConfirmation)
                        {
                            // Если есть обработанные операции с включенными пробитыми ранее скидками и накрученными наценками,
                            // то будет расчет суммы операций без них, если она не совпадает с суммой текущей операции (т.е. в ней есть пробитые чеком скидки или наценки) - предупреждение.
                            // В случае, когда операций несколько и только одна из них имеет скидки/наценки, которые не закрывают скидки/наценки других (т.е. пробитие чеков делается не полностью),
                            // то, отказ и закрытие чека будет делаться для всех операций.
                            foreach (var entryInfo in Services.Orders.GetIncludedEntries(orderModel.Builder).Where(e => e.BillCancelledWithoutConfirmation())
                            )
                            {
                                // Each entry marked as a bill cancelled without confirmation is
                                // checked. If its confirmed sum differs from the sum computed
                                // without round discounts, CAN_CANCEL_BILL is asked. If granted,
                                // the loop stops and the remaining entries are not checked; if
                                // refused, the payment is aborted.
                                var operationResultSumExceptRoundDiscounts = Services.Orders
                                    .GetOrderEntryResultSum(entryInfo, orderModel.Builder, pricelist,
                                        applied.Where(d => !d.IsRoundDiscount()).ToList(), taxInfo);

                                if (entryInfo.ConfirmedResultSum != operationResultSumExceptRoundDiscounts)
                                {
                                    if (MessageBox.ShowCheckPermission(Permission.CAN_CANCEL_BILL) != null)
                                    {
                                        break;
                                    }
                                    return;
                                }
                            }
                        }
                        // Проверяем сумму заказа
                        resultSum = Services.Orders.GetResultSum(orderModel.Builder, pricelist, applied, taxInfo);

                        // Предоплата уже произведенная в случае оплаты в долг будет выглядеть как просто уже оплаченная(processed) сумма + еще не обработанная (NotProcessed)
                        // Если есть NotProcessed, то считаем, что это может быть оплата в долг, которая еще не обработалась и она может сдвинуть платежный баланс, а точнее его вычислить
                        // Поэтому эту сумму тоже добавляем для определения остатка к оплате
                        prioritaryPaid = orderModel.Builder.ProcessedPaymentsSum() + orderModel.Builder.NotProcessedSilentPaymentsSum(false);

                        // Example: a result of 100 with 30 already paid gives a balance of 70 and
                        // the amount popup. A result of 20 with 30 paid shows the overflow warning
                        // and stops. A result of 30 with 30 paid asks to confirm that enough is
                        // paid. A result of -15 asks to confirm paying 15 to the customer.
                        balanceSum = resultSum - prioritaryPaid;
                        if (resultSum >= 0 && resultSum < prioritaryPaid)
                        {
                            MessageBox.ShowWarning(TableViewsLocalResources.OrderPayOnWaiterProcessedSumOverflow);
                            return;
                        }

                        if (resultSum < 0 || resultSum == prioritaryPaid)
                        {
                            // A negative result and an exactly covered sum both skip the amount
                            // popup. After a Yes, they pay nothing with no payment type, which
                            // becomes Guid.Empty in the remote call.
                            string message = resultSum < 0 ? string.Format(
                                TableViewsLocalResources.OrderPayOnWaiterProductsForPurchase,
                                Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(-resultSum)) : 
                                TableViewsLocalResources.OrderPayOnWaiterEnoughProcessedSum;
                            
                            if (!MessageBox.ShowYesNo(message, TableViewsLocalResources.PayOnWaiterOrder))
                            {
                                return;
                            }

                            paySum = default(decimal);
                            paymentType = null;
                        }
                        else
                        {
                            // The popup returns a pair: First is the payment type and Second the
                            // amount. Null means the cashier cancelled.
                            var payments = ViewManager.ShowPayOnWaiterPopup(orderModel.Builder);
                            if (payments == null)
                            {
                                return;
                            }
                            paySum = payments.Value.Second;
                            paymentType = payments.Value.First;
                        }

                        // The common order type is filled when the precheque requires it. A
                        // failure stops before any payment.
                        if (!Controllers.GetOrderOperations().TryFillCommonOrderTypeIfRequired(
                            orderModel.Builder,
                            OrderTypeFillRequirements.FillOnPrecheque,
                            sourceOrderLock.LockedObjects))
                            return;

                        Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
                    }
                }

                try
                {
                    // The remote call uses only ids, after the lock and model are released.
                    ViewManager.ExecuteWithProgressBar(
                        () => Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, paySum, defaultCashRegisterIfAmbiguity, null, ViewManager.CallerDeterminator, true),
                        TableViewsLocalResources.OrderIsPayingOnWaiterProgress);
                }
                catch (FrontConnectionException exception)
                {
                    // Connection errors and remote-payment faults are logged and shown. OrderClick
                    // still switches the mode to Normal afterwards.
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. {exception.Message}");
                    MessageBox.ShowError(
                        string.Format(WaiterDebtLocalResources.RemotePaymentUnableFormat,
                            CashServerLocalResources.CheckPaymentOnTerminalConnectionError));
                    return;
                }
                catch (OperationFaultException<RemotePaymentFailure> exception)
                {
                    var logMessage =
                        $"{exception.Message} Reason: {exception.Detail.RemotePaymentState}.{(string.IsNullOrWhiteSpace(exception.Detail.FailureDetails) ? string.Empty : $" Details: {exception.Detail.FailureDetails}")}";
                    Log.Error(logMessage);
                    MessageBox.ShowError(string.Format(WaiterDebtLocalResources.RemotePaymentUnableFormat, ((RemotePaymentState)exception.Detail.RemotePaymentState).GetErrorMessage()));
                    return;
                }

                // After success, a negative result shows the amount owed to the customer.
                // Otherwise an overpayment shows change: a balance of 70 paid with 100 shows 30.
                if (resultSum < 0)
                {
                    MessageBox.ShowOk(
                        string.Format(TableViewsLocalResources.PayToCustomerFormat,
                            Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(-resultSum)),
                        PaymentPageLocalResources.Change);
                }
                // Если оплаченная сумма больше указанной в заказе, то показываем диалог со сдачей
                else if (paySum > balanceSum)
                {
                    MessageBox.ShowOk(PaymentPageLocalResources.Change + ": " + Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(paySum - balanceSum), PaymentPageLocalResources.Change);
                }

                Log.Info($"Remote payment of order {order.ToLogString()} completed.");
            }

            /// <summary>
            /// Returns true to go on paying without a split, and false to stop. If NeedToSplit is
            /// false, it returns true. When the cashier is asked: Cancel returns false, a false
            /// answer returns true (pay without split), and a true answer splits. Without asking:
            /// OK splits and Cancel returns false. After a split it returns false.
            /// </summary>
            private static bool CheckAndSplit(IBaseOrder order, Guid userId)
            {
                try
                {
                    ICashRegister cashRegisterForReturnChequeBeforePayment = null;
                    // Случай, когда выбран только наличный способ оплаты - сразу печатаем все заказы в один чек (отдельный, если заказ фискализирован до оплаты);
                    // Случай, когда оплата смешанная - смотрим проведена оплата уже или нет
                    if (!ViewManager.ExecuteWithProgressBar(
                        () => Services.MainCashOrderPayment.NeedToSplit(order.Id),
                        TableViewsLocalResources.OrderIsPayingOnWaiterProgress))
                    {
                        return true;
                    }

                    var orderIsFiscalizedBeforePayment = order.IsFiscalizedBeforePayment();

                    if (Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment)
                    {
                        var message = orderIsFiscalizedBeforePayment
                            ? WaiterDebtLocalResources.CanSplitFiscalizedOrderQuestion
                            : WaiterDebtLocalResources.CanSplitOrderQuestion;
                        var permission = MessageBox.ShowVariant1Variant2Cancel(message, CommonUILocalResources.Warning,
                            CommonUILocalResources.YES, CommonUILocalResources.NO);
                        if (permission == null)
                        {
                            return false;
                        }

                        if (permission == false)
                        {
                            return true;
                        }
                    }
                    else if (!MessageBox.ShowOkCancel(orderIsFiscalizedBeforePayment
                                 ? WaiterDebtLocalResources.MustSplitFiscalizedOrderQuestion
                                 : WaiterDebtLocalResources.MustSplitOrderQuestion,
                                 CommonUILocalResources.Warning))
                    {
                        return false;
                    }

                    // An order fiscalized before payment needs a cash register for its return
                    // cheque. Without one, a warning is shown and nothing is split.
                    if (orderIsFiscalizedBeforePayment)
                    {
                        cashRegisterForReturnChequeBeforePayment = Controllers.GetOrderOperations().GetCashRegisterForReturnFiscalChequeBeforePayment(order);
                        if (cashRegisterForReturnChequeBeforePayment == null)
                        {
                            MessageBox.ShowWarning(WaiterDebtLocalResources.OrderWillNotSplited);
                            return false;
                        }
                    }

                    // неразрывный сплит.
                    ViewManager.ExecuteWithProgressBar(
                        () => Services.MainCashOrderPayment.SplitOrder(order.Id, userId, ViewManager.CallerDeterminator, cashRegisterForReturnChequeBeforePayment),
                        TableViewsLocalResources.OrderIsPayingOnWaiterProgress);
                    return false;
                }
                catch (FrontConnectionException exception)
                {
                    Log.Error($"Remote split of order {order.ToLogString()} failed. {exception.Message}");
                    MessageBox.ShowError(
                        string.Format(WaiterDebtLocalResources.RemotePaymentUnableFormat,
                            CashServerLocalResources.CheckPaymentOnTerminalConnectionError));
                    return false;
                }
                catch (OperationFaultException<RemotePaymentFailure> exception)
                {
                    var logMessage =
                        $"{exception.Message} Reason: {exception.Detail.RemotePaymentState}.{(string.IsNullOrWhiteSpace(exception.Detail.FailureDetails) ? string.Empty : $" Details: {exception.Detail.FailureDetails}")}";
                    Log.Error(logMessage);
                    MessageBox.ShowError(string.Format(WaiterDebtLocalResources.RemotePaymentUnableFormat,
                        ((RemotePaymentState)exception.Detail.RemotePaymentState).GetErrorMessage()));
                    return false;
                }
                catch (CashRegisterOperationException exception)
                {
                    Log.Error($"Remote split of order {order.ToLogString()} failed. {exception.Message}");
                    MessageBox.ShowError(exception.Message);
                    return false;
                }
            }
            #endregion Private methods

            #region Overrides
           
            /// <summary>
            /// Ignores empty slots and orders that are missing, not open or fiscalized before
            /// payment. It refuses open price conflicts and purchase items on a register that
            /// supports buy cheques. Otherwise it pays and returns to Normal.
            /// </summary>
            public override void OrderClick(IWaiterSlot waiterSlot)
            {
                if (waiterSlot.Order == null)
                    return;

                var orderInfo = Services.FrontEntities.TryGet<IBaseOrderEntity>(waiterSlot.Order.Id);
                if (orderInfo == null || !orderInfo.Status.IsOpenStatus() || orderInfo.IsFiscalizedBeforePayment())
                    return;

                var productsWithOpenPriceConflict = orderInfo.GetProductsWithOpenPriceConflict();
                if (productsWithOpenPriceConflict.Count > 0)
                {
                    ShowProductsOpenPriceConflictMessage(productsWithOpenPriceConflict);
                    return;
                }

                // When the order type's cash register supports buy cheques and any item is for
                // purchase, the order must be paid on the payment screen instead.
                if (Services.Config.Group.Current.GetCashRegisterByOrderType(orderInfo.OrderType).IsBuyChequeSupported() &&
                    orderInfo.Items.Any(i => i.IsForPurchase()))
                {
                    MessageBox.ShowInfo(CommonUILocalResources.BuyOnPaymentScreen);
                    return;
                }

                CheckAndPay(orderInfo);
                // The mode returns to Normal after CheckAndPay, whether the payment completed, was
                // cancelled or failed.
                ChangeState(ManageOrdersMode.Normal);
            }

            /// <summary>
            /// Selecting a waiter keeps pay-on-waiter mode and opens the by-waiter view through the
            /// overload with true.
            /// </summary>
            public override void WaiterClick(IWaiterModel waiter)
            {
                base.WaiterClick(waiter);
                ViewManager.NavigateToOrdersByWaiter(true);
            }

            /// <summary>
            /// Only selects the waiter; no navigation happens in this mode.
            /// </summary>
            public override void WaiterSwitchToByTablesClick(IWaiterModel waiter)
            {
                Waiters.SelectedWaiter = waiter;
            }

            #region Forbid

            public override void SwitchToSectionSchemaClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderOperation()
            {
                throw new InvalidOperationException();
            }

            public override void ShowAllWaiterOrdersClick()
            {
                throw new InvalidOperationException();
            }

            public override void DeleteOrderClick()
            {
                throw new InvalidOperationException();
            }

            public override void PrintBillClick()
            {
                throw new InvalidOperationException();
            }

            #endregion Forbid

            #endregion Overrides

            /// <summary>
            /// Pressing pay again switches back to Normal.
            /// </summary>
            public override void PayOrderOnWaiterClick()
            {
                ChangeState(ManageOrdersMode.Normal);
            }
        }
        
        /// <summary>
        /// Состояние "Пречек"
        /// </summary>
        private sealed class TablesControllerStatePrintBill : TablesControllerStateBase
        {
            #region Constructors

            public TablesControllerStatePrintBill(IOrderOperationsController orderOperations) : base(orderOperations)
            {
            }

            #endregion Constructors

            #region Overrides

            /// <summary>
            /// Only selects the waiter; no navigation happens in this mode.
            /// </summary>
            public override void WaiterSwitchToByTablesClick(IWaiterModel waiter)
            {
                Waiters.SelectedWaiter = waiter;
            }

            /// <summary>
            /// Pressing the bill button again switches back to Normal.
            /// </summary>
            public override void PrintBillClick()
            {
                ChangeState(ManageOrdersMode.Normal);
            }

            /// <summary>
            /// The slot's order is selected first. Empty orders and orders without products stop
            /// there, as do missing entities, failed locks and orders that are not open. Open price
            /// conflicts clear the selection. The precheque is printed under the lock, and the
            /// selection is cleared after the lock block.
            /// </summary>
            public override void OrderClick(IWaiterSlot waiterSlot)
            {
                AllOrders.SelectedOrderInfo = waiterSlot.Order;
                if (waiterSlot.Order == null || !waiterSlot.Order.HaveNotDeletedProducts)
                {
                    return;
                }
                var orderInfo = Services.FrontEntities.TryGet<IBaseOrderEntity>(waiterSlot.Order.Id);
                if (orderInfo == null)
                {
                    return;
                }
                using (var orderLock = orderInfo.GetNewLock())
                {
                    if (!orderLock.IsSuccessLock)
                    {
                        return;
                    }
                    if (!orderInfo.Status.IsOpenStatus())
                    {
                        return;
                    }
                    var productsWithOpenPriceConflict = orderInfo.GetProductsWithOpenPriceConflict();
                    if (productsWithOpenPriceConflict.Count > 0)
                    {
                        ShowProductsOpenPriceConflictMessage(productsWithOpenPriceConflict);
                        AllOrders.SelectedOrderInfo = null;
                        return;
                    }
                    // A confirmation is asked only when the section requires it and the order is
                    // not already a bill. Answering No returns to Normal without printing.
                    if (waiterSlot.Order.Section.ConfirmPrechequePrint &&
                        !waiterSlot.Order.IsBill &&
                        !MessageBox.ShowYesNo(OrderScreenLocalResources.BillPrintConfirmQuestion, OrderScreenLocalResources.Precheque))
                    {
                        ChangeState(ManageOrdersMode.Normal);
                        return;
                    }
                    using (var orderModel = AllOrders.GetOrderDisposable(orderInfo))
                    {
                        // Success returns to Normal. On failure the mode stays PrintBill, so
                        // another order can be tried.
                        if (OrderOperations.OrderBill(orderModel, orderLock.LockedObjects,null,null,null,true))
                        {
                            ChangeState(ManageOrdersMode.Normal);
                        }
                    }
                }
                AllOrders.SelectedOrderInfo = null;
            }

            public override void WaiterClick(IWaiterModel waiter)
            {
                base.WaiterClick(waiter);
                ViewManager.NavigateToOrdersByWaiter(true);
            }

            #region Forbid

            public override void SwitchToSectionSchemaClick()
            {
                throw new InvalidOperationException();
            }

            public override void CarryOverOrderClick()
            {
                throw new InvalidOperationException();
            }


            public override void CarryOverOrderOperation()
            {
                throw new InvalidOperationException();
            }

            public override void ShowAllWaiterOrdersClick()
            {
                throw new InvalidOperationException();
            }

            public override void DeleteOrderClick()
            {
                throw new InvalidOperationException();
            }

            public override void PayOrderOnWaiterClick()
            {
                throw new InvalidOperationException();
            }

            #endregion Forbid

            #endregion Overrides
        }

        #endregion Subclasses

        //Поля класса
        #region Поля

        [SuppressMessage("ReSharper", "InconsistentNaming")]

        private TablesControllerStateNormal normalState;
        private TablesControllerStateDelete deleteState;
        private TablesControllerStateCarryOver carryOverState;
        private TablesControllerStatePrintBill printBillState;
        private TablesControllerStatePayOrderOnWaiter payOrderOnWaiterState;
        /// <summary>
        /// Null only until the constructor's SetState; after that it always holds one of the five
        /// state objects.
        /// </summary>
        private TablesControllerStateBase currentState;

        /// <summary>
        /// The same waiters model that the states use, read through ModelFactory on each access.
        /// </summary>
        private static IAllWaitersModel AllWaitersModel
        {
            get { return ModelFactory.AllWaiters; }
        }

        #endregion Поля

        //Открытый функционал
        #region Конструкторы и Destruct
        
        // Конструктор
        public TablesController()
        {
            // Assigned before SetState because the lazy state properties pass this instance to
            // each new state.
            orderOperations = Controllers.GetOrderOperations();
            // Starts in the state that matches the current Mode, so the controller and the model
            // agree from the beginning.
            SetState(AllWaitersModel.Mode);
            //Подписываемся на события
            Events.OrderClick += Events_OrderClick;
            Events.WaiterClick += Events_WaiterClick;
            Events.WaiterSwitchToByTablesClick += Events_WaiterSwitchToByTablesClick;
            Events.WaiterSlotGroupClick += Events_WaiterSlotGroupClick;
            Events.SwitchToSectionSchemaClick += Events_SwitchToSectionSchemaClick;
            Events.SwitchToAllTablesClick += Events_SwitchToAllTablesClick;
            Events.SwitchToByWaiterClick += Events_SwitchToByWaiterClick;
            Events.SwitchToTabsByWaiterClick += Events_SwitchToTabsByWaiterClick;

            Events.DeleteOrderClick += Events_DeleteOrderClick;
            Events.CarryOverOrderClick += Events_CarryOverOrderClick;
            Events.CarryOverOrderOperation += Events_CarryOverOrderOperation;
            Events.ShowAllWaiterOrdersClick += Events_ShowAllWaiterOrdersClick;
            Events.ShowReservesClick += Events_ShowReservesClick;
            Events.FastChequeClick += Events_FastChequeClick;
            Events.BillOrderClick += Events_BillOrderClick;
            Events.PayOrderOnWaiterClick += Events_PayOrderOnWaiterClick;
            Events.WaiterSlotGroupFlushClick += Events_WaiterSlotGroupFlushClick;
            
            // Keeps currentState in step with every later change of Mode, including the ones made
            // through ChangeState.
            AllWaitersModel.ModeChanged += AllWaitersModel_ModeChanged;
        }
        
        #endregion Конструкторы и Destruct

        #region Управление состояниями

        /// <summary>
        /// Maps each of the five modes to its state object; any other value throws. If the mode
        /// maps to the current state, nothing happens, so a carry-over lock is not dropped and
        /// taken again.
        /// </summary>
        private void SetState(ManageOrdersMode mode)
        {
            TablesControllerStateBase newState;
            switch (mode)
            {
                case ManageOrdersMode.Normal: newState = NormalState;
                    break;
                case ManageOrdersMode.Delete: newState = DeleteState;
                    break;
                case ManageOrdersMode.CarryOver: newState = CarryOverState;
                    break;
                case ManageOrdersMode.PrintBill: newState = PrintBillState;
                    break;
                case ManageOrdersMode.PayOrderOnWaiter: newState = PayOrderOnWaiterState;
                    break;
                default: throw new InvalidOperationException();
            }

            if (ReferenceEquals(newState, currentState))
            {
                return;
            }

            // Leave runs before Enter: carry-over releases its lock and Normal clears the
            // selection before the new state sets itself up.
            currentState?.Leave();
            currentState = newState;
            currentState.Enter();
        }

        private void AllWaitersModel_ModeChanged(object sender, EventArgs e)
        {
            SetState(AllWaitersModel.Mode);
        }

        /// <summary>
        /// Each state is created on first use and then reused for the life of the controller, so
        /// the carry-over lock field survives between visits.
        /// </summary>
        private TablesControllerStateNormal NormalState => normalState ?? (normalState = new TablesControllerStateNormal(orderOperations));

        private TablesControllerStateDelete DeleteState => deleteState ?? (deleteState = new TablesControllerStateDelete(orderOperations));

        private TablesControllerStateCarryOver CarryOverState => carryOverState ?? (carryOverState = new TablesControllerStateCarryOver(orderOperations));

        private TablesControllerStatePrintBill PrintBillState => printBillState ?? (printBillState = new TablesControllerStatePrintBill(orderOperations));

        private TablesControllerStatePayOrderOnWaiter PayOrderOnWaiterState => payOrderOnWaiterState ?? (payOrderOnWaiterState = new TablesControllerStatePayOrderOnWaiter(orderOperations));

        #endregion Управление состояниями

        #region Управление событиями

        /// <summary>
        /// The handlers below only forward the event's model to the current state, so behaviour
        /// depends on the active mode.
        /// </summary>
        private void Events_OrderClick(object sender, ModelEventArgs<IWaiterSlot> e)
        {
            currentState.OrderClick(e.Model);
        }

        private void Events_WaiterClick(object sender, ModelEventArgs<IWaiterModel> e)
        {
            currentState.WaiterClick(e.Model);
        }

        private void Events_WaiterSwitchToByTablesClick(object sender, ModelEventArgs<ISlotGroup> e)
        {
            // The slot group's waiter is passed, not the group itself.
            currentState.WaiterSwitchToByTablesClick(e.Model.Waiter);
        }

        private void Events_WaiterSlotGroupClick(object sender, ModelEventArgs<ISlotGroup> e)
        {
            currentState.WaiterSlotGroupClick(e.Model);
        }

        private void Events_WaiterSlotGroupFlushClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Bypasses the state: the selected waiter's groups are flushed in any mode.
            AllWaitersModel.SelectedWaiter.FlushGroups();
        }

        private void Events_SwitchToSectionSchemaClick(object sender, RoutedEventArgs e)
        {
            currentState.SwitchToSectionSchemaClick();
        }

        private void Events_SwitchToAllTablesClick(object sender, RoutedEventArgs e)
        {
            currentState.SwitchToAllTablesClick();
        }

        private void Events_SwitchToByWaiterClick(object sender, RoutedEventArgs e)
        {
            currentState.SwitchToByWaiterClick();
        }

        private void Events_SwitchToTabsByWaiterClick(object sender, RoutedEventArgs e)
        {
            currentState.SwitchToTabsByWaiterClick();
        }

        private void Events_DeleteOrderClick(object sender, RoutedEventArgs e)
        {
            currentState.DeleteOrderClick();
        }

        private void Events_CarryOverOrderClick(object sender, RoutedEventArgs e)
        {
            currentState.CarryOverOrderClick();
        }

        private void Events_BillOrderClick(object sender, RoutedEventArgs e)
        {
            currentState.PrintBillClick();
        }

        private void Events_PayOrderOnWaiterClick(object sender, RoutedEventArgs e)
        {
            currentState.PayOrderOnWaiterClick();
        }

        private void Events_CarryOverOrderOperation(object sender, RoutedEventArgs args)
        {
            currentState.CarryOverOrderOperation();
        }

        private void Events_ShowAllWaiterOrdersClick(object sender, RoutedEventArgs args)
        {
            currentState.ShowAllWaiterOrdersClick();
        }

        private void Events_ShowReservesClick(object sender, RoutedEventArgs args)
        {
            // Independent of the state: records the metric and opens the reserves screen.
            BrarovoMetrics.Record("brarovo.front.reserves.navigate");
            ViewManager.NavigateToReservesScreenView();
        }

        private void Events_FastChequeClick(object sender, RoutedEventArgs routedEventArgs)
        {
            currentState.FastChequeClick();
        }
        #endregion Управление событиями

        #region Методы для переопределения

        protected override void DisposeCore()
        {
            // Unsubscribes from mode changes and leaves the current state, which releases a held
            // carry-over lock.
            base.DisposeCore();
            //Отписываемся от событий
            AllWaitersModel.ModeChanged -= AllWaitersModel_ModeChanged;

            currentState?.Leave();
        }

        #endregion Методы для переопределения
    }
}
