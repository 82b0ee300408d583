using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// IHostTerminal: interface of plug-in API V4.
    /// </summary>
    public interface IHostTerminal : IEntity
    {
        bool SingleInstancePluginsCompatible { get; }
    }
}
