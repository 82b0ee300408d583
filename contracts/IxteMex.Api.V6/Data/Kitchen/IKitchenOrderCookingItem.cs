using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderCookingItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenOrderCookingItem : IEntity
    {
        OrderItemCourse Course { get; }
        bool IsCookingStarted { get; }
        DateTime PrintTime { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        DateTime? ServeTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        TimeSpan? CookingTime { get; }
        IRestaurantSection Kitchen { get; }
        IProductSize Size { get; }
        bool Deleted { get; }
        int ServeGroupNumber { get; }
        IKitchenOrderItemProductComment Comment { get; }
    }
}
