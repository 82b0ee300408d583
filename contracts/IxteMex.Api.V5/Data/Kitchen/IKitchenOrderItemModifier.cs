using System;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization.Sections;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderItemModifier of plug-in API V5 (implemented by KitchenOrderItemModifier).
    /// </summary>
    public interface IKitchenOrderItemModifier : IEntity
    {
        Decimal Amount { get; }
        Boolean AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        IRestaurantSection Kitchen { get; }
        Boolean Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        DateTime? ServeTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        TimeSpan? CookingTime { get; }
        Boolean IsSeparate { get; }
    }
}
