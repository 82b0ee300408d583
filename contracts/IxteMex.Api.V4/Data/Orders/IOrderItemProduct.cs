using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IOrderItemProduct of plug-in API V4 (implemented by OrderItemProduct).
    /// </summary>
    public interface IOrderItemProduct : IEntity
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        IOrderItemGuest Guest { get; }
        DateTime? PrintTime { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        TimeSpan? CookingTime { get; }
        DateTime? ServeTime { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IOrderItemProductComment Comment { get; }
        OrderItemCourse Course { get; }
        IRestaurantSection Kitchen { get; }
        List<IOrderItemModifier> AssignedModifiers { get; }
        List<IFixedSimpleModifier> AvailableSimpleModifiers { get; }
        List<IFixedGroupModifier> AvailableGroupModifiers { get; }
        IUser Waiter { get; }
        IOrder Order { get; }
    }
}
