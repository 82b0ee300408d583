/*
 * Turns a new preliminary or external payment item on an order into a prepay, and reverses
 * processed payments. ProcessPrepay locks the order, validates the item, the order and the
 * settings, and picks a cash register. Inside a borrowed cafe session it moves the item off its
 * preliminary or external list, marks it as a prepay, hands it to the order service and saves the
 * builder. UnprocessPayment locks the order and resolves the item's prepay status and cafe
 * session, then calls UnprocessPaymentInternal under that session. That method either deletes a
 * prepay through DeletePrepayInternal, after IsPrepayReturnFiscal decides whether the return is
 * fiscal, or cancels an ordinary payment.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using System;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMex.Api.V9Preview6.Editors;
using IxteMex.Api.V9Preview6.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using PrepayStatus = Brarovo.CashServer.Services.Data.PrepayStatus;

namespace IxteMex.Api.V9Preview6 {
    /// <summary>
    /// Предоставляет доступ ко всем основным операциям со счетом, необходимым для выполнения функций торгового предприятия.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region helpers

        /// <summary>
        /// Converts one payment item into a prepay under the order lock. Validation runs first,
        /// then the cafe session is borrowed, and the builder is saved only at the end.
        /// </summary>
        private void ProcessPrepay(CashServer.Services.Data.IUser user, CashServer.Services.Data.Orders.IBaseOrderEntity order, IPaymentItem apiPaymentItem,
            ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo) {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (apiPaymentItem == null)
                throw new ArgumentNullException(nameof(apiPaymentItem));

            // The lock holder lives for the whole method, and its LockedObjects token is passed to
            // CheckAndProcessPrepay, AddPrepays and Save, so every change happens under this one
            // lock.
            using (var lh = GetLockSilent(order)) {
                this.CheckLock(lh);

                var bor = order.CreateBuilder();
                // The item is matched by Equals against the API item. SingleOrDefault gives null
                // when nothing matches and throws if more than one item matches.
                var item = bor.GetPaymentItems().SingleOrDefault(p => p.Equals(apiPaymentItem));
                if (item == null)
                    throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain payment item ({2}).",
                        order.Number, order.Id, apiPaymentItem.Id));

                // Checks run in order: the status must be New, the item must not already be a
                // prepay, and its type must allow prepay.
                if (item.Status != PaymentItemStatus.New)
                    throw new ConstraintViolationException(string.Format("Cannot process payment item in status {0}.", item.Status));
                if (item.Prepay)
                    throw new ConstraintViolationException("Cannot process prepay.");

                if (!item.Type.IsPrepayAllowed())
                    throw new ConstraintViolationException("Cannot process payment item of type “" +
                        item.Type.Name + "”.");

                EditSessionWriter.CheckOrderStatusIsOpen(bor.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);


                // An externally fiscalized item is accepted only when it is also external and
                // processed externally.
                if (item.IsFiscalizedExternally) {
                    if (!item.IsExternal || !item.IsProcessedExternally) {
                        throw new ConstraintViolationException(
                            "Fiscalized externally payment item should simultaneously be both external and processed externally.");
                    }
                }
                // Exactly three cases exist: preliminary, which needs a delivery order, must not
                // be external and must support silent payment; external, which must be processed
                // externally or support silent payment; anything else is rejected. So every item
                // that gets past here is preliminary or external.
                if (item.IsPreliminary) {
                    if (!(bor is CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder))
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");

                    if (item.IsExternal)
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");

                    if (!item.CanPaySilently(bor))
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                }
                else if (item.IsExternal) {
                    if (!item.IsProcessedExternally && !item.CanPaySilently(bor))
                        throw new ConstraintViolationException(
                            "Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                }
                else
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");


                // The default register is replaced by the order type's register only when the
                // group setting is ORDER_TYPE and the order has a type. If that lookup gives null,
                // the error below still says the default register is not configured.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE &&
                    order.OrderType != null)
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                // A cafe session must already be open on the chosen register. The session is
                // borrowed later, at the TryUseCafeSession call.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // For delivery orders, when the setting forbids prepay and close on different
                // terminals, each existing prepay must sit on a local register. A single prepay
                // whose register id matches no local register rejects the whole operation.
                if (order is CashServer.Services.Data.Deliveries.IDeliveryOrderEntity &&
                    !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals) {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(cp => localCashRegisters.All(cr => cr.Id != cp.Key.Id)))
                        throw new ConstraintViolationException(
                            "Delivery order can not contain prepays on different cash registers due to settings.");
                }

                // The permission is checked only after all state checks have passed.
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                // Prices are computed once and reused for the result sum, for applying discounts
                // and for AddPrepays.
                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(bor);
                var summa = Services.Orders.GetResultSum(order, null, orderPrices);

                // Existing prepays are collected from both the payment items and the prepay items.
                // The current item's sum is added separately because it is only flagged as a
                // prepay further down.
                var prepays = order.GetPaymentItems().Where(p => p.IsPrepay_AppDomainOnly()).Concat(order.GetPrepayItems().Where(p => p.Prepay_AppDomainOnly()));
                var itemsSum = prepays.Sum(x => x.Sum) + item.Sum;

                // A cash memo is printed only when the existing prepays plus this item equal the
                // order's result sum. For example, with a result sum of 100, an existing prepay of
                // 60 and this item of 40, it is printed; with this item of 30, it is not.
                var isSilentPrintCheckout = summa == itemsSum; // полная оплата
                
                // TryUseCafeSession returns null when other cash operations block the register.
                // The session is released when this block ends.
                using (var session = Services.CafeSessions.TryUseCafeSession(cashRegister)) {
                    if (session == null)
                        throw new CafeSessionException(
                            "Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);

                    Log.Debug(
                        string.Format(
                            "Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4}...",
                            item.Id, item.Sum, item.Type.Name, item.Type.Id, order.ToLogString()));


                    // The delivery builder cast is covered by the check made earlier for
                    // preliminary items. The item is taken off its preliminary or external list
                    // and that flag is cleared before it is marked as a prepay.
                    if (item.IsPreliminary) {
                        Services.Orders.RemovePreliminaryPaymentItem((CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder)bor, item);
                        item.IsPreliminary = false;
                    }
                    else if (item.IsExternal) {
                        Services.Orders.RemoveExternalPaymentItemForce(bor, item);
                        item.IsExternal = false;
                    }

                    item.SetIsPrepay(true);
                    // The taxation system is chosen from the group settings by the order type.
                    item.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(bor.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The cashier is the current cafe session on the chosen register. Its absence
                    // is treated as an invalid state.
                    var currentCashier = Services.CafeSessions[cashRegister];

                    if (currentCashier == null)
                        throw new InvalidOperationException(
                            "Cafe session can't be null while payment operation");

                    // Brarovo exceptions are wrapped as an EntityUsingException carrying the
                    // order id. The builder is then not saved, so none of the changes above are
                    // persisted.
                    try {
                        // The prepay is checked and processed before discounts are applied and
                        // before AddPrepays records it. Both calls share the lock token and the
                        // silent background action.
                        Services.Orders.CheckAndProcessPrepay(bor, item, currentCashier, authData.User, lh.LockedObjects,
                            ServiceBackgroundRunner.SilentAction);

                        // The discounts are materialized once into a list, then handed to
                        // AddPrepays together with the same price infos.
                        var appliedDiscountItems = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(bor, orderPrices).ToList();

                        Services.Orders.AddPrepays(bor, currentCashier, new[] { item }, authData, lh.LockedObjects, null,
                            ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo.ConvertFromApi(),
                            item.TaxationSystem, organizationDetailsInfo.ConvertFromApi(), null, false, appliedDiscountItems,
                            orderPrices, PluginCallerDeterminator.Instance, true);

                        // Printing needs both a full payment and a payment type with at least one
                        // cash memo copy. The printed event is fired only after printing.
                        if (isSilentPrintCheckout && item.Type.CashMemoChequeCopiesCount > 0) {
                            PrintManager.Instance.PrintCashMemo(bor, currentCashier, item.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(bor, user, currentCashier.CashRegister, currentCashier.Number, currentCashier.Id);
                        }
                    } catch (BrarovoException e) {
                        Log.Warn(e);
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + e.Message);
                    }
                    // Reached only when no exception occurred. It clears the failed-prepay
                    // register marker by setting it to Guid.Empty.
                    bor.CashRegisterIdPrepayFailed = Guid.Empty;

                    // This is the only point where the builder's changes are saved, using the lock
                    // token.
                    bor.ToBaseOrder().Save(lh.LockedObjects);
                    Log.Debug(
                        string.Format(
                            "Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4} completed.",
                            item.Id, item.Sum, item.Type.Name, item.Type.Id, order.ToLogString()));
                }
            }
        }

        /// <summary>
        /// Decides whether a prepay return is fiscal. When the payment type prints no cheque, the
        /// answer is false whatever the status is. With a cheque: OK gives true. For a prepay from
        /// a closed session or another terminal, a forbidden delivery return throws; otherwise an
        /// allowed cross-session return gives true. If that is not allowed, the method gives false
        /// when unfiscal return is permitted and throws when it is not.
        /// </summary>
        private bool IsPrepayReturnFiscal(CashServer.Services.Data.IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            // Returning on another or closed terminal is forbidden only for delivery orders when
            // the cross-terminal setting is off.
            var isReturnOnClosedTerminalForbidden = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var isReturnPrepayInAnotherSessionAllowed = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;

            var isPrepayReturnFiscal = false;
            if (paymentItem.Type.PrintCheque) {
                switch (status) {
                case PrepayStatus.WAS_CLOSED:
                    if (isReturnOnClosedTerminalForbidden)
                        throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");

                    if (isReturnPrepayInAnotherSessionAllowed)
                        isPrepayReturnFiscal = true;
                    else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        throw new CafeSessionException(
                            "Prepay was made in closed cafe session. " +
                            $"Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}.");
                    // When unfiscal return is permitted, the result stays false, so the prepay is
                    // returned unfiscally.
                    break; 
                case PrepayStatus.WAS_OPENED_ON_ANOTHER_TERMINAL:
                    if (isReturnOnClosedTerminalForbidden)
                        throw new CafeSessionException(
                            "Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                             $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");

                    if (isReturnPrepayInAnotherSessionAllowed)
                        isPrepayReturnFiscal = true;
                    else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        throw new CafeSessionException(
                            $"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}. " +
                            $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                    break;
                case PrepayStatus.OK:
                    isPrepayReturnFiscal = true;
                    break;
                // Any other status throws, but only for payment types that print a cheque.
                default:
                    throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }

            return isPrepayReturnFiscal;
        }

        /// <summary>
        /// Deletes a prepay from the order builder with the already resolved session and lock
        /// token. Brarovo exceptions are rewrapped with the order id.
        /// </summary>
        private void DeletePrepayInternal(CashServer.Services.Data.IUser user, CashServer.Services.Data.Orders.IBaseOrderEntity order, CashServer.Services.Data.IPaymentItem item, 
            (PrepayStatus, CashServer.Services.Data.ICafeSession) statusAndSession, ILockedObjectsToken token, bool isPrepayReturnFiscal, ChequeAdditionalInfo chequeAdditionalInfo) {
            var (status, session) = statusAndSession;
            var bor = order.CreateBuilder();
            
            // Manual caching is requested only when all four conditions hold: the register
            // supports cancellation, the item is not fiscalized externally, its type prints a
            // cheque, and the return is fiscal.
            var isManualCaching = session.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque && isPrepayReturnFiscal;
            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

            var authData = Services.DataFactory.CreateAuthData(user);

            // The order must still be open and free of fiscalization errors before any deletion.
            EditSessionWriter.CheckOrderStatusIsOpen(bor.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(bor);

            try {
                // A prepay from a closed session is signalled by passing a status equal to
                // WAS_CLOSED.
                Services.Orders.DeletePrepay(bor, session, item, authData, token, null, null, 
                    chequeAdditionalInfo.ConvertFromApi(), null, isManualCaching, isPrepayReturnFiscal, 
                    status == PrepayStatus.WAS_CLOSED, orderPrices, PluginCallerDeterminator.Instance, true);
                // The encashment threshold is checked only after a successful deletion.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException e) {
                Log.Error(e);
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + e.Message);
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }

        /// <summary>
        /// Chooses between deleting a prepay and cancelling an ordinary payment. The permission
        /// needed depends on the branch: CAN_REMOVE_PREPAY for prepays,
        /// CAN_DELETE_EXTERNAL_PAYMENTS only for external non-prepay items.
        /// </summary>
        private void UnprocessPaymentInternal(CashServer.Services.Data.IUser user, CashServer.Services.Data.Orders.IBaseOrderEntity order, ChequeAdditionalInfo chequeAdditionalInfo, 
            bool isReturnUnfiscalWhenCannotReturnFiscal, CashServer.Services.Data.IPaymentItem paymentItem, CashServer.Services.Data.LockInfo.ILockHolder lh,
            (PrepayStatus, CashServer.Services.Data.ICafeSession) statusAndSession) {
            var (status, session) = statusAndSession;

            if (paymentItem.Prepay) {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);
                
                // The fiscal decision is made before the cash check because that check depends on
                // it.
                var isReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is CashServer.Services.Data.Deliveries.IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);
                var cashMoney = session.GetCalculatedBookCash();
                // Only a fiscal cash return is limited by the session's calculated book cash. For
                // example, a prepay of 500 with 300 in the book throws, while an unfiscal return
                // of the same prepay does not.
                if (paymentItem.Type is CashServer.Services.Data.ICashPaymentType && isReturnFiscal && paymentItem.Sum > cashMoney) {
                    throw new ConstraintViolationException(
                        $"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cashMoney}.");
                }
                
                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isReturnFiscal, chequeAdditionalInfo);
            }
            else {
                if (paymentItem.IsExternal) {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }
                var bor = order.CreateBuilder();
                // Ordinary payments are cancelled through the item itself, using the lock token
                // and the session. Only external ones fire the deleted-payment event.
                paymentItem.Cancel(bor, lh.LockedObjects, session, user, null);
                if (paymentItem.IsExternal) {
                    Services.FrontEvents.FireDeletedExternalPayment(bor, paymentItem, user);
                }
            }
        }

        /// <summary>
        /// Entry point for unprocessing. FrontApiException passes through unchanged, and any other
        /// exception becomes a PaymentActionFailedException carrying its message.
        /// </summary>
        private void UnprocessPayment(CashServer.Services.Data.IUser user, CashServer.Services.Data.Orders.IBaseOrderEntity order, IPaymentItem apiPaymentItem, 
            ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal) {
            try {
                using (var lh = GetLockSilent(order)) {
                    CheckLock(lh);

                    // Unlike ProcessPrepay, the item is searched in order.Payments, and it must be
                    // in status PROCESSED.
                    var paymentItem = order.Payments.SingleOrDefault(p => p.Equals(apiPaymentItem));
                    if (paymentItem == null) {
                        throw new ArgumentException(string.Format("Order {0} doesn't contain payment ({1}).", order.ToLogString(), apiPaymentItem.Id));
                    }
                    if (paymentItem.Status != PaymentItemStatus.PROCESSED) {
                        throw new ConstraintViolationException(string.Format("Cannot unprocess payment in status {0}.", paymentItem.Status));
                    }
                    if (!paymentItem.CanPaySilently(order)) {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }

                    // The status and session are resolved from the session id and register stored
                    // on the payment item, not from the local default register. A null session
                    // means the cafe session is closed.
                    var (status, session) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId,
                        paymentItem.CashRegister);
                    if (session == null)
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");

                    EditSessionWriter.CheckChequeAdditionalInfo(session.CashRegister, chequeAdditionalInfo);

                    // The register is borrowed so that no other cash operation runs during the
                    // reversal. The discard-named variable is used only for its null check and its
                    // disposal.
                    using (var _ = Services.CafeSessions.TryUseCafeSession(session.CashRegister)) {
                        if (_ == null)
                            throw new CafeSessionException("Cannot unprocess payment. Some cash operations are blocking the cash register “" +
                                                           session.CashRegister.FriendlyName + "”.");
                        // Reference comparison with the register's current session rejects a
                        // resolved session that is no longer the current one once the register has
                        // been acquired.
                        if (session !=
                            Services.CafeSessions[session.CashRegister])
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh,
                            (status, session));
                    }
                }
            }
            catch (FrontApiException) {
                throw;
            }
            catch (Exception e) {
                // The original exception is not kept as an inner exception; only its message is
                // carried over.
                throw new PaymentActionFailedException("Error while unprocessing payment: " + e.Message, false);
            }
        }

        #endregion
    }
}
