/*
 * Publishes nine change notifications to a plugin, each one a property getter that wraps an
 * entity-change stream from the cash server's ServiceFactory in an Rx pipeline. Each pipeline
 * moves delivery onto the default scheduler and projects the internal entity into a V10 API type
 * with a new Projector, converting the event type with ToApi. It then passes failures to
 * CatchToLog, logs unsubscription in Finally and hands each subscription to plugin.AddResource
 * before RemotableForever wraps the result. All properties share plugin and Log. Extern aliases
 * keep the V10 and V10Preview2 assemblies apart, because both define IxteMex.Api namespaces.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

  using System;
  using System.Linq;
  using System.Reactive.Concurrency;
  using System.Reactive.Linq;

  using log4net;

  using Brarovo.CashServer.Services.Data.Deliveries;
  using IxteMexApiV10::IxteMex.Api.Data.Common;
  using IxteMexApiV10::IxteMex.Api.Exceptions;
  using IxteMex.Api.Extensions;
  using Brarovo.Framework.Common;
  using IxteMex.Api.V10Preview2.Data;
  using IxteMex.Api.V10Preview2.Extensions;

  using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
  using CashData = Brarovo.CashServer.Services.Data;
  using Assortment = IxteMexApiV10::IxteMex.Api.Data.Assortment;
  using Orders = IxteMexApiV10::IxteMex.Api.Data.Orders;

  internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
  {
    #region ProductScaleChanged

    /// <summary>
    /// Emits one EntityChangedEventArgs for each product scale change that ServerEntities reports,
    /// carrying the projected API entity and the converted event type.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.IProductScale>> ProductScaleChanged
    {
      // Each read builds a new pipeline and caches nothing, so two reads give two independent
      // observables, and each of their subscriptions is registered with the plugin.
      get
      {
        // ObserveOn(Scheduler.Default) runs the projection and the subscriber's handlers on the Rx
        // default scheduler rather than on the thread that raised the change. Operators placed
        // before it would still run on the raising thread.
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IProductScale>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.IProductScale>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductScaleChanged”"))
            .ForEachSubscription(subscription =>
            {
              // The subscription is stored only by handing it to plugin.AddResource. Finally,
              // placed earlier in the chain, logs the unsubscribe message when Rx ends the
              // sequence, after an error or on disposal.
              plugin.AddResource(subscription);
              // This message is logged after AddResource, so it appears only once the subscription
              // has been registered.
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductScaleChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region MeasuringUnitChanged

    /// <summary>
    /// Same shape as ProductScaleChanged, but for measuring units. Only the source and API entity
    /// types and the notification name in CatchToLog and the log messages differ.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.IMeasuringUnit>> MeasuringUnitChanged
    {
      get
      {
        // The literal passed to CatchToLog and used in the log messages equals the property name,
        // as in every region here. Keep all three in step when renaming.
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IMeasuringUnit>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.IMeasuringUnit>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "MeasuringUnitChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “MeasuringUnitChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “MeasuringUnitChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region ProductSizeChanged

    /// <summary>
    /// Publishes product size changes from ServerEntities in the same way as the other assortment
    /// notifications.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.IProductSize>> ProductSizeChanged
    {
      get
      {
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IProductSize>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.IProductSize>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductSizeChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductSizeChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region ProductTagChanged

    /// <summary>
    /// Publishes product tag changes. The Projector.CreateFrom overload is picked by the
    /// CashData.IProductTag entity type.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.IProductTag>> ProductTagChanged
    {
      get
      {
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IProductTag>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.IProductTag>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "ProductTagChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region ProductTagGroupChanged

    /// <summary>
    /// Publishes product tag group changes. The overload picked for CashData.IProductTagGroup must
    /// return an Assortment.IProductTagGroup, or the Select will not compile.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.IProductTagGroup>> ProductTagGroupChanged
    {
      get
      {
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IProductTagGroup>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.IProductTagGroup>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "ProductTagGroupChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagGroupChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagGroupChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region CompoundItemTemplateChanged

    /// <summary>
    /// The source and API types differ here: changes to CashData.IModifierSchema entities are
    /// published as Assortment.ICompoundItemTemplate, through the CreateFrom overload that takes a
    /// modifier schema.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Assortment.ICompoundItemTemplate>> CompoundItemTemplateChanged
    {
      get
      {
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IModifierSchema>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Assortment.ICompoundItemTemplate>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region RemovalTypeChanged

    /// <summary>
    /// Removal types belong to the Orders namespace of the V10 API, but their changes still come
    /// from ServerEntities.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Orders.IRemovalType>> RemovalTypeChanged
    {
      get
      {
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IRemovalType>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Orders.IRemovalType>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RemovalTypeChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RemovalTypeChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion

    #region DeliveryOrderChanged

    /// <summary>
    /// Unlike the other notifications, this one reads FrontEntities and watches
    /// IDeliveryOrderEntity.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Orders.IDeliveryOrder>> DeliveryOrderChanged
    {
      get
      {
        // CreateFrom gets a second argument, default(Maybe<ICustomerEntity>), so no customer
        // entity is given to the projection of a delivery order.
        return
          ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default(Maybe<CashData.ICustomerEntity>)), e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”"))
            .ForEachSubscription(subscription =>
              {
                // The subscription is registered in the same way as in the ServerEntities-based
                // notifications, despite the different source.
                plugin.AddResource(subscription);
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
              }
            )
            .RemotableForever();
      }
    }

    #endregion

    #region PriceCategoryChanged

    /// <summary>
    /// Client price categories from ServerEntities are published under the API's
    /// Orders.IPriceCategory type. The change lies in the type name only; the pipeline has the same
    /// shape as the others.
    /// </summary>
    public IObservable<EntityChangedEventArgs<Orders.IPriceCategory>> PriceCategoryChanged
    {
      get
      {
        // CreateUnexpectedException is passed to CatchToLog here as in every region, so errors
        // raised by this pipeline are handled the same way as those of the other notifications.
        return
          ServiceFactory.Instance.ServerEntities.GetObserverableFor<CashData.IClientPriceCategory>()
            .ObserveOn(Scheduler.Default)
            .Select(e => new EntityChangedEventArgs<Orders.IPriceCategory>(
              new Projector().CreateFrom(e.Entity),
              e.EventType.ToApi()))
            .CatchToLog(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PriceCategoryChanged”"))
            .ForEachSubscription(subscription =>
            {
              plugin.AddResource(subscription);
              Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PriceCategoryChanged”");
            })
            .RemotableForever();
      }
    }

    #endregion
  }
}
