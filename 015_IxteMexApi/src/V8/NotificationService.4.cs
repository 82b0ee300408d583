/*
 * Publishes changes to stocks, reserves, regions, cities, streets, clients and several reference
 * types as observables for a plugin, one property per kind. Each getter takes a source stream from
 * the service factory and moves notifications onto the default Rx scheduler. It then projects each
 * internal entity into its API shape with a Projector and passes errors to CatchToLog with the
 * plugin name, the notification name, Log and CreateUnexpectedException. Each subscription is
 * handed to plugin.AddResource and logged, and Finally logs when the stream completes, fails or is
 * disposed. Every read of a property builds a fresh pipeline, so two reads give two independent
 * streams.
 */
extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// Изменения остатков
		/// </summary>
		[UsedImplicitly]
		public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged
		{
			get {
				// Stock changes come from FrontEntities, keyed by the stock container type. Each
				// event's Entity is projected to an IProductStocksList and its EventType is mapped
				// with ToApi, so one source event gives exactly one API event.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
					.ObserveOn(Scheduler.Default)
					.Select(e => new EntityChangedEventArgs<IProductStocksList>(
						new Projector().CreateFrom(e.Entity),
						e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IProductStocksList>, UnexpectedInternalException>(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductStocksListChanged”"))
					.ForEachSubscription(subscription =>
					{
						// The subscription is passed to plugin.AddResource before the subscribe
						// message is logged. The message text mirrors the one in Finally, so
						// subscribe and unsubscribe lines can be paired per plugin in the log.
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductStocksListChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Изменения причины отмены доставки
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged
		{
			get {
				// Delivery cancel causes come from ServerEntities rather than FrontEntities; apart
				// from the source and the element type, the pipeline is the same as for stocks,
				// including a new Projector per event.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
					new EntityChangedEventArgs<IDeliveryCancelCause>(
						new Projector().CreateFrom(e.Entity),
						e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IDeliveryCancelCause>, UnexpectedInternalException>(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliveryCancelCauseChanged”"))
					.ForEachSubscription(subscription =>
					{
						// The same registration and log pairing as for stocks, under the name
						// DeliveryCancelCauseChanged.
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliveryCancelCauseChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Изменения резерва
		/// </summary>
		public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged
		{
			get {
				// Reserves come from FrontEntities, like stocks, and keep the source's change type
				// through ToApi.
				return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
					new EntityChangedEventArgs<IReserve>(
						new Projector().CreateFrom(e.Entity),
						e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IReserve>, UnexpectedInternalException>(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ReserveChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ReserveChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Region changes, published with the same per-event wrapping and error handling as the
		/// entity streams above.
		/// </summary>
		public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged
		{
			get {
				// Regions are read from ServerEntities; each event becomes one
				// EntityChangedEventArgs carrying the projected IRegion.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
					new EntityChangedEventArgs<IRegion>(
						new Projector().CreateFrom(e.Entity),
						e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IRegion>, UnexpectedInternalException>(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RegionChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RegionChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<EntityChangedEventArgs<ICity>> CityChanged
		{
			get {
				// Cities are read from ServerEntities in the same way as regions, one API event
				// per source event.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
					new EntityChangedEventArgs<ICity>(
						new Projector().CreateFrom(e.Entity),
						e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<ICity>, UnexpectedInternalException>(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CityChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CityChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<IStreet> StreetChanged
		{
			get {
				// Unlike the entity streams above, StreetChanges emits batches and carries no
				// change type. SelectMany flattens each batch into separate IStreet notifications,
				// so a batch of three streets yields three items in batch order and an empty batch
				// yields none.
				return ServiceFactory.Instance.CommonEntities.StreetChanges
					.ObserveOn(Scheduler.Default)
					.SelectMany(entities =>
					{
						// One Projector is created per batch and reused for every street in it,
						// whereas the entity streams create one per event.
						var projector = new Projector();
						return entities.Select(e => projector.CreateFrom(e));
					})
					.CatchToLog<IStreet, UnexpectedInternalException>(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “StreetChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “StreetChanged”");
					})
					.RemotableForever();
			}
		}

		public IObservable<IClient> ClientChanged
		{
			get {
				// Customer changes arrive in batches like streets and are flattened into one
				// IClient per entity, with no change type attached.
				return ServiceFactory.Instance.CommonEntities.CustomerChanges
					.ObserveOn(Scheduler.Default)
					.SelectMany(entities =>
					{
						// As with streets, one Projector serves the whole batch.
						var projector = new Projector();
						return entities.Select(e => projector.CreateFrom(e));
					})
					.CatchToLog<IClient, UnexpectedInternalException>(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ClientChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ClientChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Изменения рекламного источника
		/// </summary>
		public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
		{
			get
			{
				// Marketing sources come from ServerEntities and follow the per-event pattern,
				// with MarketingSourceChanged as the name passed to CatchToLog and used in both
				// log lines.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
						            new EntityChangedEventArgs<IMarketingSource>(
							            new Projector().CreateFrom(e.Entity),
							            e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IMarketingSource>, UnexpectedInternalException>(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “MarketingSourceChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “MarketingSourceChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Изменения типов оплат
		/// </summary>
		public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
		{
			get
			{
				// Payment types come from ServerEntities; each change is wrapped with its
				// ToApi-mapped event type, and errors go through CatchToLog under
				// PaymentTypeChanged.
				return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
							new EntityChangedEventArgs<IPaymentType>(
								new Projector().CreateFrom(e.Entity),
								e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IPaymentType>, UnexpectedInternalException>(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “PaymentTypeChanged”"))
					.ForEachSubscription(subscription =>
					{
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “PaymentTypeChanged”");
					})
					.RemotableForever();
			}
		}

		/// <summary>
		/// Изменения типов пожертвований
		/// </summary>
		public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged
		{
			get
			{
				// The fully qualified ServiceFactory here is the same type as the alias used by
				// the other properties. Donation types come from ServerEntities and follow the
				// per-event pattern.
				return Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
					.ObserveOn(Scheduler.Default)
					.Select(e =>
							new EntityChangedEventArgs<IDonationType>(
								new Projector().CreateFrom(e.Entity),
								e.EventType.ToApi()))
					.CatchToLog<EntityChangedEventArgs<IDonationType>, UnexpectedInternalException>(plugin.Name, "DonationTypeChanged", Log, CreateUnexpectedException)
					.Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DonationTypeChanged”"))
					.ForEachSubscription(subscription =>
					{
						// As in every other property, the subscription is handed to the plugin
						// before the subscribe line is logged. The Finally message for
						// DonationTypeChanged closes the pair when the stream ends or is disposed.
						plugin.AddResource(subscription);
						Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DonationTypeChanged”");
					})
					.RemotableForever();
			}
		}
	}
}
