/*
 * Turns a new preliminary or external payment item of an order into a processed prepay, and
 * reverses processed payments, deciding whether a prepay return goes through the fiscal register.
 * Both entry paths, ProcessPrepay and UnprocessPayment, take the order lock with GetLockSilent and
 * CheckLock and validate the payment item. They then hold a cafe session token on the relevant
 * cash register before changing anything. UnprocessPayment resolves the session the payment was
 * made in and passes it to UnprocessPaymentInternal. That method deletes a prepay via
 * IsPrepayReturnFiscal and DeletePrepayInternal, or cancels an ordinary payment. Service failures
 * surface as EntityUsingException or PaymentActionFailedException.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
namespace IxteMex.Api.V9 {
    using System;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using IxteMex.Api.Common;
    using IxteMexApiV9::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.Print;
    using IxteMex.Api.V9.Editors;
    using IxteMex.Api.V9.Extensions;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Converts one payment item of the order into a processed prepay, all under the order
        /// lock, and saves the order. The item is matched by id against the builder's payment
        /// items, so the API object only supplies the id.
        /// </summary>
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo) {
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            if (apiPaymentItem == null) {
                throw new ArgumentNullException("apiPaymentItem");
            }

            // The lock holder's LockedObjects token is passed to every later service call and to
            // the final save, so those calls act on the objects locked here.
            using (var lh = GetLockSilent(order)) {
                CheckLock(lh);

                var builder = order.CreateBuilder();
                // SingleOrDefault also throws if two payment items share the id, so duplicates
                // fail here rather than picking one.
                var paymentItem = builder.GetPaymentItems().SingleOrDefault(o => o.Id == apiPaymentItem.Id);
                if (paymentItem == null) {
                    throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                }

                // Only a New item that is not already a prepay and whose type allows prepay may go
                // on; a second call on the same item fails here or at the next check.
                if (paymentItem.Status != PaymentItemStatus.New) {
                    throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
                }

                if (paymentItem.Prepay) {
                    throw new ConstraintViolationException("Cannot process prepay.");
                }

                if (!paymentItem.Type.IsPrepayAllowed()) {
                    throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");
                }

                EditSessionWriter.CheckOrderStatusIsOpen(builder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                // An item fiscalized externally must carry both external flags. For example,
                // IsFiscalizedExternally with IsExternal true but IsProcessedExternally false is
                // rejected.
                if (paymentItem.IsFiscalizedExternally) {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally) {
                        throw new ConstraintViolationException(
                            "Fiscalized externally payment item should simultaneously be both external and processed externally.");
                    }
                }

                // The item must be exactly one kind. Preliminary is allowed only on delivery
                // builders, never together with external, and only when it can be paid silently.
                // External must be processed externally or payable silently. An item that is
                // neither is rejected.
                if (paymentItem.IsPreliminary) {
                    if (!(builder is IDeliveryOrderBuilder)) {
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    }

                    if (paymentItem.IsExternal) {
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    }

                    if (!paymentItem.CanPaySilently(builder)) {
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                    }
                } else if (paymentItem.IsExternal) {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(builder)) {
                        throw new ConstraintViolationException(
                            "Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                    }
                } else {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }

                // Starts from the terminal's default register. When the group overrides fiscal
                // groups by order type and the order has a type, the register mapped to that type
                // replaces it and may be null, which the next check catches.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null) {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }

                if (cashRegister == null) {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // The register needs an open cafe session before the cheque info is validated
                // against it and before a session token is requested further down.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister)) {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);
                }

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // Если заказ доставка и запрещено закрывать/оплачивать на разных РМК
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
                    // With cross-terminal prepay and close disabled, every existing prepay key of
                    // the order must be one of this terminal's cash registers; a single foreign
                    // key blocks the new prepay.
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    var prepayDictionary = order.GetPrepayDictionary();
                    if(prepayDictionary.Any(pair => !localCashRegisters.Contains(pair.Key))){
                        throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }

                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                // Prices are computed once here and reused for the result sum, the discounts and
                // the tax infos, so all of them see the same price snapshot.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(builder);

                var orderResultSum = Services.Orders.GetResultSum(order, orderPrices, null); // Итоговая сумма заказа без автоскидок 
                // Sums both processed payment items and processed prepay items, taken before this
                // prepay is added. For example, a result sum of 1000 with 400 already processed
                // gives 400, and the flag below is false.
                var payedSum = order.GetPaymentItems()
                    .Where(item => item.Status == PaymentItemStatus.Processed)
                    .Concat(order.GetPrepayItems().Where(item => item.Status == PaymentItemStatus.Processed))
                    .Sum(x => x.Sum); // Оплаченная сумма заказа без автоскидок

                var isDeleteFixedAutoDiscounts = orderResultSum == payedSum; // Можем ли мы удалить автоматически добавленные фиксированные скидки

                // TryUseCafeSession returns null when other cash operations hold the register; the
                // token is kept for the whole block so the prepay and the save run without them.
                using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (cafeSessionToken == null) {
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    Log.Debug(
                        $"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");

                    // The item leaves its preliminary or external list and its flag is cleared
                    // before being marked as a prepay, so it belongs to only one category
                    // afterwards.
                    if (paymentItem.IsPreliminary) {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)builder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    } else if (paymentItem.IsExternal) {
                        Services.Orders.RemoveExternalPaymentItemForce(builder, paymentItem);
                        paymentItem.IsExternal = false;
                    }

                    paymentItem.SetIsPrepay(true);
                    // The taxation system is chosen by group settings for the order type and then
                    // passed into AddPrepays, so it must be set before that call.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(builder.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read again from the session collection inside the token scope
                    // rather than reusing the earlier open check.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    if (cafeSession == null) {
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");
                    }

                    try {
                        // The prepay is checked and processed first. Fixed discounts are then
                        // applied or read, and those discounts feed AddPrepays and the tax infos
                        // computed for it.
                        Services.Orders.CheckAndProcessPrepay(builder, paymentItem, cafeSession, authData.User, lh.LockedObjects, ServiceBackgroundRunner.SilentAction);
                        var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(builder, orderPrices).ToList();

                        Services.Orders.AddPrepays(
                            builder,
                            cafeSession,
                            new[] { paymentItem },
                            authData,
                            lh.LockedObjects,
                            null,
                            ServiceBackgroundRunner.SilentAction,
                            chequeAdditionalInfo.ConvertFromApi(),
                            paymentItem.TaxationSystem,
                            organizationDetailsInfo.ConvertFromApi(),
                            null,
                            false,
                            discounts, 
                            orderPrices,
                            Services.PriceList.CalculateOrGetFixedTaxInfos(builder, orderPrices, discounts),
                            PluginCallerDeterminator.Instance,
                            true);
                        
                        // The cash memo prints only when the sums captured before this prepay were
                        // equal and the payment type asks for at least one copy; the printed event
                        // follows the print.
                        if (isDeleteFixedAutoDiscounts) {
                            if (paymentItem.Type.CashMemoChequeCopiesCount > 0) {
                                PrintManager.Instance.PrintCashMemo(builder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                                Services.FrontEvents.FireOrderCashMemoPrinted(builder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                            }
                        }
                    } catch (BrarovoException ex) {
                        Log.Warn(ex);
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + ex.Message);
                    }

                    // Reached only when processing succeeded, since the catch rethrows; the
                    // failed-prepay register marker is cleared and the builder is saved under the
                    // held lock.
                    builder.CashRegisterIdPrepayFailed = Guid.Empty;
                    builder.ToBaseOrder().Save(lh.LockedObjects);

                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
                }
            }
        }

        /// <summary>
        /// Decides whether returning a prepay goes through the fiscal register. The result is false
        /// whenever the payment type does not print cheques, and the status is then never
        /// inspected. For a cheque-printing type, a prepay in an active session on this terminal is always fiscal. One in a closed session or
        /// in an active session on another terminal is fiscal only when returns in another session are allowed. Otherwise it
        /// falls back to a non-fiscal return if the caller allows that, and throws if not. Delivery
        /// orders that must be paid and closed on the same terminals always throw for the latter
        /// two.
        /// </summary>
        private bool IsPrepayReturnFiscal(IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            // Delivery orders under the same-terminal rule are flagged here; for them the
            // closed-session and other-terminal cases throw before the allowance setting is
            // consulted.
            var isDeliveryCloseNotAllowed = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var isReturnPrepayInAnotherSessionAllowed = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;

            var isPrepayReturnFiscal = false;
            if (paymentItem.Type.PrintCheque) {
                switch (status) {
                    case PrepayStatus.PrepaidInClosedCafeSession:
                        if (isDeliveryCloseNotAllowed) {
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        }
                        if (isReturnPrepayInAnotherSessionAllowed) {
                            isPrepayReturnFiscal = true;
                        } else if (!isReturnUnfiscalWhenCannotReturnFiscal) {
                            throw new CafeSessionException($"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}.");
                        }
                        break;
                    case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                        if (isDeliveryCloseNotAllowed) {
                            throw new CafeSessionException(
                                $"Prepay was made in active cafe session on another terminal. Unable to return prepay. Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        if (isReturnPrepayInAnotherSessionAllowed) {
                            isPrepayReturnFiscal = true;
                        } else if (!isReturnUnfiscalWhenCannotReturnFiscal) {
                            throw new CafeSessionException(
                                $"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}. Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        break;
                    case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                        isPrepayReturnFiscal = true;
                        break;
                    // Any status beyond the three handled ones throws, but only for
                    // cheque-printing types; other types return false before the status is
                    // inspected.
                    default:
                        throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }

            return isPrepayReturnFiscal;
        }

        /// <summary>
        /// Deletes a processed prepay through the order service. The caller must already hold the
        /// lock token and a cafe session token, and must pass the session and status resolved for
        /// this item.
        /// </summary>
        private void DeletePrepayInternal(
            IUser user,
            IBaseOrderEntity order,
            IPaymentItem item,
            (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession,
            ILockedObjectsToken token,
            bool isPrepayReturnFiscal,
            IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo) {

            var (prepayStatus, cafeSession) = statusAndSession;
            // Printing a cancellation needs all four: the register supports cancellation, the item
            // was not fiscalized externally, its type prints cheques, and the return is fiscal. If
            // any is false the value is false and is passed as isCancellation.
            var needPrint = (cafeSession.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque) & isPrepayReturnFiscal;

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

            var authData = Services.DataFactory.CreateAuthData(user);
            var builder = order.CreateBuilder();

            // Order state is rechecked here even though the caller validated the payment, because
            // a closed order or one with a fiscalization error must not lose a prepay.
            EditSessionWriter.CheckOrderStatusIsOpen(builder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(builder);

            try {
                Services.Orders.DeletePrepay(
                    builder,
                    cafeSession,
                    item,
                    authData,
                    token,
                    null,
                    null,
                    chequeAdditionalInfo.ConvertFromApi(),
                    null,
                    isCancellation: needPrint,
                    isPrepayReturnFiscal: isPrepayReturnFiscal,
                    isPrepaidInClosedCafeSession: prepayStatus == PrepayStatus.PrepaidInClosedCafeSession,
                    orderPrices: orderPrices,
                    PluginCallerDeterminator.Instance,
                    true);
                // Runs after the deletion inside the same try block, so a BrarovoException from
                // the encashment check is wrapped in the same way.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            } catch (BrarovoException ex) {
                Log.Error(ex);
                // The original exception is logged before being wrapped with the order id, so the
                // log keeps the full details while the caller gets only the message.
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + ex.Message);
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }

        /// <summary>
        /// Chooses between deleting a prepay and cancelling an ordinary payment. The caller holds
        /// the order lock and a cafe session token and supplies the session resolved for the
        /// payment.
        /// </summary>
        private void UnprocessPaymentInternal(
            IUser user,
            IBaseOrderEntity order,
            IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal,
            IPaymentItem paymentItem,
            ILockHolder lh,
            (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession) {

            var (prepayStatus, cafeSession) = statusAndSession;
            if (paymentItem.Prepay) {
                // The prepay permission is checked before fiscality is decided, so a user without
                // it never reaches the session checks inside IsPrepayReturnFiscal.
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                var isPrepayReturnFiscal = IsPrepayReturnFiscal(
                    paymentItem,
                    prepayStatus,
                    order is IDeliveryOrderEntity,
                    isReturnUnfiscalWhenCannotReturnFiscal);

                // Cash in the drawer limits only fiscal returns of cash-type prepays. For example,
                // a 500 prepay against book cash of 300 throws, while a non-fiscal return of the
                // same sum goes ahead.
                var bookCash = cafeSession.GetCalculatedBookCash();
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > bookCash) {
                    throw new ConstraintViolationException($"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {bookCash}.");
                }

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            } else {
                // Only external payments need the delete-external permission; ordinary non-prepay
                // payments are cancelled without any extra permission check.
                if (paymentItem.IsExternal) {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }

                var builder = order.CreateBuilder();
                paymentItem.Cancel(builder, lh.LockedObjects, cafeSession, user, null);

                // The deleted-external event fires after Cancel returns, so it is not raised if
                // cancelling throws.
                if (paymentItem.IsExternal) {
                    Services.FrontEvents.FireDeletedExternalPayment(builder, paymentItem, user);
                }
            }
        }

        /// <summary>
        /// Reverses one processed payment of the order. The item is taken from order.Payments by id
        /// and must be Processed and payable silently, and its original session must still be
        /// usable.
        /// </summary>
        private void UnprocessPayment(
            IUser user,
            IBaseOrderEntity order,
            IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem,
            IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal) {
            
            try {
                using (var lh = GetLockSilent(order)) {
                    CheckLock(lh);
                    var paymentItem = order.Payments.SingleOrDefault(x => x.Id == apiPaymentItem.Id);
                    if (paymentItem == null) {
                        throw new ArgumentException($"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");
                    }

                    if (paymentItem.Status != PaymentItemStatus.Processed) {
                        throw new ConstraintViolationException($"Cannot unprocess payment in status {paymentItem.Status}.");
                    }
                    if (!paymentItem.CanPaySilently(order)) {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }

                    // The status and session are derived from the session id and cash register
                    // stored on the payment; a null session means it can no longer be reversed.
                    var (prepayStatus, cafeSession) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    if (cafeSession == null) {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }

                    EditSessionWriter.CheckChequeAdditionalInfo(cafeSession.CashRegister, chequeAdditionalInfo);

                    using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister)) {
                        if (cafeSessionToken == null) {
                            throw new CafeSessionException($"Cannot unprocess payment. Some cash operations are blocking the cash register “{cafeSession.CashRegister.FriendlyName}”.");
                        }
                        // The session is rechecked by reference after the token is taken, because
                        // it may have been closed or replaced between the lookup above and
                        // acquiring the token.
                        if (cafeSession != Services.CafeSessions[cafeSession.CashRegister]) {
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                        }

                        UnprocessPaymentInternal(
                            user,
                            order,
                            chequeAdditionalInfo,
                            isReturnUnfiscalWhenCannotReturnFiscal,
                            paymentItem,
                            lh,
                            (prepayStatus, cafeSession));
                    }
                }
            } catch (FrontApiException) {
                throw;
            } catch (Exception ex) {
                throw new PaymentActionFailedException($"Error while unprocessing payment: {ex.Message}", false);
            }
        }
    }
}
