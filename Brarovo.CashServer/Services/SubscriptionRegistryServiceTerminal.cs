/*
 * Tracks which agents subscribe to which named notifications, from two sides. Subscriptions made
 * through this server are kept in a local concurrent map. They are sent straight to the main cash
 * agent's remote registry when connected, and a background loop re-sends them as one batch every
 * 20 seconds so their leases stay renewed. Subscriptions of other agents come from stored
 * PluginSubscription entities: the constructor loads them into a name-indexed cache, and an entity
 * change stream keeps that cache current under the gate lock. Dispose stops both the loop and the
 * change stream.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using JetBrains.Annotations;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using BrarovoEntity = Brarovo.Framework.Data.Entity;

namespace Brarovo.CashServer.Services
{
    public class SubscriptionRegistryServiceTerminal : ISubscriptionRegistryServiceTerminal
    {
        private readonly object gate = new object();
        private readonly IMainCashService mainCashService;
        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly ILog log;
        private readonly CancellationTokenSource cts;
        private readonly Task renewerTask;
        private readonly IRemoteSubscriptionRegistryService remoteSubscriptionRegistry =
            DiHelper.Container.Resolve<IRemoteSubscriptionRegistryService>();
        private readonly TimeSpan renewerInterval = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Keyed by notification name plus subscribing agent, while the value holds the name and
        /// lease seconds the renewer sends. Registering the same pair again replaces the lease
        /// instead of adding an entry.
        /// </summary>
        private readonly ConcurrentDictionary<PluginSubscriptionKey, (string, int)> localSubscriptionsMap =
            new ConcurrentDictionary<PluginSubscriptionKey, (string, int)>();
        private readonly Guid thisAgentId;
        /// Maps: notificationName -> Dict<entityId, agentId>
        private readonly Dictionary<string, Dictionary<Guid, Guid>> byNameMap;
        private readonly IDisposable subscriptionChangedSubscription;

        public SubscriptionRegistryServiceTerminal(
            IConfigService configService,
            IFrontEntitiesManager frontEntitiesManager,
            IMainCashService mainCashService,
            INetworkingService networkingService,
            IServiceCaller serviceCaller,
            IMainThreadDispatcher mainThreadDispatcher,
            ILog log)
        {
            this.mainCashService = mainCashService;
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            this.log = log;

            thisAgentId = configService.CashServerConfig.AgentId;

            // Entities owned by this agent are left out, so the initial cache lists only other
            // agents.
            var existingSubscriptions = frontEntitiesManager
                .GetAll<PluginSubscription>(s => s.AgentId != thisAgentId);

            // Builds name -> (entity id -> agent id). For example, entities id1 from agent A and
            // id2 from agent B, both for "X", give byNameMap["X"] = {id1: A, id2: B}.
            this.byNameMap = existingSubscriptions
                .GroupBy(p => p.NotificationName)
                .ToDictionary(
                    g => g.Key,
                    g => g.ToDictionary(
                        p => p.Id,
                        p => p.AgentId));

            subscriptionChangedSubscription = frontEntitiesManager.GetObserverableFor<PluginSubscription>()
                .Subscribe(OnSubscriptionChanged);

            cts = new CancellationTokenSource();
            renewerTask = Task.Run(() => RunRenewerAsync(cts.Token));
            renewerTask.RethrowExceptionToMainThread(mainThreadDispatcher);
        }

        /// <summary>
        /// Created and Updated both write the entity's entry, so an update that changes the agent
        /// overwrites the old one, and Removed drops it. The lock keeps these writes from
        /// overlapping a GetSubscribers read, and other event types are ignored.
        /// </summary>
        private void OnSubscriptionChanged(EntityChangedEventArgs<PluginSubscription> ctx)
        {
            switch (ctx.EventType)
            {
                case EntityEventType.Created:
                case EntityEventType.Updated:
                    lock (gate)
                    {
                        AddOrUpdateByNameCache(ctx.Entity.NotificationName, ctx.Entity.Id, ctx.Entity.AgentId);
                    }
                    break;

                case EntityEventType.Removed:
                    lock (gate)
                    {
                        CleanupByNameCache(ctx.Entity.NotificationName, ctx.Entity.Id);
                    }
                    break;
            }
        }

        public void RegisterOrRenew([NotNull] string notificationName, Guid agentId, int leaseSeconds)
        {
            // The local entry is written even when the remote call below is skipped, so the
            // renewer still delivers it once the main cash connection returns.
            localSubscriptionsMap
                .AddOrUpdate(
                    key: new PluginSubscriptionKey(notificationName, agentId),
                    addValueFactory: _ => (notificationName, leaseSeconds),
                    updateValueFactory: (_, __) => (notificationName, leaseSeconds));

            InvokeRemoteMethod(service => service.RemotelyRegisterOrRenew(notificationName, agentId, leaseSeconds));
        }

        public void Unregister([NotNull] string notificationName, Guid agentId)
        {
            localSubscriptionsMap
                .TryRemove(new PluginSubscriptionKey(notificationName, agentId), out _);

            InvokeRemoteMethod(service => service.RemotelyUnregister(notificationName, agentId));
        }

        public IReadOnlyList<Guid> GetSubscribers(string notificationName)
        {
            lock (gate)
            {
                // Returns a copied array that callers can use outside the lock. An agent with
                // several entities under one name appears once per entity, and an unknown name
                // gives an empty array.
                return byNameMap.TryGetValue(notificationName, out var map)
                    ? map.Values.ToArray()
                    : Array.Empty<Guid>();
            }
        }

        private async Task RunRenewerAsync(CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    // Waits first, so the first batch goes out one interval after start.
                    // Cancelling during the wait throws OperationCanceledException, which the
                    // outer catch swallows to end the loop quietly.
                    await Task.Delay(renewerInterval, cancellationToken);

                    // Skips the round when there is nothing to renew or no route to the main cash
                    // agent.
                    if (localSubscriptionsMap.IsEmpty || !mainCashService.IsConnected)
                    {
                        continue;
                    }

                    var mainCashAgent = mainCashService.MainCashAgent;

                    if (mainCashAgent is null)
                    {
                        continue;
                    }

                    var agentAddress = networkingService.GetAgentAddress(mainCashAgent);
                    if (agentAddress is null)
                    {
                        continue;
                    }

                    try
                    {
                        // Sends every local entry in one call under this server's agent id, not
                        // the agent ids held in the keys.
                        await serviceCaller.CallRemoteService<IRemoteSubscriptionRegistryService>(
                            agentAddress,
                            service => service.RemotelyRegisterOrRenewMany(
                                thisAgentId,
                                localSubscriptionsMap.Values),
                            cancellationToken);
                    }
                    catch (Exception exception)
                    {
                        // A failed call is only logged, so the loop tries again on the next
                        // interval.
                        log.Error($"{nameof(RunRenewerAsync)} failed due to connection problem. {exception}");
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                log.Error("RunRenewerAsync caught exception!", e);
                throw;
            }
        }

        public void Dispose()
        {
            cts?.Cancel();

            // Waits for the loop to exit before disposing cts, whose token the loop still reads.
            // If the loop faulted, Wait throws here.
            renewerTask?.Wait();
            cts?.Dispose();

            subscriptionChangedSubscription.Dispose();
        }

        /// <summary>
        /// The caller must hold gate, because byNameMap is a plain Dictionary.
        /// </summary>
        private void AddOrUpdateByNameCache(string notificationName, Guid id, Guid agentId)
        {
            byNameMap
                .GetOrAdd(notificationName, _ => new Dictionary<Guid, Guid>())[id] = agentId;
        }

        private void CleanupByNameCache(string notificationName, Guid id)
        {
            if (!byNameMap.TryGetValue(notificationName, out var map))
            {
                return;
            }

            map.Remove(id);

            // Drops an emptied inner map, so a name with no entries is absent instead of mapping
            // to an empty dictionary. A name that was never cached returns early above.
            if (map.Count == 0)
            {
                byNameMap.Remove(notificationName);
            }
        }

        /// <summary>
        /// Calls the remote registry only while the main cash connection is up; otherwise it logs a
        /// warning and drops the call. Registrations are later re-sent by the renewer, but a
        /// dropped unregister is not retried.
        /// </summary>
        private void InvokeRemoteMethod(Action<IRemoteSubscriptionRegistryService> methodCall)
        {
            if (mainCashService.IsConnected)
            {
                methodCall(remoteSubscriptionRegistry);
                return;
            }

            log.Warn("Remote call to RemoteSubscriptionRegistry failed " +
                "due to connection problem with Main Terminal");
        }
    }
}
