/*
 * Exposes twelve change streams, each an observable of EntityChangedEventArgs for one API entity
 * type, built on the change observables from ServiceFactory.Instance: orders, delivery, kitchen
 * and preliminary orders, product stocks and reserves come from FrontEntities, and price
 * categories, discount types, discount cards, delivery cancel causes, regions and cities come from
 * ServerEntities. Every getter builds the same chain. ObserveOn moves delivery to
 * Scheduler.Default. Select projects each entity with a fresh Data.Projector and maps its event
 * type through ToApi. CatchToLog, ForEachSubscription with plugin.AddResource, and
 * RemotableForever are then applied, so each stream depends on the shared plugin, Log and
 * CreateUnexpectedException members.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview2.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V9Preview2 {
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
		/// <summary>
		/// Each read of this property builds a new pipeline, so two reads give two independent
		/// streams, each subscribing to the source separately.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged {
			get {
				// ObserveOn comes before Select, so the projection runs on Scheduler.Default
				// rather than on the thread that raised the change.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "OrderChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		/// <summary>
		/// The source here is the delivery order entity stream, which is separate from the base
		/// order stream behind OrderChanged.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged {
			get {
				// The customer argument is passed as the default Maybe value, so each delivery
				// order is projected from the entity alone, with no customer entity.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDeliveryOrder>(new Data.Projector().CreateFrom(e.Entity, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		/// <summary>
		/// Price categories come from ServerEntities rather than FrontEntities.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged {
			get {
				// CatchToLog is placed after Select, so an exception thrown by the projection
				// reaches it through OnError just as a source error would.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IPriceCategory>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged {
			get {
				// The string passed to CatchToLog matches the property name and labels this stream
				// together with plugin.Name, so it should change if the property is renamed.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDiscountType>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged {
			get {
				// Each subscription is passed to plugin.AddResource through ForEachSubscription,
				// so every subscriber's chain is registered with the shared plugin.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDiscountCard>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged {
			get {
				// The source type is the kitchen order entity from the Kitchen data namespace,
				// projected to the API IKitchenOrder.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "KitchenOrderChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged {
			get {
				// Preliminary orders are read from FrontEntities and projected like the other
				// front entity streams.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		/// <summary>
		/// The published element type, IProductStocksList, differs from the entity type observed
		/// here, IProductStocksContainer, so the projection converts the container entity into the
		/// list type.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged {
			get {
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IProductStocksList>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged {
			get {
				// Delivery cancel causes come from ServerEntities, unlike the delivery orders
				// above, which come from FrontEntities.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged {
			get {
				// Reserve entities come from FrontEntities, and each change is projected with a
				// Projector created for that event.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IReserve>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged {
			get {
				// Regions and cities below share the same ServerEntities chain and differ only in
				// the entity type and the label given to CatchToLog.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IRegion>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<ICity>> CityChanged {
			get {
				// A new Data.Projector is created for each event rather than kept across events,
				// so no projector state carries over from one change to the next.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<ICity>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
					.ForEachSubscription(plugin.AddResource)
					.RemotableForever();
			}
		}
	}
}
