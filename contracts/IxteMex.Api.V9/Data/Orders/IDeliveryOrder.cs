using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryOrder
    {
        Guid Id { get; }
    }
}
