using System;
using System.Collections.Generic;

namespace IxteMex.Api.V5.Data.Kitchen
{
    /// <summary>
    /// IKitchenOrderItemProduct of plug-in API V5 (implemented by KitchenOrderItemProduct).
    /// </summary>
    public interface IKitchenOrderItemProduct : IKitchenOrderCookingItem
    {
        Decimal Amount { get; }
        IxteMex.Api.V5.Data.Assortment.IProduct Product { get; }
        IReadOnlyList<IKitchenOrderItemModifier> Modifiers { get; }
    }
}
