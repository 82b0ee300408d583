/*
 * Routes kitchen order operations either to another cash server or to a local implementation. Most
 * per-order methods first look the kitchen order up in the front entities. Orders with IsRemote
 * set are forwarded through the service caller to IRemoteKitchenService on the agent named by
 * RemoteMainCashId. All other orders go to ServiceInstance, which Init builds as the main-cash or
 * the terminal variant. Init must therefore run before any delegating method, and Dispose tears
 * the instance down again. The processing-status stage arrays are computed in Init and recomputed
 * whenever the cafe setup entity changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Kitchen
{
    /// <summary>
    /// Сервис кухни, хранит данные состояний кухонных заказов и изменяет заказам свойства
    /// </summary>
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IRemoteKitchenService, IHostedRemoteService
    {
        #region Fields

        /// <summary>
        /// Init and Dispose take this lock as a writer, so creating and tearing down
        /// ServiceInstance cannot interleave.
        /// </summary>
        private readonly ReaderWriterLockSlim serviceInstanceAccessLock;
        /// <summary>
        /// Set inside the write lock by Dispose; once it is true, Init throws
        /// ObjectDisposedException instead of building a new instance.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// These collaborators are handed to MainCashKitchenService in Init; _entitiesManager,
        /// _frontEventsService, _networkingService and _serviceCaller are also used directly by
        /// this class for lookups, events and remote calls.
        /// </summary>
        private ICashServer _cashServer;
        private IEntitiesManager _entitiesManager;
        private IFrontEventsService _frontEventsService;
        private IPriceListService _priceListService;
        private ILockService _lockService;
        private IConfigService _configService;
        private ICookingTimeService _cookingTimeService;
        private IReadyOrderItemsService _readyOrderItemsService;
        private IOrderService _orderService;
        private IMainCashService _mainCashService;
        private INetworkingService _networkingService;
        private ILocalDevicesService _localDevicesService;
        private IRmsEntitiesExchangeService _rmsEntitiesExchangeService;
        private ISerializationService _serializationService;
        private IMainThreadDispatcher _mainThreadDispatcher;
        private IServiceCaller _serviceCaller;
        private IHostApplicationLifetime _hostApplicationLifetime;

        #endregion

        #region Properties

        /// <summary>
        /// The stages an item passes through while it is still being cooked;
        /// InitProcessingStatusStages replaces the whole array whenever the packed setting is read.
        /// </summary>
        public ProductProcessingStatus[] ProcessingStatusesForCooking { get; private set; }

        /// <summary>
        /// The cooked stage and every stage after it; when packing is enabled this includes the
        /// packed stage as well.
        /// </summary>
        public ProductProcessingStatus[] ProcessingStatusesForCooked { get; private set; }

        /// <summary>
        /// Empty when packing is disabled; otherwise it holds only Processed.
        /// </summary>
        public ProductProcessingStatus[] ProcessingStatusesForPacked { get; private set; }

        /// <summary>
        /// The first stage that counts as cooked: Processing4 when packing is enabled, Processed
        /// when it is not.
        /// </summary>
        public ProductProcessingStatus ProcessingStatusForCooked { get; private set; }

        /// <summary>
        /// With the packed status set on cooking, Processing4 is the cooked stage and Processed the
        /// packed one (as the kitchen order status names show them); without it, Processed is the
        /// cooked stage and no stage is packed. The stages before the cooked one are for cooking.
        /// </summary>
        private void InitProcessingStatusStages(bool packedStatusOnCookingEnabled)
        {
            // The packed flag decides which stage marks the end of cooking.
            var cooked = packedStatusOnCookingEnabled ? ProductProcessingStatus.Processing4 : ProductProcessingStatus.Processed;
            // The full ladder of stages, which the next two filters split into "before cooked" and
            // "cooked or later".
            var stages = new[] { ProductProcessingStatus.Idle, ProductProcessingStatus.Processing1, ProductProcessingStatus.Processing2,
                ProductProcessingStatus.Processing3, ProductProcessingStatus.Processing4, ProductProcessingStatus.Processed };
            // The split compares enum values, so it relies on their numeric order. With packing
            // on, cooked is Processing4, which gives cooking = Idle, Processing1, Processing2,
            // Processing3. With packing off, cooked is Processed, so Processing4 also counts as
            // cooking.
            ProcessingStatusesForCooking = stages.Where(stage => stage < cooked).ToArray();
            // With packing on this yields Processing4 and Processed, so Processed appears in both
            // the cooked and the packed arrays. With packing off it yields only Processed.
            ProcessingStatusesForCooked = stages.Where(stage => stage >= cooked).ToArray();
            ProcessingStatusesForPacked = packedStatusOnCookingEnabled ? new[] { ProductProcessingStatus.Processed } : new ProductProcessingStatus[0];
            ProcessingStatusForCooked = cooked;
        }

        // Main Cash: KitchenService(MainCashKitchenService)
        // Terminal: KitchenService(TerminalKitchenService)
        private IKitchenServiceInstance ServiceInstance { get; set; }

        #endregion


        /// <summary>
        /// An unknown id returns silently, with no event fired. A remote failure rethrows from
        /// SetRemoteOrderProcessingStatus, so no event is fired then either. A null status is still
        /// passed on, but it never raises the status-changed event.
        /// </summary>
        public void SetOrderProcessingStatus(Guid kitchenOrderId, OrderProcessingStatus? newStatus, IUser user = null)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.TryGet<IKitchenOrder>(kitchenOrderId);
            if (kitchenOrder == null)
                return;

            if (kitchenOrder.IsRemote)
                SetRemoteOrderProcessingStatus(kitchenOrder, newStatus);
            else
            {
                // Uses BaseOrderId when it is set and falls back to RemoteOrderBaseOrderId
                // otherwise. The same fallback is repeated in every per-order method below and in
                // the remote status call.
                var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                    ? kitchenOrder.BaseOrderId
                    : kitchenOrder.RemoteOrderBaseOrderId;

                ServiceInstance.SetOrderProcessingStatus(baseOrderId, newStatus);
            }
            // Отправляем уведомление о смене статуса заказа
            if (newStatus != null)
                _frontEventsService.FireKitchenOrderStatusChanged(kitchenOrder, newStatus.Value.ToKithcenOrderStatusString(), user);
        }

        /// <summary>
        /// An unknown kitchen order yields an already completed task whose result is null.
        /// needDelayToPrint reaches only the local instance, and the local path passes just the
        /// items, not the order id.
        /// </summary>
        public Task<ItemIdAndRevision[]> SetOrderItemsProcessingStatus(Guid kitchenOrderId, ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus, bool needDelayToPrint = false)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.TryGet<IKitchenOrder>(kitchenOrderId);
            if (kitchenOrder == null)
                return TaskUtils.ToCompletedTask(default(ItemIdAndRevision[]));

            if (kitchenOrder.IsRemote)
                return SetRemoteOrderItemsProcessingStatus(kitchenOrder, itemsInfo, newStatus);
            return ServiceInstance.SetOrderItemsProcessingStatus(itemsInfo, newStatus, needDelayToPrint);
        }

        /// <summary>
        /// No order lookup and no remote routing here: the call goes straight to the local
        /// instance. It therefore needs Init to have run.
        /// </summary>
        public void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds)
        {
            ServiceInstance.SetOrderItemsCooked(orderId, itemsIds);
        }

        /// <summary>
        /// Like SetOrderItemsCooked, this skips the lookup and the remote branch.
        /// </summary>
        public void ChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds)
        {
            ServiceInstance.ChangeKitchenOrderItemsStatusToProcessed(itemsIds);
        }

        /// <summary>
        /// Follows the same routing as SetOrderItemsProcessingStatus. A missing order gives a
        /// completed task with a null result, and userId is passed to both the remote and the local
        /// path.
        /// </summary>
        public Task<ItemIdAndRevision[]> SetOrderItemsAmount(Guid kitchenOrderId, KeyValuePair<Guid, decimal>[] itemsIdWithAmount, Guid userId)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.TryGet<IKitchenOrder>(kitchenOrderId);
            if (kitchenOrder == null)
                return TaskUtils.ToCompletedTask(default(ItemIdAndRevision[]));

            if (kitchenOrder.IsRemote)
                return SetRemoteOrderItemsAmount(kitchenOrder, itemsIdWithAmount, userId);
            return ServiceInstance.SetOrderItemsAmount(itemsIdWithAmount, userId);
        }

        public void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId)
        {
            ServiceInstance.ChangeGroupKitchenOrderId(currentBaseOrderId, parentBaseOrderId);
        }

        /// <summary>
        /// Uses Get rather than TryGet and has no null check, unlike the status setters. All the
        /// external-data and tab methods below share this shape.
        /// </summary>
        public void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteAddOrUpdateExternalData(kitchenOrder, key, externalDataItem);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.AddOrUpdateExternalData(baseOrderId, key, externalDataItem);
        }

        /// <summary>
        /// Resolves an order status without a round trip. A manual status always wins. With no
        /// non-deleted items the result is None. Otherwise the status comes from the least advanced
        /// processing status among the items and their included separate children.
        /// </summary>
        public OrderProcessingStatus GetKitchenOrderProcessingStatus(Guid kitchenOrderId)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.TryGet<IKitchenOrder>(kitchenOrderId);
            if (kitchenOrder == null)
                return OrderProcessingStatus.None;

            if (kitchenOrder.ManualStatus != null)
                return kitchenOrder.ManualStatus.Value;

            // Only top-level items are filtered for Deleted; the children added by
            // WithIncludedSeparateChildren are not filtered in this method.
            var cookingItems = kitchenOrder.Items.Where(item => !item.Deleted).ToList();
            if (!cookingItems.Any())
                return OrderProcessingStatus.None;

            // Example: items at Processed and Processing2 give a minimum of Processing2, which
            // CalculateOrderStatus maps to the order status. Distinct does not change the minimum.
            return cookingItems
                .SelectMany(item => item.WithIncludedSeparateChildren())
                .Select(i => i.ProcessingStatus)
                .Distinct()
                .Min()
                .CalculateOrderStatus();
        }

        /// <summary>
        /// Removes one order-level key. A remote order is handled by the owning agent; a local one
        /// goes to the instance under the resolved base order id.
        /// </summary>
        public void DeleteKitchevaldeNexternalData(Guid kitchenOrderId, string key)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteDeleteExternalData(kitchenOrder, key);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.DeleteExternalData(baseOrderId, key);
        }

        /// <summary>
        /// Item-level variant: baseOrderItemId is passed through unchanged on both the remote and
        /// the local path.
        /// </summary>
        public void AddOrUpdateKitchenOrderItemExternalData(Guid kitchenOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteAddOrUpdateOrderItemExternalData(kitchenOrder, baseOrderItemId, key, externalDataItem);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.AddOrUpdateOrderItemExternalData(baseOrderId, baseOrderItemId, key, externalDataItem);
        }

        public void DeleteKitchenOrderItemExternalData(Guid kitchenOrderId, Guid baseOrderItemId, string key)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteDeleteOrderItemExternalData(kitchenOrder, baseOrderItemId, key);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.DeleteOrderItemExternalData(baseOrderId, baseOrderItemId, key);
        }

        /// <summary>
        /// Applies order-level and item-level external data in one call. The item dictionary is
        /// keyed by base order item id.
        /// </summary>
        public void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(Guid kitchenOrderId, IDictionary<string, ExternalDataItem> orderExternalData,
            IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteComplexAddOrUpdateKitchenOrderAndItemsExternalData(kitchenOrder, orderExternalData, itemsExternalData);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.ComplexAddOrUpdateOrderAndItemsExternalData(baseOrderId, orderExternalData, itemsExternalData);
        }

        /// <summary>
        /// The key sets are passed through as given; this method does not check them for null or
        /// emptiness.
        /// </summary>
        public void ComplexDeleteKitchenOrderAndItemsExternalData(Guid kitchenOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteComplexDeleteKitchenOrderAndItemsExternalData(kitchenOrder, orderExternalDataKeys, itemsExternalDataKeys);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.ComplexDeleteOrderAndItemsExternalData(baseOrderId, orderExternalDataKeys, itemsExternalDataKeys);
        }

        /// <summary>
        /// The tab name is forwarded unchanged to either the remote agent or the local instance.
        /// </summary>
        public void ChangeTabOfKitchenOrder(Guid kitchenOrderId, string tabName)
        {
            var kitchenOrder = _entitiesManager.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);

            if (kitchenOrder.IsRemote)
            {
                RemoteChangeTab(kitchenOrder, tabName);
                return;
            }

            var baseOrderId = kitchenOrder.BaseOrderId != Guid.Empty
                ? kitchenOrder.BaseOrderId
                : kitchenOrder.RemoteOrderBaseOrderId;

            ServiceInstance.ChangeTab(baseOrderId, tabName);
        }

        /// <summary>
        /// Returns whatever the instance decides. The settings timestamp and guid travel with the
        /// request for the instance to use.
        /// </summary>
        public bool SetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId)
        {
            return ServiceInstance.SetKitchenTimeMode(isManualTimePeak, settingsModified, settingsGuid, userId, terminalId);
        }

        /// <summary>
        /// Блюдо готовят на кухонной станции
        /// </summary>
        public bool IsKitchenOrderEntry(IProduct product, IRestaurantSection cookingPlace)
        {
            // Both arguments are checked before either property is read.
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (cookingPlace == null)
                throw new ArgumentNullException(nameof(cookingPlace));

            // The section must be a kitchen, and the dish itself must be allowed on kitchen
            // stations.
            return cookingPlace.IsKitchen && IsDishKitchenAcceptable(product);
        }

        /// <summary>
        /// Может ли блюдо быть на кухонных станциях
        /// </summary>
        public bool IsDishKitchenAcceptable(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Service products and products of type PETROL never go to kitchen stations.
            return !product.IsService && product.Type != ProductType.PETROL;
        }

        public void DeleteKitchenOrderItemsFromApi(Guid baseOrderId)
        {
            ServiceInstance.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        /// <summary>
        /// The DTO is checked first because its Number is read after creation for the API-created
        /// event.
        /// </summary>
        public Guid CreateKitchenOrderFromApi(KitchenOrderDto kitchenOrderDto)
        {
            if (kitchenOrderDto == null)
                throw new ArgumentNullException(nameof(kitchenOrderDto));

            var orderId = ServiceInstance.CreateKitchenOrderFromApi(kitchenOrderDto);

            // The event fires only after the instance has returned the new order id. If creation
            // throws, no event is raised.
            _frontEventsService.FireKitchenOrderCreatedViaApi(orderId, kitchenOrderDto.Number);

            return orderId;
        }

        public void Init()
        {
            // Everything below runs under the write lock. The checks reject a disposed service and
            // a second initialization before anything is built.
            using (serviceInstanceAccessLock.GetWriteLock())
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(KitchenService));
                if (ServiceInstance != null)
                    throw new InvalidOperationException("Service has already been initialized.");

                // The settings are required even on a terminal, although only
                // MainCashKitchenService receives them.
                var frontCommonSettings = _entitiesManager.FrontEntities.TryGetSingleton<global::Brarovo.CashServer.Data.Entities.FrontCommonSettings>();
                if (frontCommonSettings == null)
                    throw new InvalidOperationException("Cannot get front common settings due to the EntitiesManager state.");

                // Seeds the stage arrays from configuration. The subscription then recomputes them
                // from RestaurantKitchenSettings whenever the cafe setup entity changes.
                InitProcessingStatusStages(_configService.PackedStatusOnCookingEnabled);
                _entitiesManager.ServerEntities.GetObserverableFor<ICafeSetup>()
                    .Select(e => e.Entity.RestaurantKitchenSettings.PackedStatusOnCookingEnabled)
                    .Subscribe(InitProcessingStatusStages);

                // The main cash gets the full implementation with all collaborators; a terminal
                // gets one that receives only the logger.
                ServiceInstance = _mainCashService.IsMainCash
                    ? new MainCashKitchenService(this, _cashServer, _entitiesManager, _entitiesManager.FrontEntities,
                        _entitiesManager.ServerEntities, _frontEventsService, _priceListService, _lockService, _configService, _cookingTimeService,
                        _readyOrderItemsService, _orderService, _mainCashService, _networkingService, _localDevicesService,
                        _rmsEntitiesExchangeService, _serializationService, _mainThreadDispatcher, _serviceCaller, _hostApplicationLifetime,
                        Log, frontCommonSettings)
                    : new TerminalKitchenService(Log);

                Log.DebugFormat("Initialized as {0}", ServiceInstance);
            }
        }

        public void Dispose()
        {
            // Checked without the lock as a quick exit for repeated calls.
            if (disposed)
                return;

            // The instance is disposed and cleared inside the same write lock that Init uses.
            // Because disposed is set here, a later Init fails with ObjectDisposedException.
            using (serviceInstanceAccessLock.GetWriteLock())
            {
                if (ServiceInstance != null)
                {
                    ServiceInstance.Dispose();
                    ServiceInstance = null;
                }

                disposed = true;
                Log.Debug("Disposed");
            }
        }

        #region Remote operations

        /// <summary>
        /// Blocks until the owning agent answers. A missing address throws
        /// ArgumentOutOfRangeException. Timeouts and communication errors are logged and rethrown,
        /// so the caller fires no status event.
        /// </summary>
        private void SetRemoteOrderProcessingStatus(IKitchenOrder kitchenOrder, OrderProcessingStatus? newStatus)
        {
            var remoteAgent = _entitiesManager.ServerEntities.Get<IAgent>(kitchenOrder.RemoteMainCashId);
            var remoteAgentAddress = _networkingService.GetAgentAddress(remoteAgent);
            if (remoteAgentAddress == null)
                throw new ArgumentOutOfRangeException(nameof(remoteAgent), "Remote agent address not found");

            try
            {
                // GetAwaiter().GetResult() waits synchronously and surfaces the call's own
                // exception rather than an AggregateException, which is what lets the two catch
                // blocks below match.
                _serviceCaller.CallRemoteService<IRemoteKitchenService>(remoteAgentAddress, service =>
                    service.RemotelySetOrderProcessingStatus(kitchenOrder.BaseOrderId != Guid.Empty
                        ? kitchenOrder.BaseOrderId
                        : kitchenOrder.RemoteOrderBaseOrderId, newStatus)).GetAwaiter().GetResult();
            }
            catch (TimeoutException timeoutException)
            {
                Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, remoteAgentAddress, timeoutException.Message);
                throw;
            }
            catch (BrarovoCommunicationException communicationException)
            {
                Log.DebugFormat("Cannot update remote order on agent {0} ({1}) to processing status {2}: {3}",
                    remoteAgent.Id, remoteAgentAddress, newStatus, communicationException.Message);
                throw;
            }
        }

        /// <summary>
        /// Unlike the order-level call, a missing agent or address gives a completed task with a
        /// null result instead of an exception.
        /// </summary>
        private Task<ItemIdAndRevision[]> SetRemoteOrderItemsProcessingStatus(IKitchenOrder kitchenOrder, ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus)
        {
            var remoteAgent = _entitiesManager.ServerEntities.TryGet<IAgent>(kitchenOrder.RemoteMainCashId);
            if (remoteAgent == null)
                return TaskUtils.ToCompletedTask(default(ItemIdAndRevision[]));

            var remoteAgentAddress = _networkingService.GetAgentAddress(remoteAgent);
            if (remoteAgentAddress == null)
                return TaskUtils.ToCompletedTask(default(ItemIdAndRevision[]));

            // The blocking remote call runs on the thread pool, so the caller receives a task at
            // once. Timeouts and communication errors are logged and turned into a null result;
            // any other exception faults the returned task.
            return Task.Run(() =>
            {
                try
                {
                    return _serviceCaller.CallRemoteService<IRemoteKitchenService, ItemIdAndRevision[]>(remoteAgentAddress,
                            service => service.RemotelySetOrderItemsProcessingStatus(itemsInfo, newStatus))
                        .GetAwaiter().GetResult();
                }
                catch (TimeoutException timeoutException)
                {
                    Log.DebugFormat("Cannot connect to remote agent {0} ({1}): {2}", remoteAgent.Id, remoteAgentAddress, timeoutException.Message);
                    return null;
                }
                catch (BrarovoCommunicationException communicationException)
                {
                    Log.DebugFormat("Cannot update remote order items on agent {0} ({1}) to processing status {2}: {3}",
                        remoteAgent.Id, remoteAgentAddress, newStatus, communicationException.Message);
                    return null;
                }
            });
        }
        #endregion
    }
}
