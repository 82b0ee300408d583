using System;

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderProductItemDto
    {
        public Guid BaseOrderItemId { get; set; }

        public object CookingPlace { get; set; }

        public object CookingPlaceType { get; set; }

        public DateTime CookingTime { get; set; }

        public DateTime PrintTime { get; set; }

        public int ServeGroupNumber { get; set; }

        public object OrderRank { get; set; }

        public string GuestName { get; set; }

        public string Comment { get; set; }

        public object ProductSize { get; set; }

        public object Product { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }

        public object Modifiers { get; set; }
    }
}
