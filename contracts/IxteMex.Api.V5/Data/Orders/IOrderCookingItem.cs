using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderCookingItem: interface of plug-in API V5.
    /// </summary>
    public interface IOrderCookingItem : IOrderRootItem, IOrderCookingItemStub
    {

    }
}
