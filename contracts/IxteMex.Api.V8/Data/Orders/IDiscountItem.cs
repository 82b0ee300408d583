using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountItem
    {
        IPaymentItem DiscountPaymentItem { get; }
        IDiscountType DiscountType { get; }
        bool IsSelectivelyApplied { get; }
    }
}
