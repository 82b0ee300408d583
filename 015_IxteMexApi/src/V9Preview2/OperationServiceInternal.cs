/*
 * Pays, reverses (storno) and deletes orders for callers of the internal operation service, and
 * registers plugin-supplied payment processors, courier, address and company search providers,
 * device factories and cheque task processors. Payment runs its checks under an order lock. It
 * then either pays locally through the orders service while still holding that lock, or calls the
 * main cash server after the lock is released. Storno runs a chain of checks while holding both
 * the order lock and the cash register's cafe session, builds a clone order with a new number,
 * locks the clone as well, and hands everything to the orders service. Locked objects from both
 * locks are appended to the shared lockedObjectsToken before that call. Storno and payment
 * failures reach the caller as PaymentActionFailedException carrying a RemotePaymentState reason.
 * The registration methods wrap the remotable plugin objects and return the IDisposable
 * registration produced by the integration services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Agents;
using Brarovo.CashServer.Services.CashRegisters;
using Brarovo.CashServer.Services.CapacityAdjustment;
using Brarovo.CashServer.Services.CapacityAdjustment.CapacityCalculation;
using Brarovo.CashServer.Services.CapacityAdjustment.CapacityMagnifications;
using Brarovo.CashServer.Services.CapacityAdjustment.Services;
using Brarovo.CashServer.Services.Cards;
using Brarovo.CashServer.Services.Cards.FunctionQueries;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Employees;
using Brarovo.CashServer.Services.Data.Events;
using Brarovo.CashServer.Services.Data.Extensions;
using Brarovo.CashServer.Services.Data.Integration;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ProductExtensions;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.Server;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Documents;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.EntityBuilders.ProductExtensions;
using Brarovo.CashServer.Services.EventBus;
using Brarovo.CashServer.Services.EventBus.Events;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.ExternalCall.Discounts;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Facade;
using Brarovo.CashServer.Services.FiscalDocuments;
using Brarovo.CashServer.Services.Fiscalization;
using Brarovo.CashServer.Services.Hall;
using Brarovo.CashServer.Services.Histories.Data;
using Brarovo.CashServer.Services.Images;
using Brarovo.CashServer.Services.Intriguing;
using Brarovo.CashServer.Services.Loyalty;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Marketing;
using Brarovo.CashServer.Services.OrderPlugins;
using Brarovo.CashServer.Services.Payments;
using Brarovo.CashServer.Services.Preorders;
using Brarovo.CashServer.Services.PriceList;
using Brarovo.CashServer.Services.Printing;
using Brarovo.CashServer.Services.Printing.Exceptions;
using Brarovo.CashServer.Services.PrintTickets;
using Brarovo.CashServer.Services.ProductExtensions;
using Brarovo.CashServer.Services.Promotions;
using Brarovo.CashServer.Services.Reports;
using Brarovo.CashServer.Services.Reservations;
using Brarovo.CashServer.Services.Restaurants;
using Brarovo.CashServer.Services.BrarovoServices;
using Brarovo.CashServer.Services.Restrictions;
using Brarovo.CashServer.Services.Security;
using Brarovo.CashServer.Services.Security.Exceptions;
using Brarovo.CashServer.Services.Serialization;
using Brarovo.CashServer.Services.TableReservations;
using Brarovo.CashServer.Services.Terminals;
using Brarovo.CashServer.Services.Terminals.Configuration;
using Brarovo.CashServer.Services.Terminals.Priority;
using Brarovo.Data;
using Brarovo.Data.Controllers;
using Brarovo.Data.Controllers.Customers;
using Brarovo.Data.Controllers.Discounts;
using Brarovo.Data.Controllers.Employees;
using Brarovo.Data.Controllers.Orders;
using Brarovo.Data.Controllers.PaymentJournal;
using Brarovo.Data.Controllers.Payments;
using Brarovo.Data.Controllers.PriceList;
using Brarovo.Data.Controllers.Reserves;
using Brarovo.Data.Controllers.Restaurant;
using Brarovo.Data.Controllers.Security;
using Brarovo.Data.Integration.FrontPad;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Printing;
using IxteMex.Api.Data.Scales;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers.LogicOperations;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data.Cheques.TransitChequeItems;
using IxteMex.Api.V9Preview2.Cashier;
using IxteMex.Api.V9Preview2.Device;
using IxteMex.Api.V9Preview2.Editors;
using IxteMex.Api.V9Preview2.Exceptions.MappingExceptions;
using IxteMex.Api.V9Preview2.Extensions;
using IxteMex.Api.V9Preview2.Payment;
using Brarovo.Localization.Services;
using Brarovo.Localization.Texts;
using Brarovo.MainCashServer.Services;
using OrderBrarovoFeedbackModel = Brarovo.CashServer.Services.Feedback.OrderBrarovoFeedbackModel;
using OrganizationDetailsInfo = IxteMex.Api.Data.View.OrganizationDetailsInfo;
using UnitOfMeasure = Brarovo.CashServer.Services.Data.UnitOfMeasure;

namespace IxteMex.Api.V9Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Pays the order, and a non-null paymentType with a sum selects that type and amount.
        /// PayOrder passes null and 0, which skips every type-specific check. All validation runs
        /// inside the order lock. The local payment also runs inside that lock and receives its
        /// locked objects. The remote payment runs only after the using block has disposed the
        /// lock, and sends ids rather than entities.
        /// </summary>
        private void PayOrderAndPayOutOnUser(CashServer.Services.Data.IUser user, IBaseOrderEntity order, bool isPaymentLocal, CashServer.Services.Data.IPaymentType paymentType, decimal sum, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // Дополнительная информация для чека извлекается из интерфейсных дополнительных данных.
            var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
            // Payment is local when the caller asks for it or when this server is the main cash.
            // For example, isPaymentLocal false on a main cash still gives true, so the main cash
            // never sends a payment to itself.
            var isLocalPayment = isPaymentLocal || isMainCash;
            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();

            // The lock is taken before any order data is read, so prices, discounts and sums are
            // checked against an order that cannot change during payment.
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);

                // These checks apply only when an explicit payment type is given; the PayOrder
                // path with a null type skips all three.
                if (paymentType != null)
                {
                    // Delivery orders are refused only for an explicit payment type. The message
                    // sends the caller to PayOrder, which reaches this method with a null type and
                    // passes this check.
                    if (order is CashServer.Services.Data.Deliveries.IDeliveryOrder)
                    {
                        throw new PaymentActionFailedException(
                            "Delivery payment is available only for orders fully paid with included processed or " +
                            "“silent” payments. Use PayOrder method for delivery payment.", false);
                    }

                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);

                    // The type must allow pay-on-waiter use; otherwise the EntityUsingException
                    // names the type and its id.
                    if (!paymentType.IsPayOnWaiterAllowed())
                    {
                        throw new EntityUsingException(paymentType.Id,
                            $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
                    }
                }

                // The order type requirement for payment is checked whether or not a payment type
                // was given.
                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.ForPayment);

                // Prices are computed first because the discounts are applied to them. Both
                // results then feed the check of cancelled bills and result sums for this user.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, discounts);

                if (isLocalPayment)
                {
                    Log.Info($"Local payment of order {order.ToLogString()} is possible.");

                    try
                    {
                        // The locked objects of the holder are passed on so the orders service can
                        // work with the locks taken above.
                        Services.Orders.PayOrderAndPayOutOnUser(order, user, paymentType, sum,
                            askCashierForMultiCashRegisterPayment, chequeAdditionalInfo,
                            lockHolder.LockedObjects, PluginCallerDeterminator.Instance);
                    }
                    catch (FaultException<RemotePaymentFailure> faultException)
                    {
                        // A remote payment failure fault is converted so the caller gets the
                        // fault's state and details as a PaymentActionFailedException.
                        throw CreatePaymentExceptionWithDetails(faultException);
                    }

                    Log.Info($"Local payment of order {order.ToLogString()} completed.");
                }
            }

            // Reached only after the lock above has been released; the main cash server receives
            // ids and loads the order itself.
            if (!isLocalPayment)
            {
                Log.Info($"Remote payment of order {order.ToLogString()} is possible.");

                try
                {
                    // A null payment type is sent as Guid.Empty. For example, PayOrder sends
                    // Guid.Empty with sum 0.
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(order.Id, user.Id, paymentType?.Id ?? Guid.Empty, sum,
                        askCashierForMultiCashRegisterPayment, chequeAdditionalInfo, PluginCallerDeterminator.Instance);
                }
                catch (FrontConnectionException communicationException)
                {
                    // A connection failure to the main cash is logged with the order and rethrown
                    // as PaymentActionFailedException carrying the same message.
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. {communicationException.Message}");

                    throw new PaymentActionFailedException(communicationException.Message, false);
                }
                catch (FaultException<RemotePaymentFailure> faultException)
                {
                    throw CreatePaymentExceptionWithDetails(faultException);
                }

                Log.Info($"Remote payment of order {order.ToLogString()} completed.");
            }
        }

        /// <summary>
        /// Pays the whole order by delegating with a null payment type and a zero sum, so the
        /// remote call receives Guid.Empty and 0.
        /// </summary>
        private void PayOrder(CashServer.Services.Data.IUser user, IBaseOrderEntity order, bool isPaymentLocal,
            ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
        }

        /// <summary>
        /// Reverses a closed order by creating a stornoed clone and returns that clone, built from
        /// the builder without payments. Cheap global checks run before locking: whether the cash
        /// register supports storno, and whether the user has CAN_STORN_CLOSED_ORDERS. Every
        /// refusal is thrown through CreateStornoException with its own RemotePaymentState.
        /// </summary>
        private IBaseOrderEntity StornoOrder(CashServer.Services.Data.IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            Log.Info($"Storno of order {order.ToLogString()} started.");

            if (!Services.CashRegister.IsStornoSupported)
            {
                throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
            }

            EditSessionWriter.CheckPermission(user,
                "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // The order's locked objects are added to the shared token, which is later passed
                // to Storno together with the clone's locked objects.
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

                // Проверка статуса заказа
                if (!order.Status.IsClosedStatus())
                {
                    throw CreateStornoException(order, RemotePaymentState.StornoOfNotClosedOrderAttempt);
                }

                // Проверка статуса доставки
                var delivery = order as CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
                // Only delivery orders are checked here; a delivery in Unmanagable status cannot
                // be reversed.
                if (delivery != null && delivery.Delivery.Status == DeliveryStatus.Unmanagable)
                {
                    throw CreateStornoException(order, RemotePaymentState.UnmanagableDeliveryStatus);
                }

                // Загрузка сессии заказа
                var paymentSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
                // The order's own cafe session must still be known; without it the register
                // session is treated as closed.
                if (paymentSession == null)
                {
                    throw CreateStornoException(order, RemotePaymentState.CashRegisterSessionIsClosed);
                }

                // Проверка места проведения операции
                if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.WrongPlaceNewPayment);
                }

                // Дополнительная проверка на закрытие доставки
                if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.RecipientMustConfirmlyAcceptDelivery);
                }

                // Проверка задействованных типов оплаты
                IPaymentItem paymentItemWithUnprocessedPaymentType;
                try
                {
                    // Reading Type can raise BrarovoException, which is reported as
                    // PaymentTypeNotFound with the original exception as details.
                    paymentItemWithUnprocessedPaymentType = order.Payments.FirstOrDefault(paymentItem => paymentItem.Type.IsNotSilent);
                }
                catch (BrarovoException e)
                {
                    throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, null, e);
                }
                // Any non-silent payment item blocks storno, so only orders paid entirely with
                // silent payment types pass this point.
                if (paymentItemWithUnprocessedPaymentType != null)
                {
                    throw CreateStornoException(order, RemotePaymentState.ExceptionNotSilentStorno,
                        $"Storno of order {order.ToLogString()} failed. " +
                        $"Cannot unprocess not “silent” payment item {paymentItemWithUnprocessedPaymentType.Id} " +
                        $"of payment type {paymentItemWithUnprocessedPaymentType.Type.Id}.");
                }

                // The cafe session is held for the rest of storno. It must be obtained and must
                // still be the register's current session, which rejects a session replaced since
                // it was loaded above.
                using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(paymentSession.CashRegister))
                {
                    // Проверка, что сессию удалось занять и она не сменилась.
                    if (cafeSessionUsage == null || paymentSession != Services.CafeSessions[paymentSession.CashRegister])
                    {
                        throw CreateStornoException(order, RemotePaymentState.CashRegisterSessionIsClosed);
                    }

                    // Проверка сессии
                    if (paymentSession == null)
                    {
                        throw new InvalidOperationException(
                            $"Cafe session for cash register {paymentSession.CashRegister.Id} doesn't exist despite " +
                            "of successful blocking.");
                    }

                    // Проверка доступности кассы
                    if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    {
                        throw CreateStornoException(order, RemotePaymentState.ArchivingInProgress);
                    }

                    // Проверка информации для чека на доступность необходимых способов распечатки.
                    var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
                    // A null cheque info skips all three receipt checks. Each non-empty phone,
                    // email or settlement place requires that the register supports that receipt
                    // channel.
                    if (chequeAdditionalInfo != null)
                    {
                        if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() &&
                            !paymentSession.CashRegister.IsSmsSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.PhoneReceiptNotSupported);
                        }
                        if (!chequeAdditionalInfo.Email.IsNullOrEmpty() &&
                            !paymentSession.CashRegister.IsEmailSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.EmailReceiptNotSupported);
                        }
                        if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() &&
                            !paymentSession.CashRegister.IsSettlementPlaceSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.SettlementPlaceReceiptNotSupported);
                        }
                    }

                    // Проверка наличия и получение денежного ящика сотрудника
                    CashServer.Services.Data.ICashDrawer callerCashDrawer = null;
                    // A cash drawer is needed only when some payment item is in the cash group and
                    // cash drawer mapping is on. Otherwise callerCashDrawer stays null and is
                    // passed to Storno as null.
                    if (order.GetPaymentItems().Any(paymentItem => paymentItem.Type.GroupOrDefault == PaymentTypeGroup.Cash) &&
                        Services.CashDrawers.UseCashDrawersMapping)
                    {
                        var callerCashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(paymentSession.CashRegister, user);
                        if (callerCashDrawerHolder == null)
                        {
                            throw CreateStornoException(order, RemotePaymentState.CashDrawerForCurrentUserNotFound);
                        }

                        callerCashDrawer = callerCashDrawerHolder.CashDrawer;
                    }

                    // Проверка доступного на кассе для возврата наличных.
                    var paidByCashSum = order.CloseInfo
                        .GetPaymentTransactions(order.Id)
                        .Where(transaction => transaction.TransactionStatus == OrderPaymentTransactionStatus.Closed)
                        .Where(transaction => transaction.PaymentTransactionType != PaymentTransactionType.Payout)
                        .Sum(transaction => transaction.Items
                            .Where(item => item.PaymentType.GroupOrDefault == PaymentTypeGroup.Cash)
                            .Sum(item => item.Sum));
                    // paidByCashSum adds the cash-group items of closed, non-payout transactions.
                    // For example, a closed payment with 300 cash and 200 card plus a closed
                    // payout gives 300. A non-empty failed cash register id marks the order as
                    // having no registered payments.
                    var noPaymentsRegistered = order.CashRegisterIdPaymentFailed != Guid.Empty;
                    // The repayment money check is skipped for orders shut down on closing and for
                    // orders with no registered payments.
                    if (!order.IsShutdownOnClosing && !noPaymentsRegistered)
                    {
                        // A non-null message means the session or drawer cannot return
                        // paidByCashSum in cash; it is logged as a warning before NoNecessaryMoney
                        // is thrown.
                        var noMoneyMessage = Services.Orders.CheckAvailableRepaymentSum(paymentSession, callerCashDrawer, paidByCashSum);
                        if (noMoneyMessage != null)
                        {
                            Log.Warn(noMoneyMessage);

                            throw CreateStornoException(order, RemotePaymentState.NoNecessaryMoney);
                        }
                    }

                    // get a new order number
                    int newOrderNumber;
                    try
                    {
                        // A delivery clone keeps the original number. Any other order takes the
                        // next number from the main cash, so a connection failure there becomes
                        // CommunicationFailure.
                        newOrderNumber = order is CashServer.Services.Data.Deliveries.IDeliveryOrderEntity
                            ? order.Number
                            : Services.MainCashInfo.GetNextOrderNumber();
                    }
                    catch (FrontConnectionException)
                    {
                        Log.Warn("Cannot get number for clone storned order " + order.ToLogString() + ".");

                        throw CreateStornoException(order, RemotePaymentState.CommunicationFailure);
                    }

                    // Создание заказа-клона.
                    var cloneOrderBuilder = order.CreateBuilder();
                    Dictionary<Guid, Guid> hookupIdToDummyId;
                    // Builds the clone from the original's builder with the new number and returns
                    // it without payments, filling the id map through the out parameter.
                    var cloneOrderBuilderWithoutPayments =
                        Services.Orders.CreateNewOrderBasedOn(cloneOrderBuilder, newOrderNumber, out hookupIdToDummyId);
                    // The clone is locked as well, and its locked objects are appended so Storno
                    // receives the locks of both orders.
                    using (var cloneOrderLockHolder = GetLockSilent(cloneOrderBuilderWithoutPayments.ToBaseOrder()))
                    {
                        CheckLock(cloneOrderLockHolder);
                        lockedObjectsToken = lockedObjectsToken.Concat(cloneOrderLockHolder.LockedObjects);

                        try
                        {
                            // Receives both builders: the original to reverse and the payment-free
                            // clone. The session, the caller's drawer or null, and the accumulated
                            // lock token are passed along with fixed flags.
                            ServiceFactory.Instance.Orders.Storno(
                                cloneOrderBuilder,
                                paymentSession,
                                Services.DataFactory.CreateAuthData(user),
                                cloneOrderBuilderWithoutPayments,
                                callerCashDrawer,
                                lockedObjectsToken,
                                silent: false,
                                copyItems: true,
                                newDeliveryOrderNumber: false,
                                chequeAdditionalInfo: chequeAdditionalInfo,
                                printExternalCheques: false,
                                applyActions: false,
                                storning: user,
                                issuedBy: PluginCallerDeterminator.Instance,
                                checkOrderModification: true);
                        }
                        catch (BrarovoException exception)
                        {
                            RemotePaymentState remotePaymentState;
                            // Each failure stage of the storno is mapped to its own remote state
                            // so the caller can tell processing, fiscal preparation, fiscal
                            // processing and finalization apart. Any other BrarovoException
                            // becomes UndefinedErrorDuringClosing.
                            switch (exception)
                            {
                                // A canceled processor action is reported as an undefined
                                // processing result, not as a failure, so the caller can tell the
                                // two apart.
                                case PaymentProcessorActionCanceledException _:
                                    remotePaymentState = RemotePaymentState.ProcessingResultOfPaymentTypeUndefined;
                                    break;
                                case PaymentProcessorActionFailedException _:
                                    remotePaymentState = RemotePaymentState.ProcessingOfPaymentTypeFailed;
                                    break;
                                case BeforeDoChequeOperationException _:
                                    remotePaymentState = RemotePaymentState.FiscalizationPreparationFailed;
                                    break;
                                case ChequeTaskProcessorException _:
                                    remotePaymentState = RemotePaymentState.FiscalizationProcessingFailed;
                                    break;
                                case CashRegisterOperationException _:
                                    remotePaymentState = RemotePaymentState.FiscalizationFinalizationFailed;
                                    break;
                                default:
                                    remotePaymentState = RemotePaymentState.UndefinedErrorDuringClosing;
                                    break;
                            }

                            // The original exception is passed on so its message becomes the
                            // details and is logged with the stack trace.
                            throw CreateStornoException(order, remotePaymentState, e: exception);
                        }
                    }

                    Log.Info($"Storno of order {order.ToLogString()} completed.");

                    // The clone is returned, not the original order.
                    return cloneOrderBuilderWithoutPayments.ToBaseOrder();
                }
            }
        }

        /// <summary>
        /// Builds and logs a storno failure but does not throw it; every caller throws the result.
        /// Without a log message the default "Storno of order … failed." is used. Without an
        /// exception, the details come from the state's error message; with one, the details are
        /// its message and also appear in the text, e.g. "… failed. Reason: NoNecessaryMoney.
        /// Details: …".
        /// </summary>
        private IxteMex.Api.Exceptions.PaymentActionFailedException CreateStornoException(IBaseOrder order,
            RemotePaymentState state, string logMessage = null, Exception e = null)
        {
            if (logMessage == null)
            {
                logMessage = $"Storno of order {order.ToLogString()} failed.";
            }

            string message;
            string details;
            if (e == null)
            {
                details = state.GetErrorMessage();
                message = $"{logMessage} Reason: {state}.";
                Log.Error(message);
            }
            else
            {
                details = e.Message;
                message = $"{logMessage} Reason: {state}. Details: {details}";
                Log.Error(message, e);
            }

            return new PaymentActionFailedException(message, state.ToPaymentActionFailedExceptionReason(), details);
        }

        /// <summary>
        /// Unpacks a remote payment fault. The numeric state in the detail is cast to
        /// RemotePaymentState. Blank failure details fall back to the state's error message, so a
        /// fault with empty details and state StornoNotSupported carries that state's text.
        /// </summary>
        private PaymentActionFailedException CreatePaymentExceptionWithDetails(FaultException<RemotePaymentFailure> e)
        {
            RemotePaymentState state = (RemotePaymentState)e.Detail.RemotePaymentState;
            string details = e.Detail.FailureDetails;
            string message = details.IsNullOrWhiteSpace() ? state.GetErrorMessage() : details;

            Log.Error($"{e.Message} Reason: {state}. Details: {message}");

            return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), message);
        }

        /// <summary>
        /// Turns a permission denial into false. Any other exception from the access check still
        /// propagates to the caller.
        /// </summary>
        private static bool CheckCanEditOrder(CashServer.Services.Data.IUser user, IBaseOrder order)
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

        /// <summary>
        /// Ensures a payment system with the processor's key exists as external, then registers the
        /// wrapped processor locally. Keys are compared with string.Equals, so the match is ordinal
        /// and case-sensitive. An existing non-external system is refused. A missing one is
        /// registered synchronously through the front update service, and a false result or a
        /// service exception becomes PaymentSystemRegistrationException. Disposing the returned
        /// value comes from the integration registration.
        /// </summary>
        private IDisposable RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor,
            bool canProcessPaymentReturnWithoutOrder,
            FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var paymentProcessorKey = paymentProcessor.PaymentSystemKey;
            var paymentProcessorName = paymentProcessor.PaymentSystemName;

            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IPaymentSystem>()
                .FirstOrDefault(ps => string.Equals(ps.Key, paymentProcessorKey));

            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                {
                    throw new PaymentSystemRegistrationException(
                        "Payment processor '{0}' ({1}) already registered as not external.",
                        paymentProcessorKey, paymentProcessorName);
                }
            }
            else
            {
                bool result;
                try
                {
                    result = Brarovo.Data.ServiceClientFactory.FrontUpdateService
                        .RegisterPaymentSystem(paymentProcessorKey, paymentProcessorName).CallSync();
                }
                catch (BrarovoServiceException e)
                {
                    throw new PaymentSystemRegistrationException(e.Message);
                }

                if (!result)
                {
                    // Registration of external payment system failed.
                    throw new PaymentSystemRegistrationException(
                        "Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.",
                        paymentProcessorKey, paymentProcessorName);
                }
            }

            // The wrapper carries the plugin, the return-without-order flag and the fiscal payment
            // type group converted to the server's type.
            var wrapper = new PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType());

            return ServiceProviderFactory.Integrations
                .RegisterPaymentProcessor(paymentProcessor.PaymentSystemKey, wrapper, GetFirstErrorMessage);
        }

        /// <summary>
        /// Passes the services callback straight through under the given provider id, with the
        /// shared error message formatter.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(string providerId,
            Func<(Guid id, string name)[]> getServicesCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId, getServicesCallback, GetFirstErrorMessage);
        }

        private IDisposable RegisterExternalAddressSearchProvider(
             Func<string, (string uniqueId, string displayName, string city, string street,
                           decimal latitude, decimal longitude, string postalCode,(string district, string region, string country, string entrance) extProps)[]> getAddressesCallback)
        {
            // 0 Идентификатор адреса (может содержать UUID КЛАДР для российских адресов) -> uniqueId
            // 1 Полный адрес —> displayName
            // 2 Город -> city
            // 3 Улица —> street
            // 4 Широта —> latitude
            // 5 Долгота —> longitude
            // 6 Почтовый код -> postalCode
            // 7 Дополнительные поля
            //      7.0 Район
            //      7.1 Регион
            //      7.2 Страна
            //      7.3 Подъезд

            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
        }

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            // A null company info from the plugin stays null because of the conditional call;
            // otherwise it is converted to the cash server type.
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(s => getCompanyInfoCallback(s)?.ConvertToCashServer(), plugin.Name);
        }

        private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            // The cash register wrapper also receives the plugin, while the scale wrapper below
            // gets only the factory.
            return RegisterDeviceFactory(cashRegisterFactory,
                new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
        }

        private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
        }

        /// <summary>
        /// Registers any device factory under its FactoryCode and Description, with the shared
        /// error message formatter.
        /// </summary>
        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, Devices.IDeviceFactoryWrapper deviceFactoryWrapper) where T : RemotableDeviceFactory
        {
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode,
                deviceFactory.Description, deviceFactoryWrapper, GetFirstErrorMessage);
        }

        private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            // Null is rejected before the wrapper is built with the plugin name and the log.
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            var wrapper = new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log);

            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(wrapper);
        }

        /// <summary>
        /// Both arguments are required; the product can be paid with the type unless the type is
        /// marked incompatible with it.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType(CashServer.Services.Data.IProduct product, CashServer.Services.Data.IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            return !paymentType.IsIncompatibleWithProduct(product);
        }

        /// <summary>
        /// Deletes a regular order. Delivery orders are refused before locking and must be
        /// cancelled with CancelNewDelivery instead.
        /// </summary>
        private void DeleteOrder(CashServer.Services.Data.IUser user, IBaseOrderEntity order)
        {
            if (order is CashServer.Services.Data.Deliveries.IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
            }

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // Only a reserve that still resolves blocks deletion, so a non-empty ReserveId
                // whose reserve is gone does not stop it.
                if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                {
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. " +
                                                             "Use “{0}” method to cancel reserve and delete order as atomic operation.", "CancelReserve");
                }
                CheckOrderCanBeDeleted(order, user);
                // The remaining checks and the deletion run under the same lock, and its locked
                // objects are handed to DeleteOrderImpl.
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }
    }
}
