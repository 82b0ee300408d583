using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Results;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class Ffd10CorrectionTask
    {
        public Ffd10CorrectionTask(string settlementAddress, string settlementPlace, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
        {
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public string SettlementAddress { get; set; }
        public string SettlementPlace { get; set; }
        public FfdDocumentType DocumentType { get; set; }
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
        public Guid? Id { get; set; }
        public string CashierName { get; set; }
        public Guid? CashierId { get; set; }
        public string CashierTaxpayerId { get; set; }
    }
}
