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
    /// IOrderCompoundItem of plug-in API V5 (implemented by OrderCompoundItem).
    /// </summary>
    public interface IOrderCompoundItem : IOrderCookingItem, IOrderCompoundItemStub
    {
        ICompoundItemTemplate Template { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; }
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
