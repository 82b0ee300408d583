using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    public interface IDeliveryOrderEditScreen : IScreenWithOrder
    {
        IDeliveryOrder Order { get; }
    }
}
