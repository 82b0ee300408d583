using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItemComponent : IEntity
    {
        decimal Amount { get; }
        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
        IProduct Product { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; }
    }
}
