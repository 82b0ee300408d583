/*
 * Holds one order-level discount line for a cheque report, with name, percent, sum and masked card
 * number fixed at construction.
 */
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DiscountInfo
    {
        /// <summary>
        /// DiscountHelper derives the percent from the order result sum and the discount sum.
        /// Percent and sum are both negated, so a discount of 50 is stored as -50.
        /// </summary>
        public DiscountInfo(IAppliedDiscountItem discount, decimal orderResultSum)
            : this(discount.Discount.Type.PrintableName, -DiscountHelper.CalculateDiscountPercent(orderResultSum, discount.GetDiscountSum()), -discount.GetDiscountSum(), GetDiscountCardNumberOrDefault(discount))
        {
        }

        /// <summary>
        /// Yields null for discounts that are not card discounts, and otherwise the card's masked
        /// number.
        /// </summary>
        internal static string GetDiscountCardNumberOrDefault(IAppliedDiscountItem appliedDiscountItem)
        {
            return (appliedDiscountItem.Discount as ICardDiscountItem)?.Card.GetMaskedCardNumber();
        }

        public DiscountInfo(string name, decimal percent, decimal sum, string cardNumber)
        {
            Name = name;
            Percent = percent;
            Sum = sum;
            CardNumber = cardNumber;
        }

        public string Name { get; }

        public decimal Percent { get; }

        public decimal Sum { get; }

        public string CardNumber { get;}
    }
}
