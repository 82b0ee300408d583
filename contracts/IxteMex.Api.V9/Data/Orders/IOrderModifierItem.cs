using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem
    {
        void SetDiscounts(object modifiersDiscountItems);
        Guid Id { get; }
    }
}
