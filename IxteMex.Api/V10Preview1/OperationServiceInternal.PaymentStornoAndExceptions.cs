/*
 * Pays an order, prints its fiscal cheque before payment, or reverses (stornos) a closed order,
 * each as a private step of the API operation service. The pay and print paths reload the order by
 * id, lock it, validate it and compute prices, discounts and taxes. They then run either in this
 * process or through the main cash service. The storno path runs a long chain of checks, creates a
 * new order from the closed one and reverses it while holding locks on both orders. Every failure
 * ends as a PaymentActionFailedException, built by CreateStornoException or
 * CreatePaymentExceptionWithDetails. The shared lockedObjectsToken field is passed to the
 * pre-payment gate and is extended during storno.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.MainCash;
using IxteMex.Api.Extensions;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <param name="apiChequeAdditionalInfo">Дополнительная информация для печати чека внешним устройством.</param>
        private void PayOrderAndPayOutOnUser(IUser user,
                                                 IBaseOrderEntity order,
                                                 bool isPaymentLocal,
                                                 IPaymentType paymentType,
                                                 decimal sum,
                                                 IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // The pre-payment gate runs first, on the caller's order object and the current lock
            // token; a false result aborts before the main cash check, the reload or any lock.
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) throw new BeforeProceedOrderPaymentOperationException();
            Services.MainCash.CheckMainCashConnected();

            // The caller's order is replaced by the stored entity with the same id, so every later
            // check and price calculation sees the current order state rather than the snapshot
            // the caller passed in.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var askCashier = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash; // локальная кафе-сессия может вообще не существовать, если заказ уже в истории; упрощение, кажущееся безопасным
            // Only the combination of a non-local request on a terminal that is not the main cash
            // goes remote; for example isPaymentLocal false on the main cash still gives isLocal
            // true.
            var isLocal = isPaymentLocal || isMainCash;

            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

            // The lock covers validation and the local payment only; the remote branch below runs
            // after this block ends, so a remote payment is sent without this lock held.
            using (var lockHolder = GetLockSilent(order)) // Блокируем только заказ. Не существующие платежи не нужно лочить при локальном выполнении.
            {
                CheckLock(lockHolder);
                // A null payment type means paying the order as a whole (PayOrder passes null and
                // zero), so delivery orders are refused only when a specific payment type is
                // given.
                if (paymentType != null && order is IDeliveryOrder) throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.");

                if (paymentType != null)
                {
                    // The type must suit this order and must allow payment on the waiter's side;
                    // either failure stops the call before any price calculation.
                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);
                    if (!paymentType.IsPayOnWaiterAllowed()) throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
                }

                // The Bill fill requirement is used here, while the pre-payment cheque path checks
                // FillTableNumber instead.
                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.Bill);

                // Order matters: price infos feed the discounts, and both feed the tax infos,
                // which are then used together by the sums check below.
                var priceInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, priceInfo).ToList();
                var taxInfo = Services.PriceList.CalculateOrGetFixedTaxInfos(order, priceInfo, discounts);

                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, priceInfo, discounts, taxInfo); // Сразу проверим правильность выполнения с учетом возможных скидок.

                if (isLocal)
                {
                    Log.Info($"Local payment of order {order.ToLogString()} is possible.");
                    try
                    {
                        var needToShowRapsh = true;
                        // The locks already held are passed down, so the order service works under
                        // this method's lock instead of acquiring its own.
                        Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum, askCashier, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, needToShowRapsh);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e)
                    {
                        // A remote payment fault raised even on the local path is turned into the
                        // API exception with its state and details.
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    Log.Info($"Local payment of order {order.ToLogString()} completed.");
                }
            }
            if (!isLocal)
            {
                Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
                try
                {
                    var orderId = order.Id;
                    var userId = user.Id;
                    // Only ids cross to the main cash; a missing payment type is sent as
                    // Guid.Empty.
                    var paymentTypeId = paymentType?.Id ?? Guid.Empty;
                    var needToShowRapsh = true;
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(orderId, userId, paymentTypeId, sum, askCashier, chequeAdditionalInfo, PluginCallerDeterminator.Instance, needToShowRapsh);
                }
                catch (FrontConnectionException e)
                {
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. {e.Message}");
                    throw new PaymentActionFailedException(e.Message);
                }
                catch (OperationFaultException<RemotePaymentFailure> e)
                {
                    throw CreatePaymentExceptionWithDetails(e);
                }
                Log.Info($"Remote payment of order {order.ToLogString()} completed.");
            }
        }

        /// <summary>
        /// Whole-order payment: no payment type and a zero sum go through the same path as paying
        /// out on a user.
        /// </summary>
        private void PayOrder(
            IUser user,
            IBaseOrderEntity order,
            bool isPaymentLocal,
            IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo) =>
            PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0M, apiChequeAdditionalInfo);

        /// <summary>
        /// Напечатать фискальный чек до оплаты заказа.
        /// </summary>
        /// <param name="user">Сотрудник, выполняющий фискализацию заказа.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="isPaymentLocal">Выполняется ли локально фискализация там, где находится основная касса. Для мобильных касс указывается, когда касса подключена к основной кассе напрямую, а не через точку кафе.</param>
        /// <param name="apiChequeAdditionalInfo">Дополнительная информация для печати чека внешним устройством.</param>
        private void PrintFiscalChequeBeforePaymentOrder(
            IUser user,
            IBaseOrderEntity order,
            bool isPaymentLocal,
            IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // Same flow as PayOrderAndPayOutOnUser, except that there is no main cash connection
            // check, the fill requirement is the table number, and a bill may be printed once the
            // fiscal step ends.
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken)) throw new BeforeProceedOrderPaymentOperationException();

            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var isAskCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash; // Локальная кафе-сессия может вообще не существовать, если заказ уже в истории; упрощение, кажущееся безопасным
            var isLocal = isPaymentLocal || isMainCash;
            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
            // Captured from the reloaded order before the fiscal cheque step, so the decision does
            // not depend on anything that step changes.
            var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();
            
            using (var lockHolder = GetLockSilent(order)) // Blocking only order
            {
                CheckLock(lockHolder);

                // This check may reject the order before any price calculation or cheque creation
                // takes place.
                EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.FillTableNumber);

                var priceInfo = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, priceInfo).ToList();
                var taxInfo = Services.PriceList.CalculateOrGetFixedTaxInfos(order, priceInfo, discounts);

                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, priceInfo, discounts, taxInfo); // Immediatly check before creation of cheque

                if (isLocal)
                {
                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                    try
                    {
                        var needToShowRapsh = true;
                        Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, lockHolder.LockedObjects, PluginCallerDeterminator.Instance, needToShowRapsh);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e)
                    {
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    finally
                    {
                        // Inside finally, so the bill print is attempted even when the fiscal
                        // cheque fails; an exception thrown by the print would replace the
                        // original one.
                        PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                    }
                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} completed.");
                }
            }
            if (!isLocal)
            {
                Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                try
                {
                    var needToShowRapsh = true;
                    // The remote call gets only ids and flags; the API cheque info has already
                    // been converted above.
                    Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, isAskCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance, needToShowRapsh);
                }
                catch (FrontConnectionException e)
                {
                    Log.Error($"Remote print fiscal cheque before payment for order {order.ToLogString()} failed. {e.Message}");
                    throw new PaymentActionFailedException(e.Message);
                }
                catch (OperationFaultException<RemotePaymentFailure> e)
                {
                    throw CreatePaymentExceptionWithDetails(e);
                }
                finally
                {
                    // Runs on success and on failure, just like the local branch, using the flag
                    // computed before the lock.
                    PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                }
                Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} completed.");
            }
        }

        /// <summary>
        /// Reloads the order by id so the status reflects the fiscal step just performed. For
        /// example, with needPrintBill true, a refreshed status other than NEW prints the bill,
        /// while status NEW prints nothing.
        /// </summary>
        private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill)
        {
            // A null user is refused before the order is read or anything is printed.
            if (user == null) throw new ArgumentNullException(nameof(user));
            var refreshedOrder = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
            if (needPrintBill && refreshedOrder.Status != OrderStatus.NEW) // If order is NotPrinted, bill was printed with clientInfo, so no need to print it once more
            {
                PrintManager.Instance.PrintBill(refreshedOrder, user, false, true);
            }
        }

        /// <param name="apiChequeAdditionalInfo">Дополнительная информация для печати чека внешним устройством.</param>
        private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // The checks below run in a fixed order, and the first failing one reports its own
            // state. They cover register support, connection, permission, lock, order status,
            // delivery state, session, terminal, returned items and payments. Only then are the
            // new order created and the storno performed.
            Log.Info($"Storno of order {order.ToLogString()} started.");

            // The cash register capability is tested before the connection and permission checks,
            // so an unsupported register reports StornoNotSupported whatever the user's rights.
            if (!Services.CashRegister.IsStornoSupported) throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
            Services.MainCash.CheckMainCashConnected();
            // The message is a format string; the permission name is inserted in place of {0}.
            EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // The token grows with every lock this method takes and is later passed to the
                // storno call, so that call sees these locks as already owned.
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects); // Добавляем локи, которые уже получены (свои блокировки со стороны Api, не влияющие на работу остальных пользователей и процессов Front).

                // Only closed orders can be reversed. Any other status fails with
                // OrderStatusIsNotClosed.
                if (!order.Status.IsClosedStatus())
                {
                    throw CreateStornoException(order, RemotePaymentState.OrderStatusIsNotClosed);
                }

                // Only delivery orders whose delivery is closed are refused here; other delivery
                // orders continue.
                if (order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == DeliveryStatus.Closed) // Storno "closed delivery" is forbidden
                {
                    throw CreateStornoException(order, RemotePaymentState.DeliveryIsClosed);
                }

                var cafeSession = Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(order.SessionId);
                // The session is looked up by the order's session id; a missing session stops the
                // storno before any item or payment checks.
                if (cafeSession == null) throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
                // Both checks refuse orders that belong to another terminal of a distributed hall,
                // one for ordinary orders and one for delivery orders.
                if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order)) throw CreateStornoException(order, RemotePaymentState.SubsidiaryOrderOnDistributedHall);
                if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order)) throw CreateStornoException(order, RemotePaymentState.SubsidiaryDeliveryOnDistributedHall);

                // Every dish entry is checked, and a single entry with any earlier return event
                // rejects the whole storno; a null lookup result counts as no events.
                foreach (var orderEntry in order.Items.OfType<IDishOrderEntry>())
                {
                    var eventsForGivenSaleEvent = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(orderEntry.ItemSaleEventId)?.ToArray();
                    if (eventsForGivenSaleEvent != null && eventsForGivenSaleEvent.Any())
                    {
                        Log.Warn($"Item already returned - id: '{orderEntry.Id}', itemSaleEventId: '{orderEntry.ItemSaleEventId}', dishName: '{orderEntry.Dish.Name}', countReturnEvents: '{eventsForGivenSaleEvent.Length}'");
                        throw CreateStornoException(order, RemotePaymentState.SomeOrderItemsAlreadyReturned);
                    }
                }

                // Declared outside the try so the result can be tested after the catch, which only
                // maps lookup failures.
                IPaymentItem silentOrProcessedPayment;
                try
                {
                    // Only the first matching payment is reported. A payment matches when it is
                    // processed, was not processed externally, and cannot be undone silently.
                    // CanPaySilently may throw a BrarovoException, which is reported as
                    // PaymentTypeNotFound.
                    silentOrProcessedPayment = order.Payments.FirstOrDefault(i => !i.IsProcessedExternally && i.Status == PaymentItemStatus.Processed && !i.CanPaySilently(order));
                }
                catch (BrarovoException e)
                {
                    throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, null, e);
                }
                // A non-null result means at least one processed payment cannot be undone
                // silently, so the order cannot be reversed here.
                if (silentOrProcessedPayment != null)
                {
                    throw CreateStornoException(order, RemotePaymentState.UnsupportedPaymentProcessor, $"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {silentOrProcessedPayment.Id} of payment type {silentOrProcessedPayment.Type.Id}.");
                }

                // Tries to take the cafe session of the register that served the order; the using
                // disposes it once the storno is finished or has failed.
                using (var cafeSessionUse = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
                {
                    // Fails when the session could not be taken, or when the register's current
                    // session differs from the order's session, for example after that register's
                    // session has been reopened since the order was closed.
                    if (cafeSessionUse == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister]) throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
                    if (cafeSession == null) throw new InvalidOperationException($"Cafe session for cash register {cafeSession.CashRegister.Id} doesn't exist despite of successful blocking.");

                    // Every cafe session must be open, not only the one used by this order.
                    if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    {
                        throw CreateStornoException(order, RemotePaymentState.SomeOfCafeSessionsIsClosed);
                    }

                    var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
                    // With no cheque info these checks are skipped; otherwise each non-empty field
                    // (phone, email, settlement place) needs matching support on the register, and
                    // the first one without it fails.
                    if (chequeAdditionalInfo != null)
                    {
                        if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported()) throw CreateStornoException(order, RemotePaymentState.ChequeSmsSendingNotSupported);
                        if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported()) throw CreateStornoException(order, RemotePaymentState.ChequeEmailSendingNotSupported);
                        if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported()) throw CreateStornoException(order, RemotePaymentState.ChequeSettlementPlaceNotSupported);
                    }

                    ICashDrawer cashDrawer = null;
                    // A drawer is looked up only when some payment type opens the drawer and
                    // drawer mapping is on; in every other case the storno runs with a null
                    // drawer.
                    if (order.GetPaymentItems().Any(payment => payment.Type.OpenCashDrawerOnPay))
                    {
                        if (Services.CashDrawers.UseCashDrawersMapping)
                        {
                            var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                            if (cashDrawerHolder == null) throw CreateStornoException(order, RemotePaymentState.UserCashDrawerNotFound);
                            cashDrawer = cashDrawerHolder.CashDrawer;
                        }
                    }

                    // Counts only cash that must leave the drawer: non-external, non-discount,
                    // non-prepay transactions of cheque-printing types. For example, 500 in cash
                    // plus 300 by card gives 500.
                    var cashAmountForReturn = order.CloseInfo.GetPaymentTransactions(order.Id)
                        .Where(t => !t.IsFiscalizedExternally)
                        .Where(t => !t.IsProcessedAsDiscount() && !(t is IOrderPrepayClosedTransaction) && t.PaymentType.PrintCheque && t.Type == TransactionType.CASH)
                        .Sum(t => t.Sum);

                    // A non-empty id of a register on which payment failed marks a storno through
                    // another cash register.
                    var isStornoUsingOtherCashRegister = order.CashRegisterIdPaymentFailed != Guid.Empty;
                    // The cash availability check is skipped for orders shut down on closing and
                    // for storno through another register; otherwise a non-null result is a reason
                    // text, logged before failing with CashNotEnough.
                    if (!order.IsShutdownOnClosing && !isStornoUsingOtherCashRegister)
                    {
                        var availabilityRepayment = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, cashAmountForReturn);
                        if (availabilityRepayment != null)
                        {
                            Log.Warn(availabilityRepayment);
                            throw CreateStornoException(order, RemotePaymentState.CashNotEnough);
                        }
                    }

                    int stornoOrderNumber;
                    // Only non-delivery orders ask the main cash for a number, so only they can
                    // fail here with NextOrderNumberNotReceived.
                    try
                    {
                        // Delivery orders return number of corresponding order from the moment of closing.
                        stornoOrderNumber = order is IDeliveryOrderEntity ? order.Number : Services.MainCashInfo.GetNextOrderNumber();
                    }
                    catch (FrontConnectionException)
                    {
                        Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
                        throw CreateStornoException(order, RemotePaymentState.NextOrderNumberNotReceived);
                    }

                    // Создание нового заказа
                    var baseOrderBuilder = order.CreateBuilder(); // Стурно проверяет вне транзакции, что создан сторнируемый заказ, и что этот заказ равен заказу в вилке.
                    Dictionary<Guid, Guid> newCreditTransferGuids;
                    // The new order is built from the original order's builder with the chosen
                    // number; this order receives the reversal and is what the method returns.
                    var baseOrderBuilderCreatedForStorno = Services.Orders.CreateNewOrderBasedOn(baseOrderBuilder,
                                                                                                 stornoOrderNumber,
                                                                                                 out newCreditTransferGuids);

                    // Блокируем созданный заказ, чтобы другие пользователи не могли его сразу сторнировать
                    using (var lockHolderStornedOrder = GetLockSilent(baseOrderBuilderCreatedForStorno.ToBaseOrder()))
                    {
                        // The new order is locked before the storno call, so no other user can act
                        // on it while the reversal is in progress.
                        CheckLock(lockHolderStornedOrder);
                        lockedObjectsToken = lockedObjectsToken.Concat(lockHolderStornedOrder.LockedObjects); // Добавляем локи, которые уже получены (свои блокировки со стороны Api, не влияющие на работу остальных пользователей и процессов Front).
                        // Authorization data is built for the acting user and handed to the storno
                        // call.
                        var config = Services.DataFactory.CreateAuthData(user);

                        try
                        {
                            var needToShowRapsh = true;
                            // Receives both builders, the session, the drawer, the cheque info and
                            // the accumulated lock token, so the storno runs under every lock
                            // taken above.
                            ServiceFactory.Instance.Orders.Storno(baseOrderBuilder, cafeSession, config, baseOrderBuilderCreatedForStorno, cashDrawer, lockedObjectsToken, null, false, true, false, chequeAdditionalInfo, null, false, false, user, PluginCallerDeterminator.Instance, needToShowRapsh, null, false);
                        }
                        catch (BrarovoException e)
                        {
                            // Known exception types map to specific states. Any other
                            // BrarovoException is reported as StornoOrderFailed.
                            // Exceptions outside BrarovoException are not caught here.
                            var state = e is PaymentProcessorActionCanceledException
                                ? RemotePaymentState.PaymentsProcessingCanceled
                                : (e is PaymentProcessorActionFailedException
                                        ? RemotePaymentState.PaymentsProcessingFailed
                                        : (e is BeforeDoChequeOperationException
                                                ? RemotePaymentState.BeforeDoChequeOperationFailed
                                                : (e is ChequeTaskProcessorException
                                                        ? RemotePaymentState.ChequeTaskProcessorFailed
                                                        : (e is CashRegisterOperationException
                                                                ? RemotePaymentState.CashRegisterOperationFailed
                                                                : RemotePaymentState.StornoOrderFailed
                                                        )
                                                  )
                                          )
                                  );

                            // The original exception is passed along so its message becomes the
                            // details and it is logged with its stack.
                            throw CreateStornoException(order, state, null, e);
                        }
                    }

                    Log.Info($"Storno of order {order.ToLogString()} completed.");
                    // Returns the newly created order, not the original one that was reversed.
                    return baseOrderBuilderCreatedForStorno.ToBaseOrder();
                }
            }
        }

        /// <summary>
        /// Builds and logs the failure but returns the exception instead of throwing it, so every
        /// caller writes throw itself; without a log message, a default naming the order is used.
        /// </summary>
        private PaymentActionFailedException CreateStornoException(
            IBaseOrder order,
            RemotePaymentState state,
            string logMessage = null,
            Exception e = null)
        {
            if (logMessage == null)
            {
                logMessage = $"Storno of order {order.ToLogString()} failed.";
            }

            string message;
            string exceptionDetails;
            // Without an exception, the details come from the state's own error text; with one,
            // they come from its message, for example a state of CashNotEnough and no exception
            // gives details equal to that state's text.
            if (e == null)
            {
                exceptionDetails = state.GetErrorMessage();
                message = $"{logMessage} Reason: {state}.";
                Log.Error(message);
            }
            else
            {
                exceptionDetails = e.Message;
                message = $"{logMessage} Reason: {state}. Details: {exceptionDetails}";
                Log.Error(message, e);
            }

            // The state is also mapped to the reason code carried by the API exception, next to
            // the message and the details.
            return new PaymentActionFailedException(message, state.ToPaymentActionFailedExceptionReason(), exceptionDetails);
        }

        private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
        {
            // The numeric state in the fault detail is cast back to RemotePaymentState, and the
            // failure details are used unless they are blank, in which case the state's error text
            // is used.
            var state = (RemotePaymentState)e.Detail.RemotePaymentState;
            var errorMessageDetails = e.Detail.FailureDetails;
            var exceptionDetails = errorMessageDetails.IsNullOrWhiteSpace() ? state.GetErrorMessage() : errorMessageDetails;

            var errorMessage = $"{e.Message} Reason: {state}. Details: {exceptionDetails}";
            Log.Error(errorMessage);
            // The thrown message is only the fault message, while the logged text also holds the
            // state and details; the details travel separately in the exception.
            return new PaymentActionFailedException($"{e.Message}", state.ToPaymentActionFailedExceptionReason(), exceptionDetails);
        }

        /// <summary>
        /// Returns false only for a permission denial; any other exception from the access check
        /// propagates to the caller.
        /// </summary>
        private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
        {
            try
            {
                EditSessionWriter.CheckOrderAccessPermissions(order, user);
            }
            catch (PermissionDeniedException)
            {
                return false;
            }
            return true;
        }
    }
}
