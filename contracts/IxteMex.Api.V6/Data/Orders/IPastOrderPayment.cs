using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IPastOrderPayment of plug-in API V6 (implemented by PastOrderPayment).
    /// </summary>
    public interface IPastOrderPayment : IEntity
    {
        IPaymentType PaymentType { get; }
        decimal Sum { get; }
        bool IsPrepay { get; }
    }
}
