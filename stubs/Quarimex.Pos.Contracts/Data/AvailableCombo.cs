// Stand-in for Quarimex.Pos.Contracts.Data.AvailableCombo (card/loyalty POS server contract, not served by any registry): a combo that the order's items can fill.
using System;
using System.Collections.Generic;

namespace Quarimex.Pos.Contracts.Data
{
    public class AvailableCombo
    {
        public Guid SpecificationId { get; set; }
        public Dictionary<Guid, Guid?> OrderItemIds { get; set; }
    }
}
