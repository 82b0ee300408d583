/*
 * Turns a payment item of an order into a prepay, and reverses a processed payment or prepay.
 * ProcessPrepay locks the order and checks the item, the order and the cash register. It then
 * works out the order's result sum and how much is already paid, and converts the item to a prepay
 * inside a cafe-session scope, which is where it may print a cash memo and saves the order.
 * UnprocessPayment locks the order, finds the processed item and the cafe session it was made in,
 * then calls UnprocessPaymentInternal inside that register's scope. For prepays,
 * UnprocessPaymentInternal lets IsPrepayReturnFiscal decide whether the return is fiscal before
 * DeletePrepayInternal deletes the prepay; other items are cancelled directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashRegister.Cheque;
using Brarovo.CashServer.Services.Data.CashRegister.Documents;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FiscalPrinter;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Serializables;
using Brarovo.CashServer.Services.Data.Serializables.Wrappers;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityRepositories;
using Brarovo.CashServer.Services.EntityRepositories.Statistics;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Facades;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Names;
using Brarovo.Data;
using Brarovo.Data.Menu;
using Brarovo.Data.Security;
using Brarovo.Data.Statistics;
using Brarovo.Framework;
using Brarovo.Framework.Api.Helpers;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Collections;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.GeoTaskServices;
using IxteMex.Api.Common;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IxteMex.Localization;
using APIPayments = IxteMex.Api.Data.Payments;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using CashRegisterExtensions = Brarovo.CashServer.Services.Extensions.CashRegisterExtensions;
using FrontEntityExtensions = Brarovo.CashServer.Services.Extensions.FrontEntityExtensions;
using GroupExtensions = Brarovo.CashServer.Services.Extensions.GroupExtensions;
using OrderStatsActors = Brarovo.CashServer.Services.Data.Statistics.OrderStatsActors;
using PassStatsReader = Brarovo.CashServer.Services.EntityRepositories.Statistics.PassStatsReader;
using PaymentTypeExtensions = Brarovo.CashServer.Services.Extensions.PaymentTypeExtensions;
using ChequeAdditionalInfo = IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMex.Api.Data.Payments.OrganizationDetailsInfo;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Converts a payment item in status New that is not yet a prepay into a prepay, and
        /// fiscalizes it through the order service. The whole operation runs under the order lock.
        /// </summary>
        private void ProcessPrepay(
            [NotNull] IUser user,
            [NotNull] IBaseOrderEntity order,
            [NotNull] APIPayments.IPaymentItem apiPaymentItem,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo,
            [CanBeNull] OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (apiPaymentItem == null) throw new ArgumentNullException("apiPaymentItem");

            // The lock handle lives until the end of the method. Its LockedObjects token is passed
            // to CheckAndProcessPrepay, AddPrepays and the final Save, so all of them work under
            // this same lock.
            using (var lh = GetLockSilent(order))
            {
                CheckLock(lh);

                var orderBuilder = order.CreateBuilder();
                // SingleOrDefault throws if two items share the id; a missing item yields null and
                // is rejected just below.
                var paymentItem = orderBuilder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null)
                {
                    throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain payment item ({2}).", order.Number, order.Id, apiPaymentItem.Id));
                }
                // Only a New item can be processed, it must not already be a prepay, and its
                // payment type must allow prepays.
                if (paymentItem.Status != PaymentItemStatus.New)
                {
                    throw new ConstraintViolationException(
                        string.Format("Cannot process payment item in status {0}.", paymentItem.Status));
                }
                if (paymentItem.Prepay)
                {
                    throw new ConstraintViolationException("Cannot process prepay.");
                }
                if (!paymentItem.Type.IsPrepayAllowed())
                {
                    throw new ConstraintViolationException(
                        $"Cannot process payment item of type “{paymentItem.Type.Name}”.");
                }
                EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                // An item fiscalized outside must also be both external and processed outside; any
                // other combination is rejected.
                if (paymentItem.IsFiscalizedExternally)
                {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                    {
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                    }
                }
                // The item must be exactly one of two kinds. A preliminary item is allowed only on
                // a delivery order, must not also be external, and must support silent payment. An
                // external item needs either outside processing or silent payment. An item that is
                // neither reaches the final else and is rejected.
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
                    throw new ConstraintViolationException(
                        "The payment item must be a preliminary or external.");
                }

                // Starts from the local default register. When the group overrides fiscal groups
                // by order type and the order has a type, the register mapped to that type is used
                // instead. That lookup can also give null, which the check below reports with the
                // same "default" message.
                var cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE &&
                    order.OrderType != null)
                {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }
                if (cashRegister == null)
                {
                    throw new ConstraintViolationException("Default cash register is not configured.");
                }
                // The chosen register must already have an open cafe session; the scope below is
                // taken only after this check.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                {
                    throw new ConstraintViolationException(
                        "Cafe session is closed on cash register {0}.", cashRegister.Id);
                }
                
                // Cheque additional info is validated against the register that will actually
                // print, so it must come after the override above.
                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // When settings forbid prepaying and closing a delivery order on different
                // terminals, every existing prepay key must be one of this machine's cash
                // registers. For example, one earlier prepay keyed to a register missing from
                // LocalDevices.CashRegisters makes the request fail here.
                if (order is IDeliveryOrderEntity &&
                    !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(pi => !localCashRegisters.Contains(pi.Key)))
                    {
                        throw new ConstraintViolationException(
                            "Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }
                
                // Permission is checked only after all order and register checks, so state errors
                // are reported before missing rights.
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);
                // Prices, discounts (zero ones included) and taxes are computed in sequence
                // because each takes the previous results. The same three objects are passed to
                // AddPrepays later, so fiscalization uses exactly these figures. ToList keeps the
                // discounts from being evaluated twice.
                IOrderPrices prices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
                List<IAppliedDiscountItem> appliedDiscountItems =
                    Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(orderBuilder, prices)
                        .ToList();
                IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(
                    orderBuilder, prices, appliedDiscountItems);
                var resultSum = Services.Orders.GetResultSum(order, prices, appliedDiscountItems, orderTaxes);

                // Paid sum counts preliminary items, external items not processed internally,
                // processed items, and prepay items visible in prepayments. It is taken before the
                // item is converted, so a preliminary current item is already counted through
                // IsPreliminary. Example: result sum 1000, a preliminary item of 400 and a
                // processed item of 600 give 1000, so the flag below is true.
                var paidSum =
                    order.GetPaymentItems().Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed)
                        .Concat(order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments()))
                        .Sum(p => p.Sum);

                // Captured now, before the item's flags change below, and used afterwards to
                // decide whether to print the cash memo.
                bool resultSumEqualsPaidSum = resultSum == paidSum;
                // TryUseCafeSession returns null when other cash operations hold the register; the
                // scope is kept for the whole conversion, fiscalization and save.
                using (var cashRegisterScope = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (cashRegisterScope == null)
                    {
                        throw new CafeSessionException(
                            "Cannot process payment item because some cash operations are blocking the cash register “{0}”.",
                            cashRegister.FriendlyName);
                    }
                    Log.Debug(
                        string.Format("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4}...",
                                      paymentItem.Id,
                                      paymentItem.Sum,
                                      paymentItem.Type.Name,
                                      paymentItem.Type.Id,
                                      order.ToLogString()));
                    // The item is detached from the preliminary or external collection while it
                    // still carries its flag, and only then is the flag cleared. After that it is
                    // marked as a prepay and given the group's prepay taxation system for the
                    // order type.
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
                    paymentItem.TaxationSystem =
                        Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(orderBuilder.OrderType);
                    var authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read again from the register inside the scope. A null here
                    // raises InvalidOperationException outside the try block, so it is not
                    // wrapped.
                    var cafeSession = Services.CafeSessions[cashRegister];
                    if (cafeSession == null)
                    {
                        throw new InvalidOperationException(
                            "Cafe session can't be null while payment operation");
                    }
                    // CheckAndProcessPrepay runs first and AddPrepays second, on the same builder,
                    // session and lock token. A BrarovoException from either, or from printing, is
                    // logged as a warning and rethrown as EntityUsingException carrying the order
                    // id; other exception types pass through unchanged.
                    try
                    {
                        Services.Orders.CheckAndProcessPrepay(
                            orderBuilder,
                            paymentItem,
                            cafeSession,
                            authData.User,
                            lh.LockedObjects,
                            ServiceBackgroundRunner.SilentAction);
                        Services.Orders.AddPrepays(
                            orderBuilder,
                            cafeSession,
                            new[] { paymentItem },
                            authData,
                            lh.LockedObjects,
                            silentProcess: ServiceBackgroundRunner.SilentAction,
                            chequeAdditionalInfo: chequeAdditionalInfo.ConvertFromApi(),
                            taxationSystem: paymentItem.TaxationSystem,
                            organizationDetailsInfo: organizationDetailsInfo.ConvertFromApi(), 
                            appliedDiscountItems: appliedDiscountItems,
                            prices: prices,
                            orderTaxes: orderTaxes,
                            caller: PluginCallerDeterminator.Instance);
                        
                        // The cash memo is printed only when the paid sum already matched the
                        // result sum and the payment type asks for at least one copy. That copy
                        // count is passed to the printer, and the printed event follows.
                        if (resultSumEqualsPaidSum && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(orderBuilder, cafeSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(orderBuilder, user, cafeSession.CashRegister,
                                cafeSession.Number, cafeSession.Id);
                        }
                    }
                    catch (BrarovoException e)
                    {
                        Log.Warn(e);
                        throw new EntityUsingException(order.Id,
                            "Can't process prepay for order. " + e.Message);
                    }

                    // Reached only after successful processing. The failed-prepay register id is
                    // cleared before the order is saved with the same lock token.
                    orderBuilder.CashRegisterIdPrepayFailed = Guid.Empty;

                    FrontEntityExtensions.Save(orderBuilder.ToBaseOrder(), lh.LockedObjects);
                    Log.Debug(
                        string.Format("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4} completed.",
                                      paymentItem.Id,
                                      paymentItem.Sum,
                                      paymentItem.Type.Name,
                                      paymentItem.Type.Id,
                                      order.ToLogString()));
                }
            }
        }
        
        /// <summary>
        /// Decides whether returning this prepay must be fiscal. Payment types that do not print
        /// cheques always return false without any session checks. For cheque types the prepay
        /// status chooses the case. Cross-session returns are forbidden only for delivery orders
        /// when settings bar prepaying and closing them on different terminals.
        /// </summary>
        private bool IsPrepayReturnFiscal(
            [NotNull] IPaymentItem paymentItem,
            PrepayStatus status,
            bool isDeliveryOrder,
            bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            bool crossSessionReturnsNotAllowed = isDeliveryOrder &&
                                                 !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;

            var isCanReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;
            
            bool isPrepayReturnFiscal = false;
            
            if (paymentItem.Type.PrintCheque)
            {
                switch (status)
                {
                    // Prepay from a closed session. A forbidden cross-session return throws. If
                    // cafe setup allows returns in another session, the return is fiscal.
                    // Otherwise it falls back to non-fiscal (false) only when the caller allows
                    // that, and throws when it does not.
                    case PrepayStatus.SessionClosed:
                        if (crossSessionReturnsNotAllowed)
                        {
                            throw new CafeSessionException("Prepay was made in closed cafe session. Unable to return prepay.");
                        }
                        if (isCanReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                        }
                        else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(
                                "Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {0} is {1}.".FormatWith(
                                    nameof(isReturnUnfiscalWhenCannotReturnFiscal), 
                                    false));
                        }
                        break;
                    // Same rules as a closed session, but the prepay's session is still active on
                    // another terminal; the messages name that register so the user can go there.
                    case PrepayStatus.SessionOnTargetTerminal:
                        if (crossSessionReturnsNotAllowed)
                        {
                            throw new CafeSessionException(
                                "Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                                "Use cash register: #{0} “{1}”.".FormatWith(paymentItem.CashRegister?.Number, paymentItem.CashRegister?.FriendlyName));
                        }
                        if (isCanReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                        }
                        else if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(
                                "Prepay was made in active cafe session on another terminal. " +
                                "Unable to return fiscal prepay as unfiscal when {0} is {1}. ".FormatWith(
                                    nameof(isReturnUnfiscalWhenCannotReturnFiscal),
                                    false) + 
                                "Use cash register: #{0} “{1}”.".FormatWith(paymentItem.CashRegister?.Number, paymentItem.CashRegister?.FriendlyName));
                        }
                        break;
                    // A prepay made in the current terminal's session is always returned fiscally
                    // for cheque-printing types, whatever the settings say.
                    case PrepayStatus.SessionOnCurrentTerminal:
                        isPrepayReturnFiscal = true;
                        break;
                    // Any other status value is rejected instead of silently returning false.
                    default: throw new NotSupportedException("Prepay status {0} is not supported.".FormatWith(status));
                }
            }

            return isPrepayReturnFiscal;
        }
        
        /// <summary>
        /// Deletes a prepay through the order service, using the session and status the caller
        /// already resolved and the caller's lock token.
        /// </summary>
        private void DeletePrepayInternal(
            [NotNull] IUser user,
            [NotNull] IBaseOrderEntity order,
            [NotNull] IPaymentItem item,
            (PrepayStatus status, ICafeSession session) statusAndSession,
            ILockedObjectsToken token,
            bool isPrepayReturnFiscal,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo)
        {
            var (status, cafeSession) = statusAndSession;
            // Fiscalize needs a register that supports cancellation, an item not fiscalized
            // outside, a cheque-printing type, and a fiscal return decision. PrintFiscal below
            // gets only the decision, so the two can differ: a register without cancellation
            // support with a fiscal decision gives fiscalize false and printFiscal true.
            var isFiscal = (cafeSession.CashRegister.IsCancellationSupported()
                            && !item.IsFiscalizedExternally && item.Type.PrintCheque) && isPrepayReturnFiscal;

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} started.");

            var authData = Services.DataFactory.CreateAuthData(user);
            // The open-status and fiscalization-error checks run here, after the caller has
            // already checked permission and the session's cash.
            var orderBuilder = order.CreateBuilder();
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);

            // Prices are fixed before the deletion and passed as fixedPrices, so the deletion
            // works from the current price figures.
            var prices = Brarovo.CashServer.Services.ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

            try
            {
                // The result sum is flagged as going to zero only for a prepay from a closed
                // session; the other statuses pass false.
                Services.Orders.DeletePrepay(
                    orderBuilder,
                    cafeSession,
                    item,
                    authData,
                    token,
                    null,
                    null,
                    chequeAdditionalInfo: chequeAdditionalInfo.ConvertFromApi(),
				    fiscalTags: null,
                    fiscalize: isFiscal,
                    printFiscal: isPrepayReturnFiscal,
                    resultSumGoingToBeZero: status == PrepayStatus.SessionClosed,
                    fixedPrices: prices,
                    caller: PluginCallerDeterminator.Instance);
                // The encashment limit is checked right after the deletion, inside the try block,
                // so its BrarovoException is wrapped the same way.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException e)
            {
                // Logged at error level, then rethrown as EntityUsingException that keeps the
                // order id and the original message.
                Log.Error(e);
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + e.Message);
            }

            Log.Debug($"Prepay (id={item.Id}, sum={item.Sum}) deletion for order {order.ToLogString()} by user {user.Name} ({user.Id}) completed.");
        }

        /// <summary>
        /// Chooses how to reverse an item. A prepay needs the remove-prepay permission, a fiscal
        /// decision and a cash check before deletion. A non-prepay item is cancelled on the order
        /// builder instead.
        /// </summary>
        private void UnprocessPaymentInternal(
            [NotNull] IUser user,
            [NotNull] IBaseOrderEntity order,
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo,
            bool isReturnUnfiscalWhenCannotReturnFiscal,
            [NotNull] IPaymentItem paymentItem,
            [NotNull] ILockHolder lh,
            (PrepayStatus status, ICafeSession session) statusAndSession)
        {
            var (status, cafeSession) = statusAndSession;
            
            if (paymentItem.Prepay)
            {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                var isPrepayReturnFiscal =
                    IsPrepayReturnFiscal(
                        paymentItem,
                        status,
                        order is IDeliveryOrderEntity,
                        isReturnUnfiscalWhenCannotReturnFiscal);

                // The cash limit applies only to cash payment types returned fiscally. Example:
                // deleting a 500 cash prepay when the session's calculated book cash is 300
                // throws; a non-fiscal return of the same item skips this check.
                var cashInSession = cafeSession.GetCalculatedBookCash();
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > cashInSession)
                {
                    throw new ConstraintViolationException(
                        "Deleting prepay sum {0} cannot be more than cash money in the cash register {1}.", paymentItem.Sum,
                        cashInSession);
                }

                DeletePrepayInternal(
                    user, 
                    order, 
                    paymentItem, 
                    statusAndSession, 
                    lh.LockedObjects, 
                    isPrepayReturnFiscal,
                    chequeAdditionalInfo);
            }
            else
            {
                // Only external items need the delete-external permission; other non-prepay items
                // have no permission check in this method. The deleted-external event is fired
                // after a successful Cancel.
                if (paymentItem.IsExternal)
                {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }
                var orderBuilder = order.CreateBuilder();
                 
                paymentItem.Cancel(orderBuilder, lh.LockedObjects, cafeSession, user);

                if (paymentItem.IsExternal)
                {
                    Services.FrontEvents.FireDeletedExternalPayment(orderBuilder, paymentItem, user);
                }
            }
        }

        /// <summary>
        /// Entry point for reversing a processed payment. It locks the order and validates the
        /// item, resolves the cafe session the payment was made in, and takes that register's scope
        /// before delegating.
        /// </summary>
        private void UnprocessPayment([NotNull] IUser user, [NotNull] IBaseOrderEntity order, [NotNull] APIPayments.IPaymentItem apiPaymentItem, 
            [CanBeNull] ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = GetLockSilent(order))
                {
                    CheckLock(lh);

                    // Looks the item up in order.Payments; SingleOrDefault throws on duplicate
                    // ids, and a missing item gives null.
                    var paymentItem = order.Payments.SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                    if (paymentItem == null)
                    {
                        throw new ArgumentException(
                            "Order {0} doesn't contain payment ({1}).".FormatWith(order.ToLogString(), apiPaymentItem.Id));
                    }
                    // Only processed items can be reversed, and they must support silent
                    // processing for this order.
                    if (paymentItem.Status != PaymentItemStatus.Processed)
                    {
                        throw new ConstraintViolationException(
                            string.Format("Cannot unprocess payment in status {0}.", paymentItem.Status));
                    }
                    if (!paymentItem.CanPaySilently(order))
                    {
                        throw new ConstraintViolationException("Cannot unprocess payment that doesn't support silent processing.");
                    }

                    // Status and session come from the item's own session id and cash register,
                    // not from this terminal; a null session is treated as closed.
                    var (status, paymentCafeSession) = 
                        Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(
                            paymentItem.SessionId, paymentItem.CashRegister);

                    if (paymentCafeSession == null)
                    {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }

                    // Cheque info is validated against the register of the payment's session, the
                    // one that will print any return.
                    EditSessionWriter.CheckChequeAdditionalInfo(paymentCafeSession.CashRegister, chequeAdditionalInfo);

               		// The scope is for the payment's register. Null means other cash operations
               		// hold it.
               		using (var cashRegisterScope = Services.CafeSessions.TryUseCafeSession(paymentCafeSession.CashRegister))
                	{
                        if (cashRegisterScope == null)
                        {
                            throw new CafeSessionException(
                                $"Cannot unprocess payment. Some cash operations are blocking the cash register “{paymentCafeSession.CashRegister.FriendlyName}”.");
                        }

                        // After the scope is taken, the session must still be the current one on
                        // that register; any other current session is reported as closed.
                        if (paymentCafeSession != Services.CafeSessions[paymentCafeSession.CashRegister])
                        {
                            throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                        }

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal,
                            paymentItem, lh, (status, paymentCafeSession));
                    }
                }
            }
            catch (FrontApiException)
            {
                // Front API exceptions reach the caller unchanged.
                throw;
            }
            catch (Exception e)
            {
                // Every other exception, including the session and argument errors raised above,
                // is replaced by PaymentActionFailedException that keeps only its message.
                throw new PaymentActionFailedException("Error while unprocessing payment: " + e.Message, false);
            }
        }
    }
}
