/*
 * Exposes change notifications for delivery, discount, pricing, kitchen, order, stock, reserve and
 * address entities as observables of API-level types. Every property is expression-bodied, so each
 * read builds a fresh Rx pipeline over the cash server's entity change stream. Each pipeline moves
 * notifications onto the default scheduler, projects the internal entity into its API shape,
 * routes errors through CatchToLog, registers each subscription with the plugin through
 * AddResource, and finishes with RemotableForever. The plugin field, Log and
 * CreateUnexpectedException are shared with the other parts of this partial class.
 */
extern alias IxteMexApiV8;
using UnexpectedInternalException = IxteMexApiV8::IxteMex.Api.Exceptions.UnexpectedInternalException;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;

using CashServerData = Brarovo.CashServer.Services.Data;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Front-entity source: the delivery projection passes
        /// default(Maybe&lt;ICustomerEntity&gt;) as its customer argument, so no customer entity is
        /// looked up or attached here. Because the getter builds a new chain on every read, two
        /// reads give two independent observables, each adding its own resource per subscription.
        /// The order of operators matters: ObserveOn comes before Select, so projection work runs
        /// on Scheduler.Default rather than on the thread that raised the change. CatchToLog comes
        /// after Select, so an exception thrown while projecting reaches it as an error and is
        /// reported with the plugin name and this property's name.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged =>
            ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.Deliveries.IDeliveryOrderEntity>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDeliveryOrder>(
                    new Data.Projector().CreateFrom(e.Entity, default(Maybe<CashServerData.ICustomerEntity>)), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDeliveryOrder>, UnexpectedInternalException>(
                    plugin.Name, nameof(DeliveryOrderChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Server-entity source: client price categories are projected with a fresh Projector per
        /// event. The event type is carried across through ToApi so subscribers can tell what kind
        /// of change occurred.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IClientPriceCategory>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IPriceCategory>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IPriceCategory>, UnexpectedInternalException>(
                    plugin.Name, nameof(PriceCategoryChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Server-entity source: each IBaseDiscountType change becomes an IDiscountType
        /// notification, paired with its event type converted through ToApi.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IBaseDiscountType>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDiscountType>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDiscountType>, UnexpectedInternalException>(
                    plugin.Name, nameof(DiscountTypeChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Discount cards come from ServerEntities, like price categories and discount types, not
        /// from FrontEntities. nameof keeps the name handed to CatchToLog in step with the property
        /// if it is renamed.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IDiscountCard>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDiscountCard>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDiscountCard>, UnexpectedInternalException>(
                    plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Kitchen orders are read from FrontEntities. Each change is projected into the API
        /// IKitchenOrder with its event type converted through ToApi.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged =>
            ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.Kitchen.IKitchenOrder>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IKitchenOrder>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IKitchenOrder>, UnexpectedInternalException>(
                    plugin.Name, nameof(KitchenOrderChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Preliminary orders come from FrontEntities, and each one is mapped on its own by a new
        /// Projector instance.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged =>
            ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.PreliminaryOrders.IPreliminaryOrder>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IPreliminaryOrder>, UnexpectedInternalException>(
                    plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// The internal source type is a stock container, and the projection turns it into an
        /// IProductStocksList. A single notification therefore describes the whole container, not a
        /// single product.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged =>
            ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.ProductStocks.IProductStocksContainer>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IProductStocksList>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IProductStocksList>, UnexpectedInternalException>(
                    plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Delivery cancel causes are reference data from ServerEntities. They follow the same
        /// projection, error-reporting and resource-registration chain as the other properties.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IDeliveryCancelCause>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IDeliveryCancelCause>, UnexpectedInternalException>(
                    plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Reserves are watched through FrontEntities. AddResource ties each subscription to the
        /// plugin, so it is tracked as one of the plugin's resources.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged =>
            ServiceFactory.Instance.FrontEntities.GetObserverableFor<CashServerData.IReserveEntity>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IReserve>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IReserve>, UnexpectedInternalException>(
                    plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Regions come from ServerEntities and are projected one event at a time.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.IRegion>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<IRegion>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<IRegion>, UnexpectedInternalException>(
                    plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Cities come from ServerEntities and follow the same pipeline shape as regions.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ICity>> CityChanged =>
            ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashServerData.ICity>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<ICity>(
                    new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<ICity>, UnexpectedInternalException>(
                    plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        /// <summary>
        /// Unlike the other properties, this one reads CommonEntities.StreetChanges, which delivers
        /// collections of streets rather than EntityChangedEventArgs. The result carries only the
        /// projected IStreet, with no event type. SelectMany flattens each collection, so a batch
        /// of three streets yields three separate IStreet notifications in the batch's order, and
        /// an empty batch yields none.
        /// </summary>
        public IObservable<IStreet> StreetChanged =>
            ServiceFactory.Instance.CommonEntities.StreetChanges
                .ObserveOn(Scheduler.Default)
                .SelectMany(entities =>
                {
                    // One Projector serves every street in a batch, instead of one per item as in
                    // the per-entity properties above.
                    var projector = new Data.Projector();
                    // The projection is lazy and runs as SelectMany enumerates the batch, so a
                    // failure on any street surfaces inside the pipeline and reaches CatchToLog.
                    return entities.Select(e => projector.CreateFrom(e));
                })
                .CatchToLog<IStreet, UnexpectedInternalException>(
                    plugin.Name, nameof(StreetChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();
    }
}
