using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovedOrderItem
    {
        Guid Id { get; }
        IProduct Product { get; }
        String ProductCustomName { get; }
        Decimal Price { get; }
        Decimal Amount { get; }
        Decimal Cost { get; }
        IUser Waiter { get; }
        Decimal TaxPercent { get; }
        Decimal VatSum { get; }
        IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IRestaurantSection CookingPlace { get; }
        String Comment { get; }
        IProductSize Size { get; }
        Guid? ParentId { get; }
    }
}
