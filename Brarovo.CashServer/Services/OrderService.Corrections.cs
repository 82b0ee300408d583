/*
 * Handles the correction and checking steps of closing an order. For an order fiscalized before
 * payment, PrintCorrectionChequeIfRequired compares the sums on the cheque already printed with
 * the current payments. When they differ, registers with OFD 1.1 or higher get a refund correction
 * and then a sale correction, after which CorrectCashRegisterSumIfRequired and
 * CorrectionPayInOutFfd11 balance the register's cash. Older registers get a return cheque and a
 * fresh fiscalization instead. BuildTransactions adds closed prepayment transactions and then
 * calls CheckPaymentsSum, which rejects payments that fall short of the order's result sum, while
 * ProcessBonuses, CheckOrderStatus and RollbackCloseOrderOperation cover bonus items, allowed
 * statuses and undoing a failed close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FiscalServices;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.IoC;
using JetBrains.Annotations;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.Data.ChequeTask;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;
using OrderPaymentEvent = Brarovo.CashServer.Data.OrderPaymentEvent;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Returns null when the order was not fiscalized before payment or its printed cheque
        /// still matches the payments. Otherwise it returns the sale correction result, an ok
        /// result when only the refund correction was needed, or the result of re-fiscalizing on
        /// older registers. Throws CashRegisterOperationException when no usable register is found
        /// or a correction fails.
        /// </summary>
        private AgentPostResult PrintCorrectionChequeIfRequired([NotNull] LongRunningOperationSet fullPaymentLongRunningOperation, [NotNull] IBaseOrderBuilder orderBuilder, [NotNull] ICafeSession session, [NotNull] IOrderCloseParameters closeParameters,
            [CanBeNull] ILockedObjectsToken token, [CanBeNull] CallerDeterminator determinator, bool suggestRepeatOnError, [CanBeNull] Action<String> changeProgressBarMessage, Boolean isPaymentTypeFastReplacement)
        {
            if (orderBuilder == null)
                throw new ArgumentNullException("orderBuilder");
            if (session == null)
                throw new ArgumentNullException("session");
            if (fullPaymentLongRunningOperation == null)
                throw new ArgumentNullException("fullPaymentLongRunningOperation");

            // Only orders fiscalized before payment carry a printed cheque that may need
            // correcting, so any other order leaves with null.
            if (!orderBuilder.IsFiscalizedBeforePayment())
                return null;

            // The register recorded on the full-payment operation is preferred because the
            // original cheque was printed there. It is rejected if it is deleted or has no open
            // cafe session.
            var cashRegister = Services.ServerEntities.GetAllNotDeleted<ICashRegister>(x => x.Id == fullPaymentLongRunningOperation.CashRegisterId).FirstOrDefault();
            // The current session's register is used as a fallback only if it supports OFD.
            // Otherwise the exception names the order number.
            if ((cashRegister == null) || (Services.CafeSessions[cashRegister] == null))
                if (session.CashRegister.IsOfdSupported)
                {
                    cashRegister = session.CashRegister;
                    Log.WarnFormat("Cash register with id {0} (or open cafe session on it) for printing correction cheque was not found. The current cash register {1} is selected", fullPaymentLongRunningOperation.CashRegisterId,
                        session.CashRegister.Name);
                }
                else
                {
                    Log.WarnFormat("Cash register with id {0} for printing correction cheque was not found.", fullPaymentLongRunningOperation.CashRegisterId);
                    throw new CashRegisterOperationException(String.Format(IxteMex.Localization.Resources.CashServerLocalResources.NoCashRegisterForCorrectionChequeFormat, orderBuilder.Number));
                }

            // The original cheque task is read from the full-payment operation's request. Its sums
            // are what the fiscal document already holds and are compared below with the current
            // payments.
            var task = (fullPaymentLongRunningOperation.Request?.Task as Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask)?.ConvertFromDTO<ChequeTask>();
            var paymentItems = orderBuilder.GetNonFiscalizedExternallyPaymentItems();
            var closedParameters = Services.Orders.GetOrderPaymentCloseParameters(paymentItems, cashRegister, false);
            var cardPaymentSum = task.CardPayments.Sum(p => p.Sum);
            // With change printing, cash is derived from the total. For example, ResultSum 1000,
            // card 300, prepayment 100, credit 0 and consideration 0 give 600. Without it, the
            // task's own CashPayment is used.
            var resultSum = cashRegister.PrintChange
                ? (task.ResultSum - cardPaymentSum) - task.PrepaymentSum - task.CreditSum - task.ConsiderationSum
                : task.CashPayment;
            // An earlier refund or refund correction for this order on this register means a
            // correction is needed even when all the sums match.
            var previousFullPaymentLongRunningOperation = _blockingOperationHelper.TryGet(item => 
                item.CashRegisterId == cashRegister.Id && item.OrderId == orderBuilder.Id
                && (item.OperationType == OperationType.FiscalizedBeforePaymentFullRefundOnDelete || item.OperationType == OperationType.FiscalizedBeforePaymentCorrectionRefundFfd11));

            // The correction is skipped only if the bill was not cancelled after fiscalization,
            // the cash, card, prepayment, credit and consideration sums all equal the current
            // ones, and no earlier refund operation exists. Any single difference leads on to
            // printing.
            if (!orderBuilder.BillCancelledAfterFiscalization
                && resultSum == Services.CashRegister.GetCashPaymentSum(closedParameters, closeParameters.ChangeSum, false)
                && cardPaymentSum == Services.CashRegister.GetCardPaymentSum(closedParameters, cashRegister.IsOfdSupported)
                && task.PrepaymentSum == Services.CashRegister.GetPrepaymentSum(orderBuilder)
                && task.CreditSum == Services.CashRegister.GetCreditPaymentSum(closedParameters)
                && task.ConsiderationSum == Services.CashRegister.GetConsiderationPaymentSum(closedParameters)
                && previousFullPaymentLongRunningOperation == null)
            {
                Log.InfoFormat("Print correction cheque for order {0} no need.", orderBuilder.ToLogString());
                return null;
            }

            Log.InfoFormat("Printing correction cheque for order {0}.", orderBuilder.ToLogString());

            var closedOrder = orderBuilder.ToBaseOrder();

            // Registers with OFD 1.1 or higher correct the printed sale through correction
            // documents rather than a return cheque.
            if (cashRegister.IsOfdVersion11OrHigher)
            {
                var ffd11fullPaymentOperationResult = fullPaymentLongRunningOperation.Response?.Result as CashRegisterResult;
                var closeInfo = closeParameters.GetCloseInfo();
                DateTime rtcDateTime;
                // The register's RTC time from the full-payment result is used when it is reported
                // and parses with one of the known formats. Otherwise the order's close time is
                // used.
                var dateTime = ffd11fullPaymentOperationResult != null && ffd11fullPaymentOperationResult.HaveRtcDateTime && !StringExtensions.IsNullOrWhiteSpace(ffd11fullPaymentOperationResult.RtcDateTime)
                    && DateTime.TryParseExact(ffd11fullPaymentOperationResult.RtcDateTime, CommonConstants.CashRegisterRtcDateTimeFormats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                        out rtcDateTime)
                    ? rtcDateTime
                    : closeInfo.CloseTime;
                // Only the date part is kept, so the time in this string is always 00:00:00.
                var dateTimeString = dateTime.Date.ToString("yyyy-MM-dd HH:mm:ss");
                var totalCashAmountInCash = 0M;

                // The order is re-read. If the stored instance differs from the builder's current
                // order, the builder is updated and closedOrder rebuilt so the tasks below see
                // current data.
                var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
                if (!ReferenceEquals(order, closedOrder))
                {
                    orderBuilder.Update(order);
                    closedOrder = orderBuilder.ToBaseOrder();
                }

                // The first correction reverses the original sale as a SaleRefund, linked through
                // the order's fiscal document sign.
                var correctionTask = Services.CashRegister.CreateFfd11CorrectionTask(task, closeParameters.Cashier, FfdDocumentType.SaleRefund, dateTimeString, orderBuilder.FiscalDocumentSign, cashRegister.IsOfdVersion12OrHigher, session);
                correctionTask.OperationKind = (int) OperationType.FiscalizedBeforePaymentCorrectionRefundFfd11;
                var agentPostResult = Services.CashRegister.DoFfd11Correction(cashRegister, correctionTask, closeParameters.Cashier, OperationType.FiscalizedBeforePaymentCorrectionRefundFfd11, token, changeProgressBarMessage);
                // A failure here throws before any sale correction or cash adjustment is made.
                if (!agentPostResult.Success)
                    throw new CashRegisterOperationException(IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterError + ": " + agentPostResult.Message);

                // Net cash returned by the refund correction, for example cash 600 with change 0
                // gives 600. The sale correction below subtracts from it.
                totalCashAmountInCash = correctionTask.CashPayment - correctionTask.GetChangeSum();
                // This stays the result when no positive fiscal payments remain and no sale
                // correction is printed.
                AgentPostResult cashRegisterResult = new AgentOkResult { Success = true };

                // A sale correction is issued only if the current payments still contain positive
                // fiscal amounts.
                if (Services.CashRegister.HasPositiveFiscalPayments(orderBuilder,
                    Services.Orders.GetOrderPaymentCloseParameters(orderBuilder.GetNonFiscalizedExternallyPaymentItems(), cashRegister, false), cashRegister,
                    closeParameters.OrderPrices, closeParameters.DiscountsForPaymentsProcessedAsDiscount, closeParameters.OrderTaxes))
                {
                    // The discounts processed as discounts and those fiscalized as discounts are
                    // concatenated, so the new cheque carries both kinds.
                    var fullChequeTask = Services.CashRegister.CreateChequeTask(cashRegister, orderBuilder, closeInfo,
                        Services.Orders.GetOrderPaymentCloseParameters(orderBuilder.GetNonFiscalizedExternallyPaymentItems(), cashRegister, true), false, null, closeParameters.Cashier, closeParameters.OrderPrices,
                        closeParameters.OrderTaxes, closeParameters.DiscountsForPaymentsProcessedAsDiscount.Concat(closeParameters.DiscountsForPaymentsFiscalizedAsDiscount).ToList(), closeParameters.ChequeAdditionalInfo,
                        closeParameters.OrganizationDetails, isPaymentTypeFastReplacement, closeParameters.IsNeedPrintEInvoiceCheque);
                    var fullPaymentCorrectionTask = Services.CashRegister.CreateFfd11CorrectionTask(fullChequeTask, closeParameters.Cashier, FfdDocumentType.Sale, dateTimeString, orderBuilder.FiscalDocumentSign,
                        cashRegister.IsOfdVersion12OrHigher, session);
                    // This operation kind is what CorrectCashRegisterSumIfRequired looks up as the
                    // completed sale correction.
                    fullPaymentCorrectionTask.OperationKind = (int) OperationType.FiscalizedBeforePaymentCorrectionFfd11;
                    cashRegisterResult = Services.CashRegister.DoFfd11Correction(cashRegister, fullPaymentCorrectionTask, closeParameters.Cashier, OperationType.FiscalizedBeforePaymentCorrectionFfd11, token, changeProgressBarMessage);
                    // The automatic correction-cheque event is fired only on success. A failure
                    // throws before the cash adjustment below runs.
                    if (cashRegisterResult.Success)
                    {
                        var paymentEvent = closeParameters.BuildPaymentEvent(orderBuilder);
                        OrderEventHelper.FireCorrectionChequePrintAuto(orderBuilder, (OrderPaymentEvent) paymentEvent);
                    }
                    else
                    {
                        throw new CashRegisterOperationException(IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterError + ": " + cashRegisterResult.Message);
                    }

                    // For example, refund cash 600 minus sale cash 500 with no change leaves 100
                    // as the net sum passed on. A negative result later becomes a pay in.
                    totalCashAmountInCash -= fullPaymentCorrectionTask.CashPayment - fullPaymentCorrectionTask.GetChangeSum();
                    // The order is re-read because the sale correction may have changed the stored
                    // order, and the builder is refreshed if the instance differs.
                    order = Services.FrontEntities.Get<IBaseOrderEntity>(orderBuilder.Id);
                    if (!ReferenceEquals(order, closedOrder))
                    {
                        orderBuilder.Update(order);
                    }
                }

                // Runs after both corrections so it can read the cash sums recorded by their
                // completed operations.
                CorrectCashRegisterSumIfRequired(orderBuilder.Id, session.Id, cashRegister, task, closeParameters.Cashier, totalCashAmountInCash, changeProgressBarMessage);

                return cashRegisterResult;
            }

            // Older registers print a return cheque for the fiscalized-before-payment sale and
            // then fiscalize the order again as a full payment. The result of that fiscalization
            // is returned.
            PrintReturnChequeForFiscalizedBeforePaymentOrder(orderBuilder, cashRegister, task, closeParameters.Cashier,
                Services.ApiExtensions.Notifications.OnCashChequePrinting(orderBuilder.Id), token, closeParameters.OrderPrices, closeParameters.OrderTaxes,
                determinator, OperationType.FiscalizedBeforePaymentFullRefundOnDelete, changeProgressBarMessage);
            return FiscalizeOrder(orderBuilder, session, closeParameters, token, determinator, suggestRepeatOnError, OperationType.FullPayment, changeProgressBarMessage, isPaymentTypeFastReplacement);
        }

        /// <summary>
        /// Balances register cash after the FFD 1.1 corrections when the register did not move cash
        /// itself. A pay out or pay in is issued for the absolute amount of payInOutSum. The order
        /// is looked up through chequeTask.OrderId, which must have a value.
        /// </summary>
        private void CorrectCashRegisterSumIfRequired(Guid orderId, Guid sessionId, [NotNull] ICashRegister cashRegister, [NotNull] ChequeTask chequeTask, [CanBeNull] IUser cashier, decimal payInOutSum, [CanBeNull] Action<String> changeProgressBarMessage)
        {
            // The completed refund correction for the order supplies the cash sums recorded before
            // and after it.
            var firstFullPaymentOperation = _blockingOperationHelper.TryGetCompleted(chequeTask.OrderId.Value, OperationType.FiscalizedBeforePaymentCorrectionRefundFfd11);
            var cashSumBeforeFfd1161 = _blockingOperationHelper.GetCashSumBefore(firstFullPaymentOperation);
            var cashSumAfterFfd1161 = _blockingOperationHelper.GetCashSumAfter(firstFullPaymentOperation);
            // Nothing is adjusted if either sum is missing or the sums differ, since the register
            // then moved cash during the refund correction.
            if (!cashSumBeforeFfd1161.HasValue || !cashSumAfterFfd1161.HasValue || cashSumBeforeFfd1161.Value != cashSumAfterFfd1161.Value)
            {
                return;
            }

            // A negative net sum means cash must be paid in and a positive one paid out. For
            // example, -50 becomes a pay in of 50.
            var isPayIn = payInOutSum < 0;

            var einvoiceFullPaymentOperation = _blockingOperationHelper.TryGetCompleted(chequeTask.OrderId.Value, OperationType.FiscalizedBeforePaymentCorrectionFfd11);
            // Without a completed sale correction, the refund correction's unchanged cash sum
            // alone is enough to adjust.
            if (einvoiceFullPaymentOperation == null)
            {
                // A net sum of exactly 0.01 is skipped, while -0.01 still goes on to a pay in.
                if (payInOutSum == 0.01M)
                {
                    return;
                }

                var operationKind = isPayIn ? OperationType.PayInCorrectionFfd11 : OperationType.PayOutCorrectionFfd11;
                CashRegisterTask cashRegisterTask = isPayIn
                    ? new PayInTask(cashRegister.Id, Math.Abs(payInOutSum), cashier)
                    {
                        OperationKind = (int)operationKind
                    }
                    : new PayOutTask(cashRegister.Id, Math.Abs(payInOutSum), cashier)
                    {
                        OperationKind = (int)operationKind
                    };
                // An existing builder for this operation kind, session, order and register is
                // reused, otherwise one is created around the new task.
                var builder = _blockingOperationHelper.GetOrCreateBuilder(operationKind, sessionId, orderId, cashRegister.Id, cashRegister.AgentId, cashRegisterTask);
                CorrectionPayInOutFfd11(cashRegister, cashier, builder, payInOutSum, isPayIn, changeProgressBarMessage);
                return;
            }

            var cashSumBeforeFfd1052 = _blockingOperationHelper.GetCashSumBefore(einvoiceFullPaymentOperation);
            var cashSumAfterFfd1052 = _blockingOperationHelper.GetCashSumAfter(einvoiceFullPaymentOperation);
            // With a sale correction present, the adjustment happens only if that operation also
            // left the register cash sum unchanged. Otherwise nothing is done.
            if (cashSumBeforeFfd1052.HasValue && cashSumAfterFfd1052.HasValue && cashSumBeforeFfd1052.Value == cashSumAfterFfd1052.Value)
            {
                if (payInOutSum == 0.01M)
                {
                    return;
                }

                var operationKind = isPayIn ? OperationType.PayInCorrectionFfd11 : OperationType.PayOutCorrectionFfd11;
                CashRegisterTask cashRegisterTask = isPayIn
                    ? new PayInTask(cashRegister.Id, Math.Abs(payInOutSum), cashier)
                    {
                        OperationKind = (int)operationKind
                    }
                    : new PayOutTask(cashRegister.Id, Math.Abs(payInOutSum), cashier)
                    {
                        OperationKind = (int)operationKind
                    };
                var builder = _blockingOperationHelper.GetOrCreateBuilder(isPayIn ? OperationType.PayInCorrectionFfd11 : OperationType.PayOutCorrectionFfd11, sessionId, orderId, cashRegister.Id, cashRegister.AgentId, cashRegisterTask);
                CorrectionPayInOutFfd11(cashRegister, cashier, builder, payInOutSum, isPayIn, changeProgressBarMessage);
            }
        }

        /// <summary>
        /// Executes the pay in or pay out held in the builder's request and throws
        /// CashRegisterOperationException if the register reports failure.
        /// </summary>
        public void CorrectionPayInOutFfd11(ICashRegister cashRegister, IUser cashier, ILongRunningOperationBuilder lroBuilder, decimal sum, bool payIn,
            [CanBeNull] Action<string> changeProgressBarMessage)
        {
            // A zero sum needs no cash movement and returns before touching the register.
            if (sum == 0)
            {
                return;
            }

            // The action is chosen by the task type stored in the builder's request, not by the
            // payIn flag. A request holding neither type does nothing.
            var request = lroBuilder.Request?.Task as PayInTask;
            if (request != null)
            {
                var payInSum = Math.Abs(sum);
                Log.DebugFormat("Executing pay in: {0} for correction cash sum in cash register '{1}'.", payInSum, cashRegister.ToLogStringOrEmpty("cashRegister"));
                decimal actualSum;
                // The amount is taken from the request task, and the actual sum the register
                // reports is only logged.
                var result = Services.CashRegister.DoPayIn(cashRegister, cashier, lroBuilder, request, changeProgressBarMessage, out actualSum, true);
                if (!result.Success)
                {
                    throw new CashRegisterOperationException(IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterError + ": " + result.Message);
                }

                Log.Debug($"Correction pay in result: {result.Success}, payInSum={payInSum}, actualSum={actualSum}.");
            }
            else
            {
                var request2 = lroBuilder.Request?.Task as PayOutTask;
                if (request2 != null)
                {
                    var payOut = Math.Abs(sum);
                    Log.DebugFormat("Executing pay out: {0} for correction cash sum in cash register '{1}'.", payOut, cashRegister.ToLogStringOrEmpty("cashRegister"));
                    decimal actualSum;
                    var result = Services.CashRegister.DoPayOut(cashRegister, cashier, lroBuilder, request2, changeProgressBarMessage, out actualSum);
                    if (!result.Success)
                    {
                        throw new CashRegisterOperationException(IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterError + ": " + result.Message);
                    }

                    Log.Debug($"Pay out result: {result.Success}, payOut={payOut}, actualSum={actualSum}");
                }
            }
        }

        /// <summary>
        /// Returns the close parameters' payment transactions with a closed transaction added for
        /// each non-zero prepayment, after checking that the total covers the order.
        /// </summary>
        private List<IOrderPaymentTransaction> BuildTransactions([NotNull] IBaseOrder order, [NotNull] ICashRegister cashRegister, [NotNull] ICafeSession cafeSession, [NotNull] IOrderCloseParameters closeParameters)
        {
            Log.Debug("Building payment transactions");
            var transactions = closeParameters.PaymentTransactions;
            // Write-offs get neither prepayment transactions nor the sufficiency check.
            if (closeParameters.IsWriteoff)
            {
                return transactions;
            }

            // Zero-sum prepayments are skipped. The list is materialized before the loop, which
            // completes items as it goes.
            foreach (var paymentItem in order.GetPrepayItems().Where(item => item.Sum != 0).ToList())
            {
                // Prepayments processed as discounts still get a transaction but are not added to
                // the payment event's prepay total.
                if (!paymentItem.IsProcessedAsDiscount())
                {
                    closeParameters.PaymentEvent.AddPrepay(paymentItem.Sum);
                }

                var prepayTransaction = paymentItem.BaseType.CreatePrepayClosedTransaction(paymentItem, closeParameters.Cashier, cafeSession, closeParameters.OrderId, cashRegister, closeParameters.ExternalCashDrawer);
                paymentItem.CompleteOrderTransaction(prepayTransaction);
                transactions.Add(prepayTransaction);
            }

            // Throws if the collected transactions do not cover the order, so the caller gets no
            // list in that case.
            CheckPaymentsSum(order, transactions, closeParameters.OrderPrices, closeParameters.OrderTaxes);
            return transactions;
        }

        /// <summary>
        /// Throws when the transactions' total is below the order's result sum after split-VAT and
        /// rounding adjustments.
        /// </summary>
        private void CheckPaymentsSum([NotNull] IBaseOrder order, [NotNull] IEnumerable<IOrderPaymentTransaction> transactions, [NotNull] IOrderPrices orderPrices, [NotNull] IOrderTaxes orderTaxes)
        {
            var sumByPreliminaryPayments = transactions.Sum(item => item.Sum);
            var resultSum = GetResultSum(order, orderPrices, order.Discounts.FixedAppliedDiscounts, orderTaxes);
            // Split VAT for the whole order takes precedence. The per-guest split is used only
            // when it is absent and payments are split by guests.
            if (order.VatInvoiceParameters?.IsSplitVat == true)
                resultSum = resultSum - ServiceFactory.Instance.Orders.GetSplitVatSumForWholeOrder(order, orderPrices, orderTaxes);
            else if (order.PaymentSplitMode == PaymentSplitMode.ByGuests)
            {
                // Only guests whose VAT invoice parameters are marked split are summed. Missing
                // detailed parameters count as 0.
                var splitVatSumByGuest = order.DetailedVatInvoiceParameters?
                    .Where(p => p.Value.IsSplitVat)
                    .Sum(p => GetSplitVatSumForGuest(order, guestId: p.Key));
                resultSum = resultSum - (splitVatSumByGuest ?? 0);
            }
            var nondiscountRoundingSum = Services.Discounts.GetNondiscountRoundingSum(order.Payments, resultSum);
            // For example, payments 990 against a result sum of 1000 pass with rounding -10,
            // because 990 - 1000 + 10 = 0, but throw with rounding 0.
            if (sumByPreliminaryPayments - resultSum - nondiscountRoundingSum < 0)
            {
                throw new BrarovoException(String.Format(IxteMex.Localization.Resources.CashServerLocalResources.NotEnoughPaymentErrorFormat, order.Number, sumByPreliminaryPayments, resultSum));
            }
        }

        /// <summary>
        /// Closing is allowed only from CLOSING or NEW, and any other status throws with the status
        /// name appended.
        /// </summary>
        private static void CheckOrderStatus(OrderStatus status)
        {
            if (status.NotIn(OrderStatus.CLOSING, OrderStatus.NEW))
                throw new BrarovoException(IxteMex.Localization.Resources.CashServerLocalResources.CannotCloseOrderWrongOrderStatus + ": " + status.ToString());
        }

        /// <summary>
        /// Processes every bonus item against the close parameters, then saves the order under the
        /// lock token if the order has bonus items.
        /// </summary>
        private void ProcessBonuses([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] IOrderCloseParameters closeParameters, [NotNull] ILockedObjectsToken token)
        {
            // The items are copied to a list first, so processing works over a fixed set.
            var bonusesList = orderBuilder.BonusItems.ToList();
            Log.DebugFormat("Processing bonuses. Count [{0}].", bonusesList.Count);
            foreach (var bonusItem in bonusesList)
            {
                Log.DebugFormat("Processing bonus [{0}] from order [{1}]", bonusItem, orderBuilder.Id);
                try
                {
                    bonusItem.Process(orderBuilder, closeParameters);
                }
                catch (Exception e)
                {
                    Log.Error("Processing bonus failed", e);
                }
            }

            // The count is read again after processing, and saving happens only if there are bonus
            // items.
            if (orderBuilder.BonusItems.Count > 0)
            {
                Log.DebugFormat("Saving order after processing bonuses.");
                orderBuilder.ToBaseOrder().Save(token);
            }

            Log.DebugFormat("Processing bonuses finished.");
        }

        /// <summary>
        /// Undoes a failed close: restores the status, resets processed payments, clears close and
        /// VAT invoice data, marks the closing operation failed, then saves the order under the
        /// token.
        /// </summary>
        public void RollbackCloseOrderOperation([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] ILockedObjectsToken token, [CanBeNull] ILongRunningOperation orderClosingOperation = null)
        {
            RollbackUnclosedStatus(orderBuilder);

            // Only payment items that support resetting their processed status are rolled back,
            // and the rest keep their state.
            var prepaymentItems = orderBuilder.GetPaymentItems().Where(p => p.SupportsResetProcessedStatus).ToList();
            foreach (var prepaymentItem in prepaymentItems)
            {
                prepaymentItem.RollbackProcessedStatus(orderBuilder);
            }

            // The close info and the shutdown-on-closing flag are cleared so a later close starts
            // without them.
            orderBuilder.CloseInfo = null;
            orderBuilder.IsShutdownOnClosing = false;

            //Убиваем информацию о ВНН.
            orderBuilder.VatInvoiceInfo = null;
            orderBuilder.VatInvoiceParameters = null;
            orderBuilder.DetailedVatInvoiceInfo = null;
            orderBuilder.DetailedVatInvoiceParameters = null;

            // The closing operation is marked Failed and saved before the order is saved.
            if (orderClosingOperation != null)
            {
                orderClosingOperation.Status = OperationStatus.Failed;
                orderClosingOperation.Save();
            }

            // The order is saved last so that all the resets above are stored together under the
            // lock token.
            orderBuilder.ToBaseOrder().Save(token);
        }
    }
}
