using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// An edit-session argument standing for a Reserve: the entity itself or a stub of one the session creates.
    /// </summary>
    public interface IReserveStub : IEntity
    {
    }
}
