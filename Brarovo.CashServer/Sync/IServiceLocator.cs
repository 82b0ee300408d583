using System.Collections.Generic;

namespace Brarovo.CashServer.Sync
{
    /// <summary>
    /// Registers the cash server's inter-process services; the hoster starts one endpoint per
    /// contract key in <see cref="RemoteContracts"/>, in registration order.
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>Keys of the registered remote contracts.</summary>
        List<string> RemoteContracts { get; }
    }
}
