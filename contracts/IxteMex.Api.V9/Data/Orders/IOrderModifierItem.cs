using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem
    {
        void SetDiscounts(object arg0);
        Guid Id { get; }
    }
}
