using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItem : IOrderCookingItemStub, IOrderRootItem
    {
        IOrderCookingItemComment Comment { get; }
        OrderItemStatus Status { get; }
        bool Deleted { get; }
        decimal Amount { get; }
        IProductSize Size { get; }
        IUser Waiter { get; }
    }
}
