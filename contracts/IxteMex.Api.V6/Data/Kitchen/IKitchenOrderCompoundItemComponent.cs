using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderCompoundItemComponent as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenOrderCompoundItemComponent : IEntity
    {
        IProduct Product { get; }
        decimal Amount { get; }
        IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; }
    }
}
