using System;
using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.Data.Orders
{
    public interface IDelivery
    {
        Guid Id { get; }
        DeliveryStatus Status { get; }
        string Comment { get; }
    }
}
