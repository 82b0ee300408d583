/*
 * Event handlers for the order edit screen, each reacting to a UI or order event. Most forward the
 * event to CurrentState, the controller's current state object, and pass LockedObjectsToken so the
 * state works under the locks this controller already holds. Handlers that open dialogs or run
 * long operations wrap the call in SuspendUpdatesByTimer and SuspendExternalOrderEdit, so timer
 * refreshes and outside edits cannot change the order mid-operation. Handlers that leave the
 * screen first ask CanExit. The static and instance helpers at the end handle weighable product
 * amounts, open prices and the client payment limit; the limit check shares the
 * checkLimitExceedingPermission field across calls.
 */
#pragma warning disable 1591
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Completables;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.GuestOperationsExtention;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.OrderCombos;
using Brarovo.CashServer.Services.Data.OrderExtentions;
using Brarovo.CashServer.Services.Data.OrderItemExtentions;
using Brarovo.CashServer.Services.Data.Pictures;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.PayService;
using Brarovo.CashServer.Services.Settings;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;
using IxteMex.Common;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.InputGestures;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BaseModels;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CustomControls;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Controllers.Extensions;
using ProductCategory = Brarovo.Data.ProductCategory;
using ProductSize = Brarovo.Data.ProductSize;
using Brarovo.CashServer.Services.Data.QuickPayments;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Orders;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Scales;
using IxteMex.Localization;
using Brarovo.Licensing;
using Brarovo.Common.PrintTemplates;
using Brarovo.CashServer.Services.OrderOperations;

namespace IxteMex.Controllers
{
    partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        void OnCookedProductServing(object sender, CookedProductServingEventArgs e)
        {
            // The event can reach several subscribers, so it is skipped when it belongs to another
            // order or when another handler has already set Handled.
            if (e.OrderId != order.Id || e.Handled)
            {
                return;
            }

            // Either suspension being active means an operation such as payment or billing is
            // running on this order. The request is refused with a warning and marked handled so
            // no other subscriber serves the item either.
            if (UpdatesByTimerSuspended || ExternalOrderEditSuspended)
            {
                MessageBox.ShowOk(OrderScreenLocalResources.CannotServeOrderItemWhileEditingThatOrder, CommonUILocalResources.Warning);
                e.Handled = true;
                return;
            }

            // SingleOrDefault yields null when this order has no item with that id and throws if
            // the id appears twice. The hard cast throws if the item is not an ICookingOrderItem.
            var cookedItem = (ICookingOrderItem)order.Builder.Items.SingleOrDefault(i => i.Id == e.CookedItemId);
            // Only items with no ServeTime yet are served, so a repeated event for an already
            // served item does nothing and stays unhandled.
            if (!(cookedItem is null) && cookedItem.ServeTime == null)
            {
                // The serve is applied to the matching model from ProductsWithCompounds, not to
                // the builder item. Single throws if that list lacks the id even though the
                // builder had it.
                CurrentState.OrderItemServed(order.ProductsWithCompounds.Single(i => i.Id == e.CookedItemId), LockedObjectsToken);
                e.Handled = true;
            }
        }

        void Events_OrderItemServed(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            CurrentState.OrderItemServed(e.Model, LockedObjectsToken);
            // Serving moves the selection to the served item; the unserve handler below leaves the
            // selection unchanged.
            order.SelectedItem = e.Model;
        }

        void Events_UnOrderItemServed(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            CurrentState.OrderItemUnServed(e.Model, LockedObjectsToken);
        }

        void Events_OrderItemPacked(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            // Packing marks apply only when packed status on cooking is enabled in config and the
            // order is a delivery. Otherwise the event is ignored without feedback.
            if (!Services.Config.PackedStatusOnCookingEnabled || !order.IsDeliveryOrder)
            {
                return;
            }

            CurrentState.OrderItemPacked(e.Model, LockedObjectsToken);
            order.SelectedItem = e.Model;
        }

        void Events_OrderItemUnPacked(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            // Same gate as packing, so an item can only be unpacked under the conditions in which
            // it could have been packed.
            if (!Services.Config.PackedStatusOnCookingEnabled || !order.IsDeliveryOrder)
            {
                return;
            }

            CurrentState.OrderItemUnPacked(e.Model, LockedObjectsToken);
            order.SelectedItem = e.Model;
        }

        void Events_ResetMultipleSelection(object sender, RoutedEventArgs e)
        {
            CurrentState.ResetMultipleSelection();
        }

