using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminal : IEntity
    {
        string Name { get; }
    }
}
