using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// The service side of plugin hosting: keeps the connected host processes and the licence
    /// connections taken for them.
    /// </summary>
    public interface IHostingService : IDisposable
    {
        IReadOnlyCollection<(Process Process, string SubprocessName)> HostProcessesWithSubprocessName { get; }

        /// <summary>
        /// Holds a licence connection for a module until a plugin of that module connects.
        /// </summary>
        void AddLicenseConnection(int moduleId, IDisposable licenseConnection);

        void StopPlugins(IReadOnlyCollection<string> pluginNames);
    }
}
