using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface ISelectiveDiscountItemSettings
    {
        IReadOnlyCollection<IOrderProductItem> Products { get; }
        IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }
        IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
    }
}
