/*
 * Decides whether an Ffd11 correction task should also be handled on the payment-order action,
 * using only the task's operation kind; a null task throws ArgumentNullException.
 */
using System;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
    internal static class ChequeTaskProcessorHelper
    {
        /// <exception cref="ArgumentNullException"><paramref name="correctionTask"/> is <see langword="null"/>.</exception>
        internal static bool ShouldCallFfd11CorrectionOnPaymentOrderAction(Ffd11CorrectionTask correctionTask)
        {
            if (correctionTask == null)
                throw new ArgumentNullException(nameof(correctionTask));

            CashRegisterOperationKind cashRegisterOperationKind = correctionTask.OperationKind;
            // Only these two kinds give true; every other operation kind gives false.
            return cashRegisterOperationKind == CashRegisterOperationKind.Cheque
                  || cashRegisterOperationKind == CashRegisterOperationKind.ServiceCheque;
        }
    }
}
