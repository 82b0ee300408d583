// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.Delivery (card/loyalty POS server contract, not served by any registry): the delivery of an order sent with it.
using System;

namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public class Delivery
    {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public DeliveryType Type { get; set; }
        public Address Address { get; set; }
        public string SourceKey { get; set; }
        public string MarketingSource { get; set; }
    }
}
