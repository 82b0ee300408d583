using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    public interface IHostTerminal : IEntity
    {
        string Name { get; }
        bool SingleInstancePluginsCompatible { get; }
    }
}
