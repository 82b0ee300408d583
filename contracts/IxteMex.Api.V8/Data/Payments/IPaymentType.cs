using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType : IEntity
    {
        bool CanBeExternalProcessed { get; }
        bool CanDisplayChange { get; }
        IDiscountType DiscountType { get; }
        bool FiscalizeAsDiscount { get; }
        bool IsCombinable { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }
        PaymentTypeKind Kind { get; }
        string Name { get; }
        bool OpenCashDrawerOnPay { get; }
        bool PrintCheque { get; }
        bool ProcessAsDiscount { get; }
    }
}
