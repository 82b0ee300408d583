/*
 * Checks whether a cash register operation really took effect, so that a repeated request does not
 * run a fiscal operation twice. CreateVerifier picks a subclass from the register's properties and
 * the server config, or returns null for a virtual register. DoCashRegisterAction first settles
 * any other unfinished operation on the same register. It then replays or resets the current
 * operation's stored result, stores the request and lets the subclass record device state before
 * running the action. Last, it stores the response and asks the subclass for a verdict. All
 * progress lives in the long-running operation builder and is saved between steps, so an operation
 * found InProgress is judged rather than blindly rerun.
 */
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using System;
using CashRegisterTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CashRegisterTask;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    /// <summary>
    /// Subclasses supply two steps: UpdateStateBeforeOperation runs before the action, and
    /// GetOperationResult runs afterwards and must set the status to Completed once it reaches a
    /// verdict, because DoCashRegisterAction treats any other status as unresolved and stops there.
    /// </summary>
    internal abstract class CashRegisterOperationVerifier
    {
        protected readonly ICashRegister CashRegister;
        protected readonly ILog log;
        protected readonly ILongRunningOperationsHelper longRunningOperationsHelper;

        /// <summary>
        /// A null or successful return lets the action run; a failed return is handed to the caller
        /// and the action is not started.
        /// </summary>
        protected abstract AgentPostResult UpdateStateBeforeOperation(IUser cashier, ILongRunningOperationBuilder lroBuilder,
            CashRegisterResult cachedCashRegisterResult);
        public abstract AgentPostResult GetOperationResult(IUser cashier, ILongRunningOperationBuilder lroBuilder);

        protected CashRegisterOperationVerifier(
            ICashRegister cashRegister,
            ILongRunningOperationsHelper longRunningOperationsHelper,
            ILog log)
        {
            if (cashRegister == null) 
                throw new ArgumentNullException(nameof(cashRegister));

            CashRegister = cashRegister;
            this.longRunningOperationsHelper = longRunningOperationsHelper;
            this.log = log;
        }

        /// <summary>
        /// The order of checks decides the verifier. A virtual register gets null, so callers must
        /// cope with no verifier. A disabled option or a custom duplicate check both give
        /// DefaultOperationVerifier. Otherwise OFD support gives a DocumentNumberVerifier that
        /// allows for a number change on shift opening, IsOfdVersionWebkassa gives one that does
        /// not, and anything else falls back to IncomeSumVerifier.
        /// </summary>
        public static CashRegisterOperationVerifier CreateVerifier(
            ICashRegister cashRegister, 
            ILongRunningOperationsHelper longRunningOperationsHelper,
            ILongRunningOperationBuilder lroBuilder,
            ILog log)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            if (cashRegister.IsVirtual())
            {
                log.Info("Execute operation without duplicate print check: it is virtual CR.");
                return null;
            }

            if (!ServiceFactory.Instance.Config.CashServerConfig.CheckDuplicatePrint)
            {
                log.Info("Execute operation without duplicate print check: option disabled.");
                return new DefaultOperationVerifier(cashRegister, longRunningOperationsHelper, log);
            }

            if (cashRegister.GetIsCustomDuplicateCheckSupported())
            {
                return new DefaultOperationVerifier(cashRegister, longRunningOperationsHelper, log);
            }

            if (cashRegister.IsOfdSupported)
                return new DocumentNumberVerifier(cashRegister, longRunningOperationsHelper, log, true);

            if (cashRegister.IsOfdVersionWebkassa)
                return new DocumentNumberVerifier(cashRegister, longRunningOperationsHelper, log, false);

            return new IncomeSumVerifier(cashRegister, longRunningOperationsHelper, log);
        }

        /// <summary>
        /// Runs cashRegisterAction at most once; every early return leaves it unrun, either because
        /// another operation is still unresolved or because the current one is already judged.
        /// </summary>
        public AgentPostResult DoCashRegisterAction(Func<AgentPostResult> cashRegisterAction, 
            ILongRunningOperationBuilder lroBuilder, 
            CashRegisterTask task, // could be null
            bool skipDuplicateCheck,
            IUser cashier,
            CashRegisterResult cachedCashRegisterResult)
        {
            // Looks for another operation on this register still marked InProgress, leaving out
            // the current one by id.
            var nonProcessedOperationBuilder = longRunningOperationsHelper.TryGetBuilder(
                op => op.CashRegisterId == CashRegister.Id 
                        && op.Status == OperationStatus.InProgress
                        && op.Id != lroBuilder.Operation?.Id);

            if (nonProcessedOperationBuilder != null)
            {
                // The earlier operation is judged first; while its verdict stays open, the new
                // action is not started and the earlier result is returned instead.
                var operationResult = GetOperationResult(cashier, nonProcessedOperationBuilder);
                if (nonProcessedOperationBuilder.Operation.Status != OperationStatus.Completed)
                {
                    return operationResult;
                }
            }

            // With the check skipped, the action runs without a before-snapshot, and the operation
            // is marked Completed with whatever the action returned.
            if (skipDuplicateCheck)
            {
                var result = cashRegisterAction();
                lroBuilder.SetStatus(OperationStatus.Completed).SetResponseData(result);
                return result;
            }

            // A New operation, or any status not listed, goes straight on to running the action.
            switch (lroBuilder.Operation.Status)
            {
                // A resumed operation may already have run on the device, so the verifier decides
                // from device state. An open verdict or a success is returned as is; a completed
                // failure falls through and the action runs again.
                case OperationStatus.InProgress:
                    var processedOperationResult = GetOperationResult(cashier, lroBuilder);

                    if (lroBuilder.Operation.Status != OperationStatus.Completed) return processedOperationResult;

                    if (processedOperationResult.Success)
                    {
                        return processedOperationResult;
                    }
                    break;

                case OperationStatus.Completed:
                    // A stored successful result is replayed. Any other stored result resets the
                    // operation to New so that it can be run again.
                    var successfullyCompletedResponse = lroBuilder.Response?.Result;
                    if (successfullyCompletedResponse != null && successfullyCompletedResponse.Success)
                    {
                        return lroBuilder.Response.Result;
                    }

                    lroBuilder.SetStatus(OperationStatus.New).SetResponseData(null).Save();
                    break;
            }

            // The request is stored with the operation id, so GetOperationResult can later pick
            // its rule from builder.Request.
            if (task != null)
            {
                task.OperationId = lroBuilder.Operation.Id;
                lroBuilder.SetRequestData(task).Save();
            }

            var stateBeforeOperationResult = UpdateStateBeforeOperation(cashier, lroBuilder, cachedCashRegisterResult);
            if (stateBeforeOperationResult != null && !stateBeforeOperationResult.Success)
            {
                return stateBeforeOperationResult;
            }

            var actionResult = cashRegisterAction();
            // The response is saved before verification, so a call that resumes this InProgress
            // operation still has it as the fallback verdict.
            lroBuilder.SetResponseData(actionResult).Save();

            return GetOperationResult(cashier, lroBuilder);
        }

        /// <summary>
        /// Keeps a successful source; a null or failed one is replaced by a generic OK result with
        /// an empty message.
        /// </summary>
        protected AgentPostResult BuildSuccessResult(AgentPostResult source)
        {
            if (source != null && source.Success)
                return source;

            return new AgentOkDeviceResult
            {
                Success = true,
                Message = string.Empty
            };
        }
        
        /// <summary>
        /// Keeps a failed defaultResult, which carries the device's own error; a null or successful
        /// one is replaced by an error result with the given message.
        /// </summary>
        protected AgentPostResult BuildFailedResult(AgentPostResult defaultResult, string message)
        {
            if (defaultResult != null && !defaultResult.Success)
                return defaultResult;

            return new AgentErrorDeviceResult
            {
                Success = false,
                Message = message
            };
        }

        /// <summary>
        /// Only null is replaced; a non-null result is returned whether or not it succeeded.
        /// </summary>
        protected AgentPostResult FailedIfNull(AgentPostResult defaultResult, string message = "")
        {
            return defaultResult ?? BuildFailedResult(null, message);
        }
    }
}
