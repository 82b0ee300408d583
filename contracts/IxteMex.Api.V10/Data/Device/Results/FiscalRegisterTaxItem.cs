using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalRegisterTaxItem
    {
        public string TaxId { get; set; }
        public bool IsTaxable { get; set; }
        public bool IsCalculated { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxName { get; set; }
    }
}
