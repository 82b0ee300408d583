using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// IReserveStub of plug-in API V6 (implemented by Reserve).
    /// </summary>
    public interface IReserveStub : IEntity
    {

    }
}
