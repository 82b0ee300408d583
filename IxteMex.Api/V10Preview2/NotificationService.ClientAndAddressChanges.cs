/*
 * Relays change notifications from the cash server's entity stores to a plugin. Each property
 * getter builds a new pipeline on every read. The pipeline takes a store stream, moves delivery to
 * the default scheduler, turns each internal entity into an API object through a fresh Projector,
 * and logs failures through CatchToLog. It also logs unsubscription in Finally, passes each
 * subscription to plugin.AddResource, and applies RemotableForever last. Eight properties emit
 * single entity changes with an event type mapped by ToApi. The street and client properties
 * flatten batches into bare items. All of them share the class's plugin and Log members.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV10::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	/// <summary>
	/// Сервис получения нотификаций об изменениях в бизнес-сущностях.
	/// </summary>
	/// <seealso cref="IxteMex.Api.V10Preview2.INotificationService" />
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// Reads discount type changes from ServerEntities. Two reads of this property give two
		/// independent pipelines, and each subscription is registered with the plugin separately.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged
		{
			get
			{
				// ObserveOn(Scheduler.Default) runs the rest of the chain, plugin handlers
				// included, on the Rx default scheduler rather than on the thread that raised the
				// change. CatchToLog comes after Select, so an exception thrown while projecting
				// an entity is also caught, logged with the plugin name and the notification name,
				// and passed through CreateUnexpectedException. Finally sits after it, so the
				// unsubscribed message is written on completion, on error, or on disposal.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountTypeChanged”"))
					.ForEachSubscription(subscription =>
					{
						// Each new subscription is handed to the plugin before the subscribed
						// message is logged, so a failing AddResource means no subscribed log
						// entry is written.
						plugin.AddResource(subscription);

						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountTypeChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged
		{
			get
			{
				// Same chain as for discount types, but over discount cards from ServerEntities.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountCardChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);

						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountCardChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged
		{
			get
			{
				// Preliminary orders come from FrontEntities, not ServerEntities. Only the source
				// store differs, and the rest of the chain matches the server-entity properties.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
					.CatchToLog(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PreliminaryOrderChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);

						Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PreliminaryOrderChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged
		{
			get
			{
				// The internal stream carries IProductStocksContainer entities.
				// Projector.CreateFrom maps each one to the API's IProductStocksList, so the
				// exposed type name differs from the source type.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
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

		public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged
		{
			get
			{
				// Delivery cancel causes are read from ServerEntities and wrapped with the event
				// type converted by ToApi.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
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

		public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged
		{
			get
			{
				// Reserve changes come from FrontEntities as IReserveEntity and are projected to
				// the API's IReserve.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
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

		public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged
		{
			get
			{
				// Region changes from ServerEntities, same chain as the other single-entity
				// notifications.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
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

		public IObservable<EntityChangedEventArgs<ICity>> CityChanged
		{
			get
			{
				// City changes from ServerEntities, same chain as RegionChanged.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities
					.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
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

		/// <summary>
		/// Unlike the properties above, this emits bare IStreet objects with no
		/// EntityChangedEventArgs wrapper. A subscriber receives the changed street but no event
		/// type.
		/// </summary>
		public IObservable<IStreet> StreetChanged
		{
			get
			{
				// StreetChanges yields collections, and SelectMany flattens them. For example, a
				// batch of three streets produces three OnNext calls in batch order, while an
				// empty batch produces none.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities
						.StreetChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							// One Projector is created per batch and reused for every street in
							// it, rather than one per item as in the single-entity properties.
							var projector = new Projector();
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

		/// <summary>
		/// Customer changes from CommonEntities are flattened and projected to IClient exactly as
		/// streets are, again without an event type.
		/// </summary>
		public IObservable<IClient> ClientChanged
		{
			get
			{
				return Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities
						.CustomerChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							// One Projector per batch, shared by every customer in that batch.
							var projector = new Projector();
							return entities.Select(e => projector.CreateFrom(e));
						})
						.CatchToLog(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
						.Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ClientChanged”"))
						.ForEachSubscription(subscription =>
						{
							// As with the other notifications, the subscription is registered with
							// the plugin first and only then logged.
							plugin.AddResource(subscription);

							Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ClientChanged”");
						})
						.RemotableForever();
			}
		}
	}
}
