/*
 * Keeps local copies of kitchen orders received from remote cash servers, and tracks the
 * connection to each server through a small state machine. After a session handshake,
 * ProcessConnectedClient removes the orders the server reports as deleted and takes the highest
 * revision already held for that server. It then marks the connection connected and calls
 * GetUpdates. ProcessUpdates turns each received batch into saved remote orders or deletions,
 * advances the connection's revision and calls GetUpdates again, while
 * DeleteOutdatedRemoteKitchenOrders prunes stale orders from servers that have gone quiet. The
 * server side snapshots the locally created orders and follows their changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;

using Microsoft.Extensions.Hosting;

using IpcServiceFramework.Interfaces;

using log4net;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using Brarovo.CashServer.Sync;
using Brarovo.CashServer.Services.Extensions;
using Wintellect.PowerCollections;

namespace Brarovo.CashServer.Services.Kitchen
{
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Kitchen;

    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable, IExternalIpcService, IIpcService, IRemoteKitchenService, IHostedRemoteService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
        {

            private sealed partial class OrdersSynchronizationClient : IDisposable
            {

                /// <summary>
                /// Removes remote orders only when both tests hold: the source server is not alive,
                /// and the order's LastKdsChangeTime is older than signalTime minus the
                /// obsolescence duration. For example, with a 30-minute duration and signalTime
                /// 12:00, the threshold is 11:30. An order from a dead server last changed at 11:20
                /// is deleted, while one changed at 11:40 is kept. The age test uses signalTime,
                /// but the liveness test uses the current time.
                /// </summary>
                public void DeleteOutdatedRemoteKitchenOrders(DateTime signalTime)
                {
                    // One lock guards kitchenOrdersByRemoteId and serverConnections, which
                    // ProcessConnectedClient and ProcessUpdates also change under it.
                    lock (syncObj)
                    {
                        // Once this client has been disposed or its token cancelled, no more
                        // orders are touched.
                        if (disposed || cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        if (kitchenOrdersByRemoteId.Count == 0)
                        {
                            return;
                        }

                        var obsolescenceDuration = configService.KitchenSettings.KitchenOrderObsolescenceDuration;
                        var obsolescenceThreshold = signalTime - obsolescenceDuration;

                        var now = TimeStamp.Now();

                        // A server counts as alive if it is WaitingForUpdates or Paused, whatever
                        // its last response time. In any other state it counts as alive only if it
                        // answered within the duration. LastResponse starts at the oldest time, so
                        // a connection that has never answered is not alive.
                        var aliveServerIds = serverConnections.Values.Where(connection => connection.State.In(ConnectionState.WaitingForUpdates, ConnectionState.Paused) ||
                                                                                          ((now - connection.LastResponse) < obsolescenceDuration))
                                                                     .ToHashSet(connection => connection.ServerId);

                        // Orders from an alive server are never removed here, however old they
                        // are.
                        var outdatedOrders = kitchenOrdersByRemoteId.Values
                                                                    .Where(kitchenOrder => !aliveServerIds.Contains(kitchenOrder.RemoteMainCashId))
                                                                    .Where(kitchenOrder => kitchenOrder.LastKdsChangeTime < obsolescenceThreshold)
                                                                    .ToArray();

                        // When nothing is deleted, connections keep their state, even those judged
                        // not alive.
                        if (outdatedOrders.Length == 0)
                        {
                            return;
                        }

                        DeleteRemoteKitchenOrders(outdatedOrders);

                        log.DebugFormat("Deleted {0} outdated remote orders", outdatedOrders.Length);

                        /* Сбрасываем информацию о конкретных версиях заказов для остальных ресторанов, 
                         * чтобы они получили полный список при следующем обновлении. */
                        foreach (var server in serverConnections.Values.Where(connection => !aliveServerIds.Contains(connection.ServerId)))
                        {
                            // The cached check infos are dropped, so GetEntityCheckInfos rebuilds
                            // them from the stored orders that remain. SetDisconnected then clears
                            // the session and sets the revision back to 0, which lets the next
                            // session start fresh.
                            server.ResetEntityCheckInfos();
                            server.SetDisconnected();
                        }
                    }
                }

                /// <summary>
                /// Callers hold syncObj. Each order is removed from the map by its RemoteId before
                /// the batch is deleted from the entity store, so the map never points at a deleted
                /// entity.
                /// </summary>
                private void DeleteRemoteKitchenOrders(params IKitchenOrder[] kitchenOrders)
                {
                    kitchenOrders.ForEach(kitchenOrder => kitchenOrdersByRemoteId.Remove(kitchenOrder.RemoteId));
                    frontEntitiesManager.Delete(kitchenOrders);
                }

                /// <summary>
                /// Applies a newly opened session to its connection. It expects the connection to
                /// be in WaitingForConnection, because SetConnected throws in any other state.
                /// </summary>
                private void ProcessConnectedClient(ServerConnection serverConnection, SynchronizationSessionInfo sessionInfo)
                {
                    log.InfoFormat("Connected to session {0} on server {1}", sessionInfo.SessionId, serverConnection);

                    lock (syncObj)
                    {
                        if (disposed || cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // This token is cancelled when the connection is disposed or the
                        // application stops.
                        if (serverConnection.CancellationToken.IsCancellationRequested)
                        {
                            // always check cancellation
                            return;
                        }

                        // The connection was reset while the handshake was pending, for example by
                        // DeleteOutdatedRemoteKitchenOrders. The received session is not used, and
                        // a new connection attempt is started instead.
                        if (serverConnection.State == ConnectionState.Disconnected)
                        {
                            ConnectClientToServer(serverConnection);
                            return;
                        }

                        if (sessionInfo.DeletedOrders.Length > 0)
                        {
                            // The indexer looks up every deleted id, so each id must already be in
                            // the map, or a KeyNotFoundException stops the handshake here.
                            var deletedOrders = sessionInfo.DeletedOrders.Select(id => kitchenOrdersByRemoteId[id]).ToArray();
                            DeleteRemoteKitchenOrders(deletedOrders);
                            log.InfoFormat("Deleted {0} hanged remote orders from {1}", sessionInfo.DeletedOrders.Length, serverConnection);
                        }

                        // Finds the highest RemoteRevision held for this server; DefaultIfEmpty
                        // makes it 0 when no orders exist. For example, orders at revisions 3, 7
                        // and 5 give 7, which becomes CurrentSyncRevision.
                        var latestRemoteKitchenOrderRevision = kitchenOrdersByRemoteId.Values
                                                                                      .Where(kitchenOrder => kitchenOrder.RemoteMainCashId == serverConnection.ServerId)
                                                                                      .Select(kitchenOrder => kitchenOrder.RemoteRevision)
                                                                                      .DefaultIfEmpty()
                                                                                      .Max();

                        // Clears the cached check infos. GetEntityCheckInfos can rebuild them only
                        // while the connection is Disconnected, because UpdateEntityCheckInfos
                        // checks that state.
                        serverConnection.ResetEntityCheckInfos();
                        serverConnection.SetConnected(sessionInfo.SessionId, latestRemoteKitchenOrderRevision);
                        GetUpdates(serverConnection);
                    }
                }

                /// <summary>
                /// Applies one batch of remote orders. An entry with a null SerializedOrder means
                /// the order was deleted. Any other entry is deserialized and saved as a remote
                /// order owned by this connection's server.
                /// </summary>
                private void ProcessUpdates(ServerConnection serverConnection, RemoteKitchenOrder[] remoteKitchenOrders)
                {
                    if (remoteKitchenOrders == null)
                    {
                        throw new ArgumentNullException(nameof(remoteKitchenOrders));
                    }

                    // An empty batch is rejected before the lock. The Max at the end would throw
                    // on it, and UpdateRevision needs a strictly higher revision anyway.
                    if (remoteKitchenOrders.Length == 0)
                    {
                        throw new ArgumentException("Kitchen server returned empty update.");
                    }

                    log.DebugFormat("Received {0} kitchen orders from {1}", remoteKitchenOrders.Length, serverConnection);

                    lock (syncObj)
                    {
                        if (disposed || cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        // Stops processing if this connection was cancelled while the batch was in
                        // transit.
                        if (serverConnection.CancellationToken.IsCancellationRequested)
                        {
                            // always check cancellation
                            return;
                        }

                        // One deserialization context is shared by every order in the batch.
                        var deserializationContext = new DeserializationContext(entitiesManager, false, false);
                        foreach (var remoteKitchenOrder in remoteKitchenOrders)
                        {
                            var localKitchenOrder = kitchenOrdersByRemoteId.GetOrDefault(remoteKitchenOrder.Id);
                            // A deletion for an order that is held locally removes it. A deletion
                            // for an unknown order is skipped by the next check.
                            if ((remoteKitchenOrder.SerializedOrder == null) && (localKitchenOrder != null))
                            {
                                DeleteRemoteKitchenOrders(localKitchenOrder);
                                continue;
                            }

                            if (remoteKitchenOrder.SerializedOrder == null)
                            {
                                continue;
                            }

                            var deserializedKitchenOrder = serializationService.FromXml<IKitchenOrder>(remoteKitchenOrder.SerializedOrder, deserializationContext);
                            // A new entity is built rather than changing the old one. The local id
                            // is kept for updates so the stored record is replaced, and a new Guid
                            // is made for orders seen for the first time. RemoteMainCashId ties
                            // the order to this connection, which the revision and liveness
                            // queries rely on.
                            var updatedKitchenOrder = new Brarovo.CashServer.Data.Kitchen.KitchenOrder(
                                id: localKitchenOrder?.Id ?? Guid.NewGuid(), // Create new id for new order and keep the existing one for updated orders
                                baseOrderId: Guid.Empty, // Do not attach remote order to a local base order
                                isExternal: deserializedKitchenOrder.IsExternal,
                                externalNumber: deserializedKitchenOrder.ExternalNumber,
                                isDeliveryOrder: deserializedKitchenOrder.IsDeliveryOrder,
                                number: deserializedKitchenOrder.Number,
                                orderType: deserializedKitchenOrder.OrderType,
                                table: deserializedKitchenOrder.Table,
                                waiter: deserializedKitchenOrder.Waiter,
                                tabName: deserializedKitchenOrder.TabName,
                                lastKdsChangeTime: deserializedKitchenOrder.LastKdsChangeTime,
                                orderOpenTime: deserializedKitchenOrder.OrderOpenTime,
                                initialGuestsCount: deserializedKitchenOrder.InitialGuestsCount,
                                actualGuestsCount: deserializedKitchenOrder.ActualGuestsCount,
                                manualStatus: deserializedKitchenOrder.ManualStatus,
                                isTopCookingPriority: deserializedKitchenOrder.IsTopCookingPriority,
                                cookingPriority: deserializedKitchenOrder.CookingPriority,
                                remoteMainCashId: serverConnection.ServerId,
                                remoteId: deserializedKitchenOrder.Id,
                                remoteRevision: deserializedKitchenOrder.SyncRevision,
                                statusTransitions: deserializedKitchenOrder.StatusTransitions,
                                items: deserializedKitchenOrder.Items,
                                originName: deserializedKitchenOrder.OriginName,
                                deliveryComment: deserializedKitchenOrder.DeliveryComment,
                                deliveryTime: deserializedKitchenOrder.DeliveryTime,
                                externalData: deserializedKitchenOrder.ExternalData,
                                groupKitchenOrderId: deserializedKitchenOrder.GroupKitchenOrderId,
                                remoteOrderBaseOrderId: deserializedKitchenOrder.BaseOrderId,
                                combos: deserializedKitchenOrder.Combos);
                            // The map entry is replaced before Save, so the map already holds the
                            // new object when the save happens.
                            kitchenOrdersByRemoteId[updatedKitchenOrder.RemoteId] = updatedKitchenOrder;
                            updatedKitchenOrder.Save();
                        }

                        // Advances the revision to the batch's highest entry. For example, current
                        // 10 with revisions 11, 14 and 12 becomes 14. A batch whose highest
                        // revision is not above the current one throws.
                        serverConnection.UpdateRevision(remoteKitchenOrders.Max(x => x.Revision));

                        // Updates are requested again only if this connection is still registered.
                        // A connection removed elsewhere stops polling here.
                        if (serverConnections.ContainsKey(serverConnection.ServerId))
                        {
                            GetUpdates(serverConnection);
                        }
                    }
                }

                /// <summary>
                /// Returns the cached infos if there are any. Otherwise it builds an (id, revision)
                /// pair for each stored remote order of this server and caches them. It reads the
                /// entity store, not the map. The cache can only be filled in the Disconnected
                /// state, and ProcessConnectedClient, UpdateRevision and
                /// DeleteOutdatedRemoteKitchenOrders all clear it.
                /// </summary>
                EntityCheckInfo[] GetEntityCheckInfos(ServerConnection serverConnection)
                {
                    if (serverConnection.EntityCheckInfos != null)
                    {
                        return serverConnection.EntityCheckInfos;
                    }

                    var checkInfos = frontEntitiesManager.GetAll<IKitchenOrder>()
                                                         .Where(kitchenOrder => kitchenOrder.IsRemote)
                                                         .Where(kitchenOrder => kitchenOrder.RemoteMainCashId == serverConnection.ServerId)
                                                         .Select(kitchenOrder => new EntityCheckInfo
                                                         {
                                                             OrderId = kitchenOrder.RemoteId,
                                                             Revision = kitchenOrder.RemoteRevision
                                                         })
                                                         .ToArray();

                    serverConnection.UpdateEntityCheckInfos(checkInfos);

                    return checkInfos;
                }

                #region Nested classes

                /// <summary>
                /// The transitions are: SetConnecting moves Disconnected to WaitingForConnection,
                /// and SetConnected moves WaitingForConnection to WaitingForUpdates. From
                /// WaitingForUpdates the connection can go to Paused or WaitingForRmsServer and
                /// back again. SetDisconnected may be called from any state.
                /// </summary>
                private enum ConnectionState
                {
                    /// <summary>
                    /// Соединение не установлено.
                    /// </summary>
                    Disconnected,
                    /// <summary>
                    /// В процессе установки соединения (отправлен запрос, но ответ не получен).
                    /// </summary>
                    WaitingForConnection,
                    /// <summary>
                    /// Соединение установлено, в данный момент нет сообщений от сервера.
                    /// </summary>
                    WaitingForUpdates,
                    /// <summary>
                    /// Соединение установлено, сервер требует обновления RMS.
                    /// </summary>
                    WaitingForRmsServer,
                    /// <summary>
                    /// Соединение установлено, синхронизация приостановлена.
                    /// </summary>
                    Paused
                }

                /// <summary>
                /// Holds the state for one remote server. It has no lock of its own; the client
                /// code shown calls it while holding syncObj. Each instance owns a cancellation
                /// source, which is also cancelled when the application stops.
                /// </summary>
                private sealed class ServerConnection : IDisposable
                {

                    public ServerConnection(INetworkingService networkingService, IAgent serverAgent, CancellationToken applicationStoppingToken)
                    {
                        if (serverAgent == null)
                        {
                            throw new ArgumentNullException(nameof(serverAgent));
                        }

                        this.networkingService = networkingService;

                        State = ConnectionState.Disconnected;
                        Agent = serverAgent;
                        // Starting at the oldest time makes the first connection attempt due at
                        // once. It also stops a new connection from counting as recently
                        // responding.
                        LastConnectionAttempt = LastResponse = TimeStamp.GetOldestTime();
                        CancellationToken = cancellationTokenSource.Token;
                        // Links the application stopping token to this connection's own source, so
                        // shutdown cancels CancellationToken.
                        applicationStoppingRegistration = applicationStoppingToken.Register(() => cancellationTokenSource.Cancel());
                    }

                    #region IDisposable

                    /// <summary>
                    /// Cancels first so pending work sees cancellation. It then removes the
                    /// registration, so stopping the application no longer calls Cancel on the
                    /// source, and only after that disposes the source.
                    /// </summary>
                    public void Dispose()
                    {
                        cancellationTokenSource.Cancel();
                        applicationStoppingRegistration.Dispose();
                        cancellationTokenSource.Dispose();
                    }

                    #endregion

                    public TimeStamp LastConnectionAttempt { get; set; }

                    /// <summary>
                    /// For example, an attempt at 12:00:00 and now at 12:00:45 give 45.
                    /// </summary>
                    public double SecondsSinceLastConnectionAttempt(TimeStamp now) => (now - LastConnectionAttempt).TotalSeconds;

                    public TimeStamp LastResponse { get; private set; }

                    public Guid SessionId { get; private set; }

                    public int CurrentSyncRevision { get; private set; }

                    public EntityCheckInfo[] EntityCheckInfos { get; private set; }

                    public ConnectionState State { get; private set; }

                    /// <summary>
                    /// The address is asked of the networking service each time it is read, not
                    /// stored.
                    /// </summary>
                    public string Address => networkingService.GetAgentAddress(Agent);

                    public IAgent Agent { get; }

                    public Guid ServerId => Agent.Id;

                    public CancellationToken CancellationToken { get; }

                    /// <summary>
                    /// Readable only in WaitingForRmsServer; in any other state it throws
                    /// InvalidOperationException.
                    /// </summary>
                    public int RequiredRmsServerRevision
                    {
                        get
                        {
                            CheckState(new[] { ConnectionState.WaitingForRmsServer });
                            return requiredRmsServerRevision;
                        }
                    }

                    /// <summary>
                    /// Allowed from any state. It leaves LastResponse and the cached check infos
                    /// unchanged.
                    /// </summary>
                    public void SetDisconnected()
                    {
                        SessionId = Guid.Empty;
                        State = ConnectionState.Disconnected;
                        CurrentSyncRevision = 0;
                    }

                    public void SetConnecting()
                    {
                        CheckState(new[] { ConnectionState.Disconnected });
                        State = ConnectionState.WaitingForConnection;
                    }

                    /// <summary>
                    /// Needs a non-empty session id and the WaitingForConnection state. It records
                    /// the start revision and counts the handshake as a response.
                    /// </summary>
                    public void SetConnected(Guid sessionId, int currentRevision)
                    {
                        if (sessionId == Guid.Empty)
                        {
                            throw new ArgumentException("Session id is empty", nameof(sessionId));
                        }

                        CheckState(new[] { ConnectionState.WaitingForConnection });
                        SessionId = sessionId;
                        State = ConnectionState.WaitingForUpdates;
                        CurrentSyncRevision = currentRevision;
                        LastResponse = TimeStamp.Now();
                    }


                    public void SetPaused()
                    {
                        CheckState(new[] { ConnectionState.WaitingForUpdates });
                        State = ConnectionState.Paused;
                    }

                    /// <summary>
                    /// Stores the revision that RequiredRmsServerRevision returns while this state
                    /// lasts.
                    /// </summary>
                    public void SetWaitingForRmsServer(int rmsServerRevision)
                    {
                        CheckState(new[] { ConnectionState.WaitingForUpdates });
                        State = ConnectionState.WaitingForRmsServer;
                        requiredRmsServerRevision = rmsServerRevision;
                    }

                    /// <summary>
                    /// The only way back to normal polling from either Paused or
                    /// WaitingForRmsServer.
                    /// </summary>
                    public void SetWaitingForUpdates()
                    {
                        CheckState(new[] { ConnectionState.Paused, ConnectionState.WaitingForRmsServer });
                        State = ConnectionState.WaitingForUpdates;
                    }

                    public void UpdateLastResponse()
                    {
                        CheckState(new[] { ConnectionState.WaitingForUpdates });
                        LastResponse = TimeStamp.Now();
                    }

                    /// <summary>
                    /// Revisions must strictly increase. For example, with current 14, a revision
                    /// of 14 or 12 throws before the state check. A valid update also stamps
                    /// LastResponse and clears the cached check infos.
                    /// </summary>
                    public void UpdateRevision(int revision)
                    {
                        if (revision <= CurrentSyncRevision)
                        {
                            throw new ArgumentException($"Cannot downgrade revision from {CurrentSyncRevision} to {revision}", nameof(revision));
                        }

                        CheckState(new[] { ConnectionState.WaitingForUpdates });
                        CurrentSyncRevision = revision;
                        UpdateLastResponse();
                        ResetEntityCheckInfos();
                    }

                    /// <summary>
                    /// Allowed only while Disconnected, so the infos are captured before a session
                    /// begins.
                    /// </summary>
                    public void UpdateEntityCheckInfos(EntityCheckInfo[] entityCheckInfos)
                    {
                        CheckState(new[] { ConnectionState.Disconnected });
                        EntityCheckInfos = entityCheckInfos;
                    }

                    public void ResetEntityCheckInfos()
                    {
                        EntityCheckInfos = null;
                    }

                    public override string ToString()
                    {
                        return $"{Agent.Name} ({Agent.Id}, {Address}, {State})";
                    }

                    /// <summary>
                    /// Throws unless the current state is one of those given. The message lists the
                    /// expected states joined by " or ".
                    /// </summary>
                    private void CheckState(params ConnectionState[] expectedStates)
                    {
                        if (!State.In(expectedStates))
                        {
                            throw new InvalidOperationException($"Cannot execute operation in {State} state (expected {expectedStates.Select(state => state.ToString()).Join(" or ")})");
                        }
                    }

                    private readonly INetworkingService networkingService;
                    private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                    private readonly CancellationTokenRegistration applicationStoppingRegistration;

                    /// <summary>
                    /// Keeps its last value after leaving WaitingForRmsServer, but it cannot be
                    /// read then.
                    /// </summary>
                    private int requiredRmsServerRevision;

                }

                #endregion

            }

            private sealed partial class OrdersSynchronizationServer : IDisposable
            {
                /// <summary>
                /// Snapshots every locally created (non-remote) order by id together with its
                /// SyncRevision, and starts currentSyncRevision from the highest of those
                /// revisions. It then subscribes to change events for non-remote orders. Each event
                /// passes whether the order was removed and its sync revision to
                /// OnKitchenOrdersUpdated.
                /// </summary>
                public OrdersSynchronizationServer(IConfigService configService, IFrontEntitiesManager frontEntitiesManager,
                                                   IServerEntitiesManager serverEntitiesManager, ISerializationService serializationService,
                                                   IHostApplicationLifetime hostApplicationLifetime)
                {
                    this.frontEntitiesManager = frontEntitiesManager;
                    this.serverEntitiesManager = serverEntitiesManager;
                    this.serializationService = serializationService;
                    this.hostApplicationLifetime = hostApplicationLifetime;

                    serverId = configService.CashServerConfig.AgentId;

                    /*
                     * Для ресторанов Кухни собираем записи, которые были созданы в этом ресторане.
                     */
                    existingOrders = frontEntitiesManager.GetAll<IKitchenOrder>()
                                                         .Where(kitchenOrder => !kitchenOrder.IsRemote)
                                                         .ToDictionary(kitchenOrder => kitchenOrder.Id,
                                                                       kitchenOrder => new KeyValuePair<int, IKitchenOrder>(kitchenOrder.SyncRevision, kitchenOrder),
                                                                       GuidComparer.Default);

                    /*
                     * Все созданные записи имеют номер ревизии, положительный и не более максимального. 
                     */
                    currentSyncRevision = existingOrders.Select(kitchenOrder => kitchenOrder.Value.Key).ContinueWith(0).Max();

                    var observable = frontEntitiesManager.GetObserverableFor<IKitchenOrder>();
                    // Отслеживаем изменения в записях, которые были созданы в этом ресторане
                    subscription = observable.Where(eventArgs => !eventArgs.Entity.IsRemote)
                                             .Subscribe(eventArgs => OnKitchenOrdersUpdated(eventArgs.Entity, eventArgs.EventType == EntityEventType.Removed, eventArgs.SyncRevision));

                    // The session id is a new Guid for each server instance, so it changes on
                    // every restart.
                    Log.DebugFormat("Started synchronization session {0}, server id {1}", sessionId, serverId);
                }

                /// <summary>
                /// Unsubscribes first so no new changes arrive. Then, under the lock, it fails
                /// every waiting long-poll request with a ServiceUnavailable fault and empties the
                /// list.
                /// </summary>
                public void Dispose()
                {
                    subscription.Dispose();

                    lock (syncObj)
                    {
                        waitingRequests.ForEach(request => request.OnError(FaultException<ServiceUnavailable>(new ServiceUnavailable(), "Service has been disposed.")));
                        waitingRequests.Clear();
                    }

                    Log.Debug("Server disposed");
                }

                /// <summary>
                /// Pending long-poll requests, each completed with an array of orders or failed
                /// with an error; guarded by syncObj.
                /// </summary>
                private readonly List<LongPollingRequestContext<RemoteKitchenOrder[], int>> waitingRequests = new List<LongPollingRequestContext<RemoteKitchenOrder[], int>>();
                /// <summary>
                /// Maps a sync revision to the id of an order deleted at that revision, kept sorted
                /// by revision.
                /// </summary>
                private readonly OrderedDictionary<int, Guid> deletedOrders = new OrderedDictionary<int, Guid>();
                /// <summary>
                /// Maps a local order id to its latest sync revision and the order itself.
                /// </summary>
                private readonly Dictionary<Guid, KeyValuePair<int, IKitchenOrder>> existingOrders;
                private readonly object syncObj = new object();
                private readonly IDisposable subscription;
                private readonly Guid serverId;
                private readonly Guid sessionId = Guid.NewGuid();
                /// <summary>
                /// The highest sync revision seen so far among local orders.
                /// </summary>
                private int currentSyncRevision;
                private readonly IFrontEntitiesManager frontEntitiesManager;
                private readonly IServerEntitiesManager serverEntitiesManager;
                private readonly ISerializationService serializationService;
                private readonly IHostApplicationLifetime hostApplicationLifetime;
            }
        }
    }
}
