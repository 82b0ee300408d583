using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IOrderCompoundItemComponentStub
    {
        System.Collections.Generic.IReadOnlyList<IOrderModifierItem> Modifiers { get; }
        IProduct Product { get; set; }
    }
}
