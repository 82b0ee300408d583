using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderItemProduct as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenOrderItemProduct : IKitchenOrderCookingItem
    {
        decimal Amount { get; }
        IProduct Product { get; }
        IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; }
    }
}
