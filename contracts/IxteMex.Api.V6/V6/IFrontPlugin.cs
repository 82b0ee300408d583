using System;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// A plug-in of API V6: the host finds it by this interface (by full name) and disposes it when
    /// the plug-in stops.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
