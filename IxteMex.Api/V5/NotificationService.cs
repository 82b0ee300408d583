/*
 * Exposes cash-server events to a plugin. Each subscription method forwards the plugin's callback,
 * its name and its licensed operations to a shared NotificationsProvider and hands back the
 * provider's disposable. Each observable property builds a fresh Rx pipeline on every get. A
 * typical pipeline takes a change stream from ServiceFactory.Instance, projects each item into the
 * plugin API type with a new Data.Projector, and moves delivery to Scheduler.Default. It then
 * passes the stream through CatchToLog, tagged with the plugin name and property name, and wraps
 * it with RemotableForever. The object derives from MarshalByRefObject and disables its remoting
 * lease, so plugins reach it through a proxy that does not time out.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.RemotingHelpers;
using Services = Brarovo.CashServer.Services;
using IOrder = IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder;
using ITable = IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable;

namespace IxteMex.Api.V5
{
    using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
    using IReceiptPrinter = IxteMexApiV5::IxteMex.Api.V5.IReceiptPrinter;
    using VoidValue = IxteMexApiV5::IxteMex.Api.V5.RemotingHelpers.VoidValue;

    /// <summary>
    /// Holds only readonly state set once in the constructor, so one instance can serve any number
    /// of subscription calls and property reads for the plugin it was built for.
    /// </summary>
    internal sealed class NotificationService : MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.INotificationService
    {
        /// <summary>
        /// One static logger shared by every instance; it is passed to CatchToLog in each
        /// observable so that pipeline errors for every plugin land in the same log.
        /// </summary>
        private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger(typeof (NotificationService));
        /// <summary>
        /// Identifies the calling plugin. It is forwarded with every provider subscription and used
        /// as the tag in every CatchToLog call, so log entries can be traced to a plugin.
        /// </summary>
        private readonly string pluginName;
        /// <summary>
        /// Owns the real subscription logic for the callback-style notifications and supplies the
        /// ScreenChanged and OrderBillCancelled streams; this class only forwards to it.
        /// </summary>
        private readonly NotificationsProvider provider;
        /// <summary>
        /// Forwarded unchanged with every provider subscription. This class never inspects it
        /// itself, so any licence decision for callbacks rests with the provider.
        /// </summary>
        private readonly Licensing.LicensableOperations allowedOperations;

        public NotificationService(string pluginName, Licensing.LicensableOperations allowedOperations, NotificationsProvider provider)
        {
            // The name and provider are checked up front so that no later forwarding call or
            // CatchToLog tag receives null; allowedOperations is stored without any check.
            if (pluginName == null) throw new ArgumentNullException("pluginName");
            if (provider == null) throw new ArgumentNullException("provider");
            this.pluginName = pluginName;
            this.allowedOperations = allowedOperations;
            this.provider = provider;
        }

        /// <summary>
        /// Under .NET Remoting a null lease means the object has no expiry. Without this override
        /// the default lease would lapse after idle time, and a plugin holding this proxy, or any
        /// subscription made through it, would start failing with a disconnected-object error.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Notifications methods

        /// <summary>
        /// Every subscription method below has the same shape: the callback is passed on with
        /// allowedOperations and pluginName, and the provider's IDisposable is returned as is. That
        /// disposable is the caller's only handle for undoing the subscription.
        /// </summary>
        public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnCafeSessionOpening(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnCafeSessionClosing(callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// Unlike the session callbacks, this one also receives an IOperationService alongside the
        /// order and the progress bar.
        /// </summary>
        public IDisposable SubscribeOnNavigatingToPaymentScreen(
            RemotableAction<IOrder, IOperationService, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnNavigatingToPaymentScreen(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnBeforeServiceCheque(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnServiceChequePrinted(
            RemotableAction<IOrder, IOperationService, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnServiceChequePrinted(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnBeforeOrderBill(callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// A RemotableFunc rather than an action: the plugin's callback receives a Guid and returns
        /// a BillCheque, so the provider gets a value back from the plugin instead of only
        /// notifying it.
        /// </summary>
        public IDisposable SubscribeOnBillChequePrinting(
            RemotableFunc<Guid, IxteMexApiV5::IxteMex.Api.V5.Data.Cheques.BillCheque> callback)
        {
            return provider.SubscribeOnBillChequePrinting(callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// Same pattern as the bill cheque hook, except the callback returns a CashCheque for the
        /// given Guid.
        /// </summary>
        public IDisposable SubscribeOnCashChequePrinting(
            RemotableFunc<Guid, IxteMexApiV5::IxteMex.Api.V5.Data.Cheques.CashCheque> callback)
        {
            return provider.SubscribeOnCashChequePrinting(callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// This callback receives only the order, with no progress bar or operation service.
        /// </summary>
        public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback)
        {
            return provider.SubscribeOnOrderStorning(callback, allowedOperations, pluginName);
        }

        /// <summary>
        /// The callback receives one Guid and an array of Guids; their meaning is defined by the
        /// provider that raises it.
        /// </summary>
        public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback)
        {
            return provider.SubscribeOnOrderSplitByCashRegisters(callback, allowedOperations, pluginName);
        }

        public IDisposable SubscribeOnBeforeDeletePrintedItem(RemotableAction<IOrder, IxteMexApiV5::IxteMex.Api.V5.UI.IProgressBar> callback)
        {
            return provider.SubscribeOnBeforeDeletePrintedItem(callback, allowedOperations, pluginName);
        }

        #endregion

        #region Observables

        #region Creation of collection change observables

        /// <summary>
        /// Product changes come from two sources merged into one stream: direct product entity
        /// changes, and products referenced by price-list changes. The projection to the API type
        /// is applied here, so ProductChanged adds only scheduling and error handling on top.
        /// </summary>
        private static IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> ProductChangedInternal
        {
            get
            {
                IObservable<Services.Data.IProduct> products = ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IProduct>().Select(e => e.Entity);
                // The query flattens each price-list change batch into its products, and Distinct
                // applies per batch only. For example, a batch whose keys point at products A, A
                // and B yields A then B. A may still be emitted again by the entity stream or by a
                // later batch, so subscribers can see repeats.
                IObservable<Services.Data.IProduct> priceListItems = from keys in ServiceFactory.Instance.PriceList.Changes
                                                                     from productFromPriceList in keys.Select(k => k.Product).Distinct()
                                                                     select productFromPriceList;
                // Merge interleaves both sources in arrival order, and each item gets its own new
                // Projector. A product that changed in both places is therefore projected and
                // emitted twice.
                return products.Merge(priceListItems)
                    .Select(product => new Data.Projector().CreateFrom(product));
            }
        }

        /// <summary>
        /// User changes combine direct user entity changes with users whose personal sessions
        /// opened or closed. As with products, projection is done here and UserChanged adds the
        /// delivery pipeline.
        /// </summary>
        private static IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser> UserChangedInternal
        {
            get
            {
                IObservable<Services.Data.IUser> users1 = ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IUser>().Select(e => e.Entity);
                // Opened sessions are read as key/value pairs and only the key is taken, while
                // closed sessions are already a sequence of users; Concat puts the opened ones
                // first. For example, a change with opened {u1} and closed [u2] emits u1 then u2.
                IObservable<Services.Data.IUser> users2 = from args in ServiceFactory.Instance.Users.PersonalSessionsChanged
                                                          from user in args.OpenedSessions.Select(os => os.Key).Concat(args.ClosedSessions)
                                                          select user;
                return users1.Merge(users2)
                    .Select(e => new Data.Projector().CreateFrom(e));
            }
        }
        #endregion

        /// <summary>
        /// Passed as the exception factory to every CatchToLog call below; it builds an
        /// EntityStubUsingException carrying the given message. Being static, it captures no
        /// instance state.
        /// </summary>
        private static Exceptions.EntityStubUsingException CreateUnexpectedException(string message)
        {
            return new Exceptions.EntityStubUsingException(message);
        }

        /// <summary>
        /// The template most properties follow. Because Select comes before ObserveOn, the
        /// projection runs on whichever thread raised the entity change, and only delivery to the
        /// plugin moves to the default scheduler. The stream is rebuilt on each get, so two reads
        /// give two independent subscriptions to the source.
        /// </summary>
        public IObservable<ITable> TableChanged
        {
            get
            {
                // The source item is the change wrapper, and its Entity is what gets projected; a
                // new Projector is created per change rather than shared.
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.ITable>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<ITable, Exceptions.EntityStubUsingException>(pluginName, "TableChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IConception> ConceptionChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IConception>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IConception, Exceptions.EntityStubUsingException>(pluginName, "ConceptionChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup> ProductGroupChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IProductGroup>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup, Exceptions.EntityStubUsingException>(pluginName, "ProductGroupChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductCategory> ProductCategoryChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IProductCategory>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductCategory, Exceptions.EntityStubUsingException>(pluginName, "ProductCategoryChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale> ProductScaleChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IProductScale>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale, Exceptions.EntityStubUsingException>(pluginName, "ProductScaleChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize> ProductSizeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IProductSize>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize, Exceptions.EntityStubUsingException>(pluginName, "ProductSizeChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Fed by modifier-schema entities: each changed IModifierSchema is projected into a
        /// compound item template.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate> CompoundItemTemplateChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IModifierSchema>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate, Exceptions.EntityStubUsingException>(pluginName, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType> RemovalTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IRemovalType>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType, Exceptions.EntityStubUsingException>(pluginName, "RemovalTypeChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Drawn from FrontEntities rather than ServerEntities. Three entity sources are used in
        /// this class (ServerEntities, FrontEntities and CommonEntities), and a maintainer moving a
        /// property must keep the right one.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder> DeliveryOrderChanged
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IDeliveryOrderEntity>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder, Exceptions.EntityStubUsingException>(pluginName, "DeliveryOrderChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Fed by client price category entities, projected into the API's price category type.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory> PriceCategoryChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IClientPriceCategory>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory, Exceptions.EntityStubUsingException>(pluginName, "PriceCategoryChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Fed by the base discount type entity, so every discount type derived from it can appear
        /// in this stream.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType> DiscountTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IBaseDiscountType>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType, Exceptions.EntityStubUsingException>(pluginName, "DiscountTypeChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard> DiscountCardChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IDiscountCard>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard, Exceptions.EntityStubUsingException>(pluginName, "DiscountCardChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Kitchen orders come from FrontEntities; the source item's Entity is projected as in the
        /// other properties.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.IKitchenOrder> KitchenOrderChanged
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IKitchenOrder>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen.IKitchenOrder, Exceptions.EntityStubUsingException>(pluginName, "KitchenOrderChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders.IPreliminaryOrder> PreliminaryOrderChanged
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Services.Data.PreliminaryOrders.IPreliminaryOrder>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders.IPreliminaryOrder, Exceptions.EntityStubUsingException>(pluginName, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Each change to a product stocks container is projected into a whole stocks list rather
        /// than per-product entries.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks.IProductStocksList> ProductStocksListChanged
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IProductStocksContainer>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks.IProductStocksList, Exceptions.EntityStubUsingException>(pluginName, "ProductStocksListChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IDeliveryCancelCause> DeliveryCancelCauseChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDeliveryCancelCause>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IDeliveryCancelCause, Exceptions.EntityStubUsingException>(pluginName, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve> ReserveChanged
        {
            get
            {
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IReserveEntity>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve, Exceptions.EntityStubUsingException>(pluginName, "ReserveChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IRegion> RegionChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IRegion>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IRegion, Exceptions.EntityStubUsingException>(pluginName, "RegionChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.ICity> CityChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.ICity>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.ICity, Exceptions.EntityStubUsingException>(pluginName, "CityChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// CommonEntities yields the entity itself, so the item is projected directly without
        /// reading an Entity member, unlike the ServerEntities and FrontEntities streams.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet> StreetChanged
        {
            get
            {
                return ServiceFactory.Instance.CommonEntities.GetObserverableFor<Services.Data.IStreetEntity>()
                    .Select(e => new Data.Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet, Exceptions.EntityStubUsingException>(pluginName, "StreetChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Also from CommonEntities, so the customer entity item is projected directly.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IClient> ClientChanged
        {
            get
            {
                return ServiceFactory.Instance.CommonEntities.GetObserverableFor<Services.Data.ICustomerEntity>()
                    .Select(e => new Data.Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IClient, Exceptions.EntityStubUsingException>(pluginName, "ClientChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IMarketingSource> MarketingSourceChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IMarketingSource>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IMarketingSource, Exceptions.EntityStubUsingException>(pluginName, "MarketingSourceChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentType> PaymentTypeChanged
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IPaymentType>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentType, Exceptions.EntityStubUsingException>(pluginName, "PaymentTypeChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Built from a static event rather than an entity stream. FromEventPattern attaches a
        /// handler when a subscriber subscribes and detaches it when that subscription is disposed,
        /// so each subscriber gets its own handler and nothing stays attached after disposal.
        /// </summary>
        public IObservable<decimal> ChangeSumChanged
        {
            get
            {
                // Only the event's Model is forwarded. For example, an event raised with a model
                // of 150.00 emits 150.00 to every current subscriber.
                return Observable
                    .FromEventPattern<IxteMex.Common.MvcFramework.ModelEventArgsBase<decimal>>(
                        (evtHandler => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged += evtHandler),
                        (evtHandler => IxteMex.Common.Helpers.CustomerDisplayHelper.ChangeSumChanged -= evtHandler))
                    .Select(e => e.EventArgs.Model)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<decimal, Exceptions.EntityStubUsingException>(pluginName, "ChangeSumChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The provider already supplies API-typed screens, so no projection is done here; only the
        /// scheduler, the error handling and the remoting wrapper are added.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Screens.IScreen> ScreenChanged
        {
            get
            {
                return provider.ScreenChanged
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Screens.IScreen, Exceptions.EntityStubUsingException>(pluginName, "ScreenChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// As with ScreenChanged, the provider's stream is already in the API order type and is
        /// passed through the common tail of the pipeline.
        /// </summary>
        public IObservable<IOrder> OrderBillCancelled
        {
            get
            {
                return provider.OrderBillCancelled
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IOrder, Exceptions.EntityStubUsingException>(pluginName, "OrderBillCancelled", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The stop-list payload is discarded and each change becomes VoidValue.Default.
        /// Subscribers learn only that remaining amounts changed and must query the current values
        /// themselves.
        /// </summary>
        public IObservable<VoidValue> ProductsRemainingAmountsChanged
        {
            get
            {
                return ServiceFactory.Instance.StopList.StopListChanged
                    .Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<VoidValue, Exceptions.EntityStubUsingException>(pluginName, "ProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        public IObservable<IOrder> OrderChanged
        {
            get
            {
                // Every order entity type deriving from the base order entity feeds this stream,
                // each projected into the API order type.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<Services.Data.Orders.IBaseOrderEntity>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IOrder, Exceptions.EntityStubUsingException>(pluginName, "OrderChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Projection is applied here to the merged internal stream, so both triggers reach the
        /// plugin as the same settings type.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IDeliverySettings> DeliverySettingsChanged
        {
            get
            {
                return DeliverySettingsChangedInternal
                    .Select(e => new Data.Projector().CreateFrom(e))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IDeliverySettings, Exceptions.EntityStubUsingException>(pluginName, "DeliverySettingsChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Two triggers are merged into one stream. A delivery settings entity change emits that
        /// entity. An SMS sending settings change emits
        /// ServiceFactory.Instance.Config.DeliverySettings as read at the moment of the
        /// notification, not the SMS entity itself.
        /// </summary>
        private static IObservable<IDeliverySettings> DeliverySettingsChangedInternal
        {
            get
            {
                // The SMS entity is ignored via the discard parameter. If Config.DeliverySettings
                // has not yet caught up with the change when this runs, the emitted settings
                // reflect the earlier state.
                return
                    ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDeliverySettings>()
                        .Select(e => e.Entity)
                        .Merge(
                            ServiceFactory.Instance.ServerEntities.GetObserverableFor<IDeliverySmsSendingSettings>()
                                .Select(_ => ServiceFactory.Instance.Config.DeliverySettings));
            }
        }

        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant> RestaurantChanged
        {
            get
            {
                // The restaurant is projected from the corporated properties held in
                // FrontEntities.
                return ServiceFactory.Instance.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>()
                    .Select(e => new Data.Projector().CreateFrom(e.Entity))
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant, Exceptions.EntityStubUsingException>(pluginName, "RestaurantChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Like the stop-list stream, this is a signal only: any quick-labels change becomes
        /// VoidValue.Default, and the plugin must re-read the quick menu to see what changed.
        /// </summary>
        public IObservable<VoidValue> QuickMenuUpdated
        {
            get
            {
                return ServiceFactory.Instance.ServerEntities.GetObserverableFor<Services.Data.IQuickLabels>()
                    .Select(_ => VoidValue.Default)
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<VoidValue, Exceptions.EntityStubUsingException>(pluginName, "QuickMenuUpdated", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// The internal stream already emits API products, so only ObserveOn, CatchToLog and
        /// RemotableForever are added; projection for both product sources happens on the source
        /// thread.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> ProductChanged
        {
            get
            {
                return ProductChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct, Exceptions.EntityStubUsingException>(pluginName, "ProductChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        /// <summary>
        /// Mirrors ProductChanged: users from entity changes and session changes arrive already
        /// projected, and only the delivery and error-handling tail is added.
        /// </summary>
        public IObservable<IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser> UserChanged
        {
            get
            {
                return UserChangedInternal
                    .ObserveOn(Scheduler.Default)
                    .CatchToLog<IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser, Exceptions.EntityStubUsingException>(pluginName, "UserChanged", Log, CreateUnexpectedException)
                    .RemotableForever();
            }
        }

        #endregion
    }
}
