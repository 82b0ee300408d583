/*
 * Detects whether a pay-in, pay-out or cheque actually changed the cash register's totals by
 * comparing register sums captured before the operation with sums read after it.
 * UpdateStateBeforeOperation stores a snapshot of the cash sum and total income sum as the
 * long-running operation's verifier data. GetOperationResult later derives the expected change
 * from the request task, obtains the post-operation sums and compares the two differences within a
 * tolerance equal to the cheque's rounding sum. Each path marks the operation Completed; only
 * paths with a verdict also replace its response data.
 */
using System;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using Brarovo.Framework.Reflection;
using IxteMex.Localization.Resources;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    /// <summary>
    /// Verifier that judges an operation by the movement of the register's cash sum and total
    /// income sum rather than by the stored response alone.
    /// </summary>
    internal sealed class IncomeSumVerifier : CashRegisterOperationVerifier
    {
        public IncomeSumVerifier(ICashRegister cashRegister, ILongRunningOperationsHelper longRunningOperationsHelper, ILog log)
            : base(cashRegister, longRunningOperationsHelper, log)
        {
        }

        /// <summary>
        /// Runs before the operation: records whichever sums the cached register state reports,
        /// marks the operation in progress and clears any earlier response, so GetOperationResult
        /// must come after this call to have a baseline.
        /// </summary>
        protected override AgentPostResult UpdateStateBeforeOperation(IUser cashier, ILongRunningOperationBuilder lroBuilder, CashRegisterResult cachedCashRegisterResult)
        {
            // A sum the register did not report is stored as null, which later disables the
            // comparison for that sum.
            var state = new IncomeSumVerifierState
            {
                CashSumBefore = cachedCashRegisterResult.HaveCashSum ? cachedCashRegisterResult.CashSum : null,
                TotalIncomeSum = cachedCashRegisterResult.HaveTotalIncomeSum ? cachedCashRegisterResult.TotalIncomeSum : null
            };

            lroBuilder.SetStatus(OperationStatus.InProgress).
                SetDefaultVerifierData(state).
                SetResponseData(null).
                Save();

            return cachedCashRegisterResult;
        }

        /// <summary>
        /// Runs after the operation: derives the expected differences, reads the register's current
        /// sums, and returns a success result, a deviation failure, or the stored result unchanged
        /// when nothing could be checked.
        /// </summary>
        public override AgentPostResult GetOperationResult(IUser cashier, ILongRunningOperationBuilder lroBuilder)
        {
            var basicResultOutdated = FailedIfNull(lroBuilder.Response?.Result, CashServerLocalResources.CashRegisterStatusError);

            // Assigned in every switch branch that reaches the comparison; pay-in and pay-out
            // leave the expected income difference at zero.
            decimal expectedCashSumDiff;
            var expectedTotalIncomeSumDiff = default(decimal);
            // Tolerance for both comparisons; it stays zero unless the task is a cheque with a
            // rounding sum.
            var chequeRoundSum = 0.0m;

            ////BEGIN немного костыльная магия
            switch (lroBuilder.Request?.Task)
            {
                case PayInTask payInTask:
                    expectedCashSumDiff = payInTask.Sum;
                    break;
                case PayOutTask payOutTask:
                    expectedCashSumDiff = -payOutTask.Sum;
                    break;
                // Example: cash 1000, cards 500, other payments 0, items 1400 gives allPayments
                // 1500, change 100, expected cash difference 900 and expected income difference
                // 1400.
                case ChequeTask chequeTask:
                    var cardPaymentsSum = chequeTask.CardPayments.Sum(item => item.Sum);
                    var allPayments = chequeTask.CashPayment + cardPaymentsSum + chequeTask.PrepaymentSum +
                                      chequeTask.CreditSum + chequeTask.ConsiderationSum;
                    var itemsSum = chequeTask.Sales.Sum(item => item.Sum ?? decimal.Zero);
                    // Only an overpayment produces change; an underpayment yields zero rather than
                    // a negative change.
                    var changeSum = Math.Max(decimal.Zero, allPayments - itemsSum);
                    expectedCashSumDiff = chequeTask.CashPayment - changeSum;
                    expectedTotalIncomeSumDiff = chequeTask.CashPayment - changeSum + chequeTask.CardPayments.Sum(item => item.Sum);

                    // A storno cheque moves money the other way, so both expectations flip sign,
                    // e.g. 900 becomes -900.
                    if (chequeTask.Storno)
                    {
                        expectedCashSumDiff = -expectedCashSumDiff;
                        expectedTotalIncomeSumDiff = -expectedTotalIncomeSumDiff;
                    }

                    chequeRoundSum = chequeTask.RoundSum ?? 0.0m;
                    log.Debug($"Processing chequeTask cardPayments={cardPaymentsSum}" +
                              $", allPayments={allPayments}" +
                              $", itemsSum={itemsSum}" +
                              $", changeSum={changeSum}" +
                              $", expectedCashSumDiff={expectedCashSumDiff}" +
                              $", expectedTotalIncomeSumDiff={expectedTotalIncomeSumDiff}" +
                              $", chequeRoundSum={chequeRoundSum}");
                    break;
                // Any other task type, or a missing request, completes the operation without
                // checking sums.
                default:
                    lroBuilder.SetStatus(OperationStatus.Completed).Save();
                    return basicResultOutdated;
            }
            ////END

            CashRegisterResult cashRegisterResult;
            // If the stored response already carries register sums they are used; otherwise the
            // register is queried again.
            if (basicResultOutdated is CashRegisterResult fullResult)
                cashRegisterResult = fullResult;
            else
            {
                var cashInfo = Brarovo.CashServer.Agent.Print.ChequePrinterDriverHelper.GetCashRegisterInfo(CashRegister);
                // A failed register query is returned as is, leaving the operation's status
                // untouched.
                if (!cashInfo.Success)
                    return cashInfo;
                
                // Если в кассе не поддерживается запрос информации о наличных, то проверять даже не начинаем - ничего проверить не сможем.
                cashRegisterResult = cashInfo as CashRegisterResult;
                if (cashRegisterResult == null)
                {
                    log.Warn("Cannot perform duplicate check. No data after operation");
                    lroBuilder.SetStatus(OperationStatus.Completed).Save();
                    return basicResultOutdated;
                }
            }

            // Without the snapshot from UpdateStateBeforeOperation there is no baseline to compare
            // with.
            var state = lroBuilder.Operation.DefaultVerifierData as IncomeSumVerifierState;
            // Неожиданно, конечно, но снова краш на релизе вкладкой Кассовые машины.
            if (state == null)
            {
                log.Warn($"Cannot perform duplicate check. No data before operation");
                lroBuilder.SetStatus(OperationStatus.Completed).Save();
                return basicResultOutdated;
            }

            log.Debug($"Duplicate check, state before: (cashSum={state.CashSumBefore}, totalIncomeSum={state.TotalIncomeSum}), expectedCashSumDiff={expectedCashSumDiff}, " +
                      $"state after: (cashSum={cashRegisterResult.CashSum}, totalIncomeSum={cashRegisterResult.TotalIncomeSum}), expectedTotalIncomeSumDiff={expectedTotalIncomeSumDiff}");
            
            var cashSumActualDiff = cashRegisterResult.CashSum - state.CashSumBefore;
            var cashSumDeviationIsOk = !cashRegisterResult.HaveCashSum || 
                                  state.CashSumBefore == null ||
                                  Math.Abs(cashSumActualDiff.GetValueOrDefault(expectedCashSumDiff) - expectedCashSumDiff) <= Math.Abs(chequeRoundSum);

            var totalIncomeSumActualDiff = cashRegisterResult.TotalIncomeSum - state.TotalIncomeSum;
            var totalIncomeSumDeviationIsOk = !cashRegisterResult.HaveTotalIncomeSum ||
                                 state.TotalIncomeSum == null ||
                                 Math.Abs(totalIncomeSumActualDiff.GetValueOrDefault(expectedTotalIncomeSumDiff) - expectedTotalIncomeSumDiff) <= Math.Abs(chequeRoundSum);

            if (cashSumDeviationIsOk && totalIncomeSumDeviationIsOk)
            {
                // Success is reported only if at least one comparison actually ran with a nonzero
                // expected change; a check that could not run or expected no movement proves
                // nothing, so the stored result is returned.
                if ((state.CashSumBefore != null && cashRegisterResult.HaveCashSum && expectedCashSumDiff != 0) ||
                    (state.TotalIncomeSum != null && cashRegisterResult.HaveTotalIncomeSum && expectedTotalIncomeSumDiff != 0))
                {
                    var successfulResult = BuildSuccessResult(basicResultOutdated);
                    lroBuilder.SetStatus(OperationStatus.Completed).
                        SetResponseData(successfulResult).
                        Save();
                    return successfulResult;
                }

                lroBuilder.SetStatus(OperationStatus.Completed).Save();
                return basicResultOutdated;
            }

            // Cash deviation is reported first; when both sums deviate, only the cash one reaches
            // the result.
            if (!cashSumDeviationIsOk)
            {
                log.Warn($"Cash sum deviation: expected diff: {expectedCashSumDiff}, but actual diff is: {cashSumActualDiff}");
                var cashSumDeviationResult = BuildFailedResult(basicResultOutdated,
                    string.Format(CashServerLocalResources.CashSumDeviationFormat, $"{Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(cashRegisterResult.CashSum.Value - state.CashSumBefore.Value)}", Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(expectedCashSumDiff)));
                lroBuilder.SetStatus(OperationStatus.Completed).
                    SetResponseData(cashSumDeviationResult).
                    Save();
                return cashSumDeviationResult;
            }

            log.Warn($"Total income sum deviation: expected diff: {expectedTotalIncomeSumDiff}, but actual diff is: {totalIncomeSumActualDiff}");

            var totalIncomeDeviationResult = BuildFailedResult(basicResultOutdated,
                    string.Format(CashServerLocalResources.TotalIncomeDeviationFormat, $"{Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(cashRegisterResult.TotalIncomeSum.Value - state.TotalIncomeSum.Value)}", Brarovo.Framework.Common.Currency.CurrencyHelper.MoneyToString(expectedTotalIncomeSumDiff)));
            lroBuilder.SetStatus(OperationStatus.Completed).
                SetResponseData(totalIncomeDeviationResult).
                Save();
            return totalIncomeDeviationResult;
        }
    }

    /// <summary>
    /// Snapshot stored as the operation's verifier data between the two calls of the verifier.
    /// </summary>
    [Serializable]
    public sealed class IncomeSumVerifierState: IVerifierData
    {
        /// <summary>
        /// Total income sum before the operation, or null when the register did not report it.
        /// </summary>
        public decimal? TotalIncomeSum { get; set; }

        public decimal? CashSumBefore { get; set; }

        public decimal? CashSumAfter { get; set; }
    }
}
