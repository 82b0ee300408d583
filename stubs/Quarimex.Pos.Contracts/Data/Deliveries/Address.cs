// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.Address (card/loyalty POS server contract, not served by any registry): the address of a delivery.
namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public class Address
    {
        public Street Street { get; set; }
        public Region Region { get; set; }
    }
}
