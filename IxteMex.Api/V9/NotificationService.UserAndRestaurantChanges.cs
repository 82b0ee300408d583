extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using Brarovo.CashServer.Services.Data;

using IPaymentScreenUpdatedContext = IxteMexApiV9::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext;
using INavigatingToPaymentScreenOperationContext = IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext;
using System.Runtime.CompilerServices;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9 {
	using IxteMexApiV9::IxteMex.Api;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.UI;
  sealed partial class NotificationService : MarshalByRefObject, INotificationService {
    // The notifications' cached wrappers (V10's fields).
    private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> cafeSessionClosing;
    private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> cafeSessionOpening;
    private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager, IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext context)> navigatingToPaymentScreen;
    private IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> paymentScreenUpdated;
#if REPEAT_OF_NotificationService_ProductChanged // a repeat: NotificationService.ProductChanged is built in NotificationService.ClientPaymentAndScreenChanges.cs
    /// <inheritdoc cref="INotificationService.ProductChanged"/>
    [PublicAPI]
    public IObservable<IProduct> ProductChanged {
      get {
        // Each read of this property builds a new pipeline, so every subscriber gets its own
        // chain. ObserveOn moves delivery to the thread pool, so plugin handlers never run on the
        // thread that raised the change. CatchToLog sits before Finally and ForEachSubscription,
        // so a source error is logged under this plugin and notification name before the
        // unsubscribe log runs.
        return ProductChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(ProductChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ProductChanged)}”"))
          .ForEachSubscription(
            subscription => {
              // The subscription is registered with the plugin that made it, so it stays tied to
              // that plugin rather than only to the caller's handle. This runs once per subscribe,
              // not once per property read.
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(ProductChanged)}”");
            })
          .RemotableForever();
      }
    }
