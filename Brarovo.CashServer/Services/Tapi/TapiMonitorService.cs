/*
 * Watches incoming phone calls and shares their state across cash servers. Init picks one of two
 * instance modes. The main cash instance owns the Comet or TAPI monitor, gives each call change an
 * increasing revision and publishes it through a state synchronization server. A terminal instance
 * polls the main cash agent through a state synchronization client and forwards its call accepts
 * to the main cash remotely. Both modes raise CallInfoChanged, which the outer service re-raises.
 * Init and Dispose hold the write lock; the remote entry points hold the read lock and are served
 * only in main cash mode.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using log4net;
using Brarovo.CrossPlatformUtils.Extensions.LinqExtensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Tapi.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using CallInfo = Brarovo.CashServer.Services.Tapi.ServiceContracts.CallInfo;
using Brarovo.CashServer.Services.Disposers;
using ReaderWriterLockSlimExtensions = Brarovo.Framework.Common.ReaderWriterLockSlimExtensions;
using System.Threading;
using Microsoft.Extensions.Hosting;
using IpcServiceFramework.Interfaces;
using IpcServiceFramework.Hosting;

namespace Brarovo.CashServer.Services.Tapi
{
    internal sealed class TapiMonitorService : RemoteServiceBase, ITapiMonitorService, IInitable, IDisposable, IRemoteTapiMonitorService, IHostedRemoteService
    {
        /// <summary>
        /// Client side of the synchronization: it asks the remote service for state newer than the
        /// client's revision and hands each state to the terminal instance.
        /// </summary>
        private sealed class ListeningClientBehaviour : StateSynchronizationClient<IRemoteTapiMonitorService, CallInfo, int>.IClientBehaviour
        {
            private readonly TerminalTapiMonitorService parentService;
            public ListeningClientBehaviour(TerminalTapiMonitorService parentService)
            {
                if (parentService == null)
                    throw new ArgumentNullException(nameof(parentService));

                this.parentService = parentService;
            }
            public CallInfo Method(IRemoteTapiMonitorService service, RequestProperties requestProperties,
                int clientRevision)
            {
                // Passes the client's last revision so the main cash can compare it with its own
                // counter.
                return service.ListenTapiMonitorUsage(clientRevision, requestProperties);
            }

            public int HandleStateChange(IAgent server, CallInfo state, ILog log)
            {
                // A null state returns 0, which equals the initial revision, so the client starts
                // over from the beginning.
                if (state == null) return 0;
                parentService.OnCallInfoChanged(state);
                // Returns the main cash's stamped revision as the revision the client has now
                // reached.
                return state.Revision;
            }

            public int GetInitialRevision()
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs on the main cash. Every change from the local monitor, or from an accepted call,
        /// becomes a new revision on the synchronization server.
        /// </summary>
        private sealed class MainCashTapiMonitorService : ITapiMonitorServiceInstance
        {
            private readonly ILog log;
            private readonly object syncObj = new object();
            private bool disposed;

            /// <summary>
            /// Source of revisions. It starts at 0 and is only incremented under syncObj, so
            /// published revisions run 1, 2, 3 and so on.
            /// </summary>
            private int counter;
            private readonly StateSynchronizationServer<CallInfo, int> server;
            private readonly IConfigService configService;
            private ITapiMonitor monitor;

            internal MainCashTapiMonitorService(
                ILog log,
                IServerEntitiesManager serverEntitiesManager,
                IConfigService configService,
                IHostApplicationLifetime hostApplicationLifetime)
            {
                this.log = log;
                this.configService = configService;

                // Built with a null state and the counter's value at this point, which is 0.
                server = new StateSynchronizationServer<CallInfo, int>(
                    null, counter, new ListeningServerBehaviour(), log, serverEntitiesManager, configService,
                    hostApplicationLifetime.ApplicationStopping);

                // With neither Comet nor TAPI enabled, no monitor exists, but the server is still
                // created so remote listeners and accepts keep working.
                if (!CreateMonitor()) return;

                // Initialize runs on a background task, so the constructor returns before the
                // monitor is ready. The handler is attached only after Initialize succeeds; a
                // fault is logged and leaves the instance with no monitor events.
                Task.Factory.StartNew(() => monitor.Initialize())
                    .ContinueWith(task =>
                    {
                        if (task.IsFaulted)
                        {
                            log.Error($"Error while trying Initialize TAPI Monitor");
                            log.Error(task.Exception);
                        }
                        else
                        {
                            monitor.CallInfoChanged += Monitor_CallInfoChanged;
                        }
                    });


                log.Info("Server created.");
            }

            /// <summary>
            /// Idempotent under syncObj. The handler is detached before the monitor is disposed,
            /// and the monitor is nulled.
            /// </summary>
            public void Dispose()
            {
                lock (syncObj)
                {
                    if (disposed) return;
                    if (monitor != null)
                    {
                        monitor.CallInfoChanged -= Monitor_CallInfoChanged;
                        monitor.Dispose();
                        monitor = null;
                    }

                    server.Dispose();
                    disposed = true;
                }
            }

            public event CallStateChangedHandler CallInfoChanged;
            /// <summary>
            /// Increment, stamping, publishing and raising the event all happen in one lock, so
            /// clients and handlers see revisions in order. For example, the third change gets
            /// Revision 3 on the object passed in. Event handlers run while the lock is held.
            /// </summary>
            public void OnCallInfoChanged(CallInfo callInfo)
            {
                if (callInfo == null)
                    throw new ArgumentNullException(nameof(callInfo));

                lock (syncObj)
                {
                    ++counter;
                    callInfo.Revision = counter;
                    server.OnNext(callInfo, counter);
                    CallInfoChanged?.Invoke(new CallInfoEventArgs(callInfo));
                }
            }

            public void AcceptCall(CallInfo callInfo)
            {
                if (callInfo == null)
                    throw new ArgumentNullException(nameof(callInfo));

                // Accepting changes the state to Connected and publishes it as a new revision.
                callInfo.CallState = IncomingCallState.Connected;
                OnCallInfoChanged(callInfo);
            }

            /// <summary>
            /// Comet takes precedence: when it is enabled, TAPI settings are not consulted.
            /// </summary>
            private bool CreateMonitor()
            {
                if (CometConfig.Instance.Enabled)
                {
                    monitor = new CometMonitor();
                    return true;
                }

                if (configService.CafeSetup.Instance.TapiSettings.Enabled)
                {
                    monitor = new Cti.TapiMonitor.TapiMonitor(configService.CafeSetup.Instance.TapiSettings);
                    return true;
                }

                log.Info("TAPI disabled, initialization on server side will be skipped.");
                return false;
            }

            public IAsyncResult ListenTapiMonitorUsage(int clientRevision, RequestProperties requestProperties)
            {
                lock (syncObj)
                {
                    // Validation and the state read share the lock, so a concurrent Dispose cannot
                    // slip between them.
                    CheckRemoteCallConditions(requestProperties.ServerId, requestProperties.ClientId);
                    return server.GetCurrentState(clientRevision, requestProperties);
                }
            }

            /// <summary>
            /// Checks run in order: disposed, then a wrong server id (the fault reports both ids),
            /// then a missing server.
            /// </summary>
            private void CheckRemoteCallConditions(Guid serverId, Guid clientId)
            {
                if (disposed)
                    throw FaultException(new ServiceUnavailable(), "Service has already been disposed.");

                var expectedServerId = configService.CashServerConfig.AgentId;
                if (serverId != expectedServerId)
                    throw FaultException(new ServerIdMismatch
                    {
                        ActualServerId = expectedServerId,
                        ClientExpectedServerId = serverId
                    });

                if (server == null)
                {
                    log.WarnFormat("Received unexpected request from {0}. I don't feel main.", clientId);
                    throw FaultException(new ServiceUnavailable(), $"Destination agent={serverId} is not main.");
                }
            }

            private void Monitor_CallInfoChanged(Cti.Tapi.CallInfoEventArgs args)
            {
                lock (syncObj)
                {
                    // syncObj is taken here and again inside OnCallInfoChanged. C# Monitor locks
                    // are re-entrant on the same thread, so this does not deadlock.
                    OnCallInfoChanged(CallInfoConterter.Convert(args.CallInfo));
                }
            }

            private sealed class ListeningServerBehaviour : StateSynchronizationServer<CallInfo, int>.IServerBehaviour
            {
                public bool CanResponseImmediately(int clientRevision, int currentRevision)
                {
                    // An immediate response is allowed only when the revisions differ. For
                    // example, client 3 against current 5 gives true, while 5 against 5 gives
                    // false.
                    return clientRevision != currentRevision;
                }
            }
        }

        /// <summary>
        /// Runs on non-main terminals. It receives call states through the synchronization client
        /// and sends accepts to the main cash.
        /// </summary>
        private sealed class TerminalTapiMonitorService : ITapiMonitorServiceInstance
        {
            private IRemoteTapiMonitorService remoteService;
            private readonly ILog log;
            private readonly object syncObj = new object();
            private readonly StateSynchronizationClient<IRemoteTapiMonitorService, CallInfo, int> client;
            private bool disposed;

            public TerminalTapiMonitorService(
                ILog log,
                INetworkingService networkingService,
                IServiceCaller serviceCaller,
                ILocalDevicesService localDevicesService,
                IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                IServerEntitiesManager serverEntitiesManager,
                IMainCashService mainCashService,
                IHostApplicationLifetime hostApplicationLifetime)
            {
                this.log = log;

                var mainCashAgent = mainCashService.MainCashAgent;

                // The only server source is a single-value observable built from the main cash
                // agent read at construction.
                client =
                    new StateSynchronizationClient<IRemoteTapiMonitorService, CallInfo, int>(
                        Observable.Return(mainCashAgent.AsSequence()), new ListeningClientBehaviour(this), log,
                        networkingService, serviceCaller, localDevicesService, rmsEntitiesExchangeService, 
                        serverEntitiesManager, hostApplicationLifetime);

                log.Info("Client created.");
            }

            public void OnCallInfoChanged(CallInfo callInfo)
            {
                if (callInfo == null)
                    throw new ArgumentNullException(nameof(callInfo));

                // No revision stamping happens here; revisions arrive already set by the main
                // cash.
                CallInfoChanged?.Invoke(new CallInfoEventArgs(callInfo));
            }

            public void AcceptCall(CallInfo callInfo)
            {
                if (callInfo == null)
                    throw new ArgumentNullException(nameof(callInfo));

                // A connection failure is logged and swallowed, so the accept is lost for this
                // call. Any other exception reaches the caller.
                try
                {
                    RemoteService.RemotelyAcceptCall(callInfo);
                }
                catch (FrontConnectionException e)
                {
                    log.Error($"Cannot accept call {callInfo.CallId}", e);
                }
            }

            public event CallStateChangedHandler CallInfoChanged;

            /// <summary>
            /// Resolved from the DI container on first use and cached; Dispose clears the cache.
            /// </summary>
            private IRemoteTapiMonitorService RemoteService => remoteService ??
                (remoteService = DiHelper.Container.Resolve<IRemoteTapiMonitorService>());

            public void Dispose()
            {
                lock (syncObj)
                {
                    if (disposed) return;
                    remoteService = null;
                    client.Dispose();
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Common surface of both modes, so the outer service can work with either one without
        /// knowing which.
        /// </summary>
        private interface ITapiMonitorServiceInstance: IDisposable
        {
            event CallStateChangedHandler CallInfoChanged;
            void OnCallInfoChanged(CallInfo callInfo);
            void AcceptCall(CallInfo callInfo);
        }

        /// <summary>
        /// Init and Dispose take the write lock; remote calls take the read lock, so they never see
        /// a half-built or half-disposed instance.
        /// </summary>
        private readonly ReaderWriterLockSlim serviceAccessLock;
        private bool disposed;

        private INetworkingService          networkingService;
        private IEntitiesManager            entitiesManager;
        private IMainCashService            mainCashService;
        private IConfigService              configService;
        private ILocalDevicesService        localDevicesService;
        private IRmsEntitiesExchangeService rmsEntitiesExchangeService;
        private IMainThreadDispatcher       mainThreadDispatcher;
        private IServiceCaller              serviceCaller;
        private IHostApplicationLifetime    hostApplicationLifetime;

        /// <summary>
        /// Null before Init and after Dispose.
        /// </summary>
        private ITapiMonitorServiceInstance ServiceInstance { get; set; }

        public event CallStateChangedHandler CallInfoChanged;

        /// <summary>
        /// True when either Comet or TAPI is enabled.
        /// </summary>
        public bool Enabled =>
            CometConfig.Instance.Enabled || configService.CafeSetup.Instance.TapiSettings.Enabled;

        /// <summary>
        /// Only Comet mode counts as interactive; TAPI alone does not.
        /// </summary>
        public bool Interactive => CometConfig.Instance.Enabled;

        /// <summary>
        /// May succeed only once. A second call, or a call after Dispose, throws.
        /// </summary>
        public void Init()
        {
            using (serviceAccessLock.GetWriteLock())
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(TapiMonitorService));
                if (ServiceInstance != null)
                    throw new InvalidOperationException("Service has already been initialized.");


                // Picks the mode by main cash status. Both modes share the server entities, and
                // only the terminal mode needs the networking and device services.
                ServiceInstance = mainCashService.IsMainCash
                    ? new MainCashTapiMonitorService(Log, entitiesManager.ServerEntities, configService, hostApplicationLifetime)
                    : new TerminalTapiMonitorService(
                        Log, networkingService, serviceCaller, localDevicesService, rmsEntitiesExchangeService, entitiesManager.ServerEntities, mainCashService, hostApplicationLifetime);
                
                // Handlers on this service receive events from whichever instance was chosen.
                ServiceInstance.CallInfoChanged += ServiceInstanceOnCallInfoChanged;

                Log.DebugFormat("Initialized as {0}", ServiceInstance);
            }
        }

        private void ServiceInstanceOnCallInfoChanged(CallInfoEventArgs args)
        {
            CallInfoChanged?.Invoke(args);
        }

        /// <summary>
        /// The early check runs without the lock; the flag itself is set under the write lock.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            using (serviceAccessLock.GetWriteLock())
            {
                if (ServiceInstance != null)
                {
                    ServiceInstance.CallInfoChanged -= ServiceInstanceOnCallInfoChanged;
                    ServiceInstance.Dispose();
                    ServiceInstance = null;
                }
                disposed = true;
                Log.Debug("Disposed");
            }
        }

        /// <summary>
        /// Relies on Init having set ServiceInstance, and does not take the service lock.
        /// </summary>
        public void AcceptCall(Data.ICallInfo callInfo)
        {
            if (callInfo == null)
                throw new ArgumentNullException(nameof(callInfo));

            Log.Info($"Call {callInfo.CallId} accepted on {ServiceInstance} {configService.CashServerConfig.AgentId}.");

            var serviceCallInfo = callInfo.Convert();

            // Stamps this agent's id onto the call. In Comet mode,
            // ShouldAcceptCallOnCurrentTerminal compares against this id.
            serviceCallInfo.ConnectedAgentId = configService.CashServerConfig.AgentId;

            ServiceInstance.AcceptCall(serviceCallInfo);
        }

        /// <summary>
        /// In Comet mode a call belongs to the terminal whose agent id was stamped on it. In TAPI
        /// mode it belongs to a terminal whose configured lines include the call's connected line.
        /// With neither enabled, the answer is false.
        /// </summary>
        public bool ShouldAcceptCallOnCurrentTerminal(Data.ICallInfo callInfo)
        {
            if (callInfo == null)
                throw new ArgumentNullException(nameof(callInfo));

            if (CometConfig.Instance.Enabled)
            {
                if (callInfo.ConnectedAgentId != configService.CashServerConfig.AgentId)
                {
                    Log.Info(@"Local terminal agent id not matched with call connected agent id, call will be skipped.");
                    Log.Info($@"CallId = {callInfo.CallId}, ConnectedAgentId = {callInfo.ConnectedAgentId}, TerminalAgentId = {configService.CashServerConfig.AgentId}.");
                    return false;
                }

                return true;
            }


            if (configService.CafeSetup.Instance.TapiSettings.Enabled)
            {
                var tapiLines = localDevicesService.LocalTerminal.TapiLines;

                if (tapiLines.IsNullOrWhiteSpace())
                {
                    Log.Info($@"TAPILines not set for local terminal, call will be skipped (callId = {callInfo.CallId}).");
                    return false;
                }

                // Lines are separated by semicolons, trimmed, with empty entries dropped. For
                // example, " L1; l2;" becomes L1 and l2, and a connected line of "L2" then matches
                // because the comparison ignores case.
                var lines = tapiLines.Split(';').Select(v => v.Trim()).Where(v => !v.IsNullOrWhiteSpace());

                if (!lines.Any(l => l.Equals(callInfo.ConnectedLine, StringComparison.InvariantCultureIgnoreCase)))
                {
                    Log.Info(@"Local terminal TAPILines not matched with call connected line, call will be skipped.");
                    Log.Info($@"CallId = {callInfo.CallId}, ConnectedLine = {callInfo.ConnectedLine}, TerminalLine = {tapiLines}.");
                    return false;
                }

                return true;
            }


            return false;
        }

        public TapiMonitorService(
            INetworkingService      networkingService, 
            IEntitiesManager        entitiesManager, 
            IMainCashService        mainCashService, 
            IConfigService          configService, 
            ILocalDevicesService    localDevicesService, 
            IRmsEntitiesExchangeService rmsEntitiesExchangeService, 
            IMainThreadDispatcher   mainThreadDispatcher, 
            IServiceCaller          serviceCaller,
            IHostApplicationLifetime hostApplicationLifetime,
            IServiceProvider serviceProvider): base(serviceProvider)
        {
            this.networkingService = networkingService;
            this.entitiesManager = entitiesManager;
            this.mainCashService = mainCashService;
            this.configService = configService;
            this.localDevicesService = localDevicesService;
            this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.serviceCaller = serviceCaller;
            this.hostApplicationLifetime = hostApplicationLifetime;
            serviceAccessLock = new ReaderWriterLockSlim();
        }

        /// <summary>
        /// Served only in main cash mode; the Unit result exists only to fit
        /// ExecuteMainCashFunction and is discarded.
        /// </summary>
        public void RemotelyAcceptCall(CallInfo callInfo)
        {
            if (callInfo == null)
                throw new ArgumentNullException(nameof(callInfo));

            ExecuteMainCashFunction(mainCashInstance =>
            {
                mainCashInstance.AcceptCall(callInfo);
                return Unit.Default;
            });
        }

        public CallInfo ListenTapiMonitorUsage(int clientRevision, RequestProperties requestProperties)
        {
            // The main cash instance returns an IAsyncResult from the synchronization server, and
            // WaitForCompletion turns it into the CallInfo sent back.
            return WaitForCompletion<CallInfo>(ExecuteMainCashFunction(mainCashInstance => mainCashInstance.ListenTapiMonitorUsage(clientRevision, requestProperties)));
        }

        /// <summary>
        /// Runs func against the main cash instance under the read lock. It faults when the service
        /// is disposed, not yet initialized or in terminal mode.
        /// </summary>
        private T ExecuteMainCashFunction<T>(Func<MainCashTapiMonitorService, T> func)
        {
            using (serviceAccessLock.GetReadLock())
            {
                if (disposed)
                    throw FaultException(new ServiceUnavailable(), "Service has already been disposed.");
                if (ServiceInstance == null)
                    throw FaultException(new ServiceUnavailable(), "Service is not ready yet. Try again later...");

                // In terminal mode the cast yields null, and the fault names the mode the instance
                // is running in.
                var mainCashServiceInstance = ServiceInstance as MainCashTapiMonitorService;

                if (mainCashServiceInstance == null)
                    throw FaultException(new ServiceUnavailable(), $"Destination works in {ServiceInstance} mode");

                try
                {
                    return func(mainCashServiceInstance);
                }
                catch (System.ServiceModel.FaultException)
                {
                    // Faults are already in the form remote callers expect, so they pass through
                    // untouched.
                    throw;
                }
                catch (Exception e)
                {
                    Log.Error("Remote request led to unexpected exception", e);
                    // An unexpected exception is logged and scheduled to be thrown again on the
                    // main thread dispatcher, then also rethrown to the remote caller.
                    mainThreadDispatcher.ExecuteAsync(() => { throw e.PrepareForRethrow(); });
                    throw;
                }
            }
        }
    }
}
