using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderCookingItem of plug-in API V5 (implemented by KitchenOrderCookingItem, KitchenOrderItemProduct).
    /// </summary>
    public interface IKitchenOrderCookingItem : IEntity
    {
        IxteMex.Api.V5.Data.Orders.OrderItemCourse Course { get; }
        System.Boolean IsCookingStarted { get; }
        System.DateTime PrintTime { get; }
        System.Nullable<System.DateTime> EstimatedCookingBeginTime { get; }
        System.Nullable<System.DateTime> Processing1BeginTime { get; }
        System.Nullable<System.DateTime> Processing2BeginTime { get; }
        System.Nullable<System.DateTime> Processing3BeginTime { get; }
        System.Nullable<System.DateTime> Processing4BeginTime { get; }
        System.Nullable<System.DateTime> ProcessingCompleteTime { get; }
        System.Nullable<System.DateTime> ServeTime { get; }
        IxteMex.Api.V5.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        System.Nullable<System.TimeSpan> CookingTime { get; }
        IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection Kitchen { get; }
        IxteMex.Api.V5.Data.Assortment.IProductSize Size { get; }
        Boolean Deleted { get; }
        Int32 ServeGroupNumber { get; }
        IKitchenOrderItemProductComment Comment { get; }
    }
}
