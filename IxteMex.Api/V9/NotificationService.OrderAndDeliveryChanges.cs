/*
 * Publishes change notifications for twelve kinds of order, delivery, discount, stock, reserve and
 * address entities through the V9 API contract. Each property getter builds a fresh Rx chain. The
 * chain takes a typed entity stream from ServiceFactory.Instance, with FrontEntities for six kinds
 * and ServerEntities for the other six. It moves notifications onto the default scheduler and
 * projects each internal entity and event type into the V9 EntityChangedEventArgs. The result then
 * passes through CatchToLog, ForEachSubscription with plugin.AddResource, and RemotableForever.
 * The properties share only the partial class's plugin, Log and CreateUnexpectedException members,
 * and they can be read in any order.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMex.Api.V9.Data;
using Brarovo.CashServer.Services;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Every read composes a new chain, so two reads return two separate observables whose
        /// subscriptions are set up independently.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder>> OrderChanged
        {
            get
            {
                // ObserveOn(Scheduler.Default) hands each notification to the default scheduler,
                // so projection and subscriber callbacks run off the source's thread. Select is
                // placed after it so Projector work runs there too. A new Projector is made for
                // each event. An exception thrown in the selector becomes OnError further down the
                // chain, so it reaches CatchToLog, which gets the plugin name and the property
                // name as context.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(OrderChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
             }
        }

        /// <summary>
        /// Same pipeline shape as OrderChanged, with deliveries as the element type.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder>> DeliveryOrderChanged
        {
            get
            {
                // The source is the FrontEntities stream of IDeliveryOrderEntity, and each event
                // is projected to the API IDeliveryOrder.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(DeliveryOrderChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// First of the streams fed from ServerEntities rather than FrontEntities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory>> PriceCategoryChanged
        {
            get
            {
                // The internal IClientPriceCategory is projected to the API IPriceCategory. The
                // Projector overload is chosen from the entity's static type, so changing the
                // GetObserverableFor type argument changes which conversion runs.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(PriceCategoryChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Discount types follow the same pattern, also sourced from server entities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType>> DiscountTypeChanged
        {
            get
            {
                // Events typed by the base interface IBaseDiscountType are turned into API
                // IDiscountType values.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(DiscountTypeChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Discount card changes, read from ServerEntities like the other discount data.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard>> DiscountCardChanged
        {
            get
            {
                // nameof(DiscountCardChanged) labels anything CatchToLog handles, so renaming the
                // property also renames that label.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Kitchen order changes come from front entities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder>> KitchenOrderChanged
        {
            get
            {
                // Both sides use the simple name IKitchenOrder. Only the fully qualified Brarovo
                // name and the IxteMexApiV9 alias prefix keep source and target apart, so neither
                // qualifier can be shortened.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(KitchenOrderChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Preliminary order changes, sourced from FrontEntities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged
        {
            get
            {
                // As with kitchen orders, source and target share the name IPreliminaryOrder, and
                // the namespaces decide which type is meant.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Stock changes are published under a list type even though the source is a container
        /// type.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList>> ProductStocksListChanged
        {
            get
            {
                // Each IProductStocksContainer event is projected to the API IProductStocksList.
                // The event type is converted separately by ToApi, so the kind of change carries
                // over unchanged.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.ProductStocks.IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Cancellation causes for deliveries, taken from server entities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged
        {
            get
            {
                // The internal IDeliveryCancelCause is projected to the API
                // Brd.IDeliveryCancelCause.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Unlike the other Brd types in this class, reserves come from FrontEntities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve>> ReserveChanged
        {
            get
            {
                // IReserveEntity events map to the API IReserve. Each subscription is handed to
                // plugin.AddResource through ForEachSubscription.
                return ServiceFactory
                    .Instance
                    .FrontEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Region changes, read from ServerEntities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion>> RegionChanged
        {
            get
            {
                // The same chain order applies here: scheduler hop, projection, CatchToLog,
                // subscription registration and RemotableForever.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// City changes complete the set of address streams fed by ServerEntities.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.ICity>> CityChanged
        {
            get
            {
                // ICity exists in both the internal and API namespaces, so the explicit qualifiers
                // on both type arguments are required.
                return ServiceFactory
                    .Instance
                    .ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new IxteMexApiV9::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }
    }
}
