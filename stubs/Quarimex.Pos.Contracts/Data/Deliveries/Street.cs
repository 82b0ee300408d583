// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.Street (card/loyalty POS server contract, not served by any registry): the street of a delivery address.
namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public class Street
    {
        public string Name { get; set; }
        public City City { get; set; }
    }
}
