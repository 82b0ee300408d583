extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common;
using IxteMex.Api.V7.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMexApiV7::IxteMex.Api.OperationContexts;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Model;
using UnexpectedInternalException = IxteMexApiV7::IxteMex.Api.Exceptions.UnexpectedInternalException;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using ExternalOperationChangedEventArgs = IxteMexApiV7::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    using IxteMexApiV7::IxteMex.Api.Data.Brd;
    using IxteMexApiV7::IxteMex.Api.Data.Cheques;
    using IxteMexApiV7::IxteMex.Api.Data.Common;
    using IxteMexApiV7::IxteMex.Api.Data.Device;
    using IxteMexApiV7::IxteMex.Api.Data.Organization;
    using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
    using IxteMexApiV7::IxteMex.Api.Data.Payments;
    using IxteMexApiV7::IxteMex.Api.Data.ProductStocks;
    using IxteMexApiV7::IxteMex.Api.Data.View;
    using IxteMexApiV7::IxteMex.Api.Data.Assortment;
    using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV7::IxteMex.Api.Data.Orders;
    using IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders;
    using IxteMexApiV7::IxteMex.Api.Data.Security;
    using IxteMexApiV7::IxteMex.Api.Data.Taxes;
    using V7Api = IxteMexApiV7::IxteMex.Api;

    sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// This runs once, before the first use of the type, so Log is set before any stream can
        /// pass it to CatchToLog.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        static NotificationService()
        {
            Log = LogFactory.Instance.GetLogger(typeof(NotificationService));
        }
