/*
 * Exposes the service's plugin-facing notifications in two styles. Observable properties take a
 * change stream (an internal one, the provider's, or a server or front entity stream), move
 * delivery onto the default scheduler, and pass failures to CatchToLog with the plugin name, the
 * property name, Log and CreateUnexpectedException. Each subscription is then handed to
 * plugin.AddResource, and the result is wrapped with RemotableForever. Explicit
 * INotificationService properties lazily build a SerializableNotification around a matching public
 * Subscribe method. That method forwards the remotable handler, together with plugin, to provider
 * and returns the IDisposable that ends the subscription.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Expression-bodied, so every read builds a new pipeline over
        /// RestaurantSectionChangedInternal. ObserveOn comes before CatchToLog, so errors raised
        /// after the hop to Scheduler.Default are also caught and logged under this property's
        /// name. ForEachSubscription registers each subscription with the plugin through
        /// AddResource.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged => RestaurantSectionChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(RestaurantSectionChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Listens to server entity changes for the group type and keeps only e.Entity, so
        /// subscribers get the projected ITerminalsGroup without the change arguments. A new
        /// Projector is created for every event before the same scheduling, logging and
        /// resource-registration steps as the other streams.
        /// </summary>
        public IObservable<ITerminalsGroup> TerminalsGroupChanged => Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IGroup>()
            .Select(e => new Projector().CreateFrom(e.Entity))
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(TerminalsGroupChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Built like TerminalsGroupChanged, but the source is the front entity stream for the
        /// corporated-properties type, and each entity is projected to IRestaurant.
        /// </summary>
        public IObservable<IRestaurant> RestaurantChanged => Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>()
            .Select(e => new Projector().CreateFrom(e.Entity))
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(RestaurantChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Unlike the two projected streams, this one passes on the full EntityChangedEventArgs
        /// from DeliveryRideChangedInternal. Subscribers therefore get the change arguments, not
        /// just the ride.
        /// </summary>
        public IObservable<IxteMexApiV8::IxteMex.Api.Data.Common.EntityChangedEventArgs<IxteMexApiV8::IxteMex.Api.Data.Brd.Ride>> DeliveryRideChanged => DeliveryRideChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(DeliveryRideChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Taken straight from provider.PastOrderStorned rather than an internal stream. The
        /// wrapping steps match the other properties.
        /// </summary>
        public IObservable<IxteMexApiV8::IxteMex.Api.Data.Orders.StornedPastOrderInfo> PastOrderStorned => provider.PastOrderStorned
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(PastOrderStorned), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// Re-exposes CustomDataChangedInternal with the same scheduling, error logging, resource
        /// registration and remoting wrapper.
        /// </summary>
        public IObservable<IxteMexApiV8::IxteMex.Api.Data.Common.CustomDataChangedEventArgs> CustomDataChanged => CustomDataChangedInternal
            .ObserveOn(Scheduler.Default)
            .CatchToLog(plugin.Name, nameof(CustomDataChanged), Log, CreateUnexpectedException)
            .ForEachSubscription(plugin.AddResource)
            .RemotableForever();

        /// <summary>
        /// The first read creates the SerializableNotification and stores it in cafeSessionOpening.
        /// Later reads return that same cached object. Because the implementation is explicit, this
        /// property is reachable only through INotificationService, while the Subscribe method it
        /// wraps stays public.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.INotification<(IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter, IxteMexApiV8::IxteMex.Api.UI.IViewManager)> INotificationService.CafeSessionOpening => cafeSessionOpening ?? (cafeSessionOpening = new SerializableNotification<ValueTuple<IReceiptPrinter, IViewManager>>(SubscribeOnCafeSessionOpening));
        /// <summary>
        /// The delegate that the SerializableNotification calls when a handler subscribes. plugin
        /// is passed along so the provider can tie the subscription to this plugin. The returned
        /// IDisposable is the only way to unsubscribe.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<ValueTuple<IReceiptPrinter, IViewManager>> handler)
        {
            return provider.SubscribeOnCafeSessionOpening(handler, plugin);
        }

        /// <summary>
        /// Same lazy caching as CafeSessionOpening, using the separate cafeSessionClosing field, so
        /// the two notifications never share an instance.
        /// </summary>
        IxteMexApiV8::IxteMex.Api.INotification<(IxteMexApiV8::IxteMex.Api.Extensions.IReceiptPrinter, IxteMexApiV8::IxteMex.Api.UI.IViewManager)> INotificationService.CafeSessionClosing => cafeSessionClosing ?? (cafeSessionClosing = new SerializableNotification<ValueTuple<IReceiptPrinter, IViewManager>>(SubscribeOnCafeSessionClosing));
        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<ValueTuple<IReceiptPrinter, IViewManager>> handler)
        {
            return provider.SubscribeOnCafeSessionClosing(handler, plugin);
        }

        /// <summary>
        /// The tuple carries five values, and the last is the navigating-to-payment-screen
        /// operation context. The cached field and SubscribeOnNavigatingToPaymentScreen must use
        /// the identical tuple type.
        /// </summary>
        INotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, IxteMexApiV8::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> INotificationService.NavigatingToPaymentScreen => navigatingToPaymentScreen ?? (navigatingToPaymentScreen = new SerializableNotification<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, IxteMexApiV8::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>>(SubscribeOnNavigatingToPaymentScreen));
        public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<ValueTuple<IOrder, IPointOfSale, IOperationService, IViewManager, IxteMexApiV8::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext>> handler)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
        }

        /// <summary>
        /// Lazily caches a notification whose payload pairs the payment-screen-updated context with
        /// the view manager.
        /// </summary>
        INotification<ValueTuple<IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IViewManager>> INotificationService.PaymentScreenUpdated => paymentScreenUpdated ?? (paymentScreenUpdated = new SerializableNotification<ValueTuple<IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IViewManager>>(SubscribeOnPaymentScreenUpdated));
        public IDisposable SubscribeOnPaymentScreenUpdated(RemotableAction<ValueTuple<IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IViewManager>> handler)
        {
            return provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
        }

        /// <summary>
        /// The payload includes the read-only collection of cooking items along with the order.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> INotificationService.BeforeServiceCheque => beforeServiceCheque ?? (beforeServiceCheque = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>>(SubscribeOnBeforeServiceCheque));
        public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeServiceCheque(handler, plugin);
        }

        /// <summary>
        /// Payload is order, operation service and view manager, with no item collection.
        /// </summary>
        INotification<ValueTuple<IOrder, IOperationService, IViewManager>> INotificationService.ServiceChequePrinted => serviceChequePrinted ?? (serviceChequePrinted = new SerializableNotification<ValueTuple<IOrder, IOperationService, IViewManager>>(SubscribeOnServiceChequePrinted));
        public IDisposable SubscribeOnServiceChequePrinted(RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnServiceChequePrinted(handler, plugin);
        }

        /// <summary>
        /// Payload adds the IUser next to the order, operation service and view manager.
        /// </summary>
        INotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> INotificationService.BeforeOrderBill => beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<ValueTuple<IOrder, IUser, IOperationService, IViewManager>>(SubscribeOnBeforeOrderBill));
        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<ValueTuple<IOrder, IUser, IOperationService, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeOrderBill(handler, plugin);
        }

        /// <summary>
        /// This notification has two type arguments. Its handler is a RemotableFunc&lt;Guid,
        /// BillCheque&gt;, so subscribers return a BillCheque for the Guid they receive instead of
        /// only observing an event.
        /// </summary>
        INotification<Guid, BillCheque> INotificationService.BillChequePrinting => billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, BillCheque>(SubscribeOnBillChequePrinting));
        /// <summary>
        /// Forwards the value-returning handler to the provider, which obtains the BillCheque from
        /// it.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> handler)
        {
            return provider.SubscribeOnBillChequePrinting(handler, plugin);
        }

        /// <summary>
        /// Built like BillChequePrinting, but the handler returns a CashCheque for the given Guid.
        /// </summary>
        INotification<Guid, CashCheque> INotificationService.CashChequePrinting => cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, CashCheque>(SubscribeOnCashChequePrinting));
        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> handler)
        {
            return provider.SubscribeOnCashChequePrinting(handler, plugin);
        }

        /// <summary>
        /// Payload is the order, a Guid and the user.
        /// </summary>
        INotification<ValueTuple<IOrder, Guid, IUser>> INotificationService.OrderStorned => orderStorned ?? (orderStorned = new SerializableNotification<ValueTuple<IOrder, Guid, IUser>>(SubscribeOnOrderStorned));
        public IDisposable SubscribeOnOrderStorned(RemotableAction<ValueTuple<IOrder, Guid, IUser>> handler)
        {
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }

        /// <summary>
        /// Same shape as OrderStorned, but the payload carries a Guid array instead of a single
        /// Guid.
        /// </summary>
        INotification<ValueTuple<IOrder, Guid[], IUser>> INotificationService.OrderSplittedByCashRegisters => orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<ValueTuple<IOrder, Guid[], IUser>>(SubscribeOnOrderSplittedByCashRegisters));
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<ValueTuple<IOrder, Guid[], IUser>> handler)
        {
            return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
        }

        /// <summary>
        /// The payload has six elements: root items and modifier items as separate read-only
        /// collections, plus the deletion method, the user and the view manager.
        /// </summary>
        INotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> INotificationService.BeforeDeletePrintedItems => beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>>(SubscribeOnBeforeDeletePrintedItems));
        public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<ValueTuple<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager>> handler)
        {
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }

        /// <summary>
        /// Backing fields for the lazily created notifications. Each stays null until its property
        /// is first read, and after that it holds the instance returned on every later read.
        /// </summary>
        private INotification<(IReceiptPrinter, IViewManager)> cafeSessionOpening;
        private INotification<(IReceiptPrinter, IViewManager)> cafeSessionClosing;
        private INotification<(IOrder, IPointOfSale, IOperationService, IViewManager, IxteMexApiV8::IxteMex.Api.OperationContexts.INavigatingToPaymentScreenOperationContext)> navigatingToPaymentScreen;
        private INotification<(IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext, IViewManager)> paymentScreenUpdated;
        private INotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)> beforeServiceCheque;
        private INotification<(IOrder, IOperationService, IViewManager)> serviceChequePrinted;
        private INotification<(IOrder, IUser, IOperationService, IViewManager)> beforeOrderBill;
        private INotification<Guid, BillCheque> billChequePrinting;
        private INotification<Guid, CashCheque> cashChequePrinting;
        private INotification<(IOrder, Guid, IUser)> orderStorned;
        private INotification<(IOrder, Guid[], IUser)> orderSplittedByCashRegisters;
        private INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IDeletionMethod, IUser, IViewManager)> beforeDeletePrintedItems;
        private INotification<(IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>, IUser, IViewManager)> beforeDeleteNonPrintedItems;
        private INotification<(IOrder, IUser, IViewManager)> beforeDeleteOrder;
        /// <summary>
        /// Here the second type argument is bool. In billChequePrinting and cashChequePrinting, the
        /// second type argument matches the value the handler returns.
        /// </summary>
        private INotification<(string, IOrder, IOperationService, IViewManager), bool> orderEditBarcodeScanned;
        private INotification<(IxteMexApiV8::IxteMex.Api.Data.View.CardInputDialogResult, IOrder, IOperationService, IViewManager), bool> orderEditCardSlided;
        /// <summary>
        /// The bool result pattern is replaced by IPointOfSale. The payload is the order together
        /// with a bool.
        /// </summary>
        private INotification<(IOrder, bool), IPointOfSale> billChequePosResolving;
        private INotification<(IOrder, IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem>, IOperationService, IViewManager)> beforeDoCheque;
        private INotification<(IOrder, IViewManager)> beforeOrganizationDetailsEdited;
        private INotification<(System.Globalization.CultureInfo, System.Globalization.CultureInfo)> currentCultureChanged;
        private INotification<(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem, IOrder, IViewManager)> beforePaymentAdded;
        private INotification<(IOrder, IOrder, IOperationService, IViewManager)> childOrderCreated;
        /// <summary>
        /// The payload is a string dictionary, and the second type argument is a read-only
        /// collection of strings.
        /// </summary>
        private INotification<IDictionary<string, string>, IReadOnlyCollection<string>> beforeCustomDataClear;
    }
}
