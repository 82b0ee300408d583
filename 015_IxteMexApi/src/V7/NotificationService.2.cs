/*
 * Exposes change notifications for assortment, order, pricing and discount entities to a plugin as
 * observables that are all built by one chain. Each getter takes an entity change stream from
 * ServiceFactory.Instance and moves delivery onto Scheduler.Default. It converts each server
 * entity to its API counterpart with a Projector and the event type with ToApi, then passes errors
 * through CatchToLog with CreateUnexpectedException. The shared plugin field names the plugin in
 * every log line and receives each subscription through AddResource, and Log is the shared logger.
 * Every getter call composes a new chain over the current source.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Extensions;
using ApiData = IxteMex.Api.Data;
using ServerData = Brarovo.CashServer.Services.Data;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;
using EntityEventTypeExtensions = IxteMex.Api.V7.Extensions.EntityEventTypeExtensions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Product group changes from ServerEntities, projected to API product groups. Every
        /// property below repeats this chain and changes only the source collection, the two entity
        /// types and the notification name.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Assortment.IProductGroup>> ProductGroupChanged
        {
            get
            {
                // Rx operators act on what is upstream of them, so the order matters.
                // ObserveOn(Scheduler.Default) comes first, so the projection and the subscriber's
                // handler run on the default scheduler rather than on the thread that raised the
                // change. Select sits above CatchToLog, so an exception thrown while projecting
                // reaches CatchToLog together with source errors. Finally sits below CatchToLog,
                // so its message is written however the subscription ends: disposal, completion or
                // an error coming out of CatchToLog.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IProductGroup>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Assortment.IProductGroup>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Assortment.IProductGroup>, UnexpectedInternalException>(
                        plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductGroupChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // This callback receives the subscription object. It is registered with
                        // the plugin before the subscribed message is written, so the plugin
                        // already holds it by the time the log reports it.
                        plugin.AddResource(subscription);
                        // The notification name appears in three places in each getter: the
                        // CatchToLog argument and the two debug messages. A copied getter needs
                        // all three changed, or log lines will name the wrong notification.
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductGroupChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Product category changes, projected from the server category entity to the API category
        /// with the same chain as ProductGroupChanged.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Assortment.IProductCategory>> ProductCategoryChanged
        {
            get
            {
                // e.Entity has the static type ServerData.IProductCategory here. C# picks the
                // CreateFrom overload at compile time from that type, so each getter uses a
                // different conversion even though the call looks the same.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IProductCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Assortment.IProductCategory>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Assortment.IProductCategory>, UnexpectedInternalException>(
                        plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductCategoryChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers the subscription with the plugin under the same rules as in
                        // ProductGroupChanged.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductCategoryChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Product scale changes from ServerEntities, projected to
        /// ApiData.Assortment.IProductScale.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Assortment.IProductScale>> ProductScaleChanged
        {
            get
            {
                // A new Projector is built for each event, so no projector state carries from one
                // change to the next.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IProductScale>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Assortment.IProductScale>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Assortment.IProductScale>, UnexpectedInternalException>(
                        plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductScaleChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registration happens once for each subscription the callback is handed,
                        // so two subscriptions to ProductScaleChanged add two resources to the
                        // plugin.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductScaleChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Product size changes from ServerEntities, projected to ApiData.Assortment.IProductSize.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Assortment.IProductSize>> ProductSizeChanged
        {
            get
            {
                // The event type goes through ToApi separately from the entity, so the API event
                // keeps the server's change kind next to the projected entity.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IProductSize>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Assortment.IProductSize>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Assortment.IProductSize>, UnexpectedInternalException>(
                        plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductSizeChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductSizeChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Compound item template notifications for the API, fed by a differently named server
        /// entity.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Assortment.ICompoundItemTemplate>> CompoundItemTemplateChanged
        {
            get
            {
                // The source is ServerData.IModifierSchema, not a template type. The CreateFrom
                // overload for IModifierSchema produces the API ICompoundItemTemplate, so a plugin
                // sees modifier schema changes under this name.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IModifierSchema>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Assortment.ICompoundItemTemplate>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog
                    <EntityChangedEventArgs<ApiData.Assortment.ICompoundItemTemplate>, UnexpectedInternalException>(
                        plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
                    .Finally(
                        () =>
                            Log.Debug(
                                $"Plugin “{plugin.Name}” unsubscribed from notification “CompoundItemTemplateChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // The log text is split across lines only for width; the message format is
                        // the same as in the other getters.
                        plugin.AddResource(subscription);
                        Log.Debug(
                            $"Plugin “{plugin.Name}” subscribed to notification “CompoundItemTemplateChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Removal type changes from ServerEntities, exposed under ApiData.Orders rather than
        /// Assortment.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IRemovalType>> RemovalTypeChanged
        {
            get
            {
                // The server IRemovalType maps one to one onto the API IRemovalType through the
                // Projector overload for that type.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IRemovalType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Orders.IRemovalType>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Orders.IRemovalType>, UnexpectedInternalException>(
                        plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RemovalTypeChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RemovalTypeChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Order changes, the first of two getters that read FrontEntities instead of
        /// ServerEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IOrder>> OrderChanged
        {
            get
            {
                // Orders come from FrontEntities and are typed as the base order entity,
                // IBaseOrderEntity. The Projector turns that base type into the API IOrder.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.Orders.IBaseOrderEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Orders.IOrder>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Orders.IOrder>, UnexpectedInternalException>(plugin.Name,
                        "OrderChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers the order subscription with the plugin in the same way as the
                        // server entity notifications.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Delivery order changes, a separate stream from OrderChanged with its own source type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IDeliveryOrder>> DeliveryOrderChanged
        {
            get
            {
                // Also taken from FrontEntities, but typed on IDeliveryOrderEntity. The projection
                // therefore yields IDeliveryOrder, not the IOrder that OrderChanged produces.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<ServerData.Deliveries.IDeliveryOrderEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Orders.IDeliveryOrder>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Orders.IDeliveryOrder>, UnexpectedInternalException>(
                        plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
                    .Finally(
                        () => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryOrderChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers the delivery order subscription with the plugin before the
                        // subscribed message is logged.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryOrderChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Price category changes for the API IPriceCategory.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IPriceCategory>> PriceCategoryChanged
        {
            get
            {
                // The server type is IClientPriceCategory, so the Projector overload for client
                // price categories does the conversion.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IClientPriceCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Orders.IPriceCategory>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Orders.IPriceCategory>, UnexpectedInternalException>(
                        plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(
                        () => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PriceCategoryChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers the price category subscription with the plugin.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PriceCategoryChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Discount type changes for the API IDiscountType.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ApiData.Orders.IDiscountType>> DiscountTypeChanged
        {
            get
            {
                // The source is typed on the base discount type, IBaseDiscountType. Projection
                // therefore goes through the overload for that base interface, whatever concrete
                // discount entity raised the change.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<ServerData.IBaseDiscountType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(
                        e =>
                            new EntityChangedEventArgs<ApiData.Orders.IDiscountType>(
                                new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ApiData.Orders.IDiscountType>, UnexpectedInternalException>(
                        plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DiscountTypeChanged”"))
                    .ForEachSubscription(subscription =>
                    {
                        // Registers the discount type subscription with the plugin. This follows
                        // the same subscribe and unsubscribe logging pattern as every other
                        // notification here.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DiscountTypeChanged”");
                    })
                    .RemotableForever();
            }
        }
    }
}
