using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderModifierItem : IEntity
    {
        decimal Amount { get; }
        bool AmountIndependentOfParentAmount { get; }
        Guid BaseOrderModifierId { get; }
        TimeSpan? CookingTime { get; }
        bool Deleted { get; }
        DateTime? EstimatedCookingBeginTime { get; }
        bool IsHidden { get; }
        bool IsSeparate { get; }
        IRestaurantSection Kitchen { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompleteTime { get; }
        KitchenOrderItemProcessingStatus ProcessingStatus { get; }
        IProduct Product { get; }
        DateTime? ServeTime { get; }
        Guid Id { get; }
    }
}
