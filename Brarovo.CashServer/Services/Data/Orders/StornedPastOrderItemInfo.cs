/*
 * Read-only figures for one item of a reversed past order. The internal constructor limits
 * creation to this assembly, where StornedPastOrderInfo builds these items.
 */
namespace Brarovo.CashServer.Services.Data.Orders
{
    public class StornedPastOrderItemInfo
    {
        #region public properties

        public IProduct Product { get; }

        public bool IsMainDish { get; }

        public decimal Amount { get; }

        public decimal Price { get; }

        public decimal SumWithDiscounts { get; }

        /// <summary>
        /// StornedPastOrderInfo computes this as price times amount, while SumWithDiscounts is
        /// copied from the return data.
        /// </summary>
        public decimal SumWithoutDiscounts { get; }

        public IProductSize ProductSize { get; }

        #endregion

        #region constructor

        internal StornedPastOrderItemInfo(IProduct product, bool isMainDish, decimal amount, decimal price,
            decimal sumWithDiscounts, decimal sumWithoutDiscounts, IProductSize productSize)
        {
            Product = product;
            IsMainDish = isMainDish;
            Amount = amount;
            Price = price;
            SumWithDiscounts = sumWithDiscounts;
            SumWithoutDiscounts = sumWithoutDiscounts;
            ProductSize = productSize;
        }
        #endregion
    }
}
