using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IOrderCompoundItemComponentStub
    {
        System.Collections.Generic.IReadOnlyList<IOrderModifierItem> Modifiers { get; }
        IProduct Product { get; set; }

        string ProductCustomName { get; }
        decimal Price { get; }
        bool IsPricePredefined { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }
}
