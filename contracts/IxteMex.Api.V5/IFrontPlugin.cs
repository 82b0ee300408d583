using System;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// A plug-in of API V5: the host finds it by this interface (by full name) and disposes it when
    /// the plug-in stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
