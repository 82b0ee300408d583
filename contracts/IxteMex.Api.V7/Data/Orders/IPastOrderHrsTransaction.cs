using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IPastOrderHrsTransaction : IEntity
    {
        String GuestHrsIdentifier { get; }
        String GuestName { get; }
        String RoomNumber { get; }
    }
}
