using IxteMex.Api.Data.Common;

namespace Stubs
{
    /// <summary>
    /// IReserveStub of plug-in API V6 (implemented by Reserve).
    /// </summary>
    public interface IReserveStub : IEntity
    {

    }
}
