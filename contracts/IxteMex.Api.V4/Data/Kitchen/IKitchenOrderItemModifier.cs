using System;
using IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Organization.Sections;

namespace IxteMex.Api.V4.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemModifier as plug-in API V4 shows it.
    /// </summary>
    public interface IKitchenOrderItemModifier : IEntity
    {
        decimal Amount { get; }
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        IRestaurantSection Kitchen { get; }
        bool Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        DateTime? ServeTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        TimeSpan? CookingTime { get; }
        bool IsSeparate { get; }
    }
}
