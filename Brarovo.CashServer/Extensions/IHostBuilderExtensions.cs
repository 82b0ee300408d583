using System.Net;

using Brarovo.CrossPlatformUtils;

using Microsoft.Extensions.Hosting;
using IpcServiceFramework.Hosting;

namespace Brarovo.CashServer.Extensions
{
    public static class IHostBuilderExtensions
    {
        public static IHostBuilder InitInternalEndpoint(this IHostBuilder hostBuilder)
        {
            // Название для этого endpoint "InternalEndpoint" жестко вшито в Program.exe и WPF - EndpointsDirectory. Фактически это контракт.
            return hostBuilder.InitInternalEndpoint(IPAddress.Any, 8506, "InternalEndpoint");
        }
    }
}
