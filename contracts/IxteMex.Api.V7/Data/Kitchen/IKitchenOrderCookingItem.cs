using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItem : IEntity
    {
        Guid BaseOrderItemId { get; }
        IKitchenOrderCookingItemComment Comment { get; }
        TimeSpan? CookingTime { get; }
        OrderItemCourse Course { get; }
        bool Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        bool IsCookingStarted { get; }
        IRestaurantSection Kitchen { get; }
        DateTime PrintTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        int ServeGroupNumber { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
    }
}
