/*
 * Handles the precheque (bill) stage of an order: printing a bill, cancelling it, checking entries
 * against the stop list and starting cooking. The public Bill checks its arguments and commodity
 * marks on the caller's thread, then moves the rest of the work onto the background runner. For a
 * New order it computes prices, discounts and taxes there and calls the private Bill, which fixes
 * prices, discounts, VAT and currency rates, prints, moves the order to billed and saves it; an
 * order in any other status only gets a repeated precheque. CancelBill undoes that fixing and
 * returns the order to New. The methods that change an order persist it through ToBaseOrder().Save
 * with the caller's lock token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.OrderPayments;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Data.ServiceQueue;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.ExpressionEvaluation;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Printing.Builders;
using Brarovo.CashServer.Services.Deliveries;
using IxteMex.Api;
using Brarovo.CashServer.Services.CashShifting;
using Brarovo.CashServer.Data.Entities.CashServerEntities.SalesHistory;
using IxteMex.Api.Data.Common;
using Brarovo.CashServer.Services.Data.Fiscalization;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using IxteMex.Api.Data.Payments;
using Brarovo.CashServer.Data.Entities.CashServerEntities.OrderCoursingItems.Preorders;
using Brarovo.CashServer.Data.Entities.CashServerEntities.ResourceManagement;
using Brarovo.CashServer.Data.Entities.CashServerEntities.OrderCoursingItems;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.LocalDiscounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.CookingCheques;
using Brarovo.CashServer.Services.Data.Coursing;
using Brarovo.Framework.Configuration;
using Brarovo.CashServer.Data.Entities.Localization;
using Brarovo.CashServer.Data.FrontEvents.Coursing;
using Brarovo.CashServer.Services.Coursing;
using Brarovo.CashServer.Services.Data.OrderCoursingItems;
using Brarovo.CashServer.Services.Data.OrderCoursingItems.Preorders;
using Brarovo.CashServer.Services.Data.QuickOrders;
using Brarovo.CashServer.Services.EntityBuilders.Coursing;
using IxteMex.Api.V8;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Orders;
using Brarovo.Telemetry;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;

namespace Brarovo.CashServer.Services {

    internal sealed partial class OrderService : ServiceBase, IOrderService {
        /// <summary>
        /// Закрыть чек на печать.
        /// </summary>
        /// <param name="orderBuilder">Заказ для закрытия чека на печать.</param>
        /// <param name="cashier">Пользователь, который закрывает чек на печать.</param>
        /// <param name="backgroundRunner">Подпрограмма фоновых операций.</param>
        /// <param name="token">Блокировочный объект, предотвращающий параллельную попытку печати чека.</param>
        /// <param name="orderPrices">Информация о сформованных ценах заказа.</param>
        /// <param name="orderTaxes">Информация о сформованных методиках расчета налоговых сумм заказа.</param>
        /// <param name="needPrintProducts">Признак необходимости печати заказа на кухонном принтере.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="Exceptions.BillOperationException">При печати чека в заказе найдены позиции, не содержащие обязательную пометку.</exception>
        public void Bill([NotNull] IBaseOrderBuilder orderBuilder,
                        [NotNull] IUser cashier,
                        [NotNull] IBackgroundRunner backgroundRunner,
                        [NotNull] ILockedObjectsToken token,
                        ICashRegister cashRegister = null,
                        IOrderPrices orderPrices = null,
                        IOrderTaxes orderTaxes = null,
                        IReadOnlyCollection<IAppliedDiscountItem> discounts = null,
                        bool needPrintProducts = true) {
            // The argument checks run before any background work, so a missing argument fails on
            // the caller's thread and not inside the task.
            if (orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (cashier == null) {
                throw new ArgumentNullException(nameof(cashier));
            }
            if (backgroundRunner == null) {
                throw new ArgumentNullException(nameof(backgroundRunner));
            }
            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }
            // печать пречека для позиций без обязательной пометки не делаем
            var itemWithoutCommodityMarkIfAny = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            // The mark check runs before either branch, so a repeated precheque of an order that
            // is already billed is also refused while any non-deleted product lacks a commodity
            // mark; only the first such item is named in the message.
            if (itemWithoutCommodityMarkIfAny != null) {
                throw new BillOperationException(
                    $"Cannot print bill cheque for order {orderBuilder.ToLogString()} with unmarked items {itemWithoutCommodityMarkIfAny.ToLogString()}.");
            }
            // A New order gets its first bill through the private Bill; any other status counts as
            // a repeat of an existing precheque and only gets a new precheque time and a higher
            // repeat counter.
            if (orderBuilder.Status == OrderStatus.NEW) {
                // Missing prices are computed here on the caller's thread, while discounts and
                // taxes, which depend on the prices, are computed inside the background task.
                orderPrices = orderPrices ?? Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                // Запуск задачи по скидкам в фоновом режиме в отдельном потоке
                backgroundRunner.Run((changeMessage, isBackground) => {
                    // When the card service is available, its cached discounts for this order are
                    // refreshed and waited for before discounts are applied.
                    if (Services.BraratroCard51.IsAvailable) {
                        Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(orderBuilder).Wait();
                    }
                    // Discounts and taxes supplied by the caller are kept as given, and only
                    // missing ones are computed; taxes come last because they take both prices and
                    // discounts.
                    discounts = discounts ?? Services.Discounts.ApplyDiscounts(orderBuilder, orderPrices).ToList();

                    orderTaxes = orderTaxes ?? Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts);
                    // When the runner reports background execution, progress messages go to
                    // NullAction instead of the UI callback.
                    Bill(orderBuilder, cashier, discounts,
                        isBackground ? ServiceBackgroundRunner.NullAction : changeMessage, token, cashRegister, orderPrices, orderTaxes,
                        needPrintProducts);
                }, CommonUILocalResources.PleaseWait);
            } else {
                // On the repeat path the before-bill handlers still run and can block the
                // operation, but prices, discounts and taxes are not recalculated.
                backgroundRunner.Run((changeMessage, isBackground) => {
                    if (Services.ApiExtensions.Notifications.HasBeforeOrderBillHandlers || Services.ApiExtensions.Notifications.HasBeforeOrderBillWithOrderIdHandlers) {
                        var orderEntity = orderBuilder.ToBaseOrder();
                        // The order is saved before the handlers run, so the handlers, one kind of
                        // which gets only the order Id, work on the saved state.
                        orderEntity.Save(token);
                        var blockingResults = new List<string>();
                        if (Services.ApiExtensions.Notifications.HasBeforeOrderBillHandlers) {
                            blockingResults.AddRange(
                                Services.ApiExtensions.Notifications.OnBeforeOrderBill(orderEntity, cashier, token, changeMessage));
                        }
                        if (Services.ApiExtensions.Notifications.HasBeforeOrderBillWithOrderIdHandlers) {
                            blockingResults.AddRange(
                                Services.ApiExtensions.Notifications.OnBeforeOrderBillWithOrderId(orderEntity.Id, cashier, token, changeMessage));
                        }
                        // Если скидки могли быть изменены методом onBeforeOrderBill нужно получить эти изменения из базы.
                        // В противном случае сохранение заказа может сбросить эти изменения.
                        var saveItems =
                            Services.FrontEntities.Get<Data.Orders.IBaseOrderEntity>(orderBuilder.Id);
                        // A different instance returned by FrontEntities is treated as a handler
                        // change and copied into the builder; this happens before the blocking
                        // check, so the change stays in the builder even when the bill is refused.
                        if (!ReferenceEquals(saveItems, orderEntity)) {
                            orderBuilder.Update(saveItems);
                        }
                        if (blockingResults.Count > 0) {
                            // Refusals from all handlers are joined, one per line, into a single
                            // exception message.
                            var blockingResult = StringExtensions.Join(blockingResults, Environment.NewLine);
                            Log.Warn(
                                $"Block bill duplicate operation for order #{orderBuilder.Number} ({orderBuilder.Id}): “{blockingResult}”.");
                            throw new BillOperationException(blockingResult);
                        }
                    }
                    // Only the precheque time and the repeat counter change here; the status stays
                    // as it was.
                    orderBuilder.PrechequeTime = DateTime.Now;
                    orderBuilder.RepeatBillNumber++;
                    OrderEventHelper.FireOrderPrechequed(repeated: true,
                        prechequeSum: GetResultSum(orderBuilder),
                        order: orderBuilder);
                    // The save comes after the precheque event, with repeated set to true and the
                    // sum computed from the builder.
                    orderBuilder.ToBaseOrder().Save(token);
                }, CommonUILocalResources.PleaseWait);
            }
        }

        /// <summary>
        /// Закрыть чек на печать без блокировки заказа.
        /// </summary>
        /// <param name="orderBuilder">Заказ.</param>
        /// <param name="backgroundRunner">Подпрограмма фоновых операций.</param>
        /// <param name="token">Блокировочный объект, предотвращающий параллельную попытку печати чека.</param>
        /// <exception cref="ArgumentNullException">Если передан <c>null</c> - аргумент <paramref name="orderBuilder"/>.</exception>
        public void NonLockingBill([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IBackgroundRunner backgroundRunner, [NotNull] ILockedObjectsToken token) {
            // Unlike Bill, no cashier is taken, and an order that is not New is left alone: no
            // exception, no event and no save.
            if (orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (backgroundRunner == null) {
                throw new ArgumentNullException(nameof(backgroundRunner));
            }
            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }

            // печать пречека для позиций без обязательной пометки не делаем
            var itemWithoutCommodityMarkIfAny = orderBuilder.GetNotDeletedProductsWithoutCommodityMark().FirstOrDefault();
            if (itemWithoutCommodityMarkIfAny != null) {
                throw new BillOperationException(
                    $"Cannot print bill cheque for order {orderBuilder.ToLogString()} with unmarked items {itemWithoutCommodityMarkIfAny.ToLogString()}.");
            }
            if (orderBuilder.Status == OrderStatus.NEW) {
                // Запускаем работу в фоновом потоке
                backgroundRunner.Run((changeMessage, isBackground) => {
                                     // Unlike the private Bill, no before-bill handlers run,
                                     // nothing is printed, and discounts, VAT and currency rates
                                     // are not fixed.
                                     var orderEntity = orderBuilder.ToBaseOrder();
                                     // The event is raised with repeated false and the status is
                                     // not changed, so the order stays New and keeps its unfixed
                                     // prices.
                                     OrderEventHelper.FireOrderPrechequed(repeated: false,
                                                                          prechequeSum: GetResultSum(orderBuilder),
                                                                          order: orderBuilder);
                                     orderEntity.Save(token);
                                 },
                                     CommonUILocalResources.PleaseWait);
            }
        }

        /// <summary>
        /// Performs the first billing of a New order inside the public Bill's background task,
        /// which supplies prices, discounts and taxes. Every argument except cashRegister must be
        /// non-null, and the status check makes a second call for the same order fail once its
        /// status is no longer New.
        /// </summary>
        private void Bill([NotNull] IBaseOrderBuilder orderBuilder,
                          [NotNull] IUser cashier,
                          [NotNull] IEnumerable<IAppliedDiscountItem> appliedDiscounts,
                          [NotNull] Action<string> changeProgressBarMessage,
                          [NotNull] ILockedObjectsToken token,
                          ICashRegister cashRegister,
                          IOrderPrices orderPrices,
                          IOrderTaxes orderTaxes,
                          bool needPrintProducts) {
            if (orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (cashier == null) {
                throw new ArgumentNullException(nameof(cashier));
            }
            if (appliedDiscounts == null) {
                throw new ArgumentNullException(nameof(appliedDiscounts));
            }
            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }
            if (orderPrices == null) {
                throw new ArgumentNullException(nameof(orderPrices));
            }
            if (orderTaxes == null) {
                throw new ArgumentNullException(nameof(orderTaxes));
            }
            if (orderBuilder.Status != OrderStatus.NEW) {
                throw new InvalidOperationException($"Cannot bill order #{orderBuilder.Number} ({orderBuilder.Id}) in status {orderBuilder.Status}.");
            }

            // The handler round follows the same steps as the repeat path: save, collect refusals
            // from both handler kinds, reload the order, then throw if any handler refused.
            if (Services.ApiExtensions.Notifications.HasBeforeOrderBillHandlers || Services.ApiExtensions.Notifications.HasBeforeOrderBillWithOrderIdHandlers) {

                Data.Orders.IBaseOrderEntity orderEntity = orderBuilder.ToBaseOrder();
                orderEntity.Save(token);
                var blockingResults = new List<string>();

                if (Services.ApiExtensions.Notifications.HasBeforeOrderBillHandlers) {
                    blockingResults.AddRange(Services.ApiExtensions.Notifications.OnBeforeOrderBill(orderEntity, cashier, token, changeProgressBarMessage));
                }
                if (Services.ApiExtensions.Notifications.HasBeforeOrderBillWithOrderIdHandlers) {
                    blockingResults.AddRange(Services.ApiExtensions.Notifications.OnBeforeOrderBillWithOrderId(orderEntity.Id, cashier, token, changeProgressBarMessage));
                }
                // Если скидки могли быть изменены методом onBeforeOrderBill нужно получить эти изменения из базы.
                // В противном случае сохранение заказа может сбросить эти изменения.
                Data.Orders.IBaseOrderEntity saveOrder = Services.FrontEntities.Get<Data.Orders.IBaseOrderEntity>(orderBuilder.Id);
                // If a handler changed the order, prices, discounts and taxes are recalculated from
                // the updated order.
                if (!ReferenceEquals(saveOrder, orderEntity)) {
                    // The recalculated prices, discounts and taxes replace the caller's values for
                    // all later fixing steps; discounts come from ApplyOrGetFixedDiscounts here,
                    // not from ApplyDiscounts.
                    orderBuilder.Update(saveOrder);
                    orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                    appliedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices);
                    orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, appliedDiscounts.ToList());
                }
                // Refusal is checked only after the reload, so the builder already carries any
                // handler changes when the exception leaves.
                if (blockingResults.Count > 0) {
                    var blockingResult = string.Join(Environment.NewLine, blockingResults);
                    Log.Warn($"Block bill operation for order #{orderBuilder.Number} ({orderBuilder.Id}): “{blockingResult}”.");
                    throw new BillOperationException(blockingResult);
                }
            }

            Log.Debug($"Billing order #{orderBuilder.Number} ({orderBuilder.Id}).");
            // The precheque time is set before prices are fixed; CancelBill clears it to null
            // again.
            orderBuilder.PrechequeTime = DateTime.Now;

            // This is the counterpart of an unconfirmed CancelBill, which sets the flag and stores
            // confirmed result sums; billing again clears the flag and resets those sums.
            if (orderBuilder.BillCancelledWithoutConfirmation) {
                orderBuilder.BillCancelledWithoutConfirmation = false;
                ResetConfirmedResultSums(orderBuilder.Items);
            }

            // Fixing runs in this order: prices, then discounts, then VAT from the prices and
            // applied discounts, then currency rates; CancelBill releases each of these.
            FixPrices(orderBuilder, orderPrices);

            ((DiscountsContainer)orderBuilder.Discounts).FixAppliedDiscounts(appliedDiscounts);

            // cashRegister may be null here and is passed on as it is.
            FixVat(orderBuilder, cashRegister, orderPrices, orderTaxes, appliedDiscounts.ToList());

            FixCurrencyRates(orderBuilder);

            var printedItems = false;
            // With needPrintProducts false, items are not printed, served or time-stamped, and
            // printedItems stays false, so the service-cheque handlers below are skipped.
            if (needPrintProducts) {
                var isItemPrinted = ForcePrintAndCookingStart(orderBuilder, GetIncludedItems(orderBuilder).ToList());
                // Unserved items are marked as served, with the serve time taken from the current
                // clock by the selector.
                ServeUnservedItems(orderBuilder, _ => DateTime.Now);

                // Устанавливаем время выдачи последнего блюда, если все блюда выданы
                SetDeliveryCookingFinishTime(orderBuilder);
                // The delivery packed time is set after the cooking finish time, on the same
                // printing branch.
                SetDeliveryPackedTime(orderBuilder);

                printedItems = isItemPrinted;
            }

            // The status changes only after fixing and printing, so an exception in those steps
            // leaves the status at New.
            ChangeOrderStatusToBilled(orderBuilder);

            // Запуск процедур управления питанием
            if (orderBuilder.Items.OfType<ITimePayServiceOrderItemBuilder>().Any(x => x.IsStarted())) {
                // Controllers are stopped on every time-pay table of the order as soon as any
                // time-pay service item has started.
                foreach (var itemTable in orderBuilder.Tables.Where(table => table.IsTimePayTable)) {
                    Services.PowerDevices.StopTimePayServiceControllerOn(itemTable);
                }
            }

            // This entity is built before the precheque event is raised, and it is the one saved
            // and passed to the service-cheque handlers.
            Data.Orders.IBaseOrderEntity orderEntityToPrint = orderBuilder.ToBaseOrder();
            OrderEventHelper.FireOrderPrechequed(repeated: false,
                prechequeSum: GetResultSum(orderBuilder),
                order: orderBuilder);

            orderEntityToPrint.Save(token);

            // Service-cheque handlers run only when ForcePrintAndCookingStart reported printing; a
            // different instance read back afterwards is copied into the builder, but the order is
            // not saved again here.
            if (printedItems && Services.ApiExtensions.Notifications.HasServiceChequePrintedHandlers) {
                Services.ApiExtensions.Notifications.OnServiceChequePrinted(orderEntityToPrint, token, changeProgressBarMessage);
                var changedOrder = Services.FrontEntities.Get<Data.Orders.IBaseOrderEntity>(orderEntityToPrint.Id);
                if (!ReferenceEquals(changedOrder, orderEntityToPrint)) {
                    orderBuilder.Update(changedOrder);
                }
            }

            // The card service update is waited on with Wait, so billing ends only after it
            // completes, and a failure there comes out of this call after the order has already
            // been saved.
            if (Services.BraratroCard51.IsAvailable) {
                Services.BraratroCard51.UpdateFixedOrder(orderBuilder, true).Wait();
            }
        }

        /// <summary>
        /// Отменить закрытие чека.
        /// </summary>
        /// <param name="orderBuilder">Заказ для отмены закрытия чека.</param>
        /// <param name="authUser">Пользователь, который отменяет закрытие чека.</param>
        /// <param name="unconfirmedBillCancellation">Выполняется ли отмена закрытия чека без предварительного подтверждения бизнес-части (запрашивается с помощью
        /// метода BindingCheck интерфейса <see cref="IBindingProcessor" />).</param>
        /// <param name="token">Блокировочный объект, предотвращающий параллельную попытку отмены закрытия чека.</param>
        /// <exception cref="InvalidOperationException">Заказ, для которого отменяется закрытие чека, не находится в статусе "Закрыт".</exception>
        /// <exception cref="InvalidOperationException">Когда в закрытом заказе есть оплаты.</exception>
        public void CancelBill([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IUser authUser, bool unconfirmedBillCancellation, [NotNull] ILockedObjectsToken token) {
            // Reverses the private Bill: the status goes back to New, and the fixed prices,
            // currency rates, VAT and discounts are released.
            if (orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (authUser == null) {
                throw new ArgumentNullException(nameof(authUser));
            }
            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }
            // Any status other than BILL throws.
            if (orderBuilder.Status != OrderStatus.BILL) {
                throw new InvalidOperationException($"Cannot cancel bill order #{orderBuilder.Number} ({orderBuilder.Id}) in status {orderBuilder.Status}.");
            }
            // Payments block cancellation only when CloseInfo is set; they are looked up by order
            // Id in the local transaction manager.
            if (orderBuilder.CloseInfo != null && LocalTransactionManager.GetPaymentByType(orderBuilder.Id).GetKeys().Count != 0) {
                throw new InvalidOperationException($"Cannot cancel bill order #{orderBuilder.Number} ({orderBuilder.Id}) with payments.");
            }
            // If bill cancellation translates back to “New” order, we need explicitly
            // mark all entities it consists of as cancelled after fiscalization.
            if (orderBuilder.IsFiscalizedBeforePayment()) {
                // The flag is set while the order is still billed; the same fiscalization check is
                // repeated below to drop payments.
                orderBuilder.BillCancelledAfterFiscalization = true;
            }
            // The current result sums are stored as confirmed; the next private Bill clears the
            // flag and resets them.
            if (unconfirmedBillCancellation) {
                orderBuilder.BillCancelledWithoutConfirmation = true;
                SetConfirmedResultSums(orderBuilder);
            }

            // The status returns to New before the unfixing steps.
            ReturnOrderStatusToNew(orderBuilder);

            orderBuilder.PrechequeTime = null;

            UnfixPrices(orderBuilder);
            UnfixCurrencyRates(orderBuilder);

            // Раз мы отменяем закрытие чека, значит нужно установить обычные налоги для заказа
            UnfixVat(orderBuilder);

            // Раз мы отменяем закрытие чека, значит нужно установить обычные скидки для заказа
            ((DiscountsContainer)orderBuilder.Discounts).UnfixAppliedDiscounts();
            // Applicable discount entries are refreshed after the fixed discounts are released, so
            // the New order gets discounts as they apply now.
            orderBuilder.UpdateDiscountsApplicableEntries();

            if (orderBuilder.IsFiscalizedBeforePayment()) {
                // Locally fiscalized payments are removed, except prepayments and payments that
                // are also fiscalized externally.
                orderBuilder.Payments.RemoveAll(i => i.IsFiscalizedLocally && !i.Prepay && !i.IsFiscalizedExternally);
            }

            // Save order and create an event
            Data.Orders.IBaseOrderEntity orderBuilderAfter = orderBuilder.ToBaseOrder();

            // The save comes before the notification and the event, so both receive the order
            // already back in New.
            orderBuilderAfter.Save(token);

            Services.ApiExtensions.Notifications.NotifyOrderBillCancelled(orderBuilderAfter, authUser);

            // The event sum is taken from the saved entity, not from the builder.
            OrderEventHelper.FireOrderCancelPrecheque(prechequeSum: GetResultSum(orderBuilderAfter),
                order: orderBuilderAfter,
                authUser: authUser);
        }

        /// <summary>
        /// Проверка списка позиций в чеке учетом позиций из стоп листа.
        /// Если есть флаг разрешения продавать все позиции и пользователь имеет нужное разрешение, то результат вернется успешный.
        /// Если вводятся позиции не из стоп листа, процессы выполняются завершаются успешно.
        /// Иначе вернется false.
        /// В последних случаях нужно запрашивать разрешение пользователя на то чтобы провести чек.
        /// </summary>
        /// <param name="nonPrintedEntries">Список позиций для добавления к заказу.</param>
        /// <param name="permissionChecker">Проверка прав пользователя.</param>
        /// <param name="isSkipCheckPermission">Флаг пропуска проверки разрешений.</param>
        /// <returns>Можно ли провести позиции.</returns>
        public bool CheckStopList([NotNull] IReadOnlyCollection<Triplet<IProduct, IProductSize, decimal>> nonPrintedEntries,
                                   [NotNull] IPermissionChecker permissionChecker, bool isSkipCheckPermission = false) {
            // Any one of three conditions allows at once: no entries, a stop list that is not
            // strict, or a user holding CAN_SELL_STOP_LIST while checks are not skipped; && binds
            // tighter than ||, so the skip flag affects only the permission part.
            if (nonPrintedEntries.Count <= 0 ||
                !Services.Config.StopListIsStrict ||
                permissionChecker.UserAllowed(Permission.CAN_SELL_STOP_LIST) && !isSkipCheckPermission) {
                return true;
            }
            // An empty stop list allows every entry.
            if (Services.StopList.GetItemsCount() == decimal.Zero) {
                return true;
            }
            // Per-size check: entries without a size are ignored, and each sized entry's stored
            // amount is compared with its negated amount; for example, an amount of 3 gives -3,
            // and the entry fails when the stored amount is below -3.
            bool sizedPositionsOutsideStopList = nonPrintedEntries.Any(item => {
                if (item.Second == null) {
                    return false;
                }
                var storedAmount = Services.StopList.GetAmount(item.First, item.Second);
                var itemAmount = -item.Third;
                return storedAmount < itemAmount;
            });
            // Per-product check: entries are grouped by product and their amounts are summed, so 2
            // and 3 give -5; the stored amount is nullable, and a null amount compares as false,
            // so that product never fails here.
            var positionsOutsideStopList =
                nonPrintedEntries.GroupBy(entry => entry.First)
                    .Any(g => {
                        decimal? storedAmount = Services.StopList.GetAmount(g.Key, null);
                        var itemsAmount = -g.Sum(i => i.Third);
                        return storedAmount < itemsAmount;
                    });
            // When neither check finds a shortage, the entries are allowed without any permission
            // check.
            if (!sizedPositionsOutsideStopList && !positionsOutsideStopList) {
                return true;
            }
            // A non-null result from CheckPermission allows the entries unless checks are skipped;
            // with the skip flag set, a shortage always ends in false.
            if (permissionChecker.CheckPermission(Permission.CAN_SELL_STOP_LIST, false) != null && !isSkipCheckPermission) {
                return true;
            }
            if (!isSkipCheckPermission) {
                // Only a silent permission checker logs the missing permission here.
                if (permissionChecker.IsSilent) {
                    Log.Warn($"User {permissionChecker.User?.Name} must have {Permission.CAN_SELL_STOP_LIST.Code} permission to sale products from stop list.");
                }
            } else {
                Log.Warn("User must manually confirm permission to sale products from stop list.");
            }

            // The failure reason is recorded on the current activity before false is returned.
            BrarovoActivity.SetFailureReason("CheckStopList result - returned false");
            return false;
        }

        /// <summary>
        /// Запустить готовку.
        /// </summary>
        /// <param name="orderBuilder">Заказ, в котором запускается готовка.</param>
        /// <param name="products">Наборы пар "Порционный заказ — Порционный заказ в модификаторе", которые необходимо включить в готовку.</param>
        /// <param name="cookingStartedByWaiter">Запуск готовки официантом.</param>
        /// <param name="token">Блокировочный объект, предотвращающий параллельный запуск готовки.</param>
        /// <exception cref="ArgumentNullException">Нулевым значением передан аргумент <paramref name="orderBuilder" /> или <paramref name="products" />.</exception>
        public void StartProductsCooking([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IReadOnlyCollection<ICookingOrderItemBuilder> products, bool cookingStartedByWaiter, [NotNull] ILockedObjectsToken token) {
            if (orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            if (products == null) {
                throw new ArgumentNullException(nameof(products));
            }
            if (token == null) {
                throw new ArgumentNullException(nameof(token));
            }
            // One timestamp and one peak flag are taken for all products, so they share the same
            // cooking start.
            var now = DateTime.Now;
            var isTimePeak = Services.CookingTime.IsTimePeakNow();
            products.ForEach(product => SetCookingStarted(product, now, isTimePeak, cookingStartedByWaiter));
            // Serve group numbers are updated after every product has its cooking start, and the
            // order is saved once; an empty collection still leads to the update and the save.
            orderBuilder.UpdateServeGroupNumbers(products);
            orderBuilder.ToBaseOrder().Save(token);
        }
    }
}
