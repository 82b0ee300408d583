using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    public interface IScreenWithOrder : IScreen
    {
        IOrder Order { get; }
    }
}
