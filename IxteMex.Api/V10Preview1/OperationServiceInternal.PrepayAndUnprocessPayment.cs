/*
 * Handles order-level payment operations: permanent deletion of ordinary orders,
 * cancellation-deletion of delivery orders, turning a preliminary or external payment item into a
 * processed prepay, and reversing a processed payment or prepay. Each entry path takes a lock on
 * the order with GetLockSilent, confirms it with CheckLock, and runs its validation checks before
 * calling the order services. It passes the lock's LockedObjects token to those calls so they act
 * under the same lock. Prepay processing and payment unprocessing also claim a cash register's
 * cafe session with TryUseCafeSession for the length of the cash operation. UnprocessPayment feeds
 * UnprocessPaymentInternal, which uses IsPrepayReturnFiscal to decide whether a prepay return is
 * fiscal and then delegates to DeletePrepayInternal.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using DeleteOperationException = Brarovo.CashServer.Services.Exceptions.DeleteOperationException;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Api.Print;
using ChequeAdditionalInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using IPaymentItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentItem;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

        /// <summary>
        /// Processes order deletion operation.
        /// </summary>
        private void DeleteOrderAndHideItemsFromOlap(IUser user, IBaseOrderEntity order)
        {
            // Delivery orders are refused before any lock is taken; they must go through
            // CancelNewDeliveryAndHideItemsFromOlap, which records a cancel cause.
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id,
                    "Delivery orders cannot be removed. Use “{0}” method to remove them.", nameof(CancelNewDeliveryAndHideItemsFromOlap));
            }

            // The lock is held from the first check through the deletion, so the checks and the
            // delete see the same order state.
            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);
                // The reserve block applies only while the reserve still resolves; a non-empty
                // ReserveId whose reserve lookup returns null lets deletion go ahead.
                if (order.ReserveId != Guid.Empty && order.TryGetReserve() != null)
                {
                    throw new EntityUsingException(order.Id, "Order is binded to reserve and can't be deleted directly. Use “{0}” method to cancel reserve and delete order as atomic operation.", 
                        "CancelReserve");
                }
                // The false argument here matches the one used for delivery cancellation; both
                // paths run the same deletability and permanent-removal checks.
                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);
                try
                {
                    // The deletion is given the locked-objects token from the holder, so it works
                    // under the lock taken above rather than taking its own.
                    Services.Orders.DeleteOrderWithoutEvents(order, lh.LockedObjects, user, PluginCallerDeterminator.Instance);
                }
                catch (DeleteOperationException exception)
                {
                    // Service-level deletion failures are rewrapped with the order id and the
                    // original message appended after the prefix.
                    throw new EntityUsingException(order.Id, "Can't delete order. " +
                        exception.Message);
                }
            }
        }

        /// <summary>
        /// Cancels the operation of adding a new order and its hiding from Reports.
        /// </summary>
        private void CancelNewDeliveryAndHideItemsFromOlap(IUser user, IDeliveryOrderEntity order, IDeliveryCancelCause cancelCause)
        {
            // A deleted cancel cause is rejected before locking, so no lock is taken for an
            // unusable cause.
            if (cancelCause.Deleted)
            {
                throw new CannotUseInactiveEntityException(cancelCause.Id, "DeliveryCancelCause");
            }
            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);
                // The delivery-specific cancel check runs first, then the same two deletion checks
                // that ordinary orders go through.
                CheckDeliveryCanBeCanceled(order, user);
                CheckOrderCanBeDeleted(order, user, false);
                CheckOrderCanBePermanentRemove(order);

                // Cancellation parameters carry the cause and the current local time; the second
                // argument is passed as null.
                var cancellationParams = new DeliveryCancellationParams(cancelCause, null, DateTime.Now);
                try
                {
                    // This is the same deletion call as for ordinary orders, with the cancellation
                    // parameters added as the extra argument.
                    Services.Orders.DeleteOrderWithoutEvents(order, lh.LockedObjects, user, PluginCallerDeterminator.Instance, cancellationParams);
                }
                catch (DeleteOperationException exception)
                {
                    throw new EntityUsingException(order.Id, "Can't delete order. " +
                        exception.Message);
                }
            }
        }

        /// <summary>
        /// Processes processing prepay operation.
        /// </summary>
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            // Only the order and the API payment item are null-checked; chequeAdditionalInfo and
            // organizationDetailsInfo are passed straight to ConvertFromApi further down.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (apiPaymentItem == null)
                throw new ArgumentNullException(nameof(apiPaymentItem));

            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);
                // The payment item is looked up on the builder rather than the order, so the flag
                // changes made to it below belong to the builder that is saved at the end.
                var orderBuilder = order.CreateBuilder();
                // SingleOrDefault throws if two items share the id; no match gives the
                // ArgumentException below.
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                    throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain payment item ({2}).", order.Number, order.Id, apiPaymentItem.Id));
                // Only an item that is still New and not already a prepay can be processed, and
                // its payment type must allow prepay.
                if (paymentItem.Status != PaymentItemStatus.New)
                    throw new ConstraintViolationException(string.Format("Cannot process payment item in status {0}.", paymentItem.Status));
                if (paymentItem.Prepay)
                    throw new ConstraintViolationException("Cannot process prepay.");
                if (!paymentItem.Type.IsPrepayAllowed())
                    throw new ConstraintViolationException(string.Format("Cannot process payment item of type “{0}”.", paymentItem.Type.Name));
                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

                // An externally fiscalized item is accepted only if it is both external and
                // processed externally.
                if (paymentItem.IsFiscalizedExternally)
                {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                }

                // An item is accepted as one of two kinds. A preliminary item must belong to a
                // delivery order, must not be external and must support silent payment. An
                // external item must be processed externally or support silent payment. An item
                // that is neither is refused.
                if (paymentItem.IsPreliminary)
                {
                    if (!(orderBuilder is IDeliveryOrderBuilder))
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    if (paymentItem.IsExternal)
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    if (!paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(orderBuilder))
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                }
                else
                {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }

                // The default register is used unless the group allows fiscal group override by
                // order type and the order has a type; then the register mapped to that type
                // replaces it, and may be null.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
                {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }
                // The null check covers both the missing default register and an order type with
                // no mapped register.
                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");
                // The chosen register must have an open cafe session before any cash work is
                // attempted.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.",
                        cashRegister.Id);
                }

                // Cheque details are validated against the register actually chosen, not
                // necessarily the default one.
                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // When delivery orders may not be prepaid and closed on different terminals, every
                // register already holding a prepay for the order must be one of this machine's
                // registers. One prepay on a foreign register blocks the new prepay.
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegister = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(pi => !localCashRegister.Contains(pi.Key)))
                        throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
                }

                // The permission check comes after all state checks, so a state error is reported
                // before a missing permission.
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                // Prices, discounts and taxes are computed in sequence, each from the previous
                // ones; discounts are materialized because they are used again for taxes, the
                // result sum and AddPrepays.
                var prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                var discounts = Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices).ToList();
                var taxes = Services.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, prices, discounts);
                var resultSum = Services.Orders.GetResultSum(order, prices, discounts, taxes);
                // This sum is taken from the order, not the builder, so it reflects the items
                // before this item is converted. It adds preliminary items, external items not
                // processed internally, processed items and prepays visible in prepayments.
                var resultItemsSumExcludingOuter = order.GetPaymentItems()
                                                        .Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() ||
                                                                    p.Status == PaymentItemStatus.Processed)
                                                        .Concat(order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()))
                                                        .Sum(p => p.Sum);
                // For example, with a result sum of 1000 and one preliminary item of 1000, the
                // sums match and the flag is true; it later decides whether a cash memo is
                // printed.
                var allNonVisiblePrepays = resultSum == resultItemsSumExcludingOuter;

                // Null means another cash operation holds the register; when non-null, disposing
                // at the end of the block releases the claim.
                using (var useCafeSessionDisposable = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (useCafeSessionDisposable == null)
                    {
                        throw new CafeSessionException(
                            "Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }

                    Log.Debug(
                        $"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()}...");
                    // The item is first removed from its preliminary or external list and its flag
                    // cleared, so afterwards it counts only as a prepay.
                    if (paymentItem.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder)orderBuilder, paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(orderBuilder, paymentItem);
                        paymentItem.IsExternal = false;
                    }
                    paymentItem.SetIsPrepay(true);
                    // The taxation system comes from group settings for the order type and is
                    // passed again to AddPrepays.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);

                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read again from the cafe session service under the register
                    // claim and must not be null.
                    var session = Services.CafeSessions[cashRegister];
                    if (session == null)
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");

                    try
                    {
                        // Checking and processing run first, then the prepay is added. Both use
                        // the same locked token and the silent background action.
                        Services.Orders.CheckAndProcessPrepay(orderBuilder, paymentItem, session, authData.User, lh.LockedObjects, ServiceBackgroundRunner.SilentAction);
                        Services.Orders.AddPrepays(orderBuilder,
                                session,
                                new[] { paymentItem },
                                authData,
                                lh.LockedObjects,
                                null,
                                ServiceBackgroundRunner.SilentAction,
                                chequeAdditionalInfo.ConvertFromApi(),
                                paymentItem.TaxationSystem,
                                organizationDetailsInfo.ConvertFromApi(),
                                guestId: paymentItem.GuestId,
                                preferDetailed: false,
                                discounts: discounts,
                                orderPrices: prices,
                                orderTaxes: taxes,
                                determinator: PluginCallerDeterminator.Instance,
                                suggestRepeatOnError: true);
                        // A cash memo is printed only when the flag computed above is true and the
                        // payment type asks for at least one copy; that count is the number of
                        // copies, and the event fires after printing.
                        if (allNonVisiblePrepays && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(orderBuilder, session, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, session.CashRegister, session.Number, session.Id);
                        }
                    }
                    catch (BrarovoException exception)
                    {
                        // On failure the warning is logged and the error rewrapped with the order
                        // id; the builder is not saved in this case.
                        Log.Warn(exception);
                        throw new EntityUsingException(order.Id,
                                                        "Can't process prepay for order. " +
                                                        exception.Message);
                    }
                    // Clearing the failed-prepay register marker happens only after the prepay
                    // succeeded, because any BrarovoException above is rethrown before this
                    // point; the builder is then saved under the same lock token.
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;
                    orderBuilder.ToBaseOrder().Save(lh.LockedObjects);

                    Log.Debug(
                        $"Processing of prepay (id={paymentItem.Id}, sum={paymentItem.Sum}) of payment type {paymentItem.Type.Name} ({paymentItem.Type.Id}) for order {order.ToLogString()} completed.");
                }
            }
        }

        /// <summary>
        /// Returns whether a prepay return should be fiscal. Payment types that do not print
        /// cheques always give false. Read-only mode means a delivery order when prepay and close
        /// on different terminals is not allowed.
        /// </summary>
        private bool IsPrepayReturnFiscal(Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, PrepayStatus status, bool isDeliveryOrder, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            var readOnlyMode = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            var canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
            var result = false;
            if (paymentItem.Type.PrintCheque)
            {
                switch (status)
                {
                    // Closed session: read-only mode throws; if returns in another cafe session
                    // are allowed the return is fiscal; otherwise it is unfiscal (false) when the
                    // caller allows that, else it throws.
                    case PrepayStatus.PrepaidInClosedCafeSession:
                        if (readOnlyMode)
                        {
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        }

                        if (canReturnPrepayInAnotherCafeSession)
                        {
                            result = true;
                        }
                        else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(string.Format(
                                "Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {0} is {1}.",
                                nameof(isReturnUnfiscalWhenCannotReturnFiscal), false));
                        }
                        break;
                    // Same rules as the closed-session case, but the messages name the item's
                    // register so the user can switch to it; the null-conditional guards a missing
                    // register.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                        if (readOnlyMode)
                        {
                            throw new CafeSessionException("Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                                string.Format("Use cash register: #{0} “{1}”.",
                                    paymentItem.CashRegister?.Number, paymentItem.CashRegister?.FriendlyName));
                        }

                        if (canReturnPrepayInAnotherCafeSession)
                        {
                            result = true;
                        }
                        else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(string.Format(
                                "Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {0} is {1}. ",
                                nameof(isReturnUnfiscalWhenCannotReturnFiscal), false) +
                                string.Format("Use cash register: #{0} “{1}”.", paymentItem.CashRegister?.Number,
                                    paymentItem.CashRegister?.FriendlyName));
                        }
                        break;
                    // A prepay made in the active session on this terminal is always returned
                    // fiscally.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                        result = true;
                        break;
                    // Any other status throws, so new enum members must be handled here
                    // explicitly.
                    default:
                        throw new NotSupportedException(string.Format("Prepay status {0} is not supported.", status));
                }
            }
            return result;
        }
        
        /// <summary>
        /// Takes no lock of its own; it relies on the token passed by the caller, which holds the
        /// order lock.
        /// </summary>
        private void DeletePrepayInternal(IUser user, IBaseOrderEntity order, Brarovo.CashServer.Services.Data.IPaymentItem item, (PrepayStatus, ICafeSession) statusAndSession, ILockedObjectsToken token,
            bool isPrepayReturnFiscal, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var (status, session) = statusAndSession;

            // The item-level fiscal flag is stricter than isPrepayReturnFiscal. It also needs a
            // register that supports cancellation and an item that was not fiscalized externally.
            // Both flags go to DeletePrepay.
            var returnItemFiscal = session.CashRegister.IsCancellationSupported() &&
                !item.IsFiscalizedExternally &&
                    item.Type.PrintCheque && isPrepayReturnFiscal;

            Log.Debug(
                $"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");
            var authData = Services.DataFactory.CreateAuthData(user);
            var orderBuilder = order.CreateBuilder();
            // Order status and fiscalization state are checked on the fresh builder before any
            // prices are computed.
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            var prices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            try
            {
                // The boolean after the two fiscal flags tells the service whether the prepay was
                // made in a closed cafe session.
                Services.Orders.DeletePrepay(orderBuilder, session, item, authData, token, null, null, chequeAdditionalInfo.ConvertFromApi(), null,
                    returnItemFiscal, isPrepayReturnFiscal,
                    status == PrepayStatus.PrepaidInClosedCafeSession, prices,
                    determinator: PluginCallerDeterminator.Instance, suggestRepeatOnError: true);
                // The encashment check runs only after a successful deletion and sits inside the
                // try, so its failures are rewrapped as well.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException exception)
            {
                // Failures are logged at error level, unlike prepay processing, and rewrapped with
                // the order id.
                Log.Error(exception);
                throw new EntityUsingException(order.Id,
                    "Cannot unprocess payment for order. " + exception.Message);
            }
            Log.Debug(
                $"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }

        /// <summary>
        /// Prepays go through the fiscal decision and prepay deletion; other items are cancelled
        /// directly on a builder with the caller's lock token and session.
        /// </summary>
        private void UnprocessPaymentInternal(IUser user, IBaseOrderEntity order, ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal, Brarovo.CashServer.Services.Data.IPaymentItem paymentItem, ILockHolder lh,
            (PrepayStatus, ICafeSession) statusAndSession)
        {
            var (status, session) = statusAndSession;
            
            if (paymentItem.Prepay)
            {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);
                
                var isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);
                // For cash payment types with a fiscal return, the sum must not exceed the
                // session's calculated book cash; for example, a 500 prepay with 300 in the
                // register is refused.
                var bookCash = session.GetCalculatedBookCash();
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > bookCash)
                {
                    throw new ConstraintViolationException(
                        string.Format("Deleting prepay sum {0} cannot be more than cash money in the cash register {1}.", paymentItem.Sum,bookCash));
                }

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            }
            else
            {
                // Only external items need an extra permission here; ordinary non-prepay items are
                // cancelled without a permission check in this method.
                if (paymentItem.IsExternal)
                {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }

                var orderBuilder = order.CreateBuilder();
                // After cancelling, a deleted-external-payment event is fired only for external
                // items.
                paymentItem.Cancel(orderBuilder, lh.LockedObjects, session, user);
                if (paymentItem.IsExternal)
                {
                    Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
                }
            }
        }

        /// <summary>
        /// Entry point for reversing a payment. Exceptions of type FrontApiException propagate
        /// unchanged, and any other exception becomes a PaymentActionFailedException carrying its
        /// message.
        /// </summary>
        private void UnprocessPayment(IUser user, IBaseOrderEntity order, IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = GetLockSilent(order))
                {
                    CheckLock(lh);
                    // The item is looked up on the order's Payments, not on a builder; no match
                    // raises an ArgumentException, which the outer handler converts.
                    var paymentItem = order.Payments.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                    if (paymentItem == null)
                    {
                        throw new ArgumentException(string.Format("Order {0} doesn't contain payment ({1}).", order.ToLogString(), apiPaymentItem.Id));
                    }
                    // Only processed items can be reversed, and only if they support silent
                    // processing.
                    if (paymentItem.Status != PaymentItemStatus.Processed)
                    {
                        throw new ConstraintViolationException(string.Format("Cannot unprocess payment in status {0}.", paymentItem.Status));
                    }
                    if (!paymentItem.CanPaySilently(order))
                    {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }
                    // The status and session are resolved from the session and register where the
                    // item was originally paid; a null session means that session is closed.
                    var (status, session) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    if (session == null)
                    {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }

                    // Cheque details are validated against the register of that original session.
                    EditSessionWriter.CheckChequeAdditionalInfo(session.CashRegister, chequeAdditionalInfo);

                    using (var useCafeSessionDisposable = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
                    {
                        if (useCafeSessionDisposable == null)
                            throw new CafeSessionException(
                                String.Concat("Cannot unprocess payment. Some cash operations are blocking the cash register “", session.CashRegister.FriendlyName, "”."));

                        // After the claim, the session must still be the register's current one;
                        // if it was closed or replaced between lookup and claim, the operation is
                        // refused.
                        if (session != Services.CafeSessions[session.CashRegister])
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (status, session));
                    }
                }
            }
            catch (FrontApiException)
            {
                // Rethrowing keeps FrontApiException instances out of the generic handler below.
                throw;
            }
            catch (Exception exception)
            {
                // The false argument is passed unchanged to PaymentActionFailedException for every
                // converted failure.
                throw new PaymentActionFailedException($"Error while unprocessing payment: {exception.Message}", false);
            }
        }
        #endregion
    }
}
