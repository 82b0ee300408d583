using System;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// A hotel card transaction of a past order: the guest and the room.
    /// </summary>
    [Serializable]
    public sealed class PastOrderHrsTransaction
    {
        public string GuestHrsIdentifier { get; set; }

        public string GuestName { get; set; }

        public string RoomNumber { get; set; }
    }
}
