/*
 * Builds the kitchen service's cross-group synchronization and keeps the local kitchen-order state
 * in step with base orders. CrossGroupSynchronization.Create returns either a placeholder that
 * rejects remote calls with a fault, or a real instance that combines an orders client, an orders
 * server, a settings client and a settings server, and passes each incoming call to one of them.
 * KitchenData loads the base orders that have kitchen products and the local kitchen orders when
 * it is constructed, links them, and replays each current order through ApplyChanges. After that,
 * base-order events arrive through ApplyChanges, and obsolete kitchen orders are pruned by
 * DeleteOutdatedKitchenOrders. Every state change in KitchenData runs under the syncObj lock.
 */
using log4net;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Errors;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Branding;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.QueueDisplay;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.NewLockService;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Sync;
using Brarovo.CashServer.Sync.Entity;
using Brarovo.CashServer.Sync.Kitchen;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;

using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance
        {
            private sealed partial class CrossGroupSynchronization : ICrossGroupSynchronization
            {
                /// <summary>
                /// Private: instances come only from Create, which first checks that a main cash is
                /// present and that kitchens exist.
                /// </summary>
                private CrossGroupSynchronization(IEntitiesManager entitiesManager, IFrontEntitiesManager frontEntitiesManager,
                    IServerEntitiesManager serverEntitiesManager, IConfigService configService, MainCash.IMainCashService mainCashService,
                    INetworkingService networkingService, IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                    ISerializationService serializationService, IMainThreadDispatcher mainThreadDispatcher,
                    IServiceCaller serviceCaller, ILocalDevicesService localDevicesService, MainCashKitchenService serviceInstance,
                    IHostApplicationLifetime hostApplicationLifetime, ILog log)
                {
                    ordersClient = new(entitiesManager, frontEntitiesManager, serverEntitiesManager, configService, mainCashService, networkingService,
                        rmsEntitiesExchangeService, serializationService, mainThreadDispatcher, serviceCaller, hostApplicationLifetime, log);
                    ordersServer = new(configService, frontEntitiesManager, serverEntitiesManager, serializationService, hostApplicationLifetime);
                    // The settings client receives the adjacent main-cash agents as a stream.
                    // StartWith(Unit.Default) makes the stream emit the current agent list as soon
                    // as it is subscribed, so the client has agents before the first change to
                    // main-cash-affecting settings.
                    settingsClient = new(
                        mainCashService.MainCashAffectingSettingsChanged.StartWith(Unit.Default).Select(_ => mainCashService.GetAdjacentMainCashAgents()),
                        new SettingsClientBehaviour(frontEntitiesManager, serviceInstance),
                        log, networkingService, serviceCaller, localDevicesService, rmsEntitiesExchangeService,
                        serverEntitiesManager, hostApplicationLifetime);
                    // The settings server is seeded with a snapshot of the current front common
                    // settings and its revision, so a client that polls before any change still
                    // gets a state.
                    var lastKitchenSettings = new RemoteKitchenSettings(frontEntitiesManager.GetSingleton<global::Brarovo.CashServer.Data.Entities.FrontCommonSettings>());
                    settingsServer = new(lastKitchenSettings, lastKitchenSettings.Revision, new SettingsServerBehaviour(), log, serverEntitiesManager, configService, hostApplicationLifetime.ApplicationStopping);
                    // Every later change to the front common settings is pushed to the settings
                    // server with its revision. The cast to the concrete FrontCommonSettings
                    // throws if the observed entity is some other implementation.
                    subscription = frontEntitiesManager
                        .GetObserverableFor<IFrontCommonSettings>()
                        .Select(e => new RemoteKitchenSettings((global::Brarovo.CashServer.Data.Entities.FrontCommonSettings)e.Entity))
                        .Subscribe(delegate (RemoteKitchenSettings settings)
                        {
                            settingsServer.OnNext(settings, settings.Revision);
                        });
                }

                /// <summary>
                /// The settings subscription is disposed before the settings server, so no new
                /// settings are pushed into a server that has already been disposed.
                /// </summary>
                public void Dispose()
                {
                    ordersClient.Dispose();
                    ordersServer.Dispose();
                    subscription.Dispose();
                    settingsClient.Dispose();
                    settingsServer.Dispose();
                }

                /// <summary>
                /// The orders server handles session connections and polling for updated orders.
                /// The orders client handles pruning of remote kitchen orders.
                /// </summary>
                public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos)
                {
                    return ordersServer.ConnectToSynchronizationSession(kitchenServerId, entityCheckInfos);
                }

                public IAsyncResult GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int clientServerRevision)
                {
                    return ordersServer.GetUpdatedOrders(kitchenClientRevision, synchronizationSessionId, clientServerRevision);
                }

                public void DeleteOutdatedRemoteKitchenOrders(DateTime signalTime)
                {
                    ordersClient.DeleteOutdatedRemoteKitchenOrders(signalTime);
                }

                /// <summary>
                /// Settings requests are answered from the settings server's current state,
                /// compared against the revision the client already holds.
                /// </summary>
                public IAsyncResult GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision, RequestProperties requestProperties)
                {
                    return settingsServer.GetCurrentState(kitchenClientRevision, requestProperties);
                }

                /// <summary>
                /// The checks run in a fixed order. With no main cash and no kitchens, the result
                /// is the ServiceDisabled placeholder, because main-cash presence is checked first.
                /// </summary>
                public static ICrossGroupSynchronization Create(bool kitchensExist, MainCashKitchenService serviceInstance,
                    ILog log, IMainThreadDispatcher mainThreadDispatcher, INetworkingService networkingService, IServiceCaller serviceCaller,
                    ILocalDevicesService localDevicesService, IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                    IEntitiesManager entitiesManager, IFrontEntitiesManager frontEntitiesManager, IServerEntitiesManager serverEntitiesManager,
                    IConfigService configService, ISerializationService serializationService, MainCash.IMainCashService mainCashService,
                    IHostApplicationLifetime hostApplicationLifetime)
                {
                    if (!mainCashService.IsMainCashPresent)
                    {
                        return new DummyCrossGroupSynchronization<ServiceDisabled>("Service works in non-synchronized mode.");
                    }

                    if (!kitchensExist)
                    {
                        return new DummyCrossGroupSynchronization<ServiceUnavailable>("Service doesn't see any kitchen section.");
                    }

                    return new CrossGroupSynchronization(entitiesManager, frontEntitiesManager, serverEntitiesManager, configService,
                        mainCashService, networkingService, rmsEntitiesExchangeService, serializationService,
                        mainThreadDispatcher, serviceCaller, localDevicesService, serviceInstance, hostApplicationLifetime, log);
                }

                /// <summary>
                /// Placeholder used when synchronization cannot run. Each remote call throws a
                /// fault made by FaultException from a new TFaultDetail and the stored reason,
                /// which the new() constraint allows. Pruning and Dispose do nothing because the
                /// placeholder holds no state.
                /// </summary>
                private sealed class DummyCrossGroupSynchronization<TFaultDetail> : ICrossGroupSynchronization
                    where TFaultDetail : class, new()
                {
                    /// <summary>
                    /// The field is static in a generic type, so each closed type (ServiceDisabled,
                    /// ServiceUnavailable) has its own logger instance.
                    /// </summary>
                    private static readonly ILog Log = LogFactory.Instance.GetLogger<DummyCrossGroupSynchronization<TFaultDetail>>();

                    private readonly string reason;

                    public DummyCrossGroupSynchronization(string reason)
                    {
                        Log.DebugFormat("Initialized dummy synchronization: {0}", reason);

                        this.reason = reason;
                    }

                    public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos)
                    {
                        throw FaultException(new TFaultDetail(), reason);
                    }

                    public IAsyncResult GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int clientServerRevision)
                    {
                        throw FaultException(new TFaultDetail(), reason);
                    }

                    /// <summary>
                    /// Does nothing, so callers can run pruning on a timer whether or not
                    /// synchronization is active.
                    /// </summary>
                    public void DeleteOutdatedRemoteKitchenOrders(DateTime signalTime)
                    {
                    }

                    public IAsyncResult GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision, RequestProperties requestProperties)
                    {
                        throw FaultException(new TFaultDetail(), reason);
                    }

                    public void Dispose()
                    {
                    }
                }
            }

            private sealed partial class KitchenData
            {
                private readonly KitchenService kitchenService;
                private readonly ICashServer cashServer;
                private readonly IFrontEntitiesManager frontEntitiesManager;
                private readonly IServerEntitiesManager serverEntitiesManager;
                private readonly IFrontEventsService frontEventsService;
                private readonly IPriceListService priceListService;
                private readonly IConfigService configService;
                private readonly ICookingTimeService cookingTimeService;
                private readonly IReadyOrderItemsService readyOrderItemsService;
                private readonly IOrderService orderService;
                private readonly ILog log;
                private readonly KitchenOrderLinks data;
                private readonly DelayedData delayedData;
                /// <summary>
                /// Guards data and printedStickers. ApplyChanges, DeleteOutdatedKitchenOrders and
                /// Clear each take this lock for their whole body.
                /// </summary>
                private readonly object syncObj = new();
                private readonly List<KitchenDelayedPrintingItem> delayedPrintingItems = [];
                /// <summary>
                /// Key is the base order id, the base order item id and the cooking status. Entries
                /// for an item are cleared when its order is removed, and all entries are cleared
                /// on Clear.
                /// </summary>
                private readonly Dictionary<(Guid BaseOrderId, Guid BaseOrderItemId, KitchenProductCookingStatus CookingStatus), bool> printedStickers = [];

                /// <summary>
                /// now is the reference time for the start-up obsolescence checks: it filters which
                /// orders are replayed and drives the first pruning pass.
                /// </summary>
                internal KitchenData(KitchenService kitchenService, ICashServer cashServer, IFrontEntitiesManager frontEntitiesManager,
                    IServerEntitiesManager serverEntitiesManager, IFrontEventsService frontEventsService, IPriceListService priceListService,
                    IConfigService configService, ICookingTimeService cookingTimeService, IReadyOrderItemsService readyOrderItemsService,
                    IOrderService orderService, ILog log, DateTime now)
                {
                    this.kitchenService = kitchenService;
                    this.cashServer = cashServer;
                    this.frontEntitiesManager = frontEntitiesManager;
                    this.serverEntitiesManager = serverEntitiesManager;
                    this.frontEventsService = frontEventsService;
                    this.priceListService = priceListService;
                    this.configService = configService;
                    this.cookingTimeService = cookingTimeService;
                    this.readyOrderItemsService = readyOrderItemsService;
                    this.orderService = orderService;
                    this.log = log;

                    // Only non-storned base orders that contain kitchen products are considered.
                    var nonStornedBaseOrdersWithKp = frontEntitiesManager.GetAll<IBaseOrderEntity>().Where(OrderHasKitchenProducts).Where(order => !order.IsStorned()).ToList();
                    // Only local kitchen orders are loaded and wrapped in builders; remote ones
                    // (IsRemote) are left out of this state.
                    var kitchenOrders = frontEntitiesManager.GetAll<IKitchenOrder>().Where(kitchenOrder => !kitchenOrder.IsRemote)
                        .Select(kitchenOrder => new KitchenOrderBuilder(kitchenOrder)).ToList();
                    // The inner join yields a base order for each local kitchen order whose
                    // BaseOrderId matches it. Base orders with no kitchen order stay unlinked at
                    // this point.
                    var links = nonStornedBaseOrdersWithKp.Join(kitchenOrders, baseOrder => baseOrder.Id, kitchenOrder => kitchenOrder.BaseOrderId, (order, _) => order);
                    data = new KitchenOrderLinks(frontEntitiesManager, links, kitchenOrders);
                    delayedData = new DelayedData(frontEntitiesManager, cookingTimeService, orderService);
                    // Each base order is replayed as Updated unless it was closed longer ago than
                    // the obsolescence duration. Linked orders reach ProcessUpdate. Unlinked ones
                    // are not yet in data, so they go to ProcessCreation, which builds their
                    // kitchen order.
                    foreach (IBaseOrderEntity item in nonStornedBaseOrdersWithKp.Where(order => !IsObsoleteOrder(order, now)))
                    {
                        ApplyChanges(item, EntityEventType.Updated);
                    }

                    // Kitchen orders that are already obsolete at start-up are pruned straight
                    // away.
                    DeleteOutdatedKitchenOrders(now);
                }

                /// <summary>
                /// Passes the released lock's object id to the delayed-data tracker.
                /// </summary>
                internal void OnLockReleased(Guid unlockedObjectId)
                {
                    delayedData.OnLockReleased(unlockedObjectId);
                }

                /// <summary>
                /// Finds the obsolete kitchen orders, may send a final cooking event for each,
                /// removes each one and its base order from data, and then deletes all the
                /// kitchen-order entities in a single batch. The two early returns skip the
                /// configuration read and the delete call when there is nothing to do.
                /// </summary>
                internal void DeleteOutdatedKitchenOrders(DateTime now)
                {
                    TimeSpan kitchenOrderObsolescenceDuration;
                    lock (syncObj)
                    {
                        if (data.KitchenOrders.Count == 0)
                        {
                            return;
                        }

                        // The obsolescence duration is read once per pass and used for every order
                        // in that pass.
                        kitchenOrderObsolescenceDuration = configService.KitchenSettings.KitchenOrderObsolescenceDuration;
                        // The result is materialised before the loop, so the removals below do not
                        // change the sequence that was filtered.
                        KitchenOrderBuilder[] outdatedKitchenOrders = data.KitchenOrders.Where(ko => IsObsoleteOrder(ko, kitchenOrderObsolescenceDuration, now)).ToArray();
                        if (outdatedKitchenOrders.Length == 0)
                        {
                            return;
                        }

                        foreach (KitchenOrderBuilder builder in outdatedKitchenOrders)
                        {
                            // An order whose manual status is already Served needs no further
                            // cooking event. Any other manual status may still owe one before the
                            // order disappears.
                            if (builder.ManualStatus.HasValue)
                            {
                                if (builder.ManualStatus.Value != OrderProcessingStatus.Served)
                                {
                                    builder.SendOrderCookingEventIfRequired();
                                }
                            }

                            // Can be null when the kitchen order's base order is not tracked. In
                            // that case only the builder is removed.
                            IBaseOrderEntity baseOrder = data.TryGetBaseOrderById(builder.BaseOrderId);
                            data.Remove(builder);
                            if (baseOrder != null)
                            {
                                data.Remove(baseOrder);
                            }
                        }

                        // The entities are deleted in their kitchen-order form, and the log line
                        // lists the deleted ids separated by commas.
                        frontEntitiesManager.Delete(outdatedKitchenOrders.Select(x => x.ToKitchenOrder()).ToList());
                        log.DebugFormat("Deleted outdated kitchen orders [{0}]", outdatedKitchenOrders.Select(x => x.Id.ToString()).Join(", "));
                    }
                }

                /// <summary>
                /// An open base order that has a waiter, or is a delivery order, is never obsolete.
                /// Otherwise the clock starts at the last KDS change, or at the close time if that
                /// is later. Example: last KDS change at 10:00, closed at 10:30, duration 2h, so
                /// the order is obsolete from 12:30. If the base order is missing, only
                /// LastKdsChangeTime counts.
                /// </summary>
                private bool IsObsoleteOrder(KitchenOrderBuilder kitchenOrder, TimeSpan kitchenOrderObsolescenceDuration, DateTime now)
                {
                    IBaseOrderEntity baseOrder = data.TryGetBaseOrderById(kitchenOrder.BaseOrderId);
                    if (baseOrder is { CloseInfo: null } && (baseOrder.Waiter is not null || baseOrder is IDeliveryOrder))
                    {
                        return false;
                    }

                    DateTime obsolescenceReferenceTime = kitchenOrder.LastKdsChangeTime;
                    if (baseOrder?.CloseInfo is not null)
                    {
                        obsolescenceReferenceTime = DateTimeUtils.Max(obsolescenceReferenceTime, baseOrder.CloseInfo.CloseTime);
                    }

                    return IsObsoleteOrder(obsolescenceReferenceTime, kitchenOrderObsolescenceDuration, now);
                }

                /// <summary>
                /// Only closed orders can be obsolete by this overload, and the clock starts at the
                /// close time. Open orders always give false.
                /// </summary>
                private bool IsObsoleteOrder(IBaseOrder baseOrder, DateTime now)
                {
                    return baseOrder.CloseInfo is not null && IsObsoleteOrder(baseOrder.CloseInfo.CloseTime, configService.KitchenSettings.KitchenOrderObsolescenceDuration, now);
                }

                private static bool IsObsoleteOrder(DateTime orderObsolescenceReferenceTime, TimeSpan kitchenOrderObsolescenceDuration, DateTime now)
                {
                    // The boundary is inclusive. Close at 12:00 with a duration of 1h makes the
                    // order obsolete at exactly 13:00. A zero duration makes it obsolete at once.
                    return orderObsolescenceReferenceTime + kitchenOrderObsolescenceDuration <= now;
                }

                /// <summary>
                /// The kitchen orders are copied to a list before data is cleared, so their
                /// entities can still be deleted afterwards. The delete call is skipped when there
                /// are none.
                /// </summary>
                internal void Clear()
                {
                    lock (syncObj)
                    {
                        List<KitchenOrderBuilder> kitchenOrders = data.KitchenOrders.ToList();
                        data.Clear();
                        printedStickers.Clear();
                        if (kitchenOrders.Count != 0)
                        {
                            frontEntitiesManager.Delete(kitchenOrders.Select(x => x.ToKitchenOrder()).ToList());
                        }
                    }
                }

                /// <summary>
                /// The null check runs before the lock is taken. Created and Updated events for
                /// storned orders are ignored. A Created event for an order that is already known
                /// throws. An Updated event for an unknown order is treated as a creation. Any
                /// other event type does nothing.
                /// </summary>
                internal void ApplyChanges(IBaseOrderEntity baseOrder, EntityEventType eventType)
                {
                    _ = baseOrder ?? throw new ArgumentNullException(nameof(baseOrder));
                    lock (syncObj)
                    {
                        switch (eventType)
                        {
                            case EntityEventType.Created:
                            case EntityEventType.Updated:
                                if (baseOrder.IsStorned())
                                {
                                    break;
                                }

                                bool orderExists = data.ContainsBaseOrder(baseOrder.Id);
                                if (orderExists && eventType == EntityEventType.Created)
                                {
                                    throw new InvalidOperationException($"Previously existing order {baseOrder.Id} cannot be newly created.");
                                }

                                if (orderExists)
                                {
                                    ProcessUpdate(baseOrder);
                                }
                                else
                                {
                                    ProcessCreation(baseOrder);
                                }

                                break;
                            case EntityEventType.Removed:
                                ProcessRemove(baseOrder);
                                break;
                        }
                    }
                }

                /// <summary>
                /// Does nothing when the order has no kitchen order. Otherwise it clears the
                /// printed-sticker entries for every item, including nested child items, and then
                /// removes the base order from data.
                /// </summary>
                private void ProcessRemove(IBaseOrderEntity baseOrder)
                {
                    KitchenOrderBuilder kitchenOrderBuilder = data.TryGetKitchenOrderByBaseOrderId(baseOrder.Id);
                    if (kitchenOrderBuilder == null)
                    {
                        return;
                    }

                    foreach (KitchenOrderItemBuilder item in kitchenOrderBuilder.Items!.WithAllChildren())
                    {
                        ClearPrintedStickersForItem(item.BaseOrderItemId);
                    }

                    data.Remove(baseOrder);
                }

                /// <summary>
                /// Uses the current clock rather than a time passed in by the caller. Closed orders
                /// past the obsolescence duration and orders without kitchen products are skipped.
                /// An order that carries SourceOrderInfo is handled as a storno of its source; any
                /// other order gets a new kitchen order.
                /// </summary>
                private void ProcessCreation(IBaseOrderEntity baseOrder)
                {
                    if (IsObsoleteOrder(baseOrder, DateTime.Now))
                    {
                        return;
                    }

                    if (!OrderHasKitchenProducts(baseOrder))
                    {
                        return;
                    }

                    if (baseOrder.SourceOrderInfo != null)
                    {
                        ProcessStorno(baseOrder);
                    }
                    else
                    {
                        CreateNewKitchenOrder(baseOrder);
                    }
                }
            }
        }
    }
}
