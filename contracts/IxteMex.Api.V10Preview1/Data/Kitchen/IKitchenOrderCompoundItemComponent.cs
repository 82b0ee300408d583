using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItemComponent : IEntity
    {
        IProduct Product { get; }
        decimal Amount { get; }
        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
        IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; }
        FoodValue FoodValue { get; }
    }
}
