using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovedOrderItem
    {
        IProduct Product { get; }
        string ProductCustomName { get; }
        decimal Price { get; }
        decimal Amount { get; }
        decimal Cost { get; }
        IUser Waiter { get; }
        decimal TaxPercent { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IRestaurantSection CookingPlace { get; }
        string Comment { get; }
        IProductSize Size { get; }
        Guid? ParentId { get; }
    }
}
