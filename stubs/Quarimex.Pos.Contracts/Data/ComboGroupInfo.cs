// Stand-in for Quarimex.Pos.Contracts.Data.ComboGroupInfo (card/loyalty POS server contract, not served by any registry): a combo group with the order item put in it.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class ComboGroupInfo
    {
        public Guid ComboGroupId { get; set; }
        public OrderItem[] OrderItemWithModifiers { get; set; }
    }
}
