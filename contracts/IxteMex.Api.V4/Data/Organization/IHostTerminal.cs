using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    public interface IHostTerminal : IEntity
    {

    }
}
