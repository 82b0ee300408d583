using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class OrderIdAndNum
    {
        public Guid OrderId { get; set; }
        public int OrderNum { get; set; }
    }
}
