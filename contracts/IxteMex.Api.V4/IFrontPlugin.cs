using System;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// A plug-in of API V4: the host finds it by this interface (by full name) and disposes it when
    /// the plug-in stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
