using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IEntity, IOrderCompoundItemComponentStub
    {
        IProduct Product { get; }
        String ProductCustomName { get; }
        Decimal Price { get; }
        Boolean IsPricePredefined { get; }
        Decimal Cost { get; }
        Decimal ResultSum { get; }
        Decimal? TaxPercent { get; }
        Decimal? VatSum { get; }
        IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
        FoodValue FoodValue { get; }
    }
}
