using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Threading;
using AdvancedRpcLib.Extra;
using Brarovo.Framework.Common;
using IxteMex.Api.Ipc;
using IxteMex.Api.Modularity;
using IxteMex.Common;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace IxteMex.Api.Host
{
    /// <summary>
    /// The plug-in host process that PluginStartingService starts, one a plug-in, with /a=assembly
    /// /c=class /p=plug-in name /v=version /m=licence module /l=log file, and /i when the hosting
    /// service listens on its RPC channel (else on its remoting channel). It connects to the
    /// PluginHostingService with its shutdown signal, sets up the V10 PluginContext with the services
    /// it is given and creates the plug-in, which runs until the signal comes, the plug-in shuts
    /// itself down or the cash server's process ends. It logs to /l.
    /// </summary>
    internal sealed class Program : MarshalByRefObject, IShutdownSignal
    {
        private const string ServiceChannelName = "IxteMex.Api.Service";

        private static readonly ILog Log = LogManager.GetLogger(typeof(Program));

        /// <summary>The channels Connect opens (the RPC shutdown channel, the remoting callback channel), closed on exit.</summary>
        private static IDisposable shutdownChannel;
        private static IChannel callbackChannel;

        private readonly ManualResetEvent shutdown = new ManualResetEvent(false);

        private static int Main(string[] args)
        {
            try
            {
                return Run(args, Connect);
            }
            catch (Exception ex)
            {
                // A refused Connect (ConnectionDeniedException) ends here too; 2 is the host's exit code
                // for a known crash (PluginStartingService).
                Log.Error("Plugin host failed", ex);
                return 2;
            }
            finally
            {
                shutdownChannel?.Dispose();
                if (callbackChannel != null)
                    ChannelServices.UnregisterChannel(callbackChannel);
            }
        }

        /// <summary>
        /// The host's path from its arguments to the plug-in's end; <paramref name="connect"/> connects to
        /// the hosting service with the arguments and the shutdown signal.
        /// </summary>
        internal static int Run(string[] args, Func<IReadOnlyDictionary<string, string>, IShutdownSignal, ConnectionInfo> connect)
        {
            // "/a=value" gives a: value, "/i" gives i: "".
            var arguments = args.Select(arg => arg.TrimStart('/').Split(new[] { '=' }, 2))
                .ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : string.Empty);
            var appender = new FileAppender
            {
                File = arguments["l"],
                Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception")
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);

            var pluginName = arguments["p"];
            var host = new Program();
            var connection = connect(arguments, host);
            Log.InfoFormat("Plugin “{0}” connected to process {1}", pluginName, connection.ServiceProcessId);

            PluginContext.Initialize(connection.ServiceProvider, LogManager.GetLogger(pluginName), reason =>
            {
                Log.InfoFormat("Plugin “{0}” shuts down: {1}", pluginName, reason);
                host.Shutdown();
            });
            var plugin = Activator.CreateInstance(Assembly.LoadFrom(arguments["a"]).GetType(arguments["c"], true));
            Log.InfoFormat("Plugin “{0}” created: {1}", pluginName, arguments["c"]);

            using (var service = Process.GetProcessById(connection.ServiceProcessId))
                while (!host.shutdown.WaitOne(1000) && !service.HasExited)
                {
                }

            (plugin as IDisposable)?.Dispose();
            Log.InfoFormat("Plugin “{0}” stopped", pluginName);
            return 0;
        }

        /// <summary>
        /// Connects on the hosting service's RPC channel (/i) or its remoting channel, as the cash server's
        /// PluginHostingService listens. Over RPC the service reaches the shutdown signal on the channel
        /// "ShutdownSignal-" + plug-in name (its LazyConnectingShutdownSignal); over remoting through the
        /// signal itself, on this process's own channel.
        /// </summary>
        private static ConnectionInfo Connect(IReadOnlyDictionary<string, string> arguments, IShutdownSignal shutdownSignal)
        {
            IPluginHostingService service;
            if (arguments.ContainsKey("i"))
            {
                var server = RpcChannelFactory.CreateServerChannel("ShutdownSignal-" + arguments["p"], JsonSerializationRules.ShouldForceDefaultConstructor);
                shutdownChannel = server;
                server.ObjectRepository.RegisterSingleton(shutdownSignal);
                server.ListenAsync();
                var client = RpcChannelFactory.CreateClientChannel(ServiceChannelName, JsonSerializationRules.ShouldForceDefaultConstructor);
                client.ConnectAsync(TimeSpan.Zero).GetAwaiter().GetResult();
                service = client.GetServerObjectAsync<IPluginHostingService>().GetAwaiter().GetResult();
            }
            else
            {
                callbackChannel = new IpcRemotingHelper().CreateAndRegisterIpcChannel(ServiceChannelName + "." + Process.GetCurrentProcess().Id, false);
                // The service is published under its program's version; the programs and this host are built as one.
                service = (IPluginHostingService)Activator.GetObject(typeof(IPluginHostingService),
                    $"ipc://{ServiceChannelName}/v{AssemblyHelper.GetAssemblyVersion(Assembly.GetEntryAssembly())}/PluginHostingService");
            }

            return service.Connect(Process.GetCurrentProcess().Id, int.Parse(arguments["m"]), arguments["p"], arguments["v"], shutdownSignal);
        }

        public override object InitializeLifetimeService() => null;

        public void Shutdown() => shutdown.Set();
    }
}
