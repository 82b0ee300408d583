/*
 * Turns server-side entity change events for tables, terminals, order types and
 * nine-kinds-of-assortment… no, ten entity types in all into notifications a plugin can subscribe
 * to, each built the same way. A getter takes the server's observable for one entity type, moves
 * delivery onto the default Rx scheduler, and projects each server entity and event type into the
 * V8 API types. It then routes failures through CatchToLog and logs subscribe and unsubscribe
 * events under the plugin's name. Each subscription is passed to plugin.AddResource, and the
 * finished sequence is wrapped by RemotableForever, as the service is a MarshalByRefObject.
 */
extern alias IxteMexApiV8;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    #pragma warning disable 612,618

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Each read of this property composes a new pipeline. Reading it twice and subscribing to
        /// both gives two independent chains, each with its own log lines and its own AddResource
        /// registration.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get
            {
                // ObserveOn comes first, so projection, CatchToLog and the plugin's handlers all
                // run on Scheduler.Default instead of the thread that raised the server event.
                // CatchToLog sits after Select, so an exception thrown by Projector.CreateFrom or
                // ToApi reaches it instead of going straight to the subscriber.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<ITable>(
                                    new Projector().CreateFrom(e.Entity),
                                    e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<ITable>, UnexpectedInternalException>(plugin.Name, "TableChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            // Rx runs Finally when the sequence completes, fails or is disposed,
                            // so this message is also written when the stream ends on its own, not
                            // only on an explicit unsubscribe.
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TableChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            // The subscription object is registered with the plugin before the
                            // subscribe message is logged, so a failure in AddResource leaves no
                            // "subscribed" line in the log.
                            plugin.AddResource(subscription);
                            // Both log lines are at Debug level. With Debug off, neither
                            // subscribing nor unsubscribing leaves any trace in the log.
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TableChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Same chain as TableChanged, for terminals. The CreateFrom overload is picked at compile
        /// time from the static type of e.Entity, the server-side ITerminal, which fixes the API
        /// type produced here.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get
            {
                // A new Projector is built for every event. Nothing in this chain keeps one
                // between events, so any state it holds lasts for a single projection.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<ITerminal>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<ITerminal>, UnexpectedInternalException>(plugin.Name, "TerminalChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            // The notification name in this message and in the CatchToLog call is
                            // a literal string. When a property is renamed or copied, it has to be
                            // changed by hand in all four places, or log lines will name the wrong
                            // notification.
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TerminalChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Order type changes follow the same pattern. Only the server entity type, the API type
        /// argument and the notification name string differ from the other properties.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get
            {
                // e.EventType.ToApi() converts the server's change kind into the API's value for
                // each event, next to the projected entity.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IOrderType>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IOrderType>, UnexpectedInternalException>(plugin.Name, "OrderTypeChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            // Unsubscribe is logged once per subscription, since each subscriber
                            // gets its own pipeline built by this getter.
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderTypeChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderTypeChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product group changes use the same chain. The generic argument to GetObserverableFor is
        /// the fully qualified server interface, because the unqualified IProductGroup here refers
        /// to the API type.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get
            {
                // The type arguments to EntityChangedEventArgs and to CatchToLog must match.
                // CatchToLog's first type argument is the element type of the sequence it wraps,
                // here EntityChangedEventArgs<IProductGroup>.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductGroup>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductGroup>, UnexpectedInternalException>(plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            // The plugin name is read when the message is written, not when the
                            // getter runs.
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductGroupChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductGroupChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product category changes use the same chain with IProductCategory in both the server and
        /// API namespaces.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get
            {
                // CreateUnexpectedException is handed to CatchToLog as a method group together
                // with UnexpectedInternalException as its second type argument.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductCategory>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductCategory>, UnexpectedInternalException>(plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductCategoryChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductCategoryChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product item category changes are a separate notification from ProductCategoryChanged,
        /// backed by their own server observable.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductItemCategory>> ProductItemCategoryChanged
        {
            get
            {
                // Subscribing to this sequence subscribes to the server's IProductItemCategory
                // observable only, so it never sees ProductCategory events.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductItemCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductItemCategory>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductItemCategory>, UnexpectedInternalException>(plugin.Name, "ProductItemCategoryChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductItemCategoryChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductItemCategoryChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product scale changes use the same construction as the properties above.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
        {
            get
            {
                // Chain order matters here as in every property: ObserveOn, Select, CatchToLog,
                // Finally, ForEachSubscription, then RemotableForever last, so the remotable
                // wrapper covers the whole pipeline handed out across the MarshalByRefObject
                // boundary.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductScale>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductScale>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductScale>, UnexpectedInternalException>(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductScaleChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductScaleChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product size changes use the same construction as the properties above.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductSize>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductSize>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductSize>, UnexpectedInternalException>(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductSizeChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            // The resource registered with the plugin is the subscription itself,
                            // not the observable, so each live subscriber adds one entry.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductSizeChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product tag changes use the same construction as the properties above.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductTag>> ProductTagChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductTag>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductTag>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductTag>, UnexpectedInternalException>(plugin.Name, "ProductTagChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagChanged”");
                        })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Product tag group changes are the last of the ten notifications in this part of the
        /// class, built exactly like ProductTagChanged but on the tag group server observable.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IProductTagGroup>> ProductTagGroupChanged
        {
            get
            {
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductTagGroup>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IProductTagGroup>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductTagGroup>, UnexpectedInternalException>(plugin.Name, "ProductTagGroupChanged", Log, CreateUnexpectedException)
                        .Finally(() =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductTagGroupChanged”");
                        })
                        .ForEachSubscription(subscription =>
                        {
                            // As in every property here, AddResource receives the subscription,
                            // and the plugin name in the log comes from the same plugin instance
                            // that owns the resource.
                            plugin.AddResource(subscription);
                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductTagGroupChanged”");
                        })
                        .RemotableForever();
            }
        }
    }

    #pragma warning restore 612,618
}
