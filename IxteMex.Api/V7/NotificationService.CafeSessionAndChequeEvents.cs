extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.OperationContexts;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Extensions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using ExternalOperationChangedEventArgs = IxteMexApiV7::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Every read of this property builds a new pipeline. Two reads therefore give two
        /// independent sequences, each with its own logging and its own resource registration.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        public IObservable<EntityChangedEventArgs<IUser>> UserChanged
        {
            get
            {
                // Changes are moved onto the default scheduler, so plugin handlers never run on
                // the thread that raised the change. A failure in the source is logged under the
                // plugin's name and the notification name, then turned into an
                // UnexpectedInternalException by CreateUnexpectedException.
                return UserChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<EntityChangedEventArgs<IUser>, UnexpectedInternalException>(
                        plugin.Name,
                        "UserChanged",
                        Log,
                        CreateUnexpectedException)
                    .Finally(
                        () =>
                        {
                            // Finally runs once the sequence ends for this subscriber, whether it
                            // completed, failed or was disposed. That makes this the single place
                            // where an unsubscribe is logged.
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “UserChanged”");
                        })
                    .ForEachSubscription(
                        subscription =>
                        {
                            // Each subscription is registered with the plugin as a resource.
                            // Without this, a plugin that forgets to dispose its subscription
                            // would keep receiving changes after it is gone.
                            plugin.AddResource(subscription);

                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “UserChanged”");
                        })
                    .RemotableForever();
            }
        }

        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
        {
            get
            {
                return ExternalOperationChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<ExternalOperationChangedEventArgs, UnexpectedInternalException>(
                        plugin.Name,
                        "ExternalOperationChanged",
                        Log,
                        CreateUnexpectedException)
                    .Finally(
                        () =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “ExternalOperationChanged”");
                        })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);

                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “ExternalOperationChanged”");
                        })
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged
        {
            get
            {
                return RestaurantSectionChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<EntityChangedEventArgs<IRestaurantSection>, UnexpectedInternalException>(
                        plugin.Name,
                        "RestaurantSectionChanged",
                        Log,
                        CreateUnexpectedException)
                    .Finally(
                        () =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantSectionChanged”");
                        })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);

                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantSectionChanged”");
                        })
                    .RemotableForever();
            }
        }
#endif

        /// <summary>
        /// Only the projected group is passed on. Unlike UserChanged, subscribers are not told what
        /// kind of change happened.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        public IObservable<ITerminalsGroup> TerminalsGroupChanged
        {
            get
            {
                // Terminal group changes come from the server-side entity store rather than an
                // internal subject. Each changed entity is projected into an ITerminalsGroup
                // before scheduling, so a failure in the projection also reaches the CatchToLog
                // step.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IGroup>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<ITerminalsGroup, UnexpectedInternalException>(
                        plugin.Name,
                        "TerminalsGroupChanged",
                        Log,
                        CreateUnexpectedException)
                    .Finally(
                        () =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “TerminalsGroupChanged”");
                        })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);

                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “TerminalsGroupChanged”");
                        })
                    .RemotableForever();
            }
        }

        public IObservable<IRestaurant> RestaurantChanged
        {
            get
            {
                // The restaurant is read from the front-side entity store, unlike
                // TerminalsGroupChanged. Each change is mapped to a fresh IRestaurant through a
                // new Projector.
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IRestaurant, UnexpectedInternalException>(
                        plugin.Name,
                        "RestaurantChanged",
                        Log,
                        CreateUnexpectedException)
                    .Finally(
                        () =>
                        {
                            Log.Debug($"Plugin “{plugin.Name}” unsubscribed from notification “RestaurantChanged”");
                        })
                    .ForEachSubscription(
                        subscription =>
                        {
                            plugin.AddResource(subscription);

                            Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “RestaurantChanged”");
                        })
                    .RemotableForever();
            }
        }
#endif

        /// <summary>
        /// The notification is created on first access and cached in its field, so later reads
        /// return the same instance. There is no locking, so two threads reading it for the first
        /// time at the same moment may each build one.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> INotificationService.CafeSessionOpening => cafeSessionOpening
            ?? (cafeSessionOpening = new SerializableNotification<ValueTuple<IReceiptPrinter, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IReceiptPrinter, IViewManager>>, IDisposable>(SubscribeOnCafeSessionOpening)));
#endif

        /// <summary>
        /// The remotable wrapper calls this method whenever a plugin subscribes. The plugin is
        /// passed along so the provider can tie the handler to it, and disposing the returned
        /// object removes the handler.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(IRemotableAction<ValueTuple<IReceiptPrinter, IViewManager>> handler)
        {
            return provider.SubscribeOnCafeSessionOpening(handler, plugin);
        }
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IReceiptPrinter, IViewManager>> INotificationService.CafeSessionClosing => cafeSessionClosing
            ?? (cafeSessionClosing = new SerializableNotification<ValueTuple<IReceiptPrinter, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IReceiptPrinter, IViewManager>>, IDisposable>(SubscribeOnCafeSessionClosing)));
