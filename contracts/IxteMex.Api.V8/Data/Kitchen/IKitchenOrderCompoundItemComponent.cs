using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItemComponent
    {
        decimal Amount { get; }
        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
        IProduct Product { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; }
    }
}