#endif
    /// <inheritdoc cref="INotificationService.UserSessionChanged"/>
    [PublicAPI]
    public IObservable<IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> UserSessionChanged {
      get {
        // Same pipeline as the product notification: delivery on the thread pool, errors logged
        // under this name, and the subscription bound to the plugin.
        return UserSessionChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(UserSessionChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserSessionChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserSessionChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.CurrentUserChanged"/>
    [PublicAPI]
    public IObservable<IxteMexApiV9::IxteMex.Api.Data.Security.IUser> CurrentUserChanged {
      get {
        return CurrentUserChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(CurrentUserChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CurrentUserChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(CurrentUserChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.UserChanged"/>
    [PublicAPI]
    public IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Security.IUser>> UserChanged {
      get {
        return UserChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(UserChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(UserChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(UserChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.ExternalOperationChanged"/>
    [PublicAPI]
    public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged {
      get {
        return ExternalOperationChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(ExternalOperationChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(ExternalOperationChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(ExternalOperationChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.RestaurantSectionChanged"/>
    [PublicAPI]
    public IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>> RestaurantSectionChanged {
      get {
        return RestaurantSectionChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(RestaurantSectionChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantSectionChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantSectionChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.TerminalsGroupChanged"/>
    [PublicAPI]
    public IObservable<ITerminalsGroup> TerminalsGroupChanged {
      get {
        // Terminal groups come from server entities. Each event is projected into the API type
        // here, before ObserveOn, so the projection runs on the thread that raised the event and
        // plugins only ever receive the projected object.
        return Services.ServerEntities
          .GetObserverableFor<IGroup>()
          .Select(e => new Projector().CreateFrom(e.Entity))
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(TerminalsGroupChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TerminalsGroupChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(TerminalsGroupChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.RestaurantChanged"/>
    [PublicAPI]
    public IObservable<IRestaurant> RestaurantChanged {
      get {
        // Venue settings come from front entities rather than server entities. As with terminal
        // groups, each change is projected before the thread switch, and a new Projector is made
        // for every event.
        return Services.FrontEntities
          .GetObserverableFor<IFrontCorporatedProperties>()
          .Select(e => new Projector().CreateFrom(e.Entity))
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(RestaurantChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.DeliveryRideChanged"/>
    [PublicAPI]
    public IObservable<EntityChangedEventArgs<IxteMexApiV9::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChanged {
      get {
        return DeliveryRideChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(DeliveryRideChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryRideChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryRideChanged)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.PastOrderStorned"/>
    [PublicAPI]
    public IObservable<StornedPastOrderInfo> PastOrderStorned {
      get {
        // Unlike the other notifications, reversals of past orders come straight from the
        // provider, but they get the same threading, logging and plugin binding.
        return provider.PastOrderStorned
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(PastOrderStorned), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PastOrderStorned)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(PastOrderStorned)}”");
            })
          .RemotableForever();
      }
    }
    /// <inheritdoc cref="INotificationService.CustomDataChanged"/>
    [PublicAPI]
    public IObservable<CustomDataChangedEventArgs> CustomDataChanged {
      get {
        return CustomDataChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(CustomDataChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CustomDataChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(CustomDataChanged)}”");
            })
          .RemotableForever();
      }
    }
#if REPEAT_OF_NotificationService_OrderChanged // a repeat: NotificationService.OrderChanged is built in NotificationService.OrderAndDeliveryChanges.cs
    /// <inheritdoc cref="INotificationService.OrderChanged"/>
    [PublicAPI]
    public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged {
      get {
        // Order changes use the same pipeline. The Finally log also runs when the source completes
        // or fails, not only when the subscriber disposes.
        return OrderChangedInternal
          .ObserveOn(Scheduler.Default)
          .CatchToLog(plugin.Name, nameof(OrderChanged), Log, CreateUnexpectedException)
          .Finally(() => Log.Debug($@"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(OrderChanged)}”"))
          .ForEachSubscription(
            subscription => {
              plugin.AddResource(subscription);
              Log.Debug($@"Plugin “{plugin.Name}” subscribed to notification “{nameof(OrderChanged)}”"); 
            })
          .RemotableForever();
      }
    }
#endif
    /// <summary>
    /// The notification wrapper is created on first access and cached in the field, so later reads
    /// return the same object. It wraps a remotable delegate to the public subscribe method below,
    /// so the object can cross the remoting boundary.
    /// </summary>
    IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.CafeSessionOpening => cafeSessionOpening ??= new SerializableNotification<(IReceiptPrinter, IViewManager)>(new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionOpening));
    /// <summary>
    /// The plugin is passed along with the handler, so the provider can attribute this subscription
    /// to the calling plugin. The returned IDisposable comes from the provider.
    /// </summary>
    public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler) => provider.SubscribeOnCafeSessionOpening(handler, plugin);
    /// <summary>
    /// Closing a cash shift follows the same lazy, cached pattern as opening one, with the same
    /// printer and view manager pair.
    /// </summary>
    IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.UI.IReceiptPrinter, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.CafeSessionClosing => cafeSessionClosing ??= new SerializableNotification<(IReceiptPrinter, IViewManager)>(new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionClosing));
    public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter printer, IViewManager viewManager)> handler) => provider.SubscribeOnCafeSessionClosing(handler, plugin);
    /// <summary>
    /// The tuple element names are part of the notification type. The remotable delegate is
    /// declared with the unnamed tuple, which C# treats as the same type, so the method group still
    /// converts.
    /// </summary>
    IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale, IxteMexApiV9::IxteMex.Api.IOperationService operationService, IxteMexApiV9::IxteMex.Api.UI.IViewManager viewManager, IxteMexApiV9::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext context)> INotificationService.NavigatingToPaymentScreen => navigatingToPaymentScreen ??= new SerializableNotification<(IOrder order, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)>(new RemotableFunc<IRemotableAction<(IOrder, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>, IDisposable>(SubscribeOnNavigatingToPaymentScreen));
    public IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder order, IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale, IOperationService operationService, IViewManager viewManager, INavigatingToPaymentScreenOperationContext context)> handler) => provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
    /// <summary>
    /// Payment screen updates are cached in their own field, so they don't share a wrapper with the
    /// step that leads to the payment screen.
    /// </summary>
    IxteMexApiV9::IxteMex.Api.RemotingHelpers.INotification<(IxteMexApiV9::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IxteMexApiV9::IxteMex.Api.UI.IViewManager)> INotificationService.PaymentScreenUpdated => paymentScreenUpdated ??= new SerializableNotification<(IPaymentScreenUpdatedContext, IViewManager)>(new RemotableFunc<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>, IDisposable>(SubscribeOnPaymentScreenUpdated));
    public IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext operationContext, IViewManager viewManager)> handler) => provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
  }
}
