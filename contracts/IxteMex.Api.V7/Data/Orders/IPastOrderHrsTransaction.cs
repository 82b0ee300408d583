using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderHrsTransaction
    {
        String GuestHrsIdentifier { get; }
        String GuestName { get; }
        String RoomNumber { get; }
    }
}
