using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Security;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderProductItem of plug-in API V5 (implemented by OrderProductItem).
    /// </summary>
    public interface IOrderProductItem : IOrderCookingItem, IOrderProductItemStub
    {
        IProduct Product { get; }
        decimal Price { get; }
        decimal Cost { get; }
        bool PricePredefined { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; }
        decimal Amount { get; }
        DateTime? CookingStartTime { get; }
        DateTime? CookingFinishTime { get; }
        TimeSpan? CookingTime { get; }
        DateTime? ServeTime { get; }
        IOrderCookingItemComment Comment { get; }
        OrderItemCourse Course { get; }
        IProductSize Size { get; }
        IRestaurantSection Kitchen { get; }
        IOrderGuestItem Guest { get; }
        DateTime? PrintTime { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IUser Waiter { get; }
    }
}
