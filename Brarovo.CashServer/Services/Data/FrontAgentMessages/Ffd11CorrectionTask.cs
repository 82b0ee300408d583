using Brarovo.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// A correction cheque in the FFD 1.1 form: the whole cheque plus what it corrects (front copy
    /// of AgentTasks.Ffd11CorrectionTask).
    /// </summary>
    public sealed class Ffd11CorrectionTask : ChequeTask
    {
        // used for serialization
        private Ffd11CorrectionTask()
        {
        }

        public ChequeSale.ChequeTransferType TransferType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        /// <summary>
        /// Дата документа из корректируемого чека
        /// </summary>
        public string DocumentDate { get; set; }

        /// <summary>
        /// Номер документа из корректируемого чека
        /// </summary>
        public string DocumentNumber { get; set; }
    }
}
