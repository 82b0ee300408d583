using System.Collections.Generic;
using System.Runtime.Remoting.Channels;

namespace IxteMex.Common
{
    /// <summary>.NET remoting between the processes of this machine (IPC channels), as a service the host resolves.</summary>
    public interface IRemotingHelper
    {
        /// <summary>
        /// Registers a server channel listening on the named pipe <paramref name="portName"/>; the caller
        /// unregisters it (ChannelServices.UnregisterChannel) when done.
        /// </summary>
        IChannel CreateAndRegisterIpcChannel(string portName, bool ensureSecurity);

        /// <summary>Proxies to every object of contract <typeparamref name="T"/> that processes of this machine publish now.</summary>
        IEnumerable<T> GetAllRegisteredObjects<T>();
    }
}
