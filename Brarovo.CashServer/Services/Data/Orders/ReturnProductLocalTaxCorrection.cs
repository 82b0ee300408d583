/*
 * Holds an immutable pair of tax correction amounts for a returned product, set once in the
 * constructor.
 */
namespace Brarovo.CashServer.Services.Data.Orders
{
    public class ReturnProductLocalTaxCorrection
    {
        #region public properties

        public ReturnProductLocalTaxCorrection(decimal sum, decimal vatSum)
        {
            // The sum parameter becomes TaxSum and vatSum becomes TaxVatSum.
            this.TaxSum = sum;
            this.TaxVatSum = vatSum;
        }

        public decimal TaxSum { get; }

        public decimal TaxVatSum { get; }

        #endregion
    }

}
