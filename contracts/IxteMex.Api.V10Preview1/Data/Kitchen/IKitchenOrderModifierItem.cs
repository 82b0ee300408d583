using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderModifierItem : IEntity
    {
        decimal Amount { get; }
        bool AmountIndependentOfParentAmount { get; }
        bool IsHidden { get; }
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
        Guid BaseOrderModifierId { get; }
        FoodValue FoodValue { get; }
    }
}
