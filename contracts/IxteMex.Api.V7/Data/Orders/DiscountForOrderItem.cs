using System;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// A discount sum on an order item, and the amount of the item it covers.
    /// </summary>
    [Serializable]
    public class DiscountForOrderItem
    {
        public DiscountForOrderItem(Guid orderItemId, decimal sum, decimal amount)
        {
            OrderItemId = orderItemId;
            Sum = sum;
            Amount = amount;
        }

        public Guid OrderItemId { get; }

        public decimal Sum { get; }

        public decimal Amount { get; }
    }
}
