using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentType : IEntity
    {
        string Name { get; }
        bool IsCombinable { get; }
        bool PrintCheque { get; }
        bool ProcessAsDiscount { get; }
        bool FiscalizeAsDiscount { get; }
        PaymentTypeKind Kind { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }
        bool CanDisplayChange { get; }
        IDiscountType DiscountType { get; }
        bool CanBeExternalProcessed { get; }
        bool OpenCashDrawerOnPay { get; }
        IReadOnlyList<IProductCategory> CompatibleCategories { get; }
    }
}
