using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A correction cheque task.
    /// </summary>
    [Serializable]
    public sealed class CorrectionTask
    {
        public CorrectionTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Guid? Id { get; private set; }

        public string CashierName { get; private set; }

        public Guid CashierId { get; private set; }

        public string CashierTaxpayerId { get; private set; }

        public CorrectionDocumentType DocumentType { get; set; }

        public CorrectionReasonEnum CorrectionReason { get; set; }

        public decimal CashSum { get; set; }

        public decimal NonCashSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public string DocumentDateTime { get; set; }

        public string DocumentNumber { get; set; }

        public string DocumentName { get; set; }

        public TaxationSystem TaxationSystem { get; set; }

        public List<CashRegisterVatData> VatSum { get; set; }
    }
}
