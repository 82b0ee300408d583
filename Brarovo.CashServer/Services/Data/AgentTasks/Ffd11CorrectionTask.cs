/*
 * Correction cheque task built on ChequeTask. The constructor passes its arguments to the base
 * with a fresh Guid id, and transfer type, correction reason, document date and number are set
 * afterward.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Таск корректировочного чека по ОФД 1.1.
    /// </summary>
    public sealed class Ffd11CorrectionTask : ChequeTask
    {
        /// <summary>
        /// Backing ints for the two enum properties below; the casts accept any number.
        /// </summary>
        private int transferType;
        private int correctionReason;

        private Ffd11CorrectionTask()
        {
        }

        /// <summary>
        /// The argument order differs from the base call: here cashPayment and orderId come before
        /// the two flags, while in the base call they come after them.
        /// </summary>
        public Ffd11CorrectionTask(
            Guid? deviceId,
            IUser cashier,
            decimal cashPayment,
            Guid orderId,
            bool isRefund,
            bool isCancellation)
            : base(Guid.NewGuid(), deviceId, cashier, isRefund, isCancellation, cashPayment, orderId)
        {
        }

        public ChequeSale.ChequeTransferType TransferType
        {
            get => (ChequeSale.ChequeTransferType)transferType;
            set => transferType = (int)value;
        }

        public CorrectionReason CorrectionReason
        {
            get => (CorrectionReason)correctionReason;
            set => correctionReason = (int)value;
        }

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
