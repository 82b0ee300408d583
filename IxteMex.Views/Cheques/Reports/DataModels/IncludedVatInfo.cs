/*
 * Holds a VAT percent and a VAT sum as immutable decimals; the sum is not computed from the
 * percent.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class IncludedVatInfo
    {
        public IncludedVatInfo(decimal vatPercent, decimal vatSum)
        {
            VatPercent = vatPercent;
            VatSum = vatSum;
        }
        public decimal VatPercent { get; }
        public decimal VatSum { get; }
    }
}
