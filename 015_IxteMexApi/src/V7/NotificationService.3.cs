/*
 * Builds the change-notification streams that a plugin can subscribe to through this service. Each
 * property takes a change stream from the server, front or common entity stores, moves delivery
 * onto the default scheduler and projects each internal entity into its API-facing type with a
 * Projector. It then wraps the pipeline so that failures, subscriptions and unsubscriptions are
 * logged under the plugin's name, and each subscription is registered with the plugin through
 * AddResource. Every getter access builds a new pipeline; the shared state is the plugin, Log and
 * the ServiceFactory entity stores. Entity streams carry an event type converted with ToApi, while
 * street and client streams carry projected entities only.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IDeliveryCancelCause = IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IClient = IxteMexApiV7::IxteMex.Api.Data.Brd.IClient;
using ICity = IxteMexApiV7::IxteMex.Api.Data.Brd.ICity;
using IDiscountCard = IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard;
using IKitchenOrder = IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IPreliminaryOrder = IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IProductStocksList = IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList;
using IRegion = IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion;
using IReserve = IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve;
using IStreet = IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {

        #region Notifications

        /// <summary>
        /// Source is ServerEntities; each event becomes an EntityChangedEventArgs holding the
        /// projected card and the event type converted by ToApi. A new Projector is created per
        /// event, so no projection state carries over between events.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged {
            get {
                // ObserveOn comes before Select, so the projection and every later step run on the
                // default scheduler rather than on the thread that raised the change.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDiscountCard>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IDiscountCard>, UnexpectedInternalException>(plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Finally runs once the sequence ends, whether by completion, by an error
                        // passing through CatchToLog above, or by the subscriber disposing.
                        // Because it sits after CatchToLog, this message is logged after any
                        // failure has been handled there.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DiscountCardChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // Runs for each new subscription. The subscription is handed to the plugin
                        // through AddResource before the subscribe message is logged, which ties
                        // it to the plugin's resources.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DiscountCardChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Same pipeline as DiscountCardChanged, but the source is FrontEntities and the projected
        /// type is the API kitchen order.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged {
            get {
                // The internal kitchen order interface is named in full because IKitchenOrder here
                // is aliased to the API type.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IKitchenOrder>, UnexpectedInternalException>(plugin.Name, nameof(KitchenOrderChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Logged by Finally when the subscription ends or the stream terminates,
                        // naming the plugin and this notification.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(KitchenOrderChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // Each subscriber of this property gets its own subscription, and each one
                        // is added to the plugin separately.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(KitchenOrderChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Preliminary orders come from FrontEntities; the internal type is spelled out because
        /// IPreliminaryOrder is aliased to the API interface.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged {
            get {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IPreliminaryOrder>, UnexpectedInternalException>(plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Runs after CatchToLog, so a failed projection still produces this
                        // unsubscribe line.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PreliminaryOrderChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PreliminaryOrderChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The source type differs from the API type: IProductStocksContainer events are projected
        /// into IProductStocksList, and the Projector overload is selected by the entity's static
        /// type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged {
            get {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IProductStocksContainer>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductStocksList>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductStocksList>, UnexpectedInternalException>(plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // The message names ProductStocksListChanged, so the log shows the API
                        // name rather than the container type.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductStocksListChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // Registration with the plugin happens before the debug message, so the
                        // subscription is held even if logging fails.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductStocksListChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Delivery cancel causes come from ServerEntities, as do discount cards, regions and
        /// cities; the other entity streams read FrontEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged {
            get {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IDeliveryCancelCause>, UnexpectedInternalException>(plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Logged whether the stream ended by error, completion or disposal.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryCancelCauseChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryCancelCauseChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Reserves are observed as IReserveEntity from FrontEntities and projected into the API
        /// IReserve.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged {
            get {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IReserveEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IReserve>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IReserve>, UnexpectedInternalException>(plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // The interpolated name comes from nameof, so it stays in step with the
                        // property name.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ReserveChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // AddResource receives the subscription object produced for this
                        // subscriber only.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ReserveChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Regions follow the same per-event projection as the other ServerEntities streams.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged {
            get {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRegion>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IRegion>, UnexpectedInternalException>(plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Logged once per subscription when it ends.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RegionChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RegionChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Cities come from ServerEntities and are wrapped with the converted event type like the
        /// other entity streams.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICity>> CityChanged {
            get {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ICity>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ICity>, UnexpectedInternalException>(plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Runs after CatchToLog has dealt with any error from the projection.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CityChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // Each subscription is registered with the plugin before it is logged.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CityChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Unlike the entity streams, StreetChanges emits collections of streets and carries no
        /// event type. SelectMany flattens each batch, so a batch of three streets produces three
        /// separate IStreet notifications, and an empty batch produces none.
        /// </summary>
        public IObservable<IStreet> StreetChanged {
            get {
                return ServiceFactory.Instance.CommonEntities.StreetChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities => {
                        // One Projector serves every street in the batch, unlike the entity
                        // streams, which create one per event.
                        var projector = new Data.Projector();
                        // The projection is lazy; SelectMany enumerates it, so CreateFrom runs for
                        // each street as the batch is flattened.
                        return entities.Select(e => projector.CreateFrom(e));
                    })
                    .CatchToLog<IStreet, UnexpectedInternalException>(plugin.Name, nameof(StreetChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Ends the same way as the entity streams; a failing projection inside a
                        // batch reaches CatchToLog and then this Finally.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StreetChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        // Logged after the subscription has been added to the plugin.
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StreetChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Clients are read from CustomerChanges in CommonEntities and projected batch by batch
        /// into the API IClient type, one notification per customer.
        /// </summary>
        public IObservable<IClient> ClientChanged {
            get {
                return ServiceFactory.Instance.CommonEntities.CustomerChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities => {
                        // One Projector is shared across the batch, as in StreetChanged.
                        var projector = new Data.Projector();
                        return entities.Select(e => projector.CreateFrom(e));
                    })
                    .CatchToLog<IClient, UnexpectedInternalException>(plugin.Name, nameof(ClientChanged), Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Unsubscription is logged under ClientChanged even though the source is
                        // CustomerChanges.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ClientChanged)}”");
                    })
                    .ForEachSubscription(subscription => {
                        // As with every other stream here, the subscription is added to the
                        // plugin's resources when it is created.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ClientChanged)}”");
                    })
                    .RemotableForever();
            }
        }

        #endregion
    }
}
