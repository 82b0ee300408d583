using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderCookingItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderCookingItem : IOrderRootItem
    {
        decimal Amount { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        TimeSpan? CookingTime { get; }
        DateTime? ServeTime { get; }
        IOrderCookingItemComment Comment { get; }
        OrderItemCourse Course { get; }
        IProductSize Size { get; }
        IRestaurantSection Kitchen { get; }
    }
}
