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
        IProduct Product { get; }
        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; }
        FoodValue FoodValue { get; }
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
        IKitchenOrderCookingItemComment Comment { get; }
        Guid BaseOrderItemId { get; }
    }
}
