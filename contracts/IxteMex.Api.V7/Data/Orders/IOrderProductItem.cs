using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderProductItem : IOrderCookingItem, IOrderProductItemStub
    {
        Decimal Amount { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; }
        IOrderCookingItemComment Comment { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? CookingStartTime { get; }
        TimeSpan? CookingTime { get; }
        Decimal Cost { get; }
        OrderItemCourse Course { get; }
        Boolean Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IOrderGuestItem Guest { get; }
        Boolean IsPricePredefined { get; }
        IRestaurantSection Kitchen { get; }
        Decimal? OpenPrice { get; }
        Decimal Price { get; }
        DateTime? PrintTime { get; }
        IProduct Product { get; }
        String ProductCustomName { get; }
        Decimal ResultSum { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
        OrderItemStatus Status { get; }
        Decimal? TaxPercent { get; }
        IUser Waiter { get; }
    }
}
