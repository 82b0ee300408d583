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
    }
}
