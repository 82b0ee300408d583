/*
 * Carries one discount entry for a cheque report, linked by id to the order item it applies to;
 * all values are fixed at construction.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CategorizedDiscountInfo
    {
        /// <summary>
        /// Negates percent and sum, so 10 and 25 are stored as -10 and -25; the card number is null
        /// for non-card discounts.
        /// </summary>
        public CategorizedDiscountInfo(Guid parentItemId, IAppliedDiscountItem discount, decimal percent, decimal sum)
            : this(parentItemId, discount.Discount.Type.PrintableName, -percent, -sum, DiscountInfo.GetDiscountCardNumberOrDefault(discount))
        {
        }

        public CategorizedDiscountInfo(Guid parentItemId, string name, decimal percent, decimal sum, string cardNumber)
        {
            ParentItemId = parentItemId;
            Name = name;
            Percent = percent;
            Sum = sum;
            CardNumber = cardNumber;
        }

        public Guid ParentItemId { get; }

        public string Name { get; }

        public decimal Percent { get; }

        public decimal Sum { get; }

        public string CardNumber { get;}
    }
}
