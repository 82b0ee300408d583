/*
 * Turns a new preliminary or external payment item of an order into a processed prepay, and
 * reverses processed payments and prepays. ProcessPrepay checks the item, order, cash register and
 * permission while holding the order lock and a cafe-session reservation. It then hands the item
 * to the order service, which processes and adds it as a prepay, may print a cash memo, and saves
 * the order. UnprocessPayment takes the same kinds of lock, finds the prepay status and cafe
 * session, and calls UnprocessPaymentInternal. For prepays, that method asks IsPrepayReturnFiscal
 * whether the return is fiscal and then calls DeletePrepayInternal; other payment items are
 * cancelled.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontEvents;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using Brarovo.Data.Model;
using IxteMex.Localization;
using Brarovo.CashServer.Services.Config;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Printing;
using Brarovo.CashServer.Services.Orders;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Security;
using Brarovo.Data.DefaultValues;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using IPaymentItem = IxteMex.Api.Data.Payments.IPaymentItem;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10 {
    /// <summary>
    /// Internal implementation of some API operations.
    /// </summary>

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// The apiPaymentItem is used only for its Id; the matching item is looked up in the order
        /// builder. All checks run before the item is changed, so a rejected call leaves the item
        /// as it was.
        /// </summary>
        private void ProcessPrepay(
            IUser user,
            IBaseOrderEntity order,
            IPaymentItem apiPaymentItem,
            ChequeAdditionalInfo chequeAdditionalInfo,
            OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (apiPaymentItem == null)
            {
                throw new ArgumentNullException(nameof(apiPaymentItem));
            }

            // The lock is taken silently and then checked. Its LockedObjects are passed to every
            // service call and to Save, so all changes happen under this one lock.
            using (var lk = GetLockSilent(order))
            {
                CheckLock(lk);
                var orderBuilder = order.CreateBuilder();
                // SingleOrDefault throws if two items share the id; a null result means the order
                // has no such item.
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(pi => pi.Id == apiPaymentItem.Id);

                if (paymentItem == null)
                {
                    throw new ArgumentException($"Order №{order.Number} ({order.Id}) doesn't contain payment item ({apiPaymentItem.Id}).");
                }

                // Only a New item that is not already a prepay, and whose type allows prepay, can
                // go on.
                if (paymentItem.Status != PaymentItemStatus.New)
                {
                    throw new ConstraintViolationException($"Cannot process payment item in status {paymentItem.Status}.");
                }

                if (paymentItem.Prepay)
                {
                    throw new ConstraintViolationException("Cannot process prepay.");
                }

                if (!paymentItem.Type.IsPrepayAllowed())
                {
                    throw new ConstraintViolationException($"Cannot process payment item of type “{paymentItem.Type.Name}”.");
                }

                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                // An item fiscalized externally must also be both external and processed
                // externally, or it is rejected.
                if (paymentItem.IsFiscalizedExternally)
                {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                    {
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                    }
                }

                // Exactly one path is taken. A preliminary item must belong to a delivery order,
                // must not be external and must support silent payment. An external item passes if
                // it is processed externally or supports silent payment. For example, an external
                // item with IsProcessedExternally false and CanPaySilently true passes. An item
                // that is neither preliminary nor external is rejected.
                if (paymentItem.IsPreliminary)
                {
                    if (!(orderBuilder is IDeliveryOrderBuilder))
                    {
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    }

                    if (paymentItem.IsExternal)
                    {
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    }

                    if (!paymentItem.CanPaySilently(orderBuilder))
                    {
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                    }
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
                    {
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                    }
                }
                else
                {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }

                // The default register is used unless the group setting is ORDER_TYPE and the
                // order has a type. In that case the group's register for that order type replaces
                // it, and it may be null, which the next check rejects.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;

                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
                {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }

                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }

                // The session is checked as open here before the reservation; it is read again
                // once the reservation is held.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException($"Cafe session is closed on cash register {cashRegister.Id}.");
                }

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // For delivery orders, when the config forbids prepaying and closing on different
                // terminals, the key of every existing prepay entry must be one of this terminal's
                // local cash registers.
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;

                    if (order.GetPrepayDictionary().Any(pair => !localCashRegisters.Contains(pair.Key)))
                    {
                        throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }

                // The permission check comes after all the order and register checks, so those
                // errors are reported first.
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                // The fixed prices are computed once. They are reused for the result sum, the
                // discounts and the taxes, so all of them rest on the same prices.
                var fixedPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var receiptSum = Services.Orders.GetResultSum(order, fixedPrices);
                // The payment sum adds processed and new payment items to processed prepays. The
                // item being converted is still New, so it is counted. Example: receipt 1000, a
                // processed item of 400 and this new item of 600 give 1000, so a cash memo is
                // required.
                var paymentSum = order
                    .GetPaymentItems()
                    .Where(pi =>
                        pi.Status == PaymentItemStatus.Processed ||
                        pi.Status == PaymentItemStatus.New)
                    .Concat(order.GetPrepayItems().Where(pi => pi.Status == PaymentItemStatus.Processed))
                    .Sum(pi => pi.Sum);
                var isCashMemoPrintingRequired = receiptSum == paymentSum;

                // TryUseCafeSession returns null when other cash operations hold the register. The
                // token is released only when the using block ends, so the register stays reserved
                // until after the order is saved.
                using (var cafeSessionToken = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cafeSessionToken == null)
                    {
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);
                    }

                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");

                    // The item is first removed from its preliminary or external state and its
                    // flag is cleared, so it is neither of those once it is marked as a prepay.
                    if (paymentItem.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder) orderBuilder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
                        paymentItem.IsExternal = false;
                    }

                    paymentItem.SetIsPrepay(true);
                    // The taxation system comes from the group settings for the order type and is
                    // later passed to AddPrepays.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    var cafeSession = Services.CafeSessions[cashRegister];

                    // The session is read again while the reservation is held and must not be null
                    // at this point.
                    if (cafeSession == null)
                    {
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");
                    }

                    // Any BrarovoException from processing, adding the prepay or printing is
                    // logged as a warning and rethrown as EntityUsingException with the order id.
                    // In that case Save below is never reached.
                    try
                    {
                        // CheckAndProcessPrepay runs before discounts are taken, so the discounts
                        // and taxes passed to AddPrepays are computed after it.
                        Services.Orders.CheckAndProcessPrepay(
                            orderBuilder,
                            paymentItem,
                            cafeSession,
                            authData.User,
                            lk.LockedObjects,
                            ServiceBackgroundRunner.SilentAction);

                        var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, fixedPrices).ToList();

                        Services.Orders.AddPrepays(
                            orderBuilder,
                            cafeSession,
                            new[]
                            {
                                paymentItem
                            },
                            authData,
                            lk.LockedObjects,
                            null,
                            ServiceBackgroundRunner.SilentAction,
                            chequeAdditionalInfo.ConvertFromApi(),
                            paymentItem.TaxationSystem,
                            organizationDetailsInfo.ConvertFromApi(), 
                            guestId: paymentItem.GuestId,
                            preferDetailed: false,
                            discounts: discounts, 
                            orderPrices: fixedPrices,
                            orderTaxes: Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, fixedPrices, discounts),
                            determinator: PluginCallerDeterminator.Instance,
                            suggestRepeatOnError: true);
                        // A cash memo is printed only when the payments cover the receipt sum
                        // exactly and the payment type has at least one copy configured. A front
                        // event is fired after printing.
                        if (isCashMemoPrintingRequired && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister, cafeSession.Number, cafeSession.Id);
                        }
                    }
                    catch (BrarovoException ex)
                    {
                        Log.Warn(ex);
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + ex.Message);
                    }

                    // A successful prepay resets the failed-prepay register id to Guid.Empty. The
                    // order is then saved with the same locked objects.
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
                    orderBuilder.ToBaseOrder().Save(lk.LockedObjects);

                    Log.Debug($"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
                }
            }
        }

        /// <summary>
        /// Returns true when the prepay should be returned fiscally. It returns false when the
        /// payment type prints no cheque, or when the caller accepts an unfiscal return that
        /// another-session rules would forbid. For each status it throws where the return is not
        /// allowed at all.
        /// </summary>
        private bool IsPrepayReturnFiscal(
            Brarovo.CashServer.Services.Data.IPaymentItem paymentItem,
            PrepayStatus status,
            bool isDeliveryOrder,
            bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // True for delivery orders when the config forbids prepaying and closing on different
            // terminals. A prepay from a closed session or another terminal then cannot be
            // returned here at all.
            bool isEachTerminalIsHost = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            bool isCanReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
            bool isReturnPrepayFiscalByNewSettings = false;

            if (paymentItem.Type.PrintCheque)
            {
                switch (status)
                {
                    // Closed session: throws for a delivery order under the terminal restriction.
                    // Otherwise it is fiscal if returns in another session are allowed. Failing
                    // that, it stays unfiscal (false) only if the caller allowed it, and otherwise
                    // throws. Example: non-delivery order, another-session returns disallowed,
                    // unfiscal allowed gives false.
                    case PrepayStatus.PrepaidInClosedCafeSession:
                        if (isEachTerminalIsHost)
                        {
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        }
                        if (isCanReturnPrepayInAnotherCafeSession)
                        {
                            isReturnPrepayFiscalByNewSettings = true;
                        }
                        else if (isReturnUnfiscalWhenCannotReturnFiscal == false)
                        {
                            throw new CafeSessionException($"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}.");
                        }
                        break;
                    // Another terminal's active session follows the same rules as a closed
                    // session. The error names the register the prepay was made on so the user can
                    // go there.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                        if (isEachTerminalIsHost)
                        {
                            throw new CafeSessionException("Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                                                           $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        if (isCanReturnPrepayInAnotherCafeSession)
                        {
                            isReturnPrepayFiscalByNewSettings = true;
                        }
                        else
                        {
                            if (isReturnUnfiscalWhenCannotReturnFiscal == false)
                            {
                                throw new CafeSessionException($"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {false}. "  +
                                                               $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                            }
                        }
                        break;
                    // A prepay made in the active session on this terminal is always returned
                    // fiscally.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                        isReturnPrepayFiscalByNewSettings = true;
                        break;
                    default:
                        throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }

            return isReturnPrepayFiscalByNewSettings;
        }

        /// <summary>
        /// Deletes one prepay under a lock token the caller already holds, using the session chosen
        /// by the caller. Before deleting, it checks that the order is open and has no
        /// fiscalization error.
        /// </summary>
        private void DeletePrepayInternal(
            IUser user,
            IBaseOrderEntity order,
            Brarovo.CashServer.Services.Data.IPaymentItem item,
            (PrepayStatus status, ICafeSession cafeSession) statusAndSession,
            ILockedObjectsToken token,
            bool isPrepayReturnFiscal,
            ChequeAdditionalInfo chequeAdditionalInfo)
        {
            (var status, var cafeSession) = statusAndSession;

            // The deletion is sent as a cancellation only when the register supports cancellation,
            // the item is not fiscalized externally, its type prints cheques and the return is
            // fiscal. All four must hold.
            var shouldAddNonFiscalPrint = cafeSession.CashRegister.IsCancellationSupported() &&
                                          !item.IsFiscalizedExternally &&
                                          item.Type.PrintCheque &&
                                          isPrepayReturnFiscal;

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

            var authData = Services.DataFactory.CreateAuthData(user);
            var orderBuilder = order.CreateBuilder();

            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            // Fixed prices are computed from the builder before the delete and passed along as the
            // order prices.
            var fixedPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

            try
            {
                // The closed-session flag is taken from the status and passed on. For a fiscal
                // return from another session, the service then knows the original session is
                // gone.
                Services.Orders.DeletePrepay(
                    orderBuilder,
                    cafeSession,
                    item,
                    authData,
                    token,
                    null,
                    null,
                    chequeAdditionalInfo.ConvertFromApi(),
                    fiscalTags: null,
                    isCancellation: shouldAddNonFiscalPrint,
                    isPrepayReturnFiscal: isPrepayReturnFiscal,
                    isPrepaidInClosedCafeSession: status == PrepayStatus.PrepaidInClosedCafeSession,
                    orderPrices: fixedPrices,
                    determinator: PluginCallerDeterminator.Instance,
                    suggestRepeatOnError: true);

                // After the deletion the encashment threshold is checked, because removing a
                // prepay changes the cash held in the register.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException ex)
            {
                // Service failures are logged as errors and rethrown with the order id, so the
                // completion message below is written only on success.
                Log.Error(ex);
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + ex.Message);
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }

        /// <summary>
        /// Handles a payment item that has already been checked and is processed, within the
        /// caller's order lock and register reservation. Prepays are deleted, possibly fiscally;
        /// other items are cancelled on the order builder.
        /// </summary>
        private void UnprocessPaymentInternal(
            IUser user,
            IBaseOrderEntity order,
            ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal,
            Brarovo.CashServer.Services.Data.IPaymentItem paymentItem,
            ILockHolder lh,
            (PrepayStatus status, ICafeSession cafeSession) statusAndSession)
        {
            (var status, var cafeSession) = statusAndSession;

            bool isPrepayReturnFiscal;

            if (paymentItem.Prepay)
            {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);

                // The book cash is the calculated cash held in the session's register. It limits
                // how much cash a fiscal return can pay out.
                var cash = cafeSession.GetCalculatedBookCash();

                // Only cash-type prepays returned fiscally are checked. Example: a 500 prepay with
                // 300 in the book is rejected, but the same prepay returned unfiscally skips this
                // check.
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > cash)
                {
                    throw new ConstraintViolationException($"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {cash}.");
                }

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            }
            else
            {
                // The permission is required only for external items; other non-prepay items are
                // cancelled without a permission check here.
                if (paymentItem.IsExternal)
                {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }

                var orderBuilder = order.CreateBuilder();

                paymentItem.Cancel(orderBuilder, lh.LockedObjects, cafeSession, user);

                // The deleted-external-payment event is fired after Cancel, for items still
                // flagged external.
                if (paymentItem.IsExternal)
                {
                    Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
                }
            }
        }

        /// <summary>
        /// Entry point for unprocessing. It takes the order lock, finds a Processed item that
        /// supports silent payment, resolves the prepay status and session, reserves the register
        /// and delegates. FrontApiException passes through unchanged; any other exception becomes
        /// PaymentActionFailedException carrying the original message.
        /// </summary>
        private void UnprocessPayment(
            IUser user,
            IBaseOrderEntity order,
            IPaymentItem apiPaymentItem,
            ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = GetLockSilent(order))
                {
                    CheckLock(lh);

                    // The item is looked up in the order's Payments, not in a builder. A duplicate
                    // id makes SingleOrDefault throw, and that exception is then wrapped below.
                    var paymentItem = order.Payments.SingleOrDefault(pi => pi.Id == apiPaymentItem.Id);

                    if (paymentItem == null)
                    {
                        throw new ArgumentException($"Order {order.ToLogString()} doesn't contain payment ({apiPaymentItem.Id}).");
                    }

                    if (paymentItem.Status != PaymentItemStatus.Processed)
                    {
                        throw new ConstraintViolationException($"Cannot unprocess payment in status {paymentItem.Status}.");
                    }

                    if (!paymentItem.CanPaySilently(order))
                    {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }

                    // Status and session come from the session id and register stored on the item.
                    // A null session means there is no session in which the payment can be
                    // reversed.
                    var (prepayStatus, cafeSession) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);

                    if (cafeSession == null)
                    {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }

                    EditSessionWriter.CheckChequeAdditionalInfo(cafeSession.CashRegister, chequeAdditionalInfo);

                    using (var cashRegisterLock = Services.CafeSessions.TryUseCafeSession(cafeSession.CashRegister))
                    {
                        if (cashRegisterLock == null)
                        {
                            throw new CafeSessionException("Cannot unprocess payment. Some cash operations are blocking the cash register “" + cafeSession.CashRegister.FriendlyName + "”.");
                        }

                        // The session is compared with the register's current session after the
                        // reservation is taken. If the session changed between the lookup and the
                        // reservation, the call is rejected.
                        if (cafeSession != Services.CafeSessions[cafeSession.CashRegister])
                        {
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                        }

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (prepayStatus, cafeSession));
                    }
                }
            }
            catch (FrontApiException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new PaymentActionFailedException("Error while unprocessing payment: " + ex.Message);
            }
        }
    }
}
