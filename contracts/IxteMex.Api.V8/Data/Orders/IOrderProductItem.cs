using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderProductItem : IOrderCookingItem, IOrderProductItemStub
    {
        System.Collections.Generic.IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IProduct Product { get; set; }
    }
}
