using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class DiscountForOrderItem
    {
        public DiscountForOrderItem(Guid orderItemId, decimal discountSum, decimal amount)
        {
            OrderItemId = orderItemId;
            Sum = discountSum;
            Amount = amount;
        }

        public Guid OrderItemId { get; }
        public decimal Sum { get; }
        public decimal Amount { get; }
    }
}
