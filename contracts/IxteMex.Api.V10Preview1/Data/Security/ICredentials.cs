using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface ICredentials : IEntity
    {
    }
}
