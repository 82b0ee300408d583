using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderCompoundItemComponent of plug-in API V5 (implemented by OrderCompoundItemComponent).
    /// </summary>
    public interface IOrderCompoundItemComponent : IEntity, IOrderCompoundItemComponentStub
    {
        IProduct Product { get; }
        decimal Price { get; }
        bool PricePredefined { get; }
        decimal Cost { get; }
        decimal? TaxPercent { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }
}
