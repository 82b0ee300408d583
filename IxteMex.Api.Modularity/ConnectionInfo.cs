using System;

namespace IxteMex.Api.Modularity
{
    /// <summary>
    /// Given to a plugin host that connected: the service's process id and the plugin's services.
    /// </summary>
    [Serializable]
    public sealed class ConnectionInfo
    {
        public ConnectionInfo(int serviceProcessId, IServiceProvider serviceProvider)
        {
            ServiceProcessId = serviceProcessId;
            ServiceProvider = serviceProvider;
        }

        public int ServiceProcessId { get; }

        public IServiceProvider ServiceProvider { get; }
    }
}
