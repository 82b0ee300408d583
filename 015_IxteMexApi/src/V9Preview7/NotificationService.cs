/*
 * Exposes a plugin's notifications in two styles. Observable properties take an internal stream, a
 * provider stream or an entity stream, move delivery onto Scheduler.Default, and log failures
 * through CatchToLog under the plugin name and property name. Each subscription is then handed to
 * plugin.AddResource, and the stream is wrapped with RemotableForever. Interface-only notification
 * properties lazily build and cache a SerializableNotification around a matching public Subscribe
 * method. That method forwards the handler, together with plugin, to provider. The plugin,
 * provider, Log and the cached notification fields are shared by every member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Charging;
using Brarovo.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V9Preview7.Data;
using IxteMex.Api.V9Preview7.Extensions;
using IDocument = IxteMex.Api.Data.Documents.IDocument;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IFrontCorporatedProperties = Brarovo.CashServer.Services.Data.IFrontCorporatedProperties;

namespace IxteMex.Api.V9Preview7
{
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// The getter builds a new pipeline on every read, so two reads give two independent chains
        /// over the same source. ObserveOn comes before CatchToLog, so values and errors reach the
        /// logging step on Scheduler.Default. The name passed to CatchToLog comes from nameof,
        /// which keeps log entries matched to the property that failed.
        /// </summary>
        public IObservable<IReadOnlyList<IUser>> UserSessionChanged =>
            UserSessionChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(UserSessionChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Same pipeline shape as UserSessionChanged, over the single changed user rather than a
        /// list.
        /// </summary>
        public IObservable<IUser> CurrentUserChanged =>
            CurrentUserChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(CurrentUserChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Each element carries the changed user inside EntityChangedEventArgs rather than the bare
        /// entity.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IUser>> UserChanged =>
            UserChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(UserChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged =>
            ExternalOperationChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(ExternalOperationChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged =>
            RestaurantSectionChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(RestaurantSectionChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Only e.Entity reaches the projection, so any change kind carried by the source element
        /// is dropped. A fresh Projector is created for each element to turn the server IGroup into
        /// an ITerminalsGroup.
        /// </summary>
        public IObservable<ITerminalsGroup> TerminalsGroupChanged =>
            Services.ServerEntities.GetObserverableFor<IGroup>()
                .Select(e => new Projector().CreateFrom(e.Entity))
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(TerminalsGroupChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Same projection pattern as TerminalsGroupChanged, but it reads front entities of
        /// IFrontCorporatedProperties and yields IRestaurant values.
        /// </summary>
        public IObservable<IRestaurant> RestaurantChanged =>
            Services.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>()
                .Select(e => new Projector().CreateFrom(e.Entity))
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(RestaurantChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Delivery ride changes arrive as EntityChangedEventArgs over the concrete Ride type, not
        /// an interface.
        /// </summary>
        public IObservable<EntityChangedEventArgs<Ride>> DeliveryRideChanged =>
            DeliveryRideChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(DeliveryRideChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// The source is provider.PastOrderStorned itself, not an internal stream, but it gets the
        /// same scheduling, logging and resource handling.
        /// </summary>
        public IObservable<StornedPastOrderInfo> PastOrderStorned =>
            provider.PastOrderStorned
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(PastOrderStorned), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// Custom data changes use the same pipeline and carry their own event args type.
        /// </summary>
        public IObservable<CustomDataChangedEventArgs> CustomDataChanged =>
            CustomDataChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(CustomDataChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        // ReSharper disable once MemberCanBePrivate.Global
        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged =>
            OrderChangedInternal
                .ObserveOn(Scheduler.Default)
                .CatchToLog(plugin.Name, nameof(OrderChanged), Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever()
            ;


        /// <summary>
        /// The first read creates the wrapper and stores it in cafeSessionOpening, and later reads
        /// return that same instance. Subscribing through the wrapper ends in
        /// SubscribeOnCafeSessionOpening, because the method group is what the wrapper receives.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionOpening =>
            cafeSessionOpening ?? (cafeSessionOpening = new SerializableNotification<(IReceiptPrinter, IViewManager)>(SubscribeOnCafeSessionOpening));

        /// <summary>
        /// Adds plugin to the handler call and returns whatever IDisposable the provider gives
        /// back.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<(IReceiptPrinter, IViewManager)> handler) =>
            provider.SubscribeOnCafeSessionOpening(handler, plugin);


        /// <summary>
        /// Caches the closing-session wrapper in cafeSessionClosing by the same ?? pattern as the
        /// opening one.
        /// </summary>
        INotification<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionClosing =>
            cafeSessionClosing ?? (cafeSessionClosing = new SerializableNotification<(IReceiptPrinter, IViewManager)>(SubscribeOnCafeSessionClosing));

        /// <summary>
        /// Forwards to the provider's closing-session subscription with plugin attached.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<(IReceiptPrinter, IViewManager)> handler) =>
            provider.SubscribeOnCafeSessionClosing(handler, plugin);


        /// <summary>
        /// The interface type names its tuple elements while the constructor's type arguments do
        /// not. Tuple element names are not part of type identity, so the assignment compiles and
        /// callers still see the names.
        /// </summary>
        INotification<(
            IOrder order,
                IPointOfSale pos,
                IOperationService service,
                IViewManager viewManager,
                INavigatingToPaymentScreenOperationContext args
            )> INotificationService.NavigatingToPaymentScreen =>
            navigatingToPaymentScreen ?? (navigatingToPaymentScreen = new SerializableNotification<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>(SubscribeOnNavigatingToPaymentScreen));

        /// <summary>
        /// The five-part tuple reaches the provider unchanged, together with plugin.
        /// </summary>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(
            RemotableAction<(
                IOrder order,
                    IPointOfSale pos,
                    IOperationService service,
                    IViewManager viewManager,
                    INavigatingToPaymentScreenOperationContext args
                )> handler
        ) =>
            provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);


        /// <summary>
        /// Cached in paymentScreenUpdated. The named interface tuple and the unnamed constructor
        /// tuple are the same type.
        /// </summary>
        INotification<(IPaymentScreenUpdatedContext args, IViewManager viewManager)> INotificationService.PaymentScreenUpdated =>
            paymentScreenUpdated ?? (paymentScreenUpdated = new SerializableNotification<(IPaymentScreenUpdatedContext, IViewManager)>(SubscribeOnPaymentScreenUpdated));

        /// <summary>
        /// Forwards payment screen update handlers to the provider with plugin.
        /// </summary>
        public IDisposable SubscribeOnPaymentScreenUpdated(RemotableAction<(IPaymentScreenUpdatedContext, IViewManager)> handler) =>
            provider.SubscribeOnPaymentScreenUpdated(handler, plugin);


        /// <summary>
        /// Cached in beforeServiceCheque. The tuple includes the cooking items that were marked, as
        /// a read-only collection.
        /// </summary>
        INotification<(IOrder order, IReadOnlyCollection<IOrderCookingItem> markedCookingItems, IOperationService service, IViewManager viewManager)> INotificationService.BeforeServiceCheque =>
            beforeServiceCheque ?? (beforeServiceCheque = new SerializableNotification<(IOrder, IReadOnlyCollection<IOrderCookingItem>, IOperationService, IViewManager)>(SubscribeOnBeforeServiceCheque));

        /// <summary>
        /// Forwards handlers for the step before the service cheque to the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<(IOrder order, IReadOnlyCollection<IOrderCookingItem> markedCookingItems, IOperationService service, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeServiceCheque(handler, plugin);


        /// <summary>
        /// Cached in serviceChequePrinted by the same lazy ?? assignment.
        /// </summary>
        INotification<(IOrder order, IOperationService service, IViewManager viewManager)> INotificationService.ServiceChequePrinted => serviceChequePrinted ??
                                                                                                                                           (serviceChequePrinted = new SerializableNotification<(IOrder, IOperationService, IViewManager)>(SubscribeOnServiceChequePrinted));

        /// <summary>
        /// Forwards handlers for the service-cheque-printed notification to the provider with
        /// plugin.
        /// </summary>
        public IDisposable SubscribeOnServiceChequePrinted(RemotableAction<(IOrder order, IOperationService service, IViewManager viewManager)> handler) =>
            provider.SubscribeOnServiceChequePrinted(handler, plugin);
        
        /// <summary>
        /// Cached in beforeOrderBill. The tuple adds the IUser to the order, service and view
        /// manager.
        /// </summary>
        INotification<(IOrder order, IUser user, IOperationService service, IViewManager viewManager)> INotificationService.BeforeOrderBill =>
            beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<(IOrder, IUser, IOperationService, IViewManager)>(SubscribeOnBeforeOrderBill));

        /// <summary>
        /// Forwards handlers for the step before the order bill to the provider.
        /// </summary>
        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<(IOrder order, IUser user, IOperationService service, IViewManager viewManager)> handler) =>
            provider.SubscribeOnBeforeOrderBill(handler, plugin);
        
        /// <summary>
        /// Unlike the action-based notifications, this wraps a function: the handler receives a
        /// Guid and returns ChequeExtensions. The two-type-argument SerializableNotification
        /// carries that result back.
        /// </summary>
        INotification<Guid, ChequeExtensions> INotificationService.BillChequePrinting =>
            billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, ChequeExtensions>(SubscribeOnBillChequePrinting));

        /// <summary>
        /// Passes the Guid-to-ChequeExtensions function and plugin to the provider.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, ChequeExtensions> handler) =>
            provider.SubscribeOnBillChequePrinting(handler, plugin);

        /// <summary>
        /// Cached in cashChequePrinting. Its handler returns ShortenedChequeExtensions instead of
        /// ChequeExtensions.
        /// </summary>
        INotification<Guid, ShortenedChequeExtensions> INotificationService.CashChequePrinting =>
            cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, ShortenedChequeExtensions>(SubscribeOnCashChequePrinting));

        /// <summary>
        /// Forwards the cash cheque function handler to the provider with plugin.
        /// </summary>
        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, ShortenedChequeExtensions> handler) =>
            provider.SubscribeOnCashChequePrinting(handler, plugin);

        /// <summary>
        /// Keyed by IDocument rather than a Guid; it is cached in documentInvoicePrinting and built
        /// around SubscribeOnDocumentInvoicePrinting.
        /// </summary>
        INotification<IDocument, ChequeExtensions> INotificationService.DocumentInvoicePrinting =>
            documentInvoicePrinting ?? (documentInvoicePrinting = new SerializableNotification<IDocument, ChequeExtensions>(SubscribeOnDocumentInvoicePrinting));
    }
}
