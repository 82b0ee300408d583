using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        IProduct Product { get; }
    }
}
