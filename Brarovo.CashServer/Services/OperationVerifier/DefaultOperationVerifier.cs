/*
 * Checks nothing on the device: the operation is marked InProgress before the action, and
 * afterwards whatever response was stored becomes the verdict, with a missing response turned into
 * a status-error failure.
 */
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.OperationVerifier
{
    internal sealed class DefaultOperationVerifier : CashRegisterOperationVerifier
    {
        public DefaultOperationVerifier(
            ICashRegister cashRegister, 
            ILongRunningOperationsHelper longRunningOperationsHelper,
            ILog log)
            : base(cashRegister, longRunningOperationsHelper, log)
        {
        }

        protected override AgentPostResult UpdateStateBeforeOperation(IUser cashier, ILongRunningOperationBuilder lroBuilder,
            CashRegisterResult cachedCashRegisterResult)
        {
            lroBuilder.SetStatus(OperationStatus.InProgress).Save();
            return BuildSuccessResult(null);
        }

        /// <summary>
        /// The status is always set to Completed here, so DoCashRegisterAction never waits on this
        /// verifier; a stored failure leads to the action being run again on the next attempt.
        /// </summary>
        public override AgentPostResult GetOperationResult(IUser cashier, ILongRunningOperationBuilder builder)
        {
            var result = FailedIfNull(builder.Response?.Result,
                IxteMex.Localization.Resources.CashServerLocalResources.CashRegisterStatusError);

            builder.SetStatus(OperationStatus.Completed)
                .SetResponseData(result)
                .Save();

            return result;
        }
    }
}
