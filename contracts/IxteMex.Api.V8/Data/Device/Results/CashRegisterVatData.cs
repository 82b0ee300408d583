using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// One VAT rate of the cash register and, when known, its tax amount and taxable sum.
    /// </summary>
    [Serializable]
    public class CashRegisterVatData
    {
        public CashRegisterVatData(string taxId, bool isTaxable, bool isCalculated, decimal taxPercent, string taxName)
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

        public bool HaveTaxAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public bool HaveTaxableSum { get; set; }

        public decimal TaxableSum { get; set; }
    }
}
