using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderProductItem : IOrderRootItem, IOrderProductItemStub
    {
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
        IProduct Product { get; }
    }
}
