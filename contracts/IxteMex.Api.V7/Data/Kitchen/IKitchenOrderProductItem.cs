using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderProductItem : IKitchenOrderCookingItem
    {
        decimal Amount { get; }

        IProduct Product { get; }

        IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; }
    }
}
