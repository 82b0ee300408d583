extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.OperationContexts;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;
using ServicesFront = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
        
#if REPEAT_OF_NotificationService_TerminalsGroupChanged // a repeat: NotificationService.TerminalsGroupChanged is built in NotificationService.RemotableActionNotifications.cs
        public IObservable<ITerminalsGroup> TerminalsGroupChanged {
            get {
                // Each read of this property builds a new pipeline, so plugins should subscribe to
                // the returned observable rather than read the property repeatedly. Every entity
                // change is projected into a fresh plugin-facing object.
                return Services.ServerEntities.GetObserverableFor<ServicesFront.IGroup>()
                    .Select(e => new Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, nameof(TerminalsGroupChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(TerminalsGroupChanged)}”"))
                    .ForEachSubscription(subscription => {
                        // Registering the subscription as a plugin resource ties its lifetime to
                        // the plugin, so the feed is torn down with the plugin even if the plugin
                        // never disposes it.
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(TerminalsGroupChanged)}”");
                    })
                    .RemotableForever();
            }
        }
#endif
        
#if REPEAT_OF_NotificationService_RestaurantChanged // a repeat: NotificationService.RestaurantChanged is built in NotificationService.RemotableActionNotifications.cs
        public IObservable<IRestaurant> RestaurantChanged {
            get {
                return Services.FrontEntities.GetObserverableFor<ServicesFront.IFrontCorporatedProperties>()
                    .Select(e => new Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, nameof(RestaurantChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(RestaurantChanged)}”"))
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(RestaurantChanged)}”");
                    })
                    .RemotableForever();
            }
        }
#endif
        
#if REPEAT_OF_NotificationService_DeliveryRideChanged // a repeat: NotificationService.DeliveryRideChanged is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Same pipeline as the other feeds: events move to the default scheduler, so plugin
        /// handlers never run on the source's thread, and errors are logged and converted by
        /// CreateUnexpectedException before reaching the plugin.
        /// </summary>
        public IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged {
            get {
                return DeliveryRideChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, nameof(DeliveryRideChanged), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(DeliveryRideChanged)}”"))
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(DeliveryRideChanged)}”");
                    })
                    .RemotableForever();
            }
        }
#endif
        
#if REPEAT_OF_NotificationService_PastOrderStorned // a repeat: NotificationService.PastOrderStorned is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Voided past orders come from the provider's feed; wrapping, logging and ownership follow
        /// the same order as the other feeds.
        /// </summary>
        public IObservable<StornedPastOrderInfo> PastOrderStorned {
            get {
                return provider.PastOrderStorned
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, nameof(PastOrderStorned), Log, CreateUnexpectedException)
                    .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(PastOrderStorned)}”"))
                    .ForEachSubscription(subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(PastOrderStorned)}”");
                    })
                    .RemotableForever();
            }
        }
#endif

#if REPEAT_OF_NotificationService_CustomDataChanged // a repeat: NotificationService.CustomDataChanged is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// The operator order matters: ObserveOn comes before CatchToLog so errors raised while
        /// delivering on the scheduler are also logged, and Finally sits outside them so the
        /// unsubscribe message is written whether the feed completes, fails or is disposed.
        /// </summary>
        public IObservable<CustomDataChangedEventArgs> CustomDataChanged => 
            CustomDataChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(CustomDataChanged), Log, CreateUnexpectedException)
                .Finally(() => Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “{nameof(CustomDataChanged)}”"))
                .ForEachSubscription(
                    subscription => {
                        plugin.AddResource(subscription);
                        Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{nameof(CustomDataChanged)}”");
                    })
                .RemotableForever();
#endif


#if REPEAT_OF_NotificationService_CafeSessionOpening // a repeat: NotificationService.CafeSessionOpening is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// The INotification is built once per service instance and cached in its field, so every
        /// read returns the same object; the SubscribeOn method it wraps is what actually registers
        /// a handler.
        /// </summary>
        INotification<(IReceiptPrinter ReceiptPrinter, IViewManager ViewManager)> INotificationService.CafeSessionOpening =>
            cafeSessionOpening ??= new SerializableNotification<(IReceiptPrinter, IViewManager)>(new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionOpening));
