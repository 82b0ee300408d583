/*
 * Exposes change notifications as API-typed observables. They cover orders, delivery, kitchen and
 * preliminary orders, stock lists and reserves, plus reference data: price categories, discount
 * types and cards, delivery cancel causes, regions and cities. Each property reads from
 * ServiceFactory.Instance, using FrontEntities or ServerEntities depending on the entity, and
 * builds the same chain. That chain hops to Scheduler.Default, projects the entity and its event
 * type into an EntityChangedEventArgs, then passes through CatchToLog, ForEachSubscription and
 * RemotableForever. Every property is expression-bodied, so each read builds a fresh chain instead
 * of returning a stored one. All properties share the plugin, Log and CreateUnexpectedException
 * members.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview3.Extensions;
using IxteMex.Api.V9Preview3.Data;

using ApiData = IxteMex.Api.Data;
using ServerData = Brarovo.CashServer.Services.Data;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V9Preview3
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// ObserveOn(Scheduler.Default) comes before Select, so the projection and every later step
        /// run on the default scheduler rather than on the thread that raised the server event. A
        /// new Projector is created per event, so no projector state carries over between
        /// notifications. The nameof label given to CatchToLog follows the property if it is
        /// renamed. A new entity stream should keep this same order of operators.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IOrder>> OrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.Orders.IBaseOrderEntity>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Orders.IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(OrderChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// Same chain as OrderChanged, except that CreateFrom takes a second argument, which is
        /// passed as default for every delivery order event.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IDeliveryOrder>> DeliveryOrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.Deliveries.IDeliveryOrderEntity>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(DeliveryOrderChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// Price categories come from ServerEntities, not FrontEntities. The discount type,
        /// discount card, cancel cause, region and city streams below read from the same source.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IPriceCategory>> PriceCategoryChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IClientPriceCategory>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(PriceCategoryChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IDiscountType>> DiscountTypeChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IBaseDiscountType>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(DiscountTypeChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IDiscountCard>> DiscountCardChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IDiscountCard>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// Both sides name the type IKitchenOrder, and only the ServerData and ApiData aliases keep
        /// the source and result types apart.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Kitchen.IKitchenOrder>> KitchenOrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.Kitchen.IKitchenOrder>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Kitchen.IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(KitchenOrderChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        public IObservable<EntityChangedEventArgs<ApiData.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.PreliminaryOrders.IPreliminaryOrder>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// The server-side type is a stocks container while the API type is a stocks list. The
        /// mapping between them rests entirely on the matching Projector.CreateFrom overload.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.ProductStocks.IProductStocksList>> ProductStocksListChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.ProductStocks.IProductStocksContainer>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.ProductStocks.IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        public IObservable<EntityChangedEventArgs<ApiData.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IDeliveryCancelCause>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// Reserves are read from FrontEntities, even though their API type sits in the Brd
        /// namespace next to the ServerEntities-backed cancel causes, regions and cities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Brd.IReserve>> ReserveChanged => ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.IReserveEntity>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        public IObservable<EntityChangedEventArgs<ApiData.Brd.IRegion>> RegionChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IRegion>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Brd.IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
        /// <summary>
        /// Select runs once per subscription, so with two subscribers to CityChanged each city
        /// event is projected twice. Reading the property twice also yields two separate chains,
        /// each handed on to ForEachSubscription on its own.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Brd.ICity>> CityChanged => ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.ICity>().ObserveOn(Scheduler.Default).Select(e => new EntityChangedEventArgs<ApiData.Brd.ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi())).CatchToLog(plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException).ForEachSubscription(plugin.AddResource).RemotableForever();
    }
}
