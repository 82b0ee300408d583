using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A compound item of a kitchen order a plug-in creates.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderCompoundItemDto : IKitchenOrderCookingItemDto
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

        public List<KitchenOrderModifierItemDto> CommonModifiers { get; set; }

        public KitchenOrderCompoundItemComponentDto PrimaryComponent { get; set; }

        public KitchenOrderCompoundItemComponentDto SecondaryComponent { get; set; }
    }
}
