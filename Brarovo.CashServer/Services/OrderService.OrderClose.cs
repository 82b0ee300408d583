/*
 * Closes cash-register orders and prints fiscal cheques before payment, and computes order sums
 * used along the way. The two fast entry points split one order into per-register sub-orders
 * through GetOrdersList, bill sub-orders still in NEW status, save them when EnsureWaiter reports
 * a change, and then run a per-sub-order close or print, succeeding only when every sub-order
 * does. ProcessOrderClose runs inside an order-processing scope: validation, payment processing,
 * an optional service print, the fiscal-cheque check, before-cheque notifications, then
 * after-payment processing. Validation, payment processing and blocking notifications roll back
 * the close operation before rethrowing. CloseAtWaiterExpense covers any unpaid remainder with an
 * employee credit payment and then fast-closes the order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services.Clients.CardReprint;
using Brarovo.CashServer.Services.Clients.Loyalty;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.KitchenPrinters;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EventDispatch;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Integration;
using Brarovo.CashServer.Services.Integration.DishKeeper;
using Brarovo.CashServer.Services.OrderOperations;
using Brarovo.CashServer.Services.PrintTemplates;
using Brarovo.CashServer.Services.Receipts;
using Brarovo.CashServer.Services.Runtime;
using Brarovo.CashServer.Services.Reactive;
using Brarovo.Data;
using Brarovo.Framework.Attributes.DbKeys;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Common;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data.Pagination;
using Brarovo.CashServer.Services.Structures;
using System.Reactive.Disposables;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис добавления заказа и работы с ним
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        #region Public methods

        /// <param name="movingOrderItems">Корневые блюда, которые надо перенести в другой заказ</param>
        /// <param name="allCombos">Комбо, содержащиеся в исходном заказе</param>
        /// <returns>
        /// Для каждого элемента коллекции либо: 
        ///     1) полностью содержащееся в исходном заказе комбо с перечнем корневых элементов, которые относятся к составу этого комбо и будут перенесены;
        ///     2) корневой элемент, который не относится к составу ни одного из комбо, перенесенных в другой заказ;
        /// Очередность результирующих элементов соответствует очередности слияния комбо и корневых блюд в исходном заказе.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="movingOrderItems"/> or <paramref name="allCombos"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Комбо исходного заказа было бы неполным после выноса выбранных блюд в другой заказ.</exception>
        private static IEnumerable<Either<Pair<IOrderComboBuilder, IReadOnlyCollection<IRootOrderItemBuilder>>, IRootOrderItemBuilder>> SplitMovingItemsIntoComboGroups(IEnumerable<IRootOrderItemBuilder> movingOrderItems, IEnumerable<IOrderComboBuilder> allCombos)
        {
            // The method is an iterator, so these argument checks run only when the result is
            // first enumerated, not when the method is called.
            if (movingOrderItems == null) { throw new ArgumentNullException("movingOrderItems"); }
            if (allCombos == null) { throw new ArgumentNullException("allCombos"); }

            // ToDictionary throws on two items with the same Id. Entries are removed from this
            // dictionary as moving combos claim them, so whatever is left at the end is the set of
            // standalone items.
            var orderItemsById = movingOrderItems.ToDictionary(item => item.Id);
            // Combos without root items are skipped, because First on the next line would throw on
            // an empty collection.
            foreach (var combo in allCombos.Where(combo => combo.OrderRootItemsByGroups.Any()))
            {
                // The first item of the combo decides whether the whole combo is treated as
                // moving. For example, with combo items {A, B} and moving items {A}, this gives
                // true.
                var isMovingCombo = orderItemsById.ContainsKey(combo.OrderRootItemsByGroups.Values.First());
                // Any combo item whose membership differs from the first one means the combo would
                // be split. In the example above, B is not moving, so the check throws. Because
                // the method is lazy, the exception can surface after earlier groups have already
                // been yielded to the caller.
                if (combo.OrderRootItemsByGroups.Values.Any(comboItemId => orderItemsById.ContainsKey(comboItemId) != isMovingCombo))
                {
                    throw new ArgumentException(String.Format("Cannot break combo “{0}” ({1}) by moving only part of its items to another order.", combo.Name, combo.Id));
                }
                if (isMovingCombo)
                {
                    // Each combo item is looked up among the moving items and removed from
                    // orderItemsById as the sequence is walked. This keeps the item from being
                    // yielded again later as a standalone item.
                    var comboItems1 = combo.OrderRootItemsByGroups.Values.
                        Select(comboItemId => orderItemsById[comboItemId]).
                        Do(comboItem => orderItemsById.Remove(comboItem.Id));
                    // Materializing the sequence here runs the lookups and removals. The combo's
                    // items are then ordered by OrderRank rather than by their group order inside
                    // the combo.
                    var comboItems = comboItems1.OrderBy(comboItem => comboItem.OrderRank).ToList();

                    // Left case: the combo together with the read-only list of its moving root
                    // items.
                    yield return Either<Pair<IOrderComboBuilder, IReadOnlyCollection<IRootOrderItemBuilder>>, IRootOrderItemBuilder>.CreateLeft(Tuples.Pair(combo, (IReadOnlyCollection<IRootOrderItemBuilder>)comboItems));
                }
            }
            // Right case: the moving items that no moving combo claimed. They are yielded only
            // after every combo group has been yielded.
            foreach (var item in orderItemsById.Values)
            {
                yield return Either<Pair<IOrderComboBuilder, IReadOnlyCollection<IRootOrderItemBuilder>>, IRootOrderItemBuilder>.CreateRight(item);
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="order"/>, <paramref name="appliedDiscounts"/> or <paramref name="orderPrices"/> is <c>null</c>.</exception>
        public decimal GetResultSumWithoutExcludedVat(IBaseOrder order, IEnumerable<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices)
        {
            // Each of the three arguments is required, and a null one throws before any summing
            // starts.
            if (order == null) { throw new ArgumentNullException("order"); }
            if (appliedDiscounts == null) { throw new ArgumentNullException("appliedDiscounts"); }
            if (orderPrices == null) { throw new ArgumentNullException("orderPrices"); }

            // Adds the Cost from orderPrices for every item together with its included children,
            // subtracts the applied discount total, and then applies currency-specific rounding.
            // For example, costs of 100 and 50 with 20 of discounts give 130 before rounding.
            return (order.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost)
                - appliedDiscounts.GetDiscountSum()).CurrencySpecificMoneyRound();
        }

        /// <exception cref="ArgumentNullException"><paramref name="order"/> is <c>null</c>.</exception>
        public decimal GetIncludedFixedVatSum(IBaseOrder order)
        {
            if (order == null) { throw new ArgumentNullException("order"); }

            // Only items whose VAT counts as included for this order contribute, and a missing
            // FixedVatSum counts as zero. For example, included items with fixed VAT 10 and null
            // give 10.
            return order.Items.WithIncludedChildren().
                Where(entry => entry.IsTaxIncluded(order, OrderTaxTypeIncluded.Vat)).
                Sum(entry => entry.FixedVatSum.GetValueOrDefault());
        }

        /// <summary>
        /// Пытается распечатать фискальный чек до оплаты.
        /// </summary>
        /// <param name="orderBuilder">Заказ, относительно которого выполняется действие.</param>
        /// <param name="cashier">Кассир, выполняющий действие.</param>
        /// <param name="permissionChecker">Объект проверки разрешений.</param>
        /// <param name="backgroundRunner">Объект запуска фоновых операций.</param>
        /// <param name="token">Токен блокировки.</param>
        /// <param name="defaultCashRegister">Касса по умолчанию.</param>
        /// <param name="determinator">Инициатор действия.</param>
        /// <param name="suggestRepeatOnError">Вывод сообщения с предложением повторить действие, если он завершится с кодом "Ошибка".</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация для печати чека.</param>
        /// <param name="closeTime">Время закрытия заказа.</param>
        /// <param name="printNeeded">Нужно ли распечатать фискальный чек.</param>
        /// <param name="isPaymentTypeFastReplacement">Платеж за заказ с быстрой заменой типа платежа [BRAROVO-33396]</param>
        /// <returns></returns>
        private bool FastPrintFiscalChequeBeforePaymentForWholeOrder(
            IBaseOrderBuilder orderBuilder,
            IUser cashier,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner,
            ILockedObjectsToken token,
            ICashRegister defaultCashRegister,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            ChequeAdditionalInfo chequeAdditionalInfo = null,
            bool needHideOnCashRegister = false,
            DateTime? closeTime = null,
            bool printNeeded = false,
            bool isPaymentTypeFastReplacement = false)
        {
            // Orders already in BILL or CLOSED status return false at once, and nothing is split,
            // billed or printed.
            if (orderBuilder.Status.In(OrderStatus.BILL, OrderStatus.CLOSED)) return false;
            Log.Debug(string.Format("Printing fiscal cheque before payment fast. Order {0} in status {1}.", orderBuilder.ToLogString(), orderBuilder.Status));
            // Splitting into several sub-orders is allowed only when no default cash register was
            // supplied. Each returned info carries its own sub-order builder, lock token, cash
            // register and taxation system.
            var orderInfos = GetOrdersList(
                orderBuilder, cashier, defaultCashRegister, canSplit: defaultCashRegister == null, token: token);

            // Every order info is disposed when the block exits, including on an exception or on
            // the early exit from All.
            using (new CompositeDisposable(orderInfos))
            {
                foreach (var orderInfo in orderInfos)
                {
                    var subOrderBuilder = orderInfo.OrderBuilder;
                    // Sub-orders still in NEW status are billed first, using the silent background
                    // runner and the sub-order's own token and cash register.
                    if (subOrderBuilder.Status == OrderStatus.NEW)
                        Bill(
                            subOrderBuilder,
                            cashier,
                            ServiceBackgroundRunner.Silent,
                            orderInfo.Token,
                            orderInfo.OrderSplitInfo.CashRegister,
                            null,
                            null,
                            null);
                    // The sub-order is saved with its own token only when EnsureWaiter returns
                    // true.
                    if (EnsureWaiter(subOrderBuilder, cashier))
                        subOrderBuilder.ToBaseOrder().Save(orderInfo.Token);
                }
                // All stops at the first sub-order that returns false, so later sub-orders are not
                // attempted. The result is true only when every sub-order prints, and an empty
                // list also yields true.
                return orderInfos.All(o => TryPrintFiscalChequeBeforePaymentForSingleOrder(o.OrderBuilder,
                                                                                           o.OrderSplitInfo.CashRegister,
                                                                                           cashier,
                                                                                           o.Token,
                                                                                           permissionChecker,
                                                                                           backgroundRunner,
                                                                                           determinator,
                                                                                           needHideOnCashRegister,
                                                                                           chequeAdditionalInfo,
                                                                                           o.OrderSplitInfo.TaxationSystem,
                                                                                           suggestRepeatOnError,
                                                                                           closeTime,
                                                                                           printNeeded,
                                                                                           isPaymentTypeFastReplacement));
            }
        }

        /// <summary>
        /// Выполняет быстрое закрытие заказа.
        /// </summary>
        /// <param name="orderBuilder">Заказ, относительно которого выполняется действие.</param>
        /// <param name="cashier">Кассир, выполняющий действие.</param>
        /// <param name="permissionChecker">Объект проверки разрешений.</param>
        /// <param name="backgroundRunner">Объект запуска фоновых операций.</param>
        /// <param name="deliveryCancellation">Объект отмены доставки.</param>
        /// <param name="token">Токен блокировки.</param>
        /// <param name="externalCashDrawer">Денежный ящик, к которому нужно привязаться после закрытия заказа.</param>
        /// <param name="defaultCashRegister">Касса по умолчанию.</param>
        /// <param name="determinator">Инициатор действия.</param>
        /// <param name="suggestRepeatOnError">Вывод сообщения с предложением повторить действие, если он завершится с кодом "Ошибка".</param>
        /// <param name="changeProgressBarMessage">Действие для измнения текста в окошком прогресса бара.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация для печати чека.</param>
        /// <param name="closeTime">Время закрытия заказа.</param>
        /// <param name="printNeeded">Нужно ли распечатать фискальный чек.</param>
        /// <param name="isPaymentTypeFastReplacement">Платеж за заказ с быстрой заменой типа платежа [BRAROVO-33396]</param>
        /// <param name="organizationDetailsInfo">Информация о корпоративном клиенте.</param>
        /// <param name="isNeedPrintEInvoiceCheque">Нужно ли печатать чек ГИС.</param>
        /// <returns>Значение индицирующие был ли произведен платеж.</returns>
        public bool FastOrderClose(
            IBaseOrderBuilder orderBuilder,
            IUser cashier,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner,
            DeliveryCancellationParams deliveryCancellation,
            ILockedObjectsToken token,
            ICashDrawer externalCashDrawer,
            ICashRegister defaultCashRegister,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage,
            ChequeAdditionalInfo chequeAdditionalInfo = null,
            bool needHideOnCashRegister = false,
            bool needOpenDrawer = true,
            DateTime? closeTime = null,
            bool printNeeded = false,
            bool isPaymentTypeFastReplacement = false,
            OrganizationDetailsInfo organizationDetailsInfo = null,
            bool isNeedPrintEInvoiceCheque = false)
        {
            // As with the pre-payment print, orders already in BILL or CLOSED status are not
            // closed and report false.
            if (orderBuilder.Status.In(OrderStatus.BILL, OrderStatus.CLOSED)) return false;

            Log.Debug(string.Format("Closing order fast. Order {0} in status {1}.", orderBuilder.ToLogString(), orderBuilder.Status));
            // The split rule is the same as in the print path: sub-orders are allowed only without
            // a default cash register.
            var orderInfos = GetOrdersList(
                orderBuilder, cashier, defaultCashRegister, canSplit: defaultCashRegister == null, token: token);

            // The order infos are disposed on every way out of the block.
            using (new CompositeDisposable(orderInfos))
            {
                foreach (var orderInfo in orderInfos)
                {
                    var subOrderBuilder = orderInfo.OrderBuilder;
                    // Sub-orders are billed and saved in the same way as in the print path before
                    // any of them is closed.
                    if (subOrderBuilder.Status == OrderStatus.NEW)
                        Bill(
                            subOrderBuilder,
                            cashier,
                            ServiceBackgroundRunner.Silent,
                            orderInfo.Token,
                            orderInfo.OrderSplitInfo.CashRegister,
                            null,
                            null,
                            null);
                    if (EnsureWaiter(subOrderBuilder, cashier))
                        subOrderBuilder.ToBaseOrder().Save(orderInfo.Token);
                }
                // Each sub-order is closed with its own register and taxation system, while the
                // drawer, delivery cancellation, e-invoice and organization arguments are shared
                // by all of them. All short-circuits, so a failed sub-order leaves the remaining
                // ones unclosed, and the method returns true only if all of them close.
                return orderInfos.All(o => TryFastSingleOrderClose(o.OrderBuilder,
                                                                   o.OrderSplitInfo.CashRegister,
                                                                   cashier,
                                                                   o.Token,
                                                                   permissionChecker,
                                                                   backgroundRunner,
                                                                   determinator,
                                                                   changeProgressBarMessage,
                                                                   externalCashDrawer,
                                                                   needHideOnCashRegister,
                                                                   chequeAdditionalInfo,
                                                                   deliveryCancellation,
                                                                   needOpenDrawer,
                                                                   o.OrderSplitInfo.TaxationSystem,
                                                                   isNeedPrintEInvoiceCheque,
                                                                   suggestRepeatOnError,
                                                                   closeTime,
                                                                   printNeeded,
                                                                   isPaymentTypeFastReplacement,
                                                                   organizationDetailsInfo));
            }
        }

        /// <summary>
        /// The sum the order's payments leave unpaid goes on the employee expense credit type, in
        /// the name of the user of the active session; the user who authorized it closes the order.
        /// </summary>
        public void CloseAtWaiterExpense(IBaseOrderBuilder orderBuilder, ICafeSession session, IAuthData authData, ILockedObjectsToken token,
            Action<string> changeProgressBarMessage, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner,
            CallerDeterminator determinator, bool suggestRepeatOnError)
        {
            // The remainder is the result sum minus the prepay sum minus active payments; payments
            // in Removed or Problem status are ignored. For example, a result of 1000, a prepay of
            // 200, an active payment of 300 and a removed payment of 100 leave 500.
            var sumLeft = GetResultSum(orderBuilder) - orderBuilder.GetPrepaySum()
                          - orderBuilder.GetPaymentItems().Where(pi => pi.Status.NotIn(PaymentItemStatus.Removed, PaymentItemStatus.Problem)).Sum(pi => pi.Sum);
            // A credit item is added only for a positive remainder. When the order is already
            // fully paid or overpaid, nothing is added, but the close is still attempted.
            if (sumLeft > 0)
                orderBuilder.Payments.Add(CreateCreditPaymentItem(sumLeft, GetEmployeeExpensePaymentType(orderBuilder)));

            // The authorizing user acts as cashier, with no delivery cancellation and no external
            // drawer. The session's cash register is the default, so the order is split only if
            // that register is null. The closed-at-waiter-expense event is fired only when the
            // close returns true.
            if (FastOrderClose(orderBuilder, authData.User, permissionChecker, backgroundRunner, null, token, null, session.CashRegister,
                    determinator, suggestRepeatOnError, changeProgressBarMessage))
                Services.FrontEvents.FireOrderClosedAtWaiterExpense(orderBuilder.ToBaseOrder(), session);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Получить тип платежа на счет сотрудника
        /// </summary>
        /// <param name="order">Заказ</param>
        private ICreditPaymentType GetEmployeeExpensePaymentType(IBaseOrder order)
        {
            // Takes the first non-deleted credit payment type whose UserType includes the EMPLOYEE
            // flag. The check is bitwise, so a type that has other flags set as well still
            // matches.
            var employeeExpense = ServiceFactory.Instance
                .ServerEntities
                .GetAllNotDeleted<ICreditPaymentType>()
                .FirstOrDefault(cpt => (cpt.UserType & UserType.EMPLOYEE) == UserType.EMPLOYEE);
            // When no such type exists, the close fails with a localized error that includes the
            // order number, and no payment is added.
            if (employeeExpense == null)
            {
                throw new BrarovoException(String.Format(CashServerLocalResources.CreditPaymentTypeNotExistsError, order.Number));
            }
            return employeeExpense;
        }

        /// <summary>
        /// Создать платеж по созданному платежному типу
        /// </summary>
        private IPaymentItem CreateCreditPaymentItem(Decimal sumLeft, IPaymentType creditPaymentType)
        {
            // The new payment item is created for the given credit type and then filled in field
            // by field.
            var paymentItem = this.CreatePaymentItem(creditPaymentType, null);
            // This line needs a current active session; the counteragent comes from that session
            // and not from the user who authorized the close.
            paymentItem.CreditCounteragentId = Services.CurrentUser.ActiveSession.User.Id;
            paymentItem.Sum = sumLeft;
            return paymentItem;
        }

        /// <summary>
        /// Проверка необходимости печати чека
        /// </summary>
        private bool NeedPrintFiscalCheque(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, bool printNeeded)
        {
            // True only when printing is requested, the restaurant section prints on the AFTER_PAY
            // option, and PrintWithoutChecks returns false. Because of short-circuiting,
            // PrintWithoutChecks runs only when the first two conditions hold. Callers treat true
            // as a reason to stop and report false.
            return printNeeded && orderBuilder.RestaurantSection.AutoServicePrintOnPay == AutoServicePrintTimeOption.AFTER_PAY &&
                   !PrintWithoutChecks(orderBuilder, token, permissionChecker, backgroundRunner);
        }

        /// <exception cref="OperationCanceledException">Операция завершена по запросу пользователя.</exception>
        /// <exception cref="BrarovoException">Ошибка обработки данных.</exception>
        private bool PrintFiscalChequeBeforePaymentOrder(
            IBaseOrderBuilder orderBuilder,
            ICafeSession cafeSession,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            bool printNeeded = false,
            bool isPaymentTypeFastReplacement = false)
        {
            // The processing scope for this order id is held through validation, printing and
            // notification, and is disposed on exit, including on exceptions.
            using (Services.CafeSessions.StartOrderProcessing(orderBuilder.Id))
            {
                // Validation throws on invalid data. No closing operation is passed here, so the
                // rollback it triggers has no such operation to undo.
                ProcessOrderCloseValidating(orderBuilder, closeParameters, token);

                // The change check runs before anything is printed, so a shortage is reported
                // before any cheque is issued.
                CheckIsEnoughChange(closeParameters, orderBuilder);

                // When the after-pay print condition holds, the method returns false without
                // notifying handlers or printing the fiscal cheque.
                if (NeedPrintFiscalCheque(orderBuilder, token, permissionChecker, backgroundRunner, printNeeded))
                    return false;

                // Handlers may block the print here by throwing BeforeDoChequeOperationException,
                // which propagates to the caller.
                OnBeforeDoChequeIfRequired(orderBuilder, token);

                // No progress-message callback is passed for the pre-payment print.
                ProcessPrintFiscalChequeBeforePaymentOrder(
                    orderBuilder,
                    cafeSession,
                    closeParameters,
                    token,
                    determinator,
                    suggestRepeatOnError,
                    null,
                    isPaymentTypeFastReplacement: isPaymentTypeFastReplacement);
            }
            // True means the fiscal cheque path ran to the end.
            return true;
        }

        /// <exception cref="OperationCanceledException">Операция завершена по запросу пользователя.</exception>
        /// <exception cref="BrarovoException">Ошибка обработки данных.</exception>
        private bool ProcessOrderClose(
            IBaseOrderBuilder orderBuilder,
            ICafeSession cafeSession,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            DelayedOrderSaver delayedSaver,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage = null,
            bool printNeeded = false,
            bool isPaymentTypeFastReplacement = false,
            bool isServicePrinteAfterPay = false,
            ILongRunningOperation orderClosingOperation = null
            )
        {
            // The same per-order processing scope wraps the whole close sequence.
            using (Services.CafeSessions.StartOrderProcessing(orderBuilder.Id))
            {
                // The closing operation is passed on so that a validation failure can roll it
                // back.
                ProcessOrderCloseValidating(orderBuilder, closeParameters, token, orderClosingOperation);

                // Items, payments and transactions are processed before any cheque decision. A
                // BrarovoException raised there has already rolled back the close when it reaches
                // this point.
                ProcessOrderClosePaymentProcessing(
                    orderBuilder,
                    cafeSession,
                    closeParameters,
                    token,
                    delayedSaver,
                    changeProgressBarMessage,
                    permissionChecker,
                    backgroundRunner,
                    determinator,
                    suggestRepeatOnError,
                    orderClosingOperation);

                // The service print result is ignored here. This print happens after payments are
                // processed and before the fiscal-cheque decision.
                if (isServicePrinteAfterPay)
                {
                    PrintWithoutChecks(orderBuilder, token, permissionChecker, backgroundRunner);
                }

                // Returning false at this point leaves payments processed but skips the
                // notification and the after-payment steps.
                if (NeedPrintFiscalCheque(orderBuilder, token, permissionChecker, backgroundRunner, printNeeded))
                    return false;

                // Notifications run only after payments exist, so handlers receive the processed
                // payment items.
                OnBeforeDoChequeIfRequired(orderBuilder, token, changeProgressBarMessage: changeProgressBarMessage, orderClosingOperation: orderClosingOperation);

                // After-payment processing runs only when no handler blocked the close.
                ProcessOrderCloseAfterPaymentProcessing(
                    orderBuilder,
                    cafeSession,
                    closeParameters,
                    token,
                    determinator,
                    suggestRepeatOnError,
                    changeProgressBarMessage,
                    isPaymentTypeFastReplacement: isPaymentTypeFastReplacement);
            }
            // True means every step, including the after-payment processing, completed.
            return true;

        }

        /// <summary>Выполняет вызов делегатов на проверку стоп-факторов перед проведением платежей.</summary>
        /// <param name="orderBuilder">Заказ, для которого вызываются делегаты.</param>
        /// <param name="token">Токен блокировки.</param>
        /// <param name="operation">Наименование действия, для которого производится вызов.</param>
        /// <exception cref="ArgumentNullException"><paramref name="orderBuilder"/> is <c>null</c>.</exception>
        /// <exception cref="BeforeDoChequeOperationException">Блокировка действия одним из подписчиков стоп-фактора.</exception>
        private void OnBeforeDoChequeIfRequired(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, [CallerMemberName] string operation = "", Action<string> changeProgressBarMessage = null, ILongRunningOperation orderClosingOperation = null)
        {
            // Both the save and the notification below depend on the builder, so a null builder is
            // rejected first.
            if (orderBuilder == null) { throw new ArgumentNullException("orderBuilder"); }

            // Orders fiscalized before payment skip the notification entirely and are not saved
            // here.
            if (orderBuilder.IsFiscalizedBeforePayment()) { return; }

            // When no handler is registered, nothing is saved or sent.
            if (!Services.ApiExtensions.Notifications.HasBeforeDoChequeHandlers) { return; }

            var orderBeforeNotification = orderBuilder.ToBaseOrder();
            // Handlers receive only the order id, so the builder's current state is saved first to
            // make it visible through storage.
            orderBeforeNotification.Save(token);

            Log.Debug(operation + " call OnBeforeDoCheque for order " + orderBuilder.ToLogString() + ".");

            // Returns the identities of handlers that block the operation. The payment items are
            // passed as a list snapshot taken at this moment.
            var lockingHandlerIdentities = Services.ApiExtensions.Notifications.OnBeforeDoCheque(
                orderBuilder.Id, orderBuilder.GetPaymentItems().ToList(), token, changeProgressBarMessage);

            // The order is re-read after the handlers run.
            var currentOrder = Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
            // This is a reference comparison. When the stored entity is no longer the instance
            // saved above, the builder is refreshed from it so later steps work on the stored
            // state.
            if (currentOrder != orderBeforeNotification) orderBuilder.Update(currentOrder);

            if (lockingHandlerIdentities.Count > 0)
            {
                // The block reason lists the blocking handler identities, one per line. For
                // example, two handlers "A" and "B" give "A", a newline, then "B".
                var blockReason = lockingHandlerIdentities.Join(Environment.NewLine);
                Log.Warn("Block " + operation + " operation for order " + orderBuilder.ToLogString() + ": “" + blockReason + "”.");
                // The close operation is rolled back before the exception leaves the method.
                RollbackCloseOrderOperation(orderBuilder, token, orderClosingOperation);
                throw new BeforeDoChequeOperationException(blockReason);
            }
        }

        /// <summary>
        /// Валидации перед проведением оплаты 
        /// Если уходит исключение, то заблокированный заказ освободится. Необходимо после этого вручную откатить другую часть действий (если они были)
        /// </summary>
        public void ProcessOrderCloseValidating(
            IBaseOrderBuilder orderBuilder,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            ILongRunningOperation orderClosingOperation = null)
        {
            // All three arguments are required, and the rollback in the catch block below needs
            // the token.
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
            if (closeParameters == null) throw new ArgumentNullException("closeParameters");
            if (token == null) throw new ArgumentNullException("token");
            // Throws when called on the UI dispatcher thread, so validation always runs on a
            // background thread.
            if (_mainThreadDispatcher.CheckAccess())
                throw new InvalidOperationException("ProcessOrderClose must not be executed in UI thread");

            // The profiler is named Payment.Validating and keyed by the order id. It is disposed
            // in the finally block, and the null-conditional call tolerates a null start result.
            var profiler = Profiler.Start("Payment.Validating", orderBuilder.Id.ToString());
            try
            {
                //Предварительные проверки!
                ValidateBeforePayment(orderBuilder, orderBuilder.Discounts.FixedAppliedDiscounts, closeParameters.OrderPrices, closeParameters.OrderTaxes);
                // The steps run in a fixed order: general pre-payment checks, discounts, payments,
                // then order items. The first failing step ends validation.
                ValidateDiscounts(orderBuilder);

                // Проверяем платежи
                ValidatePayments(orderBuilder, closeParameters);

                // Проверяем состав заказа перед обработкой
                ValidateOrderItems(orderBuilder);

            }
            catch (BrarovoException)
            {
                // Only BrarovoException triggers a rollback. Other exceptions propagate without
                // rolling back the close operation.
                RollbackCloseOrderOperation(orderBuilder, token, orderClosingOperation);
                // Only BrarovoException is caught here. The bare rethrow keeps the original stack
                // trace after the rollback.
                throw;
            }
            finally
            {
                // Runs on success and on any exception.
                profiler?.Dispose();
            }
        }

        /// <summary>
        /// Обработка позиций, сторнирования и платежей
        /// </summary>
        /// <param name="orderBuilder">Заказ</param>
        /// <param name="closeParameters">Параметры закрытия заказа</param>
        /// <param name="token">Токен блокировки заказа</param>        
        /// <exception cref="ArgumentNullException"><paramref name="orderBuilder"/>, <paramref name="cafeSession"/>, <paramref name="closeParameters"/> or <paramref name="token"/> is <c>null</c>.</exception>
        /// <exception cref="InvalidOperationException">Вызов из UI-потока.</exception>
        /// <exception cref="BrarovoException">Ошибка обработки данных.</exception>
        public void ProcessOrderClosePaymentProcessing(
            IBaseOrderBuilder orderBuilder,
            ICafeSession cafeSession,
            IOrderCloseParameters closeParameters,
            ILockedObjectsToken token,
            DelayedOrderSaver delayedSaver,
            Action<string> changeProgressBarMessage,
            IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            ILongRunningOperation orderClosingOperation = null)
        {
            // Unlike validation, this step also requires the cafe session and the determinator.
            if (orderBuilder == null) throw new ArgumentNullException("orderBuilder");
            if (cafeSession == null) throw new ArgumentNullException("cafeSession");
            if (closeParameters == null) throw new ArgumentNullException("closeParameters");
            if (token == null) throw new ArgumentNullException("token");
            if (determinator == null) throw new ArgumentNullException("determinator");
            // Rejects calls made on the UI dispatcher thread, the same as validation.
            if (_mainThreadDispatcher.CheckAccess()) throw new InvalidOperationException("ProcessOrderClose must not be executed in UI thread");

            // When the caller passes no saver, one is created for this order and is flushed in the
            // finally block below.
            if (delayedSaver == null) delayedSaver = new DelayedOrderSaver(orderBuilder);

            // Profiled as Payment.Processing and keyed by the order id.
            var profiler = Profiler.Start("Payment.Processing", orderBuilder.Id.ToString());
            try
            {
                // The steps run in a fixed order: items, then payments, then transactions built
                // from the close parameters, then the final change check.
                try
                {
                    // Обработка позиций заказа
                    ProcessOrderItems(orderBuilder, closeParameters.Cashier, cafeSession.Id, delayedSaver, token, permissionChecker, backgroundRunner, determinator, suggestRepeatOnError, changeProgressBarMessage);

                    // Обработка платежей
                    ProcessPaymentsItems(orderBuilder, closeParameters.Cashier, cafeSession, delayedSaver, token, changeProgressBarMessage);

                    //Создаем транзакции
                    CreateTransactions(orderBuilder, closeParameters);

                    // если сдачи не хватает 
                    CheckIsEnoughChange(closeParameters, orderBuilder);
                }
                catch (BrarovoException)
                {
                    // Only BrarovoException triggers the rollback. Other exceptions skip it but
                    // still reach the flush below.
                    RollbackCloseOrderOperation(orderBuilder, token, orderClosingOperation);
                    // The bare rethrow keeps the original stack trace.
                    throw;
                }
                finally
                {
                    //Защита от дурака -- на всякий случай сохраняем все изменения по заказу.
                    delayedSaver.FlushUnsavedChanges();
                }
            }
            finally
            {
                // The profiler is disposed after the saver flush, whether or not processing
                // succeeded.
                profiler?.Dispose();
            }
        }
        #endregion
    }
}
