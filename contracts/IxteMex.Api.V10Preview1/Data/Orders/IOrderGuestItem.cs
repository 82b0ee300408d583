using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderGuestItem : IOrderGuestItemStub
    {
        string Name { get; }
        int Rank { get; }
    }
}
