/*
 * Exposes assortment, removal-type, delivery-order and price-category changes to a plugin as
 * observable streams of API-shaped event arguments. Every property builds the same chain: take the
 * internal entity stream, move delivery onto the default scheduler, project each entity and its
 * event type into the API types, route errors through CatchToLog, log the end of the subscription,
 * and register each subscription with the plugin. The properties share only the plugin field, Log
 * and CreateUnexpectedException. Each property read builds a new, independent chain.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;

using ProductScaleChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale>;
using InternalProductScale = Brarovo.CashServer.Services.Data.IProductScale;
using InternalMeasuringUnit = Brarovo.CashServer.Services.Data.IMeasuringUnit;
using MeasuringUnitChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit>;
using ProductSizeChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize>;
using InternalProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using ProductTagChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag>;
using InternalProductTag = Brarovo.CashServer.Services.Data.IProductTag;
using ProductTagGroupChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup>;
using InternalProductTagGroup = Brarovo.CashServer.Services.Data.IProductTagGroup;
using CompoundItemTemplateChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate>;
using InternalModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using RemovalTypeChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType>;
using InternalRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;
using DeliveryOrderChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder>;
using InternalDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using InternalCustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using PriceCategoryChangedArgs = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory>;
using InternalClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using UnexpectedInternalException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.UnexpectedInternalException;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
  sealed partial class NotificationService : MarshalByRefObject, INotificationService {

    /// <summary>
    /// Reading this property does not subscribe to anything; the chain is only assembled here, and
    /// the source stream is reached once a caller subscribes to the returned observable.
    /// </summary>
    public IObservable<ProductScaleChangedArgs> ProductScaleChanged {
      get {
        // ObserveOn(Scheduler.Default) moves projection and everything after it off the thread
        // that raised the entity change and onto the default scheduler. Order within one
        // subscription is kept.
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalProductScale>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new ProductScaleChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<ProductScaleChangedArgs, UnexpectedInternalException>(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            // Finally sits after CatchToLog, so this message is written whether the chain ends
            // through completion, an error passed through CatchToLog, or disposal of the
            // subscription.
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “ProductScaleChanged”");
          })
          .ForEachSubscription(subscription => {
            // Each subscription object is handed to the plugin through AddResource, which ties its
            // lifetime to the plugin rather than leaving it only with the subscriber.
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “ProductScaleChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Measuring units follow the same chain as product scales, with a new Projector built per
    /// event and the event type converted through ToApi.
    /// </summary>
    public IObservable<MeasuringUnitChangedArgs> MeasuringUnitChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalMeasuringUnit>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new MeasuringUnitChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<MeasuringUnitChangedArgs, UnexpectedInternalException>(plugin.Name, "MeasuringUnitChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “MeasuringUnitChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “MeasuringUnitChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Product sizes come from ServerEntities. The name string given to CatchToLog and to both log
    /// messages must stay in step with the property name so that log lines can be matched to the
    /// notification.
    /// </summary>
    public IObservable<ProductSizeChangedArgs> ProductSizeChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalProductSize>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new ProductSizeChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<ProductSizeChangedArgs, UnexpectedInternalException>(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “ProductSizeChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “ProductSizeChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Product tags use the same pipeline. Changing the order of the operators in any one of these
    /// chains changes which stages CatchToLog covers and when the unsubscribe message is written.
    /// </summary>
    public IObservable<ProductTagChangedArgs> ProductTagChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalProductTag>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new ProductTagChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<ProductTagChangedArgs, UnexpectedInternalException>(plugin.Name, "ProductTagChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “ProductTagChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “ProductTagChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Product tag groups are projected one event at a time, so a failure while projecting one
    /// entity reaches CatchToLog from within the Select stage.
    /// </summary>
    public IObservable<ProductTagGroupChangedArgs> ProductTagGroupChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalProductTagGroup>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new ProductTagGroupChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<ProductTagGroupChangedArgs, UnexpectedInternalException>(plugin.Name, "ProductTagGroupChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “ProductTagGroupChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “ProductTagGroupChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// The public notification is named for compound item templates, but its source is the internal
    /// modifier schema stream, and the Projector maps each modifier schema entity into the API
    /// compound item template type.
    /// </summary>
    public IObservable<CompoundItemTemplateChangedArgs> CompoundItemTemplateChanged {
      get {
        // Because the source type differs from the API type named in the arguments, renaming
        // either side needs the Projector overload for InternalModifierSchema to keep matching.
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalModifierSchema>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new CompoundItemTemplateChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<CompoundItemTemplateChangedArgs, UnexpectedInternalException>(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Removal types come from the ServerEntities stream and are projected into the orders
    /// namespace of the API, not the assortment namespace.
    /// </summary>
    public IObservable<RemovalTypeChangedArgs> RemovalTypeChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalRemovalType>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new RemovalTypeChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<RemovalTypeChangedArgs, UnexpectedInternalException>(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “RemovalTypeChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “RemovalTypeChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Delivery orders are the only notification here that reads from FrontEntities rather than
    /// ServerEntities.
    /// </summary>
    public IObservable<DeliveryOrderChangedArgs> DeliveryOrderChanged {
      get {
        // The Projector is called with the default value of Maybe<InternalCustomerEntity> as its
        // second argument, so no customer entity is looked up or passed with the order in these
        // events.
        return ServiceFactory.Instance.FrontEntities.GetObserverableFor<InternalDeliveryOrderEntity>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new DeliveryOrderChangedArgs(new Projector().CreateFrom(e.Entity, default(Maybe<InternalCustomerEntity>)), e.EventType.ToApi()))
          .CatchToLog<DeliveryOrderChangedArgs, UnexpectedInternalException>(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
          })
          .RemotableForever();
      }
    }
    /// <summary>
    /// Client price categories from ServerEntities are exposed as API price categories. As with
    /// every property here, each read of the property builds a separate chain, so two reads give
    /// two subscriptions, two AddResource calls and two pairs of log messages.
    /// </summary>
    public IObservable<PriceCategoryChangedArgs> PriceCategoryChanged {
      get {
        return ServiceFactory.Instance.ServerEntities.GetObserverableFor<InternalClientPriceCategory>()
          .ObserveOn(Scheduler.Default)
          .Select(e => new PriceCategoryChangedArgs(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
          .CatchToLog<PriceCategoryChangedArgs, UnexpectedInternalException>(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
          .Finally(() => {
            Log.Debug($"Plugin “{this.plugin.Name}” unsubscribed from notification “PriceCategoryChanged”");
          })
          .ForEachSubscription(subscription => {
            this.plugin.AddResource(subscription);
            Log.Debug($"Plugin “{this.plugin.Name}” subscribed to notification “PriceCategoryChanged”");
          })
          .RemotableForever();
      }
    }
  }
}
