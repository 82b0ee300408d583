using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A VAT line of a correction cheque.
    /// </summary>
    [Serializable]
    public sealed class CashRegisterVatData
    {
        public CashRegisterVatData(string taxId, bool isTaxable, bool isCalculated, decimal taxPercent, string taxName)
        {
            TaxId = taxId;
            IsTaxable = isTaxable;
            IsCalculated = isCalculated;
            TaxPercent = taxPercent;
            TaxName = taxName;
        }

        public string TaxId { get; private set; }

        public bool IsTaxable { get; private set; }

        public bool IsCalculated { get; private set; }

        public decimal TaxPercent { get; private set; }

        public string TaxName { get; private set; }

        public bool HaveTaxAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public bool HaveTaxableSum { get; set; }

        public decimal TaxableSum { get; set; }
    }
}
