using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent : IEntity, IOrderCompoundItemComponentStub
    {
        IProduct Product { get; }
        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }
}
