using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// One VAT totalizer of a fiscal cheque or correction: the register's tax id and rate, and the
    /// tax amount and taxable sum, each with a flag that says whether the register reported it.
    /// </summary>
    [DataClass("CashRegisterVatData")]
    public class CashRegisterVatData
    {
        public string TaxId { get; set; }

        public string TaxName { get; set; }

        public decimal TaxPercent { get; set; }

        public bool IsTaxable { get; set; }

        /// <summary>
        /// The rate is a calculated one (VAT included in the price, as 10/110).
        /// </summary>
        public bool IsCalculated { get; set; }

        public bool HaveTaxAmount { get; set; }

        public decimal TaxAmount { get; set; }

        public bool HaveTaxableSum { get; set; }

        public decimal TaxableSum { get; set; }
    }
}
