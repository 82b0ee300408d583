extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Attributes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Api.V10Preview2;
using IProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [NotificationProvider]
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        // FrontDeliverySettingsChanged, QuickMenuUpdated, ProductChanged, UserChanged, ExternalOperationChanged and RestaurantSectionChanged are built from NotificationService.DeclaredChangeEvents.cs (the shapes INotificationService declares): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
        /// <summary>
        /// Each notification property builds the same pipeline: events are moved to the default
        /// scheduler so plugin handlers never run on the thread that raised the change, then errors
        /// are logged and turned into an UnexpectedInternalException through
        /// CreateUnexpectedException, then unsubscription and subscription are logged, and finally
        /// the sequence is made remotable. Keep this order when adding a notification, because
        /// operators placed after CatchToLog see only the converted exception.
        /// </summary>
        [EventNotification("Appearance of the new delivery settings in Front", EventNotificationType.Warning)]
        [Obsolete("IConfigurationManager service extension is deprecated. Use GlobalContext.OrderingSettings instead of " +
                  "GlobalContext.ConfigurationManager.DeliverySettings")]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IFrontDeliverySettings> FrontDeliverySettingsChanged => FrontDeliverySettingsChangedInternal
                                                                                    .ObserveOn(Scheduler.Default)
                                                                                    .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IFrontDeliverySettings, UnexpectedInternalException>(
                                                                                        plugin.Name,
                                                                                        nameof(FrontDeliverySettingsChanged),
                                                                                        Log,
                                                                                        CreateUnexpectedException)
                                                                                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(FrontDeliverySettingsChanged)}”"))
                                                                                    .ForEachSubscription<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IFrontDeliverySettings>(
                                                                                        subscription =>
                                                                                        {
                                                                                            // Registering the subscription with the plugin ties
                                                                                            // its lifetime to the plugin, so the plugin's
                                                                                            // resources include every live subscription made
                                                                                            // through this property.
                                                                                            plugin.AddResource(subscription);
                                                                                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(FrontDeliverySettingsChanged)}”");
                                                                                        })
                                                                                    .RemotableForever();

        /// <summary>
        /// Quick menu changes carry no useful payload for plugins, so every server change of
        /// IQuickLabels is reduced to VoidValue.Default. The conversion happens before ObserveOn,
        /// so only the empty value crosses threads.
        /// </summary>
        [EventNotification("Application of updates to quick menu in Front", EventNotificationType.None)]
        public IObservable<VoidValue> QuickMenuUpdated => Services.ServerEntities.GetObserverableFor<IQuickLabels>()
                                                                               .Select(_ => VoidValue.Default)
                                                                               .ObserveOn(Scheduler.Default)
                                                                               .CatchToLog<VoidValue, UnexpectedInternalException>(
                                                                                        plugin.Name,
                                                                                        nameof(QuickMenuUpdated),
                                                                                        Log,
                                                                                        CreateUnexpectedException)
                                                                                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(QuickMenuUpdated)}”"))
                                                                                    .ForEachSubscription<VoidValue>(
                                                                                        subscription =>
                                                                                        {
                                                                                            // Registered with the plugin like the other
                                                                                            // subscriptions, so unsubscription is logged through
                                                                                            // Finally when the sequence ends, fails or is
                                                                                            // disposed.
                                                                                            plugin.AddResource(subscription);
                                                                                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(QuickMenuUpdated)}”");
                                                                                        })
                                                                                    .RemotableForever();

        /// <summary>
        /// The product source is shared with the other members of this partial class. Only the
        /// per-plugin wrapping happens here.
        /// </summary>
        [EventNotification("Product changed", EventNotificationType.None)]
        public IObservable<IProduct> ProductChanged => ProductChangedInternal
                                                                                    .ObserveOn(Scheduler.Default)
                                                                                    .CatchToLog<IProduct, UnexpectedInternalException>(
                                                                                        plugin.Name,
                                                                                        nameof(ProductChanged),
                                                                                        Log,
                                                                                        CreateUnexpectedException)
                                                                                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductChanged)}”"))
                                                                                    .ForEachSubscription<IProduct>(
                                                                                        subscription =>
                                                                                        {
                                                                                            plugin.AddResource(subscription);
                                                                                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductChanged)}”");
                                                                                        })
                                                                                    .RemotableForever();

#endif
        /// <summary>
        /// Each event carries the whole list of users in the changed session, not a single user.
        /// </summary>
        [EventNotification("Session of front registry user changed", EventNotificationType.None)]
        public IObservable<IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserSessionChanged => UserSessionChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>, UnexpectedInternalException>(
                plugin.Name,
                nameof(UserSessionChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserSessionChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    // AddResource runs for every subscription, so a plugin that subscribes twice
                    // holds two registered resources.
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserSessionChanged)}”");
                })
            .RemotableForever();

        [EventNotification("Current user changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser> CurrentUserChanged => CurrentUserChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser, UnexpectedInternalException>(
                plugin.Name,
                nameof(CurrentUserChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CurrentUserChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CurrentUserChanged)}”");
                })
            .RemotableForever();

