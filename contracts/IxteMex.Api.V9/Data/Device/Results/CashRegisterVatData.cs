using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CashRegisterVatData
    {
        public CashRegisterVatData()
        {
        }

        public CashRegisterVatData(string taxId, bool isTaxable, bool isCalculated, decimal taxPercent, string taxName)
        {
            TaxId = taxId;
            IsTaxable = isTaxable;
            IsCalculated = isCalculated;
            TaxPercent = taxPercent;
            TaxName = taxName;
        }

        public bool HaveTaxAmount { get; set; }
        public decimal TaxAmount { get; set; }
        public bool HaveTaxableSum { get; set; }
        public decimal TaxableSum { get; set; }
        public bool IsTaxable { get; set; }
        public bool IsCalculated { get; set; }
        public string TaxId { get; set; }
        public decimal TaxPercent { get; set; }
        public string TaxName { get; set; }
    }
}
