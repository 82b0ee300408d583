// Stand-in for Quarimex.Pos.Contracts.Data.DynamicDiscount (card/loyalty POS server contract, not served by any registry): the sum a manual condition of the order gives.
using System;

namespace Quarimex.Pos.Contracts.Data
{
    public class DynamicDiscount
    {
        public Guid ManualConditionId { get; set; }
        public decimal Sum { get; set; }
    }
}
