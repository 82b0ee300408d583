using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderPayment
    {
        bool IsPrepay { get; }
        IPaymentType PaymentType { get; }
        decimal Sum { get; }
    }
}
