using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderRootItem: interface of plug-in API V5.
    /// </summary>
    public interface IOrderRootItem : IEntity, IOrderRootItemStub
    {

    }
}
