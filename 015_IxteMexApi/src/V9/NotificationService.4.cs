/*
 * Exposes change notifications from the service factory's entity stores to a plugin as observables
 * of API-side types. Each property builds a fresh pipeline every time it is read. That pipeline
 * moves delivery onto Scheduler.Default, projects each source entity with a Projector, routes
 * errors through CatchToLog under the property's name, logs the end of a subscription in Finally,
 * registers each subscription with the plugin and ends with RemotableForever. Most streams wrap
 * the projected entity in EntityChangedEventArgs with the event type converted by ToApi, while the
 * street and client streams flatten batches of changed entities into single items with no event
 * type. The class derives from MarshalByRefObject, so callers in another application domain work
 * with it by reference.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using IDiscountCard = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard;
using IClient = IxteMexApiV9::IxteMex.Api.Data.Brd.IClient;
using ICity = IxteMexApiV9::IxteMex.Api.Data.Brd.ICity;
using IDeliveryCancelCause = IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IMarketingSource = IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource;
using IRegion = IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion;
using IReserve = IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve;
using IReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
using IStreet = IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet;

namespace IxteMex.Api.V9
{
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>Дисконтная карта была добавлена в систему или обновлена</summary>
		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged =>
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(DiscountCardChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DiscountCardChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Runs once for each subscription to this stream, receiving that
							   // subscription; it is handed to plugin.AddResource before the
							   // subscribed message is written.
							   plugin.AddResource(subscription);

							   // Because the getter builds a new pipeline on every read, each
							   // subscription writes its own subscribed line, which pairs with the
							   // unsubscribed line from Finally when that subscription ends.
							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DiscountCardChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Предварительный счет был добавлен в систему или обновлен</summary>
		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged =>
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(PreliminaryOrderChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PreliminaryOrderChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Preliminary orders come from FrontEntities rather than
							   // ServerEntities, but registration and logging follow the same
							   // steps as for discount cards.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PreliminaryOrderChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Изменен остаток на складе</summary>
		public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged =>
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(ProductStocksListChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductStocksListChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // The source type is the stocks container, while subscribers
							   // receive the IProductStocksList that Projector.CreateFrom builds
							   // from it.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductStocksListChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Причина отмены доставки была обновлена или добавлена</summary>
		public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged =>
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(DeliveryCancelCauseChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryCancelCauseChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Select sits before CatchToLog, so an exception thrown by the
							   // Projector while converting a delivery cancel cause reaches
							   // CatchToLog as an error, in the same way as an error from the
							   // source stream.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryCancelCauseChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Резерв был добавлен в систему или обновлен</summary>
		public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged =>
			ServiceFactory.Instance.FrontEntities.GetObserverableFor<IReserveEntity>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(ReserveChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ReserveChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Reserves are observed as IReserveEntity from FrontEntities, a
							   // separate type from the API's IReserve that subscribers receive.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ReserveChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Регион был добавлен в систему или обновлен</summary>
		public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged =>
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(RegionChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RegionChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // ObserveOn(Scheduler.Default) comes first in the chain, so
							   // projection, error handling and this registration run on the
							   // default scheduler rather than on the thread that raised the
							   // region change.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RegionChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Город был добавлен в систему или обновлен</summary>
		public IObservable<EntityChangedEventArgs<ICity>> CityChanged =>
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(CityChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CityChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // City changes follow the same chain as region changes, and both
							   // come from ServerEntities; only the entity type and the name
							   // passed to CatchToLog and the log lines differ.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CityChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Улица была добавлена в систему или обновлена</summary>
		public IObservable<IStreet> StreetChanged =>
			ServiceFactory.Instance.CommonEntities.StreetChanges.ObserveOn(Scheduler.Default)
						   .SelectMany(entities =>
						   {
							   // One Projector serves every entity in this batch, whereas the
							   // EntityChangedEventArgs streams create a new Projector for each
							   // event.
							   var projector = new Projector();
							   // Each changed street in the batch becomes a separate notification,
							   // and an empty batch produces none; subscribers get only the
							   // street, with no add-or-update flag.
							   return entities.Select(e => projector.CreateFrom(e));
						   })
						   .CatchToLog(plugin.Name, nameof(StreetChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(StreetChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Registration happens once per subscription, not once per batch,
							   // so all street batches delivered to one subscriber share a single
							   // registered resource.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(StreetChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Гость был добавлен в систему или обновлен</summary>
		public IObservable<IClient> ClientChanged =>
			ServiceFactory.Instance.CommonEntities.CustomerChanges.ObserveOn(Scheduler.Default)
						   .SelectMany(entities =>
						   {
							   // Created once per customer batch and captured by the lazy Select
							   // below, so it lives only while SelectMany enumerates that batch.
							   var projector = new Projector();
							   // CreateFrom runs for each customer as SelectMany enumerates the
							   // sequence, so a projection failure partway through a batch is
							   // raised after the earlier customers in that batch have already
							   // been delivered.
							   return entities.Select(e => projector.CreateFrom(e));
						   })
						   .CatchToLog(plugin.Name, nameof(ClientChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ClientChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Like the street stream, this one registers a single resource per
							   // subscription, however many customer batches arrive through it.
							   plugin.AddResource(subscription);

							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ClientChanged)}”");
						   })
						   .RemotableForever();

		/// <summary>Рекламный источник был добавлен в систему или обновлен</summary>
		public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged =>
			ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>().ObserveOn(Scheduler.Default)
						   .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						   .CatchToLog(plugin.Name, nameof(MarketingSourceChanged), Log, CreateUnexpectedException)
						   .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(MarketingSourceChanged)}”"))
						   .ForEachSubscription(subscription =>
						   {
							   // Marketing sources come from ServerEntities and use the same
							   // per-event projection as regions and cities.
							   plugin.AddResource(subscription);

							   // Using nameof keeps these log lines and the CatchToLog label
							   // matched to the property name if the property is renamed.
							   Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(MarketingSourceChanged)}”");
						   })
						   .RemotableForever();
	}
}
