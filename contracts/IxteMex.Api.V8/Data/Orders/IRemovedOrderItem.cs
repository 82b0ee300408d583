using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovedOrderItem
    {
        decimal Amount { get; }
        string Comment { get; }
        IRestaurantSection CookingPlace { get; }
        ICookingPlaceType CookingPlaceType { get; }
        decimal Cost { get; }
        Guid Id { get; }
        Guid? ParentId { get; }
        decimal Price { get; }
        IProduct Product { get; }
        string ProductCustomName { get; }
        IProductSize Size { get; }
        decimal TaxPercent { get; }
        IUser Waiter { get; }
    }
}
