using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItem
    {
        Guid Id { get; }
    }
}
