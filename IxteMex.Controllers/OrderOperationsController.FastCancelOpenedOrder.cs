/*
 * Gathers everything needed to quickly cancel an order, for both closed and still-open orders, and
 * packs it into an OrderCancelInfo without changing the order itself. Each Before… method runs its
 * checks and dialogs in a fixed sequence and returns null as soon as a check fails or the user
 * dismisses a popup. GetInfoForDeletingPrePaymentItems is the step both paths share: it turns the
 * advance payments collected by CheckCanReturnAllPrepay into ReturnPaymentInfo entries grouped by
 * cash session and cash drawer. TryFastCancelOpenedOrder is the step that applies a cancel and
 * resyncs the model when it fails.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;

#endregion

namespace IxteMex.Controllers {
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController {
        /// <summary>
        /// Unlike the open-order path, this path builds one ReturnPaymentInfo for the order's own
        /// payments, checks cash on hand for the refund, and only then adds advance-payment
        /// entries, passing the cash refund sum so the prepay checks count it too.
        /// </summary>
        public OrderCancelInfo BeforeFastCancelClosedOrder(IBaseOrderEntity order, IAuthData authData) {
            // A null order is a programming error and throws, while business-rule failures below
            // return null.
            if (order == null) throw new ArgumentNullException(nameof(order));

            // Проверяем статус заказа. Нам нужен такой, чтобы с заказом ничего нельзя было сделать, но печатать чеки на него можно было
            if (order.Status != OrderStatus.CLOSED) {
                // Any status other than CLOSED throws instead of returning null, so callers must
                // route open orders to BeforeFastCancelOpenedOrder.
                throw new InvalidOperationException(string.Format("Order #{0} ({1}) status must be {2}. Current status is {3}.",
                    order.Number, order.Id, OrderStatus.CLOSED, order.Status));
            }
            // The client-card permission check is skipped entirely for an empty fast-cheque order.
            if (!Services.Orders.IsEmptyFastChequeOrder(order) && !CheckClientCardBoundOrderEditPermissions(order, true)) {
                return null;
            }
            // Получаем данные по авансовым платежам на отмену
            var prePaymentItemsWithReturnInfo = new Dictionary<ICashRegister, List<ReturnPrePaymentInfo>>();
            // если это предоплаченный заказ, то проверяем, что возможно сторнировать все авансовые платежи
            if (Services.Orders.IsPrepaid(order)) {
                // CheckCanReturnAllPrepay fills the dictionary by ref, mapping each cash register
                // to its returnable advance payments; a false result aborts the cancel.
                if (!Controllers.GetPrepayOperations().CheckCanReturnAllPrepay(order, ref prePaymentItemsWithReturnInfo)) {
                    return null;
                }
            }
            //запускаем попап для ввода причин отмены доставки (нужно для доставок)
            DeliveryCancellationParams deliveriyCancelParams = null;
            // Only delivery orders get the cancel-cause popup and the split-delivery warning;
            // other orders leave the delivery parameters null.
            var deliveryOrder = order as IDeliveryOrderEntity;
            if (deliveryOrder != null) {
                // A closed popup or one with no chosen option both abort, because the
                // null-conditional turns a missing result into a null option.
                var chooseDeliveryCancelCause = ViewManager.ShowDeliveryCancelCausePopup();
                if (chooseDeliveryCancelCause?.SelectedOption == null) {
                    return null;
                }
                deliveriyCancelParams = new DeliveryCancellationParams(
                    chooseDeliveryCancelCause.SelectedOption,
                    chooseDeliveryCancelCause.Comment,
                    DateTime.Now);

                // The warning is shown only after a cause has been chosen.
                ShowCancelSplitDeliveriesMessageIfNeeded(deliveryOrder);
            }
            // This list starts with the order's own payment entry and is then extended by
            // GetInfoForDeletingPrePaymentItems.
            var returnPaymentInfos = new List<ReturnPaymentInfo>();

            // получаем текущую кассовую смену
            var currentCashSession = ServiceFactory.Instance.CafeSessions.ActiveCafeSessions.SingleOrDefault(s => s.Id == order.SessionId);
            if (currentCashSession == null) {
                // Without an active session, the cancel is refused with an error unless the
                // license check for module 21071101 passes, in which case an earlier session that
                // has a cash register is looked up instead.
                if (!Services.License.IsBulgarianModuleActive(21071101)) {
                    MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                    return null;
                }

                // Пытаемся получить прошлую кассовую смену с кассой
                currentCashSession = TryGetPastCafeSessionWithCashRegister(order.Id);
                if (currentCashSession == null) {
                    return null;
                }
            }

            // выясняем объект наличности, с которого будем делать возврат
            // запрашиваем его только если он понадобится - заказ проведен с помощью IPaymentType.OpenCashDrawerOnPay, и включен маппинг объектов наличности
            ICashDrawer externalCashDrawer = null;
            // The drawer picker appears only when at least one payment type opens the cash drawer
            // and drawer mapping is on; otherwise externalCashDrawer stays null and the whole
            // session is the cash source.
            if ((order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay)) && Services.CashDrawers.UseCashDrawersMapping) {
                var chooseCashDrawer = ViewManager.ChooseCashDrawer(Services.CashDrawers.GetLinkedCashDrawers(currentCashSession.CashRegister, authData.User), currentCashSession.CashRegister);
                if (chooseCashDrawer == null) {
                    return null;
                }
                // The chosen drawer is used both for the availability check below and for the
                // returned payment entry.
                externalCashDrawer = chooseCashDrawer.CashDrawer;
            }

            // Counts only cash transactions that print a cheque, leaving out those processed as
            // discounts and prepay-closing transactions, since advance payments are handled
            // separately.
            decimal cashPaymentSum = order.CloseInfo.GetPaymentTransactions(order.Id)
                .Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction) && t.PaymentType.PrintCheque &&
                            t.Type == TransactionType.CASH)
                .Sum(payment => payment.Sum);

            // Если заказ доставочный, учитываем сумму долга доставщика
            cashPaymentSum -= GetCourierDebtSum(order) ?? 0m;

            // A null message means the session, or the chosen drawer, holds enough cash to pay
            // back cashPaymentSum.
            string errorMessage = Services.Orders.CheckAvailableRepaymentSum(currentCashSession, externalCashDrawer, cashPaymentSum);

            if (errorMessage != null) {
                MessageBox.ShowError(errorMessage);
                return null;
            }

            // выясняем дополнительную информацию для чека
            ChequeAdditionalInfo chequeAdditionalInfo = null;
            // The cheque recipient popup appears only when the register supports OFD and the order
            // has payments to storno; cancelling the popup aborts.
            if (currentCashSession.CashRegister.IsOfdSupported && HasPaymentsToStornoOnCashRegister(order, false)) {
                // выбираем пользователя и e-mail для отправки информации о чеке
                chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(
                    order.RestaurantSection.ChequeReceiveType,
                    order.RestaurantSection.ChequeReceiveDefaultEmail,
                    order.GetChequeAdditionalInfo());
                if (chequeAdditionalInfo == null) {
                    return null;
                }
            }

            // The cancellation chooser is shown only when the register supports cancellation and
            // there are payments to storno, because the && operands short-circuit.
            var isCancellation = currentCashSession.CashRegister.IsCancellationSupported() && HasPaymentsToStornoOnCashRegister(order, false) && ViewManager.ShowIsCancellationChooser(currentCashSession);
            // The prepayment map is null here, so a later advance payment that compares equal to
            // this entry is attached to it instead of creating a new one.
            returnPaymentInfos.Add(new ReturnPaymentInfo(externalCashDrawer, chequeAdditionalInfo, null, currentCashSession, isCancellation));

            // cashPaymentSum is passed on so each advance-payment cash check also reserves the
            // money already planned for this order's cash refund.
            if (!GetInfoForDeletingPrePaymentItems(order, authData, prePaymentItemsWithReturnInfo, ref returnPaymentInfos, cashPaymentSum)) {
                return null;
            }

            // Собираем информацию об отмене, привязанную к заказу
            return new OrderCancelInfo(returnPaymentInfos, deliveriyCancelParams, null, null, authData);
        }

        /// <summary>
        /// Warns that other parts of a delivery split across cash registers stay active, without
        /// stopping the cancel.
        /// </summary>
        private void ShowCancelSplitDeliveriesMessageIfNeeded(IDeliveryOrderEntity deliveryOrder) {
            if (deliveryOrder == null) {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            // Counts sibling split orders other than this delivery that are neither deleted nor in
            // a cancelled delivery; any one of them triggers the message.
            var hasNotCanceledSplitDeliveryOrders = Services.Deliveries.GetSplitDeliveryOrders(deliveryOrder)
                .Where(order => order.Delivery.Id != deliveryOrder.Delivery.Id)
                .Where(order => order.Status != OrderStatus.DELETED && order.Delivery.Status != DeliveryStatus.Cancelled)
                .ToList().Count > 0;

            if (hasNotCanceledSplitDeliveryOrders) {
                MessageBox.ShowOk(
                    BrdLocalResources.DeliverySplitByCashRegistersCancelAdditionalMessage,
                    CommonUILocalResources.Attention);
            }
        }

        /// <summary>
        /// Returns the courier's debt on a delivery, or null when the order isn't a delivery, has
        /// no courier, the debt service isn't configured, or courier debt is disabled in cafe
        /// setup.
        /// </summary>
        private decimal? GetCourierDebtSum(IBaseOrder order) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // Non-delivery orders yield null, which the caller treats as zero debt.
            var deliveryOrder = order as IDeliveryOrder;
            if (deliveryOrder == null) {
                return null;
            }

            if (deliveryOrder.Delivery.Courier == null) {
                return null;
            }

            // The false argument goes to the debt-service configuration check, and any state other
            // than Ok disables debt accounting.
            if (Services.PayInOut.IsDebtServiceConfigured(false) != RemotePaymentState.Ok) {
                return null;
            }

            if (!Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsCourierDebtAllowed) {
                return null;
            }

            return deliveryOrder.Delivery.CourierDebtSum;
        }

        /// <summary>
        /// Выполняет проверки на возможность быстрой отмены заказа и возвращает информацию об отмене
        /// </summary>
        /// <param name="order">Заказ для отмены</param>
        /// <param name="authData">Информация об авторизации</param>
        /// <returns>Информация об отмене</returns>
        public virtual OrderCancelInfo BeforeFastCancelOpenedOrder(IOrderModel order, IAuthData authData) {
            // The UI model is turned into a base order once, and every later service check and the
            // prepay step use this object.
            var baseOrder = order.Builder.ToBaseOrder();
            // Same permission gate as for closed orders: empty fast-cheque orders skip the
            // client-card check.
            if (!Services.Orders.IsEmptyFastChequeOrder(baseOrder) && !CheckClientCardBoundOrderEditPermissions(baseOrder, true)) {
                return null;
            }
            // Проверяем авансы на возврат
            var prePaymentItemsWithReturnInfo = new Dictionary<ICashRegister, List<ReturnPrePaymentInfo>>();
            if (Services.Orders.IsPrepaid(baseOrder)) {
                if (!Controllers.GetPrepayOperations().CheckCanReturnAllPrepay(baseOrder, ref prePaymentItemsWithReturnInfo)) {
                    return null;
                }
            }
            //проверяем причины отмены бронирования/банкета (нужно для бронирований/банкетов)
            var reserveCancelCause = default(ReserveCancelCause?);
            // Reserve and banquet orders need a cancel cause; GetReserveCancelCause returning no
            // value aborts the cancel.
            if (order.IsReserveOrder || order.IsBanquetOrder) {
                var currentReserve = Services.FrontEntities.Get<IReserveEntity>(order.ReserveId);
                reserveCancelCause = GetReserveCancelCause(baseOrder, currentReserve);
                if (!reserveCancelCause.HasValue) {
                    return null;
                }
            }
            //запускаем попап для ввода причин отмены доставки (нужно для доставок)
            DeliveryCancellationParams deliveryCancelParams = null;
            // The delivery flag on the model decides whether the cause popup runs, and the base
            // order must then be a delivery entity, otherwise this throws.
            if (order.IsDeliveryOrder) {
                var chooseDeliveryCancelCause = ViewManager.ShowDeliveryCancelCausePopup();
                if (chooseDeliveryCancelCause?.SelectedOption == null) {
                    return null;
                }
                deliveryCancelParams = new DeliveryCancellationParams(
                    chooseDeliveryCancelCause.SelectedOption,
                    chooseDeliveryCancelCause.Comment,
                    DateTime.Now);

                var deliveryOrder = baseOrder as IDeliveryOrderEntity;
                if (deliveryOrder == null) {
                    throw new InvalidOperationException("BaseOrder's expected to be a IDeliveryOrderEntity.");
                }
                ShowCancelSplitDeliveriesMessageIfNeeded(deliveryOrder);
            }
            //настраиваем текст для внесения в протокол удаления.
            //если заказ был распечатан, кухонные позиции были удалены и не было напечатано аннулирование,
            //то нужно ввести причину удаления отдельно.
            IDeletionInfo integralDeletionInfo = null;
            // Deletion reasons are collected only when printed products remain undeleted; the
            // delivery comment, if any, is passed as a starting text.
            if (Services.Orders.HasPrintedNotDeletedProducts(baseOrder)) {
                integralDeletionInfo = CollectDeletionInfo(order.NotDeletedProductsWithCompounds, deliveryCancelParams?.Comment);
                // A false Result means the deletion-info dialog was not completed, so the cancel
                // is aborted.
                if (!integralDeletionInfo.Result) {
                    return null;
                }
            }
            //мы не смогли остановить повременную услугу заказа. Спрашиваем у пользователя, нужно ли отменить заказ
            if (order.StartedTimePayService != null && !MessageBox.ShowOkCancel(
                OrderScreenLocalResources.ItemDeletionErrorServiceIsNotStopped,
                OrderScreenLocalResources.ItemDeletionErrorServiceIsNotStoppedTitle)) {
                return null;
            }

            // The open-order path has no entry for the order's own payments, so the list holds
            // only advance-payment entries, and cashPaymentSum keeps its default of zero.
            var returnPaymentInfos = new List<ReturnPaymentInfo>();
            // Получаем данные для отмены авансовых платежей
            if (!GetInfoForDeletingPrePaymentItems(baseOrder, authData, prePaymentItemsWithReturnInfo, ref returnPaymentInfos)) {
                return null;
            }

            ICashRegister cashRegisterForReturn = null;
            // обрабатываем кассовый аппарат для фискализированных заказов
            if (baseOrder.IsFiscalizedBeforePayment()) {
                cashRegisterForReturn = Controllers.GetOrderOperations().GetCashRegisterForReturnFiscalChequeBeforePayment(baseOrder);
                if (cashRegisterForReturn == null) {
                    return null;
                }
            }

            // Собираем информацию об отмене, привязанную к заказу
            return new OrderCancelInfo(returnPaymentInfos, deliveryCancelParams, integralDeletionInfo, reserveCancelCause, authData, cashRegisterForReturn);
        }

        /// <summary>
        /// Получает информацию для отмены авансового платежа
        /// </summary>
        /// <param name="baseOrder">Информация о заказе</param>
        /// <param name="authData">Информация об авторизации</param>
        /// <param name="prePaymentItemsWithReturnInfo">Авансовые платежи для отмены</param>
        /// <param name="returnPaymentInfos">Информация о сторнировании</param>
        /// <param name="cashPaymentSum">Сумма Внесения за заказ</param>
        /// <returns>Удалось ли получить информацию</returns>
        private bool GetInfoForDeletingPrePaymentItems(IBaseOrder baseOrder, IAuthData authData, Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> prePaymentItemsWithReturnInfo, ref List<ReturnPaymentInfo> returnPaymentInfos, decimal cashPaymentSum = 0) {
            if (baseOrder == null) {
                throw new ArgumentNullException(nameof(baseOrder));
            }
            if (authData == null) {
                throw new ArgumentNullException(nameof(authData));
            }

            // The outer loop walks registers from CheckCanReturnAllPrepay, and each inner item
            // carries its own cafe session.
            foreach (var prePaymentsInfo in prePaymentItemsWithReturnInfo) {
                var currentCashRegister = prePaymentsInfo.Key;
                // ToList copies the list, so the loop doesn't depend on that list staying
                // unchanged while entries are merged.
                foreach (var prePaymentInfo in prePaymentsInfo.Value.ToList()) {
                    var currentCashSession = prePaymentInfo.CafeSession;
                    // A missing session on an advance payment stops the whole return, not just
                    // that item.
                    if (currentCashSession == null) {
                        MessageBox.ShowError(PrepayLocalResources.CafeSessionIsClosed);
                        return false;
                    }

                    var useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
                    ICashDrawer externalCashDrawer = null;
                    // The drawer is picked per advance payment, so two payments from the same
                    // session can end up in different entries if different drawers are chosen.
                    if (prePaymentInfo.PrepayItem.Type.OpenCashDrawerOnPay && useCashDrawersMapping) {
                        var chooseCashDrawer = ViewManager.ChooseCashDrawer(Services.CashDrawers.GetLinkedCashDrawers(currentCashSession.CashRegister, authData.User), currentCashSession.CashRegister);
                        if (chooseCashDrawer == null) {
                            return false;
                        }
                        externalCashDrawer = chooseCashDrawer.CashDrawer;
                    }

                    // For fiscal cash advances, the cash available, per drawer when mapping is on
                    // and per session otherwise, must cover earlier fiscal cash advances already
                    // queued for the same session and drawer, plus this advance, plus
                    // cashPaymentSum; for example 1000 available against 300 queued + 400 + 500 =
                    // 1200 fails.
                    if (prePaymentInfo.PrepayItem.Type is ICashPaymentType && prePaymentInfo.IsReturnFiscal && (useCashDrawersMapping ? currentCashSession.GetCashTransactionSum(externalCashDrawer?.Id) : currentCashSession.GetCalculatedBookCash()) <
                        returnPaymentInfos.Where(item => useCashDrawersMapping ?
                                item.CafeSession == currentCashSession && item.ExternalCashDrawer == externalCashDrawer :
                                item.CafeSession == currentCashSession).ToList()
                            .Sum(item => item.PrePaymentItemsWithReturnInfo?.SelectMany(p => p.Value).Where(p => p.PrepayItem.Type is ICashPaymentType && p.IsReturnFiscal).Sum(p => p.PrepayItem.Sum) ?? 0) + prePaymentInfo.PrepayItem.Sum + cashPaymentSum) {
                        //если уходим в минус с учетом возвратов авансовых платежей с этой смены - выводим ошибку
                        MessageBox.ShowOk(useCashDrawersMapping ?
                                PrepayLocalResources.UnableUndepositNotEnoughCashDrawersMoney :
                                PrepayLocalResources.UnableUndepositNotEnoughCashRegistersMoney,
                            PrepayLocalResources.UndepositingCaption);
                        return false;
                    }

                    // выясняем дополнительную информацию для чека сторнирования
                    ChequeAdditionalInfo chequeAdditionalInfo = null;
                    // The recipient popup is shown only for OFD versions above 1.0,
                    // cheque-printing payment types, advances not fiscalized externally, and
                    // fiscal returns.
                    if (currentCashSession.CashRegister.IsOfdVersionHigher10 && prePaymentInfo.PrepayItem.Type.PrintCheque && !prePaymentInfo.PrepayItem.IsFiscalizedExternally && prePaymentInfo.IsReturnFiscal) {
                        chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(
                            baseOrder.RestaurantSection.ChequeReceiveType,
                            baseOrder.RestaurantSection.ChequeReceiveDefaultEmail,
                            baseOrder.GetChequeAdditionalInfo(prePaymentInfo.PrepayItem));
                        if (chequeAdditionalInfo == null) {
                            return false;
                        }
                    }

                    // Externally fiscalized advances never offer cancellation, and the chooser is
                    // shown only when the register supports it.
                    var isFiscalized = currentCashSession.CashRegister.IsCancellationSupported() && !prePaymentInfo.PrepayItem.IsFiscalizedExternally;
                    var isCancellation = isFiscalized && ViewManager.ShowIsCancellationChooser(currentCashSession);
                    // Each candidate starts as a one-item map keyed by the register it came from.
                    var candidatePrePaymentsMap = new Dictionary<ICashRegister, List<ReturnPrePaymentInfo>> { { currentCashRegister, new List<ReturnPrePaymentInfo> { prePaymentInfo } } };
                    var candidateReturnPaymentInfo = new ReturnPaymentInfo(externalCashDrawer, chequeAdditionalInfo, candidatePrePaymentsMap, currentCashSession, isCancellation);
                    // Matching relies on the equality ReturnPaymentInfo defines; on a match the
                    // advance is added to that entry's map instead of producing a new entry.
                    if (returnPaymentInfos.Contains(candidateReturnPaymentInfo)) {
                        var returnPrePaymentsMap = returnPaymentInfos.First(item => item.Equals(candidateReturnPaymentInfo)).PrePaymentItemsWithReturnInfo;
                        // An entry created with a null map, such as the closed-order payment
                        // entry, gets the candidate's map as is.
                        if (returnPrePaymentsMap != null) {
                            // Items from the same register are added to that register's list, and
                            // a new register gets its own key.
                            if (returnPrePaymentsMap.ContainsKey(currentCashRegister)) {
                                returnPrePaymentsMap[currentCashRegister].Add(prePaymentInfo);
                            } else {
                                returnPrePaymentsMap.Add(currentCashRegister, new List<ReturnPrePaymentInfo> { prePaymentInfo });
                            }
                            // Writes the updated map back onto the matched entry.
                            returnPaymentInfos.First(item => item.Equals(candidateReturnPaymentInfo)).PrePaymentItemsWithReturnInfo = returnPrePaymentsMap;
                        } else {
                            returnPaymentInfos.First(item => item.Equals(candidateReturnPaymentInfo)).PrePaymentItemsWithReturnInfo = candidatePrePaymentsMap;
                        }
                    } else {
                        // With no matching entry, the candidate becomes a new return entry.
                        returnPaymentInfos.Add(candidateReturnPaymentInfo);
                    }
                }
            }
            return true;
        }

        public bool TryFastCancelOpenedOrder(IOrderModel orderModel, OrderCancelInfo orderCancelInfo, ILockedObjectsToken token) {
            // Delegates to the builder overload, and success leaves the model as it is.
            if (TryFastCancelOpenedOrder(orderModel.Builder, orderCancelInfo, token)) {
                return true;
            }
            // On failure the model is reloaded from the stored order entity, so edits made by the
            // failed attempt don't stay on screen.
            orderModel.Update(Services.FrontEntities.Get<IBaseOrderEntity>(orderModel.Id));
            return false;
        }
    }
}