#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
        [EventNotification("User changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>> UserChanged => UserChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser>, UnexpectedInternalException>(
                plugin.Name,
                nameof(UserChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserChanged)}”");
                })
            .RemotableForever();

        [EventNotification("External operation changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.ExternalOperationChangedEventArgs> ExternalOperationChanged => ExternalOperationChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.ExternalOperationChangedEventArgs, UnexpectedInternalException>(
                plugin.Name,
                nameof(ExternalOperationChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ExternalOperationChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(ExternalOperationChanged)}”");
                })
            .RemotableForever();

        [EventNotification("Restaurant section changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChanged => RestaurantSectionChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>, UnexpectedInternalException>(
                plugin.Name,
                nameof(RestaurantSectionChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantSectionChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantSectionChanged)}”");
                })
            .RemotableForever();
#endif

        /// <summary>
        /// A new Projector is created for each event to convert the server IGroup entity into the
        /// plugin-facing ITerminalsGroup. The projection runs before ObserveOn, on the thread that
        /// raised the change, and an exception from it is still caught and logged by CatchToLog.
        /// </summary>
        [EventNotification("Terminals group changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup> TerminalsGroupChanged => Services.ServerEntities
            .GetObserverableFor<IGroup>()
            .Select(e => new Projector().CreateFrom(e.Entity))
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup, UnexpectedInternalException>(
                plugin.Name,
                nameof(TerminalsGroupChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TerminalsGroupChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TerminalsGroupChanged)}”");
                })
            .RemotableForever();

        // RestaurantChanged, CustomDataChanged and OrderChanged are built from NotificationService.DeclaredChangeEvents.cs (the shapes INotificationService declares): this copy stays out of the build.
#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
        /// <summary>
        /// Restaurant changes come from the front entity store rather than the server one, and each
        /// IFrontCorporatedProperties change is projected to IRestaurant before being handed over.
        /// </summary>
        [EventNotification("Restaurant changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IRestaurant> RestaurantChanged => Services.FrontEntities
            .GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>()
            .Select(e => new Projector().CreateFrom(e.Entity))
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IRestaurant, UnexpectedInternalException>(
                plugin.Name,
                nameof(RestaurantChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantChanged)}”");
                })
            .RemotableForever();

#endif
        [EventNotification("Delivery ride changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChanged => DeliveryRideChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride>, UnexpectedInternalException>(
                plugin.Name,
                nameof(DeliveryRideChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryRideChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryRideChanged)}”");
                })
            .RemotableForever();

        /// <summary>
        /// Voided past orders are taken straight from the provider's stream, and only the
        /// per-plugin wrapping is added here.
        /// </summary>
        [EventNotification("Past order was stornoed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => provider.PastOrderStorned
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.StornedPastOrderInfo, UnexpectedInternalException>(
                plugin.Name,
                nameof(PastOrderStorned),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PastOrderStorned)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PastOrderStorned)}”");
                })
            .RemotableForever();

#if REPEAT_OF_NOTIFICATION_SERVICE_DECLARED_CHANGE_EVENTS
        [EventNotification("Custom data map changed", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.CustomDataChangedEventArgs> CustomDataChanged => CustomDataChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.CustomDataChangedEventArgs, UnexpectedInternalException>(
                plugin.Name,
                nameof(CustomDataChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CustomDataChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CustomDataChanged)}”");
                })
            .RemotableForever();

        /// <summary>
        /// Fires for every order after the server has processed it, including the order currently
        /// open on this terminal.
        /// </summary>
        [EventNotification("Notification about the change of any order (including the currently opened order) after server processing", EventNotificationType.None)]
        public IObservable<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder>> OrderChanged => OrderChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog<IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder>, UnexpectedInternalException>(
                plugin.Name,
                nameof(OrderChanged),
                Log,
                CreateUnexpectedException)
            .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderChanged)}”"))
            .ForEachSubscription(
                subscription =>
                {
                    plugin.AddResource(subscription);
                    Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderChanged)}”");
                })
            .RemotableForever();
#endif

        /// <summary>
        /// The notification object is created on first access and cached in cafeSessionOpening, so
        /// later reads return the same instance. The check and assignment are not synchronized, so
        /// two concurrent first reads may each build an instance, and the last one written is kept.
        /// </summary>
        INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> INotificationService.CafeSessionOpening =>
            cafeSessionOpening ?? (cafeSessionOpening = new SerializableNotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)>(
                                      new RemotableFunc<IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)>, IDisposable>(
                                          SubscribeOnCafeSessionOpening)));
        private INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> cafeSessionOpening;

        /// <summary>
        /// The returned IDisposable comes from the provider, and disposing it ends this handler's
        /// subscription.
        /// </summary>
        [EventNotification("New cafe session is created", EventNotificationType.None)]
        public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> handler) => 
            provider.SubscribeOnCafeSessionOpening(handler, plugin);

        /// <summary>
        /// Lazily created and cached in the same way as CafeSessionOpening, with the same
        /// unsynchronized first access.
        /// </summary>
        INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> INotificationService.CafeSessionClosing =>
            cafeSessionClosing ?? (cafeSessionClosing = new SerializableNotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)>(
                                      new RemotableFunc<IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)>, IDisposable>(
                                          SubscribeOnCafeSessionClosing)));
        private INotification<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> cafeSessionClosing;

        /// <summary>
        /// The plugin is passed together with the handler, as on opening, so the provider can
        /// associate the handler with the plugin that owns it.
        /// </summary>
        [EventNotification("Cafe session was closed", EventNotificationType.None)]
        public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter cafeReceiptPrinter, IViewManager viewManager)> handler) =>
            provider.SubscribeOnCafeSessionClosing(handler, plugin);

    }
}
