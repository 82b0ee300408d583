/*
 * Decides how a paid order is closed and whether the user may leave the payment screen. Before
 * leaving, it asks for confirmations about unprocessed VAT invoices, guest discounts, deleting
 * payment-system orders and unprocessed payment items. It then removes zero-sum payment items and
 * flagged bonus items, and clears guest discounts. It shares the controller's orderClosing and
 * orderPaymentFailed flags: while orderClosing is set, CanNavigateFrom allows navigation with no
 * prompts, and OnOrderClosed clears it after navigating. It also builds the donation choices
 * offered for change, and warns when non-cash preliminary payments exceed the order total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController : ControllerWithLocks, IPaymentScreenController, IDisposable
    {
        /// <summary>
        /// Вычисление способа закрытия заказа.
        /// </summary>
        private SyncOrderCloseType CalcSyncOrderCloseType()
        {
            // Если счет мульти-пейментный, то закрываем синхронно - не отменяем заказ, бежим дальше.
            if (model.IsMultipleOrdersPayment || model.IsDeliveryOrder || model.OrderBuilder.Items.OfType<IServiceOrderItemBuilder>().Any())
            {
                // Multi-order payments, delivery orders and orders with service items close
                // synchronously whatever their payment kinds. This check runs first, so it wins
                // over the payment checks below.
                return SyncOrderCloseType.Sync;
            }

            // Если в платежах есть нефискальные, то нужно синхронно провесит их, потом закрыть асинхронно
            if (model.OrderBuilder.Payments.Any(p => !p.AsyncProcessSupported))
            {
                // One payment without async support is enough to force AsyncAfterProcessing, even
                // if every other payment supports async processing.
                return SyncOrderCloseType.AsyncAfterProcessing;
            }

            // Если все платежи фискальные, то закрываем асинхронно.
            return SyncOrderCloseType.Async;
        }

        /// <summary>
        /// Показать попап для ввода доп. информации для печати позиций на чеке
        /// </summary>
        /// <returns>false - операция отменена пользователем</returns>
        private bool ShowChequeAdditionalInfoPopupIfRequired()
        {
            // доп. Информация попап показывается только если печатается запрос на оплату и её ещё не было
            if (model.IsChequeSendVisible && model.Order.ChequeAdditionalInfo == null)
            {
                // Counts only payment items whose type prints a cheque, leaving out control-check,
                // verification and operations kinds. For example, items of 300 and 0 give 300, so
                // the popup can still appear.
                decimal prepaySum =
                    model.PaymentItems.Where(i => i.Kind.NotIn(PaymentKind.ControlCheck, PaymentKind.VerificationPayment, PaymentKind.Operations) && i.Type.PrintCheque)
                        .Sum(i => i.Sum);
                // The popup is skipped when nothing prepaid prints a cheque, when the section
                // receives cheques only on paper, or when the order was fiscalized before payment.
                if (prepaySum > 0 && model.Order.RestaurantSection.ChequeReceiveType != ChequeReceiveType.PRINT && !model.Order.IsFiscalizedBeforePayment())
                {
                    ICashRegister cashRegister = model.GetCashRegisterFor(model.Order.Id);
                    var info = ViewManager.ShowChequeAdditionalInfoPopup(
                        model.Order.RestaurantSection.ChequeReceiveType,
                        model.Order.RestaurantSection.ChequeReceiveDefaultEmail,
                        model.OrderBuilder.GetChequeAdditionalInfo(),
                        cashRegister.IsVirtual(),
                        model.NeedPrintFiscalChequeBeforePayment);
                    // A null result means the user cancelled; the caller gets false and no cheque
                    // info is stored.
                    if (info == null)
                    {
                        return false;
                    }
                    model.OrderBuilder.ChequeAdditionalInfo = info;
                }
            }

            // True also covers every case where no popup was needed.
            return true;
        }

        /// <summary>
        /// Проверяет возможность перехода c экрана оплаты. Если есть СЧФ и он еще не проведен, то спрашиваем об удалении 
        /// </summary>
        /// <returns>Можно ли перейти</returns>
        private bool CanNavigateFromWithCheckDetailedVatInvoice()
        {
            var order = model.OrderBuilder;
            // Warns when any detailed VAT invoice parameter key has no entry in the detailed
            // invoice info, including when that info is null. Cancelling the warning blocks
            // navigation.
            if (order.DetailedVatInvoiceParameters?.Keys.Any(x => order.DetailedVatInvoiceInfo?.ContainsKey(x) != true) == true
                && !MessageBox.ShowOkCancel(
                    PaymentPageLocalResources.NonProcessedEInvoiceDeletionWarning,
                    CommonUILocalResources.Warning))
            {
                return false;
            }

            // The same check for the single VAT invoice: parameters exist but no invoice info was
            // produced.
            if (order.VatInvoiceInfo == null
                && order.VatInvoiceParameters != null
                && !MessageBox.ShowOkCancel(
                    PaymentPageLocalResources.EInvoiceDeletionWarning,
                    CommonUILocalResources.Warning))
            {
                return false;
            }

            // After both confirmations, delegates to the single-argument CanNavigateFrom overload
            // with no user.
            return CanNavigateFrom(null);
        }

        /// <summary>
        /// Returns (donation type, payment type with currency, donation account) entries, each with
        /// a display name. It returns null rather than an empty list whenever donations are not
        /// offered.
        /// </summary>
        private IReadOnlyCollection<((IDonationType donationType,
             PaymentTypeAndCurrency paymentType,
             IAccount donationAccount) x, string name)> GetAvailableDonationsForChange(IEnumerable<IPaymentItem> paymentItems)
        {
            if(model.IsMultipleOrdersPayment)
                return null;
            if (!model.IsDonationVisible)
                return null;

            // Only payments that show change or allow card donation for this order qualify, and
            // exactly one must remain. For example, two change-displaying payments give null.
            var payments = paymentItems.Where(
                p => p.CanDisplayChange() || p.Type.IsDonationByCardAvailableFor(model.Order)).ToList();

            if (payments.Count != 1)
                return null;
            var payment = payments.Single();
            if (!payment.Type.IsDonationAllowed)
                return null;

            var paymentType = new PaymentTypeAndCurrency(payment.Type, payment.CurrencyInfo?.Currency);

            // Donation types with no account for the payment's type are dropped; Item3 holds that
            // account.
            var availableDonations = model.Order.GetAvailableDonationTypes(false)
                .Select(dt => (donationType: dt, paymentType, dt.TryGetAccountFor(payment.Type, false)))
                .Where(x => x.Item3 != null)
                .ToList();

            if(availableDonations.IsEmpty())
                return null;

            var result = availableDonations.Select(x => (x, x.Item1.Name)).ToList();

            // Every entry carries the same payment type, so this effectively asks whether the
            // payment is by card. If it is not, a leading entry with an all-null tuple and the
            // change-option label is added, letting the user keep the change instead of donating.
            if (!result.All(y => y.Item1.Item2.PaymentType.IsCard()))
            {
                result = result.StartWith(((null, null, null),
                    PaymentPageLocalResources.ChangeDonationOption)).ToList();
            }

            return result;
        }

        /// <summary>
        /// Besides answering whether leaving is allowed, this may change the order on the way
        /// (removing items, clearing discounts, unprocessing service items). So earlier changes can
        /// already be applied when a later step returns false.
        /// </summary>
        private bool CanNavigateFrom(ICashRegister cashRegister, bool checkOpenedCashDrawer, IUser currentUser, bool duringAsyncPayment = false)
        {
            // показываем попап открытого денежного ящика, если требуется такая проверка
            if (checkOpenedCashDrawer)
            {
                // The cash drawer popup is shown before any other check, even if navigation is
                // then refused.
                ViewManager.ShowCashDrawerPopup(cashRegister);
            }

            // если заказ закрывается удачно, то перейти можно без какого-либо подтверждения, подтверждение осуществляется внутри OnOrderClosed
            if (orderClosing)
            {
                // orderClosing skips every prompt and cleanup below; OnOrderClosed resets it.
                return true;
            }

            // The failure flag is cleared in both branches' effect. During async payment, a failed
            // payment blocks navigation and a successful one allows it at once. Outside async
            // payment, both cases fall through to the checks below.
            if (orderPaymentFailed)
            {
                // сбрасываем флаг здесь, т.к. ошибка при отмене заказа может быть проигнорирована (пользователь нажал Back, а потом в диалоге ответил "Я уверен")
                orderPaymentFailed = false;

                if (duringAsyncPayment)
                {
                    return false;
                }
            }
            else
            {
                if (duringAsyncPayment)
                {
                    return true;
                }
            }

            // если мы не НК и не подключились к НК, то можно уходить
            if (!Services.MainCash.IsMainCash && !Services.MainCash.IsConnected)
            {
                // A cash that is neither the main cash nor connected to it leaves with nothing to
                // confirm or clean up.
                return true;
            }

            // если у заказа установлены скидки для гостей, то предупреждаем о том, что они будут удалены в БД
            bool shouldClearGuestsDiscount = model.OrderBuilder.NeedClearGuestDiscounts();
            // Declining keeps the user on the screen. The discounts themselves are cleared only
            // near the end, after every possible refusal.
            if (shouldClearGuestsDiscount
                && !MessageBox.ShowYesNo(
                    CashPageLocalResources.GuestDiscountsDeletingConfirmation, CommonUILocalResources.Confirm))
            {
                return false;
            }

            // для заказов платежных систем действия при уходе со страницы оплаты отличаются
            if (Services.FrontEntities.Contains(model.Order.Id) && model.Order.IsPaymentSystemServiceOrder())
            {
                // For payment-system service orders with an externally processed payment item, a
                // message is shown and leaving is allowed without deleting the order.
                if (model.Order.GetPaymentItems().Any(
                    p => p.Status.In(PaymentItemStatus.ProcessedExternally, PaymentItemStatus.ProcessedExternally)))
                {
                    MessageBox.ShowOk(PaymentPageLocalResources.NotEditableOrderCantBeDeleted, CommonUILocalResources.Warning);
                    return true;
                }

                if (!MessageBox.ShowYesNo(
                    PaymentPageLocalResources.OrderWillBeDeleted,
                    CommonUILocalResources.Confirm))
                {
                    return false;
                }

                // A verification payment blocks deletion even after the user has confirmed it.
                if (model.PaymentItems.Any(p => p.Kind == PaymentKind.VerificationPayment))
                {
                    MessageBox.ShowWarning(PaymentPageLocalResources.OrderDeletionUnavailable);
                    return false;
                }

                var items = model.Order.Items.OfType<IServiceOrderItemBuilder>();
                // Service items that need processing to be removed are unprocessed under a
                // progress bar. If that throws, the result of UnprocessingFailedHandler becomes
                // the return value.
                if (items.Any(item => NeedProcessToRemove(item.Status)))
                {
                    try
                    {
                        ViewManager.ExecuteWithProgressBar(
                            () => UnprocessAllServiceItems(model.OrderBuilder),
                            CashPageLocalResources.OrderItemsCanceling);

                        ModelUpdate();
                    }
                    catch (Exception e)
                    {
                        return UnprocessingFailedHandler(e, currentUser);
                    }
                }

                // Once orders are refreshed, orderClosing is set so later navigation checks pass
                // without prompts.
                ModelFactory.UpdateOrders();
                orderClosing = true;
                return true;
            }

            // удаляем платежные позиции с нулевой суммой, кроме неудаляемых видов и тех, которые требуют обработки при удалении
            model.PaymentItems
                .Where(p => p.Kind.NotIn(PaymentKind.VerificationPayment, PaymentKind.Preliminary, PaymentKind.Operations)
                         && !p.Item.NeedProcessToRemove()
                         && p.Sum == 0)
                .ToList()
                .ForEach(p => paymentOperationsController.RemovePaymentItemSync(model, p.Item, LockedObjectsToken, true));

            // удаляем все бонусные позиции, предусмотренные для удаления при уходе со страницы оплаты
            model.OrderBuilder.BonusItems.Where(bi => bi.RemoveOnLeavingPaymentPage)
                .ToList()
                .ForEach(p => Services.Payment.RemoveBonusItem(model.OrderBuilder, p));

            var nonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete = GetNonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete(true);
                
            ModelUpdate(); // для обновления суммы в платежной позиции, удалить которую не удалось
            // Declining deletes nothing and blocks navigation. Inside the loop, the first item
            // that cannot be deleted externally stops with false, and items removed before it stay
            // removed.
            if (nonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete.Any())
            {
                var deleteFullyProcessed = MessageBox.ShowYesNo(
                    CashPageLocalResources.NonProcessedAndNonFiscalizedItemsConfirmation,
                        CommonUILocalResources.Confirm);
                if (!deleteFullyProcessed)
                    return false;

                foreach (var paymentItem in nonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete)
                {
                    if(!TryDeletePaymentAsExternal(paymentItem))
                        return false;
                    paymentOperationsController.RemovePaymentItemSync(model, paymentItem, LockedObjectsToken, true);
                }
            }

            // Reached only when no refusal returned earlier, so a refusal never leaves guest
            // discounts cleared.
            if (shouldClearGuestsDiscount)
            {
                // очищаем скидки для гостей, т.к. всё предупреждение было выведено заранее
                ViewManager.ExecuteWithProgressBar(ClearGuestsDiscounts, CashPageLocalResources.GuestDiscountsDeleting);
            }
            // The model is refreshed again only if items were deleted or discounts cleared.
            if (nonProcessedAndNonFiscalizedLocallyPaymentItemsToDelete.Any() || shouldClearGuestsDiscount)
            {
                ModelUpdate();
            }

            return true;
        }

        /// <summary>
        /// Only non-cash preliminary items count, and nothing happens unless their sum exceeds the
        /// total. For example, 600 + 500 against a total of 1000 gives 1100, which triggers a
        /// warning.
        /// </summary>
        private void CheckPreliminaryPayment()
        {
            var preliminaries = model.PaymentItems.Where(
                p => p.Kind == PaymentKind.Preliminary && !p.Type.IsCash()).ToList();
            if (!preliminaries.Any())
                return;
            decimal preliminariesSum = preliminaries.Sum(p => p.Sum);
            if (preliminariesSum <= model.TotalSum)
                return;
            // With several items, one OK/Cancel warning shows the combined sum, and OK opens the
            // preliminary popup with no item selected.
            if (preliminaries.Count > 1)
            {
                if (ViewManager.MessageBox.ShowOkCancel(
                    string.Format(PaymentPageLocalResources.PreliminaryItemsSumWarning,
                    preliminariesSum.MoneyToString()),
                    CommonUILocalResources.Warning))
                {
                    ShowPreliminaryPaymentPopup(null);
                }
                return;
            }
            // A single item gets the edit/delete/cancel choice; the returned flag is ignored here.
            var preliminary = preliminaries.Single();
            ShowManagePreliminaryPaymentWarning(
                string.Format(PaymentPageLocalResources.PreliminaryItemSumWarningFormat,
                preliminary.Type.Name, preliminary.Sum.MoneyToString()),
                preliminary,
                true, LockedObjectsToken);
        }

        /// <summary>
        /// Returns whether the caller may still add a payment item of the current type. Cancel
        /// gives false, edit returns the passed value, and delete returns the passed value unless
        /// external deletion fails, which gives false.
        /// </summary>
        private bool ShowManagePreliminaryPaymentWarning(
            string warningText,
            IPaymentItemModel preliminary,
            bool canAddPaymentItemOfCurrentType,
            ILockedObjectsToken token)
        {
            // Must run on the UI thread.
            UiDispatcher.VerifyAccess();

            var canEditResult = ViewManager.MessageBox
                .ShowVariant1Variant2Cancel(warningText, CommonUILocalResources.Warning, 
                PaymentPageLocalResources.PreliminaryItemWarningEditItem, PaymentPageLocalResources.PreliminaryItemWarningDeleteItem);

            if (!canEditResult.HasValue)
            {
                canAddPaymentItemOfCurrentType = false;
            }
            else if (canEditResult.Value)
            {
                ShowPreliminaryPaymentPopup(preliminary);
            }
            else
            {
                if (!TryDeletePaymentAsExternal(preliminary.Item))
                    return false;
                // Removal runs asynchronously under the caller's token, then the model is
                // refreshed.
                paymentOperationsController.RemovePaymentItemAsync(model, preliminary.Item, token);
                ModelUpdate();
            }

            return canAddPaymentItemOfCurrentType;
        }

        private void OnOrderClosed(ILockedObjectsToken token, IUser currentUser, bool isSyncPayment)
        {
            // Called on the UI thread once the order is closed; it clears any payment-failure flag
            // first.
            UiDispatcher.VerifyAccess();

            if (orderPaymentFailed)
            {
                orderPaymentFailed = false;
            }

            if (isSyncPayment)
            {
                // Only synchronous payments navigate from here. The navigation check runs before
                // orderClosing is reset below, so it still sees the closing state.
                NavigateToAfterPaymentPage(model, CanNavigateFrom(currentUser), token, deliverySendCancelledByPlugin);
            }

            // сбрасываем флаг, чтобы при последующем уходе со страницы запрашивалось подтверждение
            orderClosing = false;
        }
    }
}
