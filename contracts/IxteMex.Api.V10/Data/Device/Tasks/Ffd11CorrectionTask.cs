using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Ffd11CorrectionTask
    {
        public string DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public decimal CreditSum { get; set; }
        public decimal ConsiderationSum { get; set; }
        public decimal RoundSum { get; set; }
        public string BillNumber { get; set; }
        public DateTime OperationTime { get; set; }
        public DateTime OpenTime { get; set; }
        public bool IsOfdElectronicChequeOnly { get; set; }
        public string OfdPhoneNumber { get; set; }
        public bool IsInternetPayment { get; set; }
        public List<ChequePayment> CashPayments { get; set; }
        public List<ChequePayment> CardPayments { get; set; }
        public IReadOnlyList<Guid> PrepaymentIds { get; set; }
        public bool IsPaymentTypeFastReplacement { get; set; }
        public string CashierName { get; set; }
        public CorrectionReason CorrectionReason { get; set; }
        public FfdDocumentType? DocumentType { get; set; }
        public string OfdEmail { get; set; }
        public TaxationSystem? TaxationSystem { get; set; }
        public string AdditionalChequeAttribute { get; set; }
        public List<FiscalTag> FiscalTags { get; set; }
    }
}
