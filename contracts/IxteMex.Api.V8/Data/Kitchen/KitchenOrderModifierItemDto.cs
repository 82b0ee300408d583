using System;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// A modifier of a kitchen order item.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderModifierItemDto
    {
        public Guid BaseOrderItemId { get; set; }

        public Guid CookingPlaceId { get; set; }

        public Guid CookingPlaceTypeId { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public bool IsSeparate { get; set; }

        public Tuple<int, int> OrderRank { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public bool IsHidden { get; set; }

        public Guid ProductId { get; set; }

        public Guid ItemSaleEventId { get; set; }

        public Guid ItemCookingEventId { get; set; }

        public decimal Amount { get; set; }
    }
}
