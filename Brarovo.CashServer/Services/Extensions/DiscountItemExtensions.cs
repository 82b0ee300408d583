/*
 * Works out a simple discount's amount. A sum entered by the user wins, and a fixed-sum card
 * discount kind is used only when that sum is zero.
 */
namespace Brarovo.CashServer.Services.Extensions
{
    using System;
    using Data;
    using Data.Discounts;

    /// <summary>
    /// IAppliedDiscountItem extensions
    /// </summary>
    public static class DiscountItemExtensions
    {
        /// <summary>
        /// Размер скидки по типу 
        /// </summary>
        /// <param name="item">Скидка</param>
        /// <returns>Размер скидки</returns>
        public static decimal GetDiscountSum(this ISimpleDiscountItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }


            var discountSum = item.UserSum;
            if (discountSum == 0)
            {
                // Example: UserSum 0 with a fixed sum of 100 gives 100, while UserSum 50 gives 50.
                // If there is no card type or the kind is not a fixed sum, the result stays 0.
                var simpleFixedAmountDiscountType = item.CardDiscountType?.DiscountKind as IDiscountByFixedSum;
                if (simpleFixedAmountDiscountType != null)
                    discountSum = simpleFixedAmountDiscountType.Sum;
            }

            return discountSum;
        }
    }
}
