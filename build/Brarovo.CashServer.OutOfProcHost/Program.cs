using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.Framework.Common;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace Brarovo.CashServer.OutOfProcHost
{
    /// <summary>
    /// The host process that the cash server's OutOfProcHostsService starts: reads its <see cref="StartupParams"/>,
    /// publishes itself as the <see cref="IOutOfProcHost"/> of its channel index, signals the started
    /// event and hosts the object that LoadObject names, until the cash server's process ends or the
    /// host is disposed. It logs to its log file in the home path's Logs folder.
    /// </summary>
    internal sealed class Program : MarshalByRefObject, IOutOfProcHost
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Program));

        private readonly ManualResetEvent disposed = new ManualResetEvent(false);

        private static int Main(string[] args)
        {
            var startupParams = new StartupParams(args);
            var appender = new FileAppender
            {
                File = Path.Combine(startupParams.HomePath, "Logs", startupParams.LogFileName),
                Layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception")
            };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            try
            {
                var host = new Program();
                // The client channel calls back into the cash server (the hosted object's events).
                RemotingHelper.RegisterSingletonObjectLight<IOutOfProcHost>();
                RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<IOutOfProcHost>(host,
                    RemotingHelper.GetChannelName(nameof(IOutOfProcHost), startupParams.ServerChannelId));
                using (var started = NamedEventHelper.OpenExistingOrCreateNew(startupParams.HostStartedEventName, instantSet: true))
                    started.Set();
                Log.InfoFormat("Host {0} started on channel {1} for process {2}", host.ProcessId, startupParams.ServerChannelId, startupParams.ParentProcessId);

                using (var parent = Process.GetProcessById(startupParams.ParentProcessId))
                    while (!host.disposed.WaitOne(1000) && !parent.HasExited)
                    {
                    }
                Log.Info("Host stopping");
                host.Dispose();
                RemotingHelper.UnregisterSingletonObject(typeof(IOutOfProcHost));
                return 0;
            }
            catch (Exception ex)
            {
                Log.Fatal("Host failed", ex);
                return 1;
            }
        }

        public override object InitializeLifetimeService() => null;

        public bool IsAlive() => true;

        public int ProcessId { get; } = Process.GetCurrentProcess().Id;

        public object HostedObject { get; private set; }

        public void LoadObject(string assemblyPath, string typeName)
        {
            Log.InfoFormat("Load '{0}' from '{1}'", typeName, assemblyPath);
            HostedObject = Activator.CreateInstance(Assembly.LoadFrom(assemblyPath).GetType(typeName, true));
        }

        /// <summary>Disposes the hosted object and ends the process.</summary>
        public void Dispose()
        {
            var hostedObject = HostedObject;
            HostedObject = null;
            (hostedObject as IDisposable)?.Dispose();
            disposed.Set();
        }
    }
}
