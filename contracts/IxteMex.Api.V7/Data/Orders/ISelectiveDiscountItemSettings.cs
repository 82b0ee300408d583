using System.Collections.Generic;

namespace IxteMex.Api.Data.Orders
{
    public interface ISelectiveDiscountItemSettings
    {
        IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
        IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }
        IReadOnlyCollection<IOrderProductItem> Products { get; }
    }
}