#endif
        /// <summary>
        /// The handler is passed to the provider together with this plugin, so the provider can
        /// attribute and clean up the subscription per plugin; the returned IDisposable removes the
        /// handler.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<(IReceiptPrinter ReceiptPrinter, IViewManager ViewManager)> handler)
            => provider.SubscribeOnCafeSessionOpening(handler, plugin);


#if REPEAT_OF_NotificationService_CafeSessionClosing // a repeat: NotificationService.CafeSessionClosing is built in NotificationService.RemotableActionNotifications.cs
        INotification<(IReceiptPrinter ReceiptPrinter, IViewManager ViewManager)> INotificationService.CafeSessionClosing =>
            cafeSessionClosing ??= new SerializableNotification<(IReceiptPrinter, IViewManager)>(new RemotableFunc<IRemotableAction<(IReceiptPrinter, IViewManager)>, IDisposable>(SubscribeOnCafeSessionClosing));
#endif
        public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<(IReceiptPrinter ReceiptPrinter, IViewManager ViewManager)> handler)
            => provider.SubscribeOnCafeSessionClosing(handler, plugin);


#if REPEAT_OF_NotificationService_NavigatingToPaymentScreen // a repeat: NotificationService.NavigatingToPaymentScreen is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Handlers receive the order, the point of sale for the operator, an operation service, a
        /// view manager and a context for the move to the payment screen.
        /// </summary>
        INotification<(IOrder Order, IPointOfSale PointOfSaleForOperator, IOperationService OperationService, IViewManager ViewManager, INavigatingToPaymentScreenOperationContext Context)> INotificationService.NavigatingToPaymentScreen =>
            navigatingToPaymentScreen ??= new SerializableNotification<(IOrder Order, IPointOfSale PointOfSaleForOperator, IOperationService OperationService, IViewManager ViewManager, INavigatingToPaymentScreenOperationContext Context)>(new RemotableFunc<IRemotableAction<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>, IDisposable>(SubscribeOnNavigatingToPaymentScreen));
#endif
        public IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<(IOrder Order, IPointOfSale PointOfSaleForOperator, IOperationService OperationService, IViewManager ViewManager, INavigatingToPaymentScreenOperationContext Context)> handler)
            => provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);


#if REPEAT_OF_NotificationService_PaymentScreenUpdated // a repeat: NotificationService.PaymentScreenUpdated is built in NotificationService.RemotableActionNotifications.cs
        INotification<(IPaymentScreenUpdatedContext Context, IViewManager ViewManager)> INotificationService.PaymentScreenUpdated =>
            paymentScreenUpdated ??= new SerializableNotification<(IPaymentScreenUpdatedContext, IViewManager)>(new RemotableFunc<IRemotableAction<(IPaymentScreenUpdatedContext, IViewManager)>, IDisposable>(SubscribeOnPaymentScreenUpdated));
#endif
        public IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<(IPaymentScreenUpdatedContext Context, IViewManager ViewManager)> handler)
            => provider.SubscribeOnPaymentScreenUpdated(handler, plugin);


#if REPEAT_OF_NotificationService_BeforeServiceCheque // a repeat: NotificationService.BeforeServiceCheque is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// AlreadyCookingItems lists the order items already sent for cooking before this kitchen
        /// receipt.
        /// </summary>
        INotification<(IOrder Order, IReadOnlyCollection<IOrderCookingItem> AlreadyCookingItems, IOperationService OperationService, IViewManager ViewManager)> INotificationService.BeforeServiceCheque =>
            beforeServiceCheque ??= new SerializableNotification<(IOrder Order, IReadOnlyCollection<IOrderCookingItem> AlreadyCookingItems, IOperationService OperationService, IViewManager ViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>, IDisposable>(SubscribeOnBeforeServiceCheque));
