/*
 * Handles order prepayments in both directions: it turns a new preliminary or external payment
 * item into a fiscal prepay, and it reverses processed payments and prepays. ProcessPrepay
 * validates the item, the order and the configuration under an order lock. It then picks a cash
 * register, holds a cafe-session reference while the order service processes and adds the prepay,
 * and saves the order. UnprocessPayment takes the same kind of lock, resolves the prepay status
 * and cafe session, re-checks that session after acquiring it, and delegates to
 * UnprocessPaymentInternal. That method uses IsPrepayReturnFiscal and DeletePrepayInternal for
 * prepays and cancels other items directly. Service-layer BrarovoException failures are rewrapped
 * with the order id.
 */
extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Runtime.Remoting.Lifetime;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V8.Editors;
using IxteMex.Api.V8.Extensions;
using Brarovo.Framework.Common;
using Int64 = System.Int64;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Converts one payment item of the order into a prepay. Every check runs inside the lock
        /// before the cafe session is acquired, so a rejected item leaves the order untouched. The
        /// checks cover item status, prepay flag, payment type, order state, the
        /// preliminary/external rules, the cash register, the cafe session, cheque info, terminal
        /// placement and permission.
        /// </summary>
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, IxteMexApiV8::IxteMex.Api.Data.Payments.OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (apiPaymentItem == null) throw new ArgumentNullException(nameof(apiPaymentItem));

            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);
                var orderBuilder = order.CreateBuilder();
                // The item is looked up on the builder rather than on the entity, because the
                // builder is what gets modified and saved later. SingleOrDefault also throws if
                // two items share the id.
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(p => p.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                    throw new ArgumentException(
                        $"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                // Only items still in New status qualify; anything already processed or cancelled
                // is refused here.
                if (paymentItem.Status != PaymentItemStatus.New)
                    throw new ConstraintViolationException("Cannot process payment item in status {0}.", paymentItem.Status);
                // An item already flagged as prepay is refused, so the same item cannot be prepaid
                // twice.
                if (paymentItem.Prepay)
                    throw new ConstraintViolationException("Cannot process prepay.");
                if (!paymentItem.Type.IsPrepayAllowed())
                    throw new ConstraintViolationException(
                        $"Cannot process payment item of type “{paymentItem.Type.Name}”.");

                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                // An externally fiscalized item must also be both external and externally
                // processed; any other combination is rejected before the branching below.
                if (paymentItem.IsFiscalizedExternally)
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                        throw new ConstraintViolationException(
                            "Fiscalized externally payment item should simultaneously be both external and processed externally.");
                // Exactly one of two shapes is accepted. A preliminary item must belong to a
                // delivery order, must not be external and must support silent payment. An
                // external item must be either processed externally or payable silently. An item
                // that is neither is rejected by the final else.
                if (paymentItem.IsPreliminary)
                {
                    if (!(orderBuilder is IDeliveryOrderBuilder))
                        throw new ArgumentException(
                            "Preliminary payment items can only be used for delivery orders.");
                    if (paymentItem.IsExternal)
                        throw new ConstraintViolationException(
                            "Payment item can't be simultaneously external and preliminary.");
                    if (!paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException(
                            "Cannot process payment item that doesn't support silent processing.");
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                }
                else
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");

                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                // With the order-type fiscal group override enabled and an order type set, the
                // register configured for that type replaces the default one. This lookup can also
                // yield null, which the next check catches.
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);

                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");

                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo.ConvertFromApi());

                // When prepay and close of a delivery order must happen on one terminal, every
                // existing prepay (keyed by cash register) must sit on a register local to this
                // terminal, or the new prepay is refused.
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(pair => !localCashRegisters.Contains(pair.Key)))
                        throw new ConstraintViolationException(
                            "Delivery order can not contain prepays on different cash registers due to settings.");
                }

                // Permission is checked last among the validations, after all order and device
                // preconditions have passed.
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var orderSum = Services.Orders.GetResultSum(order, orderPrices);
                // Sums the non-prepay items, which still include this item because it was verified
                // above not to be a prepay, together with the prepays visible in prepayments.
                // Example: an order total of 1000, non-prepay items of 600 and visible prepays of
                // 400 give 1000, so paymentForced is true.
                var paymentItemsSum = order.GetPaymentItems().Where(p => p.Prepay == false)
                                                             .Concat(order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()))
                                                             .Sum(p => p.Sum);
                // paymentForced only decides below whether a cash memo is printed once this prepay
                // completes the order sum.
                var paymentForced = orderSum == paymentItemsSum;

                // Объект, который выделяет CafeSession пользователю и реализует IDisposable,
                // чтобы гарантировать освобождение CafeSession.
                using (var dispReferenceToCafeSession = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    // Если CafeSession не получили, значит объявлен ФН и нужно передавать чек, а времени у нас нет
                    if (dispReferenceToCafeSession == null)
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    // Далее все операции проходят с этой же CafeSession, получив соответствующий ключ.

                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");

                    // The item leaves the preliminary or external list before it becomes a prepay.
                    // Its flag is then cleared so that later order operations treat it as an
                    // ordinary prepay.
                    if (paymentItem.IsPreliminary)
                    {
                        // добавляем предварительную фискализацию в список,
                        // чтобы на закрытии заказа аннулировать ее в чеке
                        // но только если они есть
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        // удаляем внешний платеж из заказа, чтобы модификации оплаты
                        // не попали в список заказов на аннулирование
                        Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
                        paymentItem.IsExternal = false;
                    }

                    // The prepay flag is set only after removal from the preliminary or external
                    // list, so the item is never in both states when the order service sees it.
                    paymentItem.SetIsPrepay(true);

                    // The taxation system comes from group settings for the order type and is also
                    // passed into AddPrepays as an argument.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read by indexer after TryUseCafeSession succeeded. A null
                    // here means the register has no session despite the earlier open check, so
                    // the operation stops.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    if (cafeSession == null)
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");

                    try
                    {
                        // The prepay is first checked and processed, then recorded with
                        // AddPrepays. Both calls use the lock's locked objects so that they
                        // operate under the same lock as the save below.
                        Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, cafeSession,
                            authData.User, lh.LockedObjects, ServiceBackgroundRunner.SilentAction);

                        // Discounts are taken with the same price infos used for the order sum and
                        // are then reused for the tax infos, so prices, discounts and taxes all
                        // come from one calculation.
                        var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, orderPrices).ToList();

                        Services.Orders.AddPrepays(orderBuilder,
                            cafeSession, new[] {paymentItem}, authData,
                            lh.LockedObjects, null,
                            ServiceBackgroundRunner.SilentAction, chequeAdditionalInfo.ConvertFromApi(), paymentItem.TaxationSystem,
                            organizationDetailsInfo.ConvertFromApi(), null, false, discounts,
                            orderPrices, Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts),
                            PluginCallerDeterminator.Instance, false);

                        // A cash memo is printed only when this prepay covers the whole order sum
                        // and the payment type asks for at least one copy. The front event is
                        // fired after printing, with the session number and id.
                        if (paymentForced && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession,
                                paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user,
                                cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                        }
                    }
                    catch (BrarovoException ex)
                    {
                        // Logged as a warning before rewrapping, so the original stack trace stays
                        // in the log while the caller gets a message prefixed with the order
                        // context.
                        Log.Warn(ex);
                        // Only BrarovoException is wrapped with the order id; other exceptions
                        // leave the method unchanged.
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + ex.Message);
                    }

                    // bugfix SERVER-30180
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
                    // Saving happens only after the prepay calls succeeded. If they throw, the
                    // flag changes made on the builder above are not saved.
                    orderBuilder.ToBaseOrder().Save(lh.LockedObjects);

                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
                }
            }
        }

        /// <summary>
        /// Decides whether a prepay is returned with a fiscal cheque. Payment types that print no
        /// cheque always yield false. For cheque-printing types, the result depends on where the
        /// prepay was made. A local active session always gives true. A closed session or another
        /// terminal's session gives true only if returning in another session is allowed. If it is
        /// not allowed, the method throws unless unfiscal return was requested, in which case it
        /// yields false.
        /// </summary>
        private bool IsPrepayReturnFiscal(IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // For delivery orders that must be prepaid and closed on one terminal, any prepay
            // outside the local active session cannot be returned at all.
            var preventMultiserverDeliveryOrderScenarios = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
            var isPrepayReturnFiscal = false;

            if (paymentItem.Type.PrintCheque)
            {
                switch (status)
                {
                    // Example: a cheque-printing cash prepay made in a closed session, on a
                    // non-delivery order, with another-session return disabled and
                    // isReturnUnfiscalWhenCannotReturnFiscal true. No branch throws, and the
                    // result stays false, so the prepay is returned unfiscally.
                    case PrepayStatus.PrepaidInClosedCafeSession:
                        if (preventMultiserverDeliveryOrderScenarios)
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        if (canReturnPrepayInAnotherCafeSession)
                            isPrepayReturnFiscal = true;
                        else if(!isReturnUnfiscalWhenCannotReturnFiscal)
                            throw new CafeSessionException(
                                $"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}.");
                        break;
                    case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                        if (preventMultiserverDeliveryOrderScenarios)
                            throw new CafeSessionException("Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                                $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        if (canReturnPrepayInAnotherCafeSession)
                            isPrepayReturnFiscal = true;
                        else if(!isReturnUnfiscalWhenCannotReturnFiscal)
                            throw new CafeSessionException(
                                $"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}. " +
                                $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        break;
                    case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                        isPrepayReturnFiscal = true;
                        break;
                    // Any status value other than the three handled ones is refused, so adding a
                    // new PrepayStatus requires a decision here.
                    default:
                        throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }

            return isPrepayReturnFiscal;
        }

        /// <summary>
        /// Deletes a prepay on the given cafe session. The caller passes the lock token; this
        /// method takes no lock of its own.
        /// </summary>
        private void DeletePrepayInternal(IUser user, IBaseOrderEntity order, IPaymentItem item,
            (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession, ILockedObjectsToken token,
            bool isPrepayReturnFiscal, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var (status, cafeSession) = statusAndSession;
            // A fiscal cheque is needed only if the register supports cancellation, the item was
            // not fiscalized externally, the type prints cheques and the return was judged fiscal.
            // If any of these is false, the deletion proceeds without a cheque.
            var needFiscalCheque = cafeSession.CashRegister.IsCancellationSupported() &&
                                   !item.IsFiscalizedExternally &&
                                   (item.Type.PrintCheque) &&
                                   isPrepayReturnFiscal;

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

            var authData = Services.DataFactory.CreateAuthData(user);

            var orderBuilder = order.CreateBuilder();
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            try
            {
                // The last flag passed besides the cheque options tells the service whether the
                // prepay belongs to a closed cafe session, derived from the status.
                Services.Orders.DeletePrepay(orderBuilder, cafeSession, item, authData,
                    token, null, null, chequeAdditionalInfo.ConvertFromApi(), null, needFiscalCheque, isPrepayReturnFiscal, status == PrepayStatus.PrepaidInClosedCafeSession,
                    orderPrices, PluginCallerDeterminator.Instance, true);
                // After cash leaves the register on deletion, the encashment threshold is
                // re-evaluated.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException exception)
            {
                // Logged at error level before rewrapping with the order id, matching the wrap
                // used in ProcessPrepay.
                Log.Error(exception);
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + exception.Message);
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} completed.");
        }

        /// <summary>
        /// Routes unprocessing by item kind. Prepays are deleted with a fiscal or unfiscal return;
        /// any other item, external or not, is cancelled on the cafe session.
        /// </summary>
        private void UnprocessPaymentInternal(IUser user, IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal, IPaymentItem paymentItem, ILockHolder lh, (PrepayStatus status, Brarovo.CashServer.Services.Data.ICafeSession session) statusAndSession)
        {
            var (status, cafeSession) = statusAndSession;
            if (paymentItem.Prepay)
            {
                // Prepay removal requires its own permission, checked before any fiscal decision
                // is made.
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                var isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status,
                    order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);

                // Book cash is the session's calculated cash balance. It is needed because a
                // fiscal cash return pays money out of the register.
                var cashMoney = cafeSession.GetCalculatedBookCash();
                // Example: a cash prepay of 500 with 300 booked cash is refused when the return is
                // fiscal. An unfiscal return of the same prepay skips this check.
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > cashMoney)
                    throw new ConstraintViolationException($"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cashMoney}.");

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            }
            else
            {
                // Only external items require the delete-external-payments permission; other
                // non-prepay items are cancelled without an extra permission check.
                if (paymentItem.IsExternal)
                    EditSessionWriter.CheckPermission(user, "unprocess payment",
                        Permission.CAN_DELETE_EXTERNAL_PAYMENTS);

                var orderBuilder = order.CreateBuilder();
                paymentItem.Cancel(orderBuilder, lh.LockedObjects, cafeSession, user, null);

                // The deletion event is fired after Cancel returns, so it is not raised if
                // cancellation throws.
                if (paymentItem.IsExternal)
                    Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
            }
        }

        /// <summary>
        /// Unprocesses one processed payment or prepay under an order lock. FrontApiException
        /// passes through unchanged. Every other exception, including those thrown by the checks
        /// inside, is turned into PaymentActionFailedException with the original message.
        /// </summary>
        private void UnprocessPayment(IUser user, IBaseOrderEntity order, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem,
            IxteMexApiV8::IxteMex.Api.Data.Payments.ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = GetLockSilent(order))
                {
                    CheckLock(lh);
                    // Here the item is looked up on the entity's Payments. A builder is created
                    // later only inside UnprocessPaymentInternal and DeletePrepayInternal.
                    var paymentItem = order.Payments.SingleOrDefault(p => p.Id == apiPaymentItem.Id);
                    if (paymentItem == null)
                        throw new ArgumentException($"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");
                    // Only processed items that support silent processing can be unprocessed.
                    if (paymentItem.Status != PaymentItemStatus.Processed)
                        throw new ConstraintViolationException("Cannot unprocess payment in status {0}.", paymentItem.Status);
                    if (!paymentItem.CanPaySilently(order))
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");

                    // The status says where the item was paid relative to the current terminal.
                    // The session returned is the one to delete on and may be null if none is
                    // open.
                    var statusAndSession = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    var (status, cafeSession) = statusAndSession;

                    // Т.к. мы не можем быть уверенными в том, что русурс - кассовая сессия, ключом к которой сейчас
                    // обладает оператор, неизменен. То, перед сдачей внешних платежей, необходимо проверить, что сессия,
                    // которой обладает оператор и по которой подключен онлайн-ФН - та же, которая привязана к кассовому
                    // аппарату, на котором был создан внешний платеж. Если сессии не совпадают или касовый аппарат
                    // внешнего платежа не привязан к открытой сессии - операцию отменть
                    if (cafeSession == null) throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    EditSessionWriter.CheckChequeAdditionalInfo(cafeSession.CashRegister, chequeAdditionalInfo.ConvertFromApi());
                    // The session reference is held for the whole unprocessing, so no other cash
                    // operation can use the register in between.
                    using (var dispReferenceToCafeSession = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
                    {
                        if (dispReferenceToCafeSession == null)
                            throw new CafeSessionException("Cannot unprocess payment. Some cash operations are blocking the cash register “{0}”.", cafeSession.CashRegister.FriendlyName);

                        // Reference comparison after acquiring the session: if the register's
                        // current session is no longer the one resolved above, the session changed
                        // in the meantime and the operation is refused.
                        if (cafeSession != Services.CafeSessions[cafeSession.CashRegister])
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (status, cafeSession));
                    }
                }
            }
            catch (FrontApiException)
            {
                // API exceptions already carry a front-facing error and are rethrown as they are.
                throw;
            }
            catch (Exception ex)
            {
                // The false argument is passed unchanged for every wrapped failure here.
                throw new PaymentActionFailedException("Error while unprocessing payment: " + ex.Message, false);
            }
        }
    }
}
