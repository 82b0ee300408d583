using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A correction cheque of fiscal data format 1.0: sums by payment kind and VAT, and the document it corrects.
    /// </summary>
    [Serializable]
    public class Ffd10CorrectionTask : CashRegisterTask
    {
        public Ffd10CorrectionTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
        }

        public CorrectionDocumentType DocumentType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        public decimal CashSum { get; set; }

        public decimal NonCashSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public string DocumentDateTime { get; set; }

        public string DocumentNumber { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public List<CashRegisterVatData> VatSum { get; set; }
    }
}
