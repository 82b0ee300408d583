using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminalsGroup : IEntity
    {
    }
}
