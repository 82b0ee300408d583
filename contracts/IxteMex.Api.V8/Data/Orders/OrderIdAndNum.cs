using System;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// The id and the number of an order.
    /// </summary>
    [Serializable]
    public sealed class OrderIdAndNum
    {
        public Guid OrderId { get; set; }

        public int OrderNum { get; set; }
    }
}
