using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface IConception : IEntity
    {
        string Name { get; }
        string Code { get; }
    }
}
