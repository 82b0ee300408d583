using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderServiceItemPeriod
    {
        Guid Id { get; }
    }
}
