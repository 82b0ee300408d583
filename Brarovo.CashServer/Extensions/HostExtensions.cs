/*
 * Registers the cash server's services on a generic host builder in a single ConfigureServices
 * callback. It sets up log4net logging and a log factory, a singleton token store, the cash
 * server, service client and service factories, and redirected services whose setup depends on the
 * experimental-API flag.
 */
using Brarovo.CrossPlatformUtils;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

using Brarovo.CashServer.Agent;
using Brarovo.CashServer.Sync;
using Brarovo.Framework;
using Brarovo.Framework.Common.Log;
using Brarovo.Data;
using IxteMex.Main;

namespace Brarovo.CashServer.Extensions
{
    public static class HostExtensions
    {
        public static IHostBuilder ConfigureBrarovoHost(this IHostBuilder host, bool enableExperimentalInternalApi, AppStartupOptions startupOptions = null)
        {
            return host.ConfigureServices((context, services) =>
            {
                services.AddLogging(loggingBuilder =>
                {
                    // Removes the providers added by default host setup, so log4net is the only
                    // logging sink.
                    loggingBuilder.ClearProviders();
                    loggingBuilder.AddLog4Net();
                    // A null category applies Trace as the minimum level to every category, so
                    // this layer passes all levels through to the log4net provider.
                    loggingBuilder.AddFilter(null, LogLevel.Trace);
                });

                services.RegisterLogFactory();

                services.AddSingleton<IAuthenticationTokenStore, AuthenticationTokenStore>();

                services.ConfigureCashServerServices();

                services.RegisterServiceClientFactory();
                services.ConfigureServiceFactory();

                services.ConfigureRedirectedServices(enableExperimentalInternalApi);

                // AppStartupOptions is registered only when given, so nothing of that type can be
                // resolved when null was passed.
                if (startupOptions != null)
                {
                    services.AddSingleton(startupOptions);
                }
            });
        }
    }
}
