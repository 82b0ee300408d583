using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// IStreetStub of plug-in API V6 (implemented by Street).
    /// </summary>
    public interface IStreetStub : IEntity
    {

    }
}
