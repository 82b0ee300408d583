using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
    {
        ICompoundItemTemplate Template { get; }
        IKitchenOrderCompoundItemComponent PrimaryComponent { get; }
        IKitchenOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; }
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
