/*
 * Routes subscription calls to one of two implementations, chosen once in Init by whether this
 * server is the main cash. On the main cash it builds a local lease registry; otherwise it builds
 * a terminal variant from the networking service and service caller. The local RegisterOrRenew,
 * Unregister and GetSubscribers use the instance without waiting, so Init must run before them.
 * The Remotely methods instead block on the init event and then require the main-cash
 * implementation. The sync lock guards creating, reading and disposing the instance.
 */
using System;
using log4net;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using System.Collections.Generic;
using System.Threading;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Extensions;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services {
    internal class SubscriptionRegistryService : ServiceBase, ISubscriptionRegistryService, IInitable, IDisposable, IRemoteSubscriptionRegistryService, IHostedRemoteService {

        private readonly IConfigService configService;
        private readonly IEntitiesManager entitiesManager;
        private readonly IMainCashService mainCashService;
        private readonly INetworkingService networkingService;
        private readonly IServiceCaller serviceCaller;
        private readonly IMainThreadDispatcher mainThreadDispatcher;

        /// <summary>
        /// Set once by Init and never reset. A zero-timeout WaitOne on it is a non-blocking
        /// "already initialized?" test, while ValidateAndGetService waits on it with no timeout.
        /// </summary>
        private readonly EventWaitHandle initEventWaitHandle;
        /// <summary>
        /// Serializes Init, Dispose and the remote lookup of the instance.
        /// </summary>
        private readonly object sync;

        /// <summary>
        /// Null until Init and null again after Dispose. The local methods read it without the lock
        /// or the event.
        /// </summary>
        private ISubscriptionRegistryServiceInstance serviceInstance;
        private bool isDisposed = false;

        public SubscriptionRegistryService(IConfigService configService, IEntitiesManager entitiesManager, IMainCashService mainCashService, INetworkingService networkingService, IServiceCaller serviceCaller, IMainThreadDispatcher mainThreadDispatcher) {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.mainCashService = mainCashService;
            this.networkingService = networkingService;
            this.serviceCaller = serviceCaller;
            this.mainThreadDispatcher = mainThreadDispatcher;
            // Created unsignaled; once a ManualResetEvent is Set, every later wait passes at once.
            this.initEventWaitHandle = new ManualResetEvent(false);
            this.sync = new object();
        }

        public void Init() {
            lock (this.sync) {
                // A second Init throws instead of replacing, and so leaking, the existing
                // instance.
                if (this.initEventWaitHandle.WaitOne(TimeSpan.Zero))
                    throw new InvalidOperationException($"{nameof(SubscriptionRegistryService)} has already been initialized.");

                this.serviceInstance = this.mainCashService.IsMainCash
                    ? new SubscriptionRegistryServiceMainCash(
                        this.configService,
                        this.entitiesManager.FrontEntities,
                        this.mainThreadDispatcher,
                        this.Log
                    )
                    : new SubscriptionRegistryServiceTerminal(
                        this.configService,
                        this.entitiesManager.FrontEntities,
                        this.mainCashService,
                        this.networkingService,
                        this.serviceCaller,
                        this.mainThreadDispatcher,
                        this.Log
                    );

                // Set only after the instance is assigned and still inside the lock, so a thread
                // released by this signal finds the instance when it takes the same lock.
                this.initEventWaitHandle.Set();
            }
        }

        /// <summary>
        /// Регистрирует или продлевает подписку на всех.
        /// </summary>
        /// <param name="notificationName">Имя уведомления (достаточно short, без namespace в url - что-то типа "Expansion.OrderFinalized")</param>
        /// <param name="agentId">Id агента-плагина</param>
        /// <param name="leaseSeconds">Время жизни в секундах (минимум 5, максимум 300)</param>
        public void RegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds) {
            // A blank name or empty agent id is dropped silently; leaseSeconds is passed
            // unchecked, and the main-cash implementation clamps it.
            if (string.IsNullOrWhiteSpace(notificationName) || agentId == Guid.Empty)
                return;

            this.serviceInstance.RegisterOrRenew(
                notificationName: notificationName,
                agentId: agentId,
                leaseSeconds: leaseSeconds);
        }

        /// <summary>
        /// Снимает подписку.
        /// </summary>
        /// <param name="notificationName">Имя уведомления (достаточно short, без namespace в url - что-то типа "Expansion.OrderFinalized")</param>
        /// <param name="agentId">Id агента-плагина</param>
        public void Unregister(string notificationName, Guid agentId) {
            // Same silent skip as RegisterOrRenew for a blank name or empty agent id.
            if (string.IsNullOrWhiteSpace(notificationName) || agentId == Guid.Empty)
                return;

            this.serviceInstance.Unregister(
                notificationName: notificationName,
                agentId: agentId);
        }

        /// <summary>
        /// Возвращает список живых подписчиков.
        /// </summary>
        /// <param name="notificationName">Имя уведомления (достаточно short, без namespace в url - что-то типа "Expansion.OrderFinalized")</param>        
        public IReadOnlyList<Guid> GetSubscribers(string notificationName) {
            // No argument check here: the name goes straight to the instance.
            return this.serviceInstance.GetSubscribers(notificationName);
        }

        public void Dispose() {
            lock (this.sync) {
                if (this.isDisposed)
                    return;

                // The instance is touched only if Init ran; isDisposed makes repeated calls return
                // early.
                if (this.initEventWaitHandle.WaitOne(TimeSpan.Zero)) {
                    this.serviceInstance?.Dispose();
                    // After this, ValidateAndGetService finds null, and the as-cast makes it throw
                    // InvalidOperationException.
                    this.serviceInstance = null;
                }

                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Unlike the local RegisterOrRenew, no blank-name or empty-id check is made here.
        /// </summary>
        public void RemotelyRegisterOrRenew(string notificationName, Guid agentId, int leaseSeconds) {
            this.ValidateAndGetService().RegisterOrRenew(
                notificationName: notificationName,
                agentId: agentId,
                leaseSeconds: leaseSeconds);
        }

        public void RemotelyUnregister(string notificationName, Guid agentId) {
            this.ValidateAndGetService().Unregister(
                notificationName: notificationName,
                agentId: agentId);
        }

        /// <summary>
        /// Each item is a (notification name, lease seconds) pair for the same agent.
        /// </summary>
        public void RemotelyRegisterOrRenewMany(Guid agentId, IEnumerable<(string, int)> items) {
            this.ValidateAndGetService().RegisterOrRenewMany(
                agentId: agentId,
                items: items);
        }

        private ISubscriptionRegistryServiceMainCash ValidateAndGetService() {
            // No timeout: a remote call that arrives during startup waits for Init rather than
            // failing, and waits forever if Init never runs.
            this.initEventWaitHandle.WaitOne();

            // A terminal instance, or null after Dispose, fails the as-cast and throws.
            lock (this.sync)
                return this.serviceInstance as ISubscriptionRegistryServiceMainCash ??
                    throw new InvalidOperationException("This method should be called only on main cash.");
        }
    }
}
