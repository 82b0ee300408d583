using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IKitchenWorkload
    {
        ICookingPlaceType CookingPlaceType { get; }
        Int32 KitchenWorkloadInMinutes { get; }
        Int32 CookCount { get; }
    }
}
