/*
 * Exposes change notifications for discount cards, preliminary orders, product stocks, delivery
 * cancel causes, reserves, regions, cities, streets, clients and marketing sources as observables
 * that plugins subscribe to. Every property getter builds a fresh Rx pipeline over a source taken
 * from ServiceFactory.Instance. Each pipeline moves delivery to Scheduler.Default and projects the
 * internal entity into its API type with a Projector. It is then wrapped with logging for errors,
 * subscription and unsubscription. The subscription passed to the ForEachSubscription callback is
 * handed to the plugin through plugin.AddResource, and plugin.Name is read while the getter builds
 * the chain, so the plugin field shared with the rest of the partial class must be set before any
 * getter is read. Eight streams carry the change type alongside the entity, while the street and
 * client streams emit bare projected entities flattened from batches.
 */
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using log4net;

using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using IxteMex.Api.V10.Data;
using IxteMex.Api.V10.Extensions;

using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using ProductStocksContainer = Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer;
using ProductStocksList = IxteMex.Api.Data.ProductStocks.IProductStocksList;
using DeliveryCancelCauseEntity = Brarovo.CashServer.Services.Data.IDeliveryCancelCause;
using DeliveryCancelCause = IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using ReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
using Reserve = IxteMex.Api.Data.Brd.IReserve;
using RegionEntity = Brarovo.CashServer.Services.Data.IRegion;
using Region = IxteMex.Api.Data.Brd.IRegion;
using CityEntity = Brarovo.CashServer.Services.Data.ICity;
using MarketingSourceEntity = Brarovo.CashServer.Services.Data.IMarketingSource;
using MarketingSource = IxteMex.Api.Data.Brd.IMarketingSource;

#pragma warning disable 618

namespace IxteMex.Api.V10
{
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		#region Notification of discount cards changes

		/// <summary>
		/// Each read of this property builds and returns a new pipeline rather than a cached one,
		/// so two reads give two independent chains over the same ServerEntities source.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged
		{
			get
			{
				// ObserveOn moves each notification to Scheduler.Default, so the projection and
				// every step after it run there rather than on the thread that raised the change.
				// CatchToLog comes after Select, so an exception thrown while projecting an entity
				// also reaches it, tagged with the plugin name and the notification name.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new
							EntityChangedEventArgs<IDiscountCard>
								(new Projector().CreateFrom(e.Entity),
								e.EventType.ToApi())
					)
					.CatchToLog(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
					.Finally((() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountCardChanged”")))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						// Finally runs when the sequence completes, fails or its subscription is
						// disposed, and that is what writes the matching unsubscribed line for
						// this message.
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountCardChanged”");
					})
					.RemotableForever();
			}
		}
		#endregion Notification of discount cards changes

		#region Notification of preliminary orders changes

		/// <summary>
		/// Предварительный заказ изменился
		/// </summary>
		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged
		{
			get
			{
				// Reads from FrontEntities rather than ServerEntities; otherwise the chain matches
				// the discount card stream, with a new Projector created for each event.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new
							EntityChangedEventArgs<IPreliminaryOrder>
								(new Projector().CreateFrom(e.Entity),
								 e.EventType.ToApi())
					)
					.CatchToLog(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
					.Finally((() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PreliminaryOrderChanged”")))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PreliminaryOrderChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of preliminary orders changes

		#region Notification of product stocks changes

		/// <summary>
		/// Продуктовый склад изменился
		/// </summary>
		public IObservable<EntityChangedEventArgs<ProductStocksList>> ProductStocksListChanged
		{
			get
			{
				// The internal stocks container entity is projected to the API product stocks list
				// type, and its event type is converted with ToApi like the other entity streams.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<ProductStocksContainer>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<ProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductStocksListChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductStocksListChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of product stocks changes

		#region Notification of delivery cancel causes changes

		public IObservable<EntityChangedEventArgs<DeliveryCancelCause>> DeliveryCancelCauseChanged
		{
			get
			{
				// DeliveryCancelCauseEntity and DeliveryCancelCause are aliases from the usings
				// for two interfaces with the same name, one internal and one API, and the Select
				// maps from the first to the second.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<DeliveryCancelCauseEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<DeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryCancelCauseChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryCancelCauseChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of delivery cancel causes changes

		#region Notification of reservation changes

		public IObservable<EntityChangedEventArgs<Reserve>> ReserveChanged
		{
			get
			{
				// Reserves come from FrontEntities, as preliminary orders and product stocks do;
				// the other streams with an event type read ServerEntities.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<ReserveEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<Reserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ReserveChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ReserveChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of reservation changes

		#region Notification of Region changes

		public IObservable<EntityChangedEventArgs<Region>> RegionChanged
		{
			get
			{
				// Same chain as the other ServerEntities streams, mapping the aliased internal
				// region interface to the API region interface.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<RegionEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<Region>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RegionChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RegionChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of Region changes

		#region Notification of City changes

		public IObservable<EntityChangedEventArgs<ICity>> CityChanged
		{
			get
			{
				// Cities come from ServerEntities; the internal interface is aliased as CityEntity
				// and projected to ICity.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<CityEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CityChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CityChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of City changes

		#region Notification of Street changes

		public IObservable<IStreet> StreetChanged
		{
			get
			{
				// StreetChanges emits batches of street entities rather than change events, so no
				// event type is carried and each item is emitted as a bare IStreet.
				return ServiceFactory.Instance.CommonEntities.StreetChanges
					.ObserveOn(Scheduler.Default)
					.SelectMany(entities =>
					{
						// One Projector serves the whole batch instead of one per item.
						var projector = new Projector();
						// SelectMany flattens the batch: a batch of three streets becomes three
						// separate notifications, and an empty batch emits nothing.
						return entities.Select(e => projector.CreateFrom(e));
					})
					.CatchToLog(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “StreetChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “StreetChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of Street changes

		#region Notification of Client changes

		public IObservable<Api.Data.Brd.IClient> ClientChanged
		{
			get
			{
				// Customer changes also arrive in batches and are flattened the same way, with one
				// Projector per batch; the result type is spelled Api.Data.Brd.IClient.
				return ServiceFactory.Instance.CommonEntities.CustomerChanges
					.ObserveOn(Scheduler.Default)
					.SelectMany(entities =>
					{
						var projector = new Projector();
						return entities.Select(e => projector.CreateFrom(e));
					})
					.CatchToLog(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ClientChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ClientChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of Client changes

		#region Notification of Marketing Source changes

		public IObservable<EntityChangedEventArgs<MarketingSource>> MarketingSourceChanged
		{
			get
			{
				// Marketing sources come from ServerEntities and follow the same chain, mapping
				// the aliased internal interface to the API MarketingSource interface.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<MarketingSourceEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<MarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “MarketingSourceChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “MarketingSourceChanged”");
					})
					.RemotableForever();
			}
		}

		#endregion Notification of Marketing Source changes
	}
}
