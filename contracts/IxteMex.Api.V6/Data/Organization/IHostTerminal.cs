using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IHostTerminal of plug-in API V6 (implemented by HostTerminal).
    /// </summary>
    public interface IHostTerminal : IEntity
    {
        string Name { get; }
        bool SingleInstancePluginsCompatible { get; }
    }
}
