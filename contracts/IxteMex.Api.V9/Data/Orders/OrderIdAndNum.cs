using System;

namespace IxteMex.Api.Data.Orders
{
    public class OrderIdAndNum
    {
        public Guid OrderId { get; set; }

        public int OrderNum { get; set; }
    }
}