#endif

        /// <summary>
        /// The singleton is read on every access rather than kept in a field, so each pipeline uses
        /// whatever ServiceFactory.Instance returns at build time.
        /// </summary>
        private static Brarovo.CashServer.Services.IServiceFactory Services
        {
            get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
        }

        /// <summary>Set once by the static constructor.</summary>
        private static readonly log4net.ILog Log;

        /// <summary>The subscribing plug-in: its subscriptions, its name in the log.</summary>
        private readonly IPluginHost plugin;

        private readonly NotificationsProvider provider;

        private SerializableNotification<Guid, BillCheque> billChequePrinting;
        private SerializableNotification<Guid, CashCheque> cashChequePrinting;
        private SerializableNotification<(V7Api.Data.Orders.IOrder order, Guid menuItemId, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> orderStorned;
        private SerializableNotification<(IReceiptPrinter printer, IViewManager view)> cafeSessionOpening;
        private SerializableNotification<(IReceiptPrinter printer, IViewManager view)> cafeSessionClosing;
        private SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IPointOfSale restaurantSection, IOperationService operations, IViewManager viewManager, INavigatingToPaymentScreenOperationContext operationContext)> navigatingToPaymentScreen;
        private SerializableNotification<(PaymentScreenUpdatedContext updatedContext, IViewManager viewManager)> paymentScreenUpdated;
        private SerializableNotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderCookingItem> cookings, IViewManager viewManager)> beforeServiceCheque;
        private SerializableNotification<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager view)> serviceChequePrinted;
        private SerializableNotification<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IOperationService operations, IViewManager viewManager)> beforeOrderBill;

        /// <summary>
        /// Both dependencies are required. plugin supplies the name used in every CatchToLog call
        /// and the AddResource sink for subscriptions. provider backs the screen and bill-cancel
        /// streams and every SubscribeOn method.
        /// </summary>
        public NotificationService(IPluginHost plugin, NotificationsProvider provider)
        {
            if (plugin == null) { throw new ArgumentNullException("plugin"); }
            if (provider == null) { throw new ArgumentNullException("provider"); }
            this.plugin = plugin;
            this.provider = provider;
        }

        /// <summary>
        /// With the default lease, remoting would disconnect this object once the lease expired,
        /// and later calls from the plugin through its proxy would fail.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Время жизни неограничено для удалённого использования этого объекта, убирается ограничение.
            return null;
        }

        /// <summary>
        /// The SMS sending settings and restriction entities are never emitted themselves. Any
        /// change to them re-reads the whole Services.Config.DeliverySettings, so subscribers
        /// always get a complete settings object. Entity events on IDeliverySettings emit the
        /// changed entity instead.
        /// </summary>
        private static IObservable<Brarovo.CashServer.Services.Data.IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySettings>().Select(e => e.Entity)
                    .Merge(Services.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>().Select(_ => Services.Config.DeliverySettings))
                    .Merge(Services.ServerEntities.GetObserverableFor<IDeliveryRestrictions>().Select(_ => Services.Config.DeliverySettings));
            }
        }

        /// <summary>
        /// Product entity changes and price list changes feed one stream of projected products. The
        /// event type is lost, so plugins only learn that a product should be re-read.
        /// </summary>
        private static IObservable<IProduct> ProductChangedInternal
        {
            get
            {
                // Price changes arrive as batches of keys, and Distinct collapses keys of the same
                // product within one batch. For example, keys (A, cat1), (A, cat2) and (B, cat1)
                // give A and B once each. Nothing removes repeats across batches or against entity
                // events, so a product can appear more than once.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProduct>().Select(e => e.Entity)
                    .Merge(Services.PriceList.Changes.SelectMany(keys =>
                        keys.Select(k => k.Product).Distinct()))
                    .Select(product => new Projector().CreateFrom(product));
            }
        }

        /// <summary>
        /// Store changes keep their mapped event type. Session changes are always reported as
        /// Updated, so one user can arrive through both sources for a single action.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IUser>> UserChangedInternal
        {
            get
            {
                var userStoreChanged =
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IUser>().Select(e => new EntityChangedEventArgs<IUser>(new Projector().CreateFrom(e.Entity),
                            e.EventType.ToApi()));

                // The opened, role-changed and closed sets are concatenated without Distinct. A
                // user present in two sets of the same notification is emitted once per set.
                var updateUserSessions = Services.Users.PersonalSessionsChanged
                    .SelectMany(args => args.OpenedSessions.Keys

                        .Concat(args.RoleChangedSessions.Keys)

                        .Concat(args.ClosedSessions))
                    .Select(user => new
                        EntityChangedEventArgs<IUser>(new Projector().CreateFrom(user),
                            IxteMexApiV7::IxteMex.Api.Data.Common.EntityEventType.Updated));

                // Merge interleaves the two sources in arrival order. There is no ordering
                // guarantee between a store event and a session event for the same user.
                return userStoreChanged.Merge(updateUserSessions);
            }
        }

        private static IObservable<IReadOnlyList<IUser>> UserSessionChangedInternal
        {
            get
            {
                // The Where drops notifications whose three sets are all empty, so
                // UserSessionChanged never emits an empty list.
                return Services.Users.PersonalSessionsChanged
                    .Where(args => args.OpenedSessions.Any() || args.RoleChangedSessions.Any() || args.ClosedSessions.Any())
                    .Select(args =>
                    {
                        // One projector serves the whole batch. The list keeps the order opened,
                        // role changed, closed, and repeats are not removed.
                        var projector = new Projector();
                        // OpenedSessions and RoleChangedSessions contribute their keys, while
                        // ClosedSessions is enumerated directly. All three must yield the same
                        // user type for Concat to compile.
                        return args.OpenedSessions.Keys
                            .Concat(args.RoleChangedSessions.Keys)
                            .Concat(args.ClosedSessions)
                            .Select(user => projector.CreateFrom(user)).ToList();
                    });
            }
        }

        /// <summary>
        /// StartWith takes ActiveSession and its CurrentUser when this getter runs, not when a
        /// subscriber attaches. Every subscriber to the returned sequence first gets the user
        /// captured at that moment and then each later change. Keep the getter and the subscription
        /// close together, or the first value can be stale.
        /// </summary>
        private static IObservable<IUser> CurrentUserChangedInternal
        {
            get
            {
                return
                    ModelFactoryBase.Instance.ActiveSession.CurrentUserChanged.StartWith(ModelFactoryBase.Instance.ActiveSession.CurrentUser)
                        .Select(user => new Projector().CreateFrom(user));
            }
        }

        private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
        {
            get
            {
                return Api.Common.ServiceProviderFactory.ExternalOperations.Changes
                    .Select(e => new ExternalOperationChangedEventArgs(e.PluginModuleId, e.ServiceName, e.OperationName, e.Registered));
            }
        }

        /// <summary>
        /// A schema change is turned into Updated events for every section whose SectionSchema is
        /// that schema, whatever the schema's own event type was. The query runs again on every
        /// schema event. A schema that no section uses yields nothing.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChangedInternal
        {
            get
            {
                var sectionsChanged = Services.ServerEntities.GetObserverableFor<IRestaurantSectionSchema>()
                    .SelectMany(schema => Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IRestaurantSection>(section => section.SectionSchema == schema.Entity))
                    .Select(
                        section =>
                            new Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRestaurantSection>(section, Brarovo.CashServer.Services.EntityEventType.Updated, null));

                // Direct section events keep their own event type. The schema fan-out is merged in
                // without any de-duplication, so one section can be reported twice when its own
                // entity and its schema change together.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRestaurantSection>()
                    .Merge(sectionsChanged)
                    .Select(e => new EntityChangedEventArgs<IRestaurantSection>(new Projector().CreateFrom(e.Entity),
                        e.EventType.ToApi()));
            }
        }

        /// <summary>
        /// This factory is passed to every CatchToLog call. It only wraps the message in
        /// UnexpectedInternalException.
        /// </summary>
        private static UnexpectedInternalException CreateUnexpectedException(string message)
        {
            return new UnexpectedInternalException(message);
        }

        /// <summary>
        /// This pattern is shared by the entity streams below. The getter builds a new pipeline on
        /// every access, so each access yields an independent sequence.
        /// ObserveOn(Scheduler.Default) moves projection and delivery to the thread pool, off the
        /// thread that raised the change, while items still arrive in order for one subscriber.
        /// CatchToLog is placed after the projection, so an exception thrown while projecting
        /// reaches it together with plugin.Name, the stream name, Log and the exception factory.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IRole>> RoleChanged
        {
            get
            {
                // Each subscription is handed to plugin.AddResource. RemotableForever is applied
                // last, so it wraps the fully built sequence that the plugin receives.
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRole>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IRole>, UnexpectedInternalException>(plugin.Name, "RoleChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable>, UnexpectedInternalException>(plugin.Name, "TableChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<ITerminal>> TerminalChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITerminal>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Organization.ITerminal>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Organization.ITerminal>, UnexpectedInternalException>(plugin.Name, "TerminalChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IOrderType>> OrderTypeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IOrderType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Organization.IOrderType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Organization.IOrderType>, UnexpectedInternalException>(plugin.Name, "OrderTypeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Assortment.IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Assortment.IProductGroup>, UnexpectedInternalException>(plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Assortment.IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Assortment.IProductCategory>, UnexpectedInternalException>(plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductScale>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Assortment.IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Assortment.IProductScale>, UnexpectedInternalException>(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductSize>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Assortment.IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Assortment.IProductSize>, UnexpectedInternalException>(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        /// <summary>
        /// Compound item templates are projected from modifier schema entities.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate>> CompoundItemTemplateChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<IModifierSchema>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<V7Api.Data.Assortment.ICompoundItemTemplate>(
                                    new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Assortment.ICompoundItemTemplate>, UnexpectedInternalException>(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType>> RemovalTypeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRemovalType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType>, UnexpectedInternalException>(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder>> OrderChanged
        {
            get
            {
                // Orders come from front entities, unlike the server entity streams above.
                return
                    Services.FrontEntities.GetObserverableFor<IBaseOrderEntity>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder>, UnexpectedInternalException>(plugin.Name, "OrderChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder>> DeliveryOrderChanged
        {
            get
            {
                // Delivery orders have their own front entity stream, separate from the one behind
                // OrderChanged.
                return
                    Services.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder>, UnexpectedInternalException>(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory>> PriceCategoryChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<IClientPriceCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory>, UnexpectedInternalException>(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType>> DiscountTypeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<IBaseDiscountType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType>, UnexpectedInternalException>(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard>> DiscountCardChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard>, UnexpectedInternalException>(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged
        {
            get
            {
                return
                    Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                        .ObserveOn(Scheduler.Default)
                        .Select(
                            e =>
                                new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder>(new Projector().CreateFrom(e.Entity),
                                    e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder>, UnexpectedInternalException>(plugin.Name, "KitchenOrderChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>> PreliminaryOrderChanged
        {
            get
            {
                return
                    Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>, UnexpectedInternalException>(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged
        {
            get
            {
                return
                    Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IProductStocksList>, UnexpectedInternalException>(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause>> DeliveryCancelCauseChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Brd.IDeliveryCancelCause>, UnexpectedInternalException>(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        /// <summary>
        /// This is the same pipeline as the other entity streams, written as an expression body. It
        /// is still built anew on every access.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve>> ReserveChanged => Services.FrontEntities.GetObserverableFor<IReserveEntity>()
                .ObserveOn(Scheduler.Default)
                .Select(e => new EntityChangedEventArgs<V7Api.Data.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                .CatchToLog<EntityChangedEventArgs<V7Api.Data.Brd.IReserve>, UnexpectedInternalException>(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
                .ForEachSubscription(plugin.AddResource)
                .RemotableForever();

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion>> RegionChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Brd.IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Brd.IRegion>, UnexpectedInternalException>(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Brd.ICity>> CityChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Brd.ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Brd.ICity>, UnexpectedInternalException>(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        /// <summary>
        /// The source emits batches, and SelectMany flattens each one into single streets. Plugins
        /// get one item per street and no event type, so this stream alone does not tell additions
        /// from deletions.
        /// </summary>
        public IObservable<IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet> StreetChanged
        {
            get
            {
                return
                    Services.CommonEntities.StreetChanges
                        .ObserveOn(Scheduler.Default)
                        .SelectMany(entities =>
                        {
                            // One projector is created per batch and shared by its items.
                            var projector = new Projector();
                            return entities.Select(e => projector.CreateFrom(e));
                        })
                        .CatchToLog<V7Api.Data.Brd.IStreet, UnexpectedInternalException>(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV7::IxteMex.Api.Data.Brd.IClient> ClientChanged
        {
            get
            {
                // Customer batches are flattened exactly as streets are: one item per customer,
                // with no event type.
                return Services.CommonEntities.CustomerChanges.ObserveOn(Scheduler.Default)
                        .SelectMany(entities =>
                        {
                            // One projector is created per batch and shared by its items.
                            var projector = new Projector();
                            return entities.Select(e => projector.CreateFrom(e));
                        })
                        .CatchToLog<V7Api.Data.Brd.IClient, UnexpectedInternalException>(plugin.Name, "ClientChanged",
                            Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource>> MarketingSourceChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Brd.IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Brd.IMarketingSource>, UnexpectedInternalException>(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType>> PaymentTypeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType>, UnexpectedInternalException>(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType>> DonationTypeChanged
        {
            get
            {
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Payments.IDonationType>, UnexpectedInternalException>(plugin.Name, "DonationTypeChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory>> TaxCategoryChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<V7Api.Data.Taxes.ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<V7Api.Data.Taxes.ITaxCategory>, UnexpectedInternalException>(plugin.Name, "TaxCategoryChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession>> CafeSessionChanged
        {
            get
            {
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICafeSession>()
                        .ObserveOn(Scheduler.Default)
                        .Select(e => new EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession>, UnexpectedInternalException>(plugin.Name, "CafeSessionChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<decimal> ChangeSumChanged
        {
            get
            {
                // FromEventPattern attaches to the static CustomerDisplayHelper.ChangeSumChanged
                // when a subscriber attaches and detaches when that subscription is disposed. A
                // subscriber sees only sums raised after it attached, with no initial value. The
                // Select runs on the raising thread, before ObserveOn.
                return Observable.FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>(h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged += h, h => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model)
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<decimal, UnexpectedInternalException>(plugin.Name, "ChangeSumChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV7::IxteMex.Api.Data.Screens.IScreen> ScreenChanged
        {
            get
            {
                // The provider already yields API screen objects, so no projection is done here.
                return provider.ScreenChanged
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<IxteMexApiV7::IxteMex.Api.Data.Screens.IScreen, UnexpectedInternalException>(plugin.Name, "ScreenChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> OrderBillCancelled
        {
            get
            {
                // Items come from the provider already projected as an order and user pair.
                return provider.OrderBillCancelled
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<(V7Api.Data.Orders.IOrder, IxteMexApiV7::IxteMex.Api.Data.Security.IUser), UnexpectedInternalException>(plugin.Name, "OrderBillCancelled", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<VoidValue> ProductsRemainingAmountsChanged
        {
            get
            {
                // This is only a signal that the stop list changed. The payload is VoidValue, so
                // plugins have to query remaining amounts themselves.
                return Services.StopList.StopListChanged.Select(_ => VoidValue.Default)
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "ProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IDeliverySettings> DeliverySettingsChanged
        {
            get
            {
                // A new projector is used for each settings value. Projection runs before
                // ObserveOn, on the raising thread.
                return DeliverySettingsChangedInternal.Select(e => new Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV7::IxteMex.Api.Data.Organization.IDeliverySettings, UnexpectedInternalException>(plugin.Name, "DeliverySettingsChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<VoidValue> QuickMenuUpdated
        {
            get
            {
                // This is only a signal. The changed quick labels are discarded and the event type
                // is not passed on.
                return Services.ServerEntities.GetObserverableFor<IQuickLabels>()
                    .Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<VoidValue, UnexpectedInternalException>(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct> ProductChanged
        {
            get
            {
                // ProductChangedInternal projects before ObserveOn, so projection runs on the
                // thread that raised the change and only delivery moves to the thread pool.
                // CatchToLog still follows both.
                return
                    ProductChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct, UnexpectedInternalException>(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>> UserSessionChanged
        {
            get
            {
                // Projection happens inside UserSessionChangedInternal, before ObserveOn, on the
                // raising thread.
                return
                    UserSessionChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>, UnexpectedInternalException>(plugin.Name, "UserSessionChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV7::IxteMex.Api.Data.Security.IUser> CurrentUserChanged
        {
            get
            {
                // Projection happens inside CurrentUserChangedInternal, before ObserveOn. The
                // first item is the user captured when CurrentUserChangedInternal was read.
                return
                    CurrentUserChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<IxteMexApiV7::IxteMex.Api.Data.Security.IUser, UnexpectedInternalException>(plugin.Name, "CurrentUserChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>> UserChanged
        {
            get
            {
                // Projection happens inside UserChangedInternal, before ObserveOn, on the raising
                // thread.
                return
                    UserChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Security.IUser>, UnexpectedInternalException>(plugin.Name, "UserChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
        {
            get
            {
                return
                    ExternalOperationChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<ExternalOperationChangedEventArgs, UnexpectedInternalException>(plugin.Name, "ExternalOperationChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IRestaurantSection>> RestaurantSectionChanged
        {
            get
            {
                // Projection, including the per-schema GetAll query, runs before ObserveOn on the
                // thread that raised the change.
                return
                    RestaurantSectionChangedInternal
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<EntityChangedEventArgs<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection>, UnexpectedInternalException>(plugin.Name, "RestaurantSectionChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<ITerminalsGroup> TerminalsGroupChanged
        {
            get
            {
                // Terminal groups are projected before ObserveOn, and the event type is dropped,
                // so plugins get only the group.
                return
                    Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IGroup>()
                        .Select(e => new Projector().CreateFrom(e.Entity))
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup, UnexpectedInternalException>(plugin.Name, "TerminalsGroupChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        public IObservable<IRestaurant> RestaurantChanged
        {
            get
            {
                // Restaurant data comes from front corporated properties. It is projected before
                // ObserveOn, and the event type is dropped.
                return
                    Services.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>()
                        .Select(e => new Projector().CreateFrom(e.Entity))
                        .ObserveOn(Scheduler.Default)
                        .CatchToLog<V7Api.Data.Organization.IRestaurant, UnexpectedInternalException>(plugin.Name, "RestaurantChanged", Log, CreateUnexpectedException)
                        .ForEachSubscription(plugin.AddResource)
                        .RemotableForever();
            }
        }

        /// <summary>
        /// The wrapper is created on the first access through the interface and reused after that.
        /// It only holds SubscribeOnCafeSessionOpening, so subscribing through it and calling that
        /// method directly reach the same provider call.
        /// </summary>
        INotification<(IReceiptPrinter printer, IViewManager view)> INotificationService.CafeSessionOpening
        {
            get { return cafeSessionOpening ?? (cafeSessionOpening = new SerializableNotification<(IReceiptPrinter printer, IViewManager view)>(SubscribeOnCafeSessionOpening)); }
        }

        /// <summary>
        ///     Вызывается во время открытия кафе-сессии.
        /// </summary>
        public IDisposable
            SubscribeOnCafeSessionOpening(RemotableAction<(IReceiptPrinter printer, IViewManager view)> handler)
        {
            // The handler is forwarded with plugin. This class adds no filtering or threading of
            // its own to these subscriptions.
            return provider.SubscribeOnCafeSessionOpening(handler, plugin);
        }

        INotification<(IReceiptPrinter printer, IViewManager view)> INotificationService.CafeSessionClosing
        {
            // This is created once on first access and cached, like the other notification
            // wrappers.
            get { return cafeSessionClosing ?? (cafeSessionClosing = new SerializableNotification<(IReceiptPrinter printer, IViewManager view)>(SubscribeOnCafeSessionClosing)); }
        }

        /// <summary>
        ///     Вызывается во время закрытия кафе-сессии.
        /// </summary>
        public IDisposable
            SubscribeOnCafeSessionClosing(RemotableAction<(IReceiptPrinter printer, IViewManager view)> handler)
        {
            return provider.SubscribeOnCafeSessionClosing(handler, plugin);
        }

        INotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IPointOfSale restaurantSection, IOperationService operations, IViewManager viewManager, INavigatingToPaymentScreenOperationContext operationContext)> INotificationService.NavigatingToPaymentScreen
        {
            get { return navigatingToPaymentScreen ?? (navigatingToPaymentScreen = new SerializableNotification<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IPointOfSale restaurantSection, IOperationService operations, IViewManager viewManager, INavigatingToPaymentScreenOperationContext operationContext)>(SubscribeOnNavigatingToPaymentScreen)); }
        }

        /// <summary>
        /// Вызывается при переходе на экран оплаты
        /// </summary>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, IPointOfSale restaurantSection, IOperationService operations, IViewManager viewManager, INavigatingToPaymentScreenOperationContext operationContext)> handler)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(handler, plugin);
        }

        INotification<(PaymentScreenUpdatedContext updatedContext, IViewManager viewManager)> INotificationService.PaymentScreenUpdated
        {
            get { return paymentScreenUpdated ?? (paymentScreenUpdated = new SerializableNotification<(PaymentScreenUpdatedContext updatedContext, IViewManager viewManager)>(SubscribeOnPaymentScreenUpdated)); }
        }

        /// <summary>
        /// Вызывается при обновлении экрана оплаты
        /// </summary>
        public IDisposable SubscribeOnPaymentScreenUpdated(RemotableAction<(PaymentScreenUpdatedContext updatedContext, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnPaymentScreenUpdated(handler, plugin);
        }

        INotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderCookingItem> cookings, IViewManager viewManager)> INotificationService.BeforeServiceCheque
        {
            get { return beforeServiceCheque ?? (beforeServiceCheque = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderCookingItem> cookings, IViewManager viewManager)>(SubscribeOnBeforeServiceCheque)); }
        }

        /// <summary>
        ///     Вызывается перед печатью сервисного чека.
        /// </summary>
        public IDisposable
            SubscribeOnBeforeServiceCheque(
            RemotableAction<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderCookingItem> cookings, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeServiceCheque(handler, plugin);
        }

        INotification<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager view)> INotificationService.ServiceChequePrinted
        {
            get { return serviceChequePrinted ?? (serviceChequePrinted = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager view)>(SubscribeOnServiceChequePrinted)); }
        }

        /// <summary>
        ///     Вызывается после печати сервисного чека.
        /// </summary>
        public IDisposable
            SubscribeOnServiceChequePrinted(
            RemotableAction<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager view)> handler)
        {
            return provider.SubscribeOnServiceChequePrinted(handler, plugin);
        }

        INotification<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IOperationService operations, IViewManager viewManager)> INotificationService.BeforeOrderBill
        {
            get { return beforeOrderBill ?? (beforeOrderBill = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IOperationService operations, IViewManager viewManager)>(SubscribeOnBeforeOrderBill)); }
        }

        /// <summary>
        ///     Вызывается перед созданием счета - в начале операции оплаты.
        /// </summary>
        public IDisposable
            SubscribeOnBeforeOrderBill(
            RemotableAction<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IOperationService operations, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeOrderBill(handler, plugin);
        }

        /// <summary>
        /// This notification is function-based: each handler receives a Guid and returns a
        /// BillCheque, which goes back to the provider.
        /// </summary>
        INotification<Guid, BillCheque> INotificationService.BillChequePrinting
        {
            get { return billChequePrinting ?? (billChequePrinting = new SerializableNotification<Guid, BillCheque>(SubscribeOnBillChequePrinting)); }
        }

        /// <summary>
        ///     Вызывается до печати чека оплаты.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> handler)
        {
            // The handler's result is not examined here; the provider gets the handler as is.
            return provider.SubscribeOnBillChequePrinting(handler, plugin);
        }

        /// <summary>
        /// This notification is function-based: each handler receives a Guid and returns a
        /// CashCheque.
        /// </summary>
        INotification<Guid, CashCheque> INotificationService.CashChequePrinting
        {
            get { return cashChequePrinting ?? (cashChequePrinting = new SerializableNotification<Guid, CashCheque>(SubscribeOnCashChequePrinting)); }
        }

        /// <summary>
        ///     Вызывается до печати чека внесения и выемки.
        /// </summary>
        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> handler)
        {
            return provider.SubscribeOnCashChequePrinting(handler, plugin);
        }

        INotification<(V7Api.Data.Orders.IOrder order, Guid menuItemId, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> INotificationService.OrderStorned
        {
            get { return orderStorned ?? (orderStorned = new SerializableNotification<(V7Api.Data.Orders.IOrder order, Guid menuItemId, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)>(SubscribeOnOrderStorned)); }
        }

        /// <summary>
        ///     Вызывается при удалении стоимости блюда с помощью услуги "Сторно".
        /// </summary>
        public IDisposable SubscribeOnOrderStorned(RemotableAction<(V7Api.Data.Orders.IOrder order, Guid menuItemId, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> handler)
        {
            return provider.SubscribeOnOrderStorned(handler, plugin);
        }

#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, Guid[] cashRegistersBusinessIds, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> INotificationService.OrderSplittedByCashRegisters
        {
            get { return orderSplittedByCashRegisters ?? (orderSplittedByCashRegisters = new SerializableNotification<(V7Api.Data.Orders.IOrder order, Guid[] cashRegistersBusinessIds, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)>(SubscribeOnOrderSplittedByCashRegisters)); }
        }
#endif

        /// <summary>
        ///     Вызывается при разделении заказа по кассам при разделении пр. чека.
        /// </summary>
        public IDisposable SubscribeOnOrderSplittedByCashRegisters(RemotableAction<(V7Api.Data.Orders.IOrder order, Guid[] cashRegistersBusinessIds, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user)> handler)
        {
            return provider.SubscribeOnOrderSplittedByCashRegisters(handler, plugin);
        }

        /// <summary>
        /// Unlike the non-printed variant, this tuple also carries the IDeletionMethod.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IDeletionMethod deletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)> INotificationService.BeforeDeletePrintedItems
        {
            get { return beforeDeletePrintedItems ?? (beforeDeletePrintedItems = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IDeletionMethod deletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeletePrintedItems)); }
        }
#endif

        /// <summary>
        /// Вызывается перед удалением печатных позиций заказа
        /// </summary>
        public IDisposable SubscribeOnBeforeDeletePrintedItems(RemotableAction<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IDeletionMethod deletionMethod, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeletePrintedItems(handler, plugin);
        }

        /// <summary>
        /// Unlike the printed variant, this tuple carries no IDeletionMethod.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)>
            INotificationService.BeforeDeleteNonPrintedItems
        {
            get { return beforeDeleteNonPrintedItems ?? (beforeDeleteNonPrintedItems = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeleteNonPrintedItems)); }
        }
#endif

        /// <summary>
        /// Вызывается перед удалением непечатных позиций заказа
        /// </summary>
        public IDisposable SubscribeOnBeforeDeleteNonPrintedItems(
            RemotableAction<(V7Api.Data.Orders.IOrder order, IReadOnlyCollection<IOrderRootItem> deletedRootItems, IReadOnlyCollection<IOrderModifierItem> deletedModifierItems, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeleteNonPrintedItems(handler, plugin);
        }

#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)> INotificationService.BeforeDeleteOrder
        {
            get { return beforeDeleteOrder ?? (beforeDeleteOrder = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)>(SubscribeOnBeforeDeleteOrder)); }
        }
#endif

        /// <summary>
        /// The handler is forwarded with plugin to the provider, like the other SubscribeOn
        /// methods.
        /// </summary>
        public IDisposable SubscribeOnBeforeDeleteOrder(
            RemotableAction<(V7Api.Data.Orders.IOrder order, IxteMexApiV7::IxteMex.Api.Data.Security.IUser user, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDeleteOrder(handler, plugin);
        }

        /// <summary>
        /// This notification is function-based: the handler returns a bool to the provider for each
        /// scanned barcode.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(string barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> INotificationService.OrderEditBarcodeScanned
        {
            get { return orderEditBarcodeScanned ?? (orderEditBarcodeScanned = new SerializableNotification<(string barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool>(SubscribeOnOrderEditBarcodeScanned)); }
        }
#endif

        /// <summary>
        /// Вызывается, когда в окне редактирования заказа считали штрихкод
        /// </summary>
        public IDisposable SubscribeOnOrderEditBarcodeScanned(RemotableFunc<(string barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditBarcodeScanned(handler, plugin);
        }

        /// <summary>
        /// The element named barcode is of type CardInputDialogResult here. The handler returns a
        /// bool.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(CardInputDialogResult barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> INotificationService.OrderEditCardSlided
        {
            get { return orderEditCardSlided ?? (orderEditCardSlided = new SerializableNotification<(CardInputDialogResult barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool>(SubscribeOnOrderEditCardSlided)); }
        }
#endif

        /// <summary>
        /// Вызывается, когда в окне редактирования заказа считали карту
        /// </summary>
        public IDisposable SubscribeOnOrderEditCardSlided(RemotableFunc<(CardInputDialogResult barcode, V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager), bool> handler)
        {
            return provider.SubscribeOnOrderEditCardSlided(handler, plugin);
        }

        /// <summary>
        /// This notification is function-based: the handler gets the order and the isPreliminary
        /// flag and returns an IPointOfSale to the provider.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, bool isPreliminary), IPointOfSale> INotificationService.BillChequePosResolving
        {
            get { return billChequePosResolving ?? (billChequePosResolving = new SerializableNotification<(V7Api.Data.Orders.IOrder order, bool isPreliminary), IPointOfSale>(SubscribeOnBillChequePosResolving)); }
        }
#endif

        /// <summary>
        /// Вызывается во время определения Pos-а для печати чека оплаты.
        /// </summary>
        public IDisposable SubscribeOnBillChequePosResolving(RemotableFunc<(V7Api.Data.Orders.IOrder order, bool isPreliminary), IPointOfSale> handler)
        {
            return provider.SubscribeOnBillChequePosResolving(handler, plugin);
        }

        /// <summary>
        /// This notification is action-based, so the handler returns nothing to the provider.
        /// </summary>
#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager)> INotificationService.BeforeDoCheque
        {
            get { return beforeDoCheque ?? (beforeDoCheque = new SerializableNotification<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager)>(SubscribeOnBeforeDoCheque)); }
        }
#endif

        /// <summary>
        /// Вызывается перед печатью чека при оплате, до проведения оплаты.
        /// <remarks>На буфер можно переключиться используя <see cref="IViewManager"/></remarks>
        /// </summary>
        public IDisposable SubscribeOnBeforeDoCheque(RemotableAction<(V7Api.Data.Orders.IOrder order, IOperationService operations, IViewManager viewManager)> handler)
        {
            return provider.SubscribeOnBeforeDoCheque(handler, plugin);
        }

        /// <summary>
        /// Вызывается во время обновления текущей культуры
        /// </summary>
        public IDisposable SubscribeOnCurrentCultureChanged(RemotableAction<(CultureInfo oldCulture, CultureInfo newCulture)> handler)
        {
            // The tuple holds the old culture first and the new culture second.
            return provider.SubscribeOnCurrentCultureChanged(handler, plugin);
        }

#if REPEAT_OF_NotificationService
        // a repeat: the built copy stands in NotificationService.OrderEditEventsAndEntityChanges.cs
        INotification<(CultureInfo oldCulture, CultureInfo newCulture)> INotificationService.CurrentCultureChanged
        {
            // This is created once on first access and wraps SubscribeOnCurrentCultureChanged.
            get { return currentCultureChanged ?? (currentCultureChanged = new SerializableNotification<(CultureInfo oldCulture, CultureInfo newCulture)>(SubscribeOnCurrentCultureChanged)); }
        }
#endif
    }
}
