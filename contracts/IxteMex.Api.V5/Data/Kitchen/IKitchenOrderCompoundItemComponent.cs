using System;
using System.Collections.Generic;
using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderCompoundItemComponent of plug-in API V5 (implemented by KitchenOrderCompoundItemComponent).
    /// </summary>
    public interface IKitchenOrderCompoundItemComponent : IEntity
    {
        IProduct Product { get; }
        Decimal Amount { get; }
        IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; }
    }
}
