using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderProductItemDto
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

        public IProduct Product { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }

        public object Modifiers { get; set; }
    }
}
