using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Brarovo.CashServer.Common;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.AggregatorCommissionTransactions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Common.Legacy;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using Brarovo.CashServer.Services.Data.Deliveries;
using CreditOrderTransaction = Brarovo.CashServer.Data.CreditOrderTransaction;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
using OrderPaymentTransaction = Brarovo.CashServer.Data.OrderPaymentTransaction;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Отрабатывает успешный вывод чека оплаты заказа: проставляет в нём необходимые поля, добавляет содержимое в отчёт,
        /// закрывает заказ, создает события, транзакции оплаты и продажи.
        /// </summary>
        /// <param name="orderBuilder">Построитель закрываемого заказа.</param>
        /// <param name="closeParameters">Параметры закрытия заказа.</param>
        /// <param name="cashRegisterResult">
        /// Результаты работы кассового аппарата при печати чека оплаты заказа.
        /// Может быть равным <c>null</c>, если в настройках системы указано НЕ нефискализировать чек.
        /// </param>
        /// <param name="session">Сессия, в которой производится закрытие заказа.</param>
        /// <param name="token">Токен блокировок.</param>
        private void CloseSuccessfullyPaidOrder(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            CashRegisterResult cashRegisterResult,
            ICafeSession session,
            ILockedObjectsToken token)
        {
            // Clears the failed-payment marker and any pending-shutdown flag, so the order closed
            // here is no longer treated as awaiting a retry or a shutdown.
            orderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;
            orderBuilder.IsShutdownOnClosing = false;
            orderBuilder.SessionId = session.Id;
            var cashRegisterService = _serviceProvider.GetService<ICashRegisterService>();
            cashRegisterService.PrintReceiptChequeIfRequired(
                session.CashRegister, orderBuilder.ToBaseOrder(), closeParameters.GetCloseInfo(),
                closeParameters.OrderPrices,
                closeParameters.OrderTaxes,
                closeParameters.NonCashChange,
                closeParameters.DiscountsForPaymentsProcessedAsDiscount.Concat(closeParameters.DiscountsForPaymentsFiscalizedAsDiscount).ToList(),
                closeParameters.OrganizationDetails
            );
            var vatService = _serviceProvider.GetService<IVatInvoiceService>();
            if (vatService.IsNeedPrintVatInvoice && orderBuilder.HasVatInvoiceParameters())
            {
                if (vatService.IsNeedPrintDetailedVatInvoice)
                {
                    ProcessDetailedVatInvoice(orderBuilder, closeParameters, session);
                }
                else
                {
                    ProcessConsolidatedVatInvoice(orderBuilder, closeParameters, session);
                }
            }

            // Coupons are re-read only when the order already has some. An order without coupons
            // skips the extra service call.
            if (orderBuilder.BraratroCard51Info.Coupons.Any())
            {
                // refresh coupon information as we can create custom transactions, 
                // which give a coupon with unique identifier AFTER the coupon becomes active.
                // We need to receive this information before customer will see this info on receipt.
                var coupons = _serviceProvider.GetService<IBraratroCard51Service>()
                                 .GetActualCouponsInfo(orderBuilder.ToBaseOrder());
                // The list is replaced rather than merged, so stale coupon entries from before the
                // close do not survive next to the refreshed ones.
                orderBuilder.BraratroCard51Info.Coupons.Clear();
                orderBuilder.BraratroCard51Info.Coupons.AddRange(coupons);
            }

            // Вызываем здесь, так как теперь к моменту создания транзакций должна быть заполнена сдача.
            Log.Debug("Subtracting change for order " + orderBuilder.ToLogString());
            ((OrderCloseParameters)closeParameters).SubstractChange(orderBuilder);

            // Получаем события закрытия и транзакции оплаты.
            closeParameters.UpdateCloseTime(DateTime.Now);  // точно время для события оплаты
            // The close info is taken between two UpdateCloseTime calls. The order keeps the first
            // timestamp, matching the payment event, while closeParameters ends up holding the
            // later one.
            orderBuilder.CloseInfo = closeParameters.GetCloseInfo();
            closeParameters.UpdateCloseTime(DateTime.Now);  // точно время для отправки в braratroBack

            Log.Debug("Building order payment events");
            // The payment event must be built after change is subtracted and close info is set,
            // because it is built from the order builder in that state.
            var orderPaymentEvent = closeParameters.BuildPaymentEvent(orderBuilder);

            // This logs the payment event alone, before the item-sale events exist, so a failure
            // later in the close can still be traced back to the payment.
            LogOrderPaymentAndItemSaleEvents(session.Id,
                                             session.Number,
                                             (OrderPaymentEvent)orderPaymentEvent,
                                             null,
                                             "CloseSuccessfullyPaidOrder, ItemSaleEvent hasn't created yet");

            Log.Debug("Building order payment transactions");
            // Transactions are built after the payment event, from the same builder and close
            // parameters, so both describe the same amounts.
            var orderPaymentTransactions = BuildTransactions(orderBuilder, session.CashRegister, session, closeParameters);

            // VAT totalizers are used only when the cash register actually returned some.
            // Otherwise null is passed on to item-sale event generation.
            IReadOnlyCollection<CashRegisterVatData> vatData = null;
            if (cashRegisterResult != null && cashRegisterResult.HaveChequeVatTotalizers && cashRegisterResult.ChequeVatTotalizers.Count > 0)
                vatData = cashRegisterResult.ChequeVatTotalizers;

            // записать данные в созданные транзакции оплаты заказа
            if (cashRegisterResult != null && cashRegisterResult.HaveSaleNumber)
            {
                // Only fiscal order payment transactions get the register's sale number.
                // Non-fiscal payments and other transaction types are left without it.
                cashRegisterService.SaveCashRegisterResultData(
                    session.Id,
                    orderPaymentTransactions
                        .OfType<OrderPaymentTransaction>()
                        .Where(t => t.NullableIsFiscal == true)
                        .Select(t => t.Id)
                        .ToArray(),
                    cashRegisterResult.SaleNumber);
            }

            // Делаем закрытие в сичсии.
            Log.Debug("Closing order " + orderBuilder.ToLogString() + " (final close step).");
            // Payments processed as discounts are excluded here. They are still saved as
            // transactions below, but they are not handed to the session close or to credit
            // events.
            var fineTransactions = orderPaymentTransactions.Where(t => !t.IsProcessedAsDiscount()).ToList();
            // The same two discount lists are concatenated here as for the receipt print above, so
            // the receipt and the item-sale events see the same payment discounts.
            var itemSaleEventPaymentDiscounts = GetItemSaleEventPaymentDiscounts(closeParameters.DiscountsForPaymentsProcessedAsDiscount.Concat(closeParameters.DiscountsForPaymentsFiscalizedAsDiscount).ToList());
            // Depending on whether payment discounts exist, taxes come either from the close
            // parameters or are recalculated from the fixed applied discounts.
            var orderTaxes = ShouldUseCloseParametersOrderTaxes(itemSaleEventPaymentDiscounts.Count > 0, closeParameters.DiscountsForPaymentsFiscalizedAsDiscount.Count > 0)
                ? closeParameters.OrderTaxes
                : Services.PriceList.GetFixedOrderTaxes(orderBuilder, closeParameters.OrderPrices, orderBuilder.Discounts.FixedAppliedDiscounts);

            // Saving transactions, generating item-sale events and closing in the session share
            // one lock with the deletion path. That way events and transactions from concurrent
            // closes are not interleaved within a session.
            lock (CloseOrderCallbackSyncObj)
            {
                // сохраняем события внутри локального кеширования транзакций
                // так, чтобы не произошло успешного закрытия сессии, если не выдались локальные
                // транзакции

                LocalTransactionManager.SaveTransactions(
                    orderPaymentTransactions.Concat<IAccountingTransaction>(closeParameters.AggregatorCommissionTransactions));

                // Item-sale events are generated after the local transactions are saved. If saving
                // throws, the session never records the close.
                var itemSaleEvents = GenerateItemSaleEvents(orderBuilder, orderPaymentEvent, orderPaymentTransactions, false, vatData, 
                    closeParameters.OrderPrices, orderTaxes, itemSaleEventPaymentDiscounts);

                LogOrderPaymentAndItemSaleEvents(session.Id,
                                                 session.Number,
                                                 (OrderPaymentEvent)orderPaymentEvent,
                                                 itemSaleEvents,
                                                 "CloseSuccessfullyPaidOrder, before session close");

                session.ProcessOrderClose(orderBuilder, fineTransactions, orderPaymentEvent, itemSaleEvents, closeParameters.AggregatorCommissionTransactions);
                foreach (var transaction in closeParameters.AggregatorCommissionTransactions)
                {
                    // The commission event is tied to closeParameters.PaymentEvent, not to the
                    // locally built orderPaymentEvent.
                    OrderEventHelper.FireOrderAggregatorCommissionPaid(orderBuilder, transaction.Sum, (OrderPaymentEvent) closeParameters.PaymentEvent);
                }
            }

            // Меняем статусы заказа.
            ChangeOrderStatusToClosed(orderBuilder, closeParameters.DeliveryCancellation, closeParameters.Cashier, _serviceProvider);
            // The status change and the flag reset happen before Save, so both are persisted
            // together in one write.
            orderBuilder.BillInProgress = false;

            orderBuilder.ToBaseOrder().Save(token);

            // Перевычисляем отчеты в других открытых сессиях (фактически, позиции изменились).
            _serviceProvider.GetService<ICafeSessionService>()
               .GetNotClosedSessions()
               .Where(x => x.Id != session.Id)
               .ForEach(x => x.UpdateFullReport(false));

            // Отправляем события о работе с заказом.
            foreach (var transaction in fineTransactions.OfType<CreditOrderTransaction>().ToList())
            {
                // One credit event is fired per credit transaction, and the session close has
                // already happened by this point. A failure in a handler does not roll back the
                // close.
                OrderEventHelper.FireOrderPaidCredit(orderBuilder, transaction, (OrderPaymentEvent)orderPaymentEvent);
            }

            if (orderPaymentEvent.WriteoffRatio != 0)
            {
                // The no-cash event is fired only when a non-zero write-off ratio is present.
                OrderEventHelper.FireOrderPaidNoCash(orderBuilder, (OrderPaymentEvent) orderPaymentEvent);
            }

            OrderEventHelper.FireOrderPaid(orderBuilder, (OrderPaymentEvent)orderPaymentEvent);
        }

        private static void ReturnOrderStatusToNew(IBaseOrderBuilder order)
        {
            order.Status = OrderStatus.NEW;
            // Each return to New counts as another bill repeat.
            order.RepeatBillNumber++;

            // если это доставка - меняем её статус на отправлен
            var deliveryOrder = order as IDeliveryOrderBuilder;
            if (deliveryOrder == null)
                return;

            deliveryOrder.Delivery.Status = DeliveryStatus.OnWay;
        }

        private static void ChangeOrderStatusToBilled(IBaseOrderBuilder order)
        {
            // A repeated precheque on an already billed order only bumps the repeat counter and
            // keeps the status.
            if (order.Status == OrderStatus.BILL)
            {
                order.RepeatBillNumber++;
            }
            else
            {
                order.Status = OrderStatus.BILL;
            }

            // если это доставка - меняем её статус на отправлен
            var deliveryOrder = order as IDeliveryOrderBuilder;
            // Only a delivery that is still waiting for confirmation is confirmed here. Its
            // confirm time is taken from the precheque time.
            if (deliveryOrder == null || deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
                return;

            deliveryOrder.Delivery.ConfirmTime = deliveryOrder.PrechequeTime;
            deliveryOrder.Delivery.Status = DeliveryStatus.OnWay;
        }

        /// <remarks>В случае необходимости порядок изменения статуса доставки зависит от статуса</remarks>
        private static void ChangeOrderStatusToClosed(IBaseOrderBuilder order, DeliveryCancellationParams deliveryCancellation, 
                                                      IUser authUser, IServiceProvider serviceProvider)
        {
            order.Status = OrderStatus.CLOSED;

            // если это доставка - меняем её статус на доставлен или отказ
            var deliveryOrder = order as IDeliveryOrderBuilder;
            if (deliveryOrder == null)
                return;

            // An unconfirmed delivery must never close. This throws after the order status is
            // already set to Closed on the builder.
            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
                throw new InvalidOperationException(
                    String.Format("Cannot close unconfirmed delivery order #{0} ({1}).",
                                  order.Number, order.Id));

            // A close with cancellation parameters ends the delivery as cancelled, not as
            // delivered.
            if (deliveryCancellation != null)
            {
                ChangeDeliveryStatusToCancelled(deliveryOrder, deliveryCancellation, authUser, serviceProvider);
                return;
            }

            // успешное закрытие доставки выполняется не в ней, а в курьерской службе
            if (deliveryOrder.Delivery.Status == DeliveryStatus.OnWay)
                deliveryOrder.Delivery.Status = DeliveryStatus.Delivered;
        }

        /// <remarks>В случае необходимости порядок изменения статуса доставки зависит от статуса</remarks>
        private static void ChangeOrderStatusToDeleted(IBaseOrderBuilder order, DeliveryCancellationParams deliveryCancellation, 
                                                       IUser authUser, IServiceProvider serviceProvider)
        {
            order.Status = OrderStatus.DELETED;

            // если это доставка - меняем её статус на отказ
            var deliveryOrder = order as IDeliveryOrderBuilder;
            // Delivery orders require cancellation parameters, and other orders must have none.
            // Both checks run after the status is already set to Deleted.
            if (deliveryOrder != null && deliveryCancellation == null)
                throw new ArgumentNullException("deliveryCancellation", "Delivery cancellation params must be provided to cancel delivery order");

            if (deliveryOrder == null && deliveryCancellation != null)
                throw new ArgumentException("Delivery cancellation params must be null for order of type " + order.GetType(),
                                            "deliveryCancellation");

            if (deliveryOrder == null)
                return;

            ChangeDeliveryStatusToCancelled(deliveryOrder, deliveryCancellation, authUser, serviceProvider);
        }

        /// <summary>
        /// Меняет статус доставки на отказ и сбрасывает информацию о внешней курьерской службе
        /// </summary>
        private static void ChangeDeliveryStatusToCancelled(IDeliveryOrderBuilder deliveryOrder, DeliveryCancellationParams deliveryCancellation, 
                                                            IUser authUser, IServiceProvider serviceProvider)
        {
            var delivery = deliveryOrder.Delivery;
            delivery.CancelTime = deliveryCancellation.Time;
            delivery.CancelCause = deliveryCancellation.Cause;
            delivery.CancelComment = deliveryCancellation.Comment;
            delivery.Status = DeliveryStatus.Cancelled;

            // The external courier data is cleared only when some is set, which avoids a service
            // call for plain deliveries.
            if (delivery.ExternalCourierServiceData != null)
                serviceProvider.GetService<IDeliveryService>().SetExternalCourierServiceData(deliveryOrder, null, authUser);
        }

        /// <summary>
        /// Сохраняет события на удаление заказа либо помечает заказ как отложенное удаление, если сесси закрыта
        /// </summary>
        /// <param name="orderBuilder">Построитель удаляемого заказа</param>
        /// <param name="cashier">Пользователь, выполняющий операцию</param>
        /// <param name="orderPrices">Цены заказа</param>
        /// <param name="orderTaxes">Налоги заказа</param>
        /// <param name="session">Сессия, на которой был создан заказ</param>
        private void SaveEventsForDeletedOrderOrMarkAsDelayedDeletion(IBaseOrderBuilder orderBuilder,
                                                                    IUser cashier,
                                                                    IOrderPrices orderPrices,
                                                                    IOrderTaxes orderTaxes,
                                                                    ICafeSession session)
        {
            // Session may be null here, unlike the other arguments. A null session means the cash
            // register is used via login and logout.
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            if (cashier == null)
                throw new ArgumentNullException("cashier");

            if (orderPrices == null)
                throw new ArgumentNullException("orderPrices");

            if (orderTaxes == null)
                throw new ArgumentNullException("orderTaxes");

            // если сессия не указана - считаем, что касса используется через вход-выход,
            // создаём сессию на основной кассе
            var cashRegister = session?.CashRegister ?? _serviceProvider.GetService<ILocalDevicesService>().DefaultCashRegister;
            // If the default register has no session either, this stays null and the order is
            // marked for delayed deletion below.
            session = session ??  _serviceProvider.GetService<ICafeSessionService>()[cashRegister];

            EnsureWaiter(orderBuilder, cashier);

            var discounts = (DiscountsContainer) orderBuilder.Discounts;
            // A billed order has its fixed discounts unfixed and then refixed with no extra items.
            // Any other order simply gets its current discounts fixed.
            if (orderBuilder.Status == OrderStatus.BILL)
            {
                // предчек - откатываем фиксированные скидки
                if (orderBuilder.Discounts.FixedAppliedDiscounts.Any())
                {
                    discounts.UnfixAppliedDiscounts();
                    discounts.FixAppliedDiscounts(Enumerable.Empty<Data.Discounts.IAppliedDiscountItem>());
                }
            }
            else
            {
                // блюда удалялись с кухни или из предчека - фиксируем скидки, так как чек пробит
                discounts.FixAppliedDiscounts(Enumerable.Empty<Data.Discounts.IAppliedDiscountItem>());
            }

            // VAT is fixed against the chosen register whether or not a session exists, so a
            // delayed deletion keeps the same taxes.
            FixVat(orderBuilder, cashRegister, orderPrices, orderTaxes, discounts.FixedAppliedDiscounts);

            orderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;

            // если нет сессии, сохраняем инфу, что нужно удалить заказ отложенно
            if (session == null)
            {
                // A second delayed deletion of the same order is rejected, so the recorded cashier
                // and register are never overwritten.
                if (orderBuilder.DelayedDeletionInfo != null)
                    throw new InvalidOperationException(String.Format("Order {0} already has DelayedDeletionInfo", orderBuilder.Id));

                orderBuilder.DelayedDeletionInfo = new DelayedDeletionInfo(cashier, cashRegister);
                return;
            }

            // если сессия есть - просим её сохранить в транзакции и события
            SaveEventsForDeletedOrder(orderBuilder, cashier, session);
        }

        /// <summary>
        /// Сохраняет события на удаление заказа
        /// </summary>
        /// <param name="orderBuilder">Построитель удаляемого заказа</param>
        /// <param name="cashier">Пользователь, выполняющий операцию</param>
        /// <param name="session">Сессия, на которой был создан заказ</param>
        public void SaveEventsForDeletedOrder(IBaseOrderBuilder orderBuilder,
                                              IUser cashier,
                                              ICafeSession session)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");

            if (cashier == null)
                throw new ArgumentNullException("cashier");

            if (session == null)
                throw new ArgumentNullException("session");

            // Events cannot be written into a closed session. Callers with a closed session must
            // use delayed deletion instead.
            if (session.IsClosed)
                throw new BrarovoException(CashServerLocalResources.CannotCloseOrderSessionIsClosed);

            // скидки при удалении заказа считаем заново, так как заказ удаляется, а для этого нужно сначала удалить скидки
            var orderPrices = _serviceProvider.GetService<IPriceListService>().CalculateOrGetFixedPriceInfos(orderBuilder);
            var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
            var orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts);

            // Формируем параметры и события закрытия.
            var closeParameters = new DeletionCloseParameters(orderBuilder, cashier, session, orderPrices, orderTaxes);

            orderBuilder.SessionId = session.Id;
            // Any pending delayed deletion is cleared, because its events are being saved now.
            orderBuilder.DelayedDeletionInfo = null;
            var orderPaymentEvent = closeParameters.BuildPaymentEvent(orderBuilder);
            // The deletion is recorded as a payment event flagged as deleted, so session reports
            // can tell it apart from a real payment.
            orderPaymentEvent.IsDeleted = true;
            var orderPaymentTransactions = closeParameters.PaymentTransactions;

            lock (CloseOrderCallbackSyncObj)
            {
                // No cash register result exists on deletion, so VAT totalizers are null, and only
                // discounts processed as discounts are passed.
                var itemSaleEvents = GenerateItemSaleEvents(orderBuilder, orderPaymentEvent, orderPaymentTransactions, 
                                                            false, null, closeParameters.OrderPrices, closeParameters.OrderTaxes,
                                                            closeParameters.DiscountsForPaymentsProcessedAsDiscount);

                LogOrderPaymentAndItemSaleEvents(session.Id,
                                                 session.Number,
                                                 (OrderPaymentEvent)orderPaymentEvent,
                                                 itemSaleEvents,
                                                 "SaveEventsForDeletedOrder");

                // No aggregator commission transactions are passed on deletion.
                session.ProcessOrderClose(orderBuilder, 
                                          orderPaymentTransactions, 
                                          orderPaymentEvent,
                                          itemSaleEvents, 
                                          null);

                // The service is resolved through the container rather than using this instance
                // directly.
                var orderService = _serviceProvider.GetService<IOrderService>();
                orderService.UpdateChildOrderPaymentEventsAfterOrderDeletion(orderBuilder);
                // Unlike the paid close, local transactions are saved after the session close
                // here, still within the same lock.
                LocalTransactionManager.SaveTransactions(orderPaymentTransactions);
            }
        }
    }
}
