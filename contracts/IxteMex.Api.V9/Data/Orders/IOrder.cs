using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }
        object AddOrderServiceItem { get; }
    }
}
