/*
 * Exposes change notifications as observables of API types for discount types, discount cards,
 * preliminary orders, product stock lists, delivery cancel causes, reserves, regions, cities,
 * streets and clients. Each property reads a change stream from the cash server's ServiceFactory
 * and moves delivery onto Scheduler.Default. It then maps each internal entity to its API
 * counterpart through Data.Projector and passes the result through CatchToLog with the plugin
 * name, the property name, Log and CreateUnexpectedException. A ForEachSubscription callback hands
 * the subscription to plugin.AddResource and logs it, while a Finally step logs the end. Because
 * the properties are expression-bodied, every read builds a fresh pipeline and nothing is cached
 * between reads; the class derives from MarshalByRefObject, so it can be used by reference across
 * application domain boundaries.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  using System;
  using System.Linq;
  using System.Reactive.Concurrency;
  using System.Reactive.Linq;

  using log4net;

  using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
  using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
  using IxteMex.Api.Extensions;
  using IxteMex.Api.V10Preview1.Extensions;

  internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
  {
    /// <summary>
    /// Discount type changes come from ServerEntities, and e.EventType.ToApi() carries the kind of
    /// change into the API event. A new Projector is created for every event inside Select. Rx
    /// routes an exception thrown in the Select lambda to OnError, so CatchToLog, placed after
    /// Select, receives mapping failures as well as errors from the source.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType>> DiscountTypeChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.DiscountTypeChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.DiscountTypeChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the subscription as one of the plugin's resources, so whatever the plugin
          // later does with its resources also applies to this subscription.
          plugin.AddResource(subscription);
          // Both the subscribed and the unsubscribed messages take the property name from nameof,
          // so the two lines can be matched in the log. Rx runs Finally on completion, on error
          // and on disposal of the subscription, so the unsubscribed line is written in each of
          // those cases.
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.DiscountTypeChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Follows the same steps as DiscountTypeChanged for IDiscountCard changes from ServerEntities.
    /// The internal and API interfaces share a name but live in different namespaces, and the
    /// CreateFrom overload is chosen at compile time from the static type of e.Entity.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard>> DiscountCardChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.DiscountCardChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.DiscountCardChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Runs inside the subscription callback, before the subscribed message is logged.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.DiscountCardChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Unlike the discount streams, preliminary orders are read from FrontEntities rather than
    /// ServerEntities. The remaining steps match the other entity streams.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.PreliminaryOrderChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.PreliminaryOrderChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Same resource registration as the other streams, keyed to this plugin.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.PreliminaryOrderChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// The source entity type is IProductStocksContainer, while subscribers receive
    /// IProductStocksList, so Projector.CreateFrom converts a container into a list. Changes are
    /// read from FrontEntities.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList>> ProductStocksListChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.ProductStocksListChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.ProductStocksListChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers this subscription with the plugin like every other notification here.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.ProductStocksListChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Delivery cancel causes come from ServerEntities and follow the same select, catch, finally
    /// and subscribe chain as the other entity streams.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.DeliveryCancelCauseChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.DeliveryCancelCauseChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the subscription before logging it, as in the other streams.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.DeliveryCancelCauseChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Reserves are read from FrontEntities as IReserveEntity and projected to the API IReserve
    /// type.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve>> ReserveChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.ReserveChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.ReserveChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Keeps the reserve subscription among the plugin's resources.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.ReserveChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Region changes come from ServerEntities, and the event type is mapped with ToApi as in the
    /// other entity streams.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion>> RegionChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.RegionChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.RegionChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the region subscription with the plugin.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.RegionChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// City changes come from ServerEntities and use the same pipeline shape as RegionChanged.
    /// </summary>
    public IObservable<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity>> CityChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
        .ObserveOn(Scheduler.Default)
        .Select(e => new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity>(
          new Data.Projector().CreateFrom(e.Entity),
          e.EventType.ToApi()))
        .CatchToLog<EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity>, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.CityChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.CityChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the city subscription with the plugin.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.CityChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Differs from the entity streams above: StreetChanges emits collections of streets and
    /// carries no event type. Subscribers receive bare IStreet values with no indication of the
    /// kind of change. SelectMany flattens each batch, so a batch of three streets yields three
    /// separate notifications, and an empty batch yields none.
    /// </summary>
    public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet> StreetChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.StreetChanges
        .ObserveOn(Scheduler.Default)
        .SelectMany(entities =>
        {
          // One Projector is shared by every street in a batch, rather than one per event as in
          // the entity streams.
          var projector = new Data.Projector();
          // The LINQ Select is lazy, so CreateFrom runs for each element only as SelectMany
          // enumerates it. Rx forwards an exception raised during that enumeration to OnError,
          // where CatchToLog receives it.
          return entities.Select(e => projector.CreateFrom(e));
        })
        .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.StreetChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.StreetChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the street subscription with the plugin.
          plugin.AddResource(subscription);
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.StreetChanged)}”");
        })
        .RemotableForever();

    /// <summary>
    /// Reads from CustomerChanges and exposes the results under the API name IClient. Like
    /// StreetChanges, it emits batches that are flattened into single items without an event type.
    /// </summary>
    public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient> ClientChanged =>
      Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.CustomerChanges
        .ObserveOn(Scheduler.Default)
        .SelectMany(entities =>
        {
          // A single Projector serves the whole customer batch.
          var projector = new Data.Projector();
          // Each customer entity is projected on demand while SelectMany walks the batch.
          return entities.Select(e => projector.CreateFrom(e));
        })
        .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IClient, UnexpectedInternalException>(
          plugin.Name,
          nameof(this.ClientChanged),
          Log,
          CreateUnexpectedException)
        .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(this.ClientChanged)}”"))
        .ForEachSubscription(subscription =>
        {
          // Registers the client subscription with the plugin, as every other property in this
          // class does.
          plugin.AddResource(subscription);
          // Logged after registration, so a failure in AddResource would surface before this
          // message is written.
          Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(this.ClientChanged)}”");
        })
        .RemotableForever();
    }
}
