/*
 * Reverses (stornos) a closed order's payments on the fiscal cash register and then finishes the
 * order's side effects. StornoOnCashRegister first checks that enough cash can be refunded. It
 * then records the register's id in CashRegisterIdPaymentFailed and saves the order before calling
 * the register. The id is cleared only after success; on a BrarovoException,
 * StorningFailedRollback returns the order to BILL and marks the long-running operation Failed.
 * After the register step, DeleteAllPrepaysAfterStorno removes prepayments one at a time, and
 * FinishStorno stamps the storno event, cancels bonuses and completes the cloned replacement order
 * created by the cloning helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Returns the register's result on success and throws on failure; the order builder is
        /// mutated and, when needSaveOrder is set, persisted both before and after the register
        /// call.
        /// </summary>
        private AgentPostResult StornoOnCashRegister(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, ICashDrawer externalCashDrawer, ILockedObjectsToken token, IUser cashier, bool needHideOnCashRegister, bool needSaveOrder, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, CallerDeterminator determinator, bool suggestRepeatOnError, ILongRunningOperation orderStorningOperation, OrganizationDetailsInfo organizationDetails = null, bool isPaymentTypeFastReplacement = false)
        {
            // A non-empty CashRegisterIdPaymentFailed means a previous attempt set the marker and
            // never cleared it. In that case the call is a retry, which bypasses both the shutdown
            // shortcut and the cash-availability check below.
            bool needTryRestorno = orderBuilder.CashRegisterIdPaymentFailed != Guid.Empty;
            // Orders flagged IsShutdownOnClosing report success without touching the register,
            // unless a retry is pending.
            if (orderBuilder.IsShutdownOnClosing && !needTryRestorno)
            {
                Log.Warn("Storning on cash register skipped.");
                return new AgentOkResult { Success = true };
            }
            // Payments fiscalized externally are left out, so they are neither sent to the
            // register nor counted in the refund cash sum.
            var pays =
                LocalTransactionManager.GetPaymentTransactions(orderBuilder.Id).Where(
                    t => !t.IsFiscalizedExternally).ToList();

            var paramsToCheck =
                (pays.Select(tr => new OrderPaymentCloseParameters(tr))).ToList();

			var cashRegisterService = _serviceProvider.GetService<ICashRegisterService>();

            if (cashRegisterService.NeedPrintFiscalCheque(orderBuilder, paramsToCheck, cafeSession.CashRegister, orderPrices, paymentDiscounts, orderTaxes, orderBuilder.CloseInfo) && !needTryRestorno)
            {
                // Only cash that actually leaves the drawer is counted. Discount-processed
                // payments, prepays and payment types without a printed cheque are excluded. E.g.
                // cash 500 with cheque, card 300 and a cash prepay 200 give cashSum 500.
                decimal cashSum = paramsToCheck
                    .Where(p => !p.IsProcessedAsDiscount && !p.IsPrepay && p.PaymentType.PrintCheque && p.TransactionType == TransactionType.CASH)
                    .Sum(t => t.Sum);
                // A non-null result is a localized error text; the order is rolled back before
                // throwing so it stays in BILL status.
                var repayResult = CheckAvailableRepaymentSum(cafeSession, externalCashDrawer, cashSum);
                if (repayResult != null)
                {
                    StorningFailedRollback(orderBuilder, needSaveOrder, orderStorningOperation, token);
                    throw new BrarovoException(repayResult);
                }
            }

            // The marker is set and saved before the register call, so an interruption between
            // here and the clearing below leaves the order flagged for a retry on the next call.
            orderBuilder.CashRegisterIdPaymentFailed = cafeSession.CashRegister.Id;
            var newOrder = orderBuilder.ToBaseOrder();
            if (needSaveOrder)
                newOrder.Save(token);
            AgentPostResult resultResp;
            try
            {
                // Only a cancellation asks the register service for prior result data keyed by the
                // payment transaction ids; otherwise null is passed to Storno.
                int? lastCheckNumber = isCancellation
                    ? cashRegisterService.TryGetCashRegisterResultData(cafeSession.Id, pays.Select(_ => _.Id).ToArray())
                    : null;
                resultResp = cashRegisterService.Storno(cafeSession.CashRegister, newOrder, newOrder.CloseInfo, paramsToCheck, cashier,
                    needHideOnCashRegister, orderPrices, orderTaxes, paymentDiscounts, token, changeProgressBarMessage,
                    chequeAdditionalInfo, fiscalTags, lastCheckNumber, determinator, suggestRepeatOnError, organizationDetails, isPaymentTypeFastReplacement);
                // Any unsuccessful result becomes an exception; the register's message is used
                // only when the result is an AgentErrorResult, otherwise the generic unknown-error
                // text.
                if (!resultResp.Success)
                {
                    var errResp = resultResp as AgentErrorResult;
                    var message = errResp != null ? resultResp.Message : CommonLocalResources.UnknownError;
                    throw new CashRegisterOperationException(CashServerLocalResources.CashRegisterError + @": " + message);
                }
                // If the entity stored for this order id is no longer the instance saved above,
                // the builder is refreshed from it before the final save overwrites the order.
                var entity = _serviceProvider.GetService<IEntitiesManager>().FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
                if (entity != newOrder)
                {
                    orderBuilder.Update(entity);
                }
            }
            catch (BrarovoException)
            {
                // Only BrarovoException triggers the rollback; the exception is rethrown so
                // callers still see the failure, and the marker stays set.
                StorningFailedRollback(orderBuilder, needSaveOrder, orderStorningOperation, token);
                throw;
            }

            Log.Debug("Storned payments successfully");
            // Success clears the retry marker, so a later call takes the normal path with the cash
            // check.
            orderBuilder.CashRegisterIdPaymentFailed = Guid.Empty;
            if (needSaveOrder)
                orderBuilder.ToBaseOrder().Save(token);
            return resultResp;
        }

        /// <summary>
        /// Метод проверяет, возможно ли извлечь средства из Денежного Шкафа превышающие количество начальной наличности + наличности в аванес и наличные платежи
        /// </summary>
        /// <param name="cafeSession">Кафе смена на которой находится текущий шкаф</param>
        /// <param name="cashPaymentSum">Сумма платежей в которые входит полная внесенная наличность</param>
        /// <returns>Сообщение об ошибки при не достаточном контрочном денежном средстве </returns>
        public string CheckAvailableRepaymentSum(ICafeSession cafeSession, ICashDrawer externalCashDrawer, decimal cashPaymentSum)
        {
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            // Registers reporting custom duplicate-check support skip the cash-availability check
            // entirely and always pass.
            if (cafeSession.CashRegister.GetIsCustomDuplicateCheckSupported())
            {
                return null;
            }

            var service = _serviceProvider.GetService<ICashDrawersService>();
            // With drawer mapping, the cash sum is taken for the given external drawer, whose id
            // may be null. Otherwise the session's total cash is used. E.g. cash 400 against a
            // refund of 500 gives -100 and returns the error text.
            if (service.UseCashDrawersMapping)
            {
                if (cafeSession.GetCashTransactionSum(externalCashDrawer?.Id) - cashPaymentSum < 0)
                {
                    return CashServerLocalResources.RepaymentUnavailableRepaymentSumGreaterThanCashDrawerSum;
                }
            }
            else
            {
                if (cafeSession.GetCash() - cashPaymentSum < 0)
                {
                    return CashServerLocalResources.RepaymentUnavailableRepaymentSumGreaterThanCashSum;
                }
            }

            // Null means the refund is allowed; an exact match (difference 0) also passes.
            return null;

        }

        /// <summary>
        /// Puts the order back into its closed, billed state and clears the closing flags. The
        /// operation is saved as Failed regardless of needSaveOrder; the order itself is saved only
        /// when needSaveOrder is set.
        /// </summary>
        private void StorningFailedRollback(IBaseOrderBuilder orderBuilder, bool needSaveOrder,
            ILongRunningOperation orderStorningOperation, ILockedObjectsToken token)
        {
            Log.Warn("Storning failed, order rolled back to closed state.");
            orderBuilder.Status = OrderStatus.BILL;
            orderBuilder.IsShutdownOnClosing = false;
            orderBuilder.BillInProgress = false;
            orderStorningOperation.Status = OperationStatus.Failed;
            orderStorningOperation.Save();
            if (needSaveOrder)
                orderBuilder.ToBaseOrder().Save(token);
        }

        /// <summary>
        /// Deletes every prepayment not yet in Storno status, one by one. A failure on one prepay
        /// is recorded on it and does not stop the rest, and a single message is shown to the user
        /// at the end if any failed.
        /// </summary>
        private void DeleteAllPrepaysAfterStorno(
            IBaseOrderBuilder orderBuilder,
            IAuthData auth,
            IOrderPrices orderPrices,
            ILockedObjectsToken token,
            ICashDrawer externalCashDrawer,
            Action<string> changeProgressBarMessage,
            ChequeAdditionalInfo chequeAdditionalInfo,
            IReadOnlyCollection<FiscalTag> fiscalTags,
            bool isCancellation,
            CallerDeterminator determinator,
            bool suggestRepeatOnError)
        {
            // When this regional feature is allowed, no prepayments are deleted here at all.
            if (_serviceProvider.GetService<ILicensingService>().IsRegionalFeatureAllowed(RegionalFeatureId.PREPAID_ORDERS_RETURN_SPECIFICS))
            {
                Log.Debug("Deleting all prepays is forbidden by license.");
                return;
            }

            Log.Debug("Deleting all prepayments after storno.");
            var prepays = orderBuilder.GetPrepayItems()
                .Where(prepayment => prepayment.Status != PaymentItemStatus.Storno)
                .ToList();
            foreach (var orderPrepayment in prepays)
            {
                try
                {
                    bool needPrintCheque = orderPrepayment.Type.PrintCheque;
                    // The returned session is the one the prepay must be removed from; a null
                    // session makes this prepay fail.
                    var (prepayStatus, cafeSession) = _serviceProvider.GetService<IOrderService>().CheckPrepayStatusAndGetCafeSessionForDeleting(orderPrepayment.SessionId, orderPrepayment.CashRegister);
                    // A prepay that prints a cheque can be removed only when its status is
                    // PrepaidInActiveCafeSessionOnLocalTerminal. Any other status, or no session, is treated as a per-prepay
                    // failure.
                    if (cafeSession == null || needPrintCheque && prepayStatus != PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal)
                    {
                        throw new BrarovoException("Prepayment added in cafe session, which is nonactive on local terminal.");
                    }

                    var cafeSessionService = _serviceProvider.GetService<ICafeSessionService>();
                    // The session must be lockable and must still be the current session of its
                    // register, otherwise it is treated as closing or closed and this prepay
                    // fails.
                    using (var sessionLock = cafeSessionService.TryUseCafeSession(cafeSession.CashRegister))
                    {
                        if (sessionLock == null || cafeSession != cafeSessionService[cafeSession.CashRegister])
                        {
                            throw new BrarovoException(
                                $"Cannot delete prepay after storno because cafe session {cafeSession.Number} is closing or closed on the cash register “{cafeSession.CashRegister.FriendlyName}”.");
                        }

                        // Because of the check above, a cheque-printing prepay reaching this line
                        // always has the active-local status, so successStorno equals
                        // needPrintCheque. The closed-session case, processed as a discount, can
                        // only occur for prepays without a cheque.
                        bool successStorno = needPrintCheque && prepayStatus == PrepayStatus.PrepaidInActiveCafeSessionOnLocalTerminal;
                        bool isProcessedAsDiscount = prepayStatus == PrepayStatus.PrepaidInClosedCafeSession;

                        DeletePrepay(
                            orderBuilder,
                            cafeSession,
                            orderPrepayment,
                            auth,
                            token,
                            externalCashDrawer,
                            changeProgressBarMessage,
                            chequeAdditionalInfo,
                            fiscalTags,
                            isCancellation,
                            successStorno,
                            isProcessedAsDiscount,
                            orderPrices,
                            determinator,
                            suggestRepeatOnError);
                    }
                }
                catch (BrarovoException e)
                {
                    // The flag is saved on the order immediately, so each failure persists even if
                    // a later prepay fails differently.
                    orderPrepayment.FailedToRemovePrepayOnStorno = true;
                    orderBuilder.ToBaseOrder().Save(token);
                    Log.WarnFormat("Prepayment storned unsuccessfull. Error: {0}", e.Message);
                }
            }

            if (prepays.Any(prepay => prepay.FailedToRemovePrepayOnStorno))
            {
                Services.UserInteraction.ShowOk(PrepayLocalResources.UnableStornoPrepayments,
                    PrepayLocalResources.UndepositingCaption);
            }
            else
            {
                Log.Debug("Prepayments storned successfully.");
            }
        }

		/// <summary>
		/// Closes out a storno after the register step. It marks the bill in progress and records
		/// who stornoed the order and when, in local time. Session bookkeeping runs only when
		/// needSaveOrder is set, and the reports of all not-closed sessions are refreshed
		/// afterwards.
		/// </summary>
		private void FinishStorno(IBaseOrderBuilder orderBuilder, AgentPostResult stornoResult, ICafeSession cafeSession, IAuthData auth, IUser cashier, ICashDrawer externalCashDrawer, IBaseOrderBuilder clonedOrderBuilder, bool needSaveOrder, bool needCancelBill, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, bool needHideOnCashRegister, ILockedObjectsToken token, bool isReturnPayment = false)
        {
            Log.Debug("Finish storno");
            orderBuilder.BillInProgress = true;

            orderBuilder.StornoEvent = new OrderStornoEvent(auth, cashier, DateTime.Now);

            if (needSaveOrder)
            {
                orderBuilder.ToBaseOrder().Save(token);
                // Runs after the save above, so the session works with the persisted order
                // carrying its storno event.
                StornoOnSession(stornoResult, cafeSession, orderBuilder, auth, cashier, false, 
                    externalCashDrawer, orderPrices, orderTaxes, paymentDiscounts, needHideOnCashRegister);
            }

            CancelBonuses(orderBuilder);

            Log.Debug($"Storning order {orderBuilder.ToLogString()}, new order {clonedOrderBuilder.ToLogString()} was created.");

            // Passes needCancelBill and isReturnPayment through to CompleteClonedOrder, which
            // handles the replacement order.
            CompleteClonedOrder(orderBuilder, clonedOrderBuilder, token, needSaveOrder, needCancelBill, _serviceProvider, isReturnPayment);

            _serviceProvider.GetService<ICafeSessionService>().GetNotClosedSessions().ForEach(x => x.UpdateFullReport(false));
        }

        /// <summary>
        /// Each bonus is cancelled separately. An exception from one is logged and swallowed so the
        /// rest still run, and the list is cleared even if some cancellations failed.
        /// </summary>
        private void CancelBonuses(IBaseOrderBuilder orderBuilder)
        {
            Log.DebugFormat("Cancelling bonuses. Count [{0}].", orderBuilder.BonusItems.Count);
            foreach (var bonusItem in orderBuilder.BonusItems)
            {
                Log.DebugFormat("Cancelling bonus [{0}] from order [{1}]", bonusItem, orderBuilder.Id);

                try
                {
                    bonusItem.Cancel(orderBuilder);
                }
                catch (Exception e)
                {
                    Log.Error("Error cancel bonus within order storno.", e);
                }
            }
            orderBuilder.BonusItems.Clear();
        }

        /// <summary>
        /// Builds a replacement order from the given one and returns it locked under the token.
        /// Delivery orders keep their own number, while others draw the next number from the main
        /// cash service. A FrontConnectionException returns a failed lock instead of throwing.
        /// </summary>
        public ILockHolder<IBaseOrderBuilder> CreateClonedOrderForStorning(
            IBaseOrderEntity order,
            ILockedObjectsToken token)
        {
            Log.DebugFormat("Cloning order [{0}]", order.Id);
            if (order == null)
                throw new ArgumentNullException("order");
            if (token == null)
                throw new ArgumentNullException("token");

            int newOrderNumber;
            try
            {
                newOrderNumber = order is IDeliveryOrderEntity
                    ? order.Number
                    : _serviceProvider.GetService<IMainCashInfoService>().GetNextOrderNumber();
            }
            catch (FrontConnectionException)
            {
                Log.WarnFormat("Cannot get number for clone storned order {0} ({1}).", order.Number, order.Id);
                return LockableExtensions.GetFailedLock<IBaseOrderBuilder>();
            }
            Dictionary<Guid, Guid> unusedLinkedIdSubstitutions;
            // The id substitution map produced by cloning is not used here.
            var clonedOrderBuilder = CreateNewOrderBasedOn(order.CreateBuilder(),  newOrderNumber, out unusedLinkedIdSubstitutions);
            // The second argument to GetLock is passed as true, and the lock holder is wrapped so
            // callers receive the builder as Target.
            return clonedOrderBuilder.ToBaseOrder().GetLock(token, true).WrapWith(clonedOrderBuilder);
        }

        /// <summary>
        /// A failed clone lock is passed on unchanged. On success, the order is completed with a
        /// token combining the caller's locks and the clone's, and the lock holder is returned for
        /// the caller to release.
        /// </summary>
        private ILockHolder<IBaseOrderBuilder> GetClonedOrderForStorning(IBaseOrderEntity order, ILockedObjectsToken token, bool needSaveOrder = true, bool needCancelBill = true)
        {
            var lockableClonedOrderBuilder = CreateClonedOrderForStorning(order, token);
            if (!lockableClonedOrderBuilder.IsSuccessLock)
                return LockableExtensions.GetFailedLock<IBaseOrderBuilder>();

            Log.Debug($"Storning order {order.ToLogString()}, new order {lockableClonedOrderBuilder.Target.ToLogString()} was created.");

            CompleteClonedOrder(order, lockableClonedOrderBuilder.Target, token.Concat(lockableClonedOrderBuilder.LockedObjects), needSaveOrder, needCancelBill, _serviceProvider);

            return lockableClonedOrderBuilder;
        }
    }
}
