using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderPayment : IEntity
    {
        bool IsPrepay { get; }
        IPaymentType PaymentType { get; }
        decimal Sum { get; }
    }
}
