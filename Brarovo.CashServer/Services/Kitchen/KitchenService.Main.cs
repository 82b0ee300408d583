/*
 * Keeps an in-memory kitchen order store in step with front orders while at least one restaurant
 * section is marked as a kitchen, and clears that store when none is. One shared stream of
 * "kitchens exist" transitions gates the order-change feed and three timers: outdated-order
 * cleanup, cooking autostart and automatic product status changes. The same stream rebuilds the
 * cross-group synchronization object on every transition. Most public methods forward directly to
 * the kitchen data, while API calls first turn DTOs into kitchen order builders resolved against
 * server entities. The lock object guards the disposed flag, the replacement of the
 * synchronization object and every call into it.
 */
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading.Tasks;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Services.Kitchen
{
    internal sealed partial class KitchenService
    {
        private sealed partial class MainCashKitchenService : IKitchenServiceInstance
        {
            /// <summary>
            /// Guards the disposed flag, the kitchen time settings update and the synchronization
            /// object, so that object is never replaced or disposed while another thread is using
            /// it.
            /// </summary>
            private readonly object syncObj = new object();

            /// <summary>
            /// All subscriptions are created here and go live at once, so the instance starts
            /// working before the constructor returns and must later be disposed to stop its
            /// timers.
            /// </summary>
            internal MainCashKitchenService(KitchenService kitchenService,
                Core.ICashServer cashServer,
                IEntitiesManager entitiesManager,
                IFrontEntitiesManager frontEntitiesManager,
                IServerEntitiesManager serverEntitiesManager,
                IFrontEventsService frontEventsService,
                IPriceListService priceListService,
                ILockService lockService,
                IConfigService configService,
                ICookingTimeService cookingTimeService,
                IReadyOrderItemsService readyOrderItemsService,
                IOrderService orderService,
                Services.MainCash.IMainCashService mainCashService,
                INetworkingService networkingService,
                ILocalDevicesService localDevicesService,
                IRmsEntitiesExchangeService rmsEntitiesExchangeService,
                ISerializationService serializationService,
                IMainThreadDispatcher mainThreadDispatcher,
                IServiceCaller serviceCaller,
                IHostApplicationLifetime hostApplicationLifetime,
                ILog log,
                FrontCommonSettings frontCommonSettings)
            {
                this.kitchenService = kitchenService;
                this.entitiesManager = entitiesManager;
                this.frontEntitiesManager = frontEntitiesManager;
                this.serverEntitiesManager = serverEntitiesManager;
                this.frontEventsService = frontEventsService;
                this.configService = configService;
                this.mainCashService = mainCashService;
                this.networkingService = networkingService;
                this.localDevicesService = localDevicesService;
                this.rmsEntitiesExchangeService = rmsEntitiesExchangeService;
                this.serializationService = serializationService;
                this.mainThreadDispatcher = mainThreadDispatcher;
                this.serviceCaller = serviceCaller;
                this.log = log;
                this.frontCommonSettings = frontCommonSettings;
                this.hostApplicationLifetime = hostApplicationLifetime;

                // One timestamp feeds both the kitchen data and the cleanup baseline, so the first
                // cleanup waits a full configured period measured from construction.
                var now = DateTime.Now;
                data = new KitchenData(kitchenService, cashServer, frontEntitiesManager, serverEntitiesManager,
                    frontEventsService, priceListService, configService, cookingTimeService, readyOrderItemsService,
                    orderService, log, now);
                previousCleanupTime = now;

                // This subject carries the initial kitchen state. Its value is pushed only at the
                // end of the constructor, after every subscriber below exists, so none of them
                // misses the starting value.
                var kitchensExistSubject = new Subject<bool>();
                // Each restaurant section change re-evaluates the kitchen flag, and
                // DistinctUntilChanged passes only real transitions. For example, the values true,
                // true, false, false come out as true, false. Publish().RefCount() shares one
                // upstream subscription among all the derived streams.
                var kitchensExistObservable = serverEntitiesManager
                    .GetObserverableFor<IRestaurantSection>()
                    .Select(_ => AnyKitchenExists())
                    .Merge(kitchensExistSubject)
                    .DistinctUntilChanged()
                    .Publish()
                    .RefCount();

                // Fires when kitchens appear. Resetting the cleanup baseline here means outdated
                // orders are not purged right after kitchens come back following a long gap.
                var kitchenExistObservable = kitchensExistObservable
                    .Where(a => a)
                    .Do(_ => previousCleanupTime = DateTime.Now)
                    .Publish()
                    .RefCount();

                // Fires when the last kitchen disappears. The cached kitchen data is cleared once
                // per transition, however many streams listen.
                var noKitchensObservable = kitchensExistObservable
                    .Where(a => !a)
                    .Do(_ => data.Clear())
                    .Publish()
                    .RefCount();

                // On each "kitchens appear" event, this subscribes afresh to front order changes
                // and ends that subscription at the next "no kitchens" event. TakeUntil
                // re-subscribes per inner subscription, so the same observable instance can be
                // reused for every cycle.
                var frontOrderCacheSubscription = kitchenExistObservable
                    .SelectMany(frontEntitiesManager
                        .GetObserverableFor<IBaseOrderEntity>()
                        .TakeUntil(noKitchensObservable))
                    .Subscribe(e => data.ApplyChanges(e.Entity, e.EventType));

                // The filter inside reads the cleanup baseline on every tick, so this observable
                // can be created once and still react to later changes of that baseline.
                var deleteOutdatedKitchenOrdersObservable = GetTimeToDeleteOutdatedKitchenOrdersObservable();

                // Cleanup ticks reach DeleteOutdatedKitchenOrders only between a "kitchens appear"
                // and the next "no kitchens" event.
                var periodicOrdersRemovalASubscription = kitchenExistObservable
                    .SelectMany(deleteOutdatedKitchenOrdersObservable
                        .TakeUntil(noKitchensObservable))
                    .Subscribe(DeleteOutdatedKitchenOrders);

                // Lock releases reach the kitchen data whether or not any kitchen exists, because
                // this subscription is not gated by the kitchen flag.
                var releasedLocksSubscription = lockService.ReleasedLocks.Subscribe(data.OnLockReleased);

                // Every distinct transition, including the initial value pushed at the end of the
                // constructor, rebuilds the synchronization object. That initial push is what
                // first assigns it.
                var updateCrossGroupSynchronizationSubscription =
                    kitchensExistObservable.Subscribe(UpdateCrossGroupSynchronization);

                // Cooking autostart is checked every five seconds, and only while kitchens exist.
                var autostartProductsCookingObservable = GetTimeToAutostartProductsCookingObservable();
                var autostartCookingSubscription = kitchenExistObservable
                    .SelectMany(autostartProductsCookingObservable
                        .TakeUntil(noKitchensObservable))
                    .Subscribe(AutostartCooking);

                // Automatic product status changes are checked every second, under the same gating
                // as the other timers.
                var changeKitchenProductsStatusObservable = GetTimeToAutoChangeKitchenProductsStatusObservable();
                var autoChangeKitchenProductsStatusSubscription = kitchenExistObservable
                    .SelectMany(changeKitchenProductsStatusObservable
                        .TakeUntil(noKitchensObservable))
                    .Subscribe(AutoChangeKitchenProductsStatus);

                // Dispose releases all six subscriptions together. The initial push below happens
                // only after they are collected here.
                subscriptions = new CompositeDisposable(
                    frontOrderCacheSubscription,
                    periodicOrdersRemovalASubscription,
                    releasedLocksSubscription,
                    updateCrossGroupSynchronizationSubscription,
                    autostartCookingSubscription,
                    autoChangeKitchenProductsStatusSubscription);

                // Merge keeps running after the subject completes, because the section observable
                // is still active. Completing and disposing the subject therefore only ends the
                // one-off initial value.
                kitchensExistSubject.OnNext(AnyKitchenExists());
                kitchensExistSubject.OnCompleted();
                kitchensExistSubject.Dispose();
            }

            /// <summary>
            /// Idempotent: a second call sees the flag and returns. Taking the lock keeps disposal
            /// from overlapping a rebuild or use of the synchronization object.
            /// </summary>
            public void Dispose()
            {
                lock (syncObj)
                {
                    if (disposed)
                    {
                        return;
                    }

                    subscriptions.Dispose();
                    crossGroupSynchronization.Dispose();
                    disposed = true;
                }
            }

            /// <summary>
            /// False when there are no non-deleted sections, or when none of them is marked as a
            /// kitchen.
            /// </summary>
            private bool AnyKitchenExists()
            {
                return serverEntitiesManager
                    .GetAllNotDeleted<IRestaurantSection>()
                    .Any(section => section.IsKitchen);
            }

            /// <summary>
            /// Возвращает бесконечный наблюдатель, возвращающий значения раз в минуту, но только в тот момент,
            /// когда прошло не менее заданного в настройках промежутка времени.
            /// </summary>
            private IObservable<DateTime> GetTimeToDeleteOutdatedKitchenOrdersObservable()
            {
                // Example: with a 30-minute period and a baseline of 10:00, the 10:29 tick is
                // dropped and the 10:30 tick passes. Cleanup then moves the baseline to 10:30, so
                // the next run is at 11:00. The period is read from the config on every tick, so a
                // changed setting takes effect at the next tick.
                return Ticker.Instance.CreateMinuteElapsedObservable()
                    .Where(signalTime => previousCleanupTime + configService.KitchenSettings.ObsoleteKitchenOrderCleanupPeriod <= signalTime);
            }

            private static IObservable<DateTime> GetTimeToAutostartProductsCookingObservable()
            {
                return Ticker.Instance.CreateFiveSecondsElapsedObservable();
            }

            private static IObservable<DateTime> GetTimeToAutoChangeKitchenProductsStatusObservable()
            {
                return Ticker.Instance.CreateSecondElapsedObservable();
            }

            public void SetOrderProcessingStatus(Guid baseOrderId, OrderProcessingStatus? newStatus)
            {
                data.SetOrderProcessingStatus(baseOrderId, newStatus);
            }

            /// <summary>
            /// Both a null array and a null element throw before the kitchen data is touched. The
            /// work runs synchronously and is wrapped in an already completed task.
            /// </summary>
            public Task<ItemIdAndRevision[]> SetOrderItemsProcessingStatus(
                ItemIdAndRevision[] itemsInfo, ProductProcessingStatus newStatus, bool needDelayToPrint = false)
            {
                if (itemsInfo == null)
                {
                    throw new ArgumentNullException(nameof(itemsInfo));
                }
                if (itemsInfo.Any(itemInfo => itemInfo == null))
                {
                    throw new ArgumentException($"{nameof(itemsInfo)} contains null values", nameof(itemsInfo));
                }

                var result = data.SetOrderItemsProcessingStatus(itemsInfo, newStatus, needDelayToPrint);
                return result.ToCompletedTask();
            }

            /// <summary>
            /// This and the external-data, tab and grouping methods below forward straight to the
            /// kitchen data, without validation or locking at this level.
            /// </summary>
            public void SetOrderItemsCooked(Guid orderId, Guid[] itemsIds)
            {
                data.SetOrderItemsCooked(orderId, itemsIds);
            }

            /// <summary>
            /// Меняет статус на <see cref="OrderProcessingStatus.Processed"/>, если кухонный заказ находится
            /// в статусе <see cref="OrderProcessingStatus.Prepared"/> или <see cref="OrderProcessingStatus.Sent"/>.
            /// Позволяет исправить статус кухонных заказов, которые остались готовыми и не были отправлены
            /// получателям как готовые, из-за багов или сбоев.
            /// </summary>
            public void ChangeKitchenOrderItemsStatusToProcessed(Guid[] itemsIds)
            {
                data.ChangeKitchenOrderItemsStatus(itemsIds);
            }

            public void AddOrUpdateExternalData(Guid baseOrderId, string key, ExternalDataItem externalDataItem)
            {
                data.AddOrUpdateExternalData(baseOrderId, key, externalDataItem);
            }

            public void DeleteExternalData(Guid baseOrderId, string key)
            {
                data.DeleteExternalData(baseOrderId, key);
            }

            public void AddOrUpdateOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
            {
                data.AddOrUpdateOrderItemExternalData(baseOrderId, baseOrderItemId, key, externalDataItem);
            }

            public void DeleteOrderItemExternalData(Guid baseOrderId, Guid baseOrderItemId, string key)
            {
                data.DeleteOrderItemExternalData(baseOrderId, baseOrderItemId, key);
            }

            public void ComplexAddOrUpdateOrderAndItemsExternalData(Guid baseOrderId, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<Guid, IDictionary<string, ExternalDataItem>> itemsExternalData)
            {
                data.ComplexAddOrUpdateOrderAndItemsExternalData(baseOrderId, orderExternalData, itemsExternalData);
            }

            public void ComplexDeleteOrderAndItemsExternalData(Guid baseOrderId, HashSet<string> orderExternalDataKeys, IDictionary<Guid, HashSet<string>> itemsExternalDataKeys)
            {
                data.ComplexDeleteOrderAndItemsExternalData(baseOrderId, orderExternalDataKeys, itemsExternalDataKeys);
            }

            public void ChangeTab(Guid baseOrderId, string tabName)
            {
                data.ChangeTab(baseOrderId, tabName);
            }

            /// <returns>Список обновлённых кухонных позиций.</returns>
            public Task<ItemIdAndRevision[]> SetOrderItemsAmount(KeyValuePair<Guid, decimal>[] itemIdWithAmount, Guid userId)
            {
                // Only a null array throws. An unknown user is not an error: it logs a warning and
                // yields a completed task whose result is null, so callers must allow for a null
                // result.
                if (itemIdWithAmount == null)
                {
                    throw new ArgumentNullException(nameof(itemIdWithAmount));
                }
                var user = serverEntitiesManager.TryGet<IUser>(userId);
                if (user == null)
                {
                    log.WarnFormat("Cannot set amount of order item, user {0} wasn't found. Probably server synchronization is outdated.", userId);
                    return ((ItemIdAndRevision[])null).ToCompletedTask();
                }
                var result = data.SetOrderItemsAmount(itemIdWithAmount, user);
                return result.ToCompletedTask();
            }

            public void ChangeGroupKitchenOrderId(Guid currentBaseOrderId, Guid? parentBaseOrderId)
            {
                data.ChangeGroupKitchenOrderId(currentBaseOrderId, parentBaseOrderId);
            }

            /// <summary>
            /// Применяет полученные настройки кухонного времени.
            /// </summary>
            public bool SetKitchenTimeMode(bool? isManualTimePeak, DateTime settingsModified, Guid settingsGuid, Guid? userId, Guid? terminalId)
            {
                // Returns true even when the received settings are older than the local ones and
                // are ignored.
                SetKitchenTimeModeInternal(isManualTimePeak, settingsModified, settingsGuid, userId, terminalId);

                return true;
            }

            /// <summary>
            /// Does nothing after disposal. The whole compare, save and notify sequence runs under
            /// the lock, so two concurrent updates cannot both pass the revision check.
            /// </summary>
            internal void SetKitchenTimeModeInternal(
                bool? isManualTimePeak,
                DateTime settingsModified,
                Guid settingsGuid,
                Guid? userId,
                Guid? terminalId)
            {
                lock (syncObj)
                {
                    if (disposed)
                    {
                        return;
                    }

                    // The local revision is built from the saved front settings, and the remote
                    // one from the received modification time and Guid.
                    var localRevision = KitchenSettingsRevision.CreateFrom(frontCommonSettings);
                    var remoteRevision = new KitchenSettingsRevision
                    {
                        Modified = settingsModified,
                        Guid = settingsGuid
                    };

                    // The remote settings are applied only when they are strictly newer by
                    // revision order. An equal revision is ignored, so the same settings received
                    // twice are not saved again and fire no events.
                    if (localRevision.CompareTo(remoteRevision) >= 0)
                    {
                        //Локальные настройки не раньше полученных
                        return;
                    }

                    // The old value is captured before it is overwritten, because the event
                    // decision below needs both the old and the new value.
                    var oldIsManualTimePeak = frontCommonSettings.IsManualTimePeak;
                    frontCommonSettings.IsManualTimePeak = isManualTimePeak;
                    frontCommonSettings.KitchenSettingsModified = settingsModified;
                    frontCommonSettings.KitchenSettingsGuid = settingsGuid;
                    // The new values are saved before any event is fired, so event handlers
                    // observe the settings that were just applied.
                    frontCommonSettings.Save();

                    // Events go out only on a real change and only when both ids are present. For
                    // example, null to true fires a manual-time event, and true to null fires a
                    // schedule event.
                    if (oldIsManualTimePeak != isManualTimePeak && userId != null && terminalId != null)
                    {
                        TryFireCookingTimeChanged(isManualTimePeak, oldIsManualTimePeak, userId.Value, terminalId.Value);
                    }
                }
            }

            public void DeleteKitchenOrderItemsFromApi(Guid baseOrderId)
            {
                DeleteKitchenOrderItems(baseOrderId);
            }

            /// <summary>
            /// The returned id is the newly generated kitchen order id, not the BaseOrderId taken
            /// from the DTO.
            /// </summary>
            public Guid CreateKitchenOrderFromApi(KitchenOrderDto kitchenOrder)
            {
                var order = GetKitchenOrderFromApi(kitchenOrder);
                AddKitchenOrderAndStartCookingIfRequired(order);

                return order.Id;
            }

            private KitchenOrderBuilder GetKitchenOrderFromApi(KitchenOrderDto order)
            {
                // Unknown referenced entities become typed FaultExceptions for the service caller.
                // A null OrderTypeId or WaiterId is allowed and stays null, but the table is
                // always required.
                // An order a plug-in sends is external; it is no delivery order and no remote copy.
                var kitchenOrder = new KitchenOrderBuilder(Guid.NewGuid(), true, false, Guid.Empty, Guid.Empty, 0)
                {
                    BaseOrderId = order.BaseOrderId,
                    Number = order.Number,
                    OrderType = order.OrderTypeId == null ? null : serverEntitiesManager.TryGet<IOrderType>(order.OrderTypeId.Value) ??
                                throw FaultException<EntityNotFound>(new EntityNotFound { EntityId = order.OrderTypeId.Value },
                                    $"{typeof(IOrderType)} with id {order.OrderTypeId} not found."),
                    Table = serverEntitiesManager.TryGet<ITable>(order.TableId) ??
                            throw FaultException<EntityNotFound>(new EntityNotFound { EntityId = order.TableId },
                                $"{typeof(ITable)} with id {order.TableId} not found."),
                    Waiter = order.WaiterId == null ? null : serverEntitiesManager.TryGet<IUser>(order.WaiterId.Value) ??
                             throw FaultException<EntityNotFound>(new EntityNotFound { EntityId = order.WaiterId.Value },
                                 $"{typeof(IUser)} with id {order.WaiterId} not found."),
                    OrderOpenTime = order.OrderOpenTime,
                    InitialGuestsCount = order.InitialGuestsCount,
                    ActualGuestsCount = order.ActualGuestsCount,
                    CookingPriority = order.CookingPriority,
                    IsTopCookingPriority = order.IsTopCookingPriority,
                    ExternalNumber = order.ExternalNumber,
                    TabName = order.TabName,
                    OriginName = order.OriginName,
                };
                // Items are converted after the order fields are resolved. Any lookup failure
                // throws before anything is added to the kitchen data.
                kitchenOrder.Items.AddRange(GetKitchenOrderItemsFromApi(order.Items));

                return kitchenOrder;
            }

            /// <summary>
            /// The cooking places, cooking place types and products are taken from the server
            /// entities; an unknown cooking place, type, main product or schema throws, while an
            /// unknown modifier product is skipped. The DTO carries no course and no permission to
            /// change the cooked amount, so both keep their defaults.
            /// </summary>
            private IEnumerable<KitchenOrderCookingItemBuilder> GetKitchenOrderItemsFromApi(IEnumerable<IKitchenOrderCookingItemDto> items)
            {
                // GetAll is used instead of GetAllNotDeleted, so deleted sections, types and
                // products still resolve. ToDictionary throws on a duplicate id, and an id missing
                // from these dictionaries throws KeyNotFoundException when it is indexed below.
                var cookingPlaces = serverEntitiesManager.GetAll<IRestaurantSection>().ToDictionary(x => x.Id);
                var cookingPlaceTypes = serverEntitiesManager.GetAll<ICookingPlaceType>().ToDictionary(x => x.Id);
                var products = serverEntitiesManager.GetAll<IProduct>().ToDictionary(x => x.Id);

                // Results are materialized into a list, so all lookups run and can fail inside
                // this call rather than later, when the items are enumerated.
                var converted = new List<KitchenOrderCookingItemBuilder>();
                foreach (var item in items)
                {
                    KitchenOrderCookingItemBuilder builder;
                    // Only two item kinds are handled. Anything that is not a product item goes to
                    // the cast below, which throws InvalidCastException for any other DTO type.
                    if (item is KitchenOrderProductItemDto product)
                    {
                        // Each item gets a fresh Guid as its kitchen id. The BaseOrderItemId from
                        // the DTO links it back to the order item.
                        var productBuilder = new KitchenOrderProductItemBuilder(Guid.NewGuid(), product.BaseOrderItemId,
                            cookingPlaces[product.CookingPlaceId], cookingPlaceTypes[product.CookingPlaceTypeId], products[product.ProductId], false)
                        {
                            ItemSaleEventId = product.ItemSaleEventId,
                            ItemCookingEventId = product.ItemCookingEventId,
                            Amount = product.Amount
                        };
                        productBuilder.Modifiers.AddRange(GetKitchenOrderModifierItemsFromApi(product.Modifiers, cookingPlaces, cookingPlaceTypes, products));
                        builder = productBuilder;
                    }
                    else
                    {
                        var compound = (KitchenOrderCompoundItemDto)item;
                        var compoundBuilder = new KitchenOrderCompoundItemBuilder(Guid.NewGuid(), compound.BaseOrderItemId,
                            cookingPlaces[compound.CookingPlaceId], cookingPlaceTypes[compound.CookingPlaceTypeId],
                            serverEntitiesManager.Get<IModifierSchema>(compound.ModifierSchemaId))
                        {
                            PrimaryComponent = GetKitchenOrderCompoundItemComponentFromApi(compound.PrimaryComponent, cookingPlaces, cookingPlaceTypes, products),
                            SecondaryComponent = compound.SecondaryComponent == null
                                ? null
                                : GetKitchenOrderCompoundItemComponentFromApi(compound.SecondaryComponent, cookingPlaces, cookingPlaceTypes, products)
                        };
                        compoundBuilder.CommonModifiers.AddRange(GetKitchenOrderModifierItemsFromApi(compound.CommonModifiers, cookingPlaces, cookingPlaceTypes, products));
                        builder = compoundBuilder;
                    }

                    // These fields are common to both item kinds, so they are set once on the
                    // shared builder type after the kind-specific construction.
                    builder.PrintTime = item.PrintTime;
                    builder.ServeGroupNumber = item.ServeGroupNumber;
                    builder.OrderRank = item.OrderRank;
                    builder.GuestName = item.GuestName;
                    builder.FastCode = item.FastCode;
                    // The comment DTO is copied into a new kitchen comment object, keeping both
                    // its text and its deleted flag.
                    builder.Comment = item.Comment == null ? null : new KitchenOrderProductItemComment(item.Comment.Comment, item.Comment.Deleted);
                    builder.ProductSize = item.ProductSizeId == null ? null : serverEntitiesManager.Get<IProductSize>(item.ProductSizeId.Value);
                    // The builder's own current amount is passed back in, so the amount stays as
                    // set above. The cooking time comes from the DTO, and the current local time
                    // is stamped on the update.
                    builder.Update(builder.GetAmount(), null, item.CookingTime, DateTime.Now, false);
                    // Imported items always start from the default processing data. The DTO's
                    // processing state is not carried over.
                    builder.SetProcessingData(KitchenItemProcessingData.Default);
                    converted.Add(builder);
                }

                return converted;
            }

            private IEnumerable<KitchenOrderModifierItemBuilder> GetKitchenOrderModifierItemsFromApi(
                IEnumerable<KitchenOrderModifierItemDto> modifiers,
                IReadOnlyDictionary<Guid, IRestaurantSection> cookingPlaces,
                IReadOnlyDictionary<Guid, ICookingPlaceType> cookingPlaceTypes,
                IReadOnlyDictionary<Guid, IProduct> products)
            {
                var converted = new List<KitchenOrderModifierItemBuilder>();
                // Only the product is checked up front: a modifier with an unknown product is
                // dropped without notice. An unknown cooking place or type is not filtered and
                // still throws when it is indexed.
                foreach (var kitchenOrderModifierItemDto in modifiers.Where(kmi => products.ContainsKey(kmi.ProductId)))
                {
                    var builder = new KitchenOrderModifierItemBuilder(
                        Guid.NewGuid(),
                        kitchenOrderModifierItemDto.BaseOrderItemId,
                        cookingPlaces[kitchenOrderModifierItemDto.CookingPlaceId],
                        cookingPlaceTypes[kitchenOrderModifierItemDto.CookingPlaceTypeId],
                        kitchenOrderModifierItemDto.IsSeparate,
                        new CompoundOrderRank(kitchenOrderModifierItemDto.OrderRank.Item1, kitchenOrderModifierItemDto.OrderRank.Item2),
                        products[kitchenOrderModifierItemDto.ProductId])
                    {
                        AmountIndependentOfParentAmount = kitchenOrderModifierItemDto.AmountIndependentOfParentAmount,
                        IsHidden = kitchenOrderModifierItemDto.IsHidden,
                        ItemSaleEventId = kitchenOrderModifierItemDto.ItemSaleEventId,
                        ItemCookingEventId = kitchenOrderModifierItemDto.ItemCookingEventId,
                        Amount = kitchenOrderModifierItemDto.Amount
                    };
                    // The DTO's cooking time is kept; the modifier is not deleted and carries no course
                    // of its own.
                    builder.Update(kitchenOrderModifierItemDto.Amount, null, kitchenOrderModifierItemDto.CookingTime, DateTime.Now, false);
                    builder.SetProcessingData(KitchenItemProcessingData.Default);
                    converted.Add(builder);
                }

                return converted;
            }

            private KitchenCompoundItemComponentBuilder GetKitchenOrderCompoundItemComponentFromApi(
                KitchenOrderCompoundItemComponentDto component,
                IReadOnlyDictionary<Guid, IRestaurantSection> cookingPlaces,
                IReadOnlyDictionary<Guid, ICookingPlaceType> cookingPlaceTypes,
                IReadOnlyDictionary<Guid, IProduct> products)
            {
                // A null component throws here. The caller guards the optional secondary component
                // before calling.
                if (component == null)
                {
                    throw new ArgumentNullException(nameof(component));
                }

                // Unlike items and modifiers, a component keeps the id sent in the DTO instead of
                // getting a new Guid. An unknown product id throws when the dictionary is indexed.
                var converted = new KitchenCompoundItemComponentBuilder(component.BaseCompoundItemComponentId)
                {
                    Dish = products[component.ProductId],
                    Amount = component.Amount,
                    ItemSaleEventId = component.ItemSaleEventId,
                    ItemCookingEventId = component.ItemCookingEventId,
                };
                // Component modifiers follow the same rule as the other modifiers: those with an
                // unknown product are dropped.
                converted.Modifiers.AddRange(GetKitchenOrderModifierItemsFromApi(component.Modifiers, cookingPlaces, cookingPlaceTypes, products));

                return converted;
            }

            /// <summary>
            /// This and the next two methods call the current synchronization object under the
            /// lock, so it cannot be swapped or disposed while a call is being started.
            /// </summary>
            public IAsyncResult GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int rmsServerRevision)
            {
                lock (syncObj)
                {
                    return crossGroupSynchronization.GetUpdatedOrders(kitchenClientRevision,
                        synchronizationSessionId, rmsServerRevision);
                }
            }

            public IAsyncResult GetUpdatedSettings(KitchenSettingsRevision kitchenClientRevision, RequestProperties requestProperties)
            {
                lock (syncObj)
                {
                    return crossGroupSynchronization.GetUpdatedSettings(kitchenClientRevision, requestProperties);
                }
            }

            public SynchronizationSessionInfo ConnectToSynchronizationSession(
                Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos)
            {
                lock (syncObj)
                {
                    return crossGroupSynchronization.ConnectToSynchronizationSession(
                        kitchenServerId, entityCheckInfos);
                }
            }

            /// <summary>
            /// Runs on every kitchen flag transition. The old object is disposed before its
            /// replacement is created, so the two never run side by side, and the flag is passed to
            /// Create.
            /// </summary>
            private void UpdateCrossGroupSynchronization(bool kitchensExist)
            {
                lock (syncObj)
                {
                    if (disposed)
                    {
                        return;
                    }

                    if (crossGroupSynchronization != null)
                    {
                        crossGroupSynchronization.Dispose();
                    }
                    crossGroupSynchronization = CrossGroupSynchronization.Create(kitchensExist, this, log,
                        mainThreadDispatcher, networkingService, serviceCaller, localDevicesService,
                        rmsEntitiesExchangeService, entitiesManager, frontEntitiesManager, serverEntitiesManager,
                        configService, serializationService, mainCashService, hostApplicationLifetime);
                }
            }

            /// <summary>
            /// Local orders are cleaned outside the lock and remote ones inside it. The baseline
            /// moves to the tick time only after both steps succeed; if either step throws, the
            /// baseline stays and the next eligible tick tries again.
            /// </summary>
            private void DeleteOutdatedKitchenOrders(DateTime signalTime)
            {
                data.DeleteOutdatedKitchenOrders(signalTime);
                lock (syncObj)
                {
                    crossGroupSynchronization.DeleteOutdatedRemoteKitchenOrders(signalTime);
                }
                previousCleanupTime = signalTime;
            }

            private void DeleteKitchenOrderItems(Guid baseOrderId)
            {
                data.DeleteKitchenOrderItems(baseOrderId);
            }

            /// <summary>
            /// Orders coming from the API go through the same add-and-autostart path as any other
            /// kitchen order.
            /// </summary>
            private void AddKitchenOrderAndStartCookingIfRequired(KitchenOrderBuilder kitchenOrder)
            {
                data.AddKitchenOrderAndStartCookingIfRequired(kitchenOrder);
            }

            private void AutostartCooking(DateTime signalTime)
            {
                data.StartCookingIfRequired(signalTime);
            }

            private void AutoChangeKitchenProductsStatus(DateTime signalTime)
            {
                // Timer-driven status changes ask the kitchen data to fire the automatic front
                // event.
                data.ChangeKitchenProductsStatusIfRequired(signalTime, fireAutoFrontEvent: true);
            }

            /// <summary>
            /// Отправляет события об изменении настроек кухонного времени, если необходимо.
            /// </summary>
            private void TryFireCookingTimeChanged(bool? newIsManualTimePeak, bool? currentIsManualTimePeak, Guid userId, Guid terminalId)
            {
                // Both the user and the terminal must resolve. A missing one logs a warning in its
                // lookup method, and no event is sent at all.
                var user = GetUser(userId);
                if (user == null)
                {
                    return;
                }

                var terminal = GetTerminal(terminalId);
                if (terminal == null)
                {
                    return;
                }

                //Если settings.IsManualTimePeak стал true или false
                if (newIsManualTimePeak.HasValue)
                {
                    frontEventsService.FireManualCookingTimeChanged(user, terminal, newIsManualTimePeak.Value);
                }

                //Если settings.IsManualTimePeak стал null, значит оно было true или false
                if (currentIsManualTimePeak.HasValue && !newIsManualTimePeak.HasValue)
                {
                    frontEventsService.FireCookingTimeModeBySchedule(user, terminal);
                }
            }

            /// <summary>
            /// The warning text names the manual-time event even when the caller was going to send
            /// the schedule event.
            /// </summary>
            private IUser GetUser(Guid userId)
            {
                var user = serverEntitiesManager.TryGet<IUser>(userId);
                if (user == null)
                {
                    log.WarnFormat("Cannot send 'manualCookingTimeChanged' event, user {0} wasn't found. Probably server synchronization is outdated.", userId);
                }

                return user;
            }

            private ITerminal GetTerminal(Guid terminalId)
            {
                var terminal = serverEntitiesManager.TryGet<ITerminal>(terminalId);
                if (terminal == null)
                {
                    log.WarnFormat("Cannot send 'manualCookingTimeChanged' event, terminal {0} wasn't found. Probably server synchronization is outdated.", terminalId);
                }

                return terminal;
            }

            private sealed partial class CrossGroupSynchronization : ICrossGroupSynchronization
            {
                /// <summary>
                /// Order synchronization is held as a client/server pair, and settings
                /// synchronization as a second pair typed by RemoteKitchenSettings and
                /// KitchenSettingsRevision.
                /// </summary>
                private readonly OrdersSynchronizationClient ordersClient;
                private readonly OrdersSynchronizationServer ordersServer;
                private readonly
                    Sync.StateSynchronizationClient<
                        IRemoteKitchenService,
                        RemoteKitchenSettings,
                        KitchenSettingsRevision>
                    settingsClient;
                private readonly
                    Sync.StateSynchronizationServer<
                        RemoteKitchenSettings,
                        KitchenSettingsRevision>
                    settingsServer;
                /// <summary>
                /// A single subscription is kept alongside the clients and servers.
                /// </summary>
                private readonly IDisposable subscription;
            }
        }
    }
}
