// Stand-in for Quarimex.Pos.Contracts.Data.CloseRequest (card/loyalty POS server contract, not served by any registry): closes an order on the server.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class CloseRequest
    {
        public CloseRequest(Order order, Deliveries.Delivery delivery)
            : this(order.Id)
        {
            Order = order;
            Delivery = delivery;
        }

        public CloseRequest(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; set; }
        public Order Order { get; set; }
        public Deliveries.Delivery Delivery { get; set; }
    }
}
