using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderRootItem : IOrderRootItemStub
    {
        IOrderGuestItem Guest { get; }
    }
}
