using System;
using IxteMex.Api.Data.Documents;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class Ffd10CorrectionTask
    {
        public object DocumentType { get; set; }

        public object CorrectionReason { get; set; }

        public decimal CashSum { get; set; }

        public decimal NonCashSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public DateTime DocumentDateTime { get; set; }

        public int DocumentNumber { get; set; }

        public object TaxationSystem { get; set; }

        public decimal VatSum { get; set; }
    }
}
