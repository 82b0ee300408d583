using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType : IEntity
    {
        bool CanBeExternalProcessed { get; }
        bool CanDisplayChange { get; }
        Api.Data.Orders.IDiscountType DiscountType { get; }
        bool IsCombinable { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }
        PaymentTypeKind Kind { get; }
        string Name { get; }
        bool OpenCashDrawerOnPay { get; }
    }
}
