using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        object Type { get; }
    }
}
