using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IEntity, IOrderCompoundItemComponentStub
    {
        string ProductCustomName { get; }
        decimal Price { get; }
        bool IsPricePredefined { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        FoodValue FoodValue { get; }
        IProduct Product { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }
}
