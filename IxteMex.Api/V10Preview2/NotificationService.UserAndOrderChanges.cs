/*
 * Exposes change notifications to a plugin as observables, plus two cafe-session notifications
 * built on subscribe callbacks. Each observable property takes a source stream and wraps it in the
 * same chain. The source is an internal stream of the partial class, an entity observable from
 * Services, or provider.PastOrderStorned. The chain delivers on Scheduler.Default, passes through
 * CatchToLog with the notification's name, logs the unsubscribe in Finally, registers each
 * subscription with plugin.AddResource and logs it in ForEachSubscription, and ends with
 * RemotableForever. The getters share plugin, Log, provider and Services with the rest of the
 * partial class and build a new chain on every read. The cafe-session members instead cache a
 * SerializableNotification whose subscribe function forwards the handler and the plugin to
 * provider.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using log4net;

using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IFrontDeliverySettings = IxteMexApiV10::IxteMex.Api.Data.Orders.IFrontDeliverySettings;
using Ride = IxteMexApiV10::IxteMex.Api.Data.Brd.Ride;
using IUser = IxteMexApiV10::IxteMex.Api.Data.Security.IUser;
using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IProduct = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using INotificationService = IxteMexApiV10Preview2::IxteMex.Api.V10Preview2.INotificationService;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Null until INotificationService.CafeSessionOpening is first read, then holds the
        /// instance that every later read returns.
        /// </summary>
        private SerializableNotification<(IReceiptPrinter, IViewManager)> cafeSessionOpening;
        /// <summary>
        /// Cache for INotificationService.CafeSessionClosing, kept apart from the opening one so
        /// each notification has its own instance.
        /// </summary>
        private SerializableNotification<(IReceiptPrinter, IViewManager)> cafeSessionClosing;

        /// <summary>
        /// Every read returns a new pipeline over FrontDeliverySettingsChangedInternal, so two
        /// reads give two independent observables, each logging its own subscribe and unsubscribe
        /// messages.
        /// </summary>
        public IObservable<IFrontDeliverySettings> FrontDeliverySettingsChanged
        {
            get
            {
                // Operator order matters: ObserveOn comes first, so source events are handed to
                // the default scheduler before they reach CatchToLog and the plugin's observer,
                // and plugin code does not run on the thread that raised the change. Finally sits
                // after CatchToLog, so its message is written when the subscription ends, whether
                // the subscriber disposes it or the sequence finishes.
                return
                    FrontDeliverySettingsChangedInternal.ObserveOn(Scheduler.Default)
                                                          .CatchToLog(plugin.Name, "FrontDeliverySettingsChanged", Log, CreateUnexpectedException)
                                                          .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “FrontDeliverySettingsChanged”"))
                                                          .ForEachSubscription(subscription =>
                                                                {
                                                                    // Registration comes before the log call, so if
                                                                    // AddResource throws, no subscribe message is
                                                                    // written for that subscription.
                                                                    plugin.AddResource(subscription);
                                                                    Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “FrontDeliverySettingsChanged”");
                                                                })
                                                          .RemotableForever();
            }
        }

        /// <summary>
        /// The source is the server entity stream for IQuickLabels, and every change, whatever its
        /// content, is turned into VoidValue.Default. Subscribers learn only that the quick menu
        /// was updated and get no data about what changed.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated
        {
            get
            {
                // Select runs before ObserveOn, so the mapping to VoidValue happens on the
                // source's thread and only the unit value is passed to the default scheduler.
                return
                    Services.ServerEntities
                            .GetObserverableFor<IQuickLabels>()
                            .Select(_ => VoidValue.Default)
                            .ObserveOn(Scheduler.Default)
                            .CatchToLog(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
                            .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “QuickMenuUpdated”"))
                            .ForEachSubscription(
                                subscription =>
                                    {
                                        plugin.AddResource(subscription);
                                        Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “QuickMenuUpdated”");
                                    })
                            .RemotableForever();
            }
        }

        /// <summary>
        /// Оповещение об изменении продукта
        /// </summary>
        public IObservable<IProduct> ProductChanged
        {
            get
            {
                // Product changes come from ProductChangedInternal and pass through the chain
                // unchanged, one IProduct per event.
                return
                    ProductChangedInternal.ObserveOn(Scheduler.Default)
                                            .CatchToLog(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                                            .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ProductChanged”"))
                                            .ForEachSubscription(subscription =>
                                                                      {
                                                                          plugin.AddResource(subscription);
                                                                          Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ProductChanged”");
                                                                      })
                                            .RemotableForever();
            }
        }

        /// <summary>
        /// Each event carries a whole IReadOnlyList of users from UserSessionChangedInternal rather
        /// than a single user, and the list is passed on as it arrives.
        /// </summary>
        public IObservable<IReadOnlyList<IUser>> UserSessionChanged
        {
            get
            {
                return
                    UserSessionChangedInternal.ObserveOn(Scheduler.Default)
                                              .CatchToLog(plugin.Name, "UserSessionChanged", Log, CreateUnexpectedException)
                                              .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “UserSessionChanged”"))
                                              .ForEachSubscription(subscription =>
                                              {
                                                  plugin.AddResource(subscription);
                                                  Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “UserSessionChanged”");
                                              })
                                              .RemotableForever();
            }
        }

        /// <summary>
        /// Emits a single IUser per event from CurrentUserChangedInternal, with the same
        /// scheduling, error logging and subscription tracking as the other properties.
        /// </summary>
        public IObservable<IUser> CurrentUserChanged
        {
            get
            {
                return
                    CurrentUserChangedInternal.ObserveOn(Scheduler.Default)
                                              .CatchToLog(plugin.Name, "CurrentUserChanged", Log, CreateUnexpectedException)
                                              .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CurrentUserChanged”"))
                                              .ForEachSubscription(subscription =>
                                              {
                                                  plugin.AddResource(subscription);
                                                  Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CurrentUserChanged”");
                                              })
                                              .RemotableForever();
            }
        }

        /// <summary>
        /// Events arrive wrapped in EntityChangedEventArgs, so subscribers get the argument object
        /// from UserChangedInternal rather than a bare IUser.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IUser>> UserChanged
        {
            get
            {
                return
                    UserChangedInternal.ObserveOn(Scheduler.Default)
                                            .CatchToLog(plugin.Name, "UserChanged", Log, CreateUnexpectedException)
                                            .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “UserChanged”"))
                                            .ForEachSubscription(subscription =>
                                            {
                                                plugin.AddResource(subscription);
                                                Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “UserChanged”");
                                            })
                                            .RemotableForever();
            }
        }

        /// <summary>
        /// ExternalOperationChangedInternal is the source, and its
        /// ExternalOperationChangedEventArgs reach the plugin without projection.
        /// </summary>
        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
        {
            get
            {
                return
                    ExternalOperationChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog(plugin.Name, "ExternalOperationChanged", Log, CreateUnexpectedException)
                        .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “ExternalOperationChanged”"))
                        .ForEachSubscription(
                            subscription =>
                                {
                                    plugin.AddResource(subscription);
                                    Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “ExternalOperationChanged”");
                                })
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Оповещение об изменении/добавлении/удалении зала ресторана
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged
        {
            get
            {
                // Section change arguments from RestaurantSectionChangedInternal are forwarded as
                // they are, and the notification name "RestaurantSectionChanged" labels both the
                // error logging and the subscribe and unsubscribe messages.
                return RestaurantSectionChangedInternal.ObserveOn(Scheduler.Default)
                                                       .CatchToLog(plugin.Name, "RestaurantSectionChanged", Log, CreateUnexpectedException)
                                                       .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RestaurantSectionChanged”"))
                                                       .ForEachSubscription(subscription =>
                                                       {
                                                           plugin.AddResource(subscription);
                                                           Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RestaurantSectionChanged”");
                                                       })
                                                       .RemotableForever();
            }
        }

        public IObservable<ITerminalsGroup> TerminalsGroupChanged
        {
            get
            {
                // A new Projector is created for each IGroup event and converts e.Entity into an
                // ITerminalsGroup. The projection runs before ObserveOn, on the source's thread.
                // An exception thrown by CreateFrom becomes an error of the sequence and also goes
                // through CatchToLog.
                return Services.ServerEntities.GetObserverableFor<IGroup>()
                                              .Select(e => new Projector().CreateFrom(e.Entity))
                                              .ObserveOn(Scheduler.Default)
                                              .CatchToLog(plugin.Name, "TerminalsGroupChanged", Log, CreateUnexpectedException)
                                              .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “TerminalsGroupChanged”"))
                                              .ForEachSubscription(subscription =>
                                              {
                                                  plugin.AddResource(subscription);
                                                  Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “TerminalsGroupChanged”");
                                              })
                                              .RemotableForever();
            }
        }

        public IObservable<IRestaurant> RestaurantChanged
        {
            get
            {
                // Reads from Services.FrontEntities, not ServerEntities, and projects each
                // IFrontCorporatedProperties entity into an IRestaurant with a fresh Projector per
                // event, in the same way as TerminalsGroupChanged.
                return Services.FrontEntities
                               .GetObserverableFor<IFrontCorporatedProperties>()
                               .Select(e => new Projector().CreateFrom(e.Entity))
                               .ObserveOn(Scheduler.Default)
                               .CatchToLog(plugin.Name, "RestaurantChanged", Log, CreateUnexpectedException)
                               .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “RestaurantChanged”"))
                               .ForEachSubscription(subscription =>
                               {
                                   plugin.AddResource(subscription);
                                   Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “RestaurantChanged”");
                               })
                               .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged
        {
            get
            {
                // Ride here is the alias for the V10 Brd type, so events from
                // DeliveryRideChangedInternal carry EntityChangedEventArgs of that type.
                return DeliveryRideChangedInternal.ObserveOn(Scheduler.Default)
                                                  .CatchToLog(plugin.Name, "DeliveryRideChanged", Log, CreateUnexpectedException)
                                                  .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “DeliveryRideChanged”"))
                                                  .ForEachSubscription(subscription =>
                                                  {
                                                      plugin.AddResource(subscription);
                                                      Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “DeliveryRideChanged”");
                                                  })
                                                  .RemotableForever();
            }
        }

        public IObservable<StornedPastOrderInfo> PastOrderStorned
        {
            get
            {
                // Unlike the other properties, this one reads provider.PastOrderStorned directly
                // instead of an internal stream or an entity observable. The chain around it is
                // the same.
                return provider.PastOrderStorned
                               .ObserveOn(Scheduler.Default)
                               .CatchToLog(plugin.Name, "PastOrderStorned", Log, CreateUnexpectedException)
                               .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “PastOrderStorned”"))
                               .ForEachSubscription(subscription =>
                               {
                                   plugin.AddResource(subscription);
                                   Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “PastOrderStorned”");
                               })
                               .RemotableForever();
            }
        }

        public IObservable<CustomDataChangedEventArgs> CustomDataChanged
        {
            get
            {
                // Custom data changes from CustomDataChangedInternal go through the common chain,
                // labelled "CustomDataChanged" in every log message.
                return CustomDataChangedInternal.ObserveOn(Scheduler.Default)
                                                .CatchToLog(plugin.Name, "CustomDataChanged", Log, CreateUnexpectedException)
                                                .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “CustomDataChanged”"))
                                                .ForEachSubscription(subscription =>
                                                                     {
                                                                         plugin.AddResource(subscription);
                                                                         Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “CustomDataChanged”");
                                                                     })
                                                .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged
        {
            get
            {
                // Order change arguments from OrderChangedInternal are forwarded unchanged. As
                // with every property here, each subscription is registered with the plugin and
                // its end is logged by Finally.
                return OrderChangedInternal.ObserveOn(Scheduler.Default)
                                           .CatchToLog(plugin.Name, "OrderChanged", Log, CreateUnexpectedException)
                                           .Finally(() => Log.Debug("Plugin “" + plugin.Name + "” unsubscribed from notification “OrderChanged”"))
                                           .ForEachSubscription(subscription =>
                                           {
                                               plugin.AddResource(subscription);
                                               Log.Debug("Plugin “" + plugin.Name + "” subscribed to notification “OrderChanged”");
                                           })
                                           .RemotableForever();
            }
        }

        /// <summary>
        /// Explicit interface member, so it is reachable only through INotificationService. The
        /// first read builds the SerializableNotification and stores it in cafeSessionOpening, and
        /// later reads return the stored one. Its RemotableFunc wraps SubscribeOnCafeSessionOpening
        /// bound to this instance, so subscribing through the notification ends up in that method.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionOpening => cafeSessionOpening ?? (cafeSessionOpening = new SerializableNotification<(IReceiptPrinter, IViewManager)>(
            new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionOpening)
        ));
        /// <summary>
        /// Passes the handler together with this service's plugin to the provider and returns the
        /// provider's IDisposable directly. Unlike the observable properties, no scheduler, logging
        /// or AddResource step appears here.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler)
        {
            return provider.SubscribeOnCafeSessionOpening(handler, plugin);
        }

        /// <summary>
        /// Built lazily and cached in cafeSessionClosing, in the same way as the opening
        /// notification, and wired to SubscribeOnCafeSessionClosing.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionClosing => cafeSessionClosing ?? (cafeSessionClosing = new SerializableNotification<(IReceiptPrinter, IViewManager)>(
            new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionClosing)
        ));
        /// <summary>
        /// Forwards the closing handler and plugin to the provider, and the returned IDisposable is
        /// what the subscriber disposes to stop receiving the notification.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler)
        {
            return provider.SubscribeOnCafeSessionClosing(handler, plugin);
        }
    }
}
