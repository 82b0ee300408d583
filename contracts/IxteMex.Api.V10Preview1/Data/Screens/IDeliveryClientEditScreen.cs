using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    public interface IDeliveryClientEditScreen : IScreenWithOrder
    {
        IDeliveryOrder Order { get; }
    }
}
