using System;

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderCompoundItemDto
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

        public object CompoundItemTemplate { get; set; }

        public object CommonModifiers { get; set; }

        public object PrimaryComponent { get; set; }

        public object SecondaryComponent { get; set; }
    }
}
