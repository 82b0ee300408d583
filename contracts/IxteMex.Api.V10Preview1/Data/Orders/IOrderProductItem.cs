using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderProductItem : IOrderProductItemStub
    {
        IProduct Product { get; }
        string ProductCustomName { get; }
        decimal Price { get; }
        decimal Cost { get; }
        decimal? OpenPrice { get; }
        bool IsPricePredefined { get; }
        string CommodityMark { get; }
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        decimal? VatSum { get; }
        IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; }
        FoodValue FoodValue { get; }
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
