using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderProductItem : IKitchenOrderCookingItem
    {
        decimal Amount { get; }
        Guid BaseOrderItemId { get; }
        IKitchenOrderCookingItemComment Comment { get; }
        TimeSpan? CookingTime { get; }
        OrderItemCourse Course { get; }
        bool Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        bool IsCookingStarted { get; }
        IRestaurantSection Kitchen { get; }
        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
        DateTime PrintTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        IProduct Product { get; }
        int ServeGroupNumber { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; }
    }
}
