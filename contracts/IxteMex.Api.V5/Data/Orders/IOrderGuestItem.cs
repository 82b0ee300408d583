using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderGuestItem of plug-in API V5 (implemented by OrderGuestItem).
    /// </summary>
    public interface IOrderGuestItem : IEntity, IOrderGuestItemStub
    {
        string Name { get; }
        int Rank { get; }
    }
}
