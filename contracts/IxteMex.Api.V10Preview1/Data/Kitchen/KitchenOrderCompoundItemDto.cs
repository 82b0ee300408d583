using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderCompoundItemDto : IKitchenOrderCookingItemDto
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
        public ICompoundItemTemplate CompoundItemTemplate { get; set; }
        public IReadOnlyList<KitchenOrderModifierItemDto> CommonModifiers { get; set; }
        public KitchenOrderCompoundItemComponentDto PrimaryComponent { get; set; }
        public KitchenOrderCompoundItemComponentDto SecondaryComponent { get; set; }
    }
}
