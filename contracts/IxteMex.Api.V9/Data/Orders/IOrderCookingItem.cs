using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItem : IEntity, IOrderCookingItemStub
    {
    }
}
