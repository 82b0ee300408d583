using System;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PastOrderHrsTransaction
    {
        public string GuestHrsIdentifier { get; set; }
        public string GuestName { get; set; }
        public string RoomNumber { get; set; }
    }
}
