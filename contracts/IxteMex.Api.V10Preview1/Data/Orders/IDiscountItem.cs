using System;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        Boolean IsSelectivelyApplied { get; }
        IPaymentItem DiscountPaymentItem { get; }
    }
}
