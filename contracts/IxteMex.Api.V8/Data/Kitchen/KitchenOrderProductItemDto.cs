using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A product item of a kitchen order a plug-in creates.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderProductItemDto : IKitchenOrderCookingItemDto
    {
        public Guid BaseOrderItemId { get; set; }

        public Guid CookingPlaceId { get; set; }

        public Guid CookingPlaceTypeId { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public DateTime PrintTime { get; set; }

        public int ServeGroupNumber { get; set; }

        public int OrderRank { get; set; }

        public string GuestName { get; set; }

        public KitchenOrderItemCommentDto Comment { get; set; }

        public Guid? ProductSizeId { get; set; }

        public Guid ProductId { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }

        public List<KitchenOrderModifierItemDto> Modifiers { get; set; }
    }
}
