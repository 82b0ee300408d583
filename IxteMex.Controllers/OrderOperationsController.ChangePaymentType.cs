/*
 * Replaces the payment of a closed order by reversing it (storno) and closing a fresh copy that
 * carries the new payment. It also reissues a closed-session order with a VAT invoice attached.
 * The open-session and invoice flows take the same path: StornoOrder returns a lock on the
 * reversed order and a lock on a new order builder. The new builder gets its payments and is
 * saved. The reversed order is then stornoed on the session, saved and announced through
 * FireOrderReturned, and only after that is the new copy closed under a progress bar. The
 * closed-session variant hands both steps to two service calls instead. PrintOrderOnPayIfNeeded
 * separately decides, from the auto print option, whether unprinted entries must be checked
 * against the menu, printed, or prepared before payment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers {
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController {
        /// <summary>
        /// Returns false when payments is empty, when the new copy cannot be locked, or when drawer
        /// mapping is on and no drawer is linked to the user. A failed final close is not reported
        /// as false but rethrown as BrarovoException. Null arguments throw ArgumentNullException,
        /// and token is only passed on to StornoOrder.
        /// </summary>
        public bool TryChangePaymentType(IClosedOrderInfoModel model, IReadOnlyList<(IPaymentType paymentType, decimal sum)> payments, ICafeSession cafeSession,
            bool needHideOnCashRegister, ILockedObjectsToken token) {
            // Filled by the out parameter of StornoOrder and later handed unchanged to
            // FastOrderClose for the new cheque.
            ChequeAdditionalInfo additionalInfo;
            if (model == null) {
                throw new ArgumentNullException(nameof(model));
            }

            if (payments == null) {
                throw new ArgumentNullException(nameof(payments));
            }

            if (cafeSession == null) {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }

            // Checked before any storno, so nothing is reversed when there is no payment to
            // replace it with.
            if (!payments.Any()) {
                MessageBox.ShowWarning(CurrentOrdersLocalResources.FailedToChangeOrderPaymentTypeFormat);
                Log.Warn($"Payment type did not change for order {model.BaseOrder.Id}: payments collection is empty.");
                return false;
            }

            Log.DebugFormat("Need hide on cashRegister: {0}", needHideOnCashRegister);
            // Runs without confirmation, navigation or bill cancel, with the fast-replacement flag
            // set. The result holds the lock on the reversed order, the lock on the new builder
            // and the storno result that StornoOnSession needs later.
            var stornoResult = StornoOrder(model, cafeSession, showConfirmation: false,
                needNavigateToOrderEdit: false, isPaymentTypeFastReplacement: true, needCancelBill: false, needHideOnCashRegister, token, out additionalInfo);

            var stornedOrderLock = stornoResult.StornedOrder;
            var newOrderLock = stornoResult.NewOrder;
            // When the new copy is not locked, the original order is put back into the
            // closed-orders list and its details are shown. For deliveries the deliveries screen
            // is opened instead.
            if (!newOrderLock.IsSuccessLock) {
                if (!model.IsDeliveryOrder) {
                    var newOrder = ModelFactory.AllOrders.AddOrUpdateClosedOrder(model.BaseOrder);
                    ViewManager.NavigateToClosedOrderDetails(newOrder, false, true);
                } else {
                    ViewManager.NavigateToDeliveriesScreenView();
                }
                return false;
            }

            var cashRegister = cafeSession.CashRegister;
            ICashDrawer externalCashDrawer = null;
            // With mapping off, externalCashDrawer stays null, and that null is what
            // StornoOnSession and FastOrderClose receive.
            if (Services.CashDrawers.UseCashDrawersMapping) {
                var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cashRegister, CurrentUser);
                if (cashDrawerHolder == null) {
                    MessageBox.ShowOk(string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, cashRegister),
                        CommonUILocalResources.Attention);
                    return false;
                }

                externalCashDrawer = cashDrawerHolder.CashDrawer;
            }

            // Disposing the lock at the end of this block releases the new copy whether the close
            // succeeds or throws.
            using (newOrderLock) {
                var newOrderBuilder = newOrderLock.Target;
                newOrderBuilder.NeedHideOnCashRegister = needHideOnCashRegister;

                var newOrder = newOrderBuilder.ToBaseOrder();

                var newPaymentItems = new List<IPaymentItem>();
                // Each tuple becomes one payment item with its own sum, for example [(card, 30),
                // (cash, 70.03)] adds two items. The items are also kept in newPaymentItems so the
                // catch below can remove exactly these and nothing else.
                foreach ((var paymentType, var sum) in payments) {
                    var paymentItem = Services.Orders.CreatePaymentItem(paymentType, null);
                    paymentItem.Sum = sum;
                    newOrderBuilder.Payments.Add(paymentItem);
                    newPaymentItems.Add(paymentItem);
                }

                // Only the last cash item that is neither prepay nor preliminary is adjusted,
                // searched over all builder payments. If there is no such item, no rounding is
                // applied. Whatever GetNondiscountRoundingSum returns is added, so a return of
                // -0.03 turns 70.03 into 70.00.
                var cashPayment = newOrderBuilder.Payments.LastOrDefault(p => p.Type.TransactionType == TransactionType.CASH && !p.Prepay && !p.IsPreliminary);
                if (cashPayment != null) {
                    cashPayment.Sum += Services.Discounts.GetNondiscountRoundingSum(newOrderBuilder.Payments, cashPayment.Sum);
                }

                // The new copy is saved under its own locked objects before the old order is
                // reversed on the session.
                newOrder.Save(newOrderLock.LockedObjects);

                using (stornedOrderLock) {
                    // Taxes are derived from these prices and the applied discounts, so prices
                    // must be read first. The same prices and discounts also feed
                    // GetPaymentDiscountsForOrder, which is limited to payments processed as a
                    // discount.
                    var orderPrices = Services.PriceList.GetFixedOrderPrices(stornedOrderLock.Target);
                    var appliedDiscount = stornedOrderLock.Target.Discounts.FixedAppliedDiscounts;
                    var orderTaxes = Services.PriceList.GetFixedOrderTaxes(stornedOrderLock.Target, orderPrices, appliedDiscount);
                    // retryOnValidate is false, and the hide flag is passed through so the
                    // reversal and the new copy agree on cash-register visibility.
                    Services.Orders.StornoOnSession(
                        stornoResult.Result,
                        cafeSession,
                        stornedOrderLock.Target,
                        Services.DataFactory.CreateAuthData(CurrentUser),
                        CurrentUser,
                        retryOnValidate: false,
                        externalCashDrawer,
                        orderPrices,
                        orderTaxes,
                        stornedOrderLock.Target.GetPaymentDiscountsForOrder(p => p.IsProcessedAsDiscount(), appliedDiscount, orderPrices),
                        needHideOnCashRegister
                    );

                    // Saved only after StornoOnSession has worked on the target, so the stored
                    // order includes the session storno.
                    var stornedOrder = stornedOrderLock.Target.ToBaseOrder();
                    stornedOrder.Save(stornedOrderLock.LockedObjects);

                    // The event comment is formatted with the new order number, which ties the
                    // returned order to its replacement.
                    Services.FrontEvents.FireOrderReturned(
                        stornedOrder,
                        cafeSession,
                        CurrentUser,
                        string.Format(CashServerLocalResources.StornoCommentForEvent, newOrder.Number),
                        false
                    );
                }

                try {
                    // The close of the new copy runs after the old order has been reversed and
                    // saved. A false result from the progress bar is turned into a
                    // BrarovoException so that it goes through the same cleanup and logging as a
                    // thrown one.
                    if (!ViewManager.ExecuteWithProgressBar(
                        func: changeMessage => Services.Orders.FastOrderClose(
                            newOrderBuilder,
                            Services.CurrentUser.ActiveSession.User,
                            ViewManager.PermissionChecker,
                            ViewManager.BackgroundRunner,
                            null,
                            newOrderLock.LockedObjects,
                            externalCashDrawer,
                            cashRegister,
                            ViewManager.CallerDeterminator,
                            true,
                            changeMessage,
                            additionalInfo,
                            needHideOnCashRegister: needHideOnCashRegister,
                            closeTime: stornedOrderLock.Target.CloseInfo?.CloseTime,
                            isPaymentTypeFastReplacement: true),
                        message: PaymentPageLocalResources.ExecutingPaymentOperation)) {
                        throw new BrarovoException(CashServerLocalResources.OrderPaymentError);
                    }
                } catch (BrarovoException ex) {
                    // Removes only the items added by this method, leaving any payments the
                    // builder got from StornoOrder. The exception is then rethrown to the caller.
                    // Only BrarovoException is caught here; other exception types propagate with
                    // the added items still on the builder.
                    newOrderBuilder.Payments.RemoveAll(newPaymentItems);
                    Log.Warn($"Payment type hasn't changed in order. {ex.Message}");
                    throw;
                }

                // Order models are refreshed only after the close succeeded.
                ModelFactory.UpdateOrders();
                Log.Info("Payment type has changed in order.");
            }

            return true;
        }

        /// <summary>
        /// Пытается изменить тип оплаты заказа из закрытой смены
        /// </summary>
        /// <returns>True если изменить удалось</returns>
        public bool TryChangePaymentTypeInClosedSession(IPastOrderModel model, IPaymentType newPaymentType, ICafeSession cafeSession,
            IAuthData authData = null) {
            #region Проверка входных данных

            if (model == null) {
                throw new ArgumentNullException(nameof(model));
            }

            if (newPaymentType == null) {
                throw new ArgumentNullException(nameof(newPaymentType));
            }

            if (cafeSession == null) {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            #endregion

            // When the caller passes no authorization, the user is asked for the two listed
            // permissions. A null result returns false before anything is reversed.
            if (authData == null) {
                var neededPermissions = new[] { Permission.CAN_STORN_CLOSED_ORDERS, Permission.CAN_AUTHORIZE_EMERGENCY_CANCEL };
                authData = MessageBox.ShowCheckPermissions(neededPermissions);
            }

            if (authData == null) {
                return false;
            }

            var pastOrder = model.PastOrder;

            // First throws if the model has no payments. Only this first payment is used, and only
            // for the log line below.
            var paymentModel = model.Payments.First();

            // Сторнируем старый заказ
            Services.Orders.StornoOnClosedSession(pastOrder, Services.DataFactory.CreateAuthData(CurrentUser), CurrentUser, cafeSession);

            // Создаём новый заказ с новым типом оплаты
            Services.Orders.NewOrderAfterStornoOnCloseSession(
                pastOrder,
                Services.DataFactory.CreateAuthData(CurrentUser),
                CurrentUser,
                newPaymentType
            );

            // Refreshed after both the storno and the new order exist, so the list shows the pair
            // together.
            ModelFactory.UpdateOrders();

            // Logs the first old payment type only, even when the order had several payments.
            Log.Info($"Payment type {paymentModel.PaymentTypeName} ({paymentModel.PaymentType.Id}) has been changed to {newPaymentType.Name} ({newPaymentType.Id}) in order #{pastOrder.Number} ({pastOrder.OrderId}).");
            return true;
        }

        public void TryPrintVatInvoiceForClosedSessionOrder(IClosedOrderInfoModel closedOrder, ICafeSession cafeSession, OrganizationDetailsInfo organizationDetailsInfo, ILockedObjectsToken token) {
            // The license check runs before the argument checks. With the module inactive this
            // throws InvalidOperationException even when arguments are null.
            if (!Services.License.IsBulgarianModuleActive(21071101)) {
                throw new InvalidOperationException("Cannot print VAT invoice: Bulgarian module is not active.");
            }

            if (closedOrder == null) {
                throw new ArgumentNullException(nameof(closedOrder));
            }

            if (cafeSession == null) {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            if (organizationDetailsInfo == null) {
                throw new ArgumentNullException(nameof(organizationDetailsInfo));
            }

            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }

            Log.Info("Print vat invoice for closed session order with number and id " + closedOrder.BaseOrder.ToLogString() + " started.");

            // Takes a usage of the session on its cash register for the whole operation. A null
            // usage shows an error and returns before StornoOrder, so nothing is reversed. The
            // using block releases it on every exit.
            using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister)) {
                if (cafeSessionUsage == null) {
                    MessageBox.ShowError(CurrentOrdersLocalResources.CannotStornoOrderFromClosedSession);
                    return;
                }

                // Called with fast replacement off and hide off. The later session storno and the
                // close of the new copy both force hide on regardless.
                var stornoResult = StornoOrder(closedOrder, cafeSession, showConfirmation: false,
                    needNavigateToOrderEdit: false, isPaymentTypeFastReplacement: false, needCancelBill: false, needHideOnCashRegister: false, token: token, out var additionalInfo);
                // Both locks are disposed together when this block ends, including on the early
                // returns below.
                using (var stornedOrderLock = stornoResult.StornedOrder)
                using (var newOrderLock = stornoResult.NewOrder) {
                    if (!newOrderLock.IsSuccessLock) {
                        if (!closedOrder.IsDeliveryOrder) {
                            var newClosedOrder = ModelFactory.AllOrders.AddOrUpdateClosedOrder(closedOrder.BaseOrder);

                            ViewManager.NavigateToClosedOrderDetails(newClosedOrder, false, true);
                        } else {
                            ViewManager.NavigateToDeliveriesScreenView();
                        }

                        return;
                    }

                    var cashRegister = cafeSession.CashRegister;
                    ICashDrawer externalCashDrawer = null;
                    if (Services.CashDrawers.UseCashDrawersMapping) {
                        var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cashRegister, CurrentUser);
                        if (cashDrawerHolder == null) {
                            MessageBox.ShowOk(string.Format(CommonLocalResources.NotFoundLinkUserWithCashDrawer, cashRegister),
                                CommonUILocalResources.Attention);
                            return;
                        }

                        externalCashDrawer = cashDrawerHolder.CashDrawer;
                    }

                    var oldOrder = closedOrder.BaseOrder;
                    // The document number and time are fetched once and used in both
                    // VatInvoiceInfo and VatInvoiceParameters, so the two always carry the same
                    // values.
                    var (documentNumber, documentTime) = Services.VatInvoice.GetDocumentNumberAndTime(oldOrder.Number, cafeSession);
                    // The new copy reuses the base type of the old order's first payment item.
                    // First throws if the old order has no payment items.
                    var paymentType = closedOrder.BaseOrder.GetPaymentItems().First().BaseType;

                    var newOrderBuilder = newOrderLock.Target;
                    newOrderBuilder.NeedHideOnCashRegister = true;
                    // Each call creates a new identifier, and the info is marked as an original.
                    newOrderBuilder.VatInvoiceInfo = new OrderVatInvoiceInfo(Guid.NewGuid(), organizationDetailsInfo.CustomerId, documentNumber, documentTime, true);
                    newOrderBuilder.VatInvoiceParameters = new VatInvoiceParameters(
                        order: oldOrder,
                        customerId: organizationDetailsInfo.CustomerId,
                        chequeNumber: oldOrder.Number.ToString(),
                        number: documentNumber,
                        documentTime: documentTime,
                        isOriginal: true,
                        fiscalRegisterNumber: cafeSession.CashRegisterSerial,
                        isEInvoice: true);
                    var newOrder = newOrderBuilder.ToBaseOrder();

                    var paymentItem = Services.Orders.CreatePaymentItem(paymentType, null);
                    // The single payment covers the result sum minus what was prepaid. A result of
                    // 120 with 20 prepaid gives a payment of 100.
                    paymentItem.Sum = Services.Orders.GetResultSum(newOrder) - newOrder.GetPrepaySum();
                    newOrderBuilder.Payments.Add(paymentItem);

                    newOrder.Save(newOrderLock.LockedObjects);

                    var orderPrices = Services.PriceList.GetFixedOrderPrices(stornedOrderLock.Target);
                    var appliedDiscount = stornedOrderLock.Target.Discounts.FixedAppliedDiscounts;
                    var orderTaxes = Services.PriceList.GetFixedOrderTaxes(stornedOrderLock.Target, orderPrices, appliedDiscount);
                    // Mirrors the session storno in TryChangePaymentType, except that hiding on
                    // the cash register is always on here.
                    Services.Orders.StornoOnSession(
                        stornoResult.Result,
                        cafeSession,
                        stornedOrderLock.Target,
                        Services.DataFactory.CreateAuthData(CurrentUser),
                        CurrentUser,
                        retryOnValidate: false,
                        externalCashDrawer,
                        orderPrices,
                        orderTaxes,
                        stornedOrderLock.Target.GetPaymentDiscountsForOrder(p => p.IsProcessedAsDiscount(), appliedDiscount, orderPrices),
                        needHideOnCashRegister: true
                    );

                    var stornedOrder = stornedOrderLock.Target.ToBaseOrder();
                    stornedOrder.Save(stornedOrderLock.LockedObjects);

                    Services.FrontEvents.FireOrderReturned(
                        stornedOrder,
                        cafeSession,
                        CurrentUser,
                        string.Format(CashServerLocalResources.StornoCommentForEvent, newOrder.Number),
                        false
                    );

                    try {
                        // Unlike the payment-type change, the close time is the current time
                        // rather than the reversed order's close time. No fast-replacement flag is
                        // set, and organizationDetailsInfo is passed so the close can issue the
                        // invoice for that organization.
                        if (!ViewManager.ExecuteWithProgressBar(
                            func: changeMessage => Services.Orders.FastOrderClose(
                                newOrderBuilder,
                                Services.CurrentUser.ActiveSession.User,
                                ViewManager.PermissionChecker,
                                ViewManager.BackgroundRunner,
                                null,
                                newOrderLock.LockedObjects,
                                externalCashDrawer,
                                cashRegister,
                                ViewManager.CallerDeterminator,
                                true,
                                changeMessage,
                                chequeAdditionalInfo: additionalInfo,
                                needHideOnCashRegister: true,
                                closeTime: DateTime.Now,
                                organizationDetailsInfo: organizationDetailsInfo),
                            message: CurrentOrdersLocalResources.InvoicePrintingOperationIsInProgress))
                        {
                            throw new BrarovoException(CurrentOrdersLocalResources.InvoicePrintingOperationError);
                        }
                    } catch (BrarovoException ex) {
                        // Nothing is removed from the builder on failure. The error is only logged
                        // with the old order's number and id, then rethrown.
                        Log.Warn($"Print vat invoice for closed session order with number and id {closedOrder.BaseOrder.ToLogString()} failed. {ex.Message}");
                        throw;
                    }

                    ModelFactory.UpdateOrders();

                    // Both the old and the new order are logged so the reversal and the invoice
                    // copy can be matched.
                    Log.Info($"Print vat invoice for closed session order with number and id {closedOrder.BaseOrder.ToLogString()}"
                        + $" succeeded. The new order number and id are {newOrder.ToLogString()}");
                }
            }
        }

        /// <summary>
        /// Returns true when every entry is already printed. Otherwise it returns the result of the
        /// step chosen by printOption, and option values other than the three handled ones also end
        /// in true.
        /// </summary>
        public bool PrintOrderOnPayIfNeeded(IBaseOrderBuilder orderBuilder, 
            AutoServicePrintTimeOption printOption,
            ILockedObjectsToken token,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner)
        {
            // Materialized once, so the empty check and every later call work on the same set of
            // entries.
            var notPrintedEntries = Services.Orders.GetNotPrintedItems(orderBuilder).ToList();
            if (notPrintedEntries.Count == 0) {
                //Всё уже напечатано - ничего делать не требуется.
                return true;
            }

            // The delivery flag is used only by the menu check in the NEVER branch.
            var deliveryOrder = orderBuilder is IDeliveryOrder;
            // With NEVER, nothing is printed. The result is whether all unprinted entries are in
            // the menu for the order's section, price category and pricing time.
            if (printOption == AutoServicePrintTimeOption.NEVER) {
                //проверяем, что блюда входят в меню по прайс-листу
                return Services.Orders.CheckOrderEntriesIncludedInMenuByPriceList(notPrintedEntries,
                    orderBuilder.RestaurantSection, orderBuilder.GetPriceCategory(), orderBuilder.PricingTime, deliveryOrder, 
                    permissionChecker, orderBuilder);
            } else {
                // Banquet orders skip both the before-pay print and the after-pay preparation.
                if (orderBuilder.IsBanquetOrder()) {
                    return true;
                }

                if (printOption == AutoServicePrintTimeOption.BEFORE_PAY) {
                    // BEFORE_PAY hands printing to CheckAndPrint now and stops payment when it
                    // returns false.
                    if (!CheckAndPrint(orderBuilder, notPrintedEntries, token, permissionChecker, backgroundRunner)) {
                        return false;
                    }
                } else if (printOption == AutoServicePrintTimeOption.AFTER_PAY) {
                    // AFTER_PAY does not print here. It only runs DoActionsBeforeServicePrint on
                    // the unprinted entries and stops payment when that fails.
                    if (!Services.Orders.DoActionsBeforeServicePrint(orderBuilder, notPrintedEntries, permissionChecker, backgroundRunner, token)) {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
