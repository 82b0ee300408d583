/*
 * Accepts plugin host processes that connect over .NET Remoting, when a remoting helper is given,
 * or otherwise over an RPC server channel. Each connected host becomes a PluginHost that owns its
 * process handle, license connection, authentication service and weakly held resources. Connect
 * checks for duplicates, takes a license, resolves the process, checks its parent and returns a
 * per-plugin service provider. When a host process exits, its Exited handler queues it and
 * releases a semaphore, and a background loop removes the host under syncObj and asks the starting
 * service to restart it unless the exit code is 0. StopPlugins and Dispose signal hosts to shut
 * down, wait for them, then kill any that are still running.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using AdvancedRpcLib;
using AdvancedRpcLib.Extra;
using log4net;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CrossPlatformUtils;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Windows;
using IxteMex.Api.Common;
using IxteMex.Api.Licensing;
using IxteMex.Api.Modularity;
using IxteMex.Common;
using IxteMex.Common.Core;
using Brarovo.Telemetry;
using Wintellect.PowerCollections;
using LoggerFactory = Microsoft.Extensions.Logging.LoggerFactory;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Derives from MarshalByRefObject so a remoting proxy can call into this instance. In the RPC
    /// branch the same instance is registered as a singleton, so both transports reach one shared
    /// state guarded by syncObj.
    /// </summary>
    internal sealed class PluginHostingService : MarshalByRefObject, IPluginHostingService, IHostingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginHostingService>();
        /// <summary>
        /// Shared by Dispose and StopPlugins: hosts still running after this wait are killed.
        /// </summary>
        private static readonly TimeSpan HostProcessShutdownTimeout = TimeSpan.FromSeconds(10);

        private readonly object syncObj = new object();
        private readonly List<PluginHost> pluginHosts = new List<PluginHost>();
        /// <summary>
        /// Keyed by license module id and able to hold several connections per id.
        /// AddLicenseConnection fills it, AcquireLicense hands entries out one at a time, and
        /// Dispose releases whatever is left.
        /// </summary>
        private readonly MultiDictionary<int, IDisposable> preAcquiredLicenseConnections =
            new MultiDictionary<int, IDisposable>(true);
        private readonly IStartingService startingService;
        private readonly Brarovo.CashServer.Services.Licensing.ILicensingService licensingService;
        private readonly object serviceChannel;
        private readonly bool useRemoting;
        /// <summary>
        /// Filled by OnHostProcessExited on whatever thread raises Exited, without taking syncObj,
        /// and drained by HandleProcessExitedQueue; this is why it is a concurrent queue.
        /// </summary>
        private readonly ConcurrentQueue<Process> exitedProcesses = new ConcurrentQueue<Process>();
        private readonly IRpcServerChannel server;
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
        /// <summary>
        /// Starts at zero, so the exit loop sleeps until an exit or Dispose releases it. One
        /// release can cover several queued processes because the loop drains the whole queue on
        /// each wake-up.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(0);
        private readonly Task processExitedTask;
        /// <summary>
        /// Read without the lock by the Exited handler and the exit loop, so it is volatile. It
        /// becomes true as soon as Dispose starts, while disposed is set under the lock only once
        /// teardown has finished.
        /// </summary>
        private volatile bool disposing;
        private bool disposed;
        public IReadOnlyCollection<(Process Process, string SubprocessName)> HostProcessesWithSubprocessName
        {
            get
            {
                // Returns a copied list made under the lock, so callers can enumerate it while
                // hosts connect or exit.
                lock (syncObj)
                    return pluginHosts.Select(i => (i.Process, i.Name)).ToList();
            }
        }

        public PluginHostingService(IStartingService startingService, Brarovo.CashServer.Services.Licensing.ILicensingService licensingService, IRemotingHelper? remotingHelper)
        {
            if (startingService is null)
                throw new ArgumentNullException(nameof(startingService));

            this.startingService = startingService;
            this.licensingService = licensingService;
            // The transport is chosen once here; Dispose and Connect branch on the same flag
            // later.
            useRemoting = remotingHelper is not null;

            if (useRemoting)
            {
                serviceChannel = remotingHelper!.CreateAndRegisterIpcChannel("IxteMex.Api.Service", true);
                var version = AssemblyHelper.GetAssemblyVersion(Assembly.GetEntryAssembly()!);
                var uriName = $"v{version}/PluginHostingService";
                // The instance is published under the IPluginHostingService type. Because
                // InitializeLifetimeService returns null, the lease never expires, and the
                // instance stays reachable until Dispose disconnects it.
                RemotingServices.Marshal(this, uriName, typeof(IPluginHostingService));
            }
            else
            {
                server = RpcChannelFactory.CreateServerChannel("IxteMex.Api.Service",
                    shouldForceDefaultConstructor: JsonSerializationRules.ShouldForceDefaultConstructor,
                    loggerFactory: LoggerFactory.Create(builder => builder.AddLog4Net()));
                server.ObjectRepository.RegisterSingleton(this);
                // Listening proceeds in the background, and the constructor continues without
                // waiting for it.
                server.ListenAsync();
            }

            // Started last, once the channel is up, so exits of connecting hosts have a consumer.
            processExitedTask = Task.Run(() => HandleProcessExitedQueue(cancellationToken.Token));

            Log.Debug("Plugin hosting service started");
        }

        /// <summary>
        /// Stops the exit loop before touching the hosts. Otherwise the loop could restart a plugin
        /// while the service is closing it.
        /// </summary>
        public void Dispose()
        {
            if (disposing)
                return;

            disposing = true;
            // Cancelling the token and then releasing the semaphore both wake a pending WaitAsync,
            // so the loop observes the cancellation and ends.
            cancellationToken.Cancel();
            semaphore.Release();

            // The loop uses the token and the semaphore, so they are disposed only after it has
            // finished.
            processExitedTask?.Wait();

            cancellationToken.Dispose();
            semaphore.Dispose();

            lock (syncObj)
            {
                if (disposed)
                    return;

                // Every connected host is given the full timeout to exit and is then disposed,
                // with the survivors killed. The list itself is not cleared, and later calls see
                // disposed = true instead.
                CloseOrKillHostProcesses(pluginHosts, HostProcessShutdownTimeout);

                if (useRemoting)
                {
                    RemotingServices.Disconnect(this);
                    ChannelServices.UnregisterChannel((IChannel) serviceChannel);
                }
                else
                {
                    server.Dispose();
                }

                // Releases pre-acquired license connections that were never handed to a plugin.
                preAcquiredLicenseConnections.Values.DisposeItems();

                Log.Debug("Plugin hosting service disposed");
                disposed = true;
            }
        }

        /// <summary>
        /// A zero timeout skips the graceful wait and goes straight to killing. A negative timeout
        /// throws. Every host in the collection is disposed at the end, whether it exited or was
        /// killed.
        /// </summary>
        private void CloseOrKillHostProcesses(IReadOnlyCollection<PluginHost> pluginHostsToClose, TimeSpan closingTimeout)
        {
            if (pluginHostsToClose is null)
                throw new ArgumentNullException(nameof(pluginHostsToClose));

            if (closingTimeout < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(closingTimeout), closingTimeout, "Closing timeout is negative.");

            if (pluginHostsToClose.Count == 0)
                return;

            if (closingTimeout > TimeSpan.Zero)
            {
                // The using disposes the wait handle right after the wait. Exit callbacks that
                // arrive later hit ObjectDisposedException, which CloseHostProcesses catches.
                using var allProcessesExited = CloseHostProcesses(pluginHostsToClose);
                Log.DebugFormat("Waiting {0} host processes to exit...", pluginHostsToClose.Count);
                bool gracefully = allProcessesExited.WaitOne(closingTimeout);
                Log.Debug("Waiting completed " + (gracefully ? "gracefully" : "by timeout"));
            }

            // Checked again after the wait, because a timeout leaves some processes still running.
            foreach (var pluginHost in pluginHostsToClose)
            {
                if (!pluginHost.Process.CheckHasExited(pluginHost.ProcessId, false, Log))
                    KillHangedHostProcess(pluginHost);

                pluginHost.Dispose();
            }
        }

        /// <summary>
        /// Returns a manual-reset event that is set when the last host has exited. For example,
        /// with three hosts the counter starts at 3, each exit decrements it, and only the exit
        /// that brings it to 0 sets the event.
        /// </summary>
        private WaitHandle CloseHostProcesses(IReadOnlyCollection<PluginHost> pluginHostsToClose)
        {
            if (pluginHostsToClose is null)
                throw new ArgumentNullException(nameof(pluginHostsToClose));

            int pendingHostProcessesCount = pluginHostsToClose.Count;
            var allProcessesExited = new EventWaitHandle(false, EventResetMode.ManualReset);

            foreach (var pluginHost in pluginHostsToClose)
            {
                // Both the Exited event and the already-exited check below feed this subject. An
                // AsyncSubject ignores notifications after it completes, so the subscriber runs at
                // most once per host even if both paths fire.
                var processExited = new AsyncSubject<Unit>();
                EventHandler processExitHandler = (s, e) =>
                {
                    processExited.OnNext(Unit.Default);
                    processExited.OnCompleted();
                };

                processExited.Subscribe(_ =>
                {
                    // Detaches the local handler once the exit has been counted.
                    pluginHost.Process.Exited -= processExitHandler;

                    Log.Debug("Process " + pluginHost.ProcessId + " (“" + pluginHost.Name + "”) exited with code " +
                              (pluginHost.Process.TryGetExitCode(pluginHost.Name, Log)?.ToString() ?? "<unknown>"));

                    // Exited handlers can run concurrently on different threads, so the counter is
                    // decremented atomically. Only the call that reaches zero goes on to set the
                    // event.
                    if (Interlocked.Decrement(ref pendingHostProcessesCount) > 0)
                        return;

                    // If the caller's wait timed out, the handle may already have been disposed.
                    try
                    {
                        allProcessesExited.Set();
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                });

                // Removing the service's own exit handler keeps this deliberate shutdown out of
                // the exit queue, so HandleProcessExitedQueue will not try to restart it.
                pluginHost.Process.Exited -= OnHostProcessExited;
                pluginHost.Process.Exited += processExitHandler;

                // The handler is attached before this check, so an exit that happens in between is
                // still seen. A process that has already exited counts toward the counter at once
                // and gets no shutdown signal.
                if (pluginHost.Process.CheckHasExited(pluginHost.ProcessId, false, Log))
                {
                    processExited.OnNext(Unit.Default);
                    processExited.OnCompleted();
                    continue;
                }

                // The shutdown call runs on the thread pool, so a slow or hung host cannot delay
                // sending the signal to the others or the timed wait. A failed call is only
                // logged, and the kill step handles that host.
                Task.Run(() =>
                {
                    try
                    {
                        pluginHost.ShutdownSignal.Shutdown();
                    }
                    catch (RemotingException ex)
                    {
                        Log.WarnFormat("Cannot signal “{0}” to shutdown: {1} - {2}", pluginHost.Name, ex.GetType().Name, ex.Message);
                    }
                    catch (Exception ex) when (ex is RpcFailedException or SerializationException or ObjectDisposedException or IOException)
                    {
                        Log.WarnFormat("Cannot signal “{0}” to shutdown: {1} - {2}", pluginHost.Name, ex.GetType().Name, ex.Message);
                    }
                });
            }

            return allProcessesExited;
        }

        /// <summary>
        /// Failures from Kill, such as the process already being gone or access being refused, are
        /// logged and not rethrown, so the remaining hosts are still processed.
        /// </summary>
        private static void KillHangedHostProcess(PluginHost pluginHost)
        {
            if (pluginHost is null)
                throw new ArgumentNullException(nameof(pluginHost));

            try
            {
                pluginHost.Process.Kill();
                Log.WarnFormat("Killed hanged process {0} (“{1}”)", pluginHost.ProcessId, pluginHost.Name);
            }
            catch (Win32Exception ex)
            {
                Log.WarnFormat("Cannot kill {0} process (“{1}”): {2}", pluginHost.ProcessId, pluginHost.Name, ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                Log.WarnFormat("Cannot kill {0} process (“{1}”): {2}", pluginHost.ProcessId, pluginHost.Name, ex.Message);
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// The order of steps matters. Duplicate checks and the license come first, then the
        /// process lookup, the exit check and the parent check, all under syncObj. The host is
        /// added only when every check passes. The starting service is notified and the service
        /// provider is built outside the lock.
        /// </summary>
        public ConnectionInfo Connect(int processId, int licenseModuleId, string pluginName,
            string pluginVersion, IShutdownSignal shutdownSignal)
        {
            if (pluginName is null)
                throw new ArgumentNullException(nameof(pluginName));

            if (shutdownSignal is null)
                throw new ArgumentNullException(nameof(shutdownSignal));

            // on Linux until now there wasn't implementation of IShutdownSignal as usual object to pass it through RPC,
            // so plugin host created LazyConnectingShutdownSignal instance which connected to service on the first call
            IShutdownSignal? lazyShutdownSignal = null;
            // For a plugin named "Foo" the name is "ShutdownSignal-Foo", and this signal replaces
            // the one passed in.
            if (!useRemoting)
                lazyShutdownSignal = new LazyConnectingShutdownSignal($"ShutdownSignal-{pluginName}");

            // Used both for the parent check and as the service id returned in ConnectionInfo.
            int servicePid = Process.GetCurrentProcess().Id;
            PluginHost pluginHost;
            lock (syncObj)
            {
                if (disposed)
                    throw new ObjectDisposedException(GetType().Name);

                Log.DebugFormat("Connecting plugin “{0}”, pid={1}, license={2}...",
                    pluginName, processId, licenseModuleId);
                // Both the pid and the plugin name must be unique among connected hosts.
                if (pluginHosts.Any(host => host.ProcessId == processId))
                    ThrowConnectionDeniedException($"Plugin host with pid {processId} is already connected.");

                if (pluginHosts.Any(host => host.Name == pluginName))
                    ThrowConnectionDeniedException("Plugin host with plugin name " + pluginName + " is already connected.");

                // From here on, every failure must release the license. The lookup failure
                // disposes it directly, and later failures dispose the PluginHost, which disposes
                // its license connection.
                var licenseConnection = AcquireLicense(licenseModuleId, pluginName);

                Process? process = null;
                // CrossPlatform communication
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                    process = startingService.GetHostProcess(processId, pluginName);
                // Windows fallback
                if (process is null)
                {
                    try
                    {
                        // GetProcessById throws ArgumentException when no process with that id is
                        // running.
                        process = Process.GetProcessById(processId);
                    }
                    catch (ArgumentException ex)
                    {
                        licenseConnection.Dispose();
                        // The helper throws before it returns. Its return type only lets this line
                        // end the catch with throw.
                        throw ThrowConnectionDeniedException(ex.Message);
                    }
                }

                LicensableOperations allowedOperations = LicensingHelper.GetLicensedOperations(licenseModuleId, pluginName);

                // The constructor subscribes OnHostProcessExited, so from now on an exit of this
                // process reaches the exit queue.
                pluginHost = new PluginHost(process, processId, pluginName, pluginVersion, licenseModuleId,
                    allowedOperations, licenseConnection, lazyShutdownSignal ?? shutdownSignal, OnHostProcessExited);

                if (pluginHost.Process.CheckHasExited(processId, true, Log))
                {
                    pluginHost.Dispose();
                    ThrowConnectionDeniedException($"Process {processId} has exited while connecting.");
                }

                Process? pluginProcess = pluginHost.Process;
                // A process whose parent is not this service is accepted only when the licensing
                // service reports the plugin developer module. Otherwise the host is disposed and
                // the connection is denied.
                if (pluginProcess.ParentProcessId() != servicePid)
                {
                    if (!licensingService.IsPluginDeveloperModulePresent())
                    {
                        pluginHost.Dispose();
                        ThrowConnectionDeniedException("Cannot connect “" + pluginName + "” launched outside the velvoBex.");
                    }
                    Log.InfoFormat("Connecting “{0}” launched outside the velvoBex.", pluginName);
                }

                // Added only after all checks have passed, so a denied host never appears in the
                // list.
                pluginHosts.Add(pluginHost);
            }
            Log.DebugFormat("Plugin “{0}” connected.", pluginName);

            // Called outside syncObj, so the starting service can call back into this service
            // without blocking on the lock.
            startingService.OnPluginConnected(processId, pluginName);

            return new(servicePid, CreateServiceProviderFor(pluginHost));
        }

        /// <summary>
        /// Finds the host by both pid and name. The stored crash info is read later by the exit
        /// loop to build the trace status and exception. For an unknown host the report is only
        /// logged.
        /// </summary>
        public void ReportCrashReason(int processId, string pluginName, PluginCrashInfo crashInfo)
        {
            if (pluginName is null)
                throw new ArgumentNullException(nameof(pluginName));

            lock (syncObj)
            {
                var pluginHost = pluginHosts.FirstOrDefault(h => h.ProcessId == processId && h.Name == pluginName);
                if (pluginHost is not null){
                    pluginHost.LastCrashInfo = crashInfo;
                } else {
                    Log.Warn($"ReportCrashReason: plugin host pid={processId} name='{pluginName}' not found");
                }
            }
        }
        
        /// <summary>
        /// Called under syncObj. Special plugins get Disposable.Empty, and disposing it does
        /// nothing. Otherwise a pre-acquired connection for the module is reused and removed, and
        /// only then is a new one requested. A licensing shortage becomes
        /// ConnectionDeniedException.
        /// </summary>
        private IDisposable AcquireLicense(int licenseModuleId, string pluginName)
        {
            // don't care about license restriction
            if (LicensingHelper.IsSpecialPlugin(pluginName))
                return Disposable.Empty;

            if (preAcquiredLicenseConnections[licenseModuleId].FirstOrDefault() is { } preAcquiredLicenseConnection)
            {
                preAcquiredLicenseConnections.Remove(licenseModuleId, preAcquiredLicenseConnection);
                return preAcquiredLicenseConnection;
            }

            try
            {
                return licensingService.GetPluralConnection(licenseModuleId);
            }
            catch (InsufficientLicenseException e)
            {
                Log.DebugFormat("Connection for plugin “{0}” denied: {1}", pluginName, e.Message);
                throw new ConnectionDeniedException(e.Message);
            }
        }

        /// <summary>
        /// Does only queuing and signalling, without the lock, so raising Exited never waits on
        /// syncObj.
        /// </summary>
        private void OnHostProcessExited(object? sender, EventArgs e)
        {
            if (disposing)
                return;

            Process? exitedProcess = (Process?) sender;
            exitedProcesses.Enqueue(exitedProcess);
            try
            {
                // During Dispose the semaphore may already have been disposed.
                semaphore.Release();
            }
            catch (SemaphoreFullException)
            {
                // ignore
            }
            catch (ObjectDisposedException)
            {
                // shutting down
            }
        }

        /// <summary>
        /// Wakes on each release and drains the whole queue, handling each host under syncObj.
        /// </summary>
        private async Task HandleProcessExitedQueue(CancellationToken token)
        {
            while (!disposing && !token.IsCancellationRequested)
            {
                try
                {
                    await semaphore.WaitAsync(token);
                    while (exitedProcesses.TryDequeue(out var process))
                    {
                        lock (syncObj)
                        {
                            // Ends the loop once Dispose has torn everything down.
                            if (disposed)
                                return;

                            // Matches by Process reference. The result is null when the host was
                            // already removed, for example by StopPlugins.
                            var pluginHost = pluginHosts.SingleOrDefault(host => host.Process == process);
                            if (pluginHost is null)
                                continue;

                            var exitCode = pluginHost.Process.TryGetExitCode(pluginHost.Name, Log);
                            Log.Debug("Process " + pluginHost.ProcessId + " (“" + pluginHost.Name + "”) exited with code " +
                                      (exitCode?.ToString() ?? "<unknown>"));
                            // The host is removed and disposed before any restart, so its pid and
                            // name are free when a restarted host connects. A null exit code is
                            // not 0, so an unknown code still leads to a restart.
                            RemoveConnection(pluginHost);

                            // do not restart плагин после того как с ним штатно разорвали соединение
                            if (exitCode == 0)
                                continue;

                            // Trace exited process
                            using var processExitedScope = BrarovoActivity.TryStartActivity("brarovo.plugin_host_exited", force: true)
                                ?.SetTag("brarovo.plugin.name", pluginHost.Name)
                                .SetTag("brarovo.plugin.module_id", pluginHost.ModuleId)
                                .SetTag("process.pid", pluginHost.ProcessId)
                                .SetTag("brarovo.plugin.exit_code", exitCode)
                                .SetTag("brarovo.component", "plugin");
                            {
                                var crashInfo = pluginHost.LastCrashInfo;
                                // A crash report with a non-blank message supplies the status
                                // text. Otherwise, for plugin "Foo" with exit code 3, the text is
                                // "Plugin host 'Foo' exited with code 3".
                                var message = crashInfo is not null && !string.IsNullOrWhiteSpace(crashInfo.Message)
                                    ? crashInfo.Message
                                    : $"Plugin host '{pluginHost.Name}' exited with code {exitCode}";
                                processExitedScope?.SetStatus(ActivityStatusCode.Error, message);
                                if (crashInfo is not null)
                                {
                                    processExitedScope?.RecordException(
                                        crashInfo.ExceptionType, crashInfo.Message, crashInfo.StackTrace);
                                }
                                // Requested while syncObj is still held, after the host has been
                                // removed.
                                startingService.TryRestartOnCrash(pluginHost.ProcessId, pluginHost.Name);
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // WaitAsync throws when Dispose cancels the token, and that ends the loop.
                    break;
                }
            }
        }

        /// <summary>
        /// Throws after Dispose, since the stored connections have already been released and
        /// nothing would release one added later.
        /// </summary>
        public void AddLicenseConnection(int moduleId, IDisposable licenseConnection)
        {
            if (licenseConnection == null)
                throw new ArgumentNullException(nameof(licenseConnection));

            lock (syncObj)
            {
                if (disposed)
                    throw new ObjectDisposedException(GetType().Name);

                preAcquiredLicenseConnections.Add(moduleId, licenseConnection);
            }
        }

        /// <summary>
        /// Matching hosts are removed from the list first and then closed while the lock is still
        /// held. Other operations that need syncObj can therefore wait up to the shutdown timeout.
        /// Names with no connected host are ignored.
        /// </summary>
        public void StopPlugins(IReadOnlyCollection<string> pluginNames)
        {
            if (pluginNames is null)
                throw new ArgumentNullException(nameof(pluginNames));

            lock (syncObj)
            {
                if (disposed)
                    return;

                var (pluginsToStop, remainingPlugins) = pluginHosts.Split(p => pluginNames.Contains(p.Name));

                pluginHosts.Set(remainingPlugins);
                CloseOrKillHostProcesses(pluginsToStop, HostProcessShutdownTimeout);
            }
        }

        /// <summary>
        /// The caller must hold syncObj, since the host list is changed here.
        /// </summary>
        private void RemoveConnection(PluginHost pluginHost)
        {
            if (pluginHost == null)
                throw new ArgumentNullException(nameof(pluginHost));

            pluginHost.Dispose();
            pluginHosts.Remove(pluginHost);
            Log.DebugFormat("Plugin “{0}” disconnected.", pluginHost.Name);
        }

        private IServiceProvider CreateServiceProviderFor(IPluginHost plugin)
        {
            if (plugin is null)
                throw new ArgumentNullException(nameof(plugin));

            // For plugin "Foo" the directories are Foo under the configs path and Foo under the
            // data storage path. CreateDirectory does nothing when a directory already exists.
            string pluginConfigsPath = Path.Combine(HomePathHelper.PluginConfigsPath, plugin.Name);
            string pluginsDataStoragePath = Path.Combine(HomePathHelper.PluginsDataStoragePath, plugin.Name);
            Directory.CreateDirectory(pluginConfigsPath);
            Directory.CreateDirectory(pluginsDataStoragePath);

            return ServiceProviderFactory.CreateApiPluginsServiceProvider(plugin, pluginConfigsPath, pluginsDataStoragePath);
        }

        /// <summary>
        /// Always throws. The return type lets callers write throw
        /// ThrowConnectionDeniedException(...) where the compiler needs a statement that ends the
        /// path.
        /// </summary>
        private static ConnectionDeniedException ThrowConnectionDeniedException(string msg)
        {
            Log.Warn(msg);
            throw new ConnectionDeniedException(msg);
        }

        /// <summary>
        /// Holds the state of one connected host. Dispose releases that state once: resources,
        /// license, authentication, a lazy shutdown signal, the exit subscription and the process
        /// handle.
        /// </summary>
        internal sealed class PluginHost : IPluginHost
        {
            private const int DeadReferencesPurgeInterval = 100;
            /// <summary>
            /// Held weakly so this host does not keep plugin resources alive. Those still alive at
            /// Dispose are disposed.
            /// </summary>
            private readonly List<WeakReference<IDisposable>> resources = new List<WeakReference<IDisposable>>();
            private readonly object syncRoot = new object();
            private int resourcesAddedAfterLastPurge;

            private bool disposed;

            private IDisposable LicenseConnection { get; }

            private EventHandler OnHostProcessExited { get; }

            public Process Process { get; }

            public int ProcessId { get; }

            public string Name { get; }

            public string Version { get; }

            public int ModuleId { get; }

            public LicensableOperations AllowedOperations { get; }
            
            public PluginCrashInfo LastCrashInfo { get; set; }

            public IAuthenticationService Authentication { get; }
            public IShutdownSignal ShutdownSignal { get; }

            internal PluginHost(Process process, int processId, string name, string version, int moduleId,
                LicensableOperations allowedOperations, IDisposable licenseConnection, IShutdownSignal shutdownSignal,
                EventHandler onHostProcessExited)
            {
                if (process is null)
                    throw new ArgumentNullException(nameof(process));

                if (name is null)
                    throw new ArgumentNullException(nameof(name));

                if (licenseConnection is null)
                    throw new ArgumentNullException(nameof(licenseConnection));

                if (shutdownSignal is null)
                    throw new ArgumentNullException(nameof(shutdownSignal));

                Process = process;
                ProcessId = processId;
                Name = name;
                Version = version;
                ModuleId = moduleId;
                AllowedOperations = allowedOperations;
                ShutdownSignal = shutdownSignal;
                Authentication = new AuthenticationService(name);
                LicenseConnection = licenseConnection;
                OnHostProcessExited = onHostProcessExited;

                // Without EnableRaisingEvents, Process does not raise Exited.
                Process.EnableRaisingEvents = true;
                Process.Exited += onHostProcessExited;
            }

            public void AddResource(IDisposable resource)
            {
                if (resource is null)
                    throw new ArgumentNullException(nameof(resource));

                lock (syncRoot)
                {
                    if (disposed)
                        throw new ObjectDisposedException(Name);

                    resources.Add(new WeakReference<IDisposable>(resource));
                    // Each addition counts toward the next purge of dead references.
                    Purge();
                }
            }

            private void Purge()
            {
                resourcesAddedAfterLastPurge++;
                // For example, the 100th addition since the last purge removes every collected
                // reference and resets the counter to 0.
                if (resourcesAddedAfterLastPurge < DeadReferencesPurgeInterval)
                    return;

                resources.RemoveAll(weakReference => !weakReference.TryGetTarget(out var _));
                resourcesAddedAfterLastPurge = 0;
            }

            public void Dispose()
            {
                lock (syncRoot)
                {
                    if (disposed)
                        return;

                    // Only targets that have not been collected can be disposed.
                    foreach (var resource in resources)
                        if (resource.TryGetTarget(out var disposable))
                            disposable.Dispose();

                    LicenseConnection.Dispose();

                    Authentication.Dispose();
                    (ShutdownSignal as LazyConnectingShutdownSignal)?.Dispose();

                    // Events are turned off and the handler detached before the process is
                    // disposed, so no further exit for this host reaches the service queue.
                    Process.EnableRaisingEvents = false;
                    Process.Exited -= OnHostProcessExited;
                    Process.Dispose();

                    disposed = true;
                }
            }
        }
    }
}
