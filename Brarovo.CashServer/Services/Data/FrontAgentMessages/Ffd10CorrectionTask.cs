using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// A correction cheque in the FFD 1.0 form (front copy of AgentTasks.Ffd10CorrectionTask).
    /// </summary>
    public class Ffd10CorrectionTask : CashRegisterTask
    {
        // used for serialization
        private Ffd10CorrectionTask()
        {
        }

        // As AgentTasks.Ffd10CorrectionTask's: the front builds the task it sends.
        public Ffd10CorrectionTask(Guid deviceId, IUser cashier, string documentName, decimal nonCashSum, string documentNumber, string documentDateTime)
            : base(true, Guid.NewGuid(), deviceId)
        {
            CashierName = cashier?.Name ?? string.Empty;
            CashierId = cashier?.Id ?? Guid.Empty;
            CashierTaxpayerId = cashier?.TaxpayerIdNumber ?? string.Empty;
            DocumentName = documentName;
            NonCashSum = nonCashSum;
            DocumentNumber = documentNumber;
            DocumentDateTime = documentDateTime;
            TaxationSystem = TaxationSystem.COMMON;
            NdsSum = new List<CashRegisterVatData>();
        }

        public FfdDocumentType DocumentType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        public decimal CashSum { get; set; }

        public decimal NonCashSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public string DocumentDateTime { get; set; }

        public string DocumentNumber { get; set; }

        public string DocumentName { get; set; }

        public TaxationSystem TaxationSystem { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public List<CashRegisterVatData> NdsSum { get; set; }
    }
}
