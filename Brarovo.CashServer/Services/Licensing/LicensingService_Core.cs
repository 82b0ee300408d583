/*
 * Tracks this cash server's use of licensed modules and shares that usage with neighbouring
 * servers. Modules in SingularModuleIds are held as one reference-counted connection per module
 * id, and all other modules as a list of per-client plural slots; both collections are guarded by
 * syncObj. Init rebuilds that bookkeeping from connections the license client already holds and
 * starts a listening client, which keeps neighbours up to date, and a listening server, which
 * publishes this server's own usage. When a singular module is locked,
 * TryTakeConnectionsFromClients asks neighbours that use it for their idle connections and takes
 * them over. On application stop or Dispose, neighbours receive an empty usage, and held
 * connections and synchronisation objects are released.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Licensing.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Common;
using Brarovo.Common.Licensing;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Common.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;
using Brarovo.Licensing.Client;
using Brarovo.Licensing.Core;
using JetBrains.Annotations;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Licensing
{
    internal sealed partial class LicensingService : RemoteServiceBase, ILicensingService, IInitable, IDisposable, IHostedRemoteService, IpcServiceFramework.Interfaces.IIpcService, ILicenseTransferService, ILicenseListeningService
    {
        /// <summary>
        /// Applies usage snapshots received from neighbouring servers to the neighbours dictionary
        /// it shares with the service. The revision it returns is what the synchronisation client
        /// sends back on its next request.
        /// </summary>
        private sealed class ListeningClientBehaviour : StateSynchronizationClient<ILicenseListeningService, LicenseUsageInfo, Guid>.IClientBehaviour
        {
            private readonly ConcurrentDictionary<Data.IAgent, LicenseUsageInfo> neighbours;

            public ListeningClientBehaviour(ConcurrentDictionary<Data.IAgent, LicenseUsageInfo> neighbours)
            {
                if (neighbours == null)
                {
                    throw new ArgumentNullException(nameof(neighbours));
                }

                this.neighbours = neighbours;
            }

            public LicenseUsageInfo Method(ILicenseListeningService service, RequestProperties requestProperties, Guid clientRevision)
            {
                return service.ListenLicenseUsage(clientRevision, requestProperties);
            }

            /// <summary>
            /// An empty Modules array is what NotifyNeighboursOnStopping sends, so a stopping
            /// neighbour is dropped from the map rather than kept with zero usage. Any other
            /// snapshot is stored for that server, and its revision is returned as the client's new
            /// revision.
            /// </summary>
            public Guid HandleStateChange(Data.IAgent server, LicenseUsageInfo licenseUsageInfo, log4net.ILog log)
            {
                if (licenseUsageInfo.Modules.Length == 0)
                {
                    neighbours.TryRemove(server, out _);
                }
                else
                {
                    // The update delegate ignores the old value, so the newest snapshot always
                    // replaces the stored one.
                    neighbours.AddOrUpdate(server, licenseUsageInfo, (x, y) => licenseUsageInfo);
                }

                return licenseUsageInfo.Revision;
            }

            /// <summary>
            /// Starts from Guid.Empty. The server answers immediately only when revisions differ,
            /// so any published usage whose revision is not empty is returned on the first call.
            /// </summary>
            public Guid GetInitialRevision()
            {
                return Guid.Empty;
            }
        }

        private sealed class ListeningServerBehaviour : StateSynchronizationServer<LicenseUsageInfo, Guid>.IServerBehaviour
        {
            /// <summary>
            /// Returns false when the client already has the current revision, so an up-to-date
            /// client is not answered at once. Any difference, including Guid.Empty against a real
            /// revision, yields true.
            /// </summary>
            public bool CanResponseImmediately(Guid clientRevision, Guid currentRevision)
            {
                return clientRevision != currentRevision;
            }
        }

        /// <summary>
        /// Creates the license client with a file cache under the home path and passes
        /// DumpRegionalFeatures to it as a callback. It also hooks application stopping to release
        /// resources and to notify neighbours.
        /// </summary>
        public LicensingService(
            ILogger<LicenseServiceClient> licenseServiceClientLogger,
            INetworkingService networkingService,
            IServiceCaller serviceCaller,
            ILocalDevicesService localDevicesService,
            IRmsEntitiesExchangeService rmsEntitiesExchangeService,
            IEntitiesManager entitiesManager,
            IConfigService configService,
            Core.IRmsConnectionService rmsConnectionService,
            IServiceClientFactory serviceClientFactory,
            IServiceProvider serviceProvider,
            IHostApplicationLifetime hostApplicationLifetime)
            : base(serviceProvider)
        {
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            this.localDevicesService = localDevicesService;
            this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
            serverEntitiesManager = entitiesManager.ServerEntities;
            this.configService = configService;
            this.rmsConnectionService = rmsConnectionService;
            this.serviceClientFactory = serviceClientFactory;
            this.hostApplicationLifetime = hostApplicationLifetime;

            licenseClient = LicenseServiceClient.CreateFileCached(HomePathHelper.HomePath, DumpRegionalFeatures, licenseServiceClientLogger);

            // The release work runs on a pool thread and its task is stored, so Dispose can wait
            // for it to finish before running its own cleanup.
            hostApplicationLifetime.ApplicationStopping.Register(
                () => { applicationStoppingTask = Task.Run(ApplicationStoppingHandle); });
            hostApplicationLifetime.ApplicationStopping.Register(NotifyNeighboursOnStopping);
        }

        /// <summary>
        /// Takes idle connections for the given module ids from neighbouring servers and returns
        /// the module ids that were taken. It queries every neighbour that reports using one of the
        /// modules for a rating, then queries those that answered with a non-empty list a second
        /// time. It then takes each module from the agent that reports the longest idle time.
        /// Communication errors and timeouts only drop that agent from the round.
        /// </summary>
        [NotNull]
        private IEnumerable<int> TryTakeConnectionsFromClients([NotNull] int[] moduleIds)
        {
            if (moduleIds == null)
            {
                throw new ArgumentNullException(nameof(moduleIds));
            }

            // First round: only neighbours whose last snapshot lists one of the requested modules
            // and whose network address is known are asked.
            var agentsTasks = neighbours
                .Where(pair => pair.Value.Modules.Any(usageInfo => moduleIds.Contains(usageInfo.ModuleId)))
                .Select(pair => pair.Key)
                .Select(agent => new { Agent = agent, Address = networkingService.GetAgentAddress(agent) })
                .Where(x => x.Address != null)
                .Select(x => CreateGetLicenseUsageRatingTask(x.Agent, x.Address, moduleIds))
                .ToArray();
            WaitAll(agentsTasks);

            // Second round: the agent and address are read back from each task's AsyncState, and
            // only agents that completed with a non-empty answer are asked again. Only the
            // second-round answers are used below.
            var agentsTasks2 = agentsTasks
                .Where(task => task.Status == TaskStatus.RanToCompletion && task.Result.Length != 0)
                .Select(task => (Pair<Data.IAgent, string>) task.AsyncState)
                .Select(agent => CreateGetLicenseUsageRatingTask(agent.First, agent.Second, moduleIds))
                .ToArray();
            WaitAll(agentsTasks2);

            // One winner per module id. For example, if agent A reports module 100 idle for 5
            // minutes and agent B reports it idle for 10, the connection is taken from B. On a
            // tie, the first result is used.
            var agentModules = agentsTasks2
                .Where(task => task.Status == TaskStatus.RanToCompletion)
                .SelectMany(task =>
                    task.Result.Select(moduleInfo => new
                    {
                        AgentInfo = (Pair<Data.IAgent, string>) task.AsyncState,
                        ModuleInfo = moduleInfo
                    }))
                .GroupBy(x => x.ModuleInfo.ModuleId)
                .Select(modules => modules.MaxBy(x => x.ModuleInfo.IdleTime).First())
                .ToList();
            if (agentModules.Count == 0)
            {
                return Array.Empty<int>();
            }

            Log.DebugFormat("Transferred connections {0}", agentModules
                .Select(x => $"({x.ModuleInfo.ModuleId}, {x.ModuleInfo.ConnectionId}) from {x.AgentInfo.First.Name} ({x.AgentInfo.First.Id})")
                .Join(", "));

            // The license client records the taken connections before the neighbours are told to
            // transfer them.
            licenseClient.AddObtainedConnections(agentModules
                .Select(x => new ConnectionInfo(x.ModuleInfo.ModuleId, x.ModuleInfo.ConnectionId, x.ModuleInfo.IsLocal))
                .ToArray());

            // Answers are grouped per agent, so each agent gets a single TransferConnections call
            // listing all connections taken from it.
            var taskArray = agentModules
                .GroupBy(x => x.AgentInfo, x => x.ModuleInfo)
                .Select(agentModules =>
                    new
                    {
                        agentModules.Key.First,
                        agentModules.Key.Second,
                        TransferInfos = agentModules.Select(x =>
                                new ConnectionTransferInfo
                                {
                                    ConnectionId = x.ConnectionId,
                                    ModuleId = x.ModuleId,
                                })
                            .ToArray()
                    })
                .Select(x => CreateTransferConnectionsTask(x.First, x.Second, x.TransferInfos))
                .ToArray();
            WaitAll(taskArray);

            // Lists the ids of modules that had a winner, whether or not the transfer call to that
            // agent failed with a communication error.
            return agentModules.Select(x => x.ModuleInfo.ModuleId);
        }

        /// <summary>
        /// Wraps the remote rating call so that its AsyncState holds a pair of the agent and its
        /// address. TryTakeConnectionsFromClients casts that state back to reach the same agent
        /// again.
        /// </summary>
        private Task<AvailableModuleInfo[]> CreateGetLicenseUsageRatingTask([NotNull] Data.IAgent agent, [NotNull] string serverAddress, [NotNull] int[] moduleIds)
        {
            if (agent == null)
            {
                throw new ArgumentNullException(nameof(agent));
            }

            if (serverAddress == null)
            {
                throw new ArgumentNullException(nameof(serverAddress));
            }

            if (moduleIds == null)
            {
                throw new ArgumentNullException(nameof(moduleIds));
            }

            return serviceCaller.CallRemoteService<ILicenseTransferService, AvailableModuleInfo[]>(serverAddress, service => service.GetLicenseUsageRating(agent.Id, moduleIds)).WrapWithState(Tuples.Pair(agent, serverAddress));
        }

        private Task CreateTransferConnectionsTask([NotNull] Data.IAgent agent, [NotNull] string serverAddress, ConnectionTransferInfo[] transferInfos)
        {
            if (agent == null)
            {
                throw new ArgumentNullException(nameof(agent));
            }

            if (serverAddress == null)
            {
                throw new ArgumentNullException(nameof(serverAddress));
            }

            // Passes the source agent's id and this server's agentId, so the remote server knows
            // which connections move and to whom.
            return serviceCaller.CallRemoteService<ILicenseTransferService>(serverAddress, service => service.TransferConnections(agent.Id, agentId, transferInfos));
        }

        #region Exception handling

        /// <summary>
        /// Waits for all tasks. Task.WaitAll throws if any task faulted or was canceled. Faulted
        /// tasks are then checked one by one, and canceled tasks are passed over without error.
        /// </summary>
        private void WaitAll<T>(T[] tasks) where T : Task
        {
            try
            {
                Task.WaitAll(tasks);
            }
            catch (AggregateException)
            {
                tasks.Where(task => task.IsFaulted).ForEach(HandleExpectedCommunicationExceptions);
            }
        }

        private void HandleExpectedCommunicationExceptions(Task faultedTask)
        {
            if (faultedTask.Exception == null)
            {
                throw new ArgumentException("Failed task must have an exception", nameof(faultedTask));
            }

            // Communication errors and timeouts count as normal for a neighbour that is down or
            // slow. Any other inner exception is logged and rethrown, which aborts the caller.
            if (GetSingleInnerExceptionOrThrow(faultedTask.Exception, Log) is BrarovoCommunicationException or TimeoutException)
            {
                return; // Just ignore it.
            }

            Log.Error("Unexpected exception", faultedTask.Exception);
            throw faultedTask.Exception.PrepareForRethrow();
        }

        #endregion

        #region Private state - fields, constructor

        /// <summary>
        /// The first key returned by GetCertificateKeys, always included.
        /// </summary>
        private const string PrimaryCertificateKey = "<RSAKeyValue>\r\n                <Modulus>ukEDYJ3CYNh+oLhMrk1JFsqZ2kY6mp0oC6dWwhAqeKD2shWSy+RXgTAh+9kWjdSp7WoCwD8/whPmyPTchSOn4eomOYdeYltpDZOrTXGWbU0HcH0SU9JI2wQ5JBCcO/NNv5qg6a9VIJ7FbnoBB4qV2kbQLABk+ES7J6geW4f+V60=</Modulus>\r\n                <Exponent>AQAB</Exponent>\r\n              </RSAKeyValue>";

        private readonly ILicenseServiceClient licenseClient;
        /// <summary>
        /// Created in Init and disposed and set to null in ApplicationStoppingHandle.
        /// </summary>
        private IDisposable licenseServiceAdapter;
        private string additionalCertificateKey;
        private Guid agentId;
        /// <summary>
        /// Set only at the end of Init. GetUsageInfo reads it without taking the lock.
        /// </summary>
        private volatile bool initialized;
        private bool disposed;
        /// <summary>
        /// Once set, both NotifyNeighboursOnStopping and ApplicationStoppingHandle return at once,
        /// so repeated stop or Dispose calls do nothing.
        /// </summary>
        private bool disposing;
        private StateSynchronizationServer<LicenseUsageInfo, Guid> listeningServer;
        private StateSynchronizationClient<ILicenseListeningService, LicenseUsageInfo, Guid> listeningClient;

        /// <summary>
        /// Guards the connection collections and the lifecycle fields.
        /// </summary>
        private readonly object syncObj = new object();
        /// <summary>
        /// Starts completed so that Dispose can wait on it even if the application never signalled
        /// stopping.
        /// </summary>
        private Task applicationStoppingTask = Task.CompletedTask;

        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly ILocalDevicesService localDevicesService;
        private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
        private readonly IServerEntitiesManager serverEntitiesManager;
        private readonly IConfigService configService;
        private readonly Core.IRmsConnectionService rmsConnectionService;
        private readonly IServiceClientFactory serviceClientFactory;

        /// <summary>
        /// One entry per held singular module id. The entry's reference count tracks how many
        /// callers share the connection.
        /// </summary>
        private readonly Dictionary<int, SingularModuleUsageInfo> singularModuleConnections = new Dictionary<int, SingularModuleUsageInfo>();

        /// <summary>
        /// Plural slots. Several can exist for the same module id, each with its own connection id
        /// and client.
        /// </summary>
        private readonly List<PluralModuleUsageInfo> pluralModuleConnections = new List<PluralModuleUsageInfo>();

        /// <summary>
        /// The last non-empty usage snapshot from each neighbouring server, filled by
        /// ListeningClientBehaviour and read when taking connections and building diagnostics.
        /// </summary>
        private readonly ConcurrentDictionary<Data.IAgent, LicenseUsageInfo> neighbours = new ConcurrentDictionary<Data.IAgent, LicenseUsageInfo>();
        private readonly CancellationTokenSource listeningServerCts = new CancellationTokenSource();

        private readonly IHostApplicationLifetime hostApplicationLifetime;

        /// <summary>
        /// Module ids in this set must go through GetSingularConnections, and all others through
        /// GetPluralConnection. Init also uses the set to sort connections already held.
        /// </summary>
        private static readonly HashSet<int> SingularModuleIds = new HashSet<int>
        {
            100,
            101,
            800,
            1200,
            1800,
            400,
            1700,
            1501,
            21011218,
            21026301
        };

        #endregion

        #region Init, stopping and disposing

        /// <summary>
        /// Must run before connections are requested. Under the lock, it reads this server's agent
        /// id, creates the adapter and restores held connections. It then starts the listening
        /// client and server and loads the optional certificate.
        /// </summary>
        public void Init()
        {
            lock (syncObj)
            {
                CheckNotDisposed();

                agentId = configService.CashServerConfig.AgentId;

                licenseServiceAdapter = new RmsLicenseServiceAdapter(licenseClient, serviceClientFactory.LicenseService);

                // In case of crash connections could be left in service and Rms would not be able to obtain them.
                // So try to release only if there is connection to Rms.
                if (rmsConnectionService.ConnectionStatus == ConnectionStatus.Connected)
                {
                    licenseClient.TryReleaseObtainedConnections();
                }

                // Connections that were not released above are restored into the local
                // bookkeeping. Singular ones get a fresh usage entry, and plural ones get an
                // unused slot with their existing connection id, so GetPluralConnection can reuse
                // it.
                foreach (var connection in licenseClient.GetObtainedConnections())
                {
                    if (SingularModuleIds.Contains(connection.ModuleId))
                    {
                        singularModuleConnections.Add(connection.ModuleId, new SingularModuleUsageInfo());
                    }
                    else
                    {
                        pluralModuleConnections.Add(new PluralModuleUsageInfo(connection.ModuleId, connection.ConnectionId));
                    }
                }

                // Follows the adjacent agents that networkingService reports and writes their
                // usage into the neighbours map.
                listeningClient = new StateSynchronizationClient<ILicenseListeningService, LicenseUsageInfo, Guid>(
                    networkingService.AdjacentAgentsChangesWhenAgentOrGroupChanged,
                    new ListeningClientBehaviour(neighbours),
                    Log,
                    networkingService,
                    serviceCaller,
                    localDevicesService,
                    rmsEntitiesExchangeService,
                    serverEntitiesManager,
                    hostApplicationLifetime);

                // Publishes the current usage and its revision as the starting state for
                // neighbours.
                var licenseUsageInfo = CollectLicenseUsage();
                listeningServer = new StateSynchronizationServer<LicenseUsageInfo, Guid>(
                    licenseUsageInfo,
                    licenseUsageInfo.Revision,
                    new ListeningServerBehaviour(),
                    Log,
                    serverEntitiesManager,
                    configService,
                    listeningServerCts.Token);

                additionalCertificateKey = TryLoadAdditionalCertificate();
                // Set only after every field above is assigned.
                initialized = true;
            }
        }

        /// <summary>
        /// Returns the text of apiCertificateKey.xml from the home path. It returns null when
        /// module 21009108 is not licensed or the file does not exist, and GetCertificateKeys then
        /// returns only the primary key.
        /// </summary>
        private string TryLoadAdditionalCertificate()
        {
            if (!IsModulePresent(21009108))
            {
                return null;
            }

            var certificatePath = Path.Combine(HomePathHelper.HomePath, "apiCertificateKey.xml");
            if (!File.Exists(certificatePath))
            {
                return null;
            }

            Log.InfoFormat("Additional certificate loaded");
            return File.ReadAllText(certificatePath);
        }

        /// <summary>
        /// Waits for any stop handling already started, then runs both stop steps directly. Each
        /// step returns early once disposing is set, so a stop that already ran makes them do
        /// nothing here.
        /// </summary>
        public void Dispose()
        {
            applicationStoppingTask.GetAwaiter().GetResult();
            NotifyNeighboursOnStopping();
            ApplicationStoppingHandle();
        }

        private void NotifyNeighboursOnStopping()
        {
            lock (syncObj)
            {
                if (!initialized || disposing)
                {
                    return;
                }

                // An empty module list with an empty revision tells each neighbour's
                // ListeningClientBehaviour to remove this server from its map.
                listeningServer.OnNext(new LicenseUsageInfo { Modules = Array.Empty<ModuleUsageInfo>(), Revision = Guid.Empty }, Guid.Empty);

                listeningServerCts.Cancel();
                listeningServer.Dispose();
            }
        }

        /// <summary>
        /// Releases every connection this server holds and disposes the adapter and the listening
        /// client. The disposing flag is set first, so later calls and NotifyNeighboursOnStopping
        /// skip their work.
        /// </summary>
        private void ApplicationStoppingHandle()
        {
            if (disposing)
            {
                return;
            }

            lock (syncObj)
            {
                disposing = true;

                // These objects exist only after Init, so a service stopped before Init disposes
                // only the token source.
                if (initialized)
                {
                    licenseClient.TryReleaseObtainedConnections();

                    licenseServiceAdapter.Dispose();
                    licenseServiceAdapter = null;

                    listeningClient.Dispose();
                }

                listeningServerCts.Dispose();
                disposed = true;
            }
        }

        #endregion
    }
}
