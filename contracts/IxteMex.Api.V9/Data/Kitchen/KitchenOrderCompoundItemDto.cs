using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderCompoundItemDto
    {
        public Guid BaseOrderItemId { get; set; }

        public object CookingPlace { get; set; }

        public ICookingPlaceType CookingPlaceType { get; set; }

        public DateTime CookingTime { get; set; }

        public DateTime PrintTime { get; set; }

        public int ServeGroupNumber { get; set; }

        public int OrderRank { get; set; }

        public string GuestName { get; set; }

        public string Comment { get; set; }

        public IProductSize ProductSize { get; set; }

        public ICompoundItemTemplate CompoundItemTemplate { get; set; }

        public object CommonModifiers { get; set; }

        public object PrimaryComponent { get; set; }

        public object SecondaryComponent { get; set; }
    }
}
