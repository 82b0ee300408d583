// Stand-in for the hosting extensions of IpcServiceFramework.Hosting.
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace IpcServiceFramework.Hosting
{
    public static class HostBuilderExtensions
    {
        /// <summary>Starts, with the host, an IPC endpoint listening at <paramref name="address"/>:<paramref name="port"/>.</summary>
        public static IHostBuilder InitInternalEndpoint(this IHostBuilder hostBuilder, IPAddress address, int port, string endpointName) =>
            hostBuilder.ConfigureServices((context, services) =>
                services.AddHostedService(provider => new IpcEndpoint(provider, address, port, endpointName)));
    }
}
