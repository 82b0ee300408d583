using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    public interface IUnmodifiableDeliveryOrderScreen : IScreenWithOrder
    {
        IDeliveryOrder Order { get; }
    }
}
