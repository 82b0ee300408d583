/*
 * Turns a new preliminary or external payment item of an order into a processed prepay, and
 * reverses processed payments, either by deleting a prepay or by cancelling another payment. Both
 * public-facing paths take a silent lock on the order, run every check, and then hold a cafe
 * session token on the target cash register while the order changes. The lock's LockedObjects are
 * passed to each service call and to the final save. UnprocessPayment finds the prepay status and
 * session, and UnprocessPaymentInternal then either cancels the payment or asks
 * IsPrepayReturnFiscal how a prepay should be returned before DeletePrepayInternal removes it.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
#region

using System;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.Common;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using ChequeAdditionalInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using OrganizationDetailsInfo = IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo;
using PaymentItemStatus = Brarovo.Data.PaymentItemStatus;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

#endregion



// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Work is done in a fixed order: validation under the order lock, then the price, discount
        /// and tax calculation, then the changes made while holding the cafe session token, and
        /// finally the save. Only order and apiPaymentItem are null-checked here; user and the two
        /// info objects are used as given.
        /// </summary>
        private void ProcessPrepay(IUser user, IBaseOrderEntity order, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (apiPaymentItem == null) throw new ArgumentNullException("apiPaymentItem");

            // The lock lasts for the whole operation, so the same locked objects reach
            // CheckAndProcessPrepay, AddPrepays and Save. Disposing it at the end of the using
            // block also runs when an exception leaves the method.
            using (var lh = this.GetLockSilent(order))
            {
                CheckLock(lh);

                IBaseOrderBuilder builder = order.CreateBuilder();

                // The item is looked up in the builder, not the entity, so the changes made below
                // land on the object that is saved. SingleOrDefault throws if two items share the
                // Id; a missing item gives ArgumentException.
                IPaymentItem paymentItem = builder.GetPaymentItems().SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                if (paymentItem == null) throw new ArgumentException(string.Format("Order №{0} ({1}) doesn't contain payment item ({2}).", order.Number, order.Id, apiPaymentItem.Id));
                // Only a new (not yet processed) payment can be turned into a prepay, and it must
                // not already be one.
                if (paymentItem.Status != PaymentItemStatus.New) throw new ConstraintViolationException(string.Format("Cannot process payment item in status {0}.", paymentItem.Status));
                if (paymentItem.Prepay) throw new ConstraintViolationException("Cannot process prepay.");
                // Even a new, non-prepay item is refused when its payment type does not allow
                // prepays.
                if (!paymentItem.Type.IsPrepayAllowed()) throw new ConstraintViolationException(string.Format("Cannot process payment item of type “{0}”.", paymentItem.Type.Name));
                EditSessionWriter.CheckOrderStatusIsOpen(builder.Status);
                EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
                // An externally fiscalized item is accepted only if it is also marked external and
                // processed externally.
                if (paymentItem.IsFiscalizedExternally)
                {
                    if (!paymentItem.IsExternal || !paymentItem.IsProcessedExternally)
                        throw new ConstraintViolationException("Fiscalized externally payment item should simultaneously be both external and processed externally.");
                }
                // Each item must fall into exactly one class. Preliminary items must belong to a
                // delivery order, must not be external and must support silent payment. External
                // items must be processed externally or support silent payment. Any item that is
                // neither preliminary nor external reaches the final else and is rejected.
                if (paymentItem.IsPreliminary)
                {
                    if (!(builder is IDeliveryOrderBuilder))
                        throw new ArgumentException("Preliminary payment items can only be used for delivery orders.");
                    if (paymentItem.IsExternal)
                        throw new ConstraintViolationException("Payment item can't be simultaneously external and preliminary.");
                    if (!paymentItem.CanPaySilently(builder))
                        throw new ConstraintViolationException("Cannot process payment item that doesn't support silent processing.");
                }
                else if (paymentItem.IsExternal)
                {
                    if (!paymentItem.IsProcessedExternally && !paymentItem.CanPaySilently(builder))
                        throw new ConstraintViolationException("Cannot process external payment item that is not processed externally and doesn't support silent processing.");
                }
                else
                {
                    throw new ConstraintViolationException("The payment item must be a preliminary or external.");
                }

                // The register starts as the local default. When the group overrides fiscal
                // registers by order type and the order has a type, the register mapped to that
                // type is used instead. A null from either source fails the check below.
                ICashRegister cashRegister = Services.LocalDevices.DefaultCashRegister;
                if (Services.Config.Group.Current.AllowFiscalGroupOverride == FiscalGroupOverrideType.ORDER_TYPE && order.OrderType != null)
                {
                    cashRegister = Services.Config.Group.Current.GetCashRegisterByOrderType(order.OrderType);
                }

                if (cashRegister == null)
                    throw new ConstraintViolationException("Default cash register is not configured.");

                // The session must be open before any price work is done. The token taken later
                // confirms that the register is not busy.
                if (!Services.CafeSessions.IsCafeSessionOpen(cashRegister))
                    throw new ConstraintViolationException("Cafe session is closed on cash register {0}.", cashRegister.Id);

                EditSessionWriter.CheckChequeAdditionalInfo(cashRegister, chequeAdditionalInfo);

                // With the multi-terminal setting off, each existing prepay on a delivery order
                // must have been made on a register of this terminal. For example, a prepay
                // already made on a register missing from LocalDevices.CashRegisters blocks any
                // new prepay.
                if (order is IDeliveryOrderEntity && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals)
                {
                    var localCashRegisters = Services.LocalDevices.CashRegisters;
                    if (order.GetPrepayDictionary().Any(pi => !localCashRegisters.Contains(pi.Key)))
                    {
                        throw new ConstraintViolationException("Delivery order can not contain prepays on different cash registers due to settings.");
                    }
                }

                // Check some rights
                EditSessionWriter.CheckPermission(user, "process prepay", Permission.CAN_PROCESS_PREPAY);

                // Prices feed the discount step and both feed the tax step, so the order matters.
                // The same three results are passed to AddPrepays, so the prepay uses the figures
                // that decided isCloseOrder.
                IOrderPrices orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(builder);
                var appliedDiscountItems =
                    Services.Discounts.ApplyOrGetFixedDiscountsIncludingZeros(builder, orderPrices).ToList();
                IOrderTaxes orderTaxes = Services.PriceList.CalculateOrGetFixedTaxInfos(builder, orderPrices, appliedDiscountItems);

                decimal resultSum = Services.Orders.GetResultSum(order, orderPrices, appliedDiscountItems, orderTaxes);
                // Counted are preliminary items, external items not processed internally,
                // processed items, and prepays visible in prepayments. The total is taken before
                // this item is converted, so a preliminary item is still counted through its
                // IsPreliminary flag.
                decimal paymentSum = order.GetPaymentItems()
                                        .Where(p => p.IsPreliminary || p.IsExternalNonProcessedInternally() || p.Status == PaymentItemStatus.Processed)
                                        .Concat(
                                                order.GetPrepayItems().Where(p => p.IsVisibleInPrepayments())
                                            )
                                        .Sum(p => p.Sum);

                // Exact equality is required. For example, with a result sum of 1000, a processed
                // payment of 400 and this preliminary item of 600, the total is 1000 and the order
                // counts as closing; with 599 it does not.
                bool isCloseOrder = resultSum == paymentSum;

                // A null token means other cash operations hold the register. The token is kept
                // until the order has been saved.
                using (var token = Services.CafeSessions.TryUseCafeSession(cashRegister))
                {
                    if (token == null)
                        throw new CafeSessionException("Cannot process payment item because some cash operations are blocking the cash register “{0}”.", cashRegister.FriendlyName);

                    Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4}...", paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.ToLogString());
                    // The item is first removed from its preliminary or external list through the
                    // order service and only then has its flag cleared, before it is marked as a
                    // prepay.
                    if (paymentItem.IsPreliminary)
                    {
                        Services.Orders.RemovePreliminaryPaymentItem((IDeliveryOrderBuilder) builder,
                            paymentItem);
                        paymentItem.IsPreliminary = false;
                    }
                    else if (paymentItem.IsExternal)
                    {
                        Services.Orders.RemoveExternalPaymentItemForce(builder, paymentItem);
                        paymentItem.IsExternal = false;
                    }

                    paymentItem.SetIsPrepay(true);

                    // The taxation system comes from group settings for the order type, is stored
                    // on the item and is passed to AddPrepays explicitly.
                    paymentItem.TaxationSystem = Services.Config.Group.Current.GetTaxationSystemForPrepayBySettings(builder.OrderType);
                    IAuthData authData = Services.DataFactory.CreateAuthData(user);
                    // The session is read again for the register inside the token scope; a null
                    // here is treated as an invalid state, not as a closed session.
                    var currentSession = Services.CafeSessions[cashRegister];
                    if (currentSession is null)
                    {
                        throw new InvalidOperationException("Cafe session can't be null while payment operation");
                    }
                    // Only BrarovoException is wrapped for the order; any other exception passes
                    // through unchanged, and the order is then not saved.
                    try
                    {
                        // CheckAndProcessPrepay runs before AddPrepays, and both share the locked
                        // objects and the silent background action. The cheque and organization
                        // details are converted from the API types only at this point.
                        Services.Orders.CheckAndProcessPrepay(builder,
                                                            paymentItem,
                                                            currentSession,
                                                            authData.User,
                                                            lh.LockedObjects,
                                                            ServiceBackgroundRunner.SilentAction);
                        Services.Orders.AddPrepays(builder,
                            currentSession,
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
                            discounts: appliedDiscountItems,
                            orderPrices: orderPrices,
                            orderTaxes: orderTaxes,
                            determinator: PluginCallerDeterminator.Instance,
                            suggestRepeatOnError: true);
                        // A cash memo is printed only when this prepay completes the order and the
                        // payment type asks for at least one copy. The printed event is fired
                        // after printing and carries the session's register, number and id.
                        if (isCloseOrder && paymentItem.Type.CashMemoChequeCopiesCount > 0)
                        {
                            PrintManager.Instance.PrintCashMemo(builder, currentSession, paymentItem.Type.CashMemoChequeCopiesCount);
                            Services.FrontEvents.FireOrderCashMemoPrinted(builder, user, currentSession.CashRegister, currentSession.Number, currentSession.Id);
                        }
                    }
                    catch (BrarovoException e)
                    {
                        // The original exception is logged as a warning and only its message is
                        // passed on in the EntityUsingException tied to the order id.
                        Log.Warn(e);
                        throw new EntityUsingException(order.Id, "Can't process prepay for order. " + e.Message);
                    }

                    // The failed-prepay register marker is cleared and the order saved only after
                    // every service call has succeeded; an exception on the way skips both.
                    builder.CashRegisterIdPrepayFailed = Guid.Empty;
                    builder.ToBaseOrder().Save(lh.LockedObjects);
                    
                    Log.DebugFormat("Processing of prepay (id={0}, sum={1}) of payment type {2} ({3}) for order {4} completed.", paymentItem.Id, paymentItem.Sum, paymentItem.Type.Name, paymentItem.Type.Id, order.ToLogString());
                }
            }
        }

        /// <summary>Возвращает, была ли возвращена фискальная предоплата</summary>
        /// <exception cref="CafeSessionException">
        /// Предоплата была внесена в открытой {в другой/той же} кассовой сессии, 
        /// при этом включён запрет возврата предоплат {в другой/той же} кассовой сессии.
        /// </exception>
        ///<exception cref="CafeSessionException">
        /// Предоплата была внесена в другой открытой кассовой сессии на другом терминале.
        /// При этом заведение не разрешает возвращать предоплату, внесённую в закрытой, {своей/другой} открытой
        /// или открытой на другом терминале кассовой сессии.
        /// При этом заведение не разрешает возвращать предоплату как нефискальную.
        /// </exception>
        ///<exception cref="CafeSessionException">
        /// Предоплата была внесена в открытой кассовой сессии на другом терминале.
        /// При этом заведение не разрешает возвращать предоплату, внесённую в закрытой, {своей/другой} открытой
        /// или открытой на другом терминале кассовой сессии.
        /// При этом параметр <paramref name="isReturnUnfiscalWhenCannotReturnFiscal"/> = false.
        /// </exception>
private bool IsPrepayReturnFiscal([NotNull] IPaymentItem paymentItem,
                                 PrepayStatus status,
                                 bool isDeliveryOrder,
                                 bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            // Refusal because of another register applies only to delivery orders while prepay and
            // close on different terminals are forbidden.
            bool isFiscalDeliveryPrepayToOtherCashRegisterDenied = isDeliveryOrder && !Services.Config.CanPrepayAndCloseDeliveryOrderOnDifferentTerminals;
            bool canReturnPrepayInAnotherCafeSession = Services.Config.CafeSetup.Instance.CanReturnPrepayInAnotherCafeSession;

            bool isPrepayReturnFiscal = false;
            // Payment types that print no cheque always yield false without looking at status, so
            // not even an unsupported status throws for them.
            if (paymentItem.Type.PrintCheque)
            {
                switch (status)
                {
                    // For a closed session a forbidden delivery prepay throws first. Otherwise the
                    // setting to return in another session gives a fiscal return, and failing that
                    // the caller's flag decides between a non-fiscal return (false) and an
                    // exception.
                    case PrepayStatus.PrepaidInClosedCafeSession:
                        if (isFiscalDeliveryPrepayToOtherCashRegisterDenied)
                            throw new CafeSessionException(
                                "Prepay was made in closed cafe session. Unable to return prepay.");
                        if (canReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                            break;
                        }
                        if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(
                                $"Prepay was made in closed cafe session. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}.");
                        }
                        break;
                    // The order of checks matches the closed-session case, but each message names
                    // the register, by number and friendly name, where the prepay was made, so the
                    // user can return it there.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnAnotherTerminal:
                        if (isFiscalDeliveryPrepayToOtherCashRegisterDenied)
                            throw new CafeSessionException(
                                "Prepay was made in active cafe session on another terminal. Unable to return prepay. " +
                                $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        if (canReturnPrepayInAnotherCafeSession)
                        {
                            isPrepayReturnFiscal = true;
                            break;
                        }
                        if (!isReturnUnfiscalWhenCannotReturnFiscal)
                        {
                            throw new CafeSessionException(
                                $"Prepay was made in active cafe session on another terminal. Unable to return fiscal prepay as unfiscal when {nameof(isReturnUnfiscalWhenCannotReturnFiscal)} is {isReturnUnfiscalWhenCannotReturnFiscal}. " +
                                $"Use cash register: #{paymentItem.CashRegister?.Number} “{paymentItem.CashRegister?.FriendlyName}”.");
                        }
                        break;
                    // A prepay made in the active session of a local register is always returned
                    // fiscally, whatever the settings.
                    case PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal:
                        isPrepayReturnFiscal = true;
                        break;
                    default:
                        // Reached only for cheque-printing types whose status matches none of the
                        // three handled cases.
                        throw new NotSupportedException($"Prepay status {status} is not supported.");
                }
            }

            return isPrepayReturnFiscal;
        }

        /// <exception cref="CafeSessionException">
        /// Удаление нефискального чека невозможно, так как:
        /// - кассовая сессия закрыта и возможность возвращать предоплаты в закрытой кассовой сессии отключена
        /// -  кассовая сессия открыта на другом терминале и возможность возвращать предоплаты в открытой кассовой сессии на другом терминале отключена
        /// </exception>
        private void DeletePrepayInternal(IUser user,
                                            IBaseOrderEntity order,
                                            IPaymentItem item,
                                            (PrepayStatus status, ICafeSession session) statusAndSession,
                                            ILockedObjectsToken token,
                                            bool isPrepayReturnFiscal,
                                            ChequeAdditionalInfo chequeAdditionalInfo)
        {
            (PrepayStatus status, ICafeSession session) = statusAndSession;
            // A fiscal cancellation cheque needs all four conditions. For example, a register
            // without cancellation support gives false even when isPrepayReturnFiscal is true.
            // Both flags are passed on separately to DeletePrepay.
            bool isFiscal = session.CashRegister.IsCancellationSupported() && !item.IsFiscalizedExternally && item.Type.PrintCheque && isPrepayReturnFiscal;

            Log.DebugFormat("Prepay (id={0}, sum={1}) deletion for order {2} started.", item.Id, item.Sum, order.ToLogString());
            IAuthData authData = Services.DataFactory.CreateAuthData(user);
            // A fresh builder is made from the entity, and the open-status and fiscalization
            // checks run on it before any deletion.
            IBaseOrderBuilder orderBuilder = order.CreateBuilder();
            EditSessionWriter.CheckOrderStatusIsOpen(orderBuilder.Status);
            EditSessionWriter.CheckOrderHasNoFiscalizationError(order);
            // Prices are calculated for the current builder state and given to DeletePrepay along
            // with the other deletion inputs.
            var orderPrices = ServiceFactory
                .Instance
                .PriceList
                .CalculateOrGetFixedPriceInfos(orderBuilder);
            try
            {
                // The closed-session flag passed here comes straight from the status given by the
                // caller.
                Services.Orders.DeletePrepay(orderBuilder,
                                            session,
                                            item,
                                            authData,
                                            token,
                                            null,
                                            null,
                                            chequeAdditionalInfo.ConvertFromApi(),
                                            null,
                                            isFiscal,
                                            isPrepayReturnFiscal,
                                            status == PrepayStatus.PrepaidInClosedCafeSession,
                                            orderPrices,
                                            PluginCallerDeterminator.Instance,
                                            true);
                // The encashment check is inside the try, so a BrarovoException from it is wrapped
                // in the same EntityUsingException as one from the deletion.
                Services.PaymentActions.CheckEncashmentSumReached(PluginCallerDeterminator.Instance);
            }
            catch (BrarovoException ex)
            {
                // This path logs an error, unlike the warning used when processing a prepay.
                Log.Error(ex);
                throw new EntityUsingException(order.Id, "Cannot unprocess payment for order. " + ex.Message);
            }
            Log.DebugFormat("Prepay (id={0}, sum={1}) deletion for order {2} by user {3} ({4}) completed.", item.Id, item.Sum, order.ToLogString(), user.Name, user.Id);
        }

        /// <summary>
        /// Expects to be called under the order lock and the register token taken in
        /// UnprocessPayment, with status and session already resolved for the item.
        /// </summary>
        private void UnprocessPaymentInternal(IUser user,
                                            IBaseOrderEntity order,
                                            ChequeAdditionalInfo chequeAdditionalInfo,
                                            bool isReturnUnfiscalWhenCannotReturnFiscal,
                                            IPaymentItem paymentItem,
                                            ILockHolder lh,
                                            (PrepayStatus status, ICafeSession session) statusAndSession)
        {
            (PrepayStatus status, ICafeSession session) = statusAndSession;
            if (paymentItem.Prepay)
            {
                EditSessionWriter.CheckPermission(user, "unprocess prepay", Permission.CAN_REMOVE_PREPAY);

                // This can throw CafeSessionException before anything changes, which leaves the
                // order untouched.
                bool isPrepayReturnFiscal = IsPrepayReturnFiscal(paymentItem, status, order is IDeliveryOrderEntity, isReturnUnfiscalWhenCannotReturnFiscal);
                decimal bookCash = session.GetCalculatedBookCash();
                // A cash prepay returned fiscally cannot exceed the calculated cash in the
                // session. For example, a sum of 500 against 300 in the register is refused; a
                // non-fiscal return is not limited.
                if (paymentItem.Type is ICashPaymentType && isPrepayReturnFiscal && paymentItem.Sum > bookCash)
                    throw new ConstraintViolationException(
                        $"Deleting prepay sum {paymentItem.Sum} cannot be more than cash money in the cash register {bookCash}.");

                DeletePrepayInternal(user, order, paymentItem, statusAndSession, lh.LockedObjects, isPrepayReturnFiscal, chequeAdditionalInfo);
            }
            else
            {
                // Non-prepay payments need a permission only when they are external; other
                // processed payments are cancelled without one.
                if (paymentItem.IsExternal)
                {
                    EditSessionWriter.CheckPermission(user, "unprocess payment", Permission.CAN_DELETE_EXTERNAL_PAYMENTS);
                }

                IBaseOrderBuilder builder = order.CreateBuilder();

                // The payment cancels itself using its own builder, the shared locked objects and
                // the session resolved for it.
                paymentItem.Cancel(builder, lh.LockedObjects, statusAndSession.session, user);

                // IsExternal is read again after Cancel, and the deletion event is fired only for
                // external payments.
                if (paymentItem.IsExternal)
                {
                    Services.FrontEvents.FireDeletedExternalPayment(builder, paymentItem, user);
                }
            }
        }

        private void UnprocessPayment(IUser user, IBaseOrderEntity order, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem apiPaymentItem, ChequeAdditionalInfo chequeAdditionalInfo, bool isReturnUnfiscalWhenCannotReturnFiscal)
        {
            try
            {
                using (var lh = this.GetLockSilent(order))
                {
                    CheckLock(lh);

                    // The item is looked up in the entity's Payments. Two items with the same Id
                    // make SingleOrDefault throw, and that exception is then wrapped below.
                    var paymentItem =
                        order.Payments
                            .SingleOrDefault(i => i.Id == apiPaymentItem.Id);
                    if (paymentItem == null)
                        throw new ArgumentException(string.Format("Order {0} doesn't contain payment ({1}).",
                                                                order.ToLogString(), apiPaymentItem.Id));
                    // Only processed payments can be reversed, and each must support silent
                    // processing for the order.
                    if (paymentItem.Status != PaymentItemStatus.Processed)
                        throw new ConstraintViolationException(
                            $"Cannot unprocess payment in status {paymentItem.Status}.");
                    if (!paymentItem.CanPaySilently(order))
                        throw new ConstraintViolationException(
                            "Cannot unprocess payment that doesn't support silent processing.");

                    // The status and session are resolved from the session id and register stored
                    // on the item; a null session is reported as a closed cafe session.
                    var (status, session) = Services.Orders.CheckPrepayStatusAndGetCafeSessionForDeleting(paymentItem.SessionId, paymentItem.CashRegister);
                    if (session is null)
                    {
                        throw new CafeSessionException("Cannot unprocess payment. Cafe session is closed.");
                    }

                    // The cheque details are checked against the register of the prepay's session,
                    // not the local default register.
                    EditSessionWriter.CheckChequeAdditionalInfo(session.CashRegister, chequeAdditionalInfo);

                    using (var token = Services.CafeSessions.TryUseCafeSession(session.CashRegister))
                    {
                        if (token == null)
                            throw new CafeSessionException(
                                $"Cannot unprocess payment. Some cash operations are blocking the cash register “{session.CashRegister.FriendlyName}”.");
                        // The session is compared with the register's current session only after
                        // the token is held, so a session that closed or changed between lookup
                        // and token is refused.
                        if (session != Services.CafeSessions[session.CashRegister])
                            throw new CafeSessionException(
                                "Cannot unprocess payment. Cafe session is closed.");

                        UnprocessPaymentInternal(user, order, chequeAdditionalInfo, isReturnUnfiscalWhenCannotReturnFiscal, paymentItem, lh, (status, session));
                    }
                }
            }
            catch (FrontApiException)
            {
                // FrontApiException passes through unchanged, so API-level errors keep their own
                // type.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception, including ArgumentException and CafeSessionException,
                // reaches the caller as PaymentActionFailedException carrying only the original
                // message.
                throw new PaymentActionFailedException($"Error while unprocessing payment: {ex.Message}", false);
            }
        }
    }
}
