// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.Region (card/loyalty POS server contract, not served by any registry): the region of a delivery address.
using System;

namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public class Region
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
