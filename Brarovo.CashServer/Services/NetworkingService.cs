/*
 * Tracks which network address of each remote agent actually answers, and publishes lists of
 * adjacent agents. On a cache miss, GetAgentAddress returns the agent's first address as a guess.
 * Meanwhile, SearchOperableAddresses pings every address in parallel on the thread pool. The first
 * answer is cached and cancels the remaining checks, and if no address answers, the agent is
 * marked unreachable when the search finishes. The cache and both agent sets are shared with
 * background tasks and the update subscription, so every access goes through syncObj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Services
{
    /// <inheritdoc cref="INetworkingService" />
    internal sealed class NetworkingService : ServiceBase, INetworkingService
    {
        public NetworkingService(IConfigService configService, IEntitiesManager entitiesManager, IServiceCaller serviceCaller, IMainThreadDispatcher mainThreadDispatcher, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.serviceCaller = serviceCaller;
            this.mainThreadDispatcher = mainThreadDispatcher;

            agentAddresses = new Dictionary<IAgent, string>();
            operableAddressesSearchingAgents = new HashSet<IAgent>();
            unreachableAgents = new HashSet<IAgent>();
            syncObj = new object();
        }

        public void Init()
        {
            lock (syncObj)
            {
                // Checking disposed under the same lock that Dispose uses keeps an Init that runs
                // after Dispose from leaving a live subscription.
                if (disposed)
                    return;
                // Only Updated events matter here: when an agent's address list changes,
                // UpdateAgentAddresses drops a cached address the agent no longer lists.
                subscription = entitiesManager.ServerEntities.GetObserverableFor<IAgent>()
                    .Where(changeEvent => changeEvent.EventType == EntityEventType.Updated)
                    .Select(changeEvent => changeEvent.Entity)
                    .Subscribe(UpdateAgentAddresses);
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                subscription?.Dispose();
                disposed = true;
            }
        }

        public IObservable<IReadOnlyCollection<IAgent>> AdjacentAgentsChangesWhenAgentOrGroupChanged => GetAdjacentAgentsObservable(BatchServerEntityChanged.GetObservable<IAgent, IGroup>());
        public IObservable<IReadOnlyCollection<IAgent>> AdjacentAgentsChangesWhenAgentOrGroupOrSectionChanged => GetAdjacentAgentsObservable(BatchServerEntityChanged.GetObservable<IAgent, IGroup, IRestaurantSection>());

        /// <summary>
        /// Emits once on subscription through StartWith, then again after each batch of entity
        /// changes. Each emission takes the distinct agent ids of non-deleted terminals owned by
        /// other agents and loads those agents. It keeps only agents that have at least one address
        /// the local agent lacks: with local [A, B], a remote agent with [B] is dropped, while one
        /// with [B, C] is kept.
        /// </summary>
        private IObservable<IReadOnlyCollection<IAgent>> GetAdjacentAgentsObservable(IObservable<Unit> serverEntityChangedObservable)
        {
            if (serverEntityChangedObservable == null)
                throw new ArgumentNullException(nameof(serverEntityChangedObservable));

            // The local agent is resolved once, when the property is read, and every later
            // emission reuses that instance.
            var localAgent = entitiesManager.ServerEntities.Get<IAgent>(configService.CashServerConfig.AgentId);
            return serverEntityChangedObservable.StartWith(Unit.Default)
                .Select(_ => entitiesManager.ServerEntities.GetAllNotDeleted<ITerminal>(terminal => terminal.AgentId != localAgent.Id)
                    .Select(terminal => terminal.AgentId)
                    .Distinct()
                    .ToList())
                .Select(agentIds => entitiesManager.ServerEntities.TryGetByIds<IAgent>(agentIds)
                    .Where(agent => agent.Addresses.Count > 0 && agent.Addresses.Except(localAgent.Addresses).Any())
                    .ToList());
        }

        /// <summary>Возвращает адрес агента или null, если агент недоступен (все его адреса недоступны).
        /// Пока доступный адрес не найден, возвращает первый адрес агента и запускает поиск доступного адреса.
        /// </summary>
        public string GetAgentAddress(IAgent agent)
        {
            if (agent == null)
                throw new ArgumentNullException(nameof(agent));
            var agentId = agent.Id;
            // Возвращаем адрес из настроек, если запрошено получение адреса локального агента.
            if (agentId == configService.CashServerConfig.AgentId)
                return agent.Addresses.FirstOrDefault();

            lock (syncObj)
            {
                // Смотрим, есть ли в кэше доступные адреса по данному агенту.
                if (agentAddresses.TryGetValue(agent, out string address))
                    return address;

                var addresses = agent.Addresses;
                if (addresses.Count == 0)
                    return null;

                // Only one search runs per agent at a time. Once a search completes, the agent
                // leaves this set, so the next miss after an unsuccessful search starts a fresh
                // one.
                if (!operableAddressesSearchingAgents.Contains(agent))
                {
                    // Если агент окончательно недоступен, не спамим в лог сообщениями об этом в каждом вызове GetAgentAddress.
                    if (!unreachableAgents.Contains(agent))
                        Log.Debug($"Searching operable addresses of {agent.Name} ({agentId}): {addresses.Join(", ")}");

                    operableAddressesSearchingAgents.Add(agent);
                    // This is an async void method that hands its work to Task.Run, so it returns
                    // without waiting for the pings while the lock is still held. Its callbacks
                    // take the lock later, on pool threads.
                    SearchOperableAddresses(agent, addresses);
                }

                // An agent whose last completed search found nothing gets null, even while a new
                // search is running. Otherwise the first listed address serves as a guess until a
                // reachable one is cached.
                return unreachableAgents.Contains(agent) ? null : SelectDefaultAddress(addresses);
            }
        }

        /// <inheritdoc cref="INetworkingService.InvalidateAgentAddress" />
        public void InvalidateAgentAddress(IAgent agent, string invalidAddress)
        {
            if (agent == null)
                throw new ArgumentNullException(nameof(agent));
            if (invalidAddress == null)
                throw new ArgumentNullException(nameof(invalidAddress));

            lock (syncObj)
            {
                // Проверяем, есть ли адрес в кэше.
                if (!agentAddresses.TryGetValue(agent, out string address) || address != invalidAddress)
                    return;

                agentAddresses.Remove(agent);
                Log.Debug($"Invalidated address [{invalidAddress}] of {agent.Name} ({agent.Id}).");
            }
        }

        #region Private Methods

        // Проверяет, остался ли кэшированный адрес среди адресов agent (если нет, очищает его). Проверяются изменения коллекции Addresses для agent.
        private void UpdateAgentAddresses(IAgent agent)
        {
            lock (syncObj)
            {
                // Если никакой адрес агента не кэшрован, или кэшированный адрес остался после обновления, ничего не делаем.
                if (!agentAddresses.TryGetValue(agent, out string cachedAddress))
                    return;
                if (agent.Addresses.Contains(cachedAddress))
                    return;

                // After removal, the next GetAgentAddress call misses the cache and starts a new
                // search over the updated list.
                agentAddresses.Remove(agent);
                Log.Debug($"Address [{cachedAddress}] isn't associated with agent {agent.Name} ({agent.Id}) anymore.");
            }
        }

        // Запускает параллельную (неблокирующую) проверку всех адресов агента.
        private async void SearchOperableAddresses(IAgent agent, IReadOnlyCollection<string> addresses)
        {
            try
            {
                // All address checks of this search share one state, and so one cancellation
                // token, which lets the first success cancel the others.
                var asyncState = new OperableAddressesSearchState(agent);
                // Task.Run, чтобы не занимать вызывающий поток.
                await Task.Run(async () =>
                {
                    // CheckAddress возвращает доступный адрес или null.
                    var operableAddresses = (await Task.WhenAll(addresses.Select(address => CheckAddress(asyncState, address, agent))))
                        .Where(operableAddress => operableAddress != null).ToArray();
                    // Runs only after every check has finished or been cancelled, because
                    // CheckAddress turns failures into null instead of throwing.
                    CompleteOperableAddressesSearch(agent, operableAddresses);
                });
            }
            catch (OperationCanceledException)
            {
                // Поиск отменён.
            }
            catch (Exception ex)
            {
                // Any other failure is forwarded to the main thread, since nothing awaits this
                // async void method and could observe it.
                RethrowToMainThread(ex);
            }
        }

        // Проверяет доступность адреса агента: возвращает адрес, если сервис агента по нему отвечает, иначе null.
        private async Task<string> CheckAddress(OperableAddressesSearchState asyncState, string address, IAgent agent)
        {
            var state = new AddressCheckState(asyncState, address);
            try
            {
                // The shared token lets a success on another address abort this call.
                await serviceCaller.CallRemoteService<IMainCashInfoService>(address, service => service.Ping(agent.Id), asyncState.CancellationToken);
            }
            catch (TimeoutException)
            {
                // Timeouts, communication errors and cancellation all mean the address is not
                // usable. Returning null filters it out of the search result.
                return null;
            }
            catch (BrarovoCommunicationException)
            {
                return null;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                // Непредвиденную ошибку пробрасываем в главный поток.
                RethrowToMainThread(ex);
                // Returning null after forwarding keeps Task.WhenAll from faulting, so the search
                // still completes and clears the searching flag.
                return null;
            }

            // Если обращаться к сервису этого агента возможно, возвращаем его адрес.
            CacheOperableAddress(state);
            // The address is returned even when it was not cached, so the logged result can list
            // several answering addresses.
            return address;
        }

        private void RethrowToMainThread(Exception ex)
        {
            // The exception is passed through ExceptionHelper.PrepareForRethrow and wrapped in an
            // already faulted task for the dispatcher.
            mainThreadDispatcher.RethrowExceptionToMainThread(Task.FromException(ExceptionHelper.PrepareForRethrow(ex)));
        }
        /// <summary>
        /// Called only after a successful ping. If both A and B answer, whichever reaches the lock
        /// first is cached and cancels the token; the other sees the cancellation and leaves the
        /// cache alone.
        /// </summary>
        private void CacheOperableAddress(AddressCheckState asyncState)
        {
            lock (syncObj)
            {
                // Игнорируем отменённый асинхронный поиск.
                if (asyncState.State.CancellationToken.IsCancellationRequested)
                    return;

                // Отменяем оставшиеся проверки адресов этого агента, т.к. теперь известен доступный адрес.
                asyncState.State.CancelPendingAddressesSearch();
                // A success clears the unreachable mark, so GetAgentAddress stops returning null
                // for this agent.
                unreachableAgents.Remove(asyncState.State.Agent);
                agentAddresses[asyncState.State.Agent] = asyncState.Address;

                Log.Debug($"Current address of {asyncState.State.Agent.Name} ({asyncState.State.Agent.Id}) is {asyncState.Address}");
            }
        }
        private void CompleteOperableAddressesSearch(IAgent agent, string[] operableAddresses)
        {
            lock (syncObj)
            {
                // Leaving the searching set lets GetAgentAddress start a new search on its next
                // miss.
                operableAddressesSearchingAgents.Remove(agent);
                // Если операбельные адреса найдены или агент впервые признан недоступным, пишем об этом в лог. Проверка нужна, чтобы не
                // спамить в лог при каждом вызове GetAgentAddress.
                if (operableAddresses.Length != 0 || unreachableAgents.Add(agent))
                {
                    Log.Debug($"Operable addresses of {agent.Name} ({agent.Id}): "
                              + (operableAddresses.Length != 0 ? operableAddresses.Join(", ") : "<none>"));
                }
            }
        }

        /// <summary>
        /// Requires a non-empty list; GetAgentAddress checks Count before calling it.
        /// </summary>
        private static string SelectDefaultAddress(IReadOnlyCollection<string> addresses) => addresses.First();

        #endregion

        #region AddressCheckState

        /// <summary>
        /// Pairs one address with the search it belongs to, so a successful check can cancel its
        /// siblings and cache the address under the searched agent.
        /// </summary>
        private sealed class AddressCheckState
        {
            public AddressCheckState(OperableAddressesSearchState state, string address)
            {
                State = state;
                Address = address;
            }

            /// <summary>Асинхронное состояние проверки адресов.</summary>
            public OperableAddressesSearchState State { get; }

            /// <summary>Проверяемый адрес.</summary>
            public string Address { get; }
        }

        #endregion

        #region OperableAddressesSearchState

        /// <summary>
        /// Holds the agent and the cancellation source shared by all checks of one search. Each
        /// search creates a new instance, so cancelling one search never affects a later one.
        /// </summary>
        private sealed class OperableAddressesSearchState
        {
            private readonly CancellationTokenSource cancellationTokenSource;

            public OperableAddressesSearchState(IAgent agent)
            {
                cancellationTokenSource = new CancellationTokenSource();
                Agent = agent;
            }

            public IAgent Agent { get; }

            public CancellationToken CancellationToken => cancellationTokenSource.Token;

            public void CancelPendingAddressesSearch()
            {
                cancellationTokenSource.Cancel();
            }
        }

        #endregion

        /// <summary>
        /// Confirmed reachable address for each remote agent. The local agent is never stored here,
        /// because GetAgentAddress returns its first address before touching the cache.
        /// </summary>
        private readonly Dictionary<IAgent, string> agentAddresses;
        /// <summary>
        /// Agents with a search in progress; prevents launching parallel searches for the same
        /// agent.
        /// </summary>
        private readonly HashSet<IAgent> operableAddressesSearchingAgents;
        /// <summary>
        /// Agents whose most recently completed search found no answering address. An agent is
        /// removed when a later check succeeds.
        /// </summary>
        private readonly HashSet<IAgent> unreachableAgents;
        /// <summary>
        /// Guards the three collections, the subscription and disposed, which are touched by
        /// callers, pool threads and the update subscription.
        /// </summary>
        private readonly object syncObj;

        private IConfigService configService;
        private IEntitiesManager entitiesManager;
        private IServiceCaller serviceCaller;
        private IMainThreadDispatcher mainThreadDispatcher;

        private IDisposable subscription;

        private bool disposed;
    }
}
