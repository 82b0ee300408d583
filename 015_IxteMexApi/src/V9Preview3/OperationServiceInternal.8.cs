/*
 * Implements order payment, storno (reversal of a closed order), plugin provider registration and
 * order deletion for the API's internal operation service. Payment validates the order under its
 * lock and fixes prices and discounts. It then pays either in-process through Services.Orders
 * while still holding the lock, or afterwards through MainCashOrderPayment using only ids. Storno
 * runs a chain of checks that each end in CreateStornoException, then clones the order with a new
 * number, locks the clone and calls the orders service's Storno. The lockedObjectsToken member is
 * shared state here: payment passes it to ProceedBeforeOrderPayment, and storno extends it with
 * each lock it takes. Each Register method returns an IDisposable whose disposal undoes the
 * registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Devices;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9Preview3.Device;
using IxteMex.Api.V9Preview3.Editors;
using IxteMex.Api.V9Preview3.Extensions;
using IxteMex.Api.V9Preview3.Payment;
using Brarovo.Framework.Common;
using DebtServiceStateExtensions = Brarovo.CashServer.Services.DebtServiceStateExtensions;
using ChequeAdditionalInfo = Brarovo.CashServer.Services.Data.ChequeAdditionalInfo;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using TraceInfo = Brarovo.CashServer.Services.Extensions.BaseOrderExtensions;

namespace IxteMex.Api.V9Preview3
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Make payments
        /// <exception cref="BeforeProceedOrderPaymentOperationException"><paramref name="order"/> closed with silent payments.</exception>
        /// <exception cref="EntityNotFoundException"><paramref name="order"/>, <paramref name="paymentType"/> doesn't exist.</exception>
        /// <exception cref="EntityUsingException">Used <paramref name="paymentType"/> doesn't exist, has enabled "Are only local payments enabled" or has enabled "Can give change" with non-enabled "RoundingByTransaction". <paramref name="paymentType"/> is external payment type and its remote payment is unavailable.</exception>
        /// <exception cref="OrderTypeNotFilledException"><see cref="IOrder.OrderType"/> of <paramref name="order"/> is not filled, but the type has <see cref="IOrderType.ChequeIsRequiredToBeFiscalized"/> or <see cref="IOrderType.ChequeAdditionalInfoIsRequired"/> restrictions.</exception>
        /// <exception cref="BillCancelledWithoutConfirmationAndResultSumsException">Impossible to recalculate sums of <paramref name="order"/>, because discounts or processions were canceled without user confirmation. See <see cref="EntityWithRequiredConfirmationCloseExceptionExtensions.CheckCancelAccepted"/> method for additional information.</exception>
        /// <exception cref="PaymentActionFailedException"><c>"Cash Overage"</c> system payment type's remote payment is unavailable (if payment is not local). Local payment failed.</exception>
        private void PayOrderAndPayOutOnUser(
            IUser user, 
            IBaseOrderEntity order, 
            bool isPaymentLocal,
            IPaymentType paymentType, 
            decimal sum,
            Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // Runs before any lock is taken; a false result stops the payment with
            // BeforeProceedOrderPaymentOperationException before any validation below.
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
                throw new BeforeProceedOrderPaymentOperationException();

            // Re-reads the order by Id so that every later check and the payment itself work on
            // the entity as FrontEntities holds it after the preceding step, not on the instance
            // the caller passed in.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
            // True selects the in-process branch at the end of the lock block, false the forwarded
            // branch after it. For example, isPaymentLocal false on a terminal that is not the
            // main cash gives false, so the payment goes to MainCashOrderPayment by ids.
            var isRemotePayment = isPaymentLocal || isMainCash;

            // Converted once, before locking, because both branches pass the same converted info.
            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
            // The lock covers validation and the in-process payment only; it is released when this
            // block ends, so the forwarded payment below runs without this call holding the order
            // lock.
            using (var lockHolder = GetLockSilent(order))
            {
                // The lock result is checked before any order check; its LockedObjects are later
                // handed to the in-process payment.
                CheckLock(lockHolder);

                // PayOrder passes a null payment type and a zero sum, so all payment-type checks
                // are skipped and only order-level checks apply.
                if (paymentType != null)
                {
                    // Delivery orders are refused only when an explicit payment type is given; the
                    // null-type path from PayOrder still accepts them.
                    if (order is IDeliveryOrder)
                        throw new PaymentActionFailedException("Delivery payment is available only for orders fully paid with included processed or “silent” payments. Use PayOrder method for delivery payment.", isLogged: false);

                    EditSessionWriter.CheckPaymentTypeIsValidForOrder(paymentType, order);

                    // A payment type that fails IsPayOnWaiterAllowed is rejected even after
                    // passing the order compatibility check above.
                    if (!paymentType.IsPayOnWaiterAllowed())
                        throw new EntityUsingException(paymentType.Id, $"Using payment type {paymentType.Name} ({paymentType.Id}) is disabled for remote payment.");
                }

                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.CheckAll);

                // Prices must be fixed first because the discount call takes them as input; both
                // results feed the confirmation check below.
                IOrderPrices fixedPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                List<IAppliedDiscountItem> fixedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, fixedPrices)
                    .ToList();

                // Throws when the sums cannot be recalculated because discounts or processing were
                // cancelled without confirmation, so no payment starts on such an order.
                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, fixedPrices, fixedDiscounts);

                if (isRemotePayment)
                {
                    Log.Info($"Local payment of order {order.ToLogString()} is possible.");
                    try
                    {
                        // Pays while the order lock is still held, passing the holder's
                        // LockedObjects and forcing online payment.
                        Services.Orders.PayOrderAndPayOutOnUser(
                            order,
                            user,
                            paymentType,
                            sum,
                            askCashierForMultiCashRegisterPayment,
                            chequeAdditionalInfo,
                            lockHolder.LockedObjects,
                            PluginCallerDeterminator.Instance,
                            isForceOnLinePayment: true);
                    }
                    catch (FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e)
                    {
                        // Fault details from the main cash are turned into a
                        // PaymentActionFailedException carrying the failure state and message.
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    Log.Info($"Local payment of order {order.ToLogString()} completed.");
                }
            }

            // Reached after the lock is released; the same validation has already passed above.
            if (!isRemotePayment)
            {
                Log.Info($"Remote payment of order {order.ToLogString()} is possible.");
                try
                {
                    // Only ids cross to the main cash; a null payment type is sent as Guid.Empty,
                    // which the PayOrder path relies on.
                    Services.MainCashOrderPayment.PayOrderAndPayOutOnUser(
                        order.Id,
                        user.Id,
                        paymentType?.Id ?? Guid.Empty,
                        sum,
                        askCashierForMultiCashRegisterPayment,
                        chequeAdditionalInfo,
                        PluginCallerDeterminator.Instance,
                        isForceOnLinePayment: true);
                }
                catch (FrontConnectionException e)
                {
                    // The connection failure is logged here, which is why the thrown exception is
                    // created with isLogged set to false.
                    Log.Error($"Remote payment of order {order.ToLogString()} failed. {e.Message}");
                    throw new PaymentActionFailedException(e.Message, isLogged: false);
                }
                catch (FaultException<Brarovo.CashServer.Services.MainCash.RemotePaymentFailure> e)
                {
                    throw CreatePaymentExceptionWithDetails(e);
                }
                Log.Info($"Remote payment of order {order.ToLogString()} completed.");
            }
        }

        /// <exception cref="BeforeProceedOrderPaymentOperationException"><paramref name="order"/> closed with silent payments.</exception>
        /// <exception cref="EntityNotFoundException"><paramref name="order"/> doesn't exist.</exception>
        /// <exception cref="EntityUsingException">"Can give change" flag of completely included payment type is enabled, but "RoundingByTransaction" is not.</exception>
        /// <exception cref="OrderTypeNotFilledException"><see cref="IOrder.OrderType"/> of <paramref name="order"/> is not filled, but the type has <see cref="IOrderType.ChequeIsRequiredToBeFiscalized"/> or <see cref="IOrderType.ChequeAdditionalInfoIsRequired"/> restrictions.</exception>
        /// <exception cref="BillCancelledWithoutConfirmationAndResultSumsException">Impossible to recalculate sums of <paramref name="order"/>, because discounts or processions were canceled without user confirmation. See <see cref="EntityWithRequiredConfirmationCloseExceptionExtensions.CheckCancelAccepted"/> method for additional information.</exception>
        /// <exception cref="PaymentActionFailedException">Local payment is failed.</exception>
        private void PayOrder(
            IUser user,
            IBaseOrderEntity order,
            bool isPaymentLocal,
            Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // Pays the whole order with no specific payment type and no payout sum, reusing every
            // order-level check of the full method.
            PayOrderAndPayOutOnUser(user, order, isPaymentLocal, null, 0, apiChequeAdditionalInfo);
        }
        #endregion

        #region Storno
        /// <exception cref="PaymentActionFailedException">Storno is impossible.</exception>
        private IBaseOrderEntity StornoOrder(
            IUser user,
            IBaseOrderEntity order,
            Api.Data.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            Log.Info($"Storno of order {TraceInfo.ToLogString(order)} started.");

            // Checked first, before permission, locking or any order state, since no later step
            // can succeed without register support.
            if (!Services.CashRegister.IsStornoSupported)
                throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);

            EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);
            using (var orderLockHolder = GetLockSilent(order))
            {
                CheckLock(orderLockHolder);
                // The order's locked objects are appended to the shared token, which is later
                // passed to Storno; the member is reassigned, not restored, when the method ends.
                lockedObjectsToken = lockedObjectsToken.Concat(orderLockHolder.LockedObjects);

                // Only closed orders can be reversed; an open order fails with OrderIsNotClosed.
                if (!order.Status.IsClosedStatus())
                    throw CreateStornoException(order, RemotePaymentState.OrderIsNotClosed);

                var deliveryOrderEntity = order as IDeliveryOrderEntity;
                // A delivery order whose delivery is already cancelled cannot be reversed.
                if (deliveryOrderEntity != null && deliveryOrderEntity.Delivery.Status == DeliveryStatus.Cancelled)
                    throw CreateStornoException(order, RemotePaymentState.DeliveryIsCancelled);

                // The cafe session the order was closed in must still be loadable; a missing one
                // fails with CafeSessionIsNull.
                var cafeSessionEntity = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
                if (cafeSessionEntity == null)
                    throw CreateStornoException(order, RemotePaymentState.CafeSessionIsNull);

                if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
                    throw CreateStornoException(order, RemotePaymentState.OrderIsClosedOnOtherTerminal);

                if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
                    throw CreateStornoException(order, RemotePaymentState.DeliveryIsProcessingOnOtherTerminal);

                IPaymentItem externalPaymentItem;
                try
                {
                    // Finds the first payment whose type is neither processed nor a silent
                    // emission. Reading the payments can raise BrarovoException, which is reported
                    // as CantCancelDebt.
                    externalPaymentItem = order.Payments.FirstOrDefault(pma => !pma.Type.IsProcessed && !pma.Type.IsSilentEmission);
                }
                catch (BrarovoException e)
                {
                    throw CreateStornoException(order, RemotePaymentState.CantCancelDebt, e: e);
                }
                // Any such payment blocks storno, and the log message names the payment item and
                // its type.
                if (externalPaymentItem != null)
                    throw CreateStornoException(order, RemotePaymentState.StornoNotSilentPayments, $"Storno of order {TraceInfo.ToLogString(order)} failed. Cannot unprocess not “silent” payment item {externalPaymentItem.Id} of payment type {externalPaymentItem.Type.Id}.");

                // Takes the session of the order's cash register for the duration of the reversal;
                // the token's disposal ends that use.
                using (var sessionToken = Services.CafeSessions.TryUseCafeSession(cafeSessionEntity.CashRegister))
                {
                    // Fails when the session could not be taken or when the register's current
                    // session is no longer the one the order was closed in.
                    if (sessionToken == null || cafeSessionEntity != Services.CafeSessions[cafeSessionEntity.CashRegister])
                        throw CreateStornoException(order, RemotePaymentState.CafeSessionIsNull);

                    if (cafeSessionEntity == null)
                        throw new InvalidOperationException(
                            $"Cafe session for cash register {cafeSessionEntity.CashRegister.Id} doesn't exist despite of successful blocking.");

                    // Every cafe session must be open, otherwise
                    // AllCafeSessionOnSameShiftAreNotOpen is reported.
                    if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                        throw CreateStornoException(order, RemotePaymentState.AllCafeSessionOnSameShiftAreNotOpen);

                    var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
                    // A null converted info skips all three checks; each non-empty contact field
                    // requires the register to support sending it.
                    if (chequeAdditionalInfo != null)
                    {
                        if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() &&
                            !cafeSessionEntity.CashRegister.IsSmsSendingSupported())
                            throw CreateStornoException(order, RemotePaymentState.CantSendSmsAsSmsSendingIsntSupportedByCashRegister);

                        if (!chequeAdditionalInfo.Email.IsNullOrEmpty() &&
                            !cafeSessionEntity.CashRegister.IsEmailSendingSupported())
                            throw CreateStornoException(order, RemotePaymentState.CantSendEmailAsEmailSendingIsntSupportedByCashRegister);

                        if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() &&
                            !cafeSessionEntity.CashRegister.IsSettlementPlaceSupported())
                            throw CreateStornoException(order, RemotePaymentState.CantSendSettlementPlaceAsSettlementPlaceIsntSupportedByCashRegister);
                    }

                    // Stays null unless some payment item's type adjusts a cash drawer and drawer
                    // mapping is enabled; in that case the first drawer for this register and user
                    // must exist.
                    ICashDrawer cashDrawer = null;
                    if (order.GetPaymentItems().Any(pmi => pmi.Type.HasCashDrawerAdjustment) &&
                        Services.CashDrawers.UseCashDrawersMapping)
                    {
                        var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSessionEntity.CashRegister, user);
                        if (cashDrawerHolder == null)
                            throw CreateStornoException(order, RemotePaymentState.NoAdjustmentCashDrawer);
                        cashDrawer = cashDrawerHolder.CashDrawer;
                    }

                    // Sums EffectivePayment over transactions that are not discarded and are not
                    // rounding. For example, payments of 100 and 20, a rounding of 0.30 and a
                    // discarded 50 give 120.
                    decimal paymentSum = order.CloseInfo.GetPaymentTransactions(order.Id)
                        .Where(trans => !trans.IsDiscarded)
                        .Where(trans => trans.Type != OrderPaymentTransactionType.RoundingByTransaction)
                        .Sum(trans => trans.EffectivePayment);

                    // The drawer balance check is skipped for orders shut down on closing and for
                    // orders whose payment failed on some register.
                    if (!order.IsShutdownOnClosing && order.CashRegisterIdPaymentFailed == Guid.Empty)
                    {
                        // A non-null result is a diagnostic text; it is logged as a warning and
                        // reported as insufficient drawer remains.
                        var diagnosticIssueIfStornoFailed = Services.Orders.CheckAvailableRepaymentSum(cafeSessionEntity, cashDrawer, paymentSum);
                        if (diagnosticIssueIfStornoFailed != null)
                        {
                            Log.Warn(diagnosticIssueIfStornoFailed);
                            throw CreateStornoException(order, RemotePaymentState.RemainsOfAllCashDrawersAreLessThanPaymentTransaction);
                        }
                    }
                    int newNumber;
                    try
                    {
                        // A delivery order keeps its own number; any other order takes the next
                        // number from the main cash, and a connection failure there is reported as
                        // CantGetNewOrderNumber.
                        newNumber = order is IDeliveryOrderEntity
                                        ? order.Number
                                        : Services.MainCashInfo.GetNextOrderNumber();
                    }
                    catch (FrontConnectionException)
                    {
                        Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
                        throw CreateStornoException(order, RemotePaymentState.CantGetNewOrderNumber);
                    }

                    // The same builder is used to create the clone and is passed to Storno, so
                    // both work from one snapshot of the order.
                    var orderBuilder = order.CreateBuilder();
                    Dictionary<Guid, Guid> dishIds = null;
                    // Creates the clone that will carry the reversal, numbered as decided above.
                    var newOrder = Services.Orders.CreateNewOrderBasedOn(orderBuilder, newNumber, out dishIds);

                    // The clone is locked as well and its locked objects join the token before
                    // Storno runs.
                    using (var newOrderLockHolder = GetLockSilent(newOrder.ToBaseOrder()))
                    {
                        CheckLock(newOrderLockHolder);
                        lockedObjectsToken = lockedObjectsToken.Concat(newOrderLockHolder.LockedObjects);

                        try
                        {
                            // Runs the reversal with the source builder, session, user auth data,
                            // clone, optional drawer and accumulated lock token, forcing online
                            // payment.
                            ServiceFactory.Instance.Orders.Storno(orderBuilder, cafeSessionEntity,
                                Services.DataFactory.CreateAuthData(user), newOrder, cashDrawer, lockedObjectsToken, null, false, true, false, chequeAdditionalInfo, // isUserServiceAuthorizationRequired == false IS CORRECT
                                                      isNeededToOpenLinkedOrder: false, user: user, 
                                                      inspector: PluginCallerDeterminator.Instance, isForceOnLinePayment: true);
                        }
                        catch (BrarovoException e)
                        {
                            // The first matching exception type picks the reported state; any
                            // other BrarovoException becomes OtherStornoFailureReason.
                            var state = e is PaymentProcessorActionCanceledException ? RemotePaymentState.StornoCanceledByUser
                                        : e is PaymentProcessorActionFailedException ? RemotePaymentState.StornoFailedByAcquiringOwnerError
                                                            : e is BeforeDoChequeOperationException ? RemotePaymentState.StornoFailedDuringBeforeDoExcecution
                                                            : e is ChequeTaskProcessorException ? RemotePaymentState.StornoFailedDuringChequeTaskProcessing
                                                            : e is CashRegisterOperationException ? RemotePaymentState.StornoFailedDuringCashRegisterOperation
                                                                : RemotePaymentState.OtherStornoFailureReason;
                            throw CreateStornoException(order, state, e: e);
                        }
                    }

                    Log.Info($"Storno of order {TraceInfo.ToLogString(order)} completed.");

                    // The caller receives the clone that carries the reversal, not the reversed
                    // order.
                    return newOrder.ToBaseOrder();
                }
            }
        }

        /// <summary>
        /// Builds and logs the exception but does not throw it; each caller throws the returned
        /// value. Without an inner exception the client message comes from the state, for example
        /// "Storno of order X failed. Reason: OrderIsNotClosed." is logged; with one, the inner
        /// message becomes the client message and is appended as Details.
        /// </summary>
        private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, 
            string logMessage =  null, Exception e = null)
        {
            logMessage = logMessage ?? $"Storno of order {TraceInfo.ToLogString(order)} failed.";
            string fullExceptionMessage, exceptionMessage;
            if (e == null)
            {
                // Client side message about error. It's additional message in PaymentActionFailedException as string, not serializable type.
                exceptionMessage = state.GetErrorMessage();
                fullExceptionMessage = $"{logMessage} Reason: {state}.";
                Log.Error(fullExceptionMessage);
            }
            else
            {
                exceptionMessage = e.Message;
                fullExceptionMessage = $"{logMessage} Reason: {state}. Details: {exceptionMessage}";
                Log.Error(fullExceptionMessage, e);
            }
            return new PaymentActionFailedException(fullExceptionMessage, state.ToPaymentActionFailedExceptionReason(), exceptionMessage);
        }

        /// <summary>
        /// Generating an exception, including a message about error details on "RMS" side and logging it.
        /// </summary>
        /// <param name="e">Exception from "RMS" side as a service message.</param>
        /// <returns>Exception, containing a message about error details on "RMS" side, for API clients.</returns>
        private PaymentActionFailedException CreatePaymentExceptionWithDetails(FaultException<CashServer.Services.MainCash.RemotePaymentFailure> e)
        {
            // The fault carries the state as a plain value and it is cast to RemotePaymentState;
            // blank failure details fall back to the state's own error message.
            var state = (RemotePaymentState) e.Detail.RemotePaymentState;
            var failureDetails = e.Detail.FailureDetails;
            var exceptionMessage = failureDetails.IsNullOrWhiteSpace() ? state.GetErrorMessage() : failureDetails;
            Log.Error($"{e.Message} Reason: {state}. Details: {exceptionMessage}");
            return new PaymentActionFailedException(
                e.Message,
                state.ToPaymentActionFailedExceptionReason(),
                exceptionMessage);
        }

        #endregion

        /// <summary>
        /// Checks <paramref name="order"/> editing permission.
        /// </summary>
        /// <param name="user"><see cref="IUser"/>, who edits <paramref name="order"/>.</param>
        /// <param name="order"><see cref="IBaseOrder"/>, editing permission of which is being checked.</param>
        /// <returns>True, if <paramref name="user"/> has order editing permission. Otherwise is false.</returns>
        private static bool CheckCanEditOrder(IUser user, IBaseOrder order)
        {
            // Only PermissionDeniedException is turned into false; any other exception from the
            // permission check propagates to the caller.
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

        #region Register plugin for some things

        /// <returns>
        /// <see cref="IDisposable"/> wrapper for registered <see cref="RemotablePaymentProcessor"/>.
        /// Wrapper will unregister <see cref="RemotablePaymentProcessor"/> when <see cref="IDisposable.Dispose"/>.
        /// </returns>
        /// <exception cref="PaymentSystemRegistrationException"><paramref name="paymentProcessor"/> can't be registered.</exception>
        private IDisposable RegisterPaymentSystem(
            RemotablePaymentProcessor paymentProcessor,
            bool canProcessPaymentReturnWithoutOrder,
            Api.Data.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;
            // Looks for a non-deleted external payment system with the processor's key; only when
            // none exists is the server asked to register one.
            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(ps => ps.IsExternal && ps.Key == key);
            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
            }
            else
            {
                try
                {
                    // Registration on the server is called synchronously; a false result or a
                    // service exception both end as PaymentSystemRegistrationException, so the
                    // local registration below is not reached.
                    if (!ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                }
                catch (BrarovoServiceException e)
                {
                    throw new PaymentSystemRegistrationException(e.Message);
                }
            }

            // Registers the wrapped processor locally under its key; the callback runs on
            // unregistration and removes the server's payment provider for closed orders.
            var disposable = ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
                paymentProcessor.PaymentSystemKey,
                new PaymentProcessorWrapper(
                    paymentProcessor,
                    plugin,
                    canProcessPaymentReturnWithoutOrder,
                    externalFiscalPaymentTypeGroup.ToBrarovoType()),
                () =>
                {
                    try
                    {
                        ServiceClientFactory.FrontUpdateService.RemovePaymentProviderForClosedOrder(paymentProcessor.PaymentSystemKey);
                        // The callback reports failure by returning an exception instead of
                        // throwing, and returns null on success.
                        return null;
                    }
                    catch (BrarovoServiceException e)
                    {
                        return new PaymentSystemRegistrationException(e.Message, exception: e);
                    }
                });
            return disposable;
        }

        private IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<(Guid, string)[]> getServicesCallback)
        {
            // Same pattern as payment systems: the callback removes the provider on the server at
            // unregistration and returns any service failure as an exception.
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(providerId, getServicesCallback, 
                () =>
                {
                    try
                    {
                        ServiceClientFactory.FrontUpdateService.RemoveExternalCourierServicesProvider(providerId);
                        return null;
                    }
                    catch (BrarovoServiceException e)
                    {
                        return new PaymentSystemRegistrationException(e.Message, exception: e);
                    }
                });
        }

        private IDisposable RegisterExternalAddressSearchProvider(Func<string, (string country, string region, string city, string street, decimal latitude, decimal longitude, string mapNodeId, (string country, string region, string city, string street) addressToShow)[]> getAddressesCallback)
        {
            // Registered under the plugin's name; disposing the result removes it.
            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
        }

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            // Adapts the plugin callback by converting its result to the cash server type; a null
            // result passes through as null.
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
                phoneNumber => getCompanyInfoCallback(phoneNumber)?.ConvertToCashServer(), plugin.Name);
        }

        /// <exception cref="BrarovoException"><paramref name="cashRegisterFactory"/> can't be registered.</exception>
        private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            // The cash register wrapper receives the plugin, while the scale wrapper below does
            // not.
            return RegisterDeviceFactory(cashRegisterFactory, new CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
        }

        /// <exception cref="BrarovoException"><paramref name="scaleFactory"/> can't be registered.</exception>
        private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new ScaleFactoryWrapper(scaleFactory));
        }

        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, IDeviceFactoryWrapper deviceFactoryWrapper) where T : RemotableDeviceFactory
        {
            // The last argument builds the registration error from the factory code, naming the
            // factory's runtime type.
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper,
                factoryCode => new BrarovoException($"Device factory {deviceFactory.GetType().FullName} ({factoryCode}) can't be registered."));
        }

        private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            // A null processor is refused before any wrapper is built.
            if (chequeTaskProcessor == null)
                throw new ArgumentNullException(nameof(chequeTaskProcessor));

            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(new ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log));
        }
        #endregion

        #region Can pay with payment type
        private static bool CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            // Returns true exactly when the type is not incompatible with the product; null
            // arguments throw instead of returning false.
            return !paymentType.IsIncompatibleWithProduct(product);
        }
        #endregion

        #region Edit orders

        /// <summary>
        /// Deletes <paramref name="order"/>.
        /// </summary>
        /// <param name="user"><see cref="IUser"/>, who creates this operation.</param>
        /// <param name="order"><see cref="IBaseOrderEntity"/> to delete.</param>
        /// <exception cref="EntityUsingException"><paramref name="order"/> is <see cref="IDeliveryOrder"/> or is bound to reserve.</exception>
        private void DeleteOrder(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders are refused before locking; the message points to CancelNewDelivery
            // instead.
            if (order is IDeliveryOrder)
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", nameof(CancelNewDelivery));
            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // Both conditions must hold: a set ReserveId whose reserve still resolves blocks
                // direct deletion, and the message points to CancelReserve.
                if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", nameof(CancelReserve));
                // Deletion checks run and deletion happens while the order lock is held, with the
                // holder's LockedObjects passed through to DeleteOrderImpl.
                CheckOrderCanBeDeleted(order, user, checkPrintingCancelAllowed: true);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }
        #endregion
    }
}
