using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalRegisterTaxItem
    {
        public FiscalRegisterTaxItem()
        {
        }

        public FiscalRegisterTaxItem(string taxId, bool isTaxable, bool isCalculated, decimal taxPercent, string taxName)
        {
            TaxId = taxId;
            IsTaxable = isTaxable;
            IsCalculated = isCalculated;
            TaxPercent = taxPercent;
            TaxName = taxName;
        }

        public string TaxId { get; set; }
        public bool IsTaxable { get; set; }
        public bool IsCalculated { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxName { get; set; }
    }
}
