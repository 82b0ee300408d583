using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderCompoundItemComponent as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderCompoundItemComponent : IEntity
    {
        IProduct Product { get; }
        decimal Price { get; }
        bool PricePredefined { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }
}
