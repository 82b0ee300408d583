/*
 * Holds an amount and its multiplication factor as a pair. Both are stored as given with no range
 * checks and are set only through a constructor.
 */
namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Размер умножения на коэффициент.
    /// </summary>
    public sealed class ProductSizeFactor
    {
        public decimal Amount { get; private set; }

        public decimal Factor { get; private set; }

        private ProductSizeFactor() { }

        public ProductSizeFactor(decimal amount, decimal factor)
        {
            Amount = amount;
            Factor = factor;
        }
    }
}
