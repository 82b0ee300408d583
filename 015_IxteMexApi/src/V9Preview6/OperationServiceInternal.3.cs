/*
 * Prints fiscal cheques before payment, reverses (stornos) closed orders, and registers
 * plugin-supplied integrations with the cash server. The print and storno paths each lock the
 * order with GetLockSilent and CheckLock, run validation checks, and then hand off to cash-server
 * services. Their failures are turned into PaymentActionFailedException by CreateStornoException
 * or CreatePaymentExceptionWithDetails. Both paths use the lockedObjectsToken field:
 * ProceedBeforeOrderPayment receives it, and StornoOrder appends every lock it takes. The Register
 * methods wrap plugin objects and return the IDisposable from ServiceProviderFactory, each
 * supplying a factory for the exception raised on duplicate registration.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FiscalPrint;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Payment;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview6.Editors;
using IxteMex.Api.V9Preview6.Extensions;

using IxteMexConfigGroupCurrent = Brarovo.CashServer.Services.Config.Group.Current;
using IxteMexServices = Brarovo.CashServer.Services.ServiceFactory;
using ApiData = IxteMex.Api.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Api.V9Preview6.Payment;

namespace IxteMex.Api.V9Preview6
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Prints the cheque either on this terminal (when the caller asks for local payment or
        /// this terminal is the main cash) or on the main cash. The local call runs while the order
        /// lock is held. The remote call runs after the using block ends, so the lock is already
        /// released and only ids are sent.
        /// </summary>
        private void PrintFiscalChequeBeforePaymentOrder(IUser user, IBaseOrderEntity order, bool isPaymentLocal, ApiData.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            // Receives the shared lockedObjectsToken; a false result aborts before any lock is
            // taken or any check runs.
            if (!ProceedBeforeOrderPayment(order, lockedObjectsToken))
            {
                throw new BeforeProceedOrderPaymentOperationException();
            }

            // Reloads the order by id so that the checks and the bill flag below work on the
            // stored entity rather than the caller's instance.
            order = Services.FrontEntities.Get<IBaseOrderEntity>(order.Id);

            var askCashierForPaymentType = IxteMexConfigGroupCurrent.AskCashierForMultiCashRegisterPayment;
            var isMainCash = IxteMexServices.Instance.MainCash.IsMainCash;

            // Example: isPaymentLocal false on a main cash terminal still gives true, so the main
            // cash prints itself and never enters the remote branch below.
            var paymentLocal = isPaymentLocal || isMainCash;
            var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
            // Computed before printing because the finally blocks need it whatever the outcome of
            // the print.
            var needPrintBill = order.NeedPrintBillWithFiscalChequeBeforePayment();
            // The lock covers validation and the local print only; the remote branch below lies
            // outside this block.
            using (var lockHolder = GetLockSilent(order))
            {
                // Throws if the lock could not be obtained, so nothing below runs without the
                // lock.
                CheckLock(lockHolder);
                EditSessionWriter.CanPrintFiscalChequeBeforePaymentOrder(order);
                EditSessionWriter.CheckOrderTypeFilledIfRequired(order, OrderTypeFillRequirements.PrepareFiscalCheque);

                // Prices and discounts are calculated, or existing fixed ones fetched, here only
                // to feed the cancelled-bill and sums check on the next lines.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(order);
                var orderAddedDiscounts = Services.Discounts.ApplyOrGetFixedDiscounts(order, orderPrices).ToList();
                EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, user, orderPrices, orderAddedDiscounts);

                if (paymentLocal)
                {
                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                    try
                    {
                        // Passes the objects already locked by lockHolder so the service works
                        // under this lock instead of locking the order again.
                        Services.Orders.PrintFiscalChequeBeforePaymentOrder(order, user, askCashierForPaymentType, chequeAdditionalInfo, 
                            lockHolder.LockedObjects, PluginCallerDeterminator.Instance, true);
                    }
                    catch (Brarovo.Framework.Exceptions.OperationFaultException<RemotePaymentFailure> e)
                    {
                        // A remote payment fault becomes a PaymentActionFailedException carrying
                        // the fault's state and details.
                        throw CreatePaymentExceptionWithDetails(e);
                    }
                    finally
                    {
                        // Runs even when printing throws, so the bill is still attempted; an
                        // exception thrown here replaces the one in flight.
                        PrintBillWithFiscalChequeBeforePaymentIfRequired(user, order.Id, needPrintBill);
                    }
                    Log.Info($"Local print fiscal cheque before payment for order {order.ToLogString()} completed.");
                }
            }

            if (!paymentLocal)
            {
                Log.Info($"Remote print fiscal cheque before payment for order {order.ToLogString()} is possible.");
                try
                {
                    // Only ids cross to the main cash, not the order entity.
                    Services.MainCashOrderPayment.PrintFiscalChequeBeforePaymentOrder(
                        order.Id,
                        user.Id,
                        askCashierForPaymentType,
                        chequeAdditionalInfo,
                        PluginCallerDeterminator.Instance,
                        true);
                }
                catch (FrontConnectionException ex)
                {
                    // A lost main cash connection is logged and surfaced as
                    // PaymentActionFailedException, with false as its second argument.
                    Log.Error($"Remote print fiscal cheque before payment for order {order.ToLogString()} failed. {ex.Message}");
                    throw new PaymentActionFailedException(ex.Message,
                                                           false);
                }
                catch (Brarovo.Framework.Exceptions.OperationFaultException<RemotePaymentFailure> e)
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
        /// Reloads the order after printing and prints the bill only when requested and the order
        /// status is no longer NotSet. A null user throws before anything is reloaded.
        /// </summary>
        private static void PrintBillWithFiscalChequeBeforePaymentIfRequired(IUser user, Guid orderId, bool needPrintBill)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderId);
            if (needPrintBill && order.Status != OrderStatus.NotSet)
            {
                Print.PrintManager.Instance.PrintBill(order, user, false, true);
            }
        }

        /// <summary>
        /// Runs a fixed sequence of checks, each throwing through CreateStornoException with its
        /// own RemotePaymentState. It then builds a new storno order with a fresh number, runs
        /// Orders.Storno under locks on both orders, and returns the new order.
        /// </summary>
        private IBaseOrderEntity StornoOrder(IUser user, IBaseOrderEntity order, ApiData.Payments.ChequeAdditionalInfo apiChequeAdditionalInfo)
        {
            Log.Info($"Storno of order {order.ToLogString()} started.");
            
            // Checked before any lock, permission or connection check, so an unsupported register
            // fails first.
            if (!Services.CashRegister.IsStornoSupported)
            {
                throw CreateStornoException(order, RemotePaymentState.StornoOperationNotSupported);
            }

            Services.MainCash.CheckMainCashConnected();

            EditSessionWriter.CheckPermission(user,
                                              "Access denied. User must have {0} permission to storno order.",
                                              Permission.CAN_STORN_CLOSED_ORDERS);

            using (var lockHolder = GetLockSilent(order))
            {
                CheckLock(lockHolder);
                // Adds this lock to the shared token so that the Storno call below receives it.
                lockedObjectsToken = lockedObjectsToken.Concat(lockHolder.LockedObjects);

                if (!order.Status.IsClosedStatus())
                {
                    throw CreateStornoException(order, RemotePaymentState.StornoOrderIsNotClosed);
                }

                // A delivery order can be reversed only while its delivery is not Closed.
                if (order is IDeliveryOrderEntity deliveryOrderEntity
                    && deliveryOrderEntity.Delivery.Status == DeliveryStatus.Closed)
                {
                    throw CreateStornoException(order, RemotePaymentState.StornoDeliveryOrderIsClosed);
                }

                // TryGet gives null when the order's cafe session is not found, which is reported
                // as FailToOpenCafeSession.
                var cafeSession = Services.FrontEntities.TryGet<ICafeSession>(order.SessionId);
                if (cafeSession == null)
                {
                    throw CreateStornoException(order, RemotePaymentState.FailToOpenCafeSession);
                }
                
                if (!Services.Orders.CheckOrderClosedOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.CannotStornOrderClosedByAnotherTerminal);
                }

                if (!Services.Orders.CheckCanCloseDeliveryOrderOnCurrentTerminal(order))
                {
                    throw CreateStornoException(order, RemotePaymentState.WrongDeliveryConfirmationStatus);
                }

                // One dish with any stornoed item-sale events blocks the whole storno; dishes
                // without returns pass.
                foreach (var dish in order.Items.OfType<IDishOrderEntry>())
                {
                    var returns = IxteMexServices.Instance.Orders.TryGetStornedItemSaleEventsById(dish.ItemSaleEventId)?.ToArray();
                    if (returns != null && returns.Any())
                    {
                        Log.Warn($"Item already returned - id: '{dish.Id}', itemSaleEventId: '{dish.ItemSaleEventId}', dishName: '{dish.Dish.Name}', countReturnEvents: '{returns.Length}'");
                        throw CreateStornoException(order, RemotePaymentState.CannotStornItemWasReturned);
                    }
                }
                
                // Only silent payments, or payments whose kind cannot be storned, are allowed. The
                // first non-silent stornable payment aborts the storno, and its id and type id go
                // into the log message.
                IPaymentItem nonSilentStornablePaymentItem;
                try
                {
                    nonSilentStornablePaymentItem = order.Payments.FirstOrDefault(payment => !payment.Type.IsSilent && payment.Type.Kind.CanBeStorned());
                }
                catch (Framework.Common.BrarovoException e)
                {
                    // A BrarovoException raised while evaluating payment types becomes
                    // CannotGetStornAvailability, with the original exception attached.
                    throw CreateStornoException(order, RemotePaymentState.CannotGetStornAvailability, null, e);
                }
                if (nonSilentStornablePaymentItem != null)
                {
                    throw CreateStornoException(order, RemotePaymentState.CannotStornNotSilentPaymentSale,
                        $"Storno of order {order.ToLogString()} failed. Cannot unprocess not “silent” payment item {nonSilentStornablePaymentItem.Id} of payment type {nonSilentStornablePaymentItem.Type.Id}.");
                }

                // Uses the session's register; a null usage, or a different session currently
                // bound to that register, means the order's session is not the active one.
                using (var cafeSessionUsage = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
                {
                    if (cafeSessionUsage == null || cafeSession != Services.CafeSessions[cafeSession.CashRegister])
                    {
                        throw CreateStornoException(order, RemotePaymentState.FailToOpenCafeSession);
                    }
                    if (cafeSession == null)
                    {
                        throw new InvalidOperationException($"Cafe session for cash register {cafeSession.CashRegister.Id} doesn't exist despite of successful blocking.");
                    }
                    // Storno is refused when not all cafe sessions are open.
                    if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                    {
                        throw CreateStornoException(order, RemotePaymentState.StornoWhileAllCashSessionsAreClosed);
                    }

                    // A null conversion skips all three channel checks. Empty phone, email or
                    // settlement place values are ignored. Each value that is filled in must be
                    // supported by the register.
                    var chequeAdditionalInfo = apiChequeAdditionalInfo.ConvertFromApi();
                    if (chequeAdditionalInfo != null)
                    {
                        if (!chequeAdditionalInfo.Phone.IsNullOrEmpty() && !cafeSession.CashRegister.IsSmsSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.StornoSmsSendingNotSupported);
                        }

                        if (!chequeAdditionalInfo.Email.IsNullOrEmpty() && !cafeSession.CashRegister.IsEmailSendingSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.StornoEmailSendingNotSupported);
                        }

                        if (!chequeAdditionalInfo.SettlementPlace.IsNullOrEmpty() && !cafeSession.CashRegister.IsSettlementPlaceSupported())
                        {
                            throw CreateStornoException(order, RemotePaymentState.StornoSettlementPlaceNotSupported);
                        }
                    }

                    // A cash drawer is looked up only when the order has a cash payment item and
                    // drawer mapping is on; otherwise null is passed to Storno.
                    ICashDrawer cashDrawer = null;
                    if (order.GetPaymentItems().Any(paymentItem => paymentItem.Type.Kind == PaymentTypeKind.Cash) && Services.CashDrawers.UseCashDrawersMapping)
                    {
                        var cashDrawerHolder = Services.CashDrawers.GetFirstCashDrawer(cafeSession.CashRegister, user);
                        if (cashDrawerHolder == null)
                        {
                            throw CreateStornoException(order, RemotePaymentState.NoFreeCashDrawerOrWorkStation);
                        }
                        cashDrawer = cashDrawerHolder.CashDrawer;
                    }

                    // Sums only successful cash transactions. Example: OK cash 300, failed cash
                    // 100 and OK card 200 give 300.
                    var availableAmountForRepayment = order.CloseInfo.GetPaymentTransactions(order.Id)
                        .Where(tx => tx.Status == TransactionStatus.OK)
                        .Where(tx => tx.Type.Kind == PaymentTypeKind.Cash)
                        .Sum(tx => tx.Sum);

                    // Guid.Empty is read as no register recorded for a failed payment.
                    var orderContainsSpecialPaymentFailedChangeRepayment = order.CashRegisterIdPaymentFailed != Guid.Empty;

                    // Skipped for orders shut down on closing or with a recorded failed payment.
                    // CheckAvailableRepaymentSum returns an error text, logged as a warning, or
                    // null when the drawer can cover the sum.
                    if (!order.IsShutdownOnClosing && !orderContainsSpecialPaymentFailedChangeRepayment)
                    {
                        var error = Services.Orders.CheckAvailableRepaymentSum(cafeSession, cashDrawer, availableAmountForRepayment);
                        if (error != null)
                        {
                            Log.Warn(error);
                            throw CreateStornoException(order, RemotePaymentState.NotEnoughMoneyToRepayment);
                        }
                    }

                    int stornoOrderNumber;
                    try
                    {
                        // Delivery orders keep their own number; any other order takes the next
                        // number from the main cash, which fails with NoMainCashConnection if
                        // unreachable.
                        stornoOrderNumber = order is IDeliveryOrderEntity 
                                                ? order.Number 
                                                : Services.MainCashInfo.GetNextOrderNumber();
                    }
                    catch (FrontConnectionException)
                    {
                        // если нет доступа к кассе, то невозможно создать сторнированный заказ.
                        Log.Warn($"Cannot get number for clone storned order {order.ToLogString()}.");
                        throw CreateStornoException(order, RemotePaymentState.NoMainCashConnection);
                    }
                    
                    // The builder of the original order is both the source for the new order and
                    // the edited order passed to Storno.
                    var editedBrarovoOrder = order.CreateBuilder();
                    // The number from above goes into the new order; the out value is discarded.
                    var stornoOrderBuilder = Services.Orders.CreateNewOrderBasedOn(editedBrarovoOrder, stornoOrderNumber, out _);

                    // The new storno order is locked as well, and its lock joins the token before
                    // Storno runs.
                    using (var newOrderLockHolder = GetLockSilent(stornoOrderBuilder.ToBaseOrder()))
                    {
                        CheckLock(newOrderLockHolder);
                        lockedObjectsToken = lockedObjectsToken.Concat(newOrderLockHolder.LockedObjects);
                        try
                        {
                            // Arguments are fixed for this path: no printing to cheque printers,
                            // no cash vouchers, the cancel limit ignored, changes sent, and no
                            // virtual return.
                            IxteMexServices.Instance.Orders.Storno(
                                editedBrarovoOrder, cafeSession, Services.DataFactory.CreateAuthData(user), stornoOrderBuilder,
                                cashDrawer, lockedObjectsToken,
                                printCommandCommited: null,
                                printToChequePrinters: false,
                                ignoreInCanselLimit: true,
                                discardUnprintedChequesIndependently: false,
                                chequeAdditionalInfo,
                                additionalCertificates: null,
                                printCashVoucher: false,
                                printInventoryCashVoucher: false,
                                user,
                                PluginCallerDeterminator.Instance,
                                sendChanges: true,
                                organizationDetailsInformation: null,
                                virtualReturn: false);
                        }
                        catch (BrarovoException e)
                        {
                            // Each exception type maps to its own RemotePaymentState, and any
                            // other BrarovoException becomes CannotStorn. The type tests run in
                            // order, so if one of these exception types derives from another, the
                            // more specific test must stay first.
                            var state = e is Brarovo.CashServer.Services.Exceptions.PaymentProcessorActionCanceledException
                                            ? RemotePaymentState.CancelledByPaymentProcessor
                                            : e is PaymentProcessorActionFailedException
                                                ? RemotePaymentState.FailedByPaymentProcessor
                                                : e is BeforeDoChequeOperationException
                                                    ? RemotePaymentState.FailedDependencyFiscalNotPrint
                                                    : e is ChequeTaskProcessorException
                                                        ? RemotePaymentState.FailedDependencyTaskProcessorNotProcessCheque
                                                        : e is CashRegisterOperationException
                                                            ? RemotePaymentState.FailedDependencyCashRegisterFailedWorkWithCheque
                                                            : RemotePaymentState.CannotStorn;
                            
                            // The original exception goes to CreateStornoException, so its message
                            // becomes the failure details.
                            throw CreateStornoException(order, state, null, e);
                        }
                    }
                    Log.Info($"Storno of order {order.ToLogString()} completed.");
                    // Returns the new storno order built above, not the original order.
                    return stornoOrderBuilder.ToBaseOrder();
                }
            }
        }

        /// <summary>
        /// Builds and logs the failure but returns it; every caller throws the result. Without e,
        /// details come from state.GetErrorMessage; with e, they come from e.Message and the
        /// exception is logged too. Example: NotEnoughMoneyToRepayment with no e gives "Storno of
        /// order X failed. Reason: NotEnoughMoneyToRepayment."
        /// </summary>
        private PaymentActionFailedException CreateStornoException(IBaseOrder order, RemotePaymentState state, string logMessage = null, Exception e = null)
        {
            if (logMessage == null)
                logMessage = $"Storno of order {order.ToLogString()} failed.";

            string message;
            string details;

            if (e == null)
            {
                details = state.GetErrorMessage();
                message = string.Concat(logMessage, " Reason: ", state.ToString(), ".");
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

        private PaymentActionFailedException CreatePaymentExceptionWithDetails(Brarovo.Framework.Exceptions.OperationFaultException<RemotePaymentFailure> e)
        {
            // The fault carries the state as a number, cast back to RemotePaymentState here.
            var state = (RemotePaymentState) e.Detail.RemotePaymentState;
            var details = e.Detail.FailureDetails;
            // Blank or whitespace failure details fall back to the state's own error message.
            var errorMessage = details.IsNullOrWhiteSpace() ? state.GetErrorMessage() : details;
            
            Log.Error($"{e.Message} Reason: {state}. Details: {errorMessage}");
            return new PaymentActionFailedException(message: e.Message, state: state.ToPaymentActionFailedExceptionReason(), details: errorMessage);
        }

        /// <summary>
        /// Only PermissionDeniedException becomes false; any other exception from the check
        /// propagates.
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
        
        /// <summary> Регистрирует в системе платёжную систему. </summary>
        private IDisposable RegisterPaymentSystem(RemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, ApiData.Payments.FiscalPaymentTypeGroup externalFiscalPaymentTypeGroup)
        {
            var key = paymentProcessor.PaymentSystemKey;
            var name = paymentProcessor.PaymentSystemName;
            // Matches by EmailsKey against the processor key, ignoring case, among non-deleted
            // payment systems.
            var paymentSystem = Services.ServerEntities.GetAllNotDeleted<IPaymentSystem>().FirstOrDefault(ps => string.Equals(ps.EmailsKey, key, StringComparison.OrdinalIgnoreCase));
            if (paymentSystem != null)
            {
                // An existing external system is reused as is; an existing non-external one with
                // the same key is rejected.
                if (!paymentSystem.IsExternal)
                {
                    throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) already registered as not external.", key, name);
                }
            }
            else
            {
                try
                {
                    // A missing system is registered on the server through a synchronous call; a
                    // false result means it was not accepted.
                    if (!Brarovo.Data.V3.ServiceClientFactory.FrontUpdateService.RegisterPaymentSystem(key, name).CallSync())
                    {
                        throw new PaymentSystemRegistrationException("Payment processor '{0}' ({1}) wasn't registered on RMS server or already registered as not external.", key, name);
                    }
                }
                catch (BrarovoServiceException ex)
                {
                    // Only the message of the service exception is kept; the exception itself is
                    // not passed on.
                    throw new PaymentSystemRegistrationException(ex.Message);
                }
            }

            // Registers the wrapped processor under its key. The lambda builds the exception used
            // when the key is already registered.
            return ServiceProviderFactory.Integrations.RegisterPaymentProcessor(
                paymentProcessor.PaymentSystemKey,
                new Payment.PaymentProcessorWrapper(paymentProcessor, plugin, canProcessPaymentReturnWithoutOrder, externalFiscalPaymentTypeGroup.ToBrarovoType()),
                () => new PaymentSystemRegistrationException("Payment processor '{0}' is already registered.", key));
        }

        /// <summary>
        /// The services from the callback get allowPartnerConfirmation false and no icon. The offer
        /// chooser always returns Cancel with a null offer, so this provider never supplies offers.
        /// </summary>
        private IDisposable RegisterExternalCourierServicesProvider(
            string providerId,
            Func<(Guid id, string name)[]> getServicesCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId,
                () =>
                {
                    return getServicesCallback()
                           .Select(v => (v.id, v.name, false, (byte[]) null, (string) null))
                           .ToList();
                },
                (DeliveryPoint _, Guid _, Action<string> _) => new DeliveryOfferChooserDialogResult(ChooserDialogResult.Cancel, null),
                () => new InvalidOperationException($"External courier services provider '{providerId}' is already registered."));
        }

        private IDisposable RegisterExternalCourierServicesProvider(
            string providerId,
            Func<(Guid id, string name, bool allowPartnerConfirmation, byte[] iconContent, string iconMimeType)[]> getServicesCallback,
            Func<(ApiData.Brd.DeliveryPoint deliveryPoint, Guid serviceId, IViewManager viewManager), ApiData.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCourierServicesProvider(
                providerId,
                () => getServicesCallback().ToList(),
                (deliveryPoint, serviceId, showViewCallback) => getOfferCallback((deliveryPoint, serviceId, new ViewManager(showViewCallback, null))).ConvertToCashServer(),
                () => new InvalidOperationException($"External courier services provider '{providerId}' is already registered.")
            );
        }

        private IDisposable RegisterExternalAddressSearchProvider(
            Func<string, (string formattedAddress, string street, string building, string housing, decimal latitude, decimal longitude, string country, (string region, string district, string city, string settlement, string street, string building, int? zone))[]> getAddressesCallback
            )
        {
            // The plugin name is passed together with the callback on registration.
            return ServiceProviderFactory.Integrations.RegisterExternalAddressSearchProvider(getAddressesCallback, plugin.Name);
        }

        private IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ApiData.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
        {
            return ServiceProviderFactory.Integrations.RegisterExternalCompanyInfoSearchProvider(s =>
            {
                // A null result from the plugin is returned as null instead of being converted.
                var result = getCompanyInfoCallback(s);
                if (result == null)
                {
                    return null;
                }

                return result.ConvertToCashServer();
            }, plugin.Name);
        }

        /// <summary>
        /// Регистрирует в системе фабрику кассовых аппаратов.
        /// </summary>
        /// <param name="cashRegisterFactory">Фабрика.</param>
        /// <returns>Регистрация.</returns>
        private IDisposable RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
        {
            // The cash register wrapper receives the plugin; the scale wrapper below does not.
            return RegisterDeviceFactory(cashRegisterFactory, new Device.CashRegisterFactoryWrapper(cashRegisterFactory, plugin));
        }

        private IDisposable RegisterScaleFactory(RemotableScaleFactory scaleFactory)
        {
            return RegisterDeviceFactory(scaleFactory, new Device.ScaleFactoryWrapper(scaleFactory));
        }

        private static IDisposable RegisterDeviceFactory<T>(T deviceFactory, Devices.IDeviceFactoryWrapper deviceFactoryWrapper) where T : RemotableDeviceFactory
        {
            // Registers under the factory's code and description. The type name in the error comes
            // from the generic argument: a call with RemotableScaleFactory reports
            // "RemotableScaleFactory".
            return ServiceProviderFactory.DevicesIntegrations.RegisterDeviceFactory(deviceFactory.FactoryCode, deviceFactory.Description, deviceFactoryWrapper, code =>
            {
                var deviceFactoryTypeName = typeof(T).Name;
                return new DeviceFactoryRegistrationException($"The device factory {deviceFactoryTypeName} (code: {code}) wasn't registered on RMS server or already registered.", deviceFactoryTypeName, code);
            });
        }

        private IDisposable RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException("chequeTaskProcessor");
            }

            // The wrapper receives the plugin name, the processor, this class's Log and the
            // plugin.
            return ServiceProviderFactory.DevicesIntegrations.RegisterChequeTaskProcessor(
                new Device.ChequeTaskProcessorWrapper(plugin.Name, chequeTaskProcessor, Log, plugin));
        }

        /// <summary>
        /// Both arguments must be non-null; the result is true unless the payment type reports
        /// itself incompatible with the product.
        /// </summary>
        private static bool CanProductBePaidWithPaymentType([NotNull] Brarovo.CashServer.Services.Data.IProduct product, [NotNull] Brarovo.CashServer.Services.Data.IPaymentType paymentType)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            return !paymentType.IsIncompatibleWithProduct(product);
        }
    }
}
