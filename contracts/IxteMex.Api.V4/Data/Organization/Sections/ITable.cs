using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization.Sections
{
    public interface ITable : IEntity
    {

    }
}
