using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Screens
{
    public interface IOrderPayScreen : IScreen
    {
        PaymentSplitMode PaymentSplitMode { get; }
        IOrder Order { get; }
    }
}
