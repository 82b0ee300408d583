using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class DiscountForOrderItem
    {
        public DiscountForOrderItem(Guid orderItemId, decimal discountSum, decimal amount)
        {
            OrderItemId = orderItemId;
            DiscountSum = discountSum;
            Amount = amount;
        }

        public Guid OrderItemId { get; }
        public decimal DiscountSum { get; }
        public decimal Amount { get; }
    }
}
