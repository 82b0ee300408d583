// Stand-in for Quarimex.Pos.Contracts.Data.LoyaltyOperation (card/loyalty POS server contract, not served by any registry): a discount a program gives to an order item.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class LoyaltyOperation
    {
        public Guid? OrderItemId { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal? Amount { get; set; }
    }
}
