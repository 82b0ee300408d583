/*
 * Supports cancelling a whole order in one step. ConfirmFastCancelOrder builds a localized
 * confirmation text from the order kind and its payment state. CanUserFastCancelOrder collects the
 * permissions that the cancellation needs and asks for them, or returns auth data for the current
 * user when none are needed. The two private helpers then empty the order: TryFastDeleteOrderItems
 * removes printed items, combos and new items and saves under the caller's lock token, and
 * TryFastDeleteAllPrepays returns prepays while the cafe session is held in use. Each helper
 * reports failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using ReturnPaymentInfo = Brarovo.CashServer.Services.Data.Orders.ReturnPaymentInfo;
using ReturnPrePaymentInfo = Brarovo.CashServer.Services.Data.Orders.ReturnPrePaymentInfo;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// The message starts with one line chosen by order kind and may end with one payment
        /// warning; the result is the user's OK (true) or Cancel choice.
        /// </summary>
        public bool ConfirmFastCancelOrder(IBaseOrder order, bool isOrderClose)
        {
            var confirm = new StringBuilder();

            // Because the delivery test comes first, a delivery order gets delivery wording before
            // the banquet and table-service tests are reached.
            var delivery = order as IDeliveryOrder;
            if (delivery != null)
            {
                confirm.AppendFormatLine(CommonUILocalResources.ConfirmDeleteDelivery, delivery.Number);
                // When a ride is in progress, its cancellation message is appended and formatted
                // with the delivery number.
                var currentRide = delivery.Delivery.CurrentRide;
                if (currentRide != null)
                {
                    var rideMessage = Controllers.GetDeliveryOperations().GetRideCancelationMessage(currentRide, false);
                    confirm.AppendFormatLine(rideMessage, delivery.Number);
                }
            }
            else if (order.IsBanquetOrder())
            {
                confirm.AppendLine(CommonUILocalResources.ConfirmDeleteBanquetAndLinkedOrder);
            }
            else if (Routine == CashServerRoutine.TableService && order.IsTableServiceOrder())
            {
                // Only the first table's number goes into the message, even when the order has
                // several tables.
                confirm.AppendFormatLine(TableViewsLocalResources.ConfirmDeleteOrderMessagePattern, order.Tables.First.Num);
            }
            else
            {
                confirm.AppendLine(TableViewsLocalResources.ConfirmDeleteOrderMessage);
            }

            // A closed order always gets a closing line, worded by whether any payment items
            // exist. An open order gets a prepay line only if it is prepaid, and otherwise gets
            // nothing more.
            if (isOrderClose)
            {
                confirm.Append(order.GetPaymentItems().Any()
                    ? CommonUILocalResources.DeleteCloseOrderWithPrepay
                    : CommonUILocalResources.DeleteCloseOrder);
            }
            else if (Services.Orders.IsPrepaid(order))
            {
                confirm.Append(CommonUILocalResources.DeleteOpenOrderWithPrepay);
            }

            return MessageBox.ShowOkCancel(confirm.ToString(), CommonUILocalResources.Attention);
        }

        /// <summary>
        /// If the list stays empty, no dialog is shown and auth data for the current user is
        /// returned. Otherwise the check dialog receives the whole list.
        /// </summary>
        public IAuthData CanUserFastCancelOrder(IBaseOrder order, bool isOrderClose)
        {
            var permissions = new List<Permission>();
            // A closed order whose user holds the delete-closed permission lists only that
            // permission, so the storno, payment, bill and item checks below are skipped. The
            // permission is still listed even though it is already held, which makes the list
            // non-empty and shows the dialog.
            if (isOrderClose && Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_DELETE_CLOSED_ORDERS))
            {
                permissions.Add(Permission.CAN_DELETE_CLOSED_ORDERS);
            }
            else
            {
                if (isOrderClose)
                {
                    permissions.Add(Permission.CAN_STORN_CLOSED_ORDERS);
                }
                // Only payments that are both external and already processed externally need this
                // permission.
                if (order.GetPaymentItems().Any(pi => pi.IsExternal && pi.IsProcessedExternally))
                {
                    permissions.Add(Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }

                if (Services.Orders.IsPrepaid(order))
                {
                    permissions.Add(Permission.CAN_REMOVE_PREPAY);
                }

                if (!isOrderClose)
                {
                    // Example: an open order in BILL status needs CAN_CANCEL_BILL. So does one
                    // whose bill was cancelled without confirmation, if at least one item or
                    // included child carries the same flag.
                    if (order.Status == OrderStatus.BILL
                        || order.BillCancelledWithoutConfirmation && order.Items.WithIncludedChildren().Any(e => e.BillCancelledWithoutConfirmation()))
                    {
                        permissions.Add(Permission.CAN_CANCEL_BILL);
                    }
                }

                // Unlike the checks above, this permission is listed only when the user lacks it.
                if (Services.Orders.HasNonPrintedNotDeletedProducts(order) && !Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_DELETE_NOT_PRINTED_ITEMS))
                {
                    permissions.Add(Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
                }

                // Printed items add a permission only for open orders; a closed order goes through
                // the storn permission instead.
                if (!isOrderClose && Services.Orders.HasPrintedNotDeletedProducts(order))
                {
                    permissions.Add(Permission.CAN_DELETE_PRINTED);
                }
            }

            // This applies in both branches. All five conditions must hold: a waiter is set, it is
            // not the current user, the section bars opening others' orders, the two are not in
            // one waiter team, and the user lacks the permission.
            if (order.Waiter != null
                && order.Waiter != Services.CurrentUser.ActiveSession.User
                && !order.RestaurantSection.WaiterCanOpenOthersOrders
                && !WaiterTeamHelper.IsSameWaiterTeam(Services.CurrentUser.ActiveSession.User, order.Waiter)
                && !Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_ACCESS_OTHERS_TABLES))
            {
                permissions.Add(Permission.CAN_ACCESS_OTHERS_TABLES);
            }

            return permissions.Any()
                ? MessageBox.ShowCheckPermissions(permissions, true)
                : Services.DataFactory.CreateAuthData(Services.CurrentUser.ActiveSession.User);
        }

        private bool TryFastDeleteOrderItems(IBaseOrderBuilder order, IDeletionInfo deleteOrderItemInfo, IAuthData authData,
            ILockedObjectsToken token)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            // Deleting printed products needs a deletion method and reason, so without them the
            // method returns before changing anything.
            if (Services.Orders.HasPrintedNotDeletedProducts(order) && deleteOrderItemInfo == null)
            {
                Log.WarnFormat("Failed delete printed products: deleteOrderItemInfo must be not null");
                return false;
            }
            // A running time-pay service is stopped, and its manual-stop event fired, before any
            // item is touched.
            var startedTimePayService = order.TryGetStartedTimePayService();
            if (startedTimePayService != null)
            {
                Services.Orders.StopTimePayService(startedTimePayService, order);
                Services.FrontEvents.FireServiceManualStopped(order, startedTimePayService);
            }

            var errorMessage = (string) null;
            if (deleteOrderItemInfo != null)
            {
                // Printed items are the included items that have a PrintTime.
                var printedItems = Services.Orders.GetIncludedItems(order).Where(orderItem => orderItem.PrintTime.HasValue).ToArray();
                if (Services.ApiExtensions.Notifications.HasBeforeDeletePrintedItemsHandlers)
                {
                    // Extension handlers run through the background runner with a wait message. In
                    // background mode their progress messages go to NullAction, otherwise to
                    // messages.OnNext. Any returned error is shown and aborts before printed items
                    // are deleted.
                    var errors = ViewManager.BackgroundRunner.Run(
                        (messages, isBackground) => Services.ApiExtensions.Notifications.OnBeforeDeletePrintedItems(
                            order.ToBaseOrder(),
                            printedItems.Select(i => i.Id).ToArray(),
                            deleteOrderItemInfo.DeletionMethod,
                            authData.User,
                            isBackground
                                ? ServiceBackgroundRunner.NullAction
                                : messages.OnNext),
                            CommonUILocalResources.PleaseWait);

                    if (errors.Count > 0)
                    {
                        ViewManager.MessageBox.ShowError(string.Join(Environment.NewLine, errors), null);
                        return false;
                    }
                }

                // Only cooking items get a kitchen deletion cheque, whose reason text combines the
                // deletion reason and comment.
                var printedCookingItems = printedItems.OfType<ICookingOrderItem>().ToList();
                if (printedCookingItems.Any())
                {
                    var reason = string.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
                        deleteOrderItemInfo.DeleteReason, deleteOrderItemInfo.Comment);
                    PrintManager.PrintProductsDeletedServiceCheque(order, printedCookingItems, reason, Services.Orders.CreatePrinterCounter(order));
                }
                // Failures come back through the callback into errorMessage rather than as a
                // return value; the check below reads it.
                Services.Orders.DeletePrintedRootItems(order, printedItems, deleteOrderItemInfo.DeletionMethod, authData.User,
                    authData, deleteOrderItemInfo.DeleteReason, 0, message => { errorMessage = message; },
                    deleteOrderItemInfo.Comment, token);
            }
            // On an item deletion error the method returns before combos and new items are removed
            // and before the order is saved.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageBox.ShowError(string.Format(OrderScreenLocalResources.ItemDeletionErrorPattern, errorMessage));
                return false;
            }

            // The loop runs over a copied list, so removing combos during the loop does not
            // disturb its enumeration.
            foreach (var combo in order.Combos.ToList())
            {
                Services.Combo.RemoveCombo(order, combo);
            }

            // New (not printed) items get their own extension check and a deleted-new-items event
            // before removal.
            var productsNew = Services.Orders.GetNotPrintedItems(order).ToList();
            if (productsNew.Any())
            {
                if (Services.ApiExtensions.Notifications.HasBeforeDeleteNonPrintedItemsHandlers)
                {
                    var errors = ViewManager.BackgroundRunner.Run(
                        (messages, isBackground) => Services.ApiExtensions.Notifications.OnBeforeDeleteNonPrintedItems(
                            order.ToBaseOrder(),
                            productsNew.Select(i => i.Id).ToArray(),
                            authData.User,
                            isBackground
                                ? ServiceBackgroundRunner.NullAction
                                : messages.OnNext),
                            CommonUILocalResources.PleaseWait);

                    if (errors.Count > 0)
                    {
                        ViewManager.MessageBox.ShowError(string.Join(Environment.NewLine, errors), null);
                        return false;
                    }
                }

                // Price infos are computed while the items are still in the order, so the event
                // entries carry their prices.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var newItems = productsNew.SelectMany(item => Services.FrontEvents.GetEventEntry(item, orderPrices))
                                            .ToList();
                Services.FrontEvents.FireDeletedNewItems(order, newItems, authData.User);
                Services.Orders.RemoveItems(order, productsNew, true);
            }
            // The order is saved under the caller's lock token, whatever the final check below
            // decides.
            Services.Orders.ResetLastChangeTimeByWaiterToNow(order);
            order.ToBaseOrder().Save(token);

            // If any printed item survived the deletion, the result is false even though the other
            // changes are already saved.
            if (Services.Orders.HasPrintedNotDeletedProducts(order))
            {
                Log.WarnFormat("Cannot delete order: exist not deleted printed items.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns each prepay listed in returnPaymentInfo, grouped by payment-method key, through
        /// the prepay operations.
        /// </summary>
        private bool TryFastDeleteAllPrepays(IBaseOrderBuilder order, ILockedObjectsToken token,
            ReturnPaymentInfo returnPaymentInfo, IAuthData authData)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // When this regional feature is allowed by the license, bulk prepay deletion is
            // refused.
            if (Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.PREPAID_ORDERS_RETURN_SPECIFICS))
            {
                Log.Debug("Deleting all prepays is forbidden by license.");
                return false;
            }

            // The session must be in use and must still be the register's current session. A null
            // handle or a different session object is reported as a closed session.
            var register = returnPaymentInfo.CafeSession.CashRegister;
            using (var cafeSessionDispose = Services.CafeSessions.TryUseCafeSession(register))
            {
                if (cafeSessionDispose == null ||
                    !ReferenceEquals(returnPaymentInfo.CafeSession, Services.CafeSessions[register]))
                {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return false;
                }

                foreach (var prepayRegisterPair in returnPaymentInfo.PrePaymentItemsWithReturnInfo)
                {
                    var paymentMethods = prepayRegisterPair.Key;
                    foreach (var prepayItem in prepayRegisterPair.Value)
                    {
                        var prepay = prepayItem.PrepayItem;
                        // A listed prepay is skipped unless the order still holds one with the
                        // same Id under the same key, and that prepay is visible in prepayments.
                        var prepaysWithKey = order.GetPrepayDictionary().TryGetValue(paymentMethods);
                        if (prepaysWithKey.IsEmpty
                            || !prepaysWithKey.Value.Any(p => p.Id == prepay.Id && p.IsVisibleInPrepayments()))
                        {
                            continue;
                        }
                        // A cancellation needs all three: it was requested, the prepay type prints
                        // a cheque, and the return is fiscal.
                        var isCancellation = returnPaymentInfo.IsCancellation && prepay.Type.PrintCheque && prepayItem.IsReturnFiscal;
                        var actualPrepay = prepaysWithKey.Value.Single(p => p.Id == prepay.Id);
                        List<FiscalTag> fiscalTags = null;
                        // Fiscal returns on a Webkassa register need the refund form. Closing it
                        // returns false, but prepays already returned in earlier iterations stay
                        // returned.
                        if (register.IsOfdVersionWebkassa && prepayItem.IsReturnFiscal)
                        {
                            var kzRefundInfoModel = ViewManager.ShowKzRefundForm();
                            if (!kzRefundInfoModel.HasValue)
                            {
                                return false;
                            }

                            fiscalTags = kzRefundInfoModel.Value.ToFiscalTags();
                        }
                        // DoReturn is a local function that captures this iteration's prepay,
                        // fiscal tags and cancellation flag, and it runs under a progress bar that
                        // passes status text to changeMessage.
                        ViewManager.ExecuteWithProgressBar(DoReturn,
                            PrepayLocalResources.Undepositing, false);
                        void DoReturn(Action<string> changeMessage)
                        {
                            Controllers.GetPrepayOperations().DeletePrepayInternal(order, null, returnPaymentInfo.CafeSession,
                                authData, token,
                                actualPrepay, prepayItem.IsReturnFiscal, prepayItem.IsPrepayInClosedCafeSession, prepay.Sum,
                                returnPaymentInfo.ExternalCashDrawer, returnPaymentInfo.ChequeAdditionalInfo, fiscalTags, isCancellation,
                                changeMessage);
                        }
                    }
                }
            }

            // Reached once every listed prepay has been returned or skipped.
            return true;
        }
    }
}
