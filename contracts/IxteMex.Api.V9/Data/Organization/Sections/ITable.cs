using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ITable : IEntity
    {
    }
}