        void Events_SetMultipleSelection(object sender, RoutedEventArgs e)
        {
            CurrentState.SetMultipleSelection();
        }

        void Events_OrderPayment(object sender, RoutedEventArgs e)
        {
            // Payment starts only if CanExit returns true. It is given the message about clearing
            // order customers on payment.
            if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnPayment))
            {
                return;
            }

            // Nested using blocks dispose in reverse order, lifting the external edit suspension
            // and then the timer suspension after payment finishes or throws.
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                CurrentState.OrderPayment(LockedObjectsToken);
            }
        }

        void Events_OrderBill(object sender, RoutedEventArgs e)
        {
            // Same suspensions as payment, plus a profiler span named Order.Bill that covers only
            // the bill operation.
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            using (Profiler.Start("Order.Bill"))
            {
                CurrentState.OrderBill(LockedObjectsToken);
            }
        }

        void Events_OrderCancelBill(object sender, RoutedEventArgs e)
        {
            // Unlike billing, cancelling the bill runs without suspending timer updates or
            // external edits.
            CurrentState.OrderCancelBill(LockedObjectsToken);
        }

        void Events_OrderPrint(object sender, RoutedEventArgs e)
        {
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            using (Profiler.Start("Order.Print"))
            {
                CurrentState.OrderPrint(LockedObjectsToken);
            }
        }
        void Events_OrderItemDelete(object sender, RoutedEventArgs e)
        {
            CurrentState.OrderItemDelete(LockedObjectsToken);
        }

        void Events_OrderItemDeleteByCode(object sender, RoutedEventArgs e)
        {
            CurrentState.DeleteSelectedOrderItem(LockedObjectsToken);
        }

        void Events_SetOrderAsTab(object sender, RoutedEventArgs e)
        {
            // Both trailing arguments are passed as null. The order model itself decides whether a
            // move to the default table is needed.
            order.SetOrderAsTabAndMoveToDefaultTableIfNeed(LockedObjectsToken,null,null);
        }

        void Events_AddGuest(object sender, RoutedEventArgs e)
        {
            CurrentState.AddGuest(LockedObjectsToken);
        }

        void Events_GuestSelected(object sender, ModelEventArgs<IOrderItemGuestModel> e)
        {
            // In course view, tapping a guest assigns that guest to the selected item. Otherwise
            // it only changes which guest is selected.
            if (!order.IsCourseViewMode)
            {
                CurrentState.GuestSelected(e.Model);
            }
            else
            {
                CurrentState.OrderItemSelectGuest(e.Model, LockedObjectsToken);
            }
        }

        void Events_ProductSelected(object sender, ModelEventArgs<IProductModel> e)
        {
            CurrentState.ProductSelected(e.Model.BaseProduct, LockedObjectsToken);
        }

        void Events_ProductMouseHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // The helper's task reports true when the press lasted one second. ContinueWith
            // without a scheduler runs on the thread pool, so the popup is marshalled back through
            // UiDispatcher.
            TapAndHoldHelper.MouseHold((FrameworkElement) sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct));
                });
        }

        void Events_ProductTouchHold(object sender, ModelEventArgs<IProductModel> e)
        {
            // Touch variant of the mouse hold above; the original touch event args are passed so
            // the helper can follow that touch.
            TapAndHoldHelper.TouchHold((FrameworkElement) sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.BaseProduct));
                });
        }

        void Events_FreeProductSelected(object sender, ModelEventArgs<ILoyaltyActionWithProductModel> e)
        {
            using (Profiler.Start("Order.AddFreeProduct"))
            {
                CurrentState.FreeProductSelected(e.Model, LockedObjectsToken);
            }
        }

        void Events_ModifierSelected(object sender, ModelEventArgs<IAvailableModifierModelBase> e)
        {
            CurrentState.ModifierSelected(e.Model, LockedObjectsToken);
        }

        void Events_OrderItemMinus(object sender, RoutedEventArgs e)
        {
            CurrentState.OrderItemMinus(LockedObjectsToken);
        }

        void Events_OrderItemPlus(object sender, RoutedEventArgs e)
        {
            CurrentState.OrderItemPlus(LockedObjectsToken);
        }

        void Events_OrderItemCopy(object sender, RoutedEventArgs e)
        {
            CurrentState.OrderItemCopy(LockedObjectsToken);
        }

        void Events_OrderItemSelectCourse(object sender, ModelEventArgs<int> e)
        {
            CurrentState.OrderItemSelectCourse(e.Model, LockedObjectsToken);
        }
        void Events_OrderItemPrintCourse(object sender, ModelEventArgs<IOrderItemModel> e)
        {
            CurrentState.OrderItemPrintCourse(e.Model, LockedObjectsToken);
        }

        void Events_OrderItemQuantityChange(object sender, RoutedEventArgs e)
        {
            CurrentState.OrderItemQuantityChange(LockedObjectsToken);
        }

        void Events_ShowOrderMoveOperationSelector(object sender, RoutedEventArgs args)
        {
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                CurrentState.ShowOrderMoveOperationSelector(LockedObjectsToken);
            }
        }

        // Отдельный метод подписии. Так как OrderEditController при разрезании заказа создается в других потоках,
        // а на Events могут быть подписаны несколько контроллеров одновременно.
        void Events_EnterToStopListEditMode(object sender, RoutedEventArgs e)
        {
            // After entering stop list edit mode, the handler unsubscribes itself, so further
            // enter events are not handled until exit subscribes it again.
            CurrentState.EnterToStopListEditMode();
            Events.EnterToStopListEditMode -= Events_EnterToStopListEditMode;
        }

        void Events_ExitFromStopListEditMode(object sender, RoutedEventArgs e)
        {
            CurrentState.ExitFromStopListEditMode();
            // Re-arms the enter handler removed on entry, so the next enter event reaches this
            // controller again.
            Events.EnterToStopListEditMode += Events_EnterToStopListEditMode;
        }

        void Events_DeleteOrder(object sender, RoutedEventArgs e)
        {
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                var orderOperations = Controllers.GetOrderOperations();
                // When the service forbids deleting outside a session, the cafe session check is
                // run with true, and the delete stops if it fails.
                if (!Services.Orders.CanDeleteOutOfSession(order.Builder) && !orderOperations.PrepareDeleteAndCheckCafeSession(true))
                {
                    return;
                }

                // Prepaid orders also need the session check with false, even when the first check
                // was skipped.
                if (order.Builder.WasPrepaid && !orderOperations.PrepareDeleteAndCheckCafeSession(false))
                {
                    return;
                }

                // Checks run in this order: sessions, user confirmation, then the permission check
                // that yields auth data. The first failure ends the delete with the order
                // unchanged.
                if (!orderOperations.ConfirmFastCancelOrder(order.Builder, false))
                {
                    return;
                }

                var authData = orderOperations.CanUserFastCancelOrder(order.Builder, false);
                if (authData == null)
                {
                    return;
                }

                // The lock is taken silently. If it cannot be acquired, the delete is abandoned
                // with no message here.
                using (var block = order.GetLockSilent(LockedObjectsToken))
                {
                    if (!block.IsSuccessLock)
                    {
                        return;
                    }

                    // Prepares the cancel parameters with the authorizing user's data; null from
                    // this step also aborts.
                    var orderOperationParams = orderOperations.BeforeFastCancelOpenedOrder(order, authData);
                    if (orderOperationParams == null)
                    {
                        return;
                    }

                    // The screen navigates back only on a successful cancel. The lock is released
                    // when the using block ends, after navigation.
                    if (orderOperations.TryFastCancelOpenedOrder(order, orderOperationParams, block.LockedObjects))
                    {
                        ViewManager.NavigateBackSafe();
                    }
                }
            }
        }

        void Events_GoToLastClosedOrder(object sender, RoutedEventArgs args)
        {
            if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnExit))
            {
                return;
            }
            // Same exit check as the other navigation handlers, using the exit wording instead of
            // the payment wording.
            CurrentState.GoToLastClosedOrder();
        }

        void Events_GoToCurrentOrders(object sender, RoutedEventArgs args)
        {
            CurrentState.GoToCurrentOrders();
        }

        void Events_SplitItem(object sender, RoutedEventArgs args)
        {
            CurrentState.SplitItem(LockedObjectsToken);
        }

        void Events_ShowDishPrices(object sender, RoutedEventArgs e)
        {
            // Only prices are shown; the stop list button is left as it is.
            Menu.ShowPrices = true;
        }

        void Events_ShowHideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
        {
            // Toggle. Hiding clears both prices and the stop list button. Showing always turns
            // prices on but shows the button only for an editable order and a user with
            // CAN_EDIT_MENU; otherwise the button keeps its current value.
            if (Menu.ShowPrices)
            {
                order.ShowStopListButton = false;
                Menu.ShowPrices = false;
            }
            else
            {
                if (order.IsEditable && CurrentUser.Allowed(Permission.CAN_EDIT_MENU))
                {
                    order.ShowStopListButton = true;
                }
                Menu.ShowPrices = true;
            }
        }

        void Events_HideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
        {
            // Unconditional hide, matching the hide branch of the toggle above.
            order.ShowStopListButton = false;
            Menu.ShowPrices = false;
        }

        void Events_StartTimePayService(object sender, RoutedEventArgs e)
        {
            CurrentState.StartTimePayService(LockedObjectsToken);
        }

        void Events_StopTimePayService(object sender, RoutedEventArgs e)
        {
            CurrentState.StopTimePayService(LockedObjectsToken);
        }

        void Events_TimePayServiceTimeLimitChange(object sender, RoutedEventArgs e)
        {
            CurrentState.TimePayServiceTimeLimitChange(LockedObjectsToken);
        }

        void Events_EditProductComment(object sender, RoutedEventArgs e)
        {
            CurrentState.EditProductComment(LockedObjectsToken);
        }

        void Events_EditProductOpenPrice(object sender, RoutedEventArgs e)
        {
            CurrentState.EditProductOpenPrice(LockedObjectsToken);
        }
        void Events_EditCompoundItem(object sender, RoutedEventArgs e)
        {
            CurrentState.EditCompoundItem(LockedObjectsToken);
        }

        void Events_MixClick(object sender, RoutedEventArgs e)
        {
            CurrentState.MixClick(LockedObjectsToken);
        }

        void Events_ChangeProductSize(object sender, RoutedEventArgs e)
        {
            CurrentState.ChangeProductSize(LockedObjectsToken);
        }

        void Events_SelectOrderType(object sender, RoutedEventArgs e)
        {
            // Null from the selector means no type was chosen; the order is then neither changed
            // nor saved.
            var selectedOrderType = OrderOperationsController.SelectOrderType(order.OrderType, order.IsDeliveryOrder);
            if (selectedOrderType.HasValue)
            {
                order.ChangeType(selectedOrderType.Value);
                // The type change is saved right away under this controller's locks, without going
                // through CurrentState.
                order.Save(LockedObjectsToken);
            }
        }

        void Events_SelectOrderWaiter(object sender, RoutedEventArgs e)
        {
            using (SuspendUpdatesByTimer())
            using (SuspendExternalOrderEdit())
            {
                // False is passed as the second argument. Only this waiter change is wrapped in
                // suspensions; guest count and table changes below are not.
                Controllers.GetOrderMoveOperations().ChangeOrderWaiter(order, false, LockedObjectsToken);
            }
        }

        void Events_SelectOrderGuestCount(object sender, RoutedEventArgs e)
        {
            Controllers.GetOrderMoveOperations().ChangeOrderGuestCount(order, LockedObjectsToken);
        }

        void Events_SelectOrderTable(object sender, RoutedEventArgs e)
        {
            Controllers.GetOrderMoveOperations().ChangeOrderTable(order, LockedObjectsToken);
        }

        void Events_SelectAdditionalInactivePriceListDocument(object sender, RoutedEventArgs e)
        {
            // Unlike its neighbours, this selection does not go through CurrentState and receives
            // no lock token.
            SelectAdditionalInactivePriceListDocument();
        }

        void Events_SetPriceListDocument(object sender, RoutedEventArgs e)
        {
            CurrentState.SetPriceListDocument(LockedObjectsToken);
        }

        void Events_ShowPreliminaryOrders(object sender, RoutedEventArgs e)
        {
            if (!CanExit(OrderScreenLocalResources.ClearOrderCustomersOnExit))
            {
                return;
            }
            ViewManager.NavigateToPreliminaryOrders();
        }

        void Events_ShowPreliminaryOrderPopup(object sender, ModelEventArgs<IPreliminaryOrderNumberModel> e)
        {
            // The popup gets the chosen preliminary order together with the current order and the
            // lock token, so it can act on this order under the held locks.
            ViewManager.ShowPreliminaryOrderPopup(e.Model.PreliminaryOrder, order, LockedObjectsToken);
        }

        void Events_ComboSelected(object sender, ModelEventArgs<(ComboSpecification comboSpec, Guid menuId)> e)
        {
            // The event model is a tuple; its combo specification and menu id are passed on
            // separately.
            CurrentState.ComboSelected(e.Model.comboSpec, e.Model.menuId, LockedObjectsToken);
        }

        void Events_AvailableComboSelected(object sender, ModelEventArgs<(AvailableCombo combo, ComboSpecification comboSpec, Guid menuId)> e)
        {
            CurrentState.AvailableComboSelected(e.Model.combo, e.Model.comboSpec, e.Model.menuId, LockedObjectsToken);
        }

        void Events_EditComboItem(object sender, RoutedEventArgs e)
        {
            // The check blocks editing only when the selected item's combo is explicitly not an
            // RMS combo and the card service is unavailable. With no selected item or no combo,
            // the null-propagated value is null, null == false is false, and editing proceeds.
            if ((order.SelectedItem?.GetCombo())?.BaseOrderCombo.IsRmsCombo == false && !Services.BraratroCard51.IsAvailable)
            {
                Log.Warn("POS-server is disabled. EditCombo not available.");
                MessageBox.ShowWarning(string.Format(BrarovoCard5LocalResources.BraratroCard5PosServerIsNotAvailableWithComment, CommonLocalResources.CannotEditCombo));
                return;
            }
            CurrentState.EditComboItem(LockedObjectsToken);
        }

        void Events_ChangeCourseView(object sender, RoutedEventArgs e)
        {
            order.ChangeCourseView();
        }

        void Events_QuickPayment(object sender, ModelEventArgs<IQuickPaymentButtonModel> e)
        {
            // The button model supplies both the payment type and a predefined sum for the quick
            // payment.
            CurrentState.OrderQuickPayment(LockedObjectsToken, e.Model.PaymentType, e.Model.DefinedSum);
        }

        /// <summary>
        /// Returns true without asking when the dish is not sold by balance or the barcode already
        /// carries a weight. Otherwise the amount popup decides: a value is applied to the product
        /// and yields true; cancel yields false and leaves the amount unchanged.
        /// </summary>
        static bool CheckProductWeight(IOrderItemProductModel product, bool hasBarcodeWithWeight)
        {
            if (!product.Dish.UseBalanceForSell || hasBarcodeWithWeight)
                return true;

            var amount = GetAmountForNewWeightableProduct(product);
            if (amount != null)
                product.ChangeAmount(amount.Value);

            return amount != null;
        }

        /// <summary>
        /// Returns null when the popup is cancelled, otherwise whether the price or the comment
        /// changed.
        /// </summary>
        bool? TrySetProductOpenPriceAndComment(IOrderItemProductModel productModel, IClientPriceCategory priceCategory, DateTime? orderPricingTime)
        {
            var priceAndComment = ViewManager.ShowOrderItemProductOpenPricePopup(productModel, orderPricingTime);

            if (priceAndComment == null)
                return null;

            // The comment change is computed first, and SetProductOpenPrice is the left operand of
            // the OR, so both run even when the comment changed.
            var commentChanged = TryChangeCookingItemComment(productModel.ProductOrderItem, priceAndComment.Value.Second);

            return SetProductOpenPrice(productModel, priceAndComment.Value.First, priceCategory, orderPricingTime) || commentChanged;
        }

        bool CheckClientPaymentsLimit(decimal additionalSum)
        {
            // Once a user has granted the limit override, the field is false and every later call
            // passes at once.
            if (!checkLimitExceedingPermission)
            {
                return true;
            }
            var limit = order.Builder.GetClientPaymentsLimit();
            // A null limit means no limit. With a limit of 1000, a total of 900 passes an addition
            // of 100 (1000 >= 1000) but asks for permission on 150 (1050).
            if (limit == null || limit >= order.TotalSum + additionalSum)
            {
                return true;
            }
            // Asks for EXCEED_CHECK_LIMIT. Success clears the flag so the question is not repeated
            // for this controller.
            var authData = MessageBox.ShowCheckPermission(Permission.EXCEED_CHECK_LIMIT, true, false, null);
            if (authData != null)
            {
                checkLimitExceedingPermission = false;
            }
            return authData != null;
        }


        /// <summary>
        /// The popup returns an amount and container pair, or null on cancel. The container is set
        /// on the product before the amount is returned, while the amount itself is applied by the
        /// caller.
        /// </summary>
        static decimal? GetAmountForNewWeightableProduct(IOrderItemProductModel product)
        {
            var amountAndContainer = ViewManager.ShowAmountEditPopup(product);
            if (amountAndContainer == null) return null;

            product.CurrentContainer = amountAndContainer.Value.Second;
            return amountAndContainer.Value.First;
        }
    }
}
