using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Security
{
    public interface IRole : IEntity
    {
        string Name { get; }
    }
}
