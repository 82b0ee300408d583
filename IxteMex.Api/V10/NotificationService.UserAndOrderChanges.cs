/*
 * Exposes change streams and pre-action notifications to one plugin. Each observable property
 * takes a source stream and moves delivery to the default scheduler. It then passes failures to
 * CatchToLog with the plugin name and the notification name, logs when the subscription ends, and
 * hands every new subscription to the plugin as a resource before making the result remotable. The
 * interface-only properties at the end build a SerializableNotification once, cache it in a field,
 * and route each subscription through a public SubscribeOn method to the provider, together with
 * this plugin. The plugin, Log, provider and those cached fields are the state all members share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

using Scheduler = System.Reactive.Concurrency.Scheduler;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.V10.Extensions;
using IxteMex.Api.RemotingHelpers;
using CustomDataChangedEventArgs = IxteMex.Api.Data.Common.CustomDataChangedEventArgs;
using Ride = IxteMex.Api.Data.Brd.Ride;
using IUser = IxteMex.Api.Data.Security.IUser;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IPointOfSale = IxteMex.Api.Data.Organization.IPointOfSale;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10 {
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {

        /// <summary>
        /// Reading the getter builds a new pipeline over ProductChangedInternal each time, so every
        /// caller gets its own chain, Finally hook and resource registration. Because CatchToLog
        /// comes after ObserveOn, an error from the source reaches it on the scheduler thread,
        /// where it is logged through CreateUnexpectedException.
        /// </summary>
        public IObservable<IProduct> ProductChanged {
            get {
                return ProductChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        // Finally runs when the sequence completes, fails or is disposed, so this
                        // line is logged for all three endings and not only for an explicit
                        // unsubscribe.
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ProductChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        // The subscription handed over here is tracked among the plugin's
                        // resources, which ties the lifetime of this subscription to whatever the
                        // plugin does with its resources.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ProductChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Unlike the other streams, each item here is a whole read-only list of users rather than
        /// a single entity, so a subscriber sees the full set per event.
        /// </summary>
        public IObservable<IReadOnlyList<IUser>> UserSessionChanged {
            get {
                return UserSessionChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "UserSessionChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserSessionChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserSessionChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The same pipeline wraps CurrentUserChangedInternal, with a single IUser per item.
        /// </summary>
        public IObservable<IUser> CurrentUserChanged {
            get {
                return CurrentUserChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "CurrentUserChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CurrentUserChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CurrentUserChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The expression-bodied form still rebuilds the pipeline on every read; only the syntax
        /// differs from the getters above.
        /// </summary>
        public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IUser>> UserChanged =>
            UserChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, "UserChanged", Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserChanged”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserChanged”");
                })
                .RemotableForever();

        /// <summary>
        /// The same pipeline applies to ExternalOperationChangedInternal, with event args passed
        /// through unchanged.
        /// </summary>
        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged =>
            ExternalOperationChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, "ExternalOperationChanged", Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ExternalOperationChanged”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ExternalOperationChanged”");
                })
                .RemotableForever();

        /// <summary>
        /// The same pipeline applies to restaurant section changes, wrapped in
        /// EntityChangedEventArgs.
        /// </summary>
        public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged =>
            RestaurantSectionChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, "RestaurantSectionChanged", Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantSectionChanged”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantSectionChanged”");
                })
                .RemotableForever();

        /// <summary>
        /// Here the source is the server entity observable for IGroup rather than an internal
        /// stream. Each event's Entity is converted by a fresh Projector into an ITerminalsGroup.
        /// Select comes before ObserveOn, so that conversion runs on the producer's thread, and an
        /// exception it throws still reaches CatchToLog.
        /// </summary>
        public IObservable<ITerminalsGroup> TerminalsGroupChanged {
            get {
                return Services.ServerEntities.GetObserverableFor<IGroup>()
                    .Select(e => new Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "TerminalsGroupChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TerminalsGroupChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalsGroupChanged”");
                    })
                    .RemotableForever();
            }
        }

        /// <summary>
        /// This mirrors the terminals group stream, but the source is the front entity observable
        /// for IFrontCorporatedProperties, and each entity is projected into an IRestaurant.
        /// </summary>
        public IObservable<IRestaurant> RestaurantChanged => 
            Services.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>()                    
                    .Select(e => new Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "RestaurantChanged", Log, CreateUnexpectedException)
                    .Finally(() => {
                        Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantChanged”");
                    })
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantChanged”");
                    })
                    .RemotableForever();

        /// <summary>
        /// From here on the name passed to CatchToLog comes from nameof, so renaming the property
        /// changes the logged name. The Debug messages keep literal strings and would not follow
        /// such a rename.
        /// </summary>
        public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<Ride>> DeliveryRideChanged =>
            DeliveryRideChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(DeliveryRideChanged), Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “DeliveryRideChanged”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “DeliveryRideChanged”");
                })
                .RemotableForever();

        /// <summary>
        /// Items come straight from provider.PastOrderStorned, with no internal field in between.
        /// </summary>
        public IObservable<StornedPastOrderInfo> PastOrderStorned =>
            provider.PastOrderStorned
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(PastOrderStorned), Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “PastOrderStorned”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “PastOrderStorned”");
                })
                .RemotableForever();

        /// <summary>
        /// The same pipeline applies to CustomDataChangedInternal.
        /// </summary>
        public IObservable<CustomDataChangedEventArgs> CustomDataChanged => 
            this.CustomDataChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(CustomDataChanged), Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “CustomDataChanged”");
                })
                .ForEachSubscription(subscription => {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “CustomDataChanged”");
                })
                .RemotableForever();
        /// <summary>
        /// The same pipeline applies to order changes, wrapped in EntityChangedEventArgs.
        /// </summary>
        public IObservable<IxteMex.Api.Data.Common.EntityChangedEventArgs<IOrder>> OrderChanged => 
            OrderChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(OrderChanged), Log, CreateUnexpectedException)
                .Finally(() => {
                    Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “OrderChanged”");
                })
                .ForEachSubscription(subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “OrderChanged”");
                })
                .RemotableForever();
        /// <summary>
        /// On the first read the ?? operator creates the notification and stores it in
        /// cafeSessionOpening; later reads return that same instance. Subscribing through it calls
        /// SubscribeOnCafeSessionOpening via the RemotableFunc. Since this is an explicit interface
        /// implementation, it is reachable only through an INotificationService reference.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionOpening => cafeSessionOpening ??
            (cafeSessionOpening = new SerializableNotification<(IReceiptPrinter, IViewManager)>(
                new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionOpening)));

        /// <summary>
        /// Подписаться на событие перед открытием кассовой смены
        /// </summary>
        /// <param name="handler">обработчик</param>
        public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter, IViewManager)> handler)
        {
            // Adding plugin lets the provider link the handler to this plugin, and whatever
            // IDisposable the provider returns is passed back to the subscriber unchanged.
            return provider.SubscribeOnCafeSessionOpening(handler, plugin);
        }

        /// <summary>
        /// The tuple in the SerializableNotification type argument carries element names, but tuple
        /// element names do not change type identity, so the instance still matches the unnamed
        /// property type.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionClosing => cafeSessionClosing ??
            (cafeSessionClosing = new SerializableNotification<(IReceiptPrinter receiptPrinter, IViewManager viewManager)>(
                new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionClosing)));

        /// <summary>
        /// Подписаться на событие перед закрытием кассовой смены
        /// </summary>
        /// <param name="handler">обработчик</param>
        public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter, IViewManager)> handler)
        {
            // The handler is forwarded with this plugin, just like the session-opening
            // subscription.
            return provider.SubscribeOnCafeSessionClosing(handler, plugin);
        }

        /// <summary>
        /// The same cache-on-first-read pattern applies, with a five-element tuple holding the
        /// order, point of sale, operation service, view manager and the operation context for
        /// navigating to the payment screen.
        /// </summary>
        INotification<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> INotificationService.NavigatingToPaymentScreen => navigatingToPaymentScreen ??
            (navigatingToPaymentScreen = new SerializableNotification<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>(
                new RemotableFunc<IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>, IDisposable>(SubscribeOnNavigatingToPaymentScreen)));

        /// <summary>
        /// Подписаться на выполнение события
        /// </summary>
        /// <param name="handler">обработчик</param>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(
            IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> handler)
        {
            // The handler is forwarded with this plugin; the provider decides when the handler
            // runs.
            return provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
        }

        /// <summary>
        /// One tuple element is named viewManager in the type argument, which, as with session
        /// closing, does not affect the type match. The created instance is cached in
        /// paymentScreenUpdated.
        /// </summary>
        INotification<(IPaymentScreenUpdatedContext, IViewManager)> INotificationService.PaymentScreenUpdated => paymentScreenUpdated ??
            (paymentScreenUpdated = new SerializableNotification<(IPaymentScreenUpdatedContext, IViewManager viewManager)>(
                new RemotableFunc<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>, IDisposable>(SubscribeOnPaymentScreenUpdated)));

        /// <summary>
        /// Подписаться на выполнение события
        /// </summary>
        /// <param name="handler">обработчик</param>
        public IDisposable SubscribeOnPaymentScreenUpdated(
            IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler)
        {
            // The handler is forwarded with this plugin, and the provider's IDisposable is
            // returned as is.
            return provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
        }
    }
}
