/*
 * Records a cooking edit of a product stock: who made it, when it was created and last edited, and
 * a positive amount with at most three decimals. Instances are immutable. ChangeAmount checks a
 * new amount and returns a fresh object that keeps the original CreateTime and takes the given
 * time as EditTime.
 */
using System;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    public sealed class ProductStockCookingEditInfo : ProductStockEditInfo
    {
        #region Class constructors

        private ProductStockCookingEditInfo()
        {
        }

        /// <summary>
        /// A new entry uses cookTime as both its create time and its edit time.
        /// </summary>
        internal ProductStockCookingEditInfo(Guid userId, DateTime cookTime, decimal amount) :
            base(userId, cookTime, cookTime)
        {
            if (amount <= 0)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");
            // 0.5 passes. 0.0005 passes the sign check but fails here, because it rounds to 0.000
            // and leaves a nonzero difference.
            if (amount - Math.Round(amount, 3) != 0)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount has more than 3 decimal places.");

            this.amount = amount;
        }

        /// <summary>
        /// Does no checks. Being private, it is reached only from ChangeAmount, which checks the
        /// amount first.
        /// </summary>
        private ProductStockCookingEditInfo(Guid userId, DateTime createTime, DateTime editTime, decimal amount) : base(userId, createTime, editTime) =>
            this.amount = amount;

        #endregion //Class constructors


        #region Public properties

        public decimal Amount => amount;

        #endregion //Public properties

        #region Internal methods

        internal ProductStockCookingEditInfo ChangeAmount(Guid userId, DateTime currentTime, decimal newAmount)
        {
            if (newAmount <= 0)
                throw new ArgumentOutOfRangeException(nameof(newAmount), newAmount, "Amount must be positive value.");
            if (newAmount - Math.Round(newAmount, 3) != 0)
                throw new ArgumentOutOfRangeException(nameof(newAmount), newAmount, "Amount has more than 3 decimal places.");

            // userId is the editor of this change and replaces the previous one, while CreateTime
            // carries over from this instance.
            return new ProductStockCookingEditInfo(userId, CreateTime, currentTime, newAmount);
        }

        #endregion //Internal methods

        #region Instance fields

        private readonly decimal amount;

        #endregion //Instance fields
    }
}
