using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    public interface IUnmodifiableDeliveryOrderScreen
    {
        IDeliveryOrder Order { get; }
    }
}
