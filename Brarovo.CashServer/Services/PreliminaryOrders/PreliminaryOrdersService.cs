/*
 * Hosts preliminary orders on a cash server and keeps them in step with other cash servers. Orders
 * created here are local: LocalOrdersOperations saves them under one shared revision counter, and
 * OrdersSynchronizationServer turns each change of a local order into a revision-ordered stream of
 * DTOs that other servers read by long polling. OrdersSynchronizationClient keeps one
 * ServerConnection per other agent that has an address, pulls that agent's orders into the front
 * entities as remote copies and sends deletions back to it. Public calls and remote handlers share
 * one reader-writer lock and require Init to have run, and Dispose releases everything Init built.
 * A separate settings channel spreads the one-way "preliminary orders screen enabled" flag between
 * servers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Data.Entities.CashServerEntities.PreliminaryOrders;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IxteMex.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using Wintellect.PowerCollections;
using PreliminaryOrderDto = Brarovo.CashServer.Services.PreliminaryOrders.ServiceContracts.PreliminaryOrderDto;

namespace Brarovo.CashServer.Services.PreliminaryOrders
{
    /// <summary>
    /// Implements both the local service interface and the remote contract that other servers call,
    /// so remote handlers run in this same instance under the same lock and state that local
    /// callers use.
    /// </summary>
    internal sealed class PreliminaryOrdersService : RemoteServiceBase, IPreliminaryOrdersService, IInitable, IRemotePreliminaryOrdersService
    {
        #region Constructor and init

        /// <summary>
        /// Only stores dependencies; nothing is usable until Init builds the local operations, the
        /// synchronization server and the client.
        /// </summary>
        public PreliminaryOrdersService(
            INetworkingService networkingService, 
            IConfigService configService, 
            IEntitiesManager entitiesManager,
            IRmsEntitiesExchangeService rmsEntitiesExchangeService,
            IServiceCaller serviceCaller,
            ILocalDevicesService localDevicesService,
            IMainThreadDispatcher mainThreadDispatcher,
            IServiceProvider serviceProvider,
            IHostApplicationLifetime hostApplicationLifetime) : base(serviceProvider, customLog: null)
        {
            this.networkingService = networkingService;
            this.configService = configService;
            this.entitiesManager = entitiesManager;
            this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
            this.serviceCaller = serviceCaller;
            this.localDevicesService = localDevicesService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.hostApplicationLifetime = hostApplicationLifetime;
        }

        /// <summary>
        /// Must be called once, under the write lock, so no public call, remote handler or cleanup
        /// runs while the parts are built. Every created part is pushed onto resources so that
        /// Dispose releases it.
        /// </summary>
        public void Init()
        {
            using (serviceAccessLock.GetWriteLock())
            {
                // A disposed service cannot be initialized again.
                if (resources.IsDisposed)
                    throw new ObjectDisposedException(nameof(PreliminaryOrdersService));

                // Inited becomes true once ordersServer is set, so a second Init fails here
                // instead of creating a second set of servers and subscriptions.
                if (Inited)
                    throw new InvalidOperationException("Service has already been initialized.");

                // The flag only ever goes from off to on; it is turned on at once when any
                // preliminary order is stored, otherwise on the first order event from the front
                // entities.
                if (!IsPreliminaryOrdersScreenEnabled)
                {
                    if (entitiesManager.FrontEntities.GetAll<PreliminaryOrder>().Any())
                    {
                        EnablePreliminaryOrdersScreen();
                    }
                    else
                    {
                        // Take(1) ends the subscription after the first order event of any kind,
                        // so EnablePreliminaryOrdersScreen is called once from here.
                        var disposable = entitiesManager.FrontEntities.GetObserverableFor<PreliminaryOrder>()
                            .Take(1)
                            .Subscribe(_ => EnablePreliminaryOrdersScreen());

                        // Kept in resources so the pending subscription is dropped if the service
                        // is disposed before any order appears.
                        resources.Push(disposable);
                    }
                }

                // Must be created before ClearHangedLocalOrders, whose LocalOrders property throws
                // while this field is null.
                localOrdersOperations = new LocalOrdersOperations(entitiesManager.FrontEntities);

                // Removes local orders older than three days once at start; the hourly ticker
                // below repeats this.
                ClearHangedLocalOrders();

                // Assigning ordersServer is what makes Inited true.
                ordersServer = new OrdersSynchronizationServer(configService, entitiesManager.FrontEntities, entitiesManager.ServerEntities, hostApplicationLifetime);

                resources.Push(ordersServer);

                // Create first removes stored remote copies that are marked deleted and older than
                // five days, before any ServerConnection loads the stored orders.
                ordersClient = OrdersSynchronizationClient.Create(configService, entitiesManager.FrontEntities, entitiesManager.ServerEntities, networkingService, rmsEntitiesExchangeService, serviceCaller, mainThreadDispatcher);

                resources.Push(ordersClient);

                // Server side of the screen flag: the state is Unit and the revision is a bool
                // that starts at false and becomes true once the screen is enabled here.
                // WaitForPreliminaryOrdersScreenEnabled is answered from it.
                settingsServer = new StateSynchronizationServer<Unit, bool>(
                    Unit.Default,
                    false,
                    serverBehaviour: new SettingsServerBehaviour(),
                    log: Log,
                    serverEntitiesManager: entitiesManager.ServerEntities,
                    configService: configService,
                    cancellationToken: hostApplicationLifetime.ApplicationStopping);

                resources.Push(settingsServer);

                // The subject is an AsyncSubject, so if the flag is already on this subscription
                // fires immediately and publishes revision true; otherwise it fires when
                // EnablePreliminaryOrdersScreen runs.
                resources.Push(PreliminaryOrdersScreenEnabledObservable.Subscribe(x => settingsServer.OnNext(x, true)));

                // A client for the flag is needed only while it is still off here; when an
                // adjacent server reports it on, SettingsClientBehaviour turns it on locally.
                if (!IsPreliminaryOrdersScreenEnabled)
                {
                    var settingsClient = new StateSynchronizationClient<IRemotePreliminaryOrdersService, Unit, bool>(
                        availableServers: networkingService.AdjacentAgentsChangesWhenAgentOrGroupChanged,
                        clientBehaviour: new SettingsClientBehaviour(this),
                        log: Log,
                        networkingService: networkingService,
                        serviceCaller: serviceCaller,
                        localDevicesService: localDevicesService,
                        rmsEntitiesExchangeService: rmsEntitiesExchangeService,
                        serverEntitiesManager: entitiesManager.ServerEntities,
                        applicationLifetime: hostApplicationLifetime);

                    resources.Push(settingsClient);

                    // Once the flag is on, the client has nothing left to wait for and is
                    // disposed; it also stays in resources for the case that the service is
                    // disposed first.
                    resources.Push(PreliminaryOrdersScreenEnabledObservable.Subscribe(_ => settingsClient.Dispose()));
                }

                // The hourly cleanup takes only the read lock and checks IsDisposed inside it, so
                // it cannot run while Dispose holds the write lock or after resources are
                // released.
                var tickerSubscription = Ticker.Instance.CreateHourElapsedObservable()
                    .Subscribe(_ =>
                    {
                        using (serviceAccessLock.GetReadLock())
                        {
                            if (!resources.IsDisposed)
                                ClearHangedLocalOrders();
                        }
                    });

                resources.Push(tickerSubscription);
            }
        }

        /// <summary>
        /// The check outside the lock lets repeated calls return early; the write lock then waits
        /// for every public call, remote handler and cleanup that already holds the read lock.
        /// </summary>
        public void Dispose()
        {
            if (resources.IsDisposed)
                return;

            using (serviceAccessLock.GetWriteLock())
            {
                resources.Dispose();

                Log.Debug("Disposed");
            }
        }

        /// <summary>
        /// Throws until Init has created the client; public methods reach it only after
        /// GetInitializedServiceLock has checked Inited.
        /// </summary>
        private OrdersSynchronizationClient OrdersClient
        {
            get
            {
                if (ordersClient == null)
                    throw new InvalidOperationException();

                return ordersClient;
            }
        }

        /// <summary>
        /// Throws until Init has created the settings server.
        /// </summary>
        private StateSynchronizationServer<Unit, bool> SettingsServer
        {
            get
            {
                if (settingsServer == null)
                    throw new InvalidOperationException();

                return settingsServer;
            }
        }

        /// <summary>
        /// Throws until Init has created the local operations.
        /// </summary>
        private LocalOrdersOperations LocalOrders
        {
            get
            {
                if (localOrdersOperations == null)
                    throw new InvalidOperationException();

                return localOrdersOperations;
            }
        }

        #endregion

        #region Local preliminary orders

        /// <summary>
        /// New orders are always local: the local operations assign the next revision and save, and
        /// the orders server then publishes the change through its subscription to local order
        /// events.
        /// </summary>
        public IPreliminaryOrder CreateOrder(string number, string originName, IEnumerable<PreliminaryOrderProductItem> products)
        {
            using (GetInitializedServiceLock())
            {
                return LocalOrders.CreateOrder(number, originName, products);
            }
        }

        /// <summary>
        /// Arguments are checked before the lock is taken. A null newNumber or newOriginName passes
        /// the checks; otherwise newNumber may have up to 50 characters, and newOriginName up to 20
        /// and must not be blank. A remote order is changed on its owner server only; the local
        /// copy is not touched here and changes when the owner's update stream delivers the new
        /// revision.
        /// </summary>
        public void ChangeOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IEnumerable<PreliminaryOrderProductItem> newProducts)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));

            if ((newNumber != null) && (newNumber.Length > 50))
                throw new ArgumentOutOfRangeException(nameof(newNumber), newNumber, $@"{nameof(newNumber)} length greater than {nameof(CommonConstants)}.{nameof(CommonConstants.MaxPreliminaryOrderNumberLength)}");

            if (newOriginName != null)
            {
                if (string.IsNullOrWhiteSpace(newOriginName))
                    throw new ArgumentOutOfRangeException(nameof(newOriginName), newOriginName, $@"{nameof(newOriginName)} is whitespace string.");

                if (newOriginName.Length > 20)
                    throw new ArgumentOutOfRangeException(nameof(newOriginName), newOriginName, $@"{nameof(newOriginName)} length greater than {nameof(CommonConstants)}.{nameof(CommonConstants.MaxOrderOriginNameLength)}.");
            }

            using (GetInitializedServiceLock())
            {
                if (order.IsLocal)
                {
                    LocalOrders.ChangeOrder(order.Id, newNumber, newOriginName, newProducts);
                }
                else
                {
                    // The asynchronous remote call is waited for synchronously while the read lock
                    // is held, so Dispose also waits for it to finish.
                    ChangeRemoteOrder(order, newNumber, newOriginName, newProducts)
                        .GetAwaiter()
                        .GetResult();
                }
            }
        }

        /// <summary>
        /// Checks that the local copy still exists and is not marked deleted, resolves the owner
        /// agent and its address, and calls RemotelyChangeOrder on that server with the order's
        /// RemoteId. Faults from the owner are mapped to the same exceptions a local change raises,
        /// and transport failures become RemoteCallException.
        /// </summary>
        private async Task ChangeRemoteOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IEnumerable<PreliminaryOrderProductItem> newProducts)
        {
            var targetOrder = entitiesManager.FrontEntities.TryGet<PreliminaryOrder>(order.Id);
            // A copy marked deleted counts as gone even if the owner has not yet confirmed the
            // deletion.
            if (targetOrder == null || targetOrder.Deleted)
                throw new OrderWasDeletedException();

            // The owner is looked up among server entities by RemoteOwnerId; without it the call
            // cannot be routed.
            var orderOwner = entitiesManager.ServerEntities.TryGet<IAgent>(order.RemoteOwnerId);
            if (orderOwner == null)
            {
                var message = $"Cannot change remote order: agent '{order.RemoteOwnerId}' for owner of order '{order.Id}' not found.";
                Log.Info(message);
                throw new RemoteCallException(message);
            }

            var orderOwnerAddress = networkingService.GetAgentAddress(orderOwner);
            if (orderOwnerAddress == null)
            {
                var message = $"Cannot change remote order: agent '{order.RemoteOwnerId}' for owner of order '{order.Id}' has no address.";
                Log.Info(message);
                throw new RemoteCallException(message);
            }

            try
            {
                // Products are sent as DTOs; the owner resolves them back into entities in
                // RemotelyChangeOrder, which raises the fault types caught below.
                await serviceCaller
                    .CallRemoteService<IRemotePreliminaryOrdersService>(
                        orderOwnerAddress,
                        service => service.RemotelyChangeOrder(order.RemoteId, newNumber, newOriginName, newProducts.Select(PreliminaryOrderProductItemDto.CreateFrom).ToArray()))
                    .ConfigureAwait(false);
            }
            catch (OperationFaultException<OrderNotFound>)
            {
                // The owner raises OrderNotFound when the order is gone there, so the caller sees
                // the same exception as for a deleted local order.
                throw new OrderWasDeletedException();
            }
            catch (OperationFaultException<ProductNotFound> exception)
            {
                throw new ProductNotFoundException($"Product '{exception.Detail.ProductId}' not found");
            }
            catch (OperationFaultException<ProductSizeNotFound> exception)
            {
                throw new ProductNotFoundException($"Product size '{exception.Detail.ProductSizeId}' not found");
            }
            catch (OperationFaultException<ServiceUnavailable> exception)
            {
                // The owner is disposed or not initialized yet; to the caller this is a failed
                // remote call, like a timeout.
                throw new RemoteCallException(exception.Message, exception);
            }
            catch (TimeoutException exception)
            {
                throw new RemoteCallException(exception.Message, exception);
            }
            catch (BrarovoCommunicationException exception)
            {
                throw new RemoteCallException(exception.Message, exception);
            }
        }

        /// <summary>
        /// A local order is deleted at once; a remote one goes to the orders client, which marks
        /// the local copy deleted and asks the owner to delete the original.
        /// </summary>
        public void DeleteOrder(IPreliminaryOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            using (GetInitializedServiceLock())
            {
                if (order.IsLocal)
                {
                    LocalOrders.DeleteOrders(new[] { order.Id });
                }
                else
                {
                    OrdersClient.DeleteRemoteOrders(new List<IPreliminaryOrder> { order });
                }
            }
        }

        /// <summary>
        /// An empty collection returns before the lock, so that call succeeds even before Init.
        /// </summary>
        public void DeleteOrders(ICollection<IPreliminaryOrder> orders)
        {
            if (orders == null)
                throw new ArgumentNullException(nameof(orders));

            if (orders.Count == 0)
                return;

            using (GetInitializedServiceLock())
            {
                // Local orders go to LocalOrders and the rest to OrdersClient, so a mixed batch
                // makes at most one call to each.
                orders.Split(o => o.IsLocal, out var localOrders, out var remoteOrders);

                if (localOrders.Count > 0)
                {
                    LocalOrders.DeleteOrders(localOrders.Select(o => o.Id).ToArray());
                }

                if (remoteOrders.Count > 0)
                {
                    OrdersClient.DeleteRemoteOrders(remoteOrders);
                }
            }
        }
        /// <summary>
        /// Called from Init and from the hourly ticker; the age limit and the revision increments
        /// live in LocalOrdersOperations.
        /// </summary>
        private void ClearHangedLocalOrders()
        {
            var countDeletedOrders = LocalOrders.DeleteHangedOrdersIfExist();
            if (countDeletedOrders > 0)
                Log.DebugFormat($"{countDeletedOrders} hanged remote orders were deleted.");
        }

        #endregion

        #region Common
        
        /// <summary>
        /// Initialization is judged by ordersServer alone, which Init assigns under the write lock.
        /// </summary>
        private bool Inited => ordersServer != null;

        /// <summary>
        /// Returns a handle that holds the read lock until the caller disposes it. The using block
        /// disposes the primary RefCountDisposable, but the lock is released only after the
        /// returned dependent handle is disposed as well. If a check throws, no dependent exists
        /// yet, so leaving the using block releases the lock at once.
        /// </summary>
        private IDisposable GetInitializedServiceLock()
        {
            using (var refCountDisposable = new RefCountDisposable(serviceAccessLock.GetReadLock()))
            {
                if (resources.IsDisposed)
                    throw new ObjectDisposedException(nameof(PreliminaryOrdersService));

                if (!Inited)
                    throw new InvalidOperationException("Service has not been initialized yet.");

                return refCountDisposable.GetDisposable();
            }
        }

        #endregion

        #region Preliminary orders screen

        /// <summary>
        /// The completion of the AsyncSubject is the only stored form of the flag, so it cannot be
        /// turned off again.
        /// </summary>
        public bool IsPreliminaryOrdersScreenEnabled => preliminaryOrdersScreenEnabledSubject.IsCompleted;

        /// <summary>
        /// Both calls are needed: an AsyncSubject delivers its last value only when it completes.
        /// Once completed, it ignores further calls.
        /// </summary>
        public void EnablePreliminaryOrdersScreen()
        {
            preliminaryOrdersScreenEnabledSubject.OnNext(Unit.Default);
            preliminaryOrdersScreenEnabledSubject.OnCompleted();
        }

        /// <summary>
        /// A subscriber that arrives after completion still receives the Unit at once, which Init
        /// relies on when it connects the settings server.
        /// </summary>
        public IObservable<Unit> PreliminaryOrdersScreenEnabledObservable => preliminaryOrdersScreenEnabledSubject;

        #endregion

        #region Remote call handlers

        /// <summary>
        /// Remote handler behind ChangeRemoteOrder on another server. For each product it resolves
        /// the modifiers first, then the product, then the optional size, all from this server's
        /// server entities. A missing entity aborts with a fault before the order is touched, so no
        /// partially resolved product list is saved.
        /// </summary>
        public void RemotelyChangeOrder(Guid orderId, string newNumber, string newOriginName, PreliminaryOrderProductItemDto[] newProducts)
        {
            if (newProducts == null)
                throw new ArgumentNullException(nameof(newProducts));

            // Runs under the read lock and answers with a ServiceUnavailable fault while the
            // service is disposed or not initialized.
            ExecuteRemotelyCalledOrderOperation(
                operations =>
                {
                    var products = new PreliminaryOrderProductItem[newProducts.Length];

                    for (var i = 0; i < newProducts.Length; ++i)
                    {
                        var product = newProducts[i];

                        var modifiers = new PreliminaryOrderModifierItem[product.Modifiers.Length];

                        for (var j = 0; j < product.Modifiers.Length; j++)
                        {
                            var modifier = product.Modifiers[j];

                            var modifierEntity = entitiesManager.ServerEntities.TryGet<IProduct>(modifier.DishId);
                            if (modifierEntity == null)
                                throw FaultException<ProductNotFound>(new ProductNotFound { ProductId = modifier.DishId });

                            modifiers[j] = new PreliminaryOrderModifierItem(modifierEntity, modifier.Amount, modifier.IsChildModifier);
                        }

                        var productEntity = entitiesManager.ServerEntities.TryGet<IProduct>(product.DishId);
                        if (productEntity == null)
                            throw FaultException<ProductNotFound>(new ProductNotFound { ProductId = product.DishId });

                        products[i] = new PreliminaryOrderProductItem(
                            productEntity,
                            product.Amount,
                            GetProductSize(product.ProductSizeId),
                            modifiers);
                    }

                    try
                    {
                        operations.ChangeOrder(orderId, newNumber, newOriginName, products);
                    }
                    catch (OrderWasDeletedException)
                    {
                        // Becomes the OrderNotFound fault, which the calling server maps back to
                        // OrderWasDeletedException.
                        throw FaultException<OrderNotFound>(new OrderNotFound());
                    }
                });
        }

        /// <summary>
        /// An empty array is rejected here, unlike local DeleteOrders where it is a no-op;
        /// ServerConnection sends only non-empty id lists.
        /// </summary>
        public void RemotelyDeleteOrders(Guid[] orderIds)
        {
            if (orderIds == null)
                throw new ArgumentNullException(nameof(orderIds));

            if (orderIds.Length == 0)
                throw new ArgumentException($@"{nameof(orderIds)} is empty", nameof(orderIds));

            // The ids are RemoteIds on the caller's side, which are the ids of local orders on
            // this server.
            ExecuteRemotelyCalledOrderOperation(operations => operations.DeleteOrders(orderIds));
        }

        /// <summary>
        /// Entry point for a ServerConnection on another server: it sends the server id it expects
        /// and the revisions of the copies it holds, and receives a session id, the orders to drop
        /// and the revision to resume from.
        /// </summary>
        public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid serverId, EntityCheckInfo[] entityCheckInfos)
        {
            if (entityCheckInfos == null)
                throw new ArgumentNullException(nameof(entityCheckInfos));

            if (serverId == Guid.Empty)
                throw new ArgumentException(@"Server id is empty", nameof(serverId));

            // ServerIdMismatch is raised inside the orders server, after the service-level checks
            // of ExecuteRemotelyCalledServiceOperation.
            return ProcessOrdersClientRequest(s => s.ConnectToSynchronizationSession(serverId, entityCheckInfos));
        }

        /// <summary>
        /// The orders server returns either a completed result or the result of a parked long-poll
        /// request; in both cases the IAsyncResult is passed to WaitForCompletion.
        /// </summary>
        public PreliminaryOrderDto[] GetUpdatedOrders(Guid syncSessionId, int clientSyncRevision, int clientRmsServerRevision)
        {
            return WaitForCompletion<PreliminaryOrderDto[]>(ProcessOrdersClientRequest(s => s.GetUpdatedOrdersAsync(syncSessionId, clientSyncRevision, clientRmsServerRevision)));
        }

        /// <summary>
        /// Asks the settings server with client revision false; by SettingsServerBehaviour an
        /// immediate answer exists only when the flag is already on here.
        /// </summary>
        public void WaitForPreliminaryOrdersScreenEnabled(RequestProperties requestProperties)
        {
            WaitForCompletion(ExecuteRemotelyCalledServiceOperation(() => SettingsServer.GetCurrentState(false, requestProperties)));
        }

        #endregion

        #region Sync common

        /// <summary>
        /// Adapts an action to the Func form; LocalOrders is read only after the disposed and
        /// Inited checks have passed.
        /// </summary>
        private void ExecuteRemotelyCalledOrderOperation(Action<LocalOrdersOperations> operation)
        {
            ExecuteRemotelyCalledServiceOperation(() =>
            {
                operation(LocalOrders);
                return Unit.Default;
            });
        }
        
        /// <summary>
        /// ordersServer is read inside the checked section, where Inited already guarantees it is
        /// set.
        /// </summary>
        private T ProcessOrdersClientRequest<T>(Func<OrdersSynchronizationServer, T> requestHandler)
        {
            return ExecuteRemotelyCalledServiceOperation(() => requestHandler(ordersServer));
        }

        /// <summary>
        /// Common wrapper for remote handlers. While disposed or not initialized it answers with a
        /// ServiceUnavailable fault, which a ServerConnection on the calling server retries after a
        /// delay. A FaultException passes through unchanged; any other exception is logged,
        /// rethrown on the main thread through the dispatcher, and also rethrown to the remote
        /// caller.
        /// </summary>
        private T ExecuteRemotelyCalledServiceOperation<T>(Func<T> func)
        {
            using (serviceAccessLock.GetReadLock())
            {
                if (resources.IsDisposed)
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has already been disposed.");

                if (!Inited)
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service is not ready yet. Try again later...");

                try
                {
                    return func();
                }
                catch (FaultException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    Log.Error("Remote request led to unexpected exception", e);
                    // The main thread receives the exception so the failure surfaces on this
                    // server too; the throw below still fails the remote call.
                    mainThreadDispatcher.ExecuteAsync(() => throw e.PrepareForRethrow());
                    throw;
                }
            }
        }

        /// <summary>
        /// A null id means the product has no size and yields null; an id that is not found becomes
        /// a ProductSizeNotFound fault.
        /// </summary>
        private IProductSize GetProductSize(Guid? productSizeId)
        {
            if (productSizeId == null)
                return null;

            var productSize = entitiesManager.ServerEntities.TryGet<IProductSize>(productSizeId.Value);
            if (productSize == null)
                throw FaultException<ProductSizeNotFound>(new ProductSizeNotFound { ProductSizeId = productSizeId.Value });
            return productSize;
        }

        #endregion

        #region Classes

        /// <summary>
        /// Предоставляет операции по изменению заказов, созданных локально на данном сервере.
        /// </summary>
        private sealed class LocalOrdersOperations
        {
            /// <summary>
            /// Local orders whose CreateTime is more than three days in the past are removed by
            /// DeleteHangedOrdersIfExist.
            /// </summary>
            private static readonly TimeSpan HangedOrdersDeleteTimeout = TimeSpan.FromDays(3);
            /// <summary>
            /// Last revision handed out to a local order. Each create, change and delete takes
            /// ++revision under gate, so the orders server can hand out changes by revision.
            /// </summary>
            private int revision;

            private readonly IFrontEntitiesManager frontEntitiesManager;

            /// <summary>
            /// Serializes each revision increment together with the save or delete that uses it.
            /// </summary>
            private readonly object gate = new object();

            /// <summary>
            /// Starts from the highest revision among stored local orders, so after a restart the
            /// sequence continues instead of reusing revisions that clients may already hold.
            /// </summary>
            public LocalOrdersOperations(IFrontEntitiesManager frontEntitiesManager)
            {
                this.frontEntitiesManager = frontEntitiesManager;

                revision = frontEntitiesManager
                    .GetAll<PreliminaryOrder>(order => order.IsLocal)
                    .Select(order => order.Revision)
                    .ContinueWith(0)
                    .Max();
            }

            /// <summary>
            /// Example: with revision at 41, the new order gets revision 42 and is saved before the
            /// lock is released.
            /// </summary>
            public PreliminaryOrder CreateOrder(string number, string originName, IEnumerable<PreliminaryOrderProductItem> products)
            {
                lock (gate)
                {
                    var order = PreliminaryOrder.CreateLocalOrder(++revision, number, originName, products);
                    order.Save();
                    return order;
                }
            }

            /// <summary>
            /// A missing order raises OrderWasDeletedException, which the remote handler turns into
            /// the OrderNotFound fault.
            /// </summary>
            public void ChangeOrder(Guid orderId, string newNumber, string newOriginName, IEnumerable<PreliminaryOrderProductItem> newProducts)
            {
                lock (gate)
                {
                    var order = frontEntitiesManager.TryGet<PreliminaryOrder>(orderId);
                    if (order == null)
                        throw new OrderWasDeletedException();

                    order.ChangeOrder(++revision, newNumber, newOriginName, newProducts).Save();
                }
            }

            /// <summary>
            /// Looks the ids up and deletes whatever orders are found, each under a new revision.
            /// </summary>
            public void DeleteOrders(params Guid[] orderIds)
            {
                lock (gate)
                {
                    DeleteOrders(frontEntitiesManager.TryGetByIds<PreliminaryOrder>(orderIds));
                }
            }

            /// <summary>
            /// The cutoff is the current local time minus three days; local orders created before
            /// it are deleted, each with a new revision, and their count is returned for logging.
            /// </summary>
            public int DeleteHangedOrdersIfExist()
            {
                lock (gate)
                {
                    var minCreateTime = DateTime.Now - HangedOrdersDeleteTimeout;
                    var hangedOrders = frontEntitiesManager.GetAll<PreliminaryOrder>(o => o.IsLocal && o.CreateTime < minCreateTime);
                    DeleteOrders(hangedOrders);
                    return hangedOrders.Count;
                }
            }

            /// <summary>
            /// Each order first gets a new revision and is then deleted, so the removal event
            /// carries a revision above all earlier ones and the orders server files the deletion
            /// under it. An empty list leaves the counter unchanged.
            /// </summary>
            private void DeleteOrders(IReadOnlyList<PreliminaryOrder> orders)
            {
                if (orders.Count == 0)
                    return;

                var updatedOrders = new PreliminaryOrder[orders.Count];
                for (var i = 0; i < orders.Count; ++i)
                {
                    updatedOrders[i] = orders[i].ChangeRevision(++revision);
                }
                frontEntitiesManager.Delete(updatedOrders);
            }
        }

        /// <summary>
        /// Предоставляет сервер, к которому могут подключиться клиенты для синхронизации между локальной и удаленной базами заказов.
        /// </summary>
        /// <remarks>
        /// Этот сервер далее будем называть сервером, а его клиентов — клиентами.
        /// </remarks>
        private sealed class OrdersSynchronizationServer : IDisposable
        {
            #region Construction
            
            /// <summary>
            /// Snapshots the local orders into OrdersData and then follows later changes of local
            /// orders. The server id is this cash server's agent id, and the session id is new for
            /// every instance, so a client holding a session from an earlier instance is told to
            /// reconnect.
            /// </summary>
            public OrdersSynchronizationServer(
                IConfigService configService,
                IFrontEntitiesManager frontEntitiesManager, 
                IServerEntitiesManager serverEntitiesManager,
                IHostApplicationLifetime hostApplicationLifetime)
            {
                this.serverEntitiesManager = serverEntitiesManager;
                this.hostApplicationLifetime = hostApplicationLifetime;
                serverId = configService.CashServerConfig.AgentId;
                ordersData = new OrdersData(frontEntitiesManager.GetAll<PreliminaryOrder>(order => order.IsLocal));

                // Remote copies are filtered out: only orders created on this server are served to
                // other servers.
                subscription = frontEntitiesManager
                    .GetObserverableFor<PreliminaryOrder>()
                    .Where(args => args.Entity.IsLocal)
                    .Subscribe(args => OnPreliminaryOrderChanged(args.Entity, args.EventType));

                Log.DebugFormat($"Started synchronization session {sessionId}, server id {serverId}");
            }

            /// <summary>
            /// disposed is set under gate before the parked requests are failed with
            /// ServiceUnavailable, so no new request is parked afterwards and the clients retry
            /// later.
            /// </summary>
            public void Dispose()
            {
                lock (gate)
                {
                    if (disposed)
                        return;

                    subscription.Dispose();

                    disposed = true;

                    requests.ForEach(request => request.OnError(FaultException<ServiceUnavailable>(new ServiceUnavailable {}, "Service has been disposed.")));
                    requests.Clear();
                }
                Log.DebugFormat("{0} disposed", this);
            }

            #endregion

            #region State
            
            private readonly Guid serverId;
            /// <summary>
            /// Identifies this instance to clients; a mismatch in GetUpdatedOrdersAsync sends the
            /// client back to ConnectToSynchronizationSession.
            /// </summary>
            private readonly Guid sessionId = Guid.NewGuid();
            private readonly OrdersData ordersData;
            private readonly IDisposable subscription;
            private readonly IServerEntitiesManager serverEntitiesManager;
            private readonly IHostApplicationLifetime hostApplicationLifetime;
            private readonly object gate = new object();

            /// <summary>
            /// Parked long-poll requests, each holding the client's rms server revision as
            /// Properties. OnPreliminaryOrderChanged replaces the list rather than clearing it, so
            /// the requests can be completed outside gate.
            /// </summary>
            private List<LongPollingRequestContext<PreliminaryOrderDto[], int>> requests = new List<LongPollingRequestContext<PreliminaryOrderDto[], int>>();
            
            private bool disposed;
            #endregion

            #region Public methods

            /// <summary>
            /// The server id is checked before the lock; a client that reached this server through
            /// a stale address gets ServerIdMismatch and invalidates that address.
            /// </summary>
            public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid preliminaryOrdersServerId, EntityCheckInfo[] entityCheckInfos)
            {
                if (serverId != preliminaryOrdersServerId)
                {
                    Log.ErrorFormat($"Received request for another server. My server id: {serverId}, requested server id: {preliminaryOrdersServerId}");
                    throw FaultException<ServerIdMismatch>(new ServerIdMismatch { ActualServerId = serverId, ClientExpectedServerId = preliminaryOrdersServerId });
                }

                Pair<Guid[], int> connectData;
                lock (gate)
                {
                    CheckNotDisposed();
                    // Compares the client's copies with the current orders; see
                    // GetSessionConnectData.
                    connectData = ordersData.GetSessionConnectData(entityCheckInfos);
                }

                return new SynchronizationSessionInfo
                {
                    SessionId = sessionId,
                    OrdersToDelete = connectData.First,
                    SyncRevision = connectData.Second
                };
            }

            /// <summary>
            /// Three outcomes: a SynchronizationSessionMismatch or RmsServerRevisionMismatch fault;
            /// a parked request when the client is exactly at CurrentRevision; or an already
            /// completed result with every order and deletion after the client's revision. Example:
            /// with CurrentRevision 12, client revision 9 gets revisions 10 to 12 at once, while
            /// client revision 12 waits for the next change.
            /// </summary>
            public IAsyncResult GetUpdatedOrdersAsync(Guid syncSessionId, int clientSyncRevision, int clientRmsServerRevision)
            {
                if (syncSessionId != sessionId)
                {
                    Log.InfoFormat("Refused request: synchronization session mismatch (expected: {0}, actual: {1}, client revision: {2}", sessionId, syncSessionId, clientSyncRevision);
                    throw FaultException<SynchronizationSessionMismatch>(new SynchronizationSessionMismatch { ServerSessionId = sessionId, ClientSessionId = syncSessionId });
                }

                PreliminaryOrderDto[] updatedOrders;

                lock (gate)
                {
                    CheckNotDisposed();

                    // Если клиент не синхронизировал свою rms server revision с нашей то сразу же сообщаем об этом
                    var rmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision;

                    // The orders refer to products and sizes in server entities, so a client with
                    // an older entity revision is first told the revision it has to reach.
                    if (clientRmsServerRevision < rmsServerRevision)
                    {
                        Log.InfoFormat("Refused request: client's rms server revision {0} is less than {1}", clientRmsServerRevision, rmsServerRevision);
                        throw FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch { ServerRevision = rmsServerRevision, ClientRevision = clientRmsServerRevision });
                    }

                    if (clientSyncRevision == ordersData.CurrentRevision)
                    {
                        // The request keeps the client's rms revision for the check in
                        // OnPreliminaryOrderChanged; HandleDisconnectedClient removes it when the
                        // client drops, and application stopping cancels it.
                        var request = new LongPollingRequestContext<PreliminaryOrderDto[], int>(
                            clientRmsServerRevision,
                            HandleDisconnectedClient,
                            cancellationToken: hostApplicationLifetime.ApplicationStopping);
                        requests.Add(request);
                        return request.AsyncResult;
                    }

                    updatedOrders = ordersData.GetOrdersAfter(clientSyncRevision);
                }

                Log.InfoFormat("Immediate response: transferred {0} orders", updatedOrders.Length);

                return TaskUtils.ToCompletedTask(updatedOrders);
            }

            #endregion

            #region Local subscription
            /// <summary>
            /// Records the change in OrdersData and answers every parked request with only this one
            /// order. The list is swapped for a new one under gate so completions happen outside
            /// the lock; a request arriving afterwards sees the new CurrentRevision and is answered
            /// from OrdersData. A client whose rms revision has fallen behind gets
            /// RmsServerRevisionMismatch instead of the order.
            /// </summary>
            private void OnPreliminaryOrderChanged(PreliminaryOrder order, EntityEventType eventType)
            {
                PreliminaryOrderDto preliminaryOrderDto;
                List<LongPollingRequestContext<PreliminaryOrderDto[], int>> activeRequests;

                lock (gate)
                {
                    preliminaryOrderDto = eventType == EntityEventType.Removed
                        ? ordersData.Delete(order)
                        : ordersData.AddOrUpdate(order);

                    activeRequests = requests;
                    requests = new List<LongPollingRequestContext<PreliminaryOrderDto[], int>>();
                }

                if (activeRequests.Count == 0)
                    return;

                var rmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision;
                var modifiedOrders = new[] { preliminaryOrderDto };

                var successCount = 0;
                var failCount = 0;

                foreach (var request in activeRequests)
                {
                    // Example: a request parked with rms revision 100 while server entities are
                    // now at 103 fails, and the client waits until it reaches 103 before asking
                    // again.
                    if (request.Properties < rmsServerRevision)
                    {
                        ++failCount;
                        request.OnError(FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch { ClientRevision = request.Properties, ServerRevision = rmsServerRevision }));
                    }
                    else
                    {
                        ++successCount;
                        request.OnCompleted(modifiedOrders);
                    }
                }

                Log.DebugFormat($"Delayed response: preliminary order transferred to {successCount} clients and refused {failCount} requests");
            }
            #endregion

            #region Private methods
            
            /// <summary>
            /// Returns false when the request is no longer in the list, for example after
            /// OnPreliminaryOrderChanged swapped it out.
            /// </summary>
            private bool HandleDisconnectedClient(LongPollingRequestContext<PreliminaryOrderDto[], int> request)
            {
                lock (gate)
                {
                    return requests.Remove(request);
                }
            }

            /// <summary>
            /// Called under gate by the request methods; after Dispose they answer with
            /// ServiceUnavailable.
            /// </summary>
            private void CheckNotDisposed()
            {
                if (disposed)
                    throw FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has been disposed.");
            }
            #endregion

            #region Logger
            private static readonly ILog Log = LogFactory.Instance.GetLogger<OrdersSynchronizationServer>();
            #endregion

            #region Private classes
            /// <summary>
            /// Предоставляет информацию о текущем наборе заказов на сервере и эффективные способы их управления.
            /// </summary>
            private sealed class OrdersData
            {
                /// <summary>
                /// Current, not deleted orders by id, each as a DTO flagged as not deleted.
                /// </summary>
                private readonly Dictionary<Guid, PreliminaryOrderDto> orders;

                // Удаленные заказы отсортированы по порядку удаления. Нужно, чтобы быстро находить те удаленные заказы, порядок удаления которых
                // среди удаленных превышает определенный.
                private readonly OrderedDictionary<int, PreliminaryOrderDto> deletedOrders = new OrderedDictionary<int, PreliminaryOrderDto>();

                /// <summary>
                /// CurrentRevision is the highest revision among the loaded orders, or stays 0 when
                /// there are none.
                /// </summary>
                public OrdersData(IReadOnlyCollection<PreliminaryOrder> orders)
                {
                    this.orders = orders.Select(order => PreliminaryOrderDto.CreateFrom(order, false)).ToDictionary(order => order.Id);

                    if (this.orders.Count > 0)
                        CurrentRevision = this.orders.Values.Select(order => order.Revision).Max();
                }

                public int CurrentRevision { get; private set; }

                /// <summary>
                /// CurrentRevision follows the revision of the latest recorded change.
                /// </summary>
                public PreliminaryOrderDto AddOrUpdate(PreliminaryOrder order)
                {
                    var orderDto = PreliminaryOrderDto.CreateFrom(order, false);
                    CurrentRevision = order.Revision;
                    orders[order.Id] = orderDto;
                    return orderDto;
                }

                /// <summary>
                /// The deletion is kept as a DTO flagged deleted under its revision, so a client
                /// that missed it still receives it from GetOrdersAfter; the order leaves the
                /// current set.
                /// </summary>
                public PreliminaryOrderDto Delete(PreliminaryOrder order)
                {
                    var orderDto = PreliminaryOrderDto.CreateFrom(order, true);
                    CurrentRevision = order.Revision;
                    orders.Remove(order.Id);
                    deletedOrders.Add(order.Revision, orderDto);
                    return orderDto;
                }

                /// <summary>
                /// Full outer join of current orders with the client's copies by id. A client copy
                /// without a current order goes to the delete list. For the rest the resume
                /// revision is the minimum over all orders, using revision minus 1 where the client
                /// lacks the order or holds another revision, so GetOrdersAfter includes it.
                /// Example: server has A at 5 and B at 8, client holds A at 5 only: min(5, 7) is 5,
                /// and B follows. With no current orders the result is 0.
                /// </summary>
                public Pair<Guid[], int> GetSessionConnectData(EntityCheckInfo[] clientOrdersInfo)
                {
                    var ordersToDelete = new List<Guid>();
                    int? serverRevision = null;

                    foreach (var orderJoin in orders.Values.FullOuterJoin(clientOrdersInfo, order => order.Id, entityInfo => entityInfo.OrderId))
                    {
                        var serverOrder = orderJoin.First;
                        var clientOrderInfo = orderJoin.Second;

                        if (serverOrder.IsEmpty)
                        {
                            ordersToDelete.Add(clientOrderInfo.Value.OrderId);
                        }
                        else
                        {
                            var revision = serverOrder.Value.Revision;
                            serverRevision = clientOrderInfo.IsEmpty || revision != clientOrderInfo.Value.Revision
                                ? Math.Min(revision - 1, serverRevision ?? int.MaxValue)
                                : Math.Min(revision, serverRevision ?? int.MaxValue);
                        }
                    }

                    return Tuples.Pair(ordersToDelete.ToArray(), serverRevision ?? 0);
                }

                /// <summary>
                /// Deleted orders with a revision above the argument (false leaves the bound itself
                /// out of the range), followed by current orders with a higher revision.
                /// </summary>
                public PreliminaryOrderDto[] GetOrdersAfter(int revision)
                {
                    return deletedOrders.RangeFrom(revision, false).Values.Concat(orders.Values.Where(order => order.Revision > revision)).ToArray();
                }
            }
            #endregion
        }

        /// <summary>
        /// Предоставляет клиента, который подключается к серверу для синхронизации между локальной и удаленной базами заказов.
        /// </summary>
        /// <remarks>
        /// Этот клиент далее будем называть клиентом, а тот сервер, к которому идет подключение — сервером.
        /// </remarks>
        private sealed class OrdersSynchronizationClient : IDisposable
        {
            #region Construction

            /// <summary>
            /// Subscribes to agent changes in server entities and builds connections once right
            /// away, so servers that are already known get synchronized without waiting for an
            /// event.
            /// </summary>
            private OrdersSynchronizationClient(
                IConfigService configService,
                IServerEntitiesManager serverEntitiesManager,
                IFrontEntitiesManager frontEntitiesManager, 
                INetworkingService networkingService,
                IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                IServiceCaller serviceCaller,
                IMainThreadDispatcher mainThreadDispatcher)
            {
                this.configService = configService;
                this.serverEntitiesManager = serverEntitiesManager;
                this.frontEntitiesManager = frontEntitiesManager;
                this.networkingService = networkingService;
                this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
                this.serviceCaller = serviceCaller;
                this.mainThreadDispatcher = mainThreadDispatcher;

                subscription = BatchServerEntityChanged.GetObservable<IAgent>()
                    .Subscribe(_ => UpdateServerConnections());

                UpdateServerConnections();
            }

            /// <summary>
            /// Disposing the connections cancels their pending calls and retries; disposed makes
            /// later UpdateServerConnections calls return without changes.
            /// </summary>
            public void Dispose()
            {
                lock (gate)
                {
                    if (disposed)
                        return;

                    serverConnections.Values.DisposeItems();
                    serverConnections.Clear();
                    subscription.Dispose();

                    Log.DebugFormat("{0} disposed", this);

                    disposed = true;
                }
            }

            /// <summary>
            /// Stored orders that are marked deleted and were created more than five days ago are
            /// removed for good before the client starts; otherwise ServerConnection would load
            /// them and keep sending their deletions.
            /// </summary>
            public static OrdersSynchronizationClient Create(
                IConfigService configService,
                IFrontEntitiesManager frontEntitiesManager,
                IServerEntitiesManager serverEntitiesManager,
                INetworkingService networkingService,
                IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                IServiceCaller serviceCaller,
                IMainThreadDispatcher mainThreadDispatcher)
            {
                var minDeleteTimeout = DateTime.Now - HangedOrdersDeleteTimeout;
                var hangedOrders = frontEntitiesManager.GetAll<PreliminaryOrder>(o => o.Deleted && o.CreateTime < minDeleteTimeout);
                if (hangedOrders.Count > 0)
                {
                    frontEntitiesManager.Delete(hangedOrders);
                    Log.DebugFormat($"{hangedOrders.Count} hanged remote orders were deleted.");
                }

                return new OrdersSynchronizationClient(
                    configService,
                    serverEntitiesManager,
                    frontEntitiesManager, 
                    networkingService, 
                    rmsEntitiesExchangeService, 
                    serviceCaller, 
                    mainThreadDispatcher);
            }

            #endregion

            #region Public methods


            /// <summary>
            /// Runs under gate at construction and for each batch of agent changes. Candidates are
            /// non-deleted agents other than this one with at least one address. The join keeps
            /// only one-sided pairs: a new agent gets a ServerConnection, which connects at once,
            /// and a connection whose agent is gone or lost its addresses is removed. Agents that
            /// are already connected are left alone.
            /// </summary>
            private void UpdateServerConnections()
            {
                lock (gate)
                {
                    if (disposed)
                        return;

                    var localAgentId = configService.CashServerConfig.AgentId;

                    var availableServerAgents = serverEntitiesManager
                        .GetAllNotDeleted<IAgent>(agent => agent.Id != localAgentId && agent.Addresses.Count > 0);

                    LogAvailableServers(availableServerAgents);

                    var serverConnectionChanges = availableServerAgents
                        .FullOuterJoin(serverConnections.Values, agent => agent.Id, connection => connection.ServerId)
                        .Where(pair => pair.First.IsEmpty || pair.Second.IsEmpty)
                        .ToList();

                    foreach (var serverConnectionChange in serverConnectionChanges)
                    {
                        if (serverConnectionChange.First.HasValue)
                        {
                            var agent = serverConnectionChange.First.Value;
                            serverConnections.Add(
                                agent.Id,
                                new ServerConnection(
                                    agent,
                                    frontEntitiesManager,
                                    networkingService,
                                    serverEntitiesManager,
                                    rmsEntitiesExchangeService,
                                    mainThreadDispatcher,
                                    serviceCaller));
                        }
                        else
                        {
                            RemoveConnection(serverConnectionChange.Second.Value);
                        }
                    }
                }
            }

            /// <summary>
            /// The connection is removed before it is disposed; disposing cancels its token, so its
            /// pending callbacks stop.
            /// </summary>
            private void RemoveConnection(ServerConnection connection)
            {
                Log.DebugFormat("Disable synchronization with {0}: server's agent was deleted or has no address.", connection);
                serverConnections.Remove(connection.ServerId);
                connection.Dispose();
            }

            /// <summary>
            /// Only writes a debug listing; it does not affect the connections.
            /// </summary>
            private static void LogAvailableServers(IReadOnlyCollection<IAgent> availableServerAgents)
            {
                if (availableServerAgents.Count == 0)
                {
                    Log.Debug("There are no available servers");
                    return;
                }

                Log.DebugFormat(
                    "Available servers ({0}):{1}{2}",
                    availableServerAgents.Count,
                    Environment.NewLine,
                    availableServerAgents.Select(agent => string.Format("- {0} ({1}) {2}", agent.Id, agent.Name, agent.Addresses.Join(", "))).Join(Environment.NewLine));
            }

            /// <summary>
            /// Orders are grouped by the connection to their owner under gate; the deletions run
            /// outside it.
            /// </summary>
            public void DeleteRemoteOrders(List<IPreliminaryOrder> orders)
            {
                List<KeyValuePair<ServerConnection, List<IPreliminaryOrder>>> ordersByConnection;

                lock (gate)
                {
                    // Orders whose owner has no active connection are grouped under a null key and
                    // handled by the null branch below.
                    ordersByConnection = orders
                        .GroupBy(o => serverConnections.GetOrDefault(o.RemoteOwnerId))
                        .Select(g => new KeyValuePair<ServerConnection, List<IPreliminaryOrder>>(g.Key, g.ToList()))
                        .ToList();
                }

                foreach (var connectionWithOrders in ordersByConnection)
                {
                    var serverConnection = connectionWithOrders.Key;
                    var orderList = connectionWithOrders.Value;

                    if (serverConnection != null)
                    {
                        serverConnection.DeleteOrders(orderList);
                    }
                    else
                    {
                        // Without a connection the owner cannot be told now; the copies are only
                        // marked deleted, and a ServerConnection created later for that owner
                        // loads them and sends the deletions.
                        var realOrders = frontEntitiesManager
                            .TryGetByIds<PreliminaryOrder>(orderList.Select(o => o.Id).ToList())
                            .Where(o => !o.Deleted)
                            .ToList();
                        // Удаляем только те удаленные заказы, которые были обнаружены на локальной базе
                        if (realOrders.Count > 0)
                        {
                            frontEntitiesManager.Save(
                                realOrders.Select(actualOrder => actualOrder.MarkDeleted()),
                                null);
                        }
                    }
                }
            }
            #endregion

            #region Private methods
            
            private bool disposed;
            
            #endregion

            #region Logger
            private static readonly ILog Log = LogFactory.Instance.GetLogger<PreliminaryOrdersService>();
            #endregion

            #region Private classes
            /// <summary>
            /// One synchronization channel with one other server. The constructor loads this
            /// server's copies of that server's orders and connects; the calls then chain Connect,
            /// ProcessClientConnected, GetUpdates, ProcessUpdates and GetUpdates again. Each
            /// failure is retried after RemoteServiceBase.RepeatCallDelay or passed to a handler,
            /// and Dispose cancels the token that stops calls, delays and callbacks.
            /// </summary>
            private sealed class ServerConnection : IDisposable
            {
                /// <summary>
                /// Local copies keyed by the order id on the owner server; a copy marked deleted
                /// stays here until the owner reports the deletion through an update or a new
                /// session.
                /// </summary>
                private readonly ConcurrentDictionary<Guid, PreliminaryOrder> ordersByRemoteId;

                private readonly IAgent serverAgent;
                private readonly IFrontEntitiesManager frontEntitiesManager;
                private readonly INetworkingService networkingService;
                private readonly IServerEntitiesManager serverEntitiesManager;
                private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
                private readonly IServiceCaller serviceCaller;
                private readonly IMainThreadDispatcher mainThreadDispatcher;

                /// <summary>
                /// Cancelled by Dispose; used both as the token of remote calls and as the disposed
                /// flag.
                /// </summary>
                private readonly CancellationTokenSource cts = new CancellationTokenSource();
                private readonly object gate = new object();

                public ServerConnection(
                    IAgent serverAgent,
                    IFrontEntitiesManager frontEntitiesManager,
                    INetworkingService networkingService,
                    IServerEntitiesManager serverEntitiesManager,
                    IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                    IMainThreadDispatcher mainThreadDispatcher,
                    IServiceCaller serviceCaller)
                {
                    if (serverAgent == null)
                        throw new ArgumentNullException(nameof(serverAgent));

                    if (frontEntitiesManager == null)
                        throw new ArgumentNullException(nameof(frontEntitiesManager));

                    if (networkingService == null)
                        throw new ArgumentNullException(nameof(networkingService));

                    if (serverEntitiesManager == null)
                        throw new ArgumentNullException(nameof(serverEntitiesManager));

                    if (rmsEntitiesExchangeService == null)
                        throw new ArgumentNullException(nameof(rmsEntitiesExchangeService));

                    this.serverAgent = serverAgent;
                    var ownerId = serverAgent.Id;
                    this.frontEntitiesManager = frontEntitiesManager;
                    this.networkingService = networkingService;
                    this.serverEntitiesManager = serverEntitiesManager;
                    this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
                    this.mainThreadDispatcher = mainThreadDispatcher;
                    this.serviceCaller = serviceCaller;

                    // Includes copies already marked deleted, so deletions still pending before a
                    // restart are sent again.
                    ordersByRemoteId = new ConcurrentDictionary<Guid, PreliminaryOrder>(this.frontEntitiesManager
                        .GetAll<PreliminaryOrder>(order => order.RemoteOwnerId == ownerId)
                        .Select(order => new KeyValuePair<Guid, PreliminaryOrder>(order.RemoteId, order)));

                    // The first remote call starts in the constructor; its results arrive on
                    // continuations.
                    Connect(GetEntityCheckInfos());
                }

                /// <summary>
                /// Takes gate so cancellation cannot fall in the middle of a callback running
                /// inside ExecuteIfNotDisposed; once Dispose returns, no further callback body
                /// runs.
                /// </summary>
                public void Dispose()
                {
                    lock (gate)
                    {
                        cts.Cancel();
                    }
                }

                #region State

                public Guid ServerId => serverAgent.Id;
                private CancellationToken CancellationToken => cts.Token;
                private bool Disposed => cts.IsCancellationRequested;

                #endregion

                #region ToString overrides

                public override string ToString() => $"{serverAgent.Name} ({ServerId})";

                #endregion

                #region Remote calls

                /// <summary>
                /// Makes one remote call and arranges every follow-up. Without a known address the
                /// call is retried after the delay. On success onSuccess runs only while not
                /// disposed. On failure, cancellation after Dispose is ignored; timeouts,
                /// ServiceUnavailable and other communication errors are retried after the delay,
                /// the last also invalidating the address; other faults go to
                /// faultExceptionHandler, and anything unhandled is rethrown to the main thread.
                /// </summary>
                private void CallRemoteService<T>(Expression<Func<IRemotePreliminaryOrdersService, T>> method, Action<T> onSuccess, Func<OperationFaultException, string, bool> faultExceptionHandler, bool onTimeoutRepeatCallImmediately, Action<string> prologueAction = null)
                {
                    if (method == null)
                        throw new ArgumentNullException(nameof(method));

                    var serverAddress = networkingService.GetAgentAddress(serverAgent);
                    if (serverAddress == null)
                    {
                        ScheduleRemoteServiceCallAttempt(() => CallRemoteService(method, onSuccess, faultExceptionHandler, onTimeoutRepeatCallImmediately, prologueAction));
                        return;
                    }

                    // Runs before every attempt, retries included, with the address about to be
                    // used.
                    prologueAction?.Invoke(serverAddress);

                    var task = serviceCaller.CallRemoteService(serverAddress, method, CancellationToken);

                    // OnlyOnRanToCompletion keeps the success path apart from HandleExceptions
                    // below, which covers failed calls.
                    task.ContinueWith(t => ExecuteIfNotDisposed(() => onSuccess(t.Result)), CancellationToken, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default)
                        .RethrowExceptionToMainThread(mainThreadDispatcher);

                    task
                        .HandleExceptions(e =>
                        {
                            var exception = GetSingleInnerExceptionOrThrow(e, Log);

                            ExecuteIfNotDisposed(() =>
                            {
                                switch (exception)
                                {
                                    case OperationCanceledException _ when CancellationToken.IsCancellationRequested:
                                        break;

                                    case TimeoutException _:
                                        // Both branches retry after the delay; with the flag set
                                        // the timeout is not logged, and the flag is passed on to
                                        // the retry.
                                        if (onTimeoutRepeatCallImmediately)
                                            ScheduleRemoteServiceCallAttempt(() => CallRemoteService(method, onSuccess, faultExceptionHandler, true, prologueAction));
                                        else
                                        {
                                            Log.DebugFormat("Timeout exception on {0} remote service call: {1}", this, exception.Message);
                                            ScheduleRemoteServiceCallAttempt(() => CallRemoteService(method, onSuccess, faultExceptionHandler, false, prologueAction));
                                        }

                                        break;

                                    case BrarovoCommunicationException communicationException:
                                        switch (communicationException)
                                        {
                                            case OperationFaultException exc:
                                                switch (exc)
                                                {
                                                    case OperationFaultException<ServiceUnavailable> unavailableException:
                                                        Log.InfoFormat("Remote service on {0} unavailable: {1}", this, unavailableException.Reason);
                                                        ScheduleRemoteServiceCallAttempt(() => CallRemoteService(method, onSuccess, faultExceptionHandler, false, prologueAction));
                                                        break;

                                                    default:
                                                        // A false return means the handler did not recognise
                                                        // the fault, so it is rethrown.
                                                        if (!faultExceptionHandler(exc, serverAddress))
                                                            throw exception.PrepareForRethrow();
                                                        break;
                                                }
                                                break;

                                            default:
                                                Log.DebugFormat("Communication exception on {0} remote service call: {1}", this, exception.Message);
                                                // A transport error may come from a stale address,
                                                // so it is dropped before the retry looks the
                                                // address up again.
                                                networkingService.InvalidateAgentAddress(serverAgent, serverAddress);
                                                ScheduleRemoteServiceCallAttempt(() => CallRemoteService(method, onSuccess, faultExceptionHandler, false, prologueAction));
                                                break;
                                        }
                                        break;

                                    default:
                                        throw exception.PrepareForRethrow();
                                }
                            });
                        }, null)
                        .RethrowExceptionToMainThread(mainThreadDispatcher);
                }

                /// <summary>
                /// The delay and its continuation share the token, so a disposed connection neither
                /// finishes the wait nor runs the action.
                /// </summary>
                private void ScheduleRemoteServiceCallAttempt(Action action)
                {
                    if (action == null)
                        throw new ArgumentNullException(nameof(action));

                    Task.Delay(RemoteServiceBase.RepeatCallDelay, CancellationToken)
                        .ContinueWith(_ => ExecuteIfNotDisposed(action), CancellationToken);
                }

                /// <summary>
                /// Holding gate during the action makes the callbacks of one connection run one at
                /// a time and keeps them from overlapping Dispose.
                /// </summary>
                private void ExecuteIfNotDisposed(Action action)
                {
                    if (action == null)
                        throw new ArgumentNullException(nameof(action));

                    lock (gate)
                    {
                        if (Disposed)
                            return;

                        action();
                    }
                }

                #endregion

                #region Public methods

                /// <summary>
                /// Looks up the stored copies by RemoteId and skips unknown ones and ones already
                /// marked deleted. The rest are marked deleted, saved and put back into the map;
                /// then every marked copy of this owner is sent for deletion if an address is
                /// known. If not, or if the call fails, the prologue of the next GetUpdates sends
                /// them again.
                /// </summary>
                public void DeleteOrders(List<IPreliminaryOrder> orders)
                {
                    var ordersToDelete = orders
                        .Select(o => ordersByRemoteId.GetOrDefault(o.RemoteId))
                        .Where(o => o != null && !o.Deleted).ToList();

                    if (ordersToDelete.Count == 0)
                        return;

                    var deletedOrders = ordersToDelete.Select(o => o.MarkDeleted()).ToList();
                    frontEntitiesManager.Save(deletedOrders);

                    foreach (var deletedOrder in deletedOrders)
                    {
                        ordersByRemoteId[deletedOrder.RemoteId] = deletedOrder;
                    }

                    var address = networkingService.GetAgentAddress(serverAgent);
                    if (address != null)
                        RemotelyDeleteMarkedOrdersInBackgroundIfExists(address);
                }

                /// <summary>
                /// Timeouts, ServiceUnavailable, communication errors that are not faults, and
                /// cancellation after Dispose are dropped, because the marked copies stay in the
                /// map and are sent again later; other errors go to the main thread.
                /// </summary>
                private void RemotelyDeleteOrdersInBackground(string serverAddress, params Guid[] orderIds)
                {
                    serviceCaller.CallRemoteService<IRemotePreliminaryOrdersService>(serverAddress, service => service.RemotelyDeleteOrders(orderIds), CancellationToken)
                        .HandleExceptions(e =>
                    {
                        var exception = GetSingleInnerExceptionOrThrow(e, Log);

                        switch (exception)
                        {
                            case OperationCanceledException _ when CancellationToken.IsCancellationRequested:
                            case TimeoutException _:
                            case OperationFaultException<ServiceUnavailable> _:
                            case BrarovoCommunicationException communicationException when !(communicationException is OperationFaultException):
                                break;

                            default:
                                throw exception.PrepareForRethrow();
                        }
                    }, null).RethrowExceptionToMainThread(mainThreadDispatcher);
                }

                /// <summary>
                /// Sends every copy of this owner that is marked deleted, not only the latest ones;
                /// with none no call is made, which RemotelyDeleteOrders would reject.
                /// </summary>
                private void RemotelyDeleteMarkedOrdersInBackgroundIfExists(string serverAddress)
                {
                    var orderIds = ordersByRemoteId.Values.Where(o => o.Deleted).Select(o => o.RemoteId).ToArray();

                    if (orderIds.Length != 0)
                        RemotelyDeleteOrdersInBackground(serverAddress, orderIds);
                }
                #endregion

                #region Private methods

                /// <summary>
                /// Opens a session with the owner, reporting the copies held here; with the flag
                /// false, timeouts are logged before each retry.
                /// </summary>
                private void Connect(EntityCheckInfo[] entityCheckInfos)
                {
                    CallRemoteService(
                        service => service.ConnectToSynchronizationSession(ServerId, entityCheckInfos),
                        ProcessClientConnected,
                        (exception, serverAddress) => ProcessConnectionError(exception, serverAddress, entityCheckInfos),
                        false);
                }

                /// <summary>
                /// Long poll for changes after revision, carrying this server's rms entity
                /// revision. Timeouts are expected while the owner has nothing new, so they are
                /// retried without logging. Before each attempt the pending deletions are sent to
                /// the same address.
                /// </summary>
                private void GetUpdates(Guid sessionId, int revision)
                {
                    CallRemoteService(
                        service => service.GetUpdatedOrders(sessionId, revision, serverEntitiesManager.EntitiesUpdateRevision),
                        remoteOrders => ProcessUpdates(remoteOrders, sessionId),
                        (exception, _) => ProcessUpdateError(exception, sessionId, revision),
                        true,
                        RemotelyDeleteMarkedOrdersInBackgroundIfExists);
                }

                /// <summary>
                /// Called when the owner needs a newer rms entity revision than this server has. If
                /// the local revision has already caught up, updates are requested at once;
                /// otherwise the exchange service is told the owner has that revision, and the
                /// request waits until local server entities reach it. Example: owner at 105, here
                /// 103: wait for 105, then GetUpdates.
                /// </summary>
                private void ScheduleGetUpdatesAttemptOnRmsServerRevisionChange(int requiredRmsServerRevision, Guid sessionId, int revision)
                {
                    var ourRmsServerRevision = serverEntitiesManager.EntitiesUpdateRevision;

                    // Имеет ли смысл сразу же запросить обновления
                    if (ourRmsServerRevision >= requiredRmsServerRevision)
                    {
                        Log.InfoFormat("Rms server revision is already {0}, immediately get updates from {1}", ourRmsServerRevision, this);
                        GetUpdates(sessionId, revision);
                        return;
                    }

                    rmsEntitiesExchangeService.NotifyAgentHasUpdates(serverAgent, requiredRmsServerRevision);

                    serverEntitiesManager.WaitForRevision(requiredRmsServerRevision, CancellationToken)
                        .ContinueWith(_ => ExecuteIfNotDisposed(() => GetUpdates(sessionId, revision)), CancellationToken);
                }

                /// <summary>
                /// Removes the copies the owner no longer has from both the store and the map, then
                /// starts polling from the returned revision.
                /// </summary>
                private void ProcessClientConnected(SynchronizationSessionInfo sessionInfo)
                {
                    Log.InfoFormat("Connected to session {0} on server {1}", sessionInfo.SessionId, this);

                    if (sessionInfo.OrdersToDelete.Length != 0)
                    {
                        // The ids come back from the list this map produced for Connect, so each
                        // is looked up with the indexer.
                        frontEntitiesManager.Delete(sessionInfo.OrdersToDelete.Select(remoteId => ordersByRemoteId[remoteId]).ToList());

                        foreach (var remoteId in sessionInfo.OrdersToDelete)
                        {
                            ordersByRemoteId.TryRemove(remoteId, out _);
                        }

                        Log.InfoFormat("Deleted {0} remote orders from {1}", sessionInfo.OrdersToDelete.Length, this);
                    }

                    GetUpdates(sessionInfo.SessionId, sessionInfo.SyncRevision);
                }

                /// <summary>
                /// Only ServerIdMismatch is handled: the address led to another server, so it is
                /// invalidated and Connect is retried after the delay with the same check infos.
                /// </summary>
                private bool ProcessConnectionError(OperationFaultException exception, // ReSharper disable once SuggestBaseTypeForParameter
                    string serverAddress, EntityCheckInfo[] entityCheckInfos)
                {
                    if (exception is OperationFaultException<ServerIdMismatch> mismatchException)
                    {
                        Log.WarnFormat("Cannot connect to {0}: wrong destination ({1})", this, mismatchException.Detail.ActualServerId);
                        networkingService.InvalidateAgentAddress(serverAgent, serverAddress);
                        ScheduleRemoteServiceCallAttempt(() => Connect(entityCheckInfos));
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Applies each DTO to the local copies: a deletion removes a known copy, an
                /// unknown order is created as a remote order owned by ServerId, and a known one is
                /// changed to the DTO's revision and content. Polling then resumes after the
                /// highest revision received.
                /// </summary>
                private void ProcessUpdates(PreliminaryOrderDto[] remoteOrders, Guid sessionId)
                {
                    Log.DebugFormat("Received {0} preliminary orders from {1}", remoteOrders.Length, this);

                    foreach (var orderDto in remoteOrders)
                    {
                        var localOrder = ordersByRemoteId.GetOrDefault(orderDto.Id);

                        if (orderDto.IsDeletedOrder)
                        {
                            // Здесь может придти уведомление об удалении заказа, которого нет у клиента.
                            // Например, если клиент подключился к этому серверу впервые. Просто игнорируем это уведомление.
                            if (localOrder != null)
                            {
                                frontEntitiesManager.Delete(localOrder);
                                ordersByRemoteId.TryRemove(orderDto.Id, out _);
                            }
                        }
                        else
                        {
                            var orderProducts = Convert(orderDto.Content.Products);

                            if (localOrder == null)
                            {
                                // The creation time comes from the owner, so the five-day cleanup
                                // in Create measures the age of the order itself.
                                var newOrder = PreliminaryOrder.CreateRemoteOrder(
                                    ServerId,
                                    orderDto.Id,
                                    orderDto.Revision,
                                    orderDto.Content.CreateTime,
                                    orderDto.Content.Number,
                                    orderDto.Content.OriginName,
                                    orderProducts);

                                ordersByRemoteId[orderDto.Id] = newOrder;
                                newOrder.Save();
                            }
                            else
                            {
                                // ChangeOrder returns a new instance, which is saved and then
                                // replaces the old one in the map.
                                var savedOrder = localOrder.ChangeOrder(orderDto.Revision, orderDto.Content.Number, orderDto.Content.OriginName, orderProducts);
                                savedOrder.Save();
                                ordersByRemoteId[orderDto.Id] = savedOrder;
                            }
                        }
                    }

                    // Example: a batch with revisions 13 and 15 resumes polling after 15.
                    GetUpdates(sessionId, remoteOrders.Max(order => order.Revision));
                }

                /// <summary>
                /// A session mismatch means the owner's orders server was recreated, so a new
                /// session is opened with the current copies; an rms mismatch waits for the
                /// required entity revision. Returning false lets CallRemoteService rethrow any
                /// other fault.
                /// </summary>
                private bool ProcessUpdateError(OperationFaultException exception, Guid sessionId, int revision)
                {
                    switch (exception)
                    {
                        case OperationFaultException<SynchronizationSessionMismatch> sessionMismatchException:
                            SynchronizationSessionMismatch sessionMismatch = sessionMismatchException.Detail;
                            Log.DebugFormat(
                                "Synchronization session {0} is expired. Connecting to new session {1} on server {2}...",
                                sessionMismatch.ClientSessionId,
                                sessionMismatch.ServerSessionId,
                                this);
                            Connect(GetEntityCheckInfos());
                            return true;

                        case OperationFaultException<RmsServerRevisionMismatch> rmsServerRevisionMismatchException:
                            var detail = rmsServerRevisionMismatchException.Detail;
                            Log.InfoFormat("Synchronization blocked by rms server revision mismatch. Rms server revision on server {0}, on client {1}. Server: {2}", detail.ServerRevision, detail.ClientRevision, this);
                            ScheduleGetUpdatesAttemptOnRmsServerRevisionChange(detail.ServerRevision, sessionId, revision);
                            return true;
                    }

                    return false;
                }

                /// <summary>
                /// The revisions reported are those of the copies, which ProcessUpdates takes from
                /// the owner's DTOs, so they are comparable with the owner's revisions in
                /// GetSessionConnectData.
                /// </summary>
                private EntityCheckInfo[] GetEntityCheckInfos() => ordersByRemoteId.Values
                    .Select(order => new EntityCheckInfo { OrderId = order.RemoteId, Revision = order.Revision })
                    .ToArray();

                /// <summary>
                /// Resolves each modifier, product and optional size by id from server entities;
                /// GetUpdatedOrdersAsync refuses clients whose rms entity revision is behind the
                /// owner's before these DTOs are delivered.
                /// </summary>
                private IEnumerable<PreliminaryOrderProductItem> Convert(PreliminaryOrderProductItemDto[] products)
                {
                    var result = new PreliminaryOrderProductItem[products.Length];

                    for (var i = 0; i < products.Length; ++i)
                    {
                        var productDto = products[i];

                        var modifiers = new PreliminaryOrderModifierItem[productDto.Modifiers.Length];

                        for (var j = 0; j < productDto.Modifiers.Length; j++)
                        {
                            var modifierDto = productDto.Modifiers[j];
                            var modifierEntity = serverEntitiesManager.Get<IProduct>(modifierDto.DishId);

                            modifiers[j] = new PreliminaryOrderModifierItem(modifierEntity, modifierDto.Amount, modifierDto.IsChildModifier);
                        }

                        var productEntity = serverEntitiesManager.Get<IProduct>(productDto.DishId);
                        var productSize = productDto.ProductSizeId.HasValue ? serverEntitiesManager.Get<IProductSize>(productDto.ProductSizeId.Value) : null;

                        result[i] = new PreliminaryOrderProductItem(productEntity, productDto.Amount, productSize, modifiers);
                    }

                    return result;
                }
                #endregion
            }
            #endregion

            /// <summary>
            /// Guards serverConnections and disposed.
            /// </summary>
            private readonly object gate = new object();
            private readonly Dictionary<Guid, ServerConnection> serverConnections = new Dictionary<Guid, ServerConnection>();
            private readonly IDisposable subscription;

            /// <summary>
            /// Age after which a stored order marked deleted is removed in Create; local orders use
            /// three days instead.
            /// </summary>
            private static readonly TimeSpan HangedOrdersDeleteTimeout = TimeSpan.FromDays(5);
            private readonly IConfigService configService;
            private readonly IServerEntitiesManager serverEntitiesManager;
            private readonly IFrontEntitiesManager frontEntitiesManager;
            private readonly INetworkingService networkingService;
            private readonly IRmsEntitiesExchangeService rmsEntitiesExchangeService;
            private readonly IServiceCaller serviceCaller;
            private readonly IMainThreadDispatcher mainThreadDispatcher;
        }

        #endregion

        #region State synchronization classes - Client

        /// <summary>
        /// Tells StateSynchronizationClient how to wait for the flag on an adjacent server and what
        /// to do once it arrives.
        /// </summary>
        private sealed class SettingsClientBehaviour : StateSynchronizationClient<IRemotePreliminaryOrdersService, Unit, bool>.IClientBehaviour
        {
            private IPreliminaryOrdersService service;

            public SettingsClientBehaviour(IPreliminaryOrdersService serviceInstance)
            {
                service = serviceInstance;
            }

            /// <summary>
            /// The parameter named service is the remote proxy and hides the field, so the call
            /// goes to the other server.
            /// </summary>
            public Unit Method(IRemotePreliminaryOrdersService service, RequestProperties requestProperties, bool clientRevision)
            {
                service.WaitForPreliminaryOrdersScreenEnabled(requestProperties);

                return Unit.Default;
            }

            /// <summary>
            /// A report from any single server turns the flag on here; the completion of the
            /// subject then disposes the settings client through the subscription made in Init.
            /// </summary>
            public bool HandleStateChange(IAgent server, Unit state, ILog log)
            {
                log.DebugFormat("Preliminary orders screen is enabled on {0} ({1})", server.Name, server.Id);
                service.EnablePreliminaryOrdersScreen();
                return true;
            }

            /// <summary>
            /// Starts at false, meaning the flag has not been seen yet.
            /// </summary>
            public bool GetInitialRevision() => false;

        }

        #endregion

        #region State synchronization classes - Server

        private sealed class SettingsServerBehaviour : StateSynchronizationServer<Unit, bool>.IServerBehaviour
        {
            /// <summary>
            /// For bool, false.CompareTo(true) is negative, so the only immediate answer goes to a
            /// client at false while this server is at true; a client at true, or both at false,
            /// gets none.
            /// </summary>
            public bool CanResponseImmediately(bool clientRevision, bool currentRevision)
            {
                // Сможем ответить сразу, только если состояния для клиента и для сервера отличаются
                return clientRevision.CompareTo(currentRevision) < 0;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Readers are public calls, remote handlers and the hourly cleanup; Init and Dispose are
        /// the writers.
        /// </summary>
        private readonly ReaderWriterLockSlim serviceAccessLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Holds everything Init creates or subscribes; disposing it is how Dispose releases them.
        /// </summary>
        private readonly StackDisposable resources = new StackDisposable();
        /// <summary>
        /// Completes once when the screen is enabled and replays its value to later subscribers.
        /// </summary>
        private readonly AsyncSubject<Unit> preliminaryOrdersScreenEnabledSubject = new AsyncSubject<Unit>();

        private INetworkingService networkingService;
        private IConfigService configService;
        private IEntitiesManager entitiesManager;
        private IRmsEntitiesExchangeService rmsEntitiesExchangeService;
        private IServiceCaller serviceCaller;
        private ILocalDevicesService localDevicesService;
        private IMainThreadDispatcher mainThreadDispatcher;
        private IHostApplicationLifetime hostApplicationLifetime;

        /// <summary>
        /// Set by Init; whether it is set defines Inited.
        /// </summary>
        private OrdersSynchronizationServer ordersServer;
        private OrdersSynchronizationClient ordersClient;
        private StateSynchronizationServer<Unit, bool> settingsServer;

        private LocalOrdersOperations localOrdersOperations;

        #endregion

    }
}
