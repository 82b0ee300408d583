using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderRootItem
    {
        Guid Id { get; }
    }
}
