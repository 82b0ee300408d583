using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IOrderCompoundItemComponentStub
    {
        decimal Cost { get; }
        bool IsPricePredefined { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
        decimal Price { get; }
        IProduct Product { get; }
        string ProductCustomName { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }
}