#endif
        public IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<(IOrder Order, IReadOnlyCollection<IOrderCookingItem> AlreadyCookingItems, IOperationService OperationService, IViewManager ViewManager)> handler)
            => provider.SubscribeOnBeforeServiceCheque(handler, plugin);


#if REPEAT_OF_NotificationService_ServiceChequePrinted // a repeat: NotificationService.ServiceChequePrinted is built in NotificationService.RemotableActionNotifications.cs
        INotification<(IOrder Order, IOperationService OperationService, IViewManager ViewManager)> INotificationService.ServiceChequePrinted =>
            serviceChequePrinted ??= new SerializableNotification<(IOrder Order, IOperationService OperationService, IViewManager ViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IOperationService, IViewManager)>, IDisposable>(SubscribeOnServiceChequePrinted));
#endif
        public IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<(IOrder Order, IOperationService OperationService, IViewManager ViewManager)> handler)
            => provider.SubscribeOnServiceChequePrinted(handler, plugin);


#if REPEAT_OF_NotificationService_BeforeOrderBill // a repeat: NotificationService.BeforeOrderBill is built in NotificationService.RemotableActionNotifications.cs
        INotification<(IOrder Order, IUser Waiter, IOperationService OperationService, IViewManager ViewManager)> INotificationService. BeforeOrderBill =>
            beforeOrderBill ??= new SerializableNotification<(IOrder Order, IUser Waiter, IOperationService OperationService, IViewManager ViewManager)>(new RemotableFunc<IRemotableAction<(IOrder, IUser, IOperationService, IViewManager)>, IDisposable>(SubscribeOnBeforeOrderBill));
#endif
        public IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<(IOrder Order, IUser Waiter, IOperationService OperationService, IViewManager ViewManager)> handler)
            => provider.SubscribeOnBeforeOrderBill(handler, plugin);


#if REPEAT_OF_NotificationService_BillChequePrinting // a repeat: NotificationService.BillChequePrinting is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Unlike the action hooks above, bill and cash receipt hooks take functions: the handler
        /// gets a Guid and returns a receipt object, so a plugin supplies content rather than only
        /// observing.
        /// </summary>
        INotification<Guid, BillCheque> INotificationService.BillChequePrinting =>
            billChequePrinting ??= new SerializableNotification<Guid, BillCheque>(new RemotableFunc<IRemotableFunc<Guid, BillCheque>, IDisposable>(SubscribeOnBillChequePrinting));
#endif
        public IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, BillCheque> handler)
            => provider.SubscribeOnBillChequePrinting(handler, plugin);


#if REPEAT_OF_NotificationService_CashChequePrinting // a repeat: NotificationService.CashChequePrinting is built in NotificationService.RemotableActionNotifications.cs
        INotification<Guid, CashCheque> INotificationService.CashChequePrinting =>
            cashChequePrinting ??= new SerializableNotification<Guid, CashCheque>(new RemotableFunc<IRemotableFunc<Guid, CashCheque>, IDisposable>(SubscribeOnCashChequePrinting));
#endif
        public IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, CashCheque> handler)
            => provider.SubscribeOnCashChequePrinting(handler, plugin);


#if REPEAT_OF_NotificationService_OrderStorned // a repeat: NotificationService.OrderStorned is built in NotificationService.RemotableActionNotifications.cs
        /// <summary>
        /// Handlers get the order, the id of the voided item and the waiter.
        /// </summary>
        INotification<(IOrder Order, Guid DeletedItemId, IUser Waiter)> INotificationService.OrderStorned =>
            orderStorned ??= new SerializableNotification<(IOrder Order, Guid DeletedItemId, IUser Waiter)>(new RemotableFunc<IRemotableAction<(IOrder, Guid, IUser)>, IDisposable>(SubscribeOnOrderStorned));
#endif
        public IDisposable SubscribeOnOrderStorned(IRemotableAction<(IOrder Order, Guid DeletedItemId, IUser Waiter)> handler)
            => provider.SubscribeOnOrderStorned(handler, plugin);
    }
}
