using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// KitchenOrderCompoundItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
    {
        ICompoundItemTemplate Template { get; }
        IKitchenOrderCompoundItemComponent PrimaryComponent { get; }
        IKitchenOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IKitchenOrderItemModifier> CommonModifiers { get; }
    }
}
