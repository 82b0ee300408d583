/*
 * Prints a fiscal cheque before payment, performs storno of a closed order, and registers
 * plugin-supplied payment processors, courier services, address and company search providers, web
 * delivery restrictions and device factories. The two order operations lock the order, validate
 * it, call cash-server services, and turn failures into PaymentActionFailedException through
 * CreateStornoException or CreatePaymentExceptionWithDetails. The lockedObjectsToken field carries
 * locked objects between steps: the before-payment step reads it, and storno appends the objects
 * of each lock it takes before calling the storno service. The registration methods adapt plugin
 * callbacks to cash-server types and return the IDisposable handed back by the integration
 * registry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Integration;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.House;
using IxteMex.Api.Payment;
using IxteMex.Api.Print;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using ILegalEntity = IxteMex.Api.Data.Security.ILegalEntity;
using IStopListCalculationSettings = IxteMex.Api.UI.IStopListCalculationSettings;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The payment runs locally when the caller asks for it or when this terminal is the main
        /// cash; otherwise the main cash does it remotely. In both cases the bill printing in the
        /// finally block runs whether or not the fiscal print succeeds.
        /// </summary>
        private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // This runs before the order lock below is taken and uses the lock objects already
            // held through lockedObjectsToken.
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
            {
                throw new BeforeProceedOrderPaymentOperationException();
            }

            // Reloads the order by id so the later checks and the print use the currently stored
            // entity, not the instance the caller passed in.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var askCashierForMultiCashRegisterPayment = Services.Config.Group.Current.AskCashierForMultiCashRegisterPayment;
            var isMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
            // Being the main cash forces the local branch even when isPaymentLocal is false.
            var isLocalPayment = isPaymentLocal || isMainCash;
            var additionalChequeInfo = apiChequeAdditionalInfo.ConvertFromApi();
            // Decided once, before printing, so both branches' finally blocks use the same answer
            // even if the print changes the order.
            var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();

            // The lock covers only the validation and the local print; the remote branch runs
            // after this block, once the lock has been released.
            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);

                EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.FillTableNumber);

                // Prices and discounts are calculated, or the fixed ones read back, so the
                // bill-cancellation and result-sum check sees the sums that will be paid.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, discounts);

                if (isLocalPayment)
                {
                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                    try
                    {
                        Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, askCashierForMultiCashRegisterPayment, additionalChequeInfo, orderLock.LockedObjects, PluginCallerDeterminator.Instance, true);
                    }
                    catch (OperationFaultException<RemotePaymentFailure> e)
                    {
                        // A remote payment fault keeps its reported state and details instead of
                        // surfacing as a generic fault.
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    finally
                    {
                        // Runs on success and on failure; the helper re-reads the order and prints
                        // only when a bill is needed and the order status is not None.
                        PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                    }

                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} completed.");
                }
            }

            if (!isLocalPayment)
            {
                Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                try
                {
                    // Only ids cross to the main cash; it loads the order and user itself.
                    Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(order.Id, user.Id, askCashierForMultiCashRegisterPayment, additionalChequeInfo, PluginCallerDeterminator.Instance, true);
                }
                catch (FrontConnectionException err)
                {
                    Log.Error($"Remote print fiscal cheque before payment for order {order.ToLogString()} failed. {err.Message}");
                    // A lost connection to the main cash is logged and rethrown as a payment
                    // failure with only its message.
                    throw new PaymentActionFailedException(err.Message, false);
                }
                catch (OperationFaultException<RemotePaymentFailure> e)
                {
                    throw CreatePaymentExceptionWithDetails(e);
                }
                finally
                {
                    PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                }

                Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} completed.");
            }
        }

        /// <summary>
        /// Throws on a null user even when no bill is needed. The order is loaded by id so the
        /// status check sees its state after the fiscal print.
        /// </summary>
        private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill)
        {
            if (user == null) throw new ArgumentNullException("user");
            var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
            if (needPrintBill && order.Status != OrderStatus.None)
            {
                PrintManager.Instance.PrintBill(order, user, reprintBill: false, allowTerminalOverride: true);
            }
        }

        /// <summary>
        /// Validates the closed order, the cash register, the cafe session, the items and the
        /// payments, then creates a new order based on the old one and runs storno on it. Returns
        /// that new order, not the storned one. Each rejection is thrown as a
        /// PaymentActionFailedException carrying a specific RemotePaymentState.
        /// </summary>
        private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            Log.Info($"Storno of order {order.ToLogString()} started.");

            // Checks that need no lock come first: storno support of the register, the main cash
            // connection and the user's permission.
            if (!Services.CashRegister.IsStornoSupported)
            {
                throw CreateStornoException(order, RemotePaymentState.StornoNotSupported);
            }

            Services.MainCash.CheckMainCashConnected();

            EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to storno order.", Permission.CAN_STORN_CLOSED_ORDERS);

            using (var orderLock = GetLockSilent(order))
            {
                CheckLock(orderLock);
                // The order's locked objects are added to the shared token so the storno call
                // further down runs with them.
                lockedObjectsToken = lockedObjectsToken.Concat(orderLock.LockedObjects);

                if (!order.Status.IsClosedStatus())
                {
                    throw CreateStornoException(order, RemotePaymentState.OrderStatusIsNotClosed);
                }

                // A delivery order is rejected once its delivery is closed, even though the order
                // itself is closed.
                if (order is IDeliveryOrderEntity deliveryOrder && deliveryOrder.Delivery.Status == DeliveryStatus.Closed)
                {
                    throw CreateStornoException(order, RemotePaymentState.DeliveryIsClosed);
                }

                var cafeSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
                if (cafeSession == null)
                {
                    throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
                }

                // On a distributed hall, an order or delivery closed on another terminal has to be
                // storned there.
                if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.SubsidiaryOrderOnDistributedHall);
                }

                if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.SubsidiaryDeliveryOnDistributedHall);
                }

                // Any dish whose sale event already has return events blocks the whole storno; the
                // count of those events is logged.
                foreach (var item in order.Items.OfType<IDishOrderEntry>())
                {
                    var saleEvents = ServiceFactory.Instance.Orders.TryGetStornedItemSaleEventsById(item.ItemSaleEventId)?.ToArray();
                    if (saleEvents != null && saleEvents.Any())
                    {
                        Log.Warn($"Item already returned - id: '{item.Id}', itemSaleEventId: '{item.ItemSaleEventId}', dishName: '{item.Dish.Name}', countReturnEvents: '{saleEvents.Length}'");
                        throw CreateStornoException(order, RemotePaymentState.SomeOrderItemsAlreadyReturned);
                    }
                }
                IPaymentItem silentPaymentItem;
                try
                {
                    // Finds the first payment item that cannot be reversed silently;
                    // CanPaySilently may throw a BrarovoException, which is reported as a missing
                    // payment type.
                    silentPaymentItem = order.Payments.FirstOrDefault(pi => !pi.CanPaySilently(order));
                }
                catch (BrarovoException e)
                {
                    throw CreateStornoException(order, RemotePaymentState.PaymentTypeNotFound, null, e);
                }

                if (silentPaymentItem != null)
                {
                    throw CreateStornoException(
                        order,
                        RemotePaymentState.UnsupportedPaymentProcessor,
                        $"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {silentPaymentItem.Id} of payment type {silentPaymentItem.Type.Id}.");
                }

                // TryUseCafeSession returns null when the session cannot be taken. The reference
                // check also rejects the case where another session instance is now registered for
                // the same cash register, for example one reopened after the session was read
                // above.
                using (var cafeSessionLockIDisposable = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
                {
                    if (cafeSessionLockIDisposable == null || !ReferenceEquals(cafeSession, Services.CafeSessions[cafeSession.CashRegister]))
                    {
                        throw CreateStornoException(order, RemotePaymentState.CafeSessionNotFound);
                    }

                    if (cafeSession == null)
                    {
                        throw new InvalidOperationException($"Cafe session for cash register {cafeSession.CashRegister.Id} doesn't exist despite of successful blocking.");
                    }

                    // Storno needs every cafe session to be open, not only the one this order
                    // belongs to.
                    if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    {
                        throw CreateStornoException(order, RemotePaymentState.SomeOfCafeSessionsIsClosed);
                    }

                    var additionalChequeInfo = apiChequeAdditionalInfo.ConvertFromApi();
                    // Each requested way of delivering the cheque (SMS phone, email, settlement
                    // place) must be supported by the session's cash register, otherwise storno
                    // stops before anything is written.
                    if (additionalChequeInfo != null)
                    {
                        if (!additionalChequeInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.ChequeSmsSendingNotSupported);
                        }

                        if (!additionalChequeInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.ChequeEmailSendingNotSupported);
                        }

                        if (!additionalChequeInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.ChequeSettlementPlaceNotSupported);
                        }
                    }

                    ICashDrawer cashDrawer = null;
                    // A cash drawer is needed only when some payment type opens the drawer on pay
                    // and drawer mapping is on; otherwise it stays null for the repayment check and
                    // the storno call.
                    if (order.GetPaymentItems().Any(pi => pi.Type.OpenCashDrawerOnPay) && Services.CashDrawers.UseCashDrawersMapping)
                    {
                        var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                        if (cashDrawerHolder == null)
                        {
                            throw CreateStornoException(order, RemotePaymentState.UserCashDrawerNotFound);
                        }
                        cashDrawer = cashDrawerHolder.CashDrawer;
                    }

                    // Only cash payments that print a cheque and are fiscalized here count, without
                    // discount-like and prepay-closed transactions: the sum paid back from the drawer.
                    var orderSum = order.CloseInfo.GetPaymentTransactions(order.Id)
                                        .Where(pt => !pt.IsFiscalizedExternally)
                                        .Where(pt => !pt.IsProcessedAsDiscount && !(pt is Brarovo.CashServer.Services.Data.IOrderPrepayClosedTransaction) && pt.PaymentType.PrintCheque && pt.Type == TransactionType.CASH)
                                        .Sum(pt => pt.Sum);

                    // A non-empty id of the register where payment failed marks the order for a
                    // money transaction; this and shutdown-on-closing both skip the repayment cash
                    // check.
                    var isCreateMoneyTransaction = order.CashRegisterIdPaymentFailed != Guid.Empty;

                    if (!order.IsShutdownOnClosing && !isCreateMoneyTransaction)
                    {
                        // Returns a message when the drawer or session cannot pay back orderSum;
                        // for example, refunding 500 with only 300 in cash gives CashNotEnough.
                        var message = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, orderSum);
                        if (message != null)
                        {
                            Log.Warn(message);
                            throw CreateStornoException(order, RemotePaymentState.CashNotEnough);
                        }
                    }

                    int orderNumber;
                    try
                    {
                        // Non-delivery storno orders take the next number from the main cash, so a
                        // lost connection fails the storno with NextOrderNumberNotReceived before
                        // any new order exists.
                        orderNumber = order is IDeliveryOrderEntity
                                          ? order.Number //удалять заказы доставки вместе с чеками в данный момент запрещено, no gaps
                                          : Services.MainCashInfo.GetNextOrderNumber();
                    }
                    catch (FrontConnectionException)
                    {
                        Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
                        throw CreateStornoException(order, RemotePaymentState.NextOrderNumberNotReceived);
                    }

                    var palazoBuilder = order.CreateBuilder();
                    Dictionary<Guid, Guid> itemReturnEvents;
                    // The new order is built from the same builder that is later passed to Storno,
                    // so both work from one snapshot of the original order.
                    var activeOrder = Services.Orders.CreateNewOrderBasedOn(palazoBuilder, orderNumber, out itemReturnEvents);

                    // The new order is locked as well, and its objects are added to the token,
                    // because the storno service changes both orders.
                    using (var activeOrderLock = GetLockSilent(activeOrder.ToBaseOrder()))
                    {
                        CheckLock(activeOrderLock);
                        lockedObjectsToken = lockedObjectsToken.Concat(activeOrderLock.LockedObjects);
                        try
                        {
                            // Passes the builder, the session, the user's auth data, the new
                            // order, the cash drawer (possibly null), the accumulated lock token
                            // and the converted cheque info.
                            ServiceFactory.Instance.Orders.Storno(palazoBuilder, cafeSession, Services.DataFactory.CreateAuthData(user), activeOrder, cashDrawer, lockedObjectsToken, null, false, true, false, additionalChequeInfo, null, false, false, user, PluginCallerDeterminator.Instance, true, null, false);
                        }
                        catch (BrarovoException e)
                        {
                            // Maps known failure types to a payment state, checked in this order;
                            // any other BrarovoException becomes an internal storno failure.
                            var operationException = e is PaymentProcessorActionCanceledException
                                ? RemotePaymentState.PaymentsProcessingCanceled
                                : (e is PaymentProcessorActionFailedException
                                       ? RemotePaymentState.PaymentsProcessingFailed
                                       : (e is BeforeDoChequeOperationException
                                              ? RemotePaymentState.BeforeDoChequeOperationFailed
                                              : (e is ChequeTaskProcessorException
                                                     ? RemotePaymentState.ChequeTaskProcessorFailed
                                                     : (e is CashRegisterOperationException
                                                            ? RemotePaymentState.CashRegisterOperationFailed
                                                            : RemotePaymentState.StornoOrderFailed))));
                            // The original exception is passed on, so its message becomes the
                            // user-facing text and it is logged with the failure.
                            throw CreateStornoException(order, operationException, null, e);
                        }
                    }

                    Log.Info($"Storno of order {order.ToLogString()} completed.");
                    return activeOrder.ToBaseOrder();
                }
            }
        }

        /// <summary>
        /// Builds the exception but does not throw it; callers write throw. Without an inner
        /// exception the user text comes from the state; with one, it is the exception's message.
        /// Example: state CashNotEnough and no logMessage gives "Storno of order X failed. Reason:
        /// CashNotEnough." for both the log and the exception message.
        /// </summary>
        private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
        {
            logMessage ??= $"Storno of order {order.ToLogString()} failed.";
            string message;
            string orderClosingResultMessage;
            if (e == null)
            {
                message = state.GetErrorMessage();
                orderClosingResultMessage = $"{logMessage} Reason: {state}.";
                Log.Error(orderClosingResultMessage);
            }
            else
            {
                message = e.Message;
                orderClosingResultMessage = $"{logMessage} Reason: {state}. Details: {message}";
                Log.Error(orderClosingResultMessage, e);
            }
            return new PaymentActionFailedException(orderClosingResultMessage, state.ToPaymentActionFailedExceptionReason(), message);
        }

        private PaymentActionFailedException CreatePaymentExceptionWithDetails(OperationFaultException<RemotePaymentFailure> e)
        {
            // The fault detail carries the state as a number, cast back to RemotePaymentState.
            var state = (RemotePaymentState)e.Detail.RemotePaymentState;
            var failureDetals = e.Detail.FailureDetails;
            // Blank or whitespace details fall back to the state's standard error text.
            var message = failureDetals.IsNullOrWhiteSpace() ? state.GetErrorMessage() : failureDetals;
            Log.Error($"{e.Message} Reason: {state}. Details: {message}");
            return new PaymentActionFailedException(e.Message, state.ToPaymentActionFailedExceptionReason(), message);
        }

        /// <summary>
        /// Only a PermissionDeniedException turns into false; any other exception from the check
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

        /// <summary>
        /// The payment system is looked up among non-deleted server entities by comparing the
        /// processor key with the entity Name. An existing one must be external; a missing one is
        /// registered synchronously on the server first. Then the wrapped processor is registered
        /// locally under the same key.
        /// </summary>
        private IDisposable RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;

            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(x => key.Equals(x.Name));
            if (paymentSystem != null)
            {
                if (!paymentSystem.IsExternal)
                {
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
                }
            }
            else
            {
                try
                {
                    // A false result means the server refused the registration or holds the system
                    // as non-external.
                    var isRegistered = ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync();
                    if (!isRegistered)
                    {
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                    }
                }
                catch (BrarovoServiceException exception)
                {
                    // Only the message of the service exception is kept in the registration
                    // exception.
                    throw new PaymentSystemRegistrationException(exception.Message);
                }
            }

            return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
                paymentProcessor.PaymentSystemKey, 
                new V10.Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()),
                () => new PaymentSystemRegistrationException("The payment processor '{0}' has already been registered for the payment system '{1}'.", paymentProcessor.PaymentSystemName, key));
        }

        /// <summary>
        /// Adapts plain (id, name) pairs to the registry's five-element tuples with false, a null
        /// byte array and a null string. The offer callback always returns a Closed result with no
        /// data.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(
            string providerId,
            Func<(Guid, string)[]> getServicesCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId,
                () => getServicesCallback().Select(source => (source.Item1, source.Item2, false, default(byte[]), default(string))).ToList(),
                (deliveryPoint, courierServiceId, action) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Closed, default(string)),
                () => new PluginRegistrationException("The courier service provider '{0}' has already been registered.", providerId));
        }
        
        /// <summary>
        /// Unlike the overload above, the plugin supplies full service tuples and an offer
        /// callback.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(
            string providerId,
            Func<(Guid, string, bool, byte[], string)[]> getServicesCallback,
            Func<(Api.Data.Brd.DeliveryPoint, Guid, UI.IViewManager), Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId,
                () => getServicesCallback().ToList(),
                (deliveryPoint, courierServiceId, setCourierServiceError) => getOfferCallback((deliveryPoint.ConvertToApi(), courierServiceId, null)).ConvertToCahServer(),
                () => new PluginRegistrationException("The courier service provider '{0}' has already been registered.", providerId));
        }

        private IDisposable RegisterExternalAddressSearchProvider(Func<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]> getAddressesCallback)
        {
            // The plugin callback is passed through unchanged and registered under the plugin's
            // name.
            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
        }

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(
                s =>
                {
                    // A null result from the plugin is returned as null rather than converted.
                    var result = getCompanyInfoCallback(s);
                    if (result == null)
                    {
                        return null;
                    }

                    return result.ConvertToCashServer();
                }, plugin.Name);
        }

        private IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IDeliveryOrder, Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
        {
            // A null return from the registry means a handler is already registered; that case
            // throws below.
            var webRestrictionsHandler = ServiceProviderFactory.Integrations.RegisterWebDeliveryRestrictionsProvider(deliveryOrder =>
            {
                var projector = new Projector();
                // The registry may pass either a stored delivery order entity or a builder; a
                // builder is turned into a base order so both cases can be projected to the API
                // type.
                var deliveryOrderEntity = deliveryOrder as IDeliveryOrderEntity ?? ((IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder();
                var apiDeliveryOrder = projector.CreateFrom(deliveryOrderEntity);
                
                return handler.Invoke(apiDeliveryOrder).ConvertFromApi();
            }, plugin.Name);
            
            if (webRestrictionsHandler == null)
            {
                throw new InvalidOperationException("RegisterWebDeliveryRestrictions handler has already been registered.");
            }

            return webRestrictionsHandler;
        }

        /// <summary>
        /// Cash register factories are wrapped together with the plugin, while scale factories
        /// below are wrapped without it; both go through RegisterDeviceFactory.
        /// </summary>
        private IDisposable RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
        {
            return RegisterDeviceFactory(cashRegisterFactory, new Device.CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
        }

        private IDisposable RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new Device.ScaleFactoryWrapper(scaleFactory));
        }
    }
}
