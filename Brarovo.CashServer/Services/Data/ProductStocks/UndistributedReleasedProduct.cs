/*
 * An immutable pair of an id and a released product amount, kept positive with at most three
 * decimals. DecreaseAmount returns a new instance with the same id and a smaller amount. It
 * refuses any subtraction that would leave zero or less.
 */
using System;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    internal sealed class UndistributedReleasedProduct
    {
        #region Class constructors

        private UndistributedReleasedProduct()
        {
        }

        internal UndistributedReleasedProduct(Guid id, decimal amount)
        {
            if (amount <= 0)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");
            if (amount - Math.Round(amount, 3) != 0)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount has more than 3 decimal places.");

            this.id = id;
            this.amount = amount;
        }

        #endregion //Class constructors


        #region Internal properties

        internal Guid Id => id;
        internal decimal Amount => amount;

        #endregion //Internal properties

        #region Internal methods

        internal UndistributedReleasedProduct DecreaseAmount(decimal subtrahendAmount)
        {
            if (subtrahendAmount <= 0)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount), subtrahendAmount, "Amount must be positive value.");
            if (subtrahendAmount - Math.Round(subtrahendAmount, 3) != 0)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount), subtrahendAmount, "Amount has more than 3 decimal places.");

            // Subtracting the whole amount or more is rejected. With an amount of 2.5, subtracting
            // 2.5 throws, while subtracting 2.4 gives a new instance holding 0.1.
            if (subtrahendAmount >= amount)
                throw new ArgumentOutOfRangeException(nameof(subtrahendAmount), subtrahendAmount, "Result amount must be positive value.");

            // Goes through the checking constructor. The difference of two values with at most
            // three decimals also has at most three, so those checks pass.
            return new UndistributedReleasedProduct(id, amount - subtrahendAmount);
        }

        #endregion

        #region Instance fields

        private readonly Guid id;
        private readonly decimal amount;

        #endregion //Instance fields
    }
}
