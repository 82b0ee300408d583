using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderCompoundItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderCompoundItem : IOrderCookingItem
    {
        ICompoundItemTemplate Template { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IOrderCompoundItemComponent SecondaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; }
        IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; }
        IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; }
    }
}
