// Stand-in for Quarimex.Pos.Contracts.Data.Deliveries.DeliveryType (card/loyalty POS server contract, not served by any registry): how a delivery order reaches the guest.
namespace Quarimex.Pos.Contracts.Data.Deliveries
{
    public enum DeliveryType
    {
        Courier,
        SelfService
    }
}
