using System;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderCompoundItemDto
    {
        public Guid BaseOrderItemId { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public DateTime PrintTime { get; set; }
        public int ServeGroupNumber { get; set; }
        public int OrderRank { get; set; }
        public string GuestName { get; set; }
        public string Comment { get; set; }
    }
}
