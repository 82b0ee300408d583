using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderModifierItemDto
    {
        public Guid BaseOrderItemId { get; set; }
        public IRestaurantSection CookingPlace { get; set; }
        public ICookingPlaceType CookingPlaceType { get; set; }
        public TimeSpan? CookingTime { get; set; }
        public bool IsSeparate { get; set; }
        public Tuple<int, int> OrderRank { get; set; }
        public bool AmountIndependentOfParentAmount { get; set; }
        public bool IsHidden { get; set; }
        public IProduct Product { get; set; }
        public Guid ItemSaleEventId { get; set; }
        public Guid ItemCookingEventId { get; set; }
        public decimal Amount { get; set; }
    }
}
