using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    public interface IOrderCookingItem : IEntity, IOrderCookingItemStub
    {

    }
}
