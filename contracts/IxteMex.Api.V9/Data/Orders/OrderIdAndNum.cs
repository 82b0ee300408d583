using System;

namespace IxteMex.Api.Data.Orders
{
    public class OrderIdAndNum
    {
        public Guid OrderId { get; set; }

        public object OrderNum { get; set; }
    }
}
