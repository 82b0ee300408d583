using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
    {
        Guid BaseOrderItemId { get; }
        IKitchenOrderCookingItemComment Comment { get; }
        IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers { get; }
        TimeSpan? CookingTime { get; }
        OrderItemCourse Course { get; }
        bool Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        bool IsCookingStarted { get; }
        IRestaurantSection Kitchen { get; }
        IKitchenOrderCompoundItemComponent PrimaryComponent { get; }
        DateTime PrintTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        IKitchenOrderCompoundItemComponent SecondaryComponent { get; }
        int ServeGroupNumber { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
        ICompoundItemTemplate Template { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; }
    }
}
