/*
 * Starts helper processes that host objects out of process, reaches each one over .NET Remoting,
 * and gives callers a local proxy that restarts a dead host when it is checked. StartNew launches
 * the host executable or the config-switch launcher, waits on a named event the child signals,
 * then fetches the remote object from the channel whose index it passed to the child. A
 * five-second timer checks proxies whose own interval has elapsed; a dead one is unloaded by
 * disposing the remote object and killing its process, then reloaded, and crash, unload and load
 * events fire. The service-wide syncObj guards the hosts list and the disposed flag, while each
 * proxy's SyncObj serialises that proxy's load, unload and check. Init must run before the channel
 * and timer exist, and Dispose does nothing before Init.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Threading;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using log4net;

namespace Brarovo.CashServer.OutOfProcHost
{
    internal sealed class OutOfProcHostsService : IOutOfProcHostsService, IInitable, IDisposable
    {
        private sealed class OutOfProcHostProxy : IOutOfProcHost, IDisposable
        {
            #region fields

            private readonly ILog log = LogFactory.Instance.GetLogger(typeof(OutOfProcHostsService));

            /// <summary>
            /// Синхронизатор для синхронной работы прокси(load,invoke,reset)
            /// В случае краша выполняется до полного reset, потом синхронно load
            /// </summary>
            public readonly object SyncObj = new object();

            #endregion

            internal OutOfProcHostProxy(OutOfProcHostsService parentService, OutOfProcHostParams hostParams)
            {
                if (parentService == null)
                {
                    throw new ArgumentNullException("parentService");
                }
                if (hostParams == null)
                {
                    throw new ArgumentNullException("hostParams");
                }

                HostParams = hostParams;
                ParentService = parentService;
                LastCheckTime = DateTime.Now;
            }

            #region properties

            /// <summary>
            /// Прокси, общающийся с OutOfProcHost
            /// </summary>
            public IOutOfProcHost RemoteProxy { private get; set; }

            public OutOfProcHostParams HostParams { get; private set; }

            /// <summary>
            /// Время последней проверки на Alive
            /// </summary>
            public DateTime LastCheckTime { get; set; }

            /// <summary>
            /// Родительский OutOfProcHostsService
            /// </summary>
            private OutOfProcHostsService ParentService { get; set; }

            #endregion

            #region public IOutOfProcHost Members

            /// <summary>
            /// Removes the proxy for good: the remote object is released, the host process is
            /// killed and the proxy leaves the parent's list. No ProxyUnload event is raised on
            /// this path.
            /// </summary>
            public void Dispose()
            {
                ParentService.UnloadProxy(this);
                ParentService.DeleteProxy(this);
            }

            /// <summary>
            /// Stays 0 until a start succeeds, and keeps the last host's id after an unload, so the
            /// next unload targets that same id.
            /// </summary>
            public int ProcessId { get; internal set; }

            public void LoadObject(string assemblyPath, string typeName)
            {
                ParentService.CheckProxy(this);
                RemoteProxy.LoadObject(assemblyPath, typeName);
            }

            public object HostedObject
            {
                get
                {
                    ParentService.CheckProxy(this);
                    return RemoteProxy.HostedObject;
                }
            }

            /// <summary>
            /// A null RemoteProxy, because it was never started or was reset, counts as dead, as
            /// does any RemotingException. Other exceptions propagate to the caller.
            /// </summary>
            public bool IsAlive()
            {
                try
                {
                    return RemoteProxy != null && RemoteProxy.IsAlive();
                }
                catch (RemotingException ex)
                {
                    log.Warn("Proxy is dead: " + ex.Message);
                    return false;
                }
            }

            #endregion

            /// <summary>
            /// The reference is cleared even when Dispose fails, so a later IsAlive reports dead
            /// and a reload installs a fresh remote object.
            /// </summary>
            public void ResetRemoteProxy()
            {
                if (RemoteProxy == null)
                {
                    return;
                }
                try
                {
                    RemoteProxy.Dispose();
                }
                catch (RemotingException ex)
                {
                    log.Warn("Can not dispose proxy: " + ex.Message);
                }
                finally
                {
                    RemoteProxy = null;
                }
            }
        }
        
        #region public IOutOfProcHostsService Members

        /// <summary>
        /// Empty delegates let the Fire methods invoke the events without a null check.
        /// </summary>
        public event EventHandler<ProxyEventArgs> ProxyCrashed = delegate { };
        public event EventHandler<ProxyEventArgs> ProxyLoad = delegate { };
        public event EventHandler<ProxyEventArgs> ProxyUnload = delegate { };

        /// <summary>
        /// Returns a copy taken under syncObj, so callers can enumerate it while hosts changes.
        /// </summary>
        public IReadOnlyCollection<int> ProcessIds
        {
            get
            {
                lock (syncObj)
                {
                    return hosts.Select(i => i.ProcessId).ToList();
                }
            }
        }

        #endregion

        private const string OutOfProcHostProcessName = "Brarovo.CashServer.OutOfProcHost.exe";
        private const string OutOfProcHostConfigSwitchLauncherProcessName = "Brarovo.CashServer.OutOfProcHost.ConfigSwitchLauncher.exe";
        /// <summary>
        /// Filled with a new Guid per service instance, so a child signals only an event created by
        /// the process that launched it.
        /// </summary>
        private const string HostStartedEventNameFormat = "HostStarted_{0}";
        private static readonly TimeSpan CheckHostsTimerInterval = TimeSpan.FromSeconds(5);

        private readonly ILog log = LogFactory.Instance.GetLogger<OutOfProcHostsService>();
        private readonly List<OutOfProcHostProxy> hosts = new List<OutOfProcHostProxy>();
        private readonly object syncObj = new object();

        private string hostStartedEventName;
        private IChannel clientChannel;
        private CancellationToken applicationStopping;
        private Timer checkTimer;

        private bool disposed;
        private bool initialized;

        /// <summary>
        /// Only the stopping token is kept; once it is cancelled, checks are skipped and load
        /// failures no longer throw.
        /// </summary>
        public OutOfProcHostsService(IHostApplicationLifetime hostApplicationLifetime)
        {
            applicationStopping = hostApplicationLifetime.ApplicationStopping;
        }

        /// <summary>
        /// Idempotent, and never revives a disposed service. It registers this service over
        /// Remoting and starts the health-check timer, which first fires after five seconds.
        /// </summary>
        public void Init()
        {
            lock (syncObj)
            {
                if (this.initialized || this.disposed)
                {
                    return;
                }

                hostStartedEventName = string.Format(HostStartedEventNameFormat, Guid.NewGuid());
                clientChannel = RemotingHelper.RegisterSingletonObjectLight<OutOfProcHostsService>();
                checkTimer = new Timer(CheckHostsTimerCallback, null, CheckHostsTimerInterval, CheckHostsTimerInterval);

                initialized = true;
            }
        }

        /// <summary>
        /// The timer is disposed first so no new check starts. Proxies are unloaded and ProxyUnload
        /// handlers run while syncObj is held.
        /// </summary>
        public void Dispose()
        {
            lock (syncObj)
            {
                if (this.disposed || !this.initialized)
                {
                    return;
                }

                checkTimer.Dispose();
                checkTimer = null;
                
                ChannelServices.UnregisterChannel(clientChannel);
                clientChannel = null;
                
                hosts.ForEach(
                    proxy =>
                    {
                        UnloadProxy(proxy);
                        FireProxyUnload(proxy);
                    });
                hosts.Clear();

                disposed = true;
            }
        }

        private void FireProxyCrashed(IOutOfProcHost proxy)
        {
            ProxyCrashed(this, new ProxyEventArgs(proxy));
        }

        private void FireProxyLoad(IOutOfProcHost proxy)
        {
            ProxyLoad(this, new ProxyEventArgs(proxy));
        }

        private void FireProxyUnload(IOutOfProcHost proxy)
        {
            ProxyUnload(this, new ProxyEventArgs(proxy));
        }

        /// <summary>
        /// The host starts before the proxy joins hosts. If the start throws, nothing is added. If
        /// it fails quietly, the proxy is added without a remote object and is retried by the timer
        /// only when its check interval is positive.
        /// </summary>
        public IOutOfProcHost StartNew(OutOfProcHostParams hostParams)
        {
            var proxy = new OutOfProcHostProxy(this, hostParams);
            LoadProxy(proxy);
            lock (syncObj)
            {
                hosts.Add(proxy);
            }
            return proxy;
        }

        /// <summary>
        /// Returns one above the Max of the registered IOutOfProcHost identifiers after
        /// ContinueWith(-1). For example, identifiers 0 and 2 give 3.
        /// </summary>
        private int GetNextServerChannelIndex()
        {
            lock (syncObj)
            {
                return RemotingHelper.GetAllRegisteredObjectsIdentifiers<IOutOfProcHost>().ContinueWith(-1).Max() + 1;
            }
        }

        /// <summary>
        /// Skips the tick when syncObj is busy rather than queueing behind it. ToArray snapshots
        /// the matches because CheckProxy may remove a failed proxy from hosts. CheckProxy's own
        /// TryEnter on syncObj succeeds here because Monitor locks are re-entrant on the same
        /// thread. An interval of 30000 ms with the last check 31 s ago selects the proxy; an
        /// interval of 0 disables checking.
        /// </summary>
        private void CheckHostsTimerCallback(object state)
        {
            if (!Monitor.TryEnter(syncObj))
            {
                return;
            }

            try
            {
                if (disposed || applicationStopping.IsCancellationRequested)
                {
                    return;
                }

                hosts.Where(proxy => proxy.HostParams.CheckRemoteProxyIntervalInMs > 0
                    && (DateTime.Now - proxy.LastCheckTime).TotalMilliseconds >= proxy.HostParams.CheckRemoteProxyIntervalInMs)
                    .ToArray()
                    .ForEach(CheckProxy);
            }
            finally
            {
                Monitor.Exit(syncObj);
            }
        }

        /// <summary>
        /// Failures are logged, not thrown: ArgumentException when no process has that id, and
        /// InvalidOperationException or Win32Exception when the process has exited or cannot be
        /// terminated. The process handle is always closed.
        /// </summary>
        private void KillHostProcess(int remoteProxyHostProcessId)
        {
            // Пытаемся убить процесс
            Process process = null;
            try
            {
                log.Debug("Try kill agent host process with Id=" + remoteProxyHostProcessId);
                process = Process.GetProcessById(remoteProxyHostProcessId);
                process.Kill();
                log.Debug("Process killed");
            }
            catch (ArgumentException ex)
            {
                // Если процесс не существует, то будет упаковано такое исключение.
                // Его можно проигнорировать, так как мы ищем процесс чтобы убить, 
                // а если его не существует, то проблемы нет.
                log.Error("Can not stop host process.", ex);
            }
            catch (InvalidOperationException ex)
            {
                log.Error("Can not stop host process.", ex);
            }
            catch (Win32Exception ex)
            {
                log.Error("Can not stop host process.", ex);
            }
            finally
            {
                if (process != null)
                {
                    process.Close();
                }
            }
        }

        /// <summary>
        /// Never throws: any failure is logged and returns false, leaving RemoteProxy unset.
        /// </summary>
        private bool TryStartRemoteProxy(OutOfProcHostProxy proxy)
        {
            EventWaitHandle hostStartedEvent = null;
            try
            {
                // Both executables are looked for in this application's base directory; params
                // with a config start the launcher instead of the host.
                var fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, proxy.HostParams.IsConfigSpecified ? OutOfProcHostConfigSwitchLauncherProcessName : OutOfProcHostProcessName);

                // The child receives this index to name its server channel, and the same index is
                // used below to fetch the remote object.
                var serverChannelIndex = GetNextServerChannelIndex();
                var startupParams = new StartupParams(Process.GetCurrentProcess().Id, serverChannelIndex, IxteMex.Common.Core.HomePathHelper.HomePath, hostStartedEventName, proxy.HostParams.Config, proxy.HostParams.LogFileName);

                var info = new ProcessStartInfo
                {
                    FileName = fileName,
                    CreateNoWindow = true,
                    Arguments = startupParams.ToString(),
                    UseShellExecute = false
                };

                var process = new Process { StartInfo = info };

                // The event is opened or created before the process starts, so it already exists
                // when the child signals it.
                hostStartedEvent = NamedEventHelper.OpenExistingOrCreateNew(hostStartedEventName, instantSet: true);
                log.Debug("Try start host process with params: " + startupParams);
                process.Start();
                // On timeout the started process is killed and any processes with the same name
                // are logged for diagnosis.
                if (!hostStartedEvent.WaitOne(proxy.HostParams.WaitForProcessStartInterval))
                {
                    var procName = process.ProcessName;

                    log.Error("Can not start host process, kill Id:" + process.Id);
                    KillHostProcess(process.Id);
                    foreach (var invalidProcess in Process.GetProcessesByName(procName))
                    {
                        log.Debug("Process found after: " + invalidProcess.ProcessName + ", ID: " + invalidProcess.Id +
                                         ", Responding: " + invalidProcess.Responding + ", HasExited: " + invalidProcess.HasExited +
                                         ", StartTime: " + invalidProcess.StartTime + ", VM alloc: " + invalidProcess.VirtualMemorySize64 +
                                         ", Mem alloc: " + invalidProcess.WorkingSet64);

                    }
                    return false;
                }

                var hostedObject = RemotingHelper.GetObjectFromChannel<IOutOfProcHost>(RemotingHelper.GetChannelName(nameof(IOutOfProcHost), serverChannelIndex));
                proxy.RemoteProxy = hostedObject;
                // Taken from the remote object rather than the locally started process;
                // KillHostProcess later targets this id.
                proxy.ProcessId = hostedObject.ProcessId;
                log.Debug("Host process started");

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Unhandled exception on start host process: ", ex);
                return false;
            }
            finally
            {
                if (hostStartedEvent != null)
                {
                    hostStartedEvent.Close();
                }
            }
        }

        /// <summary>
        /// Starting under the proxy's SyncObj serialises it with unload and check on the same
        /// proxy. A failed start throws BrarovoException only when the params ask for it and the
        /// application is not stopping; otherwise it returns false.
        /// </summary>
        private bool LoadProxy(OutOfProcHostProxy proxy)
        {
            // для того, чтобы быть уверенным в том, что обращения проходят строго последовательно
            // пускай и если проксю вызывают из нескольких параллельных потоков.
            bool isOk;
            lock (proxy.SyncObj)
            {
                log.Debug("Try start OutOfProc host");
                isOk = TryStartRemoteProxy(proxy);
            }

            if (isOk)
            {
                return true;
            }

            if (proxy.HostParams.ThrowUnhandledExceptionOnLoadingError && !applicationStopping.IsCancellationRequested)
            {
                throw new BrarovoException("Can not start host process.");
            }
            return false;
        }

        /// <summary>
        /// Releases the remote reference before killing the host process by its last known id.
        /// </summary>
        private void UnloadProxy(OutOfProcHostProxy proxy)
        {
            lock (proxy.SyncObj)
            {
                proxy.ResetRemoteProxy();
                KillHostProcess(proxy.ProcessId);
            }
        }

        private void DeleteProxy(OutOfProcHostProxy proxy)
        {
            lock (syncObj)
            {
                hosts.Remove(proxy);
            }
        }

        /// <summary>
        /// Both locks are only tried, never waited on: the timer takes syncObj before the proxy
        /// lock while member calls take them in the reverse order, so waiting could deadlock. If
        /// either lock is busy, or the service is disposed or stopping, the check is skipped. A
        /// living proxy only gets LastCheckTime refreshed; a dead one is restarted and is dropped
        /// from hosts if the restart fails.
        /// </summary>
        private void CheckProxy(OutOfProcHostProxy proxy)
        {
            if (!Monitor.TryEnter(proxy.SyncObj))
            {
                return;
            }

            bool isOk;

            try
            {
                if (!Monitor.TryEnter(syncObj))
                {
                    return;
                }

                try
                {
                    if (disposed || applicationStopping.IsCancellationRequested)
                    {
                        return;
                    }

                    proxy.LastCheckTime = DateTime.Now;
                    if (proxy.IsAlive())
                    {
                        return;
                    }

                    UnloadProxy(proxy);
                    isOk = LoadProxy(proxy);
                    if (!isOk)
                    {
                        DeleteProxy(proxy);
                    }
                }
                finally
                {
                    Monitor.Exit(syncObj);
                }
            }
            finally
            {
                Monitor.Exit(proxy.SyncObj);
            }

            // Reached only for a dead proxy, after both locks are released, unless LoadProxy
            // threw. Crash and unload always fire here, and load fires only after a successful
            // restart.
            FireProxyCrashed(proxy);
            FireProxyUnload(proxy);
            if (isOk)
            {
                FireProxyLoad(proxy);
            }
        }
    }
}
