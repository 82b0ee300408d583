/*
 * Decides whether a fiscal operation went through by comparing the device's document number,
 * session status and cash sum before and after it. UpdateStateBeforeOperation reads the number and
 * session status from the device, takes the cash sum from the caller's cached result, and saves
 * all three in a DocumentNumberVerifierState on the operation. GetOperationResult reads the device
 * again and applies a rule chosen by the stored task: shift open or close, receipt, or pay-out. A
 * rule that is met closes the operation as a success. When the device gives no usable data, the
 * failure is returned with the operation left open for a later call; otherwise the operation is
 * closed with the stored response as its verdict.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using log4net;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    internal class DocumentNumberVerifier : CashRegisterOperationVerifier
    {
        /// <summary>
        /// When true, a receipt issued while the shift was closed must raise the document number by
        /// 2 rather than 1. CreateVerifier passes true for OFD-supporting registers and false for
        /// the IsOfdVersionWebkassa case.
        /// </summary>
        private readonly bool _expectDocNumberChangeOnSessionOpen;

        public DocumentNumberVerifier(
            ICashRegister cashRegister,
            ILongRunningOperationsHelper longRunningOperationsHelper,
            ILog log,
            bool expectDocNumberChangeOnSessionOpen)
            : base(cashRegister, longRunningOperationsHelper, log)
        {
            _expectDocNumberChangeOnSessionOpen = expectDocNumberChangeOnSessionOpen;
        }

        /// <summary>
        /// A successful stored response is kept as the verdict; anything else becomes a generic OK,
        /// because device state has already shown that the operation took effect.
        /// </summary>
        private AgentPostResult BuildAndSaveSuccessResult(ILongRunningOperationBuilder builder, AgentPostResult lastResponse)
        {
            var result = BuildSuccessResult(lastResponse);

            builder.SetStatus(OperationStatus.Completed).SetResponseData(result).Save();

            return result;
        }

        protected override AgentPostResult UpdateStateBeforeOperation(IUser cashier, ILongRunningOperationBuilder lroBuilder,
            CashRegisterResult cachedCashRegisterResult)
        {
            // Only the document number and session status are requested. A failed read is
            // returned, and DoCashRegisterAction then stops before running the action.
            var statusResult = ChequePrinterDriverHelper.GetCashRegisterStatus(
                CashRegister,
                null,
                statusFields: new ReadOnlyCollection<CashRegisterStatusField>(new[] { CashRegisterStatusField.OfdDocumentNumber,
                    CashRegisterStatusField.SessionStatus }),
                skipAutorun: true);

            if (!statusResult.Success)
                return statusResult;

            var statusInfo = statusResult as CashRegisterStatus;

            var defaultVerifierData = new DocumentNumberVerifierState();

            // The cash sum before the action comes from the caller's cached result, not from the
            // device, so cachedCashRegisterResult must not be null here.
            if (cachedCashRegisterResult.HaveCashSum)
            {
                defaultVerifierData.CashSumBefore = cachedCashRegisterResult.CashSum;
            }

            // A successful read that is not a CashRegisterStatus still lets the action run, but
            // with no number or session status stored, so the number-based rules later have
            // nothing to compare.
            if (statusInfo != null)
            {
                if (statusInfo.HaveOfdDocumentNumber)
                {
                    defaultVerifierData.FnDocumentNumber = statusInfo.OfdDocumentNumber;
                }

                if (statusInfo.HaveSessionStatus)
                {
                    defaultVerifierData.FnSessionStatus = statusInfo.SessionStatus;
                }
            }
            else
            {
                log.Info($"Couldn't get fn status cash register info from “{CashRegister.Name}” ({CashRegister.Id}) before executing serial operation, " +
                         $"received {statusResult.GetType().Name}");
            }
            
            // Clearing the response means GetOperationResult sees only the response stored after
            // this run's action.
            lroBuilder.SetStatus(OperationStatus.InProgress)
                .SetDefaultVerifierData(defaultVerifierData)
                .SetResponseData(null)
                .Save();

            // The cached result is returned if it was successful, otherwise a generic OK.
            return BuildSuccessResult(cachedCashRegisterResult);
        }

        public override AgentPostResult GetOperationResult(IUser cashier, ILongRunningOperationBuilder builder)
        {
            // This is the fallback verdict: the stored response, or a status-error failure if none
            // was stored.
            var result = FailedIfNull(builder.Response?.Result,
                IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterStatusError);

            // Reading the register info checks that the device answers and also supplies the cash
            // sum after the action; a failed read is returned with the status untouched, so the
            // operation stays unresolved.
            var testResult = ChequePrinterDriverHelper.GetCashRegisterInfo(CashRegister);

            if (!testResult.Success)
                return testResult;

            var statusResult = ChequePrinterDriverHelper.GetCashRegisterStatus(
                CashRegister,
                cashier,
                statusFields: new ReadOnlyCollection<CashRegisterStatusField>(new[] { CashRegisterStatusField.OfdDocumentNumber, CashRegisterStatusField.SessionStatus }),
                skipAutorun: true);

            if (!statusResult.Success)
                return statusResult;

            // Without after-data or before-data no comparison is possible, so the operation is
            // closed with the fallback verdict.
            var statusAfter = statusResult as CashRegisterStatus;
            if (statusAfter == null)
            {
                log.Warn("Cannot perform duplicate check. No data after operation");
                builder.SetStatus(OperationStatus.Completed).Save();
                return result;
            }

            var verifierState = builder.Operation.DefaultVerifierData as DocumentNumberVerifierState;
            if (verifierState == null)
            {
                log.Warn("Cannot perform duplicate check. No data before operation");
                builder.SetStatus(OperationStatus.Completed).Save();
                return result;
            }

            // A passing rule returns the stored response if it is a CashRegisterResult, otherwise
            // the register info just read.
            AgentPostResult verifierResult = builder.Response?.Result as CashRegisterResult ?? testResult;

            decimal? cashSumAfter = null;
            if (testResult is CashRegisterResult cashRegisterResult && cashRegisterResult.HaveCashSum)
            {
                cashSumAfter = cashRegisterResult.CashSum;
            }

            // A value captured before that cannot be read now makes the comparison meaningless;
            // the failure is returned without closing the operation, so a later call can judge
            // again.
            if (verifierState.FnDocumentNumber != null && !statusAfter.HaveOfdDocumentNumber ||
                verifierState.FnSessionStatus != null && !statusAfter.HaveSessionStatus)
            {
                log.Warn(
                    "Cannot perform duplicate check. Cash register is temporarily unavailable.");
                return BuildFailedResult(
                    result,
                    IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterStatusError);
            }

            log.Debug($"Duplicate check, state before: (documentNumber={verifierState.FnDocumentNumber ?? 0}, " +
                $"cashSum={verifierState.CashSumBefore ?? 0}, " +
                $"sessionStatus={verifierState.FnSessionStatus ?? 0}), " +
                $"state after: (documentNumber=" +
                $"{(statusAfter.HaveOfdDocumentNumber ? statusAfter.OfdDocumentNumber.ToString(CultureInfo.InvariantCulture) : "")}, " +
                $"cashSumAfter={cashSumAfter ?? 0}, " +
                $"sessionStatus=" +
                $"{(statusAfter.HaveSessionStatus ? statusAfter.SessionStatus.ToString(CultureInfo.InvariantCulture) : "")})");

            // The rule is picked by the type of the stored task. A missing task, or one with no
            // matching rule, ends at the bottom with the operation closed and the fallback
            // verdict.
            var task = builder.Request?.Task;

            // Документ на закрытие или открытие смены

            if (task is OpenSessionTask || task is ZReportTask)
            {
                // For a shift open or close, any rise in the document number counts as done, for
                // example 120 before and 121 after.
                if (statusAfter.HaveOfdDocumentNumber)
                {
                    if (verifierState.FnDocumentNumber != null &&
                        statusAfter.OfdDocumentNumber > verifierState.FnDocumentNumber)
                    {
                        verifierState.CashSumAfter = cashSumAfter;
                        return BuildAndSaveSuccessResult(builder, verifierResult);
                    }
                }

                // Failing that, the session status decides: after an open task the shift must not
                // be Closed, and after a Z-report it must be Closed.
                if (statusAfter.HaveSessionStatus)
                {
                    if (builder.Request?.Task is OpenSessionTask
                        ? statusAfter.SessionStatus != (int)SessionState.Closed
                        : statusAfter.SessionStatus == (int)SessionState.Closed)
                    {
                        verifierState.CashSumAfter = cashSumAfter;
                        return BuildAndSaveSuccessResult(builder, verifierResult);
                    }
                }
            }

            // Документ чека

            if (task is ChequeTask)
            {
                // Example: 57 before with the shift open needs at least 58 after; with the shift
                // closed and the flag set, it needs at least 59.
                int expectedDiff = 1;

                if (verifierState.FnSessionStatus != null && verifierState.FnSessionStatus.Value ==
                    (int)SessionState.Closed && _expectDocNumberChangeOnSessionOpen)
                {
                    ++expectedDiff;
                }

                // If either number is missing, this rule is skipped and the bottom fallback
                // applies.
                if (statusAfter.HaveOfdDocumentNumber && verifierState.FnDocumentNumber != null)
                {
                    if (statusAfter.OfdDocumentNumber >= verifierState.FnDocumentNumber.Value + expectedDiff)
                    {
                        verifierState.CashSumAfter = cashSumAfter;
                        return BuildAndSaveSuccessResult(builder, verifierResult);
                    }

                    log.Warn($"Document number deviation: value before: {verifierState.FnDocumentNumber.Value}, " +
                        $"new value: {statusAfter.OfdDocumentNumber}, " +
                        $"but expected diff is: {expectedDiff}");

                    // A number that rose too little means the receipt did not go through: the
                    // operation is closed with a failure, so a later DoCashRegisterAction runs the
                    // receipt again.
                    var noNumberChangedResult = BuildFailedResult(result, IxteMex.Localization.Resources.CashServerLocalResources.FnDocumentNumberNotChanged);
                    builder.SetStatus(OperationStatus.Completed).SetResponseData(noNumberChangedResult).Save();
                    return noNumberChangedResult;
                }
            }

            // Займы и внесения
            if (task is PayOutTask payOutTask && builder.Operation.OperationType == OperationType.PayOut)
            {
                // For a pay-out, the drawer must drop by at least the task sum: 5000 before and
                // 3000 after is a 2000 drop, enough for a 2000 pay-out but not for a 2500 one.
                // Without a before-sum the rule is skipped; with a before-sum but no after-sum,
                // the failure is returned and the operation stays open.
                var cashSumBefore = verifierState.CashSumBefore;

                if (cashSumBefore != null)
                {
                    if (cashSumAfter != null)
                    {
                        var cashSumDeviation = cashSumBefore.Value - cashSumAfter.Value;
                        if (cashSumDeviation >= payOutTask.Sum)
                        {
                            verifierState.CashSumAfter = cashSumAfter;
                            return BuildAndSaveSuccessResult(builder, verifierResult);
                        }
                    }
                    else
                    {
                        log.Warn("Cannot perform duplicate check. Cash register is temporarily unavailable.");
                        return BuildFailedResult(result,
                            IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterStatusError);
                    }

                }
            }

            // No rule proved success, so the operation is closed with the stored response as the
            // verdict, whatever it says.
            builder.SetStatus(OperationStatus.Completed).Save();
            return result;
        }
    }
}
