// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.City (card/loyalty POS server contract, not served by any registry): the city of a delivery street.
using System;

namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public class City
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Deleted { get; set; }
    }
}
