using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderGuestItem
    {
        Guid Id { get; }
    }
}
