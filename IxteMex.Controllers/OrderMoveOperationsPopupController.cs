/*
 * Backs the popup of move and split actions for one open order. The constructor wires each popup
 * event to a handler, and every handler works on the same injected order model and the popup's
 * locked-objects token. Dish moves collect any missing permissions, lock the target, move the
 * selected products, carry or clear discounts, and may delete the emptied source order. Two of the
 * move flows temporarily switch the shared all-waiters model into carry-over mode and handle the
 * order click made in the waiter-orders popup. Splitting guests creates locked new orders up front
 * and then fills them, and optionally bills them, on the background runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.EventArgsForRx;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Models;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using TableModelsList = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TableModelsList;
using ActionAfterPrintType = Brarovo.CashServer.Services.Core.ActionAfterPrintType;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
#nullable enable
namespace IxteMex.Controllers
{
    internal sealed partial class OrderMoveOperationsPopupController : PopupControllerWithLocks
    {
        /// <summary>
        /// The order whose items the popup acts on. Every handler reads its selection, builder and
        /// waiter, and it is set once by the constructor.
        /// </summary>
        private readonly IOrderModel order;

        /// <summary>
        /// Shared waiter-selection model from the model factory. The move flows change its selected
        /// waiter, tab flag and mode before opening the waiter-orders popup, and reset them
        /// afterwards.
        /// </summary>
        private static IAllWaitersModel AllWaiters
        {
            get { return ModelFactory.AllWaiters; }
        }

        /// <summary>
        /// Stores the order and subscribes one handler per popup event. The lock token is passed to
        /// the base class and used as LockedObjectsToken by every operation below.
        /// </summary>
        public OrderMoveOperationsPopupController(IPopup popup, IOrderModel order, ILockedObjectsToken lockedObjects)
            : base(popup, lockedObjects)
        {
            this.order = order;

            Events.ChangeOrderTable += Events_ChangeOrderTable;
            Events.ChangeOrderWaiter += Events_ChangeOrderWaiter;
            Events.SplitDishesBetweenGuests += Events_SplitDishesBetweenGuests;
            Events.MergeOrders += Events_MergeOrders;
            Events.ChangeOrderGuestCount += Events_ChangeOrderGuestCount;
            Events.ShowDishPrices += Events_ShowDishPrices;
            Events.StopList += Events_StopList;
            Events.MoveDishesToNewOrExistingOrderOfSameWaiter += Events_MoveDishesToNewOrExistingOrderOfSameWaiter;
            Events.MoveDishesToNewOrExistingTab += Events_MoveDishesToNewOrExistingTab;
            Events.MoveDishesToNewOrderOfOtherWaiter += Events_MoveDishesToNewOrderOfOtherWaiter;
            Events.DeliveryOrderPrint += Events_DeliveryOrderPrint;
            Events.PrintStickers += Events_PrintStickers;
        }

        /// <summary>
        /// Moves the selected dishes to a new order of another waiter, which is chosen inside
        /// ChangeOrderWaiter. A null result means the choice was cancelled and the popup stays
        /// open.
        /// </summary>
        private void Events_MoveDishesToNewOrderOfOtherWaiter(object? sender, RoutedEventArgs e)
        {
            if (!CheckHasProductsInMultipleSelection())
            {
                return;
            }

            // Combo items cannot be moved while the order is split. The same guard is repeated in
            // every move path.
            if (order.Builder.BraratroCard51Info.OrderSplit && order.ItemsInMultipleSelection.OfType<IOrderItemComboModel>().Any())
            {
                MessageBox.ShowError(OrderMoveOperationsLocalResources.CannotMoveSplitCombo);
                return;
            }

            // The waiter is captured before the change so the result can be compared: the same
            // waiter only closes the popup, while a different one is selected in the shared model
            // and the waiter's orders are shown.
            var oldWaiter = order.Waiter;
            var newWaiter = Controllers.GetOrderMoveOperations().ChangeOrderWaiter(order, order.AllNotDeletedProductsInMultipleSelection(), LockedObjectsToken);
            if (newWaiter == null)
            {
                return;
            }

            if (oldWaiter == newWaiter)
            {
                ClosePopup();
            }
            else
            {
                AllWaiters.SelectedWaiter = newWaiter;
                ClosePopup();
                ViewManager.NavigateToOrdersByWaiter(true);
            }
        }

        /// <summary>
        /// Opens the current waiter's order slots in carry-over mode. The order click made there is
        /// handled by Events_OrderClick, which creates a new order or moves into an existing one.
        /// </summary>
        private void Events_MoveDishesToNewOrExistingOrderOfSameWaiter(object? sender, RoutedEventArgs? e)
        {
            // Throws when the order has no real waiter, before any selection check or message.
            CheckHasOrderRealWaiter();

            if (!CheckHasProductsInMultipleSelection())
            {
                return;
            }

            AllWaiters.SelectedWaiter = order.Waiter;
            AllWaiters.Mode = ManageOrdersMode.CarryOver;

            // The click handler is attached only for the duration of the ShowWaiterOrdersPopup
            // call and removed as soon as it returns, so order clicks made elsewhere are not
            // treated as move targets.
            Events.OrderClick += Events_OrderClick;

            ViewManager.ShowWaiterOrdersPopup();

            Events.OrderClick -= Events_OrderClick;

            // The mode is restored to Normal so later use of the shared waiter model is not left
            // in carry-over.
            AllWaiters.Mode = ManageOrdersMode.Normal;
        }

        /// <summary>
        /// Lets the user search for a waiter and then pick one of that waiter's tabs, or an empty
        /// slot, as the target of the selected dishes.
        /// </summary>
        private void Events_MoveDishesToNewOrExistingTab(object? sender, RoutedEventArgs? e)
        {
            if (!CheckHasProductsInMultipleSelection())
            {
                return;
            }

            // A null result means the search was cancelled and nothing is changed.
            var wiater = Controllers.GetWaiterOperations().SearchWaiter();
            if (wiater == null)
            {
                return;
            }

            AllWaiters.SelectedWaiter = wiater;
            // The tab flag tells Events_OrderClick to create a tab rather than a regular order for
            // an empty slot. It is cleared again together with the mode after the popup returns.
            AllWaiters.IsTabsByWaiterActive = true;
            AllWaiters.Mode = ManageOrdersMode.CarryOver;

            Events.OrderClick += Events_OrderClick;

            ViewManager.ShowWaiterOrdersPopup();

            Events.OrderClick -= Events_OrderClick;

            AllWaiters.Mode = ManageOrdersMode.Normal;
            AllWaiters.IsTabsByWaiterActive = false;
        }

        /// <summary>
        /// Dispatches a slot click from the waiter-orders popup. An empty slot creates a new tab or
        /// a new regular order at that slot's position, and an occupied slot moves the dishes into
        /// the slot's order.
        /// </summary>
        private void Events_OrderClick(object? sender, ModelEventArgs<IWaiterSlot> e)
        {
            try
            {
                if (e.Model.Order == null)
                {
                    if (AllWaiters.IsTabsByWaiterActive)
                    {
                        MoveDishesToNewTab(e.Model.Position, AllWaiters.SelectedWaiter!);
                    }
                    else
                    {
                        MoveDishesToNewOrderOfSameWaiter(e.Model.Position);
                    }
                }
                else
                {
                    MoveDishesToExistingOrderOrTab(e.Model.Order.Id);
                }
            }
            catch (OrderMarkLimitReachedException)
            {
                if (MessageBox.ShowOkCancel(string.Format(CommodityMarkLocalResources.MovePositionsProhibitetMaximumNumberOfMarksHasBeenReached, 128),
                    CommonUILocalResources.Warning))
                {
                    // The retry skips the all-selected check and reuses the clicked order's
                    // tables. For an empty slot the tables are null, so the table-selection popup
                    // is shown instead.
                    MoveDishesToNewOrderOfSameWaiter(e.Model.Position, false, e.Model.Order != null ? new TableModelsList(e.Model.Order.Tables) : null);
                }
            }
        }

        /// <summary>
        /// Moves the selected dishes to a new order of the current waiter at the given slot
        /// position. When no tables are passed, the user picks them, and cancelling that choice
        /// aborts the move.
        /// </summary>
        private void MoveDishesToNewOrderOfSameWaiter(int position, bool checkAllSelected = true, TableModelsList? selectedTable = null)
        {
            // With the check on, selecting every product is refused with a message, since the
            // dishes would end up in a new order of the same waiter with nothing left behind.
            if (checkAllSelected && order.AllProductsInMultipleSelection())
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.AllPositionsAreAtCurrentWaiterOrder, CommonUILocalResources.Attention);
                return;
            }

            if (order.Builder.BraratroCard51Info.OrderSplit && order.ItemsInMultipleSelection.OfType<IOrderItemComboModel>().Any())
            {
                MessageBox.ShowError(OrderMoveOperationsLocalResources.CannotMoveSplitCombo);
                return;
            }

            // Captured before the move, so it reflects the source selection as it was when the
            // move started.
            var allSelected = order.AllNotDeletedProductsInMultipleSelection();

            if (selectedTable == null)
            {
                selectedTable = ViewManager.ShowOrderTableSelectionPopup(order);
            }
            if (selectedTable == null)
            {
                return;
            }

            // Creates or changes the target through the table-change operation. A null result
            // means the move did not happen and the popup stays open.
            var targetOrder = OrderMoveOperationsController.ChangeOrderOrProductSelectionTables(order, selectedTable, false, LockedObjectsToken, position);
            if (targetOrder == null)
            {
                return;
            }

            // When every non-deleted product was moved, the source's discounts are copied to the
            // new order. This only happens if the new order can be locked. The lock holder's
            // objects are combined with the popup token for the copy.
            if (allSelected)
            {
                using (var target = ModelFactory.AllOrders.GetOrderDisposable(targetOrder))
                {
                    using (var lockHolder = target.GetLock(LockedObjectsToken))
                    {
                        if (lockHolder.IsSuccessLock)
                        {
                            target.CopyAndSplitDiscounts(order, true, lockHolder.LockedObjects.Concat(LockedObjectsToken));
                        }
                    }
                }
            }

            ClosePopup();
            // The popup closes and the editor of the target order opens.
            ViewManager.NavigateToOrderEdit(targetOrder.Id, false, true);
        }

        /// <summary>
        /// Moves the selected dishes into a new tab of targetWaiter, or turns the whole order into
        /// a tab when every dish is selected. Time-pay service items and split combos are refused
        /// up front.
        /// </summary>
        private void MoveDishesToNewTab(int targetPosition, IWaiterModel targetWaiter)
        {
            if (order.ProductsInMultipleSelection().OfType<IOrderItemTimePayServiceModel>().Any())
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMoveTimePayProductToTab, CommonUILocalResources.Attention);

                return;
            }

            if (order.Builder.BraratroCard51Info.OrderSplit && order.ItemsInMultipleSelection.OfType<IOrderItemComboModel>().Any())
            {
                MessageBox.ShowError(OrderMoveOperationsLocalResources.CannotMoveSplitCombo);
                return;
            }

            // Tabs go to the default table. Its first table's section is used for the permission
            // check and to decide whether cooking places must be recollected.
            var defaultTable = new TablesList(Services.Orders.GetDefaultTable());
            var defaultSection = defaultTable.First.GetSection();

            var waiterChanged = !targetWaiter.Equals(order.Waiter);
            var allDishesSelected = order.AllProductsInMultipleSelection();

            // Permissions are gathered first and checked in one prompt. A null result from
            // ShowCheckPermissions aborts the move.
            var requiredPermissions = new List<Permission>();

            if (waiterChanged)
            {
                requiredPermissions.Add(Permission.CAN_CHANGE_ORDER_WAITER);
            }

            // Another waiter's tab needs CAN_ACCESS_OTHERS_TABLES unless the default section lets
            // waiters open others' orders or the current user is on the same waiter team.
            if (!targetWaiter.IsCurrentUser
                && !defaultSection.WaiterCanOpenOthersOrders
                && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, targetWaiter.User))
            {
                requiredPermissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
            }

            // Any selected product or compound no longer in the Added state needs
            // CAN_MOVE_PRINTED.
            if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetState() != OrderProductState.Added))
            {
                requiredPermissions.Add(Permission.CAN_MOVE_PRINTED);
            }

            // CAN_CANCEL_BILL is only asked for a partial move, and only when a selected item
            // carries the bill-cancelled-without-confirmation mark.
            if (!allDishesSelected && order.Builder.BillCancelledWithoutConfirmation)
            {
                if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetBillCancelledWithoutConfirmation()))
                {
                    requiredPermissions.Add(Permission.CAN_CANCEL_BILL);
                }
            }

            if (requiredPermissions.Count > 0 && MessageBox.ShowCheckPermissions(requiredPermissions, false) == null)
            {
                return;
            }

            // Stays null when the order is already in the default section. Otherwise each product
            // is mapped to a cooking place in that section along with its alternatives.
            Dictionary<IProduct, (IRestaurantSection Section, IReadOnlyList<IRestaurantSection> Alternative)>? cookingPlaces = null;
            if (!defaultSection.Equals(order.Section.RestaurantSection))
            {
                try
                {
                    var selectedRootItems = order.GetSelectedOrderRootItems().ToList();
                    // With no selected root items, cooking places are collected for all items of
                    // the order.
                    cookingPlaces = selectedRootItems.Count == 0
                        ? Services.Orders.CollectCookingPlaces(order.Builder.Items, defaultSection)
                        : Services.Orders.CollectCookingPlaces(selectedRootItems, defaultSection);
                }
                catch (CookingPlaceTypeNotConfiguredException exception)
                {
                    // A product whose cooking place type has no setup in the target section stops
                    // the move, and the section name is shown with the exception text.
                    MessageBox.ShowError(string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, defaultSection.Name)
                        + " " + exception.Message);
                    return;
                }
            }
            
            // All dishes selected: the order itself becomes the tab. A waiter change also sets the
            // slot position, while for the same waiter only a different position is changed.
            if (allDishesSelected)
            {
                if (waiterChanged)
                {
                    order.ChangeWaiter(targetWaiter, targetPosition, LockedObjectsToken);
                }
                else if (order.PositionInWaiterOrders != targetPosition)
                {
                    order.ChangePosition(targetPosition, LockedObjectsToken);
                }

                // Only an order without a tab name is converted. It is moved to the default table
                // if needed, using the cooking places collected above.
                if (order.TabName == null)
                {
                    order.SetOrderAsTabAndMoveToDefaultTableIfNeed(LockedObjectsToken, defaultTable, cookingPlaces);
                }

                ClosePopup();
                ViewManager.NavigateToOrderEditFastFood(order.Id, LockedObjectsToken, false);
            }
            else
            {
                // For a partial move the user enters the new tab's guest name. A null result means
                // cancel, and an empty string is accepted.
                var guestName = MessageBox.ShowKeyboardWithCancel(OrderScreenLocalResources.GuestName, false, string.Empty, CommonConstants.MaxGuestNameLength);
                if (guestName == null)
                {
                    return;
                }

                // An empty order type result means the type choice was cancelled.
                var orderType = Controllers.GetOrderOperations().GetOrderTypeForNewRegularOrder(defaultSection);
                if (orderType.IsEmpty)
                {
                    return;
                }

                // The new fast-food order is created already locked. If the lock fails nothing is
                // moved.
                var lockHolder = ModelFactory.AllOrders.CreateDefaultFastFoodOrder(orderType.Value, guestName, targetWaiter, targetPosition);
                if (!lockHolder.IsSuccessLock)
                {
                    return;
                }

                using (lockHolder)
                {
                    using (var target = ModelFactory.AllOrders.GetOrderDisposable(lockHolder.Target.ToBaseOrder()))
                    {
                        // Selected products are moved under both the popup's locks and the new
                        // order's locks. The lock holder's objects are also passed to the editor
                        // of the new tab.
                        order.MoveSelectedProductsToOrder(target, LockedObjectsToken.Concat(lockHolder.LockedObjects), cookingPlaces);
                    }

                    ClosePopup();
                    ViewManager.NavigateToOrderEditFastFood(lockHolder.Target.Id, lockHolder.LockedObjects, true);
                }
            }
        }

        /// <summary>
        /// Moves the selected dishes into an existing order or tab. It runs a series of checks,
        /// each of which ends the move with a message or silently, before anything is changed.
        /// </summary>
        private void MoveDishesToExistingOrderOrTab(Guid orderId)
        {
            var targetOrder = Services.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
            if (targetOrder == null)
            {
                return;
            }

            // Picking the source order itself as the target shows a message and does nothing.
            if (targetOrder.Id == order.Id)
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.PositionsAreAtThisOrder, CommonUILocalResources.Attention);
                return;
            }

            if (order.Builder.BraratroCard51Info.OrderSplit && order.ItemsInMultipleSelection.OfType<IOrderItemComboModel>().Any())
            {
                MessageBox.ShowError(OrderMoveOperationsLocalResources.CannotMoveSplitCombo);
                return;
            }

            // Time-pay service items cannot go into a fast-food order (a tab).
            if (targetOrder.IsFastFoodOrder()
                && order.ProductsInMultipleSelection().OfType<IOrderItemTimePayServiceModel>().Any())
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMoveTimePayProductToTab, CommonUILocalResources.Attention);

                return;
            }

            // Both orders are locked together under the popup token. Every change below happens
            // while these locks are held, and they are released when the using block ends.
            using (var o = ModelFactory.AllOrders.GetOrderDisposable(targetOrder))
            using (var lockHolder = Services.Locks.GetLock(LockedObjectsToken, order, o))
            {
                if (!lockHolder.IsSuccessLock)
                {
                    return;
                }

                var waiterChanged = !o.Waiter.Equals(order.Waiter);

                // A started time-pay item cannot join a regular order that already has its own
                // started time-pay service.
                if (!o.IsFastFoodOrder && o.StartedTimePayService != null && order.ProductsInMultipleSelection().OfType<IOrderItemTimePayServiceModel>().Any(p => p.IsStarted))
                {
                    MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMoveStartedTimePayServiceToOrderWithStartedTimePayService, CommonUILocalResources.Attention);

                    return;
                }

                if (o.IsBill)
                {
                    MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMovePositionsToPrechequeOrder, CommonUILocalResources.Attention);

                    return;
                }

                // A non-editable target is refused. A message is shown only when its processed
                // payments equal its total; otherwise the method returns silently.
                if (!o.IsEditable)
                {
                    if (Services.Orders.GetProcessedPaymentSum(targetOrder) == o.TotalSum)
                    {
                        MessageBox.ShowOk(OrderMoveOperationsLocalResources.CannotMovePositionsToFullSumPrepaidOrder, CommonUILocalResources.Attention);
                    }

                    return;
                }

                // When the guest-count check fails, the message shows a number and three counts.
                // Example: the target has 3 guests with products and the selection comes from 2
                // distinct guests, so it shows 3, 2 and 5.
                if (!order.CheckSummaryGuestsCountAfterSelectedProductsMovedTo(o))
                {
                    var currentGuestsCount = o.Guests.Count(g => g.ProductsWithCompounds.Count != 0);
                    var selectedGuestsCount = order.ProductsInMultipleSelection().Select(p => p.Guest).Distinct().Count();
                    var message = string.Format(OrderMoveOperationsLocalResources.CannotMoveDishesToOrderMaxGuestCountExceedFormat, 50, currentGuestsCount, selectedGuestsCount, currentGuestsCount + selectedGuestsCount);
                    MessageBox.ShowOk(message, CommonUILocalResources.Attention);
                    return;
                }

                // Same permission set as for a new tab, but judged against the target's waiter and
                // section. CAN_CANCEL_BILL is asked even when every dish is selected.
                var requiredPermissions = new List<Permission>();

                if (waiterChanged)
                {
                    requiredPermissions.Add(Permission.CAN_CHANGE_ORDER_WAITER);
                }

                if (!o.Waiter.IsCurrentUser
                    && !o.Section.RestaurantSection.WaiterCanOpenOthersOrders
                    && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, o.Waiter.User))
                {
                    requiredPermissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
                }

                if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetState() != OrderProductState.Added))
                {
                    requiredPermissions.Add(Permission.CAN_MOVE_PRINTED);
                }

                if (order.Builder.BillCancelledWithoutConfirmation)
                {
                    if (order.ProductsWithCompoundsInMultipleSelection().Any(p => p.GetBillCancelledWithoutConfirmation()))
                    {
                        requiredPermissions.Add(Permission.CAN_CANCEL_BILL);
                    }
                }

                if (requiredPermissions.Count > 0 &&
                    MessageBox.ShowCheckPermissions(requiredPermissions, false) == null)
                {
                    return;
                }

                // Проверяем возможность редактирования заказа с привязкой клиента через Player.braratro
                if (!CheckClientCardBoundOrderEditPermissions(order, o))
                {
                    return;
                }

                // Both flags require that every non-deleted source product is selected.
                // allSelected means the target has no live products and will inherit the source
                // discounts. someSelected means it already has products and its own discounts and
                // customers will be cleared.
                var allDishesSelected = order.AllNotDeletedProductsInMultipleSelection();
                var allSelected = !o.HaveNotDeletedProducts && allDishesSelected;
                var someSelected = o.HaveNotDeletedProducts && allDishesSelected;

                // Clearing the target's discounts is confirmed first, naming the target's first
                // table. Cancelling aborts the move.
                if (someSelected && o.DiscountItems.Count > 0)
                {
                    if (!MessageBox.ShowOkCancel(string.Format(OrderMoveOperationsLocalResources.DiscountAndMarkupInfoLostConfirmationFormat, o.FirstTable.Number), CommonUILocalResources.Attention))
                    {
                        return;
                    }
                }

                // Cooking places are recollected only when the two orders are in different
                // restaurant sections.
                Dictionary<IProduct, (IRestaurantSection Section, IReadOnlyList<IRestaurantSection> Alternative)>? cookingPlaces = null;
                if (!o.Section.RestaurantSection.Equals(order.Section.RestaurantSection))
                {
                    try
                    {
                        var selectedRootItems = order.GetSelectedOrderRootItems();
                        cookingPlaces = Services.Orders.CollectCookingPlaces(selectedRootItems, o.Section.RestaurantSection);
                    }
                    catch (CookingPlaceTypeNotConfiguredException exception)
                    {
                        MessageBox.ShowError(string.Format(OrderMoveOperationsLocalResources.MoveToAnotherRestoranSectionFormat, o.Section.RestaurantSection.Name) + " "
                            + exception.Message);
                        return;
                    }
                }

                // The source is deleted after the move only if it is not a banquet order, all its
                // products are selected and it can be deleted.
                var deleteCurrent = !order.Builder.IsBanquetOrder() && order.AllProductsInMultipleSelection() && order.CanDelete;

                ICashRegister? cashRegister = null;

                // A source fiscalized before payment needs a cash register for the return cheque
                // when it is deleted. Without one, the move is abandoned before anything changes.
                if (deleteCurrent && order.Builder.IsFiscalizedBeforePayment())
                {
                    cashRegister = Controllers.GetOrderOperations().GetCashRegisterForReturnFiscalChequeBeforePayment(order.Builder);
                    if (cashRegister == null)
                    {
                        return;
                    }
                }

                // Started time-pay items moving to a regular order on a different set of tables
                // must be stopped first. If stopping fails, the move is abandoned.
                if (!o.IsFastFoodOrder && !o.Tables.SetEqual(order.Tables)
                    && order.ProductsInMultipleSelection().OfType<IOrderItemTimePayServiceModel>().Any(p => p.IsStarted)
                    && !Controllers.GetOrderOperations().StopTimePayProductIfNeed(order, OrderMoveOperationsLocalResources.OrderItemsMoveOperationTitle, lockHolder.LockedObjects))
                {
                    return;
                }

                // Cloned before MoveSelectedProductsToOrder runs, so the discounts later copied to
                // the target are the ones the source had before the move.
                var discounts = order.DiscountItems.Select(item => (IDiscountItem)item.Clone()).ToList();
                order.MoveSelectedProductsToOrder(o, lockHolder.LockedObjects, cookingPlaces);

                if (allSelected)
                {
                    o.CopyAndSplitDiscounts(order, true, lockHolder.LockedObjects, discounts);
                }
                if (someSelected)
                {
                    o.ClearDiscountsAndCustomers();
                }
                // The banquet link is moved to the target before the source is deleted, and the
                // deletion uses the cash register chosen above, if any.
                if (deleteCurrent)
                {
                    order.MoveBanquetTo(o, lockHolder.LockedObjects);
                    var sourceOrderEntity = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);
                    Controllers.GetOrderOperations().DeleteOrder(sourceOrderEntity, false, null, lockHolder.LockedObjects, receiptCashRegister: cashRegister);
                }

                ClosePopup();

                // The editor opened matches the target kind, and both receive the locked objects.
                if (o.IsFastFoodOrder)
                {
                    ViewManager.NavigateToOrderEditFastFood(o.Id, lockHolder.LockedObjects, true);
                }
                else
                {
                    ViewManager.NavigateToOrderEdit(o.Id, false, lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Returns true when moving into selectedOrder may go on. This is decided by the entry-card
        /// setting, the target's service type, the card bindings of both orders, and a permission
        /// or card prompt.
        /// </summary>
        private bool CheckClientCardBoundOrderEditPermissions(IOrderModel currentOrder, IOrderModel selectedOrder)
        {
            if (!ModelFactory.GroupSettings.EntryCardEnabled)
            {
                return true;
            }

            if (!selectedOrder.Builder.IsTableServiceOrder())
            {
                return true;
            }

            // If neither order is bound to an entry card, no check is needed.
            if (!(currentOrder.EntryCardBinded || selectedOrder.EntryCardBinded))
            {
                return true;
            }

            // A target without a card binding only needs the CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD
            // permission.
            if (!selectedOrder.EntryCardBinded)
            {
                return MessageBox.ShowCheckPermission(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD) != null;
            }

            // In the Rms and BraratroCard5 modes, a shared customer between two bound orders is
            // enough. Otherwise the card of the target's first customer must be presented, and a
            // null popup result denies the move.
            if (ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.Rms, EntryCardMode.BraratroCard5))
            {
                if (currentOrder.EntryCardBinded
                    && !currentOrder.Builder.CustomerIds.Intersect(selectedOrder.Builder.CustomerIds).ToList().IsEmpty())
                {
                    return true;
                }

                var customer = Services.CommonEntities.TryGet<ICustomerEntity>(selectedOrder.Builder.CustomerIds.First());
                return ViewManager.ShowBraratroCard5ClientCardInputPopup(customer?.CardNumber) != null;
            }
            
            // In the other modes, two bound orders with the same card track pass. If either
            // binding object is missing, the move is denied.
            if (currentOrder.EntryCardBinded)
            {
                if (currentOrder.ClientCardBinding == null || selectedOrder.ClientCardBinding == null)
                {
                    return false;
                }

                if (currentOrder.ClientCardBinding.CardTrack == selectedOrder.ClientCardBinding.CardTrack)
                {
                    return true;
                }
            }

            // In any other case the target's card must be presented through the client-card popup.
            return ViewManager.ShowClientCardInputPopup(selectedOrder.ClientCardBinding.CardTrack) != null;
        }

        private void Events_ChangeOrderTable(object? sender, RoutedEventArgs? e)
        {
            Controllers.GetOrderMoveOperations().ChangeOrderTable(order, LockedObjectsToken);
        }

        private void Events_ChangeOrderWaiter(object? sender, RoutedEventArgs? e)
        {
            Controllers.GetOrderMoveOperations().ChangeOrderWaiter(order, false, LockedObjectsToken);
        }
        
        /// <summary>
        /// Hands the order over to the merge flow. Its id, waiter and slot position are captured
        /// before the popup closes, then the orders overview for the user's view mode is opened.
        /// </summary>
        private void Events_MergeOrders(object? sender, RoutedEventArgs? e)
        {
            if (!order.IsEditable)
            {
                // Merging a non-editable order is treated as a programming error.
                throw new InvalidOperationException();
            }

            var orderId = order.Id;
            var waiter = order.Waiter;
            var position = order.PositionInWaiterOrders;

            ClosePopup();

            switch (Services.Users.OrdersView)
            {
                case OrdersViewMode.ByTables:
                case OrdersViewMode.ByWaiters:
                case OrdersViewMode.BySections:
                    ViewManager.NavigateToOrdersByAllTables(true);
                    break;

                case OrdersViewMode.TabsByWaiters:
                    ViewManager.NavigateToTabsByWaiter(true);
                    break;

                default:
                    // A view mode outside the listed ones throws, so a new mode must be added here
                    // explicitly.
                    throw new UnsupportedEnumValueException<OrdersViewMode>("OrdersView", Services.Users.OrdersView);
            }

            // The carry-over operation is announced before the simulated click. The click is
            // raised with a slot model rebuilt from the captured position and waiter, holding the
            // order found again by id.
            Events.OnCarryOverOrderOperation(this);

            // The slot model is disposed at the end of the method, after the click has been
            // raised.
            using var modelPositionWaiter = ModelFactory.GetPositionOrderWaiter(position, waiter);
            modelPositionWaiter.Order = ModelFactory.AllOrders.TryGetOpenedOrderInfoById(orderId);

            Events.OnOrderClick(null, modelPositionWaiter);
        }

        private void Events_ChangeOrderGuestCount(object? sender, RoutedEventArgs? e)
        {
            Controllers.GetOrderMoveOperations().ChangeOrderGuestCount(order, LockedObjectsToken);
        }

        private void Events_ShowDishPrices(object? sender, RoutedEventArgs? e)
        {
            ClosePopup();
        }

        private void Events_DeliveryOrderPrint(object? sender, RoutedEventArgs? e)
        {
            ClosePopup();
        }

        /// <summary>
        /// Opens the stop-list amount editor for the dishes of the selected products. In
        /// single-item mode only a selected product counts; other selected items give an empty
        /// array.
        /// </summary>
        private void Events_StopList(object? sender, RoutedEventArgs? e)
        {
            var products = order.Mode == OrderEditMode.MultipleSelection
                ? order.ProductsInMultipleSelection()
                : order.SelectedItem is IOrderItemWithChildrenModelBase ? [(IOrderItemWithChildrenModelBase) order.SelectedItem] : [];

            // An empty selection shows a message and closes the popup.
            if (products.Length == 0)
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.StopListMultipleSelectionContainsNoProductsMessage, OrderMoveOperationsLocalResources.StopList);
                ClosePopup();
                return;
            }

            // Without CAN_EDIT_MENU a message is shown but the popup stays open.
            if (!CurrentUser.Allowed(Permission.CAN_EDIT_MENU))
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.StopListEditNotAllowedMessage, OrderMoveOperationsLocalResources.StopList);
                return;
            }

            // One editor popup is opened per product, in selection order, before the popup closes.
            products.ForEach(p => ViewManager.ShowStopListProductAmountEditPopup(p.Dish));
            ClosePopup();
        }

        /// <summary>
        /// Collects the ids of the items to print stickers for, without services, then shows one
        /// sticker popup per matching cooking item.
        /// </summary>
        private void Events_PrintStickers(object? sender, RoutedEventArgs? e)
        {
            var selectedIds = new HashSet<Guid>();
            var servicesIds = new HashSet<Guid>();
            ICookingOrderItem[] dishes;
            if (order.Mode == OrderEditMode.MultipleSelection)
            {
                if (order.Products.Any())
                {
                    var multipleSelectionProducts = order.ProductsInMultipleSelection();
                    // Service products get no stickers. If only services are selected,
                    // OnlyServicesSelected shows the message, closes the popup and printing stops.
                    // A mixed selection shows a warning and keeps the non-service products.
                    servicesIds.UnionWith(multipleSelectionProducts.Where(x => x.Dish.IsService).Select(x => x.Id));
                    if (servicesIds.Any())
                    {
                        if (OnlyServicesSelected(multipleSelectionProducts))
                        {
                            return;
                        }

                        MessageBox.ShowOk(OrderMoveOperationsLocalResources.StickersForServicesWillNotBePrinted, CommonUILocalResources.Attention);

                        selectedIds.UnionWith(multipleSelectionProducts.Where(x => !x.Dish.IsService).Select(x => x.Id));
                    }
                    else
                    {
                        selectedIds.UnionWith(multipleSelectionProducts.Select(x => x.Id));
                    }
                }

                if (order.ProductsWithCompounds.Any())
                {
                    // Selected compounds are added too, apart from any whose id belongs to a
                    // service product.
                    selectedIds.UnionWith(order.ProductsWithCompoundsInMultipleSelection().Where(x => !servicesIds.Contains(x.Id)).Select(x => x.Id));
                }
            }
            else
            {
                // In single-item mode, a product (unless it is a service) or a compound is used.
                // Any other selection shows a message and closes the popup.
                if (order.SelectedItem is IOrderItemWithChildrenModelBase selectedProduct)
                {
                    if (OnlyServicesSelected([selectedProduct]))
                    {
                        return;
                    }

                    selectedIds.Add(selectedProduct.Id);
                }
                else if (order.SelectedItem is IOrderItemCompoundModel selectedCompound)
                {
                    selectedIds.Add(selectedCompound.Id);
                }
                else
                {
                    MessageBox.ShowOk(OrderMoveOperationsLocalResources.PositionsForPrintingStickersAreNotSelected, CommonUILocalResources.Attention);
                    ClosePopup();
                    return;
                }
            }

            // Selected ids are matched against all included items of the order that are cooking
            // items. Ids of other item kinds give no sticker.
            dishes = Services.Orders
                .GetIncludedItems(order.Builder)
                .OfType<ICookingOrderItem>()
                .Where(p => selectedIds.Contains(p.Id)).ToArray();

            // Each popup gets a 1-based index and the total. Example: 3 dishes give 1 of 3, 2 of 3
            // and 3 of 3.
            for (var i = 0; i < dishes.Length; i++)
            {
                ViewManager.ShowPrintDeliveryStickersSelectionPopup(order, dishes[i], i + 1, dishes.Length);
            }

            ClosePopup();
        }

        /// <summary>
        /// Shows a message and returns false when no product is in the multiple selection. Callers
        /// stop on false.
        /// </summary>
        private bool CheckHasProductsInMultipleSelection()
        {
            if (order.HasProductsInMultipleSelection())
            {
                return true;
            }
            MessageBox.ShowOk(OrderMoveOperationsLocalResources.NoPositionSelectedPleaseSelectPositions, CommonUILocalResources.Attention);
            return false;
        }

        private void CheckHasOrderRealWaiter()
        {
            if (!order.HasRealWaiter)
            {
                throw new InvalidOperationException("Order has no real waiter");
            }
        }

        private void Events_SplitDishesBetweenGuests(object? sender, RoutedEventArgs? e)
        {
            // Dishes are moved between the order's guests in the popup; the guests it hands back go
            // to new orders of their own, billed when it says so.
            var result = ViewManager.ShowMoveDishesToAnotherGuestPopup(order.Builder.ToBaseOrder(), LockedObjectsToken,
                true, null, Array.Empty<IBaseOrderGuest>());
            if (result == null)
            {
                return;
            }

            // The order model is refreshed from the popup's result before any guest leaves, so the
            // split works on the updated builder.
            order.Update(result.Order);
            if (result.Guests.Count > 0)
            {
                GuestsToNewOrders(new HashSet<Guid>(result.Guests), result.BillGuests);
            }
        }

        /// <summary>
        /// Moves each guest in guests to a new order on the same tables, and bills them when
        /// billGuests is set. The permission checks, order creation and locking happen here on the
        /// UI side, and the item moves run in CreateNewOrders.
        /// </summary>
        private void GuestsToNewOrders(HashSet<Guid> guests, bool billGuests)
        {
            var orderOperations = Controllers.GetOrderOperations();
            var sourceOrder = order.Builder;

            IOrderPrices? orderPrices = null;
            IOrderTaxes? orderTaxes = null;
            IReadOnlyCollection<IAppliedDiscountItem>? orderDiscounts = null;

            var requiredPermissions = new List<Permission>();

            // With more than one guest, opening extra orders on the table needs
            // OPEN_MULTIPLE_ORDERS_ON_TABLE. CAN_CANCEL_BILL is added if any item of the chosen
            // guests, including child items, has the bill-cancelled mark.
            if (sourceOrder.Guests.Count > 1)
            {
                requiredPermissions.Add(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);

                if (sourceOrder.BillCancelledWithoutConfirmation &&
                    sourceOrder.Items.Where(p => guests.Contains(p.GuestId, GuidComparer.Default)).WithIncludedChildren().Any(e => e.BillCancelledWithoutConfirmation()))
                {
                    requiredPermissions.Add(Permission.CAN_CANCEL_BILL);
                }
            } 
            else if (sourceOrder.BillCancelledWithoutConfirmation)
            {
                orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder);
                orderDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(sourceOrder, orderPrices).ToArray();
                orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(sourceOrder, orderPrices, orderDiscounts);

                foreach (var entry in Services.Orders.GetIncludedEntries(sourceOrder).Where(e => e.BillCancelledWithoutConfirmation()))
                {
                    var confirmedResultSum = Services.Orders.GetOrderEntryResultSum(entry, sourceOrder, orderPrices, orderDiscounts.Where(d => !d.IsRoundDiscount()).ToList(), orderTaxes);
                    if (entry.ConfirmedResultSum != confirmedResultSum)
                    {
                        requiredPermissions.Add(Permission.CAN_CANCEL_BILL);
                        break;
                    }
                }
            }

            if (requiredPermissions.Count > 0 && MessageBox.ShowCheckPermissions(requiredPermissions, false) == null)
            {
                return;
            }

            // On another waiter's non-delivery order, billing needs CAN_PRINT_OTHERS_TABLES_BILL.
            // Without billing, CAN_ACCESS_OTHERS_TABLES is needed unless the section or the waiter
            // team allows access.
            if (!order.IsDeliveryOrder && !order.Waiter.IsCurrentUser)
            {
                if (billGuests)
                {
                    if (MessageBox.ShowCheckPermission(Permission.CAN_PRINT_OTHERS_TABLES_BILL) == null)
                    {
                        return;
                    }
                }
                else if (!order.Section.RestaurantSection.WaiterCanOpenOthersOrders
                         && !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, order.Waiter.User)
                         && MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES) == null)
                {
                    return;
                }
            }

            // An order with a reserve must have its banquet started, and a refusal aborts the
            // split.
            if (order.ReserveId != Guid.Empty && !Controllers.GetOrderOperations().EnsureBanquetIsStarted(order, LockedObjectsToken))
            {
                return;
            }

            // The order type is picked for the precheque fill requirements when billing and for
            // the order-create ones otherwise. An empty result aborts the split.
            var orderType = orderOperations.GetCommonOrderTypeForRequirements(billGuests
                ? OrderTypeFillRequirements.FillOnPrecheque
                : OrderTypeFillRequirements.FillOnOrderCreate, false);
            if (orderType.IsEmpty)
            {
                return;
            }

            // Before billing, the chosen guests' unprinted items are printed, and printed items
            // not yet cooking are started. A started time-pay service owned by one of these guests
            // is stopped and the manual stop is reported.
            if (billGuests)
            {
                var notPrinted = Services.Orders.GetNotPrintedItems(sourceOrder).Where(p => guests.Contains(p.GuestId)).ToList();
                if (notPrinted.Count > 0 && !orderOperations.CheckAndPrint(sourceOrder, notPrinted, LockedObjectsToken,
                        ViewManager.PermissionChecker, ViewManager.BackgroundRunner))
                {
                    return;
                }

                var cookingItems = sourceOrder.Items
                    .OfType<ICookingOrderItemBuilder>()
                    .WhereNotDeleted()
                    .Where(p => guests.Contains(p.GuestId) && p.PrintTime.HasValue && !p.CookingStartTime.HasValue)
                    .ToList();
                if (cookingItems.Count > 0)
                {
                    Services.Orders.StartProductsCooking(sourceOrder, cookingItems, false, LockedObjectsToken);
                }

                var startedTimePayService = sourceOrder.TryGetStartedTimePayService();
                if (startedTimePayService != null && guests.Contains(startedTimePayService.GuestId))
                {
                    Services.Orders.StopTimePayService(startedTimePayService, sourceOrder);
                    Services.FrontEvents.FireServiceManualStopped(sourceOrder, startedTimePayService);
                }
            }

            // All new orders are created and locked before anything is moved. When every guest of
            // the order is chosen, one fewer order is made. Example: 3 of 3 guests gives 2 new
            // orders, and 2 of 4 gives 2.
            var newOrders = new Stack<ILockHolder<IBaseOrderEntity>>();
            var ordersCount = guests.Count == order.Guests.Count ? guests.Count - 1 : guests.Count;
            for (var i = 0; i < ordersCount; i++)
            {
                var newOrder = ModelFactory.AllOrders.CreateOrder(order.Waiter, new TablesList(sourceOrder.Tables), -1, 1, orderType.Value);
                // If a lock fails partway, the locks of the orders created so far are released
                // and the split is abandoned.
                if (!newOrder.IsSuccessLock)
                {
                    while (newOrders.Count > 0)
                    {
                        newOrders.Pop().Dispose();
                    }
                    return;
                }
                newOrders.Push(newOrder);
            }
            // When every guest is chosen, the source order also takes the chosen order type.
            if (guests.Count == sourceOrder.Guests.Count && orderType.Value != null)
            {
                sourceOrder.OrderType = orderType.Value;
            }

            // The flyer question is asked only when the order has flyer discounts. Otherwise it is
            // false without a prompt.
            var moveFliers = order.DiscountItems.OfType<IFlyerDiscountItem>().Any() &&
                             MessageBox.ShowYesNo(OrderScreenLocalResources.DoMoveFliers, OrderScreenLocalResources.Fliers);
            // The current user is read here and passed in, so the background work gets the user as
            // it was when the split started.
            var user = CurrentUser;
            var result = ViewManager.BackgroundRunner
                .Run(
                    (_, __) => CreateNewOrders(
                        guests,
                        sourceOrder,
                        newOrders,
                        moveFliers,
                        user!,
                        orderPrices,
                        orderDiscounts,
                        billGuests),
                    CommonUILocalResources.PleaseWait);
            var newOrderId = result.Item1;
            var billErrors = result.Item2;
            // The error text is empty when every bill succeeded. Otherwise it lists one line per
            // failed guest.
            if (billErrors != string.Empty)
            {
                ViewManager.MessageBox.ShowError(billErrors);
            }

            // Navigation depends on the action-after-bill setting and only happens when a first
            // order id came back. The order page opens the first new order, and the cash page
            // opens it for payment unless this is a waiter station.
            if (newOrderId != null)
            {
                var newOrderInfo = ModelFactory.AllOrders.GetOpenedOrderInfoById(newOrderId.Value);
                switch (Services.Config.ActionAfterBill)
                {
                    case ActionAfterPrintType.PreviosPage:
                        {
                            ViewManager.NavigateToOrdersLastView();
                        }
                        break;
                    case ActionAfterPrintType.OrderPage:
                        {
                            ViewManager.NavigateToOrderEditIfPossible(newOrderInfo.BaseOrder, false, true, LockedObjectsToken, false);
                        }
                        break;
                    case ActionAfterPrintType.CashPage:
                        {
                            if (Services.LocalDevices.IsWaiterStation)
                            {
                                ViewManager.NavigateToOrdersLastView();
                            }
                            else
                            {
                                Controllers.GetOrderOperations().OpenOrder(newOrderInfo, LockedObjectsToken);
                            }
                        }
                        break;
                    case ActionAfterPrintType.BlockPage:
                        {
                            ViewManager.LockUI();
                        }
                        break;
                    default:
                        ViewManager.NavigateToOrdersLastView();
                        break;
                }
            }
        }

        /// <summary>
        /// Runs on the background runner. For each chosen guest it moves that guest's items to a
        /// popped new order, or keeps them on the source when the source has a single guest, and
        /// optionally bills. Returns the id of the first order filled or billed successfully and
        /// the joined bill errors.
        /// </summary>
        private (Guid? newOrderId, string error) CreateNewOrders(
            IReadOnlyCollection<Guid> guests, 
            IBaseOrderBuilder sourceOrder, 
            Stack<ILockHolder<IBaseOrderEntity>> newOrders, 
            bool moveFliers,
            IUser currentUser,
            IOrderPrices? sourceOrderPrices,
            IReadOnlyCollection<IAppliedDiscountItem>? sourceOrderDiscounts,
            bool billGuests)
        {
            Guid? firstOrderId = null;
            // Prices computed in GuestsToNewOrders are reused when present.
            var prices = sourceOrderPrices ?? Services.PriceList.CalculateOrGetFixedPriceInfos(sourceOrder);
            var billErrors = new List<string>();
            
            // Single throws if a chosen guest id is not a guest of the source order.
            foreach (var newOrderGuest in guests.Select(p => sourceOrder.Guests.Single(g => p == g.Id)))
            {
                // The branch is chosen from the source's guest count at each step. With one guest
                // the source order itself is used, which matches the one fewer order created when
                // all guests are chosen.
                if (sourceOrder.Guests.Count > 1)
                {
                    var entries = sourceOrder.Items.Where(p => p.GuestId == newOrderGuest.Id).ToList();

                    // Each guest takes the next locked order from the stack. The using block
                    // releases that order's locks after its items, discounts and bill are done.
                    var targetOrder = newOrders.Pop();
                    using (targetOrder)
                    {
                        // totalCost covers the guest's entries with all their children, and it
                        // decides how the sums are shared between source and new order.
                        var totalCost = entries.WithAllChildren().Sum(x => prices[x].Cost);
                        var shares = Services.Orders.GetSplitOrderItemsProportions(sourceOrder, totalCost, prices);
                        var lockedObjects = LockedObjectsToken.Concat(targetOrder.LockedObjects);
                        var targetOrderBuilder = targetOrder.Target.CreateBuilder();
                        var discountItems = sourceOrder.Discounts.Items.Select(item => (IDiscountItem)item.Clone()).ToList();

                        // Confirmed sums of the moved entries are reset before the move and
                        // recalculated on the source afterwards, so both orders carry sums
                        // matching their own items.
                        if (sourceOrder.BillCancelledWithoutConfirmation)
                        {
                            Services.Orders.ResetConfirmedResultSums(entries);
                        }

                        // The guests stay on the order's table, so the cooking places stay as they are (no dictionary).
                        Services.Orders.MoveProductsToAnotherOrder(sourceOrder, targetOrderBuilder, entries, targetOrderBuilder.Guests.ToList(), null);
                        // Fraction of the discounts that follows the moved items, from the
                        // shares. Example: 30 moved and 70 left gives 0.3. When both
                        // are 0, the whole share (1) goes to the new order, which avoids dividing
                        // by zero.
                        var sharingPrechequeProductsWithoutRounding = (shares.newSumDeltaForChildOrder + shares.newSumDeltaForSourceOrder > 0)
                            ? shares.newSumDeltaForChildOrder / (shares.newSumDeltaForChildOrder + shares.newSumDeltaForSourceOrder)
                            : 1m;
                        Services.Orders.CopyAndSplitDiscounts(sourceOrder, targetOrderBuilder, moveFliers, lockedObjects, discountItems, sharingPrechequeProductsWithoutRounding);
                        if (sourceOrder.BillCancelledWithoutConfirmation)
                        {
                            Services.Orders.RecalculateConfirmedResultSums(sourceOrder);
                        }

                        var targetOrderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(targetOrderBuilder);

                        // The moved-dish event is built from the entries priced in the target
                        // order.
                        var entriesForEvent = entries.SelectMany(item => item.GetLinearEventEntries(targetOrderPrices)).ToList();
                        Services.FrontEvents.FireDishMovedBetweenOrders(sourceOrder, targetOrderBuilder, entriesForEvent);

                        // Without billing, the first new order is remembered and the next guest
                        // follows.
                        if (!billGuests)
                        {
                            firstOrderId ??= targetOrderBuilder.Id;
                            continue;
                        }

                        // A failed bill does not stop the loop. Its message is kept with the
                        // guest's name, and firstOrderId is set only by a successful bill.
                        try
                        {
                            Bill(targetOrderBuilder, currentUser, lockedObjects);
                            firstOrderId ??= targetOrderBuilder.Id;
                        }
                        catch (BillOperationException exception)
                        {
                            billErrors.Add(newOrderGuest.Name + ": " + exception.Message);
                        }
                    }
                }
                else
                {
                    if (!billGuests)
                    {
                        firstOrderId ??= sourceOrder.Id;
                        continue;
                    }

                    try
                    {
                        Bill(sourceOrder, currentUser, LockedObjectsToken, sourceOrderPrices, sourceOrderDiscounts);
                        firstOrderId ??= sourceOrder.Id;
                    }
                    catch (BillOperationException exception)
                    {
                        billErrors.Add(newOrderGuest.Name + ": " + exception.Message);
                    }
                }
            }
            
            // The source order is saved once, after every guest has been handled.
            sourceOrder.ToBaseOrder().Save(LockedObjectsToken);
            
            var error = billErrors.Any() ? billErrors.Join(Environment.NewLine) : string.Empty;

            return (firstOrderId, error);
        }

        /// <summary>
        /// Bills the order and prints the bill unless it is a delivery order. If CAN_PRINT_BILL is
        /// missing and the permission prompt is refused, it returns without billing.
        /// </summary>
        private static void Bill([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IUser currentUser, ILockedObjectsToken token, IOrderPrices? orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem>? discounts = null)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (currentUser == null)
            {
                throw new ArgumentNullException(nameof(currentUser));
            }
            if (CurrentUser == null || !CurrentUser.Allowed(Permission.CAN_PRINT_BILL))
            {
                if (MessageBox.ShowCheckPermission(Permission.CAN_PRINT_BILL) == null)
                {
                    return;
                }
            }

            // The service call uses the silent background runner, since it is already running
            // inside the runner started by GuestsToNewOrders. Prices and discounts are passed only
            // when billing the source order.
            Services.Orders.Bill(
                orderBuilder,
                currentUser,
                ServiceBackgroundRunner.Silent,
                token,
                orderPrices: orderPrices,
                discounts: discounts);

            if (orderBuilder is not IDeliveryOrder)
            {
                PrintManager.PrintBill(orderBuilder, currentUser, false);
            }
        }

        /// <summary>
        /// Returns true when every passed product is a service, after showing the message and
        /// closing the popup. Callers then stop printing.
        /// </summary>
        private bool OnlyServicesSelected(IOrderItemWithChildrenModelBase[] selectedProducts)
        {
            if (selectedProducts.All(x => x.Dish.IsService))
            {
                MessageBox.ShowOk(OrderMoveOperationsLocalResources.StickersForServicesNotPossibleToPrint, CommonUILocalResources.Attention);
                ClosePopup();
                return true;
            }

            return false;
        }
    }
}
