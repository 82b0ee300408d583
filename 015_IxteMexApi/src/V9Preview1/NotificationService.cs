/*
 * Turns change feeds from the cash server's entity stores into remotable observables of API-side
 * types for a plugin. Each property reads a typed change stream from ServiceFactory.Instance
 * (front, server or common entities) and moves delivery onto the default Rx scheduler. It then
 * maps each entity through a Projector into its API shape, paired with the change type converted
 * by ToApi. Last, it applies CatchToLog, ForEachSubscription with plugin.AddResource and
 * RemotableForever, in that order. The properties are expression-bodied, so every read builds a
 * new pipeline rather than returning a shared one.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.V9;
using IxteMex.Api.V9Preview1.Data;
using IxteMex.Api.V9Preview1.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9Preview1 {
    [Remoting]
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
        /// <summary>
        /// Delivery orders come from the front entity store. A fresh Projector is made for each
        /// event, so no projection state carries over from one event to the next. Because Select
        /// sits before CatchToLog, errors raised by the source or by CreateFrom travel downstream
        /// into CatchToLog. CatchToLog is given this property's name along with the plugin name.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(DeliveryOrderChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Same chain as DeliveryOrderChanged, but price categories are read from the server entity
        /// store as IClientPriceCategory and projected to IPriceCategory.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServer.Services.Data.IClientPriceCategory>()
            .ObserveOn(Scheduler.Default)
            .Select(e =>
                new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(PriceCategoryChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Discount types are read from the server store under the IBaseDiscountType interface and
        /// projected to IDiscountType.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServer.Services.Data.IBaseDiscountType>()
            .ObserveOn(Scheduler.Default)
            .Select(e =>
                new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(DiscountTypeChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Discount cards come from the server store. ObserveOn runs the projection and every later
        /// step on the default scheduler, not on the thread that raised the change.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServer.Services.Data.IDiscountCard>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Kitchen orders are read from the front store. The source interface and the API interface
        /// are both named IKitchenOrder, so the source type is written fully qualified.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged => ServiceFactory.Instance.FrontEntities
            .GetObserverableFor<CashServer.Services.Data.Kitchen.IKitchenOrder>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(KitchenOrderChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Preliminary orders come from the front store and are fully qualified for the same reason
        /// as kitchen orders, since both sides use the name IPreliminaryOrder.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged => ServiceFactory.Instance.FrontEntities
            .GetObserverableFor<CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// A product stocks container from the front store is projected to an IProductStocksList,
        /// giving one notification for each container change.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged => ServiceFactory.Instance.FrontEntities
            .GetObserverableFor<CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
        
        /// <summary>
        /// Delivery cancel causes are read from the server store, so they follow the server feed
        /// rather than the front one.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServer.Services.Data.IDeliveryCancelCause>()
            .ObserveOn(Scheduler.Default)
            .Select(e =>
                new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Reserves come from the front store as IReserveEntity and are projected to IReserve.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged => ServiceFactory.Instance.FrontEntities
            .GetObserverableFor<CashServer.Services.Data.IReserveEntity>()
            .ObserveOn(Scheduler.Default)
            .Select(e =>
                new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Regions are read from the server store and projected to IRegion.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServer.Services.Data.IRegion>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Cities are read from the server store and projected to ICity.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICity>> CityChanged => ServiceFactory.Instance.ServerEntities
            .GetObserverableFor<CashServer.Services.Data.ICity>()
            .ObserveOn(Scheduler.Default)
            .Select(
                e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Unlike the other properties, street changes arrive as batches from the common entity
        /// store and carry no change type, so subscribers get bare IStreet values. SelectMany
        /// flattens each batch: a batch of three streets yields three separate notifications, and
        /// an empty batch yields none.
        /// </summary>
        public IObservable<IStreet> StreetChanged => ServiceFactory.Instance.CommonEntities.StreetChanges
            .ObserveOn(Scheduler.Default)
            .SelectMany(entities =>
            {
                // One Projector serves the whole batch instead of one per street, so its lifetime
                // matches a single notification from StreetChanges.
                var projector = new Projector();
                return entities.Select(e => projector.CreateFrom(e));
            })
            .CatchToLog(plugin.Name, nameof(StreetChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();
    }
}
