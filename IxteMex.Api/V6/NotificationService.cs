/*
 * Exposes the cash server's change notifications and callback subscriptions to a plugin through
 * the V6 API, as a remoting object whose lease never expires. The Subscribe methods pass each
 * remotable callback, together with the owning plugin, to the shared NotificationsProvider, and
 * return the provider's IDisposable unchanged. Each observable property builds a new Rx chain
 * every time it is read. The chain takes a source stream, converts internal entities to API
 * objects with a Projector, and moves delivery onto Scheduler.Default. It then appends the same
 * tail of CatchToLog, ForEachSubscription with plugin.AddResource, and RemotableForever. The only
 * per-instance state is the plugin and provider fixed at construction, and the service factory is
 * looked up again on every access.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Common;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Cheques;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV6::IxteMex.Api.Data.Screens;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using IxteMex.Api.V6.Extensions;
using IxteMex.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;

using IPaymentType = IxteMexApiV6::IxteMex.Api.Data.Payments.IPaymentType;
using IDonationType = IxteMexApiV6::IxteMex.Api.Data.Payments.IDonationType;
using ITaxCategory = IxteMexApiV6::IxteMex.Api.Data.Taxes.ITaxCategory;

using ILogger = log4net.ILog;
using IViewManager = IxteMexApiV6::IxteMex.Api.UI.IViewManager;
using UnexpectedInternalException = IxteMexApiV6::IxteMex.Api.Exceptions.UnexpectedInternalException;
using Projector = IxteMex.Api.V6.Data.Projector;

namespace IxteMex.Api.V6
{
    // V6's contract types whose names V10's global contract also declares in the enclosing IxteMex.Api.
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService;
    using IReceiptPrinter = IxteMexApiV6::IxteMex.Api.V6.IReceiptPrinter;
    using VoidValue = IxteMexApiV6::IxteMex.Api.RemotingHelpers.VoidValue;
    using ExternalOperationChangedEventArgs = IxteMexApiV6::IxteMex.Api.Data.Common.ExternalOperationChangedEventArgs;

    internal sealed partial class NotificationService : MarshalByRefObject, IxteMexApiV6::IxteMex.Api.V6.INotificationService
    {
        /// <summary>
        /// One logger, named after this type, is shared by all instances and passed to every
        /// CatchToLog call below, so errors from any stream of any plugin land in the same log.
        /// </summary>
        private static readonly ILogger Log = LogFactory.Instance.GetLogger(typeof(NotificationService));

        /// <summary>
        /// This is read through on every access rather than cached in a field, so each getter and
        /// each merged source uses whatever ServiceFactory.Instance returns at that moment.
        /// </summary>
        private static Brarovo.CashServer.Services.IServiceFactory Services
        {
            get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
        }

        /// <summary>
        /// This is the host of the plugin this instance serves. Its Name labels logged errors, its
        /// AddResource is handed to ForEachSubscription in every stream, and it travels with every
        /// callback given to the provider.
        /// </summary>
        private readonly IPluginHost plugin;

        /// <summary>
        /// Backs the callback-style subscriptions and the ScreenChanged and OrderBillCancelled
        /// streams; this class itself keeps no list of subscriptions.
        /// </summary>
        private readonly NotificationsProvider provider;

        /// <summary>
        /// Both dependencies are required: a null argument throws ArgumentNullException naming the
        /// parameter, so no instance exists with an unset plugin or provider.
        /// </summary>
        public NotificationService(IPluginHost plugin, NotificationsProvider provider)
        {
            if (plugin == null) throw new ArgumentNullException("plugin");
            if (provider == null) throw new ArgumentNullException("provider");

            this.plugin = plugin;
            this.provider = provider;
        }

        /// <summary>
        /// Гарантирует, что экземпляры класса <see cref="NotificationService"/> привязываются к жизненному циклу 
        /// процесса, и не удаляются по истечении определенного времени.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // For a MarshalByRefObject, returning a null lease means an infinite lifetime, so a
            // plugin holding a proxy is never cut off by lease expiry.
            return null;
        }

        /// <summary>
        /// Every Subscribe method has this shape: the callback is forwarded with this instance's
        /// plugin, and the provider's IDisposable goes back to the caller untouched. Disposing that
        /// object is the only means this class offers to end the subscription.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IViewManager> callback)
        {
            return provider.SubscribeOnCafeSessionOpening(callback, plugin);
        }

        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IViewManager> callback)
        {
            return provider.SubscribeOnCafeSessionClosing(callback, plugin);
        }

        public IDisposable SubscribeOnNavigatingToPaymentScreen(
            RemotableAction<IOrder, IPointOfSale, IOperationService, IViewManager> callback)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(callback, plugin);
        }

        public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IReadOnlyCollection<IOrderCookingItem>, IViewManager> callback)
        {
            return provider.SubscribeOnBeforeServiceCheque(callback, plugin);
        }

        public IDisposable SubscribeOnServiceChequePrinted(RemotableAction<IOrder, IOperationService, IViewManager> callback)
        {
            return provider.SubscribeOnServiceChequePrinted(callback, plugin);
        }

        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IViewManager> callback)
        {
            // The callback receives the order and the view manager; whether it can affect the bill
            // is decided by the provider, not here.
            return provider.SubscribeOnBeforeOrderBill(callback, plugin);
        }

        public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> callback)
        {
            // Unlike the action callbacks, this one returns a value: given a Guid, the callback
            // yields a BillCheque, and this method passes it on without inspecting either side.
            return provider.SubscribeOnBillChequePrinting(callback, plugin);
        }

        public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> callback)
        {
            return provider.SubscribeOnCashChequePrinting(callback, plugin);
        }

        public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback)
        {
            return provider.SubscribeOnOrderStorning(callback, plugin);
        }

        public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback)
        {
            // The callback receives one Guid and an array of Guids; nothing here checks the array
            // for null or empty.
            return provider.SubscribeOnOrderSplitByCashRegisters(callback, plugin);
        }

        public IDisposable SubscribeOnBeforeDeletePrintedItem(
            RemotableAction<IOrder, IReadOnlyCollection<IOrderRootItem>, IReadOnlyCollection<IOrderModifierItem>,
                IDeletionMethod, IViewManager> callback)
        {
            // The interface method name is singular, while the provider method it forwards to is
            // SubscribeOnBeforeDeletePrintedItems. The callback signature (root items, modifier
            // items, deletion method, view manager) is passed through as is.
            return provider.SubscribeOnBeforeDeletePrintedItems(callback, plugin);
        }

        public IDisposable SubscribeOnBeforeDeleteOrder(RemotableAction<IOrder, IViewManager> callback)
        {
            return provider.SubscribeOnBeforeDeleteOrder(callback, plugin);
        }

        /// <summary>
        /// The entity properties that follow all repeat one pipeline, so a change to the pattern
        /// has to be made in each copy. ObserveOn(Scheduler.Default) comes before Select here, so
        /// the Projector conversion also runs on the default scheduler rather than on the thread
        /// that raised the change.
        /// </summary>
        public IObservable<EntityChangedEventArgs<ITable>> TableChanged
        {
            get
            {
                // Each event carries an internal entity and its event type. A fresh Projector
                // converts the entity and ToApi maps the event type, so one internal event always
                // yields exactly one API event.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "TableChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IConception>> ConceptionChanged
        {
            get
            {
                // The string given to CatchToLog is only a log label. A property copied without
                // changing it would attribute its errors to the wrong stream.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IConception>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IConception>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ConceptionChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductGroup>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductScale>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductSize>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged
        {
            get
            {
                // The source is IModifierSchema entities, not a type named after
                // ICompoundItemTemplate. The Projector's CreateFrom for that entity type produces
                // the API template.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IModifierSchema>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRemovalType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged
        {
            get
            {
                // Delivery orders come from FrontEntities rather than ServerEntities, as do
                // kitchen orders, preliminary orders, product stocks, reserves, orders and
                // restaurant properties below; the rest of the pipeline is identical.
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged
        {
            get
            {
                // API price categories are projected from IClientPriceCategory entities, one event
                // per entity change.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged
        {
            get
            {
                // The source stream is IBaseDiscountType, and each entity it reports becomes one
                // IDiscountType event.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged
        {
            get
            {
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "KitchenOrderChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged
        {
            get
            {
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged
        {
            get
            {
                // The API list type is built from IProductStocksContainer entities, so one
                // container change produces one IProductStocksList event.
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged
        {
            get
            {
                // Reserves are read from IReserveEntity changes on FrontEntities.
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<ICity>> CityChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IStreet> StreetChanged
        {
            get
            {
                // Street changes arrive as batches of entities, not as EntityChangedEventArgs, so
                // this stream carries bare IStreet values with no event type, and additions and
                // updates look the same to a subscriber.
                return Services.CommonEntities.StreetChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities =>
                    {
                        // One Projector serves every entity of a batch, while the single-entity
                        // streams create one per event. SelectMany then flattens the batch: a
                        // batch of three streets becomes three separate notifications, and an
                        // empty batch produces none.
                        var projector = new Projector();
                        return entities.Select(e => projector.CreateFrom(e));
                    })
                    .CatchToLog(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IClient> ClientChanged
        {
            get
            {
                // Customer changes use the same batch flattening as streets and are exposed as
                // IClient values without an event type.
                return Services.CommonEntities.CustomerChanges
                    .ObserveOn(Scheduler.Default)
                    .SelectMany(entities =>
                    {
                        var projector = new Projector();
                        return entities.Select(e => projector.CreateFrom(e));
                    })
                    .CatchToLog(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<IDonationType>> DonationTypeChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDonationType>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "DonationTypeChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<EntityChangedEventArgs<ITaxCategory>> TaxCategoryChanged
        {
            get
            {
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITaxCategory>()
                    .ObserveOn(Scheduler.Default)
                    .Select(e => new EntityChangedEventArgs<ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
                    .CatchToLog(plugin.Name, "TaxCategoryChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<decimal> ChangeSumChanged
        {
            get
            {
                // FromEventPattern attaches a handler to the static
                // CustomerDisplayHelper.ChangeSumChanged event on subscription and detaches it
                // when that subscription is disposed. Only the decimal model of each event is
                // passed on, and this Select runs before ObserveOn, on the thread that raised the
                // event.
                return Observable.FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>(
                    h => CustomerDisplayHelper.ChangeSumChanged += h, h => CustomerDisplayHelper.ChangeSumChanged -= h)
                    .Select(e => e.EventArgs.Model)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ChangeSumChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IScreen> ScreenChanged
        {
            get
            {
                // Screen changes already arrive from the provider as API IScreen values, so no
                // projection is applied; only the common scheduling and error-logging tail is
                // added.
                return provider.ScreenChanged
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ScreenChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IOrder> OrderBillCancelled
        {
            get
            {
                // Bill cancellations also come from the provider already as IOrder values and only
                // get the common tail.
                return provider.OrderBillCancelled
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "OrderBillCancelled", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<VoidValue> ProductsRemainingAmountsChanged
        {
            get
            {
                // Stop-list changes are reduced to VoidValue.Default, dropping their content. A
                // subscriber learns only that remaining amounts changed and has to query them
                // itself.
                return Services.StopList.StopListChanged.Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// This property is static and uses no plugin state, so OrderChanged can add the per-plugin
        /// tail. It has no ObserveOn of its own, so each IBaseOrderEntity is projected on the
        /// thread that raised the change, before OrderChanged moves delivery to the default
        /// scheduler.
        /// </summary>
        private static IObservable<EntityChangedEventArgs<IOrder>> OrderChangedInternal
        {
            get
            {
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>()
                    .Select(e => new EntityChangedEventArgs<IOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));
            }
        }

        /// <summary>
        /// OrderChanged, DeliverySettingsChanged, ProductChanged, UserChanged and
        /// ExternalOperationChanged all wrap a static source in the same per-plugin tail used by
        /// the entity streams.
        /// </summary>
        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged
        {
            get
            {
                return OrderChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "OrderChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        private static IObservable<Brarovo.CashServer.Services.Data.IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                // Three entity streams are merged. IDeliverySettings changes pass their own
                // entity, while IDeliverySmsSendingSettings and IDeliveryRestrictions changes
                // discard the changed entity and read Services.Config.DeliverySettings at the
                // moment they fire. So a restrictions change yields the current config settings
                // object, not the restrictions entity. Merge passes items on in arrival order, and
                // an error from any of the three sources ends the merged stream.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySettings>()
                    .Select(e => e.Entity)
                    .Merge(Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySmsSendingSettings>()
                        .Select(_ => Services.Config.DeliverySettings))
                    .Merge(Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryRestrictions>()
                        .Select(_ => Services.Config.DeliverySettings));
            }
        }

        public IObservable<IDeliverySettings> DeliverySettingsChanged
        {
            get
            {
                // Projection happens before ObserveOn, so a fresh Projector runs on whichever
                // thread the merged source emitted on, once per settings object.
                return DeliverySettingsChangedInternal
                    .Select(e => new Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "DeliverySettingsChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<IRestaurant> RestaurantChanged
        {
            get
            {
                // Each IFrontCorporatedProperties change becomes one IRestaurant. The event type
                // is dropped, so subscribers get the restaurant state with no indication of add,
                // update or remove.
                return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties>()
                    .Select(e => new Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "RestaurantChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        public IObservable<VoidValue> QuickMenuUpdated
        {
            get
            {
                // Quick label changes are reduced to a bare signal, the same way the stop-list
                // stream above is.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>().Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        private static IObservable<IProduct> ProductChangedInternal
        {
            get
            {
                // Products come from two sources: direct IProduct entity changes and price-list
                // changes. Each price-list batch lists keys, and the products behind them are
                // deduplicated within that batch only, keeping first-seen order. Keys for P, P and
                // Q yield P then Q, but P may appear again from the entity stream or a later
                // batch. Both sources go through the same final projection.
                return Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProduct>().Select(e => e.Entity)
                    .Merge(
                        Services.PriceList.Changes
                            .SelectMany(keys => keys.Select(k => k.Product).Distinct()))
                    .Select(product => new Projector().CreateFrom(product));
            }
        }

        public IObservable<IProduct> ProductChanged
        {
            get
            {
                return ProductChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        private static IObservable<EntityChangedEventArgs<IUser>> UserChangedInternal
        {
            get
            {
                // Direct user entity changes keep the event type reported by the entity stream.
                var userChanges = Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IUser>()
                    .Select(e => new EntityChangedEventArgs<IUser>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

                // Session changes are turned into user events: the keys of opened and role-changed
                // sessions and the entries of closed sessions are concatenated, and each is
                // reported as an UPDATE. Nothing is deduplicated, so a user who is both opened and
                // role-changed in one notification yields two UPDATE events.
                var sessionChanges = Services.Users.PersonalSessionsChanged
                    .SelectMany(args => args.OpenedSessions.Keys
                        .Concat(args.RoleChangedSessions.Keys)
                        .Concat(args.ClosedSessions))
                    .Select(user => new EntityChangedEventArgs<IUser>(new Projector().CreateFrom(user), EntityEventType.UPDATE));

                // Both sources are interleaved in arrival order. An error from either one ends the
                // merged stream before it reaches CatchToLog in UserChanged.
                return userChanges.Merge(sessionChanges);
            }
        }

        public IObservable<EntityChangedEventArgs<IUser>> UserChanged
        {
            get
            {
                return UserChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "UserChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        private static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
        {
            get
            {
                // These changes come from ServiceProviderFactory rather than the service factory
                // used elsewhere. Each one is copied into the V6 event args by service name,
                // operation name and the Registered flag, so both values of that flag travel on
                // this one stream.
                return ServiceProviderFactory.ExternalOperations.Changes
                    .Select(e => new ExternalOperationChangedEventArgs(e.ServiceName, e.OperationName, e.Registered));
            }
        }

        public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
        {
            get
            {
                return ExternalOperationChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog(plugin.Name, "ExternalOperationChanged", Log, CreateUnexpectedException)
                    .ForEachSubscription(plugin.AddResource)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Создать исключение типа <see cref="UnexpectedInternalException"/> с указанным сообщением об ошибке.
        /// </summary>
        private static UnexpectedInternalException CreateUnexpectedException(string message)
        {
            // This method is passed to every CatchToLog call as a function from a message to an
            // exception. It only wraps the given message, with no inner exception attached.
            return new UnexpectedInternalException(message);
        }
    }
}
