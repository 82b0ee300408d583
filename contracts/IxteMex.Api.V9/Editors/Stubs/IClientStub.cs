using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    public interface IClientStub : IEntity
    {
    }
}
