namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// The terminal the plug-in runs on.
    /// </summary>
    public interface IHostTerminal
    {
        bool SingleInstancePluginsCompatible { get; }
    }
}
