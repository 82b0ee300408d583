using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountCard
    {
        Guid Id { get; }
    }
}
