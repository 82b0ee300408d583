using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        IProduct Product { get; }
        String ProductCustomName { get; }
        IProductGroup ProductGroup { get; }
        Decimal Amount { get; }
        Decimal PayableAmount { get; }
        Decimal Price { get; }
        Boolean IsPricePredefined { get; }
        Decimal Cost { get; }
        Decimal ResultSum { get; }
        Decimal? TaxPercent { get; }
        Decimal? VatSum { get; }
        IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; }
        Boolean Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IRestaurantSection Kitchen { get; }
        Boolean IsSeparate { get; }
        bool AmountIndependentOfParentAmount { get; }
        FoodValue FoodValue { get; }
        String CommodityMark { get; }
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; }
    }
}
