/*
 * Lets a plugin, working through a remoting proxy, hook into front-end lifecycle events and watch
 * for changes to back-office and front entities. Each Subscribe method passes the plugin's
 * callback and this instance's plugin host to the NotificationsProvider and returns the provider's
 * disposable unchanged. Each observable property builds a new pipeline on every get. The pipeline
 * takes a source from the service factory, the external-operations registry, a static event or the
 * provider, and turns internal entities into API types with a Projector. Every public observable
 * property then ends with the same tail: ObserveOn(Scheduler.Default), CatchToLog,
 * ForEachSubscription(plugin.AddResource) and RemotableForever. The private static Internal
 * properties merge or filter several sources before a public property adds that tail.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using log4net;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Cheques;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMex.Api.V6.Data.Kitchen;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.V6.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV6::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV6::IxteMex.Api.Data.Screens;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using IxteMexApiV6::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMexApiV6::IxteMex.Api.UI;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IFrontCorporatedProperties = Brarovo.CashServer.Services.Data.IFrontCorporatedProperties;
using IMenuItem = Brarovo.CashServer.Services.Data.IProductGroup;
using IMenuItemCategory = Brarovo.CashServer.Services.Data.IProductCategory;
using IMenuItemScale = Brarovo.CashServer.Services.Data.IProductScale;
using IRemovalCause = Brarovo.CashServer.Services.Data.IRemovalType;

namespace IxteMex.Api.V6
{
	/// <summary>
	/// Derives from MarshalByRefObject, so a caller in another application domain gets a proxy and
	/// every property read or Subscribe call runs here. The instance holds only the plugin host and
	/// the provider, and both are fixed at construction.
	/// </summary>
	sealed internal class NotificationService : MarshalByRefObject, INotificationService
	{
		/// <summary>
		/// The host of the plugin this instance serves. Its Name labels every CatchToLog call, and
		/// its AddResource receives every subscription made to the observable properties. It is
		/// also passed with every callback sent to the provider.
		/// </summary>
		readonly IPluginHost plugin;

		/// <summary>
		/// Receives every Subscribe call and is also the source of ScreenChanged and
		/// OrderBillCancelled.
		/// </summary>
		readonly NotificationsProvider provider;

		/// <summary>
		/// ServiceFactory.Instance is read again on every access instead of being cached. A source
		/// is therefore looked up at the moment a property getter runs.
		/// </summary>
		private static Brarovo.CashServer.Services.IServiceFactory Services
		{
			[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
			get { return Brarovo.CashServer.Services.ServiceFactory.Instance; }
		}

		/// <exception cref="ArgumentNullException">plugin or provider is null</exception>
		public NotificationService(IPluginHost plugin, NotificationsProvider provider)
		{
			// Both checks run before any field is set, so a bad argument fails here instead of at
			// the first notification.
			if (plugin == null)
				throw new ArgumentNullException("plugin");
			if (provider == null)
				throw new ArgumentNullException("provider");
			this.plugin = plugin;
			this.provider = provider;
		}

		/// <summary>
		/// Under .NET Remoting, a null lifetime service gives an infinite lease. The plugin's proxy
		/// to this object therefore does not expire while the plugin holds it.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// This and every Subscribe method below follow the same pattern. The provider registers
		/// the callback together with the plugin host and returns the handle the plugin keeps.
		/// </summary>
		public IDisposable SubscribeOnCafeSessionOpening(RemotableAction<IReceiptPrinter, IProgressBar> callback)
		{
			return provider.SubscribeOnCafeSessionOpening(callback, plugin);
		}

		public IDisposable SubscribeOnCafeSessionClosing(RemotableAction<IReceiptPrinter, IProgressBar> callback)
		{
			return provider.SubscribeOnCafeSessionClosing(callback, plugin);
		}

		public IDisposable SubscribeOnNavigatingToPaymentScreen(RemotableAction<IOrder, IPointOfSale, IOperationService, IProgressBar> callback)
		{
			return provider.SubscribeOnNavigatingToPaymentScreen(callback, plugin);
		}

		public IDisposable SubscribeOnBeforeServiceCheque(RemotableAction<IOrder, IProgressBar> callback)
		{
			return provider.SubscribeOnBeforeServiceCheque(callback, plugin);
		}

		public IDisposable SubscribeOnServiceChequePrinted(RemotableAction<IOrder, IOperationService, IProgressBar> callback)
		{
			return provider.SubscribeOnServiceChequePrinted(callback, plugin);
		}

		public IDisposable SubscribeOnBeforeOrderBill(RemotableAction<IOrder, IProgressBar> callback)
		{
			return provider.SubscribeOnBeforeOrderBill(callback, plugin);
		}

		/// <summary>
		/// Unlike the action callbacks, this one is a function: it is given a Guid and returns a
		/// BillCheque to the provider.
		/// </summary>
		public IDisposable SubscribeOnBillChequePrinting(RemotableFunc<Guid, BillCheque> callback)
		{
			return provider.SubscribeOnBillChequePrinting(callback, plugin);
		}

		/// <summary>
		/// This is a function callback like the bill one above: it takes a Guid and returns a
		/// CashCheque.
		/// </summary>
		public IDisposable SubscribeOnCashChequePrinting(RemotableFunc<Guid, CashCheque> callback)
		{
			return provider.SubscribeOnCashChequePrinting(callback, plugin);
		}

		public IDisposable SubscribeOnOrderStorning(RemotableAction<IOrder> callback)
		{
			return provider.SubscribeOnOrderStorning(callback, plugin);
		}

		/// <summary>
		/// The callback receives one Guid and an array of Guids for each split that is reported.
		/// </summary>
		public IDisposable SubscribeOnOrderSplitByCashRegisters(RemotableAction<Guid, Guid[]> callback)
		{
			return provider.SubscribeOnOrderSplitByCashRegisters(callback, plugin);
		}

		public IDisposable SubscribeOnBeforeDeletePrintedItem(RemotableAction<IOrder, IProgressBar> callback)
		{
			return provider.SubscribeOnBeforeDeletePrintedItem(callback, plugin);
		}

#region Notifications implementation

		/// <summary>
		/// Merges three server-entity streams into one stream of service-side delivery settings. A
		/// settings change emits the changed entity itself. A change to SMS-sending settings or to
		/// restrictions discards its own payload and emits Services.Config.DeliverySettings as read
		/// at that moment. So any of the three changes republishes the whole current settings
		/// object. Merge imposes no order across the sources and does not deduplicate, so
		/// near-simultaneous changes each produce an emission.
		/// </summary>
		static IObservable<Brarovo.CashServer.Services.Data.IDeliverySettings> DeliverySettingsChangedInternal
		{
			get
			{
				return Observable.Merge(
					Observable.Merge(
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySettings>().Select(e => e.Entity),
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliverySmsSendingSettings>().Select(_ => Services.Config.DeliverySettings)),
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryRestrictions>().Select(_ => Services.Config.DeliverySettings));
			}
		}

		/// <summary>
		/// Combines direct product entity changes with price-list changes, and gives each product
		/// its own API projection. ProductsChanged emits collections that SelectMany flattens. For
		/// example, one price-list event with three entries yields three products. A product
		/// changed through both sources is emitted twice, and no event type is kept.
		/// </summary>
		static IObservable<IProduct> ProductChangedInternal
		{
			get
			{
				return Observable.Merge(
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProduct>().Select(e => e.Entity),
					Services.PriceList.ProductsChanged.SelectMany(k => k).Select(k => k.Product))
					.Select(product =>
						new Projector().CreateFrom(product));
			}
		}

		/// <summary>
		/// Reports user changes from two sources as one stream of change arguments.
		/// </summary>
		static IObservable<EntityChangedEventArgs<IUser>> UserChangedInternal
		{
			get
			{
				// Direct user entity changes keep their own event type, converted with ToApi.
				IObservable<EntityChangedEventArgs<IUser>> all =
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IUser>()
							.Select(e => new EntityChangedEventArgs<IUser>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()));

				// Each SessionsChanged event is flattened into the users whose sessions opened
				// (the keys of OpenedSessions) followed by the users whose sessions closed. Every
				// one of them is reported as an UPDATE. For example, two openings and one closing
				// in one event give three UPDATE events, openings first.
				IObservable<EntityChangedEventArgs<IUser>> session = Observable.SelectMany(Services.PersonalSessions.SessionsChanged, (args) => (args.OpenedSessions.Select(os => os.Key)).Concat(args.ClosedSessions))
							.Select(user => new EntityChangedEventArgs<IUser>(new Projector().CreateFrom(user), EntityEventType.UPDATE));
				// Merge does not deduplicate, so a user touched by both an entity change and a
				// session change appears twice.
				return Observable.Merge(all, session);
			}
		}

		/// <summary>
		/// Watches front base-order entities and drops any entity that also implements IDocument.
		/// Only the remaining orders are projected, each with its converted event type.
		/// </summary>
		static IObservable<EntityChangedEventArgs<IOrder>> OrderChangedInternal
		{
			get
			{
				return Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>()
						.Where(e => !(e.Entity is Brarovo.CashServer.Services.Data.Documents.IDocument))
						.Select(e =>
							new EntityChangedEventArgs<IOrder>(
								new Projector().CreateFrom(e.Entity),
								e.EventType.ToApi()));
			}
		}

		/// <summary>
		/// Re-creates each change from the external-operations registry as the API's change
		/// arguments. Only the service name, the operation name and the registered flag are carried
		/// over.
		/// </summary>
		static IObservable<ExternalOperationChangedEventArgs> ExternalOperationChangedInternal
		{
			get
			{
				return ApiServiceProviderFactory.ExternalOperations.Changes.Select(
					e => new Data.Common.ExternalOperationChangedEventArgs(e.ServiceName, e.OperationName, e.Registered));
			}
		}

		/// <summary>
		/// Shared by all instances and passed to every CatchToLog call below.
		/// </summary>
		static readonly ILog Log = Framework.Common.LogFactory.Instance.GetLogger(typeof(NotificationService));

		/// <summary>
		/// Every CatchToLog call is given this factory to build an UnexpectedInternalException from
		/// a message.
		/// </summary>
		static UnexpectedInternalException CreateUnexpectedException(string message)
		{
			return new UnexpectedInternalException(message);
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<ITable>> TableChanged
		{
			// A new chain is built on each read. ObserveOn moves the projection and everything
			// after it off the thread that raised the change. The CatchToLog label names this
			// property, so any logged failure identifies the plugin and the stream.
			// ForEachSubscription gives each subscription to plugin.AddResource, and
			// RemotableForever is applied last, so its result is what the plugin receives.
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ITable>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new EntityChangedEventArgs<ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "TableChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IConception>> ConceptionChanged
		{
			// This uses the same tail as TableChanged. Only the source type, the projected type
			// and the log label differ.
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IConception>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new EntityChangedEventArgs<IConception>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ConceptionChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IProductGroup>> ProductGroupChanged
		{
			get
			{
				// IMenuItem is the local alias for the service-side IProductGroup, so group
				// changes are projected to the API's IProductGroup.
				return
					Services.ServerEntities.GetObserverableFor<IMenuItem>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductGroupChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IProductCategory>> ProductCategoryChanged
		{
			get
			{
				// IMenuItemCategory is the alias for the service-side IProductCategory.
				return
					Services.ServerEntities.GetObserverableFor<IMenuItemCategory>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductCategoryChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IProductScale>> ProductScaleChanged
		{
			get
			{
				// IMenuItemScale is the alias for the service-side IProductScale.
				return
					Services.ServerEntities.GetObserverableFor<IMenuItemScale>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductScaleChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IProductSize>> ProductSizeChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IProductSize>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductSizeChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<ICompoundItemTemplate>> CompoundItemTemplateChanged
		{
			get
			{
				// The source is modifier-schema entities, which the projector turns into
				// ICompoundItemTemplate.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IModifierSchema>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "CompoundItemTemplateChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IRemovalType>> RemovalTypeChanged
		{
			get
			{
				// IRemovalCause is the alias for the service-side IRemovalType.
				return
					Services.ServerEntities.GetObserverableFor<IRemovalCause>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "RemovalTypeChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged
		{
			get
			{
				// Delivery orders come from FrontEntities rather than ServerEntities. The event
				// type is still converted with ToApi.
				return
					Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IDeliveryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DeliveryOrderChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IPriceCategory>> PriceCategoryChanged
		{
			get
			{
				// IClientPriceCategory is the alias for the service-side type that is projected to
				// IPriceCategory.
				return
					Services.ServerEntities.GetObserverableFor<IClientPriceCategory>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "PriceCategoryChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IDiscountType>> DiscountTypeChanged
		{
			get
			{
				// IBaseDiscountType is the alias for the service-side type that is projected to
				// the API's IDiscountType.
				return
					Services.ServerEntities.GetObserverableFor<IBaseDiscountType>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DiscountTypeChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IDiscountCard>> DiscountCardChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDiscountCard>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DiscountCardChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IKitchenOrder>> KitchenOrderChanged
		{
			get
			{
				// Kitchen orders are read from FrontEntities.
				return
					Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new EntityChangedEventArgs<IKitchenOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "KitchenOrderChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IPreliminaryOrder>> PreliminaryOrderChanged
		{
			get
			{
				// Preliminary orders are also read from FrontEntities.
				return
					Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new EntityChangedEventArgs<IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "PreliminaryOrderChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IProductStocksList>> ProductStocksListChanged
		{
			get
			{
				// The service-side stocks container is projected to IProductStocksList.
				return
					Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>()
						.ObserveOn(Scheduler.Default)
						.Select(e => new EntityChangedEventArgs<IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ProductStocksListChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IDeliveryCancelCause>> DeliveryCancelCauseChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "DeliveryCancelCauseChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IReserve>> ReserveChanged
		{
			get
			{
				// Reserves come from FrontEntities as IReserveEntity.
				return
					Services.FrontEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IReserveEntity>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IReserve>(new Data.Projector().CreateFrom(e.Entity),
									e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "ReserveChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IRegion>> RegionChanged
		{
			get
			{
				// Regions come from ServerEntities, each with its converted event type.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IRegion>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IRegion>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "RegionChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<ICity>> CityChanged
		{
			get
			{
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.ICity>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e => new EntityChangedEventArgs<ICity>(new Data.Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "CityChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IStreet> StreetChanged
		{
			get
			{
				// StreetChanges emits batches rather than single changes, and no event type
				// reaches the plugin.
				return
					Services.CommonEntities.StreetChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							// One projector is created per batch and reused for every street in
							// that batch.
							var projector = new Data.Projector();

							// Each street in the batch becomes its own emission. A batch of four
							// yields four items, and an empty batch yields nothing.
							return entities.Select(e => projector.CreateFrom(e));
						})
						.CatchToLog(plugin.Name, "StreetChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IClient> ClientChanged
		{
			get
			{
				// CustomerChanges also emits batches, and each customer becomes a separate IClient
				// emission with no event type.
				return
					Services.CommonEntities.CustomerChanges
						.ObserveOn(Scheduler.Default)
						.SelectMany(entities =>
						{
							// One projector is created per batch, as in StreetChanged.
							var projector = new Data.Projector();

							return entities.Select(e => projector.CreateFrom(e));
						})
						.CatchToLog(plugin.Name, "ClientChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IMarketingSource>> MarketingSourceChanged
		{
			get
			{
				// Marketing sources come from ServerEntities, each with its converted event type.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IMarketingSource>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IMarketingSource>(new Data.Projector().CreateFrom(e.Entity),
									e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "MarketingSourceChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IPaymentType>> PaymentTypeChanged
		{
			get
			{
				// Payment types come from ServerEntities, each with its converted event type.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IPaymentType>()
						.ObserveOn(Scheduler.Default)
						.Select(
							e =>
								new EntityChangedEventArgs<IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi()))
						.CatchToLog(plugin.Name, "PaymentTypeChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<decimal> ChangeSumChanged
		{
			get
			{
				// Wraps a static .NET event. FromEventPattern attaches a handler when a
				// subscription starts and detaches it when that subscription is disposed, and each
				// subscriber attaches its own handler. The decimal is taken from the model on the
				// raising thread, before ObserveOn.
				return
					Observable.FromEventPattern<EventHandler<Front.Common.MVCFramework.ModelEventArgs<decimal>>, Front.Common.MVCFramework.ModelEventArgs<decimal>>(
						h => Front.Common.Core.CustomerDisplayHelper.CustomerDisplayHelper.ChangeSumChanged += h,
						h => Front.Common.Core.CustomerDisplayHelper.CustomerDisplayHelper.ChangeSumChanged -= h)
						.Select(e => e.EventArgs.Model)
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "ChangeSumChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IScreen> ScreenChanged
		{
			get
			{
				// The provider's stream already carries API screens, so there is no projection,
				// only the common tail.
				return
					provider.ScreenChanged
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "ScreenChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IOrder> OrderBillCancelled
		{
			get
			{
				// This is also taken from the provider as API orders, with only the common tail
				// added.
				return
					provider.OrderBillCancelled
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "OrderBillCancelled", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<VoidValue> ProductsRemainingAmountsChanged
		{
			get
			{
				// Stop-list changes are reduced to a bare signal. The plugin learns only that
				// remaining amounts changed and has to query them itself.
				return
					   Services.StopList.StopListChanged.Select(_ => VoidValue.Default)
								.ObserveOn(Scheduler.Default)
								.CatchToLog(plugin.Name, "ProductsRemainingAmountsChanged", Log, CreateUnexpectedException)
								.ForEachSubscription(plugin.AddResource)
								.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged
		{
			get
			{
				// Adds the common tail to the filtered order stream built in OrderChangedInternal.
				return
					OrderChangedInternal.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "OrderChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IDeliverySettings> DeliverySettingsChanged
		{
			get
			{
				// The merged service-side settings are projected here, once per emission, before
				// the scheduler switch.
				return
					DeliverySettingsChangedInternal.Select(e => new Projector().CreateFrom(e))
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "DeliverySettingsChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IRestaurant> RestaurantChanged
		{
			get
			{
				// The change event's type is dropped, and only the projected restaurant is
				// emitted.
				return
					Services.FrontEntities.GetObserverableFor<IFrontCorporatedProperties>()
						.Select(e => new Projector().CreateFrom(e.Entity))
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "RestaurantChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<VoidValue> QuickMenuUpdated
		{
			get
			{
				// The quick-labels entity is discarded, so subscribers get only a signal that the
				// quick menu changed.
				return
					Services.ServerEntities.GetObserverableFor<Brarovo.CashServer.Services.Data.IQuickLabels>()
						.Select(_ => VoidValue.Default)
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "QuickMenuUpdated", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<IProduct> ProductChanged
		{
			get
			{
				// Products are already projected in ProductChangedInternal, so only the tail is
				// added here.
				return
					ProductChangedInternal
							.ObserveOn(Scheduler.Default)
							.CatchToLog(plugin.Name, "ProductChanged", Log, CreateUnexpectedException)
							.ForEachSubscription(plugin.AddResource)
							.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<EntityChangedEventArgs<IUser>> UserChanged
		{
			get
			{
				// Adds the tail to the merged entity and session stream, with duplicates kept.
				return
					UserChangedInternal.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "UserChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

		/// <inheritdoc />
		public IObservable<ExternalOperationChangedEventArgs> ExternalOperationChanged
		{
			get
			{
				// Adds the tail to the re-created registry changes.
				return
					ExternalOperationChangedInternal
						.ObserveOn(Scheduler.Default)
						.CatchToLog(plugin.Name, "ExternalOperationChanged", Log, CreateUnexpectedException)
						.ForEachSubscription(plugin.AddResource)
						.RemotableForever();
			}
		}

#endregion
	}
}
