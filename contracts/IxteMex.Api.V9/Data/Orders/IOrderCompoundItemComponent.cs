using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent
    {
        void SetDiscounts(object compoundsDiscountItems);
        Guid Id { get; }
    }
}
