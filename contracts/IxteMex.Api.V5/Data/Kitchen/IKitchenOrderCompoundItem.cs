using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Data.Organization.Sections;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderCompoundItem of plug-in API V5 (implemented by KitchenOrderCompoundItem).
    /// </summary>
    public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
    {
        ICompoundItemTemplate Template { get; }
        IKitchenOrderCompoundItemComponent PrimaryComponent { get; }
        IKitchenOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IKitchenOrderItemModifier> CommonModifiers { get; }
        OrderItemCourse Course { get; }
        Boolean IsCookingStarted { get; }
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
        Boolean Deleted { get; }
        Int32 ServeGroupNumber { get; }
        IKitchenOrderItemProductComment Comment { get; }
    }
}
