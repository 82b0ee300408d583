using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderGuestItem : IEntity, IOrderGuestItemStub
    {
        string Name { get; }
        int Rank { get; }
    }
}
