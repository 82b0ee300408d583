/*
 * Sends named notifications from the cash server to the agents of the current group, and forwards
 * external plugin operation calls to one terminal's agent. Init loads the group's agents into a
 * lock-guarded list, keeps it current on group changes and main-cash reconnection, and starts an
 * Rx pipeline. InvokeExternalNotification pushes onto a subject; the pipeline fans each item out
 * to subscribed agents, groups by agent id and sends in order per agent, with at most 32 sends in
 * flight overall. Dispose cancels, completes the subject and waits up to 30 seconds for the
 * pipeline to signal its end.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Joins;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Common;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;

namespace Brarovo.CashServer.Services.Api
{
    internal sealed class RemoteApiOperationsClient : IRemoteApiOperationsClient, IInitable, IDisposable
    {
        /// <summary>
        /// Logs under the ServiceProviderFactory logger, the same one RemoteApiOperationsServer
        /// uses.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(ServiceProviderFactory));

        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly IEntitiesManager entitiesManager;
        private readonly IConfigService configService;
        private readonly ISubscriptionRegistryService subscriptionRegistryService;
        private readonly MainCash.IMainCashService mainCashService;

        /// <summary>
        /// Sizes sendLimiter, so at most 32 SendNotification calls run at once across all agents.
        /// </summary>
        private const int MaxConcurrentAgents = 32;
        private readonly object syncAgentsList = new object();
        /// <summary>
        /// Guarded by syncAgentsList; replaced as a whole by UpdateAgents and copied by
        /// addSubscribersTo.
        /// </summary>
        private readonly List<IAgent> agents = new List<IAgent>();

        private IDisposable getCurrentGroupAgentsChangesSubscription;
        private IDisposable rmsConnectionSubscription;

        private readonly Subject<(string notificationName, string data, string guid)> notifications =
            new Subject<(string, string, string)>();
        /// <summary>
        /// Completed by onStreamTermination when the pipeline ends; Dispose waits on it.
        /// </summary>
        private readonly TaskCompletionSource<bool> externalNotificationsTask = new TaskCompletionSource<bool>();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();
        private readonly SemaphoreSlim sendLimiter = new SemaphoreSlim(MaxConcurrentAgents, MaxConcurrentAgents);
        /// <summary>
        /// A per-agent group closes once this long passes with no new notification for that agent.
        /// </summary>
        private readonly TimeSpan idle = TimeSpan.FromHours(1);
        private readonly TimeSpan timeoutOnDispose = TimeSpan.FromSeconds(30);

        public RemoteApiOperationsClient(
            INetworkingService networkingService, IServiceCaller serviceCaller, IEntitiesManager entitiesManager, IConfigService configService,
            ISubscriptionRegistryService subscriptionRegistryService, MainCash.IMainCashService mainCashService)
        {
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            this.subscriptionRegistryService = subscriptionRegistryService;
            this.mainCashService = mainCashService;
        }


        /// <summary>
        /// Keeps the current group's agents (and refreshes them when the main cash reconnects), and
        /// starts the pipeline that sends queued notifications to the subscribed agents: one
        /// ordered stream per agent, which ends after an idle period (onlyLatestNotifications).
        /// </summary>
        public void Init()
        {
            // The snapshot fills the list before any change notification arrives.
            UpdateAgents(GetCurrentGroupAgentsSnapshot());
            getCurrentGroupAgentsChangesSubscription = GetCurrentGroupAgentsChanges.Subscribe(UpdateAgents);
            mainCashService.OnMainCashConnectionStatusChanged += networkingService_RmsConnectionStatusChanged;
            // Wrapping the handler removal in a disposable lets Dispose unhook it together with
            // the group subscription.
            rmsConnectionSubscription = Disposable.Create(() => mainCashService.OnMainCashConnectionStatusChanged -= networkingService_RmsConnectionStatusChanged);

            // Example: notifications A then B for one agent share a group and are sent in order, B
            // only after A's send completes; if nothing more arrives for that agent within an hour
            // of B, the group closes and a later notification opens a new one.
            notifications
                .SelectMany(addSubscribersTo)
                .GroupByUntil(n => n.Item1.Id, onlyLatestNotifications)
                .SelectMany(sendNotificationsToAgent)
                .Subscribe(_ => { }, e =>
                {
                    Log.Error("Notifications pipeline failed", e);
                    onStreamTermination();
                }, onStreamTermination);
        }

        /// <summary>
        /// Runs the external operation on the given terminal through its agent's remote API server;
        /// a terminal whose agent has no known address is reported through exceptionFactory.
        /// </summary>
        public byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, ITerminal terminal, byte[] request,
            string callerPluginName, int callerPluginModuleId, Guid callerTerminalId, Func<int, string, Exception> exceptionFactory)
        {
            var agent = entitiesManager.ServerEntities.TryGet<IAgent>(terminal.AgentId);
            var endpoint = agent == null ? null : networkingService.GetAgentAddress(agent);
            // An unknown agent id and an agent without an address both end here with code 1.
            if (endpoint == null)
                throw exceptionFactory(1, $"Terminal “{terminal.FriendlyName}” ({terminal.Id}) can not be reached.");

            Log.Debug($"Calling “{pluginModuleId}.{serviceName}.{operationName}” external operation on terminal “{terminal.FriendlyName}” ({terminal.Id}), address: {endpoint}");
            // Blocks the calling thread until the remote call finishes; GetResult rethrows the
            // call's exception directly instead of wrapping it.
            ProtoArray<byte> result = serviceCaller.CallRemoteService<IRemoteApiOperationsServer, ProtoArray<byte>>(endpoint,
                    service => service.CallExternalOperation(pluginModuleId, serviceName, operationName, request, callerPluginName, callerPluginModuleId, callerTerminalId))
                .GetAwaiter().GetResult();
            return result;
        }

        public IObservable<IReadOnlyCollection<IAgent>> GetCurrentGroupAgentsChanges
        {
            get
            {
                // Each emission is narrowed to the current group, which is read from configService
                // again at every change.
                return networkingService.AdjacentAgentsChangesWhenAgentOrGroupChanged.Select(GetCurrentGroupAgents);
            }
        }

        private void UpdateAgents(IEnumerable<IAgent> availableAgents)
        {
            lock (syncAgentsList)
            {
                // Clear and AddRange run under one lock so addSubscribersTo never copies a
                // half-built list.
                agents.Clear();
                agents.AddRange(availableAgents);
            }
        }

        private IReadOnlyCollection<IAgent> GetCurrentGroupAgentsSnapshot()
        {
            IReadOnlyCollection<IAgent> allAgents = entitiesManager.ServerEntities.GetAllNotDeleted<IAgent>();
            return GetCurrentGroupAgents(allAgents);
        }

        private IReadOnlyCollection<IAgent> GetCurrentGroupAgents(IReadOnlyCollection<IAgent> allAgents)
        {
            // Collects agent ids from points of sale that have a cash register and from terminals
            // in every restaurant section; the HashSet drops duplicates when several terminals
            // share an agent.
            IGroup group = configService.Group.Current;
            HashSet<Guid> agentIds = new HashSet<Guid>();

            group.PointsOfSale
                 .Where(i => i.CashRegister != null)
                 .ForEach(i => agentIds.Add(i.CashRegister.AgentId));

            group.RestaurantSections
                 .SelectMany(section => section.Terminals)
                 .ForEach(terminal => agentIds.Add(terminal.AgentId));

            // Only agents present in the supplied collection are returned, so an id with no
            // matching agent is dropped.
            return allAgents.Where(agent => agentIds.Contains(agent.Id)).ToArray();
        }

        public void InvokeExternalNotification(string notificationName, string data, string guid)
        {
            Log.Debug($"Scheduling remote invoke “{notificationName}” {guid}");
            // Returns at once; sending happens in the pipeline, so the caller gets no result or
            // error from the agents.
            this.notifications.OnNext((notificationName, data, guid));
        }

        /// <summary>
        /// Ограничивает одновременные запросы к агентам определенным в константе <see cref="MaxConcurrentAgents"/> количеством.
        /// </summary>
        private async Task SendNotificationThrottled((IAgent, string, string, string) notification,
            SemaphoreSlim limiter, CancellationToken cancellationToken)
        {
            try
            {
                // Cancellation during the wait returns without sending and without a Release,
                // because no slot was taken.
                await limiter.WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            try
            {
                await SendNotification(notification, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // Released in finally so a failed send still frees its slot.
                limiter.Release();
            }
        }

        private async Task SendNotification((IAgent, string, string, string) notification,
            CancellationToken cancellationToken)
        {
            var endpoint = networkingService.GetAgentAddress(notification.Item1);
            // An agent with no known address is skipped without logging.
            if (endpoint == null)
                return;
            // Every exception is caught here, so a failing agent never errors the pipeline:
            // cancellation is silent, timeouts and communication faults are warnings, anything
            // else an error.
            try
            {
                Log.Debug($"Begin remote invoke of “{notification.Item2}” on agent “{notification.Item1.Name}” " +
                    $"({notification.Item1.Id}), address: {endpoint} {notification.Item4}");
                await serviceCaller.CallRemoteService<IRemoteApiOperationsServer>(
                    endpoint,
                    service => service.InvokeExternalNotification(notification.Item2, notification.Item3, notification.Item4),
                    cancellationToken);
                Log.Debug($"End remote invoke of “{notification.Item2}” on agent “{notification.Item1.Name}” ({notification.Item1.Id}), address: {endpoint} {notification.Item4}");
            }
            catch (OperationCanceledException)
            {
            }
            catch (TimeoutException e)
            {
                Log.Warn($"Remote invoke on “{notification.Item1.Name}” ({notification.Item1.Id}), address: {endpoint} raised TimeoutException: {e.Message}");
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Remote invoke on “{notification.Item1.Name}” ({notification.Item1.Id}), address: {endpoint} raised CommunicationException: {e.Message}");
            }
            catch (Exception e)
            {
                Log.Error($"Remote invoke on “{notification.Item1.Name}” ({notification.Item1.Id}), address: {endpoint} raised {e}");
            }
        }

        public void Dispose()
        {
            // Остановка
            this.cts.Cancel();
            // Stops agent list updates from group changes and main-cash reconnection.
            this.getCurrentGroupAgentsChangesSubscription?.Dispose();
            this.rmsConnectionSubscription?.Dispose();

            // Completing the subject ends the groups and then the pipeline; sends still waiting
            // see the cancelled token and return without sending.
            this.notifications.OnCompleted();
            // Nothing but the pipeline started in Init sets this task, so without Init the full 30
            // seconds elapse.
            if (!externalNotificationsTask?.Task.Wait(timeoutOnDispose) ?? false)
                Log.Warn("Timeout waiting for notifications pipeline to complete");
            // Disposed only after completion, so the pipeline has finished reading from it or the
            // wait has timed out.
            this.notifications.Dispose();

            // Очистка
            this.sendLimiter.Dispose();
            // Disposed last because the cancelled token may still be observed by sends until the
            // wait above ends.
            this.cts.Dispose();
        }

        void networkingService_RmsConnectionStatusChanged(object sender, MainCashConnectionStatusChangedEventArgs args)
        {
            // Only a reconnection triggers a refresh; a disconnection keeps the last list.
            if (args.IsConnected)
                UpdateAgents(GetCurrentGroupAgentsSnapshot());
        }

        IObservable<(IAgent, string, string, string)> addSubscribersTo((string notificationName, string data, string guid) n)
        {
            // After Dispose cancels, new notifications fan out to no agents.
            if (cts.IsCancellationRequested)
                return Observable.Empty<(IAgent, string, string, string)>();

            List<IAgent> agentsWithSubscription;
            lock (syncAgentsList)
            {
                // The copy is taken under the lock so the registry lookup and filtering run
                // outside it.
                agentsWithSubscription = agents.ToList();
            }

            IReadOnlyList<Guid> agentIdsWithSubscription = subscriptionRegistryService.GetSubscribers(n.notificationName);

            // Keeps current-group agents that the registry lists for this name; e.g. group agents
            // {A, B, C} and subscribers {B, D} leave only B, since D is not in the group.
            agentsWithSubscription.RemoveAll(a => !agentIdsWithSubscription.Contains(a.Id));

            if (agentsWithSubscription.Count != 0)
            {
                return agentsWithSubscription.ToObservable()
                    .Select(a => (a, n.notificationName, n.data, n.guid));
            }
            return Observable.Empty<(IAgent, string, string, string)>();
        }

        /// <summary>
        /// Поток сообщений, сгруппированный по <see cref="IAgent.Id"/>: последнее сообщение агента
        /// после паузы длительностью <see cref="idle"/>.
        /// </summary>
        IObservable<(IAgent, string, string, string)> onlyLatestNotifications(IGroupedObservable<Guid, (IAgent, string, string, string)> g)
        {
            // The returned sequence only decides when a group closes: it emits once the agent has
            // had no new item for idle, then completes; the items themselves are all sent through
            // sendNotificationsToAgent.
            return g.Throttle(this.idle).Take(1);
        }

        /// <summary>
        /// Преобразует группированный по агенту поток в поток отправки сообщений.
        /// Ограничение параллелизма выполняется в <see cref="SendNotificationThrottled(ValueTuple{IAgent,string,string,string},SemaphoreSlim,CancellationToken)"/>.
        /// </summary>
        IObservable<Unit> sendNotificationsToAgent(IGroupedObservable<Guid, (IAgent, string, string, string)> g)
        {
            // FromAsync defers each send, and Concat starts the next only after the previous
            // completes, so one agent gets its notifications in order and one at a time while
            // different agents run in parallel up to the semaphore limit.
            return g.Select(x => Observable.FromAsync(() => SendNotificationThrottled(x, sendLimiter, cts.Token)))
                .Concat();
        }

        void onStreamTermination()
        {
            // Unblocks the wait in Dispose after the pipeline completes or fails.
            externalNotificationsTask.SetResult(true);
        }
    }
}
