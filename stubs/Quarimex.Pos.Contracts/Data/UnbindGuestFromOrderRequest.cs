// Stand-in for Quarimex.Pos.Contracts.Data.UnbindGuestFromOrderRequest (card/loyalty POS server contract, not served by any registry): unbinds the guest from an order.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class UnbindGuestFromOrderRequest
    {
        public Guid OrderId { get; set; }
    }
}
