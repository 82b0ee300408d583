using System;

namespace IxteMex.Api
{
    /// <summary>
    /// A plug-in of the front: the host creates it once it has set up <see cref="PluginContext"/>
    /// and disposes it when the plug-in stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
