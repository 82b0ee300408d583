using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CashRegisterVatData
    {
        public decimal HaveTaxAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal HaveTaxableSum { get; set; }
        public decimal TaxableSum { get; set; }
        public bool IsTaxable { get; set; }
        public bool IsCalculated { get; set; }
        public Guid TaxId { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxName { get; set; }
    }
}
