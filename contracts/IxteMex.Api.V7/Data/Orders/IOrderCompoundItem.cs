using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItem : IOrderCookingItem, IOrderCompoundItemStub
    {
        decimal Amount { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; }
        IOrderCookingItemComment Comment { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? CookingStartTime { get; }
        TimeSpan? CookingTime { get; }
        OrderItemCourse Course { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IOrderGuestItem Guest { get; }
        IRestaurantSection Kitchen { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        DateTime? PrintTime { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        DateTime? ServeTime { get; }
        IProductSize Size { get; }
        OrderItemStatus Status { get; }
        ICompoundItemTemplate Template { get; }
        IUser Waiter { get; }
    }
}
