/*
 * Runs the order actions shared by the selection-mode states of the order edit controller: quick
 * payment, switching to another order, discounts, serving and unserving items, packing delivery
 * items, and navigating back. Quick payment is the main path. It checks permissions and the cafe
 * session, finds the cash drawer, prices the order through CalculateOrderData, adds one payment
 * item and prices the order again. It then checks the amounts with IsInvalidPaymentAmount, bills
 * the order, checks once more and closes the order under a progress bar. The serve, unserve and
 * pack actions each change the item model, save the order with the locked-objects token and then
 * fire a front event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ActionAfterPaymentType = Brarovo.CashServer.Services.Core.ActionAfterPaymentType;

namespace IxteMex.Controllers
{
    internal partial class OrderEditController
    {
        #region Nested type: StateBaseSelectionMode

        private abstract partial class StateBaseSelectionMode : StateOrderEditControllerBase
        {
            public sealed override void OrderQuickPayment(ILockedObjectsToken token, IPaymentType paymentType, decimal? sum)
            {
                // Quick payment is refused when the cash register for this order type supports buy
                // cheques and any item is a purchase item. The user is sent to the full payment
                // screen for that case.
                if (Services.Config.Group.Current.GetCashRegisterByOrderType(Order.OrderType).IsBuyChequeSupported() && Order.Builder.Items.Any(i => i.IsForPurchase()))
                {
                    MessageBox.ShowInfo(CommonUILocalResources.BuyOnPaymentScreen);
                    return;
                }

                // Timer updates and external order edits stay suspended for the whole payment. The
                // using blocks release both on every return path and when an exception escapes.
                using (Controller.SuspendUpdatesByTimer())
                using (Controller.SuspendExternalOrderEdit())
                {
                    // A null result from the permission prompt means the permission was not
                    // granted, so the payment is abandoned.
                    if (MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAYMENT, false) == null)
                        return;
                    if (!Controller.OrderOperationsController.CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot())
                        return;

                    ICashDrawer externalCashDrawer = null;
                    ICashDrawerHolder cashDrawerHolder = null;
                    // With cash-drawer mapping on, a drawer linked to the default register and the
                    // current user is required, and the payment stops without one. The bare drawer
                    // is later given to OpenDrawer, and the holder's drawer is given to
                    // FastOrderClose.
                    if (Services.CashDrawers.UseCashDrawersMapping)
                    {
                        cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(
                            Services.LocalDevices.DefaultCashRegister,
                            Services.CurrentUser.ActiveSession.User);
                        if (cashDrawerHolder == null)
                        {
                            MessageBox.ShowOk(
                                string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer,
                                    Services.LocalDevices.DefaultCashRegister),
                                CommonUILocalResources.Attention);
                            return;
                        }

                        externalCashDrawer = cashDrawerHolder.CashDrawer;
                    }
                    
                    var builder = Order.Builder;

                    var calculatedInfo = CalculateOrderData(builder);
                    List<IAppliedDiscountItem> appliedDiscounts = calculatedInfo.appliedDiscounts;
                    IOrderPrices orderPrices = calculatedInfo.orderPrices;
                    IOrderTaxes orderTaxes = calculatedInfo.orderTaxes;
                    decimal total = calculatedInfo.sum;
                    // pay is captured before the quick payment item is added to the builder. Later
                    // sums therefore count the new item only through sumToPay and never twice.
                    decimal prepay = Order.PrepaySum;
                    decimal pay = builder.Payments.Sum(p => p.Sum);

                    // Worked example with total 1000, prepay 200, existing payments 300 and no
                    // explicit sum: sumToPay = max(1000-200-300, 0) = 500. An explicit sum
                    // argument overrides this calculation.
                    decimal sumToPay = sum ?? Math.Max(total - prepay - pay, 0.0m);
                    IPaymentItem qp = Services.Orders.CreatePaymentItem(paymentType, null);

                    // With the same numbers and sum = 600 on a type that gives change, change =
                    // 600+200+300-1000 = 100. A type that cannot give change always yields 0, and
                    // IsInvalidPaymentAmount later rejects the overpayment.
                    decimal change = paymentType.CanGiveChange
                        ? sumToPay + prepay + pay - total
                        : 0.0m;
                    // When nothing is left to pay, no payment item is added, and the order goes
                    // straight to validation and billing.
                    if (sumToPay > 0)
                    {
                        qp.Sum = sumToPay;
                        // The compatibility check sees the existing non-removed payments plus the
                        // candidate item before the item is attached, so an incompatible type
                        // leaves the builder untouched.
                        if (!Services.Payment.CheckPaymentsAndProductCategoriesCompatibility(
                            builder.Payments.Where(p => p.Status != PaymentItemStatus.Removed)
                                .Append(qp).ToList(),
                            builder.Items, appliedDiscounts, change, builder,
                            orderPrices, orderTaxes))
                        {
                            MessageBox.ShowInfo(OrderScreenLocalResources.IncompatiblePaymentType);
                            return;
                        }

                        Services.Payment.AddPaymentItem(builder, qp);

                        // The order is priced again because the builder now holds the new payment
                        // and the result sum is derived from the builder. sumToPay and change are
                        // then recomputed from the new total.
                        var calculatedInfo2 = CalculateOrderData(builder);
                        appliedDiscounts = calculatedInfo2.appliedDiscounts;
                        orderPrices = calculatedInfo2.orderPrices;
                        orderTaxes = calculatedInfo2.orderTaxes;
                        total = calculatedInfo2.sum;
                        total = Services.Orders.GetResultSum(builder, orderPrices, appliedDiscounts,
                            orderTaxes);

                        sumToPay = sum ?? Math.Max(total - prepay - pay, 0.0m);
                        change = paymentType.CanGiveChange
                            ? sumToPay + prepay + pay - total
                            : 0.0m;
                        // If the recomputed amount differs from the amount first set, the item is
                        // corrected. The user is shown the new amount only when it was computed
                        // rather than passed in.
                        if (sumToPay != qp.Sum)
                        {
                            if (!sum.HasValue)
                                MessageBox.ShowOk(CurrencyHelper.MoneyToString(sumToPay), OrderScreenLocalResources.PaymentSum );
                            qp.Sum = sumToPay;
                        }
                    }

                    // Amounts are validated after the payment is added but before billing, so a
                    // shortfall or a disallowed overpayment stops the process before OrderBill
                    // runs.
                    if (IsInvalidPaymentAmount(total, prepay, pay, sumToPay, paymentType.CanGiveChange))
                        return;

                    // A false result from OrderBill ends the quick payment. Otherwise the builder
                    // is read again and the order is priced a third time, and the result is
                    // validated a second time.
                    if(!OrderOperationsController.OrderBill(Order, token, appliedDiscounts, orderPrices, isQuickPay: true))
                        return;

                    // Обновить оформление во viewModel результате манипуляций выше 
                    builder = Order.Builder;
                    
                    calculatedInfo = CalculateOrderData(builder);
                    appliedDiscounts = calculatedInfo.appliedDiscounts;
                    orderPrices = calculatedInfo.orderPrices;
                    orderTaxes = calculatedInfo.orderTaxes;
                    total = calculatedInfo.sum;

                    if (IsInvalidPaymentAmount(total, prepay, pay, sumToPay, paymentType.CanGiveChange))
                        return;

                    CustomerDisplay.ShowTotalSum(total);

                    try
                    {
                        // The change popup is queued asynchronously on the UI dispatcher and does
                        // not wait for the order to close.
                        if (change > 0.0m)
                            UiDispatcher.ExecuteAsync(() =>
                            {
                                ViewManager.ShowChangePopup(CurrencyHelper.MoneyToString(change), "", Array.Empty<(string option, string text)>());
                            });
                        ICashRegister register = Services.LocalDevices.DefaultCashRegister;
                        ICafeSession session = Services.CafeSessions[register];
                        IUser cashier = Services.LocalDevices.TryGetChequeCashier(session, register, CurrentUser);
                        // The progress bar runs the drawer opening and the order closing together.
                        // A false result is reported as a payment error, queued to the UI, and the
                        // method ends without navigating.
                        if (!ViewManager.ExecuteWithProgressBar(changeMessage =>
                            {
                                // The drawer opens early only if all of the following hold: fast
                                // drawer opening is configured; some manual, non-prepay,
                                // non-donation payment has a type that opens the drawer; the order
                                // is not a delivery; and at least one item is not deleted.
                                if (Services.Config.CashServerConfig.FastDrawerOpen)
                                    if (Order.PaymentItems
                                                .Where(p => !p.IsAutomatic && !p.Prepay && p.DonationInfo == null)
                                                .Any(payment => payment.Type.OpenCashDrawerOnPay) &&
                                            !Order.IsDeliveryOrder)
                                        if (builder.Items.Any(i => !i.IsDeleted()))
                                            register.OpenDrawer(externalCashDrawer, changeProgressBarMessage: changeMessage);

                            return Services.Orders.FastOrderClose(builder, cashier,
                                ViewManager.PermissionChecker, ViewManager.BackgroundRunner,
                                null,
                                token: token,
                                cashDrawer: cashDrawerHolder?.CashDrawer,
                                cashRegister: Services.LocalDevices.DefaultCashRegister,
                                determinator: ViewManager.CallerDeterminator,
                                suggestRepeatOnError: true,
                                changeProgressBarMessage: changeMessage);
                            }, CommonUILocalResources.PleaseWait, false))
                        {
                            UiDispatcher.ExecuteAsync(() => MessageBox.ShowError(CashServerLocalResources.OrderPaymentError));
                            return;
                        }

                        // With the block-page setting, a table-service order that has no tab name,
                        // for a user whose start page is the order screen, first returns to the
                        // orders view. In every block-page case the UI is then locked and the
                        // routine-based navigation below is skipped.
                        if (Services.Config.ActionAfterPayment == ActionAfterPaymentType.BlockPage)
                        {
                            if (Order.TabName is null && Services.Users.StartPage == UserStartPage.Order &&
                                Routine == CashServerRoutine.TableService)
                            {
                                ViewManager.NavigateToOrdersLastView();
                            }
                            ViewManager.LockUI();
                            return;
                        }
                        // After a successful close, fast food returns to a fast-food order and
                        // table service returns to the orders view. Either one falls back to
                        // additional operations when that navigation returns false.
                        switch (Routine)
                        {
                            case CashServerRoutine.FastFood:
                                if (!ViewManager.NavigateToOrderEditFastFood())
                                    ViewManager.NavigateToAdditionalOperations();
                                break;
                            case CashServerRoutine.TableService:
                                if (!ViewManager.NavigateToOrdersLastView())
                                    ViewManager.NavigateToAdditionalOperations();
                                break;
                            default:
                                throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFactory.Instance.GetLogger(typeof(StateBaseSelectionMode)).Warn("The quick payment was not completed. " + ex.Message);
                        // Only non-silent Brarovo errors are shown; any other exception is logged
                        // and swallowed here.
                        if (ex is BrarovoException && !(ex is SilentBrarovoException))
                        {
                            // When the builder has failed payments, the user sees the failure and
                            // is moved to the full payment flow with the same token. Otherwise
                            // only the message is shown and the order model is reloaded from its
                            // builder.
                            if (builder.HasFailedPayments())
                            {
                                MessageBox.ShowError(string.Format(OrderScreenLocalResources.QuickPaymentFailure, ex.Message));
                                OrderPayment(token);
                                return;
                            }
                            else
                            {
                                MessageBox.ShowError(ex.Message);
                                Order.Update(Order.Builder.ToBaseOrder());
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The steps depend on each other in order. Prices come first, discounts are applied to
            /// those prices, taxes use both, and the final sum uses all three. Reordering the steps
            /// would feed stale inputs to the later ones.
            /// </summary>
            private (List<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, decimal sum) CalculateOrderData(IBaseOrderBuilder builder)
            {
                IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(builder);
                List<IAppliedDiscountItem> appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(builder, orderPrices).ToList();
                IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(builder, orderPrices, appliedDiscounts);
                decimal sum = Services.Orders.GetResultSum(builder, orderPrices, appliedDiscounts, orderTaxes);
                return (appliedDiscounts, orderPrices, orderTaxes, sum);
            }

            /// <summary>
            /// Returns true, after showing a message, when the amounts cannot close the order. For
            /// example, with total 1000, prepay 200 and pay 300: sumToPay 400 gives 900, which is
            /// insufficient. sumToPay 600 gives 1100, which is rejected unless the payment type
            /// gives change. sumToPay 500 gives exactly 1000 and passes.
            /// </summary>
            private bool IsInvalidPaymentAmount(decimal total, decimal prepay, decimal pay, decimal sumToPay, bool canGiveChange)
            {
                decimal sum = sumToPay + prepay + pay;

                if (sum > total && !canGiveChange)
                {
                    MessageBox.ShowInfo(string.Format(PaymentPageLocalResources.NoPaymentsWithAllowedChange));
                    return true;
                }

                if (sum < total)
                {
                    MessageBox.ShowInfo(string.Format(OrderScreenLocalResources.QuickPayNotSufficientFunds, total.MoneyToString(), prepay.MoneyToString(), sumToPay.MoneyToString(), pay.MoneyToString()));

                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns null when no customer exists for the id. Every counteragent field becomes
            /// null when the customer has no counteragent, so only the id and name are guaranteed
            /// to be filled.
            /// </summary>
            private static OrganizationDetailsInfo TryConvertToOrganizationDetailsInfo(Guid customerId)
            {
                ICustomerEntity customer = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(customerId);
                if (customer is null)
                {
                    return null;
                }

                return new OrganizationDetailsInfo(
                    customer.Id,
                    customer.Name,
                    customer.Counteragent?.Address,
                    customer.Counteragent?.Code,
                    customer.Counteragent?.AccountingReasonCode,
                    customer.Counteragent?.FullAddressPostCode,
                    customer.Counteragent?.FullAddressCountry,
                    customer.Counteragent?.FullAddressRegion,
                    customer.Counteragent?.FullAddressCity,
                    customer.Counteragent?.FullAddressStreet,
                    customer.Counteragent?.FullAddressHouse
                );
            }

            public override void SelectAnotherOrderOnSameTable(IOpenedOrderInfoModel orderModel)
            {
                // Delivery orders are rejected outright. Selecting the order that is already open
                // does nothing.
                if (orderModel.IsDeliveryOrder)
                    throw new NotSupportedException();

                if (orderModel.Id == Order.Builder.Id)
                    return;

                // A fast-food order always takes the fast-food path, whatever the current routine
                // is, so only non-fast-food orders depend on Routine.
                switch (orderModel.IsFastFoodOrder ? CashServerRoutine.FastFood : Routine)
                {
                    case CashServerRoutine.FastFood:
                        ViewManager.NavigateToOrderEditFastFood(orderModel);
                        break;
                    case CashServerRoutine.TableService:
                        // The permission prompt appears only when all of these hold: the order
                        // belongs to another waiter, the section forbids opening others' orders,
                        // and that waiter is outside the current user's team. A null result
                        // cancels the navigation.
                        if (!orderModel.Waiter.IsCurrentUser && !orderModel.Section.RestaurantSection.WaiterCanOpenOthersOrders &&
                            !WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, orderModel.Waiter.User) &&
                            MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_OTHERS_TABLES, false) == null)
                        {
                            return;
                        }
                        ViewManager.NavigateToOrderEdit(orderModel.Id, true, false);
                        break;
                    default:
                        throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Routine);
                }
            }

            public override void CreateNewOrderAndNavigateToIt()
            {
                OrderOperationsController.AddFastFoodOrderAndNavigate(false);
            }

            public override void FastChequeClick()
            {
                // The flag is raised only for the duration of the navigation call and is reset to
                // false right after it returns.
                Order.IgnoreServicePrintOvaldeNexit = true;

                ViewManager.NavigateToOrderEditFastFood();

                Order.IgnoreServicePrintOvaldeNexit = false;
            }

            public sealed override void GoBackFromOrder()
            {
                try
                {
                    if (Order.IsDeliveryOrder)
                    {
                        throw new InvalidOperationException("GoBackFromOrder event is not supported for delivery orders");
                    }

                    // A successful back navigation ends the action. Otherwise the target depends
                    // on the routine: additional operations for fast food, or the waiter's orders
                    // for any other routine.
                    if (ViewManager.TryNavigateBack())
                        return;

                    if (Routine == CashServerRoutine.FastFood)
                        ViewManager.NavigateToAdditionalOperations();
                    else
                        ViewManager.NavigateToOrdersByWaiter();
                }
                catch (Exception)
                {
                    throw;
                }
            }

            public sealed override void SetOrderDiscount(ILockedObjectsToken token)
            {
                // The average discount and increase percentages are captured before the popup.
                // This lets the customer display compare them with the values after the change.
                decimal oldDiscountPercent = Order.AverageDiscountPercent;
                decimal oldIncreasePercent = Order.AverageIncreasePercent;
                // If the popup returns false, the order is left as it is and the mode is not
                // reset.
                if (!ViewManager.ShowDiscountPopup(Order, Delivery, Controller.Menu.DynamicRegion.Loyalty, token))
                    return;

                CustomerDisplayHelper.ShowInfoAboutDiscountIncreaseChangedIfNecessary(oldDiscountPercent, oldIncreasePercent, 
                    Order.AverageDiscountPercent, Order.AverageIncreasePercent, Order.TotalSum);

                // After a discount change the editor always returns to single-selection mode.
                Order.SetMode(OrderEditMode.SingleSelection);
            }

            public override void ShowCustomerInfo()
            {
                // Only the first customer id is shown. First throws InvalidOperationException if
                // the order has no customer ids.
                Guid customerId = Order.Builder.CustomerIds.First();
                ICustomerEntity customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(customerId);
                ViewManager.ShowCustomerReadOnlyInfoPopup(customer, Permission.CAN_ACCESS_GUEST, Order.Builder, Order.IsEditable);
            }

            public sealed override void OrderItemServed(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                // Product and compound items are handled separately. Each one is served, the order
                // is saved with the token, and then the served event is fired for the underlying
                // order item. Models of other types are ignored.
                if (orderItem is IOrderItemProductModel productModel)
                {
                    productModel.Serve();
                    Order.Save(token);
                    Services.FrontEvents.FireDishServed(Order.Builder, productModel.ProductOrderItem);
                }

                if (orderItem is IOrderItemCompoundModel compModel)
                {
                    compModel.Serve();
                    Order.Save(token);
                    Services.FrontEvents.FireDishServed(Order.Builder, compModel.CompoundOrderItem);
                }
            }

            public sealed override void OrderItemUnServed(IOrderItemModel orderItem, ILockedObjectsToken token)
            {
                // The item becomes the selected item before it is unserved, even when the model
                // type matches neither branch.
                Order.SelectedItem = orderItem;

                // This mirrors serving: unserve, save with the token, then fire the
                // served-cancelled event for the product or compound item.
                if (orderItem is IOrderItemProductModel productItemModel)
                {
                    productItemModel.UnServe();
                    Order.Save(token);
                    Services.FrontEvents.FireDishServedCancelled(Order.Builder, productItemModel.ProductOrderItem);
                }
                if (orderItem is IOrderItemCompoundModel compoundModel)
                {
                    compoundModel.UnServe();
                    Order.Save(token);
                    Services.FrontEvents.FireDishServedCancelled(Order.Builder, compoundModel.CompoundOrderItem);
                }
            }

            public sealed override void OrderItemPacked(IOrderItemModel orderItemModel, ILockedObjectsToken token)
            {
                // Packing requires a delivery builder. Any other order type throws before any item
                // is touched.
                if (!(Order.Builder is IDeliveryOrderBuilder builder))
                    throw new InvalidOperationException("Packaing is only available for delivery order.");

                IOrderItemCookingModel orderItem = orderItemModel as IOrderItemCookingModel;
                // Models that are not cooking items, or that are deleted, are skipped silently.
                // Nothing is saved in that case.
                if (orderItem != null && !orderItemModel.Deleted)
                {
                    orderItem.Packed();
                    var cookingItem = orderItem.CookingItem;
                    // The packed status event is fired only for items cooked at a kitchen place.
                    // The order is saved in both cases, after the event.
                    if (cookingItem.CookingPlace.IsKitchen)
                        Services.FrontEvents.FireStatusChangedToNext(builder, cookingItem, KitchenDisplayLocalResources.ProcessingStatusPackedName);
                    Order.Save(token, true, true);
                }
            }
        }

        #endregion
    }
}