#endif

        public IDisposable SubscribeOnCafeSessionClosing(IRemotableAction<ValueTuple<IReceiptPrinter, IViewManager>> handler)
        {
            return provider.SubscribeOnCafeSessionClosing(handler, plugin);
        }
        /// <summary>
        /// The operation context is the fifth element of the tuple. It is how a handler interacts
        /// with navigation to the payment screen, beyond just reading the order.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> INotificationService.NavigatingToPaymentScreen => navigatingToPaymentScreen
            ?? (navigatingToPaymentScreen = new SerializableNotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>>, IDisposable>(SubscribeOnNavigatingToPaymentScreen)));
#endif

        public IDisposable SubscribeOnNavigatingToPaymentScreen(IRemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext>> handler)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
        }
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<PaymentScreenUpdatedContext, IViewManager>> INotificationService.PaymentScreenUpdated => paymentScreenUpdated
            ?? (paymentScreenUpdated = new SerializableNotification<ValueTuple<PaymentScreenUpdatedContext, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<PaymentScreenUpdatedContext, IViewManager>>, IDisposable>(SubscribeOnPaymentScreenUpdated)));
#endif

        public IDisposable SubscribeOnPaymentScreenUpdated(IRemotableAction<ValueTuple<PaymentScreenUpdatedContext, IViewManager>> handler)
        {
            return provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
        }
        /// <summary>
        /// The handler gets the order together with the cooking items being sent. This lets it look
        /// at the items before the service cheque is produced.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>> INotificationService.BeforeServiceCheque => beforeServiceCheque
            ?? (beforeServiceCheque = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>>, IDisposable>(SubscribeOnBeforeServiceCheque)));
#endif

        public IDisposable SubscribeOnBeforeServiceCheque(IRemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeServiceCheque(handler, plugin);
        }
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> INotificationService.ServiceChequePrinted => serviceChequePrinted
            ?? (serviceChequePrinted = new SerializableNotification<ValueTuple<IOrder, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>>, IDisposable>(SubscribeOnServiceChequePrinted)));
#endif

        public IDisposable SubscribeOnServiceChequePrinted(IRemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnServiceChequePrinted(handler, plugin);
        }
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> INotificationService.BeforeOrderBill => beforeOrderBill
            ?? (beforeOrderBill = new SerializableNotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>>, IDisposable>(SubscribeOnBeforeOrderBill)));
#endif

        public IDisposable SubscribeOnBeforeOrderBill(IRemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeOrderBill(handler, plugin);
        }
        /// <summary>
        /// This is a function notification, not an action: the handler receives a Guid and returns
        /// a BillCheque. The hook therefore supplies content to the printing step instead of only
        /// observing it.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<Guid, BillCheque> INotificationService.BillChequePrinting => billChequePrinting
            ?? (billChequePrinting = new SerializableNotification<Guid, BillCheque>(new RemotableFunc<IRemotableFunc<Guid, BillCheque>, IDisposable>(SubscribeOnBillChequePrinting)));
#endif

        public IDisposable SubscribeOnBillChequePrinting(IRemotableFunc<Guid, BillCheque> handler)
        {
            return provider.SubscribeOnBillChequePrinting(handler, plugin);
        }
        /// <summary>
        /// This works the same way as BillChequePrinting. The handler maps a Guid to a CashCheque
        /// that the provider uses.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<Guid, CashCheque> INotificationService.CashChequePrinting => cashChequePrinting
            ?? (cashChequePrinting = new SerializableNotification<Guid, CashCheque>(new RemotableFunc<IRemotableFunc<Guid, CashCheque>, IDisposable>(SubscribeOnCashChequePrinting)));
#endif

        public IDisposable SubscribeOnCashChequePrinting(IRemotableFunc<Guid, CashCheque> handler)
        {
            return provider.SubscribeOnCashChequePrinting(handler, plugin);
        }
        /// <summary>
        /// The Guid in the tuple is separate from the order itself. The IUser is sent next to the
        /// order.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OperationEventSubscriptions.cs
        INotification<ValueTuple<IOrder, Guid, IUser>> INotificationService.OrderStorned => orderStorned
            ?? (orderStorned = new SerializableNotification<ValueTuple<IOrder, Guid, IUser>>(new RemotableFunc<IRemotableAction<ValueTuple<IOrder, Guid, IUser>>, IDisposable>(SubscribeOnOrderStorned)));
#endif

        public IDisposable SubscribeOnOrderStorned(IRemotableAction<ValueTuple<IOrder, Guid, IUser>> handler)
        {
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }
    }
}
