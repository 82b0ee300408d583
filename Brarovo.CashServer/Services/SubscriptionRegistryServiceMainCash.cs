/*
 * Keeps plugin notification subscriptions in memory, mirrored as database rows, on the main cash.
 * The constructor loads stored rows, deletes those of this server's own agent, and gives the rest
 * a lease that has already ended. Loaded rows therefore survive only if they are renewed before
 * the background janitor's first pass. Register, renew and unregister update the key map and the
 * by-name index together under one lock, saving new rows and deleting removed ones. Renewals only
 * move LeaseUntil in memory, because the rows store no expiry. The janitor sweeps every 25
 * seconds, and Dispose cancels it and waits for it to finish.
 */
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.CashServer.Services {
    public class SubscriptionRegistryServiceMainCash : ISubscriptionRegistryServiceMainCash {

        /// <summary>
        /// Pairs the persisted row with its lease end, which exists only in memory and is changed
        /// in place on renewal.
        /// </summary>
        [DebuggerDisplay("{Subscription} - {LeaseUntil}")]
        private sealed class SubscriptionEntry {
            public SubscriptionEntry(PluginSubscription s, DateTime until) {
                Subscription = s;
                LeaseUntil = until;
            }

            public PluginSubscription Subscription { get; }
            public DateTime LeaseUntil { get; set; }
        }

        private readonly IFrontEntitiesManager frontEntitiesManager;
        private readonly log4net.ILog log;

        // Один общий лок на всё состояние
        private readonly object gate = new object();

        // Таблица подписок в памяти (быстрый доступ)
        private readonly Dictionary<PluginSubscriptionKey, SubscriptionEntry> subscriptionsMap;

        // Индекс для быстрого GetSubscribers
        private readonly Dictionary<string, HashSet<Guid>> byNameMap;

        // Сборка мусора по таймауту
        private readonly TimeSpan janitorInterval = TimeSpan.FromSeconds(25);
        /// <summary>
        /// Runs RunJanitorAsync until cts is cancelled; Dispose waits on it.
        /// </summary>
        private readonly Task janitorTask;
        private readonly CancellationTokenSource cts;

        // Подписки текущего агента удаляются при старте и не истекают по таймауту
        private readonly Guid thisAgentId;

        public SubscriptionRegistryServiceMainCash(IConfigService configService, IFrontEntitiesManager frontEntitiesManager, IMainThreadDispatcher mainThreadDispatcher, log4net.ILog log) {
            this.frontEntitiesManager = frontEntitiesManager;
            this.log = log;
            // The janitor skips entries with this agent id.
            this.thisAgentId = configService.CashServerConfig.AgentId;

            // Загружаем все из БД в память
            this.frontEntitiesManager
                .GetAll<PluginSubscription>()
                .Split(
                    s => s.AgentId == this.thisAgentId,
                    out List<PluginSubscription> subsWithThisAgentId,
                    out List<PluginSubscription> subsWithOtherAgentIds);

            // Удаляем подписки текущего агента, оставшиеся от прошлого запуска
            if (subsWithThisAgentId.Count > 0)
                this.frontEntitiesManager.Delete(subsWithThisAgentId);

            // В БД у подписок нет даты истечения.
            // Поэтому загруженные подписки истекают сразу: если их не продлят, janitor их удалит.
            var now = DateTime.Now;
            // ToDictionary throws ArgumentException if two stored rows share a name and agent, so
            // loading relies on that pair being unique.
            this.subscriptionsMap = subsWithOtherAgentIds
                .ToDictionary(
                    keySelector: p => new PluginSubscriptionKey(p.NotificationName, p.AgentId),
                    elementSelector: p => new SubscriptionEntry(p, now));

            // По названию
            this.byNameMap = subsWithOtherAgentIds
                .GroupBy(p => p.NotificationName)
                .ToDictionary(
                    g => g.Key,
                    g =>
                        new HashSet<Guid>(
                            g.Select(p => p.AgentId)));

            // Вечная таска для гашения по таймауту
            this.cts = new CancellationTokenSource();
            this.janitorTask = Task.Run(() => this.RunJanitorAsync(this.cts.Token));
            this.janitorTask.RethrowExceptionToMainThread(mainThreadDispatcher);
        }

        public void RegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds) {
            var now = DateTime.Now;
            // ClampLease example: 1000 gives 300 s and 2 gives 5 s, so the lease ends at most five
            // minutes from now.
            var newLeaseUntil = now.Add(ClampLease(leaseSeconds));

            lock (this.gate) {
                // The save runs inside the gate, so a concurrent Unregister or janitor pass cannot
                // delete the row before it is written.
                var subscriptionsToSave = this.RegisterOrRenewInternal(agentId, new[] { (notificationName, newLeaseUntil) });

                // A pure renewal returns an empty list and causes no database write.
                if (subscriptionsToSave.Count > 0)
                    this.frontEntitiesManager.Save(subscriptionsToSave);
            }
        }

        public void Unregister(string notificationName, Guid agentId) {
            var subscriptionKey = new PluginSubscriptionKey(notificationName, agentId);
            lock (this.gate) {
                // An unknown key is a no-op with no database call.
                if (this.subscriptionsMap.TryGetValue(subscriptionKey, out var entry)) {

                    this.subscriptionsMap.Remove(subscriptionKey);
                    this.CleanupByNameCache(notificationName, agentId);
                    this.frontEntitiesManager.Delete(entry.Subscription);
                }
            }
        }

        public IReadOnlyList<Guid> GetSubscribers(string notificationName) {
            lock (this.gate)
                return this.byNameMap.TryGetValue(notificationName, out var set) ? set.ToArray() : Array.Empty<Guid>();
        }

        public void RegisterOrRenewMany(Guid agentId, IEnumerable<(string, int)> items) {
            var now = DateTime.Now;
            // All leases are computed from one timestamp before locking. For items
            // [("A",10),("A",400)] the first creates A until now+10 s and queues its save, and the
            // second finds it and moves it to now+300 s.
            var items2 = items.Select(i => (i.Item1, now.Add(ClampLease(i.Item2)))).ToArray();
            lock (this.gate) {
                var subscriptionsToSave = this.RegisterOrRenewInternal(agentId, items2);

                if (subscriptionsToSave.Count > 0)
                    this.frontEntitiesManager.Save(subscriptionsToSave);
            }
        }

        /// <summary>
        /// Регистрирует или продлевает подписки агента на несколько уведомлений.
        /// Удаление просроченных подписок (janitor) выполняется отдельно.
        /// </summary>
        /// <param name="items">Список кортежей (<paramref name="items.Item1"/> - Имя уведомления, <paramref name="items.Item2"/> - Срок, когда подписка перестанет быть активной)</param>        
        /// <returns>
        /// Список объектов, которые нужно сохранить в БД
        /// </returns>
        private IReadOnlyCollection<PluginSubscription> RegisterOrRenewInternal(Guid agentId, IEnumerable<(string, DateTime)> items) {

            var toSave = new List<PluginSubscription>();

            foreach (var (name, newLeaseUntil) in items) {

                var subscriptionKey = new PluginSubscriptionKey(name, agentId);

                // An existing entry only gets its new lease; nothing is saved.
                if (this.subscriptionsMap.TryGetValue(subscriptionKey, out var entry)) {
                    entry.LeaseUntil = newLeaseUntil;
                }
                else {
                    // A new entry goes into both maps and is queued for saving.
                    entry = new SubscriptionEntry(new PluginSubscription(name, agentId), newLeaseUntil);
                    this.subscriptionsMap[subscriptionKey] = entry;
                    this.AddOrUpdateByNameCache(name, agentId);
                    toSave.Add(entry.Subscription);
                }
            }

            return toSave;
        }

        private async Task RunJanitorAsync(CancellationToken cancellationToken) {
            try {
                while (!cancellationToken.IsCancellationRequested) {
                    // Delays first, so the first sweep runs 25 s after construction. Cancelling
                    // during the delay throws OperationCanceledException, which ends the loop
                    // below.
                    await Task.Delay(this.janitorInterval, cancellationToken);

                    var now = DateTime.Now;
                    lock (this.gate) {
                        var toDelete = new List<PluginSubscription>();

                        // Iterates a snapshot because entries are removed during the loop.
                        foreach (var kv in this.subscriptionsMap.ToArray()) {

                            // The <= check removes loaded entries, whose lease is the load time,
                            // on the first pass unless renewed.
                            if (kv.Key.AgentId != this.thisAgentId &&
                                kv.Value.LeaseUntil <= now) {

                                this.subscriptionsMap.Remove(kv.Key);
                                this.CleanupByNameCache(kv.Key.NotificationName, kv.Key.AgentId);
                                toDelete.Add(kv.Value.Subscription);
                            }
                        }

                        // Deletes the whole pass as one batch, still inside the gate.
                        if (toDelete.Count > 0)
                            this.frontEntitiesManager.Delete(toDelete);
                    }
                }
            }
            catch (OperationCanceledException) {
                // Нормально для выхода
            }
            catch (Exception ex) {
                // Any other failure is logged and rethrown, ending the loop and faulting the task.
                this.log.Error($"{nameof(RunJanitorAsync)} caught exception!", ex);
                throw;
            }
        }

        /// <summary>
        /// Cancellation ends the task normally, but if the janitor had faulted, Wait throws
        /// AggregateException.
        /// </summary>
        public void Dispose() {
            lock (this.gate) {
                this.cts?.Cancel();
            }
            // The wait is outside the gate: a janitor woken just before the cancel needs the gate
            // to finish its pass and see the cancel.
            this.janitorTask?.Wait();
            // Disposed only after the janitor has ended and no longer uses the token.
            this.cts?.Dispose();
        }

        private void AddOrUpdateByNameCache(string notificationName, Guid agentId) {
            // Creates the name's set on first use, then adds the agent.
            this.byNameMap.GetOrAdd(notificationName, _ => new HashSet<Guid>()).Add(agentId);
        }

        /// <summary>
        /// Drops emptied sets, so a name with no subscribers has no key and GetSubscribers returns
        /// an empty array.
        /// </summary>
        private void CleanupByNameCache(string notificationName, Guid agentId) {
            if (!this.byNameMap.TryGetValue(notificationName, out var set))
                return;

            set.Remove(agentId);
            if (set.Count == 0)
                this.byNameMap.Remove(notificationName);
        }

        /// <summary>
        /// Min then Max: 0 or negative becomes 5 s, 1000 becomes 300 s, and 60 stays 60 s.
        /// </summary>
        private static TimeSpan ClampLease(int requestedSeconds) {
            return TimeSpan.FromSeconds(Math.Max(5, Math.Min(300, requestedSeconds)));
        }
    }
}
