using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization.Sections;

namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderItemProduct of plug-in API V4 (implemented by KitchenOrderItemProduct).
    /// </summary>
    public interface IKitchenOrderItemProduct : IEntity
    {
        decimal Amount { get; }
        IProduct Product { get; }
        IRestaurantSection Kitchen { get; }
        bool Deleted { get; }
        OrderItemCourse Course { get; }
        int ServeGroupNumber { get; }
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
        IKitchenOrderItemProductComment Comment { get; }
        List<IKitchenOrderItemModifier> Modifiers { get; }
    }
}
