using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// IOrderGuestItemStub of plug-in API V6 (implemented by OrderGuestItem).
    /// </summary>
    public interface IOrderGuestItemStub : IEntity
    {

    }
}
