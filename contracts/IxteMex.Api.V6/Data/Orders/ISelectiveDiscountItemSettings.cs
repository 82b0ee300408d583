using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// ISelectiveDiscountItemSettings of plug-in API V6 (implemented by SelectiveDiscountItemSettings).
    /// </summary>
    public interface ISelectiveDiscountItemSettings
    {
        IReadOnlyCollection<IOrderProductItem> Products { get; }
        IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }
        IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
