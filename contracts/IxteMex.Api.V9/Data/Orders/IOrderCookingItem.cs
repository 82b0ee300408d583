using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItem
    {
        Guid Id { get; }
    }
}
