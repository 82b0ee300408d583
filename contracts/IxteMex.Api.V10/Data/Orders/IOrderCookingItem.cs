using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItem : IOrderCookingItemStub
    {
    }
}
