using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// IPaymentType of plug-in API V6 (implemented by PaymentType).
    /// </summary>
    public interface IPaymentType : IEntity
    {
        string Name { get; }
        bool IsCombinable { get; }
        PaymentTypeKind Kind { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }
        bool CanDisplayChange { get; }
        IDiscountType DiscountType { get; }
        bool CanBeExternalProcessed { get; }
    }
}
