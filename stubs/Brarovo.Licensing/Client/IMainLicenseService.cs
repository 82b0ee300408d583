// Stand-in for Brarovo.Licensing.Client.IMainLicenseService: the licence server side that the
// client is linked to (the cash server's RmsLicenseServiceAdapter), here only to hand slots back.
using System;

namespace Brarovo.Licensing.Client
{
    public interface IMainLicenseService
    {
        /// <summary>
        /// Hands the given slots back to the licence server.
        /// </summary>
        void ReleaseConnections(TimeSpan? timeout = null, params Guid[] connectionIds);
    }
}
