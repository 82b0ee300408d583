namespace IxteMex.Api.Data.Orders
{
    public class PastOrderHrsTransaction
    {
        public object GuestHrsIdentifier { get; set; }

        public string GuestName { get; set; }

        public int RoomNumber { get; set; }
    }
}
