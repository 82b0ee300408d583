/*
 * Turns internal entity-change and event streams into observables that a plugin can subscribe to
 * through this service. Most members read a typed change stream from the host's entity store and
 * move delivery onto the thread-pool scheduler. Each change is then projected into an API object,
 * with its event type mapped through ToApi. The result is wrapped in a shared chain: errors are
 * logged with the plugin's name, unsubscribe and subscribe are logged at debug level, each
 * subscription is handed to the plugin field, and the stream is made remotable. The two "Internal"
 * members skip that chain and return only the bare projection.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using log4net;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.MvcFramework;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Bridges the static CustomerDisplayHelper.ChangeSumChanged event into an observable of
        /// the decimal model. Each subscription attaches its own handler, and disposing it detaches
        /// that handler. Nothing here switches scheduler or catches errors, so values arrive on
        /// whatever thread raises the event.
        /// </summary>
        public IObservable<decimal> ChangeSumChangedInternal
        {
            get
            {
                return Observable
                    .FromEventPattern<ModelEventArgsBase<decimal>>(
                        h => CustomerDisplayHelper.ChangeSumChanged += h,
                        h => CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model);
            }
        }

        /// <summary>
        /// Streams kitchen order changes from the front entity store rather than the server store.
        /// The caller decides whether each projected order also carries its external data entries.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IKitchenOrder>> GetKitchenOrderChanged(bool includeExternalData = true)
        {
            var source = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities
                .GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>();
            // With includeExternalData false, the projector's result is used as it is, and no
            // external data is attached in this method.
            var projected = includeExternalData
                ? source.Select(e =>
                {
                    // The cast to the concrete Data.Kitchen.KitchenOrder is what lets ExternalData
                    // be assigned below, since the interface type returned by the projector is not
                    // used for that.
                    var order = new Data.Projector().CreateFrom(e.Entity) as Data.Kitchen.KitchenOrder;
                    // ToDictionary builds a new dictionary keyed like the source, so the order
                    // gets its own map. For example, a source entry "k" holding Data "x" and
                    // IsPublic false becomes "k" mapped to a new ExternalDataItem("x", false).
                    order.ExternalData = e.Entity.ExternalData.ToDictionary(k => k.Key,
                        k => new ExternalDataItem(k.Value.Data, k.Value.IsPublic));
                    return new EntityChangedEventArgs<IKitchenOrder>(order, e.EventType.ToApi());
                })
                : source.Select(e => new EntityChangedEventArgs<IKitchenOrder>(
                    new Data.Projector().CreateFrom(e.Entity),
                    e.EventType.ToApi()));

            // Unlike the property streams below, projection here runs in Select before ObserveOn,
            // so the Projector and the dictionary copy execute on the source's thread. Only
            // delivery to the subscriber moves to Scheduler.Default.
            return projected
                .ObserveOn(Scheduler.Default)
                .CatchToLog<EntityChangedEventArgs<IKitchenOrder>, UnexpectedInternalException>(plugin.Name,
                    "GetKitchenOrderChanged", Log, CreateUnexpectedException)
                .Finally(() =>
                {
                    // Rx Finally runs when the sequence completes, fails or is disposed, so this
                    // message is written on any of those three endings, not only on an explicit
                    // unsubscribe.
                    var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “GetKitchenOrderChanged”";
                    Log.Debug(msg);
                })
                .ForEachSubscription(
                    subscription =>
                    {
                        // Each new subscription is passed to plugin.AddResource before the
                        // subscribe message is logged.
                        plugin.AddResource(subscription);
                        var msg = "Plugin “" + plugin.Name + "” subscribed to notification “GetKitchenOrderChanged”";
                        Log.Debug(msg);
                    }
                )
                .RemotableForever();
        }

        /// <summary>
        /// Reads from Services.FrontEntities instead of ServiceFactory.Instance. The event type of
        /// each change is dropped, and only the projected settings object is emitted.
        /// </summary>
        public IObservable<IxteMexApiV9::IxteMex.Api.Data.Orders.IFrontDeliverySettings> FrontDeliverySettingsChangedInternal
        {
            get
            {
                // No scheduler switch, error logging or subscription registration is applied, so
                // callers receive raw projections on the source's thread.
                var deliverySettingsObserver = Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>();

                return deliverySettingsObserver
                    .Select(e => new Data.Projector().CreateFrom(e.Entity));
            }
        }

        /// <summary>
        /// Every read of this property builds a fresh pipeline. Two reads give two independent
        /// observables, and each subscription is registered with the plugin separately.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            get
            {
                // Here ObserveOn comes before Select, so the Projector call for each role runs on
                // a Scheduler.Default thread rather than on the thread that raised the change.
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IRole>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRole>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IRole>, UnexpectedInternalException>(plugin.Name,
                        "RoleChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “RoleChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “RoleChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same chain as RoleChanged, applied to table changes from the server entity
        /// store.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get
            {
                // The string "TableChanged" appears three times, in the error context and in both
                // debug messages. All three copies must change together if the notification is
                // renamed.
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITable>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITable>, UnexpectedInternalException>(plugin.Name,
                        "TableChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “TableChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “TableChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same server-store chain for terminal changes. Each emitted value pairs the
        /// projected terminal with the mapped event type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITerminal>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<ITerminal>, UnexpectedInternalException>(plugin.Name,
                        "TerminalChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “TerminalChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “TerminalChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same chain for order type changes. Projection errors inside Select happen after
        /// ObserveOn, so CatchToLog sees them on the scheduler thread.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IOrderType>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IOrderType>, UnexpectedInternalException>(plugin.Name,
                        "OrderTypeChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “OrderTypeChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “OrderTypeChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same chain for product group changes, read from ServerEntities and not from
        /// FrontEntities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductGroup>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductGroup>, UnexpectedInternalException>(plugin.Name,
                        "ProductGroupChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “ProductGroupChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “ProductGroupChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same chain for product category changes. The notification name passed to
        /// CatchToLog and the log messages is "ProductCategoryChanged".
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductCategory>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductCategory>, UnexpectedInternalException>(plugin.Name,
                        "ProductCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “ProductCategoryChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “ProductCategoryChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Uses the same chain for product item category changes. The operator order is the same as
        /// in the other server-store properties: ObserveOn, Select, CatchToLog, Finally,
        /// ForEachSubscription, then RemotableForever.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities
                    .GetObserverableFor<Brarovo.CashServer.Services.Data.IProductItemCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductItemCategory>(
                        new Data.Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()))
                    .CatchToLog<EntityChangedEventArgs<IProductItemCategory>, UnexpectedInternalException>(plugin.Name,
                        "ProductItemCategoryChanged", Log, CreateUnexpectedException)
                    .Finally(() =>
                    {
                        var msg = "Plugin “" + plugin.Name + "” unsubscribed from notification “ProductItemCategoryChanged”";
                        Log.Debug(msg);
                    })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);
                            var msg = "Plugin “" + plugin.Name + "” subscribed to notification “ProductItemCategoryChanged”";
                            Log.Debug(msg);
                        }
                    )
                    .RemotableForever();
            }
        }
    }
}
