using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderProductItemDto : IKitchenOrderCookingItemDto
    {
        public Guid BaseOrderItemId { get; set; }
        public IRestaurantSection CookingPlace { get; set; }
        public ICookingPlaceType CookingPlaceType { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public DateTime PrintTime { get; set; }
        public int ServeGroupNumber { get; set; }
        public int OrderRank { get; set; }
        public string GuestName { get; set; }
        public KitchenOrderItemCommentDto Comment { get; set; }
        public IProductSize ProductSize { get; set; }
        public IProduct Product { get; set; }
        public Guid ItemSaleEventId { get; set; }
        public Guid ItemCookingEventId { get; set; }
        public decimal Amount { get; set; }
        public IReadOnlyList<KitchenOrderModifierItemDto> Modifiers { get; set; }
    }
}
