/*
 * Routes cash-server requests to plug-ins: external payments, plug-in buttons, courier services,
 * address, company and delivery-restriction searches, single-slot rounding and e-invoice handlers,
 * and order and shift events. Two payment registries coexist. apiPaymentProcessors serves the Api
 * interface through explicit implementations and does not catch plug-in exceptions.
 * paymentProcessors serves the other interface: each call is wrapped in disposable printer, view,
 * data-context and progress-bar helpers, and the V4, V5 and V6 exception types, reached through
 * the three extern aliases, are mapped to BrarovoExceptions. Each registration returns an
 * IDisposable whose disposal undoes it. Provider lists and handler slots are written under the
 * static Sync lock, and readers copy a list under that lock before calling plug-in code outside
 * it.
 */
extern alias IxteMexApiV4;
extern alias IxteMexApiV5;
extern alias IxteMexApiV6;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Api.Common;
using Brarovo.CashServer.Services.Helpers;
using IPluginActionButtonWrapper = Brarovo.CashServer.Services.IPluginActionButtonWrapper;

namespace IxteMex.Api
{
	/// <summary>
	/// Connects the front office to plug-ins. It keeps the external payment processors, keyed by
	/// string, and the plug-in action buttons. It also forwards order, receipt and shift events to
	/// the extension service and turns plug-in failures into cashier-facing BrarovoExceptions.
	/// </summary>
	internal sealed class ApiExtensionsService: Brarovo.CashServer.Services.IApiExtensionsService
	, Brarovo.CashServer.Services.Api.IApiExtensionsService, IIntegrationsService
	{
		/// <summary>
		/// One logger serves the whole class. Payment cancels go to it at info level, declared
		/// plug-in failures as warnings and any other failure as an error. Search providers that
		/// throw are logged here and then skipped.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger<ApiExtensionsService>();

		/// <summary>
		/// A single static lock guards actionButtons, so it is shared by every instance of this
		/// class.
		/// </summary>
		private static readonly object Sync = new object();

		/// <summary>
		/// Holds at most one processor per key. Every payment entry point looks its processor up
		/// here by the same key.
		/// </summary>
		private readonly ConcurrentDictionary<string, IPaymentProcessorWrapper> paymentProcessors = new ConcurrentDictionary<string, IPaymentProcessorWrapper>();

		/// <summary>
		/// Every add, remove and read of this list happens under Sync. GetPluginButtons hands out
		/// copies, so no caller ever iterates the live list.
		/// </summary>
		private readonly List<IPluginActionButtonWrapper> actionButtons = new List<IPluginActionButtonWrapper>();

		/// <summary>
		/// The notifications of every registered API version, raised together (ServiceProviderFactory).
		/// </summary>
		public ApiExtensionsService(IReadOnlyCollection<INotificationsProvider> notificationsProviders)
		{
			// Notifications is get-only, so this one wrapper serves the object's whole life. The
			// checks before item changes call the plug-ins through it.
			Notifications = new NotificationsWrapper(notificationsProviders);
		}

		public INotificationsProvider Notifications { get; }

		/// <summary>
		/// Created together with the service. The next line exposes this same instance through the
		/// Api interface.
		/// </summary>
		public ScreenHandlers ScreenHandlers { get; } = new ScreenHandlers();

		IScreenHandlers Brarovo.CashServer.Services.Api.IApiExtensionsService.ScreenHandlers => ScreenHandlers;

		#region Plug-in payment processors of API V7 and later (IxteMex.Api.Payment.IPaymentProcessorWrapper)

		/// <summary>
		/// Kept apart from paymentProcessors. A key may be registered here and in the legacy
		/// registry independently, and each set of entry points looks only in its own dictionary.
		/// </summary>
		private readonly ConcurrentDictionary<string, Payment.IPaymentProcessorWrapper> apiPaymentProcessors = new ConcurrentDictionary<string, Payment.IPaymentProcessorWrapper>();

		/// <summary>
		/// The atomic TryAdd lets only one registration win a key, and a null key makes TryAdd
		/// throw ArgumentNullException. The returned handle removes the entry by key alone,
		/// whatever processor is stored under that key at the time.
		/// </summary>
		public IDisposable RegisterPaymentProcessor(string key, Payment.IPaymentProcessorWrapper processor, Func<Exception> failCallback)
		{
			if (processor == null)
				throw new ArgumentNullException(nameof(processor));
			if (!apiPaymentProcessors.TryAdd(key, processor))
				throw failCallback();
			return Disposable.Create(() => apiPaymentProcessors.TryRemove(key, out _));
		}

		/// <summary>
		/// The action methods of this region resolve their processor here, so an unregistered key
		/// ends in ExternalPaymentTypeConfigurationException with the payment type name instead of
		/// a null dereference. The three yes/no and group queries below fall back to defaults
		/// instead.
		/// </summary>
		private Payment.IPaymentProcessorWrapper GetApiPaymentProcessor(string key, string paymentTypeName)
		{
			var processor = apiPaymentProcessors.GetOrDefault(key);
			if (processor == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, paymentTypeName);
			return processor;
		}

		/// <summary>
		/// Explicit implementation: callers holding the Api interface reach the V7 registry. The
		/// public CollectData further down has the same signature and serves the other interface
		/// from the legacy registry.
		/// </summary>
		void Brarovo.CashServer.Services.Api.IApiExtensionsService.CollectData(IExternalPaymentItem item, string key, Guid orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// The processor receives the order id and the item itself. No sum or transaction id is
			// involved at this step.
			GetApiPaymentProcessor(key, item.Type.Name).CollectData(orderId, cashier, cashRegister, changeProgressBarMessage, item);
		}

		/// <summary>
		/// Public overload that takes an order builder, converted with ToBaseOrder just before the
		/// call. Unlike the legacy Pay, nothing here catches plug-in exceptions, so they reach the
		/// caller as thrown.
		/// </summary>
		public void Pay(IExternalPaymentItem item, string key, decimal sum, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// The point of sale is resolved from the cash register through ServiceFactory on every
			// call, as in each V7 money path here. ExtensionPoints.ProcessPayment and the lock
			// token go along with it.
			GetApiPaymentProcessor(key, item.Type.Name).Pay(sum, orderBuilder.ToBaseOrder(), transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
				cashier, cashRegister, changeProgressBarMessage, item, ExtensionPoints.ProcessPayment, token);
		}

		/// <summary>
		/// Explicit V7 counterpart of the public legacy EmergencyCancelPayment, which has the same
		/// signature. The order id may be null here and is forwarded as is.
		/// </summary>
		void Brarovo.CashServer.Services.Api.IApiExtensionsService.EmergencyCancelPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			GetApiPaymentProcessor(key, item.Type.Name).EmergencyCancelPayment(sum, orderId, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
				cashier, cashRegister, changeProgressBarMessage, item);
		}

		void Brarovo.CashServer.Services.Api.IApiExtensionsService.ReturnPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			GetApiPaymentProcessor(key, item.Type.Name).ReturnPayment(sum, orderId, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
				cashier, cashRegister, changeProgressBarMessage, item);
		}

		void Brarovo.CashServer.Services.Api.IApiExtensionsService.OnPaymentAdded(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			GetApiPaymentProcessor(key, item.Type.Name).OnPaymentAdded(order, item, cashier, cashRegister, changeProgressBarMessage, ExtensionPoints.AddedPaymentItem, token);
		}

		/// <summary>
		/// Explicit V7 counterpart of the public OnPreliminaryPaymentEditing further down. The
		/// processor's bool is returned unchanged.
		/// </summary>
		bool Brarovo.CashServer.Services.Api.IApiExtensionsService.OnPreliminaryPaymentEditing(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// The preliminary check runs before the lookup, so a non-preliminary item fails with
			// InvalidOperationException even when its key is unregistered.
			if (!item.IsPreliminary)
				throw new InvalidOperationException("Cannot edit not preliminary item.");
			return GetApiPaymentProcessor(key, item.Type.Name).OnPreliminaryPaymentEditing(order, item, cashier, cashRegister, changeProgressBarMessage, ExtensionPoints.EditPreliminaryPaymentItem, token);
		}

		public void OnPaymentDeleting(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Same shape as OnPaymentAdded, with ExtensionPoints.DeletingPaymentItem and the
			// caller's lock token passed on.
			GetApiPaymentProcessor(key, item.Type.Name).OnPaymentDeleting(order, item, cashier, cashRegister, changeProgressBarMessage, ExtensionPoints.DeletingPaymentItem, token);
		}

		/// <summary>
		/// Does not throw for an unknown key: a missing processor reads as false. The legacy
		/// registry is not consulted.
		/// </summary>
		bool Brarovo.CashServer.Services.Api.IApiExtensionsService.CanProcessPaymentReturnWithoutOrder(string key)
		{
			return apiPaymentProcessors.GetOrDefault(key)?.CanProcessPaymentReturnWithoutOrder ?? false;
		}

		/// <summary>
		/// Unregistered keys get ExternalFiscalPaymentTypeGroup.Default instead of an error.
		/// </summary>
		public ExternalFiscalPaymentTypeGroup GetExternalFiscalPaymentTypeGroup(string key)
		{
			return apiPaymentProcessors.GetOrDefault(key)?.ExternalFiscalPaymentTypeGroup ?? ExternalFiscalPaymentTypeGroup.Default;
		}

		/// <summary>
		/// Unlike the legacy overload, this one forwards the order id and hands back the bank
		/// transaction details through the out parameter. The payment type's Id is passed because
		/// this path has no payment item.
		/// </summary>
		public void ReturnPaymentWithoutOrder(IExternalPaymentType paymentType, string key, decimal sum, Guid? orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage, out IBankTransactionDetails bankTransactionDetails)
		{
			GetApiPaymentProcessor(key, paymentType.Name).ReturnPaymentWithoutOrder(sum, orderId, paymentType.Id, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
				cashier, cashRegister, changeProgressBarMessage, out bankTransactionDetails);
		}

		/// <summary>
		/// PaySilently and EmergencyCancelPaymentSilently take no progress callback. Of the silent
		/// variants, only ReturnPaymentSilently forwards one.
		/// </summary>
		public void PaySilently(IExternalPaymentItem item, string key, decimal sum, IBaseOrderEntity order, Guid transactionId, ICashRegister cashRegister, IUser cashier)
		{
			GetApiPaymentProcessor(key, item.Type.Name).PaySilently(sum, order, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, cashRegister, item);
		}

		public void EmergencyCancelPaymentSilently(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier)
		{
			GetApiPaymentProcessor(key, item.Type.Name).EmergencyCancelPaymentSilently(sum, orderId, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, cashRegister, item);
		}

		public void ReturnPaymentSilently(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			GetApiPaymentProcessor(key, item.Type.Name).ReturnPaymentSilently(sum, orderId, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, cashRegister, item, changeProgressBarMessage);
		}

		/// <summary>
		/// False for an unregistered key, as for a processor that refuses.
		/// </summary>
		public bool CanPaySilently(IExternalPaymentItem item, string key, decimal sum, Guid? orderId)
		{
			return apiPaymentProcessors.GetOrDefault(key)?.CanPaySilently(sum, orderId, item) ?? false;
		}

		#endregion

		#region Plug-in buttons

		/// <summary>
		/// Each collection is created once with the service and exposed twice. Here it is exposed
		/// as the concrete type, and the explicit interface properties below expose it to readers
		/// of the Api interface.
		/// </summary>
		public PluginButtonCollection<Unit, IScreenToNavigate> PluginsMenuButtons { get; } = new PluginButtonCollection<Unit, IScreenToNavigate>();
		public PluginButtonCollection<(IBaseOrderEntity order, ICashRegister cashRegister), IScreenToNavigate> ClosedOrderScreenButtons { get; } = new PluginButtonCollection<(IBaseOrderEntity order, ICashRegister cashRegister), IScreenToNavigate>();
		public PluginButtonCollection<(PastOrder closedOrder, OrganizationDetailsInfo legalEntityDetails), IScreenToNavigate> PastOrderScreenButtons { get; } = new PluginButtonCollection<(PastOrder closedOrder, OrganizationDetailsInfo legalEntityDetails), IScreenToNavigate>();
		public PluginButtonCollection<(Guid orderId, ICashRegister cashRegister), IScreenToNavigate> ProductsReturnScreenButtons { get; } = new PluginButtonCollection<(Guid orderId, ICashRegister cashRegister), IScreenToNavigate>();
		public PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), IScreenToNavigate> OrderEditScreenButtons { get; } = new PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), IScreenToNavigate>();
		/// <summary>
		/// The collections typed with Unit as their second argument give no screen to navigate to.
		/// The first five give an IScreenToNavigate.
		/// </summary>
		public PluginButtonCollection<IDocumentEntity, Unit> DocumentsScreenButtons { get; } = new PluginButtonCollection<IDocumentEntity, Unit>();
		public PluginButtonCollection<Unit, Unit> PluginsWindowsServiceMenuButtons { get; } = new PluginButtonCollection<Unit, Unit>();
		public PluginButtonCollection<Unit, Unit> DeliveriesScreenButtons { get; } = new PluginButtonCollection<Unit, Unit>();
		public PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), Unit> PaymentScreenButtons { get; } = new PluginButtonCollection<(IBaseOrderEntity order, ILockedObjectsToken objectsToken), Unit>();
		public PluginButtonCollection<(IDeliveryOrderEntity order, ILockedObjectsToken objectsToken), Unit> DeliveryOrderEditScreenButtons { get; } = new PluginButtonCollection<(IDeliveryOrderEntity order, ILockedObjectsToken objectsToken), Unit>();

		/// <summary>
		/// Tuple element names differ between these views and the concrete collections, for example
		/// CafeSessionInfo against legalEntityDetails. Names are not part of a tuple's type, so the
		/// same collection object satisfies both.
		/// </summary>
		IReadOnlyCollection<IPluginButton<Unit, IScreenToNavigate>> Brarovo.CashServer.Services.Api.IApiExtensionsService.PluginsMenuButtons => PluginsMenuButtons;
		IReadOnlyCollection<IPluginButton<(IBaseOrderEntity order, ICashRegister orderCashRegister), IScreenToNavigate>> Brarovo.CashServer.Services.Api.IApiExtensionsService.ClosedOrderScreenButtons => ClosedOrderScreenButtons;
		IReadOnlyCollection<IPluginButton<(PastOrder PastOrder, OrganizationDetailsInfo CafeSessionInfo), IScreenToNavigate>> Brarovo.CashServer.Services.Api.IApiExtensionsService.PastOrderScreenButtons => PastOrderScreenButtons;
		IReadOnlyCollection<IPluginButton<(Guid ParentOrder, ICashRegister OrderCashRegister), IScreenToNavigate>> Brarovo.CashServer.Services.Api.IApiExtensionsService.ProductsReturnScreenButtons => ProductsReturnScreenButtons;
		IReadOnlyCollection<IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken Token), IScreenToNavigate>> Brarovo.CashServer.Services.Api.IApiExtensionsService.OrderEditScreenButtons => OrderEditScreenButtons;
		IReadOnlyCollection<IPluginButton<IDocumentEntity, Unit>> Brarovo.CashServer.Services.Api.IApiExtensionsService.DocumentsScreenButtons => DocumentsScreenButtons;
		/// <summary>
		/// Three views are typed as IReadOnlyObservableCollectionSlim instead of
		/// IReadOnlyCollection. The concrete collection is handed out unchanged either way.
		/// </summary>
		IReadOnlyObservableCollectionSlim<IPluginButton<(IBaseOrderEntity Order, ILockedObjectsToken Token), Unit>> Brarovo.CashServer.Services.Api.IApiExtensionsService.PaymentScreenButtons => PaymentScreenButtons;
		IReadOnlyCollection<IPluginButton<Unit, Unit>> Brarovo.CashServer.Services.Api.IApiExtensionsService.PluginsWindowsServiceMenuButtons => PluginsWindowsServiceMenuButtons;
		IReadOnlyObservableCollectionSlim<IPluginButton<Unit, Unit>> Brarovo.CashServer.Services.Api.IApiExtensionsService.DeliveriesScreenButtons => DeliveriesScreenButtons;
		IReadOnlyObservableCollectionSlim<IPluginButton<(IDeliveryOrderEntity Order, ILockedObjectsToken Token), Unit>> Brarovo.CashServer.Services.Api.IApiExtensionsService.DeliveryOrderEditScreenButtons => DeliveryOrderEditScreenButtons;

		#endregion

		#region External courier services

		/// <summary>
		/// Guarded by Sync. Each entry holds a provider id with its service-list and offer
		/// callbacks. Registration order is kept, and DeliveryEcsDefaultProviderId depends on that
		/// order.
		/// </summary>
		private readonly List<(string ProviderId, Func<IReadOnlyList<(Guid Id, string Name, bool IsCustomDeliveryTimeAvailable, byte[] ImageBytes, string ToolTip)>> GetServices,
			Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult> GetOffer)> courierServicesProviders =
			new List<(string, Func<IReadOnlyList<(Guid, string, bool, byte[], string)>>, Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult>)>();

		/// <summary>
		/// One provider per id: a second registration of an id fails with the exception that
		/// failCallback builds. Disposing the result removes the provider.
		/// </summary>
		public IDisposable RegisterExternalCourierServicesProvider(string providerId, Func<IReadOnlyList<(Guid Id, string Name, bool IsCustomDeliveryTimeAvailable, byte[] ImageBytes, string ToolTip)>> getServicesCallback,
			Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult> getOfferCallback, Func<Exception> failCallback)
		{
			if (providerId == null) throw new ArgumentNullException(nameof(providerId));
			if (getServicesCallback == null) throw new ArgumentNullException(nameof(getServicesCallback));
			if (getOfferCallback == null) throw new ArgumentNullException(nameof(getOfferCallback));
			// The tuple is built once so that the disposal closure removes this very entry.
			// List.Remove matches by value equality, which compares the id string and both
			// delegates.
			var provider = (providerId, getServicesCallback, getOfferCallback);
			lock (Sync)
			{
				// The check and the add share one lock, so two racing registrations of the same id
				// cannot both pass. failCallback runs inside the lock, and the exception it builds
				// leaves the lock as it propagates.
				if (courierServicesProviders.Any(p => p.ProviderId == providerId))
					throw failCallback();
				courierServicesProviders.Add(provider);
			}
			// Removal takes the same lock as registration. Once the entry is gone, the id is free
			// for a new registration.
			return Disposable.Create(() => { lock (Sync) courierServicesProviders.Remove(provider); });
		}

		public bool HasActiveExternalCourierService
		{
			// True as soon as any provider is registered. It says nothing about whether that
			// provider currently offers any services.
			get { lock (Sync) return courierServicesProviders.Count > 0; }
		}

		/// <summary>
		/// The provider registered first; null while none is.
		/// </summary>
		public string DeliveryEcsDefaultProviderId
		{
			get { lock (Sync) return courierServicesProviders.Select(p => p.ProviderId).FirstOrDefault(); }
		}

		public IEnumerable<(Guid id, string name, string providerId, bool requestableInThePast, byte[] image, string imageUrl)> GetExternalCourierServices()
		{
			List<(string ProviderId, Func<IReadOnlyList<(Guid Id, string Name, bool IsCustomDeliveryTimeAvailable, byte[] ImageBytes, string ToolTip)>> GetServices,
				Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult> GetOffer)> providers;
			lock (Sync)
				providers = courierServicesProviders.ToList();
			// ToList runs every provider's GetServices now, before returning, and tags each
			// service with its provider id in registration order. An exception from any provider
			// is not caught here and ends the whole call.
			return providers.SelectMany(p => p.GetServices().Select(s => (s.Id, s.Name, p.ProviderId, s.IsCustomDeliveryTimeAvailable, s.ImageBytes, s.ToolTip))).ToList();
		}

		public DeliveryOfferChooserDialogResult GetExternalCourierOffer(DeliveryPoint deliveryPoint, Guid serviceId, string providerId, Action<string> changeMessage)
		{
			Func<DeliveryPoint, Guid, Action<string>, DeliveryOfferChooserDialogResult> getOffer;
			lock (Sync)
				getOffer = courierServicesProviders.FirstOrDefault(p => p.ProviderId == providerId).GetOffer;
			if (getOffer == null)
				throw new InvalidOperationException($"External courier services provider “{providerId}” isn't registered.");
			// The offer callback runs outside the lock, with the caller's message callback for
			// progress text.
			return getOffer(deliveryPoint, serviceId, changeMessage);
		}

		#endregion

		#region Search providers and handlers registered by plug-ins

		/// <summary>
		/// Guarded by Sync like the other provider lists. The plugin name stored with each handler
		/// is used at most in log and warning texts.
		/// </summary>
		private readonly List<(string PluginName, Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>> Handler)> addressSearchProviders =
			new List<(string, Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>>)>();
		private readonly List<(string PluginName, Func<string, ExternalCompanyInfo> Handler)> companyInfoSearchProviders = new List<(string, Func<string, ExternalCompanyInfo>)>();
		/// <summary>
		/// Starts at false. The company-info registration callback pushes the current "any
		/// provider" value into it after every registration and every disposal.
		/// </summary>
		private readonly BehaviorSubject<bool> hasExternalCompanyInfoSearchProvider = new BehaviorSubject<bool>(false);
		private readonly List<(string PluginName, Func<IDeliveryOrder, CheckConditionResult> Handler)> webDeliveryRestrictionsProviders = new List<(string, Func<IDeliveryOrder, CheckConditionResult>)>();

		/// <summary>
		/// Null while no plug-in holds the slot. It is written only under Sync, and a second
		/// registration is refused rather than replacing the holder.
		/// </summary>
		private (string PluginName, Func<(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItemsItems), Maybe<decimal>> Handler)? customRoundingHandler;
		private (string PluginName, Func<(IBaseOrderEntity order, Guid? chequeId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? chequeId, decimal summa, bool isBonusCardPayment)> chequeSummas, IReadOnlyCollection<VatInvoiceOrderItem> orderItems), IReadOnlyCollection<VatInvoiceOrderItem>> Handler)? buildEInvoiceOrderItemsHandler;

		/// <summary>
		/// Adds the item to the list under the lock; disposing the result takes it out again.
		/// </summary>
		private static IDisposable AddUnderLock<T>(List<T> list, T item, Action changed = null)
		{
			// The add and the remove run under the lock. The changed callback runs after the lock
			// is left, and the company-info callback takes Sync again on its own.
			lock (Sync)
				list.Add(item);
			changed?.Invoke();
			// Disposing twice calls Remove a second time, which finds nothing, yet still invokes
			// changed.
			return Disposable.Create(() =>
			{
				lock (Sync)
					list.Remove(item);
				changed?.Invoke();
			});
		}

		public IDisposable RegisterExternalAddressSearchProvider(Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>> handler, string pluginName)
		{
			if (handler == null) throw new ArgumentNullException(nameof(handler));
			// No uniqueness check: several plug-ins, or one plug-in twice, can add address
			// providers, and every one of them is queried.
			return AddUnderLock(addressSearchProviders, (pluginName, handler));
		}

		/// <summary>
		/// The answers of every provider, in registration order; a provider that fails is logged
		/// and adds nothing.
		/// </summary>
		public IEnumerable<(string city, string cityType, string street, string streetType, decimal latitude, decimal longitude, string floor,
			(string extraPart, string gateNumber, string house, string housing, string liftNumber, string strucpart, int? zone))> GetExternalAddressSearch(string search)
		{
			List<(string PluginName, Func<string, IReadOnlyList<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>> Handler)> providers;
			lock (Sync)
				providers = addressSearchProviders.ToList();
			var result = new List<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>();
			foreach (var provider in providers)
			{
				try
				{
					// A null answer counts as no results. Example: providers answering two rows,
					// null and one row give three rows, in that order.
					result.AddRange(provider.Handler(search) ?? Array.Empty<(string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))>());
				}
				catch (Exception ex)
				{
					// The failure is logged and skipped, so one throwing plug-in does not empty
					// the other plug-ins' results.
					Log.Error($"External address search of plugin “{provider.PluginName}” failed.", ex);
				}
			}
			return result;
		}

		public IDisposable RegisterExternalCompanyInfoSearchProvider(Func<string, ExternalCompanyInfo> handler, string pluginName)
		{
			if (handler == null) throw new ArgumentNullException(nameof(handler));
			// After each add and each remove, the count check is published under the lock.
			// Example: adding a second provider publishes true again.
			return AddUnderLock(companyInfoSearchProviders, (pluginName, handler),
				() => { lock (Sync) hasExternalCompanyInfoSearchProvider.OnNext(companyInfoSearchProviders.Count > 0); });
		}

		/// <summary>
		/// DistinctUntilChanged drops repeats per subscriber, so the second true above is not seen.
		/// The BehaviorSubject gives each new subscriber the current value at once.
		/// </summary>
		public IObservable<bool> HasExternalCompanyInfoSearchProvider => hasExternalCompanyInfoSearchProvider.DistinctUntilChanged();

		/// <summary>
		/// The first provider that knows the company answers; HasOtherErrors tells that a provider
		/// failed on the way.
		/// </summary>
		public (ExternalCompanyInfo CompanyInfo, bool HasOtherErrors) GetExternalCompanyInfo(string search)
		{
			List<(string PluginName, Func<string, ExternalCompanyInfo> Handler)> providers;
			lock (Sync)
				providers = companyInfoSearchProviders.ToList();
			// Example: provider A throws, B returns null and C returns info. A is logged, B is
			// passed over, and the result is (C's info, true). When no provider answers, (null,
			// hasErrors) comes back.
			var hasErrors = false;
			foreach (var provider in providers)
			{
				try
				{
					var info = provider.Handler(search);
					if (info != null)
						return (info, hasErrors);
				}
				catch (Exception ex)
				{
					Log.Error($"External company info search of plugin “{provider.PluginName}” failed.", ex);
					hasErrors = true;
				}
			}
			return (null, hasErrors);
		}

		public IDisposable RegisterWebDeliveryRestrictionsProvider(Func<IDeliveryOrder, CheckConditionResult> handler, string pluginName)
		{
			if (handler == null) throw new ArgumentNullException(nameof(handler));
			return AddUnderLock(webDeliveryRestrictionsProviders, (pluginName, handler));
		}

		public bool HasWebDeliveryRestrictionsProvider
		{
			get { lock (Sync) return webDeliveryRestrictionsProviders.Count > 0; }
		}

		/// <summary>
		/// Every provider must let the delivery through: the first answer that refuses it is the
		/// result, else the last provider's answer (null while none is registered).
		/// </summary>
		public CheckConditionResult CheckIfDeliveryAllowed(IDeliveryOrder deliveryOrder)
		{
			// Snapshot under the lock; the handlers run outside it.
			List<(string PluginName, Func<IDeliveryOrder, CheckConditionResult> Handler)> providers;
			lock (Sync)
				providers = webDeliveryRestrictionsProviders.ToList();
			CheckConditionResult result = null;
			foreach (var provider in providers)
			{
				// Handler exceptions are not caught here and leave the method. Example: A allows
				// and B refuses, so B's result is returned and a third provider is never called.
				result = provider.Handler(deliveryOrder);
				if (!result.Allow)
					break;
			}
			return result;
		}

		/// <summary>
		/// One handler at a time: while a plug-in's handler stands, another registration is refused
		/// (null).
		/// </summary>
		public IDisposable TryRegisterCustomRoundingHandler(Func<(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItemsItems), Maybe<decimal>> handler, string pluginName)
		{
			if (handler == null) throw new ArgumentNullException(nameof(handler));
			lock (Sync)
			{
				// The check and the set share the lock, so two plug-ins racing to register cannot
				// both win. The loser gets only a warning and a null handle.
				if (customRoundingHandler != null)
				{
					Log.Warn($"Plugin “{pluginName}” cannot register a rounding handler: plugin “{customRoundingHandler.Value.PluginName}” has one.");
					return null;
				}
				customRoundingHandler = (pluginName, handler);
			}
			// Disposing clears the slot, so another plug-in can register afterwards.
			return Disposable.Create(() => { lock (Sync) customRoundingHandler = null; });
		}

		public Maybe<decimal> TryCallCustomRoundingHandler(IBaseOrder order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> discounts, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts)
		{
			// Read once into a local, so the null check and the call use the same value even if a
			// disposal clears the field in between.
			var handler = customRoundingHandler;
			// With no handler, Maybe<decimal>.Empty is returned and no plug-in code runs.
			return handler == null ? Maybe<decimal>.Empty : handler.Value.Handler((order, prices, taxes, discounts, paymentDiscounts));
		}

		public IDisposable TryRegisterBuildEInvoiceOrderItemsHandler(Func<(IBaseOrderEntity order, Guid? chequeId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(Guid? chequeId, decimal summa, bool isBonusCardPayment)> chequeSummas, IReadOnlyCollection<VatInvoiceOrderItem> orderItems), IReadOnlyCollection<VatInvoiceOrderItem>> handler, string pluginName)
		{
			if (handler == null) throw new ArgumentNullException(nameof(handler));
			lock (Sync)
			{
				if (buildEInvoiceOrderItemsHandler != null)
				{
					Log.Warn($"Plugin “{pluginName}” cannot register an e-invoice items handler: plugin “{buildEInvoiceOrderItemsHandler.Value.PluginName}” has one.");
					return null;
				}
				// Set while the lock is held, so the refusal branch above sees it from any thread
				// that registers later.
				buildEInvoiceOrderItemsHandler = (pluginName, handler);
			}
			return Disposable.Create(() => { lock (Sync) buildEInvoiceOrderItemsHandler = null; });
		}

		public bool HasBuildEInvoiceOrderItemsHandler => buildEInvoiceOrderItemsHandler != null;

		/// <summary>
		/// The order's payment split mode goes with the call; null when no handler stands.
		/// </summary>
		public IReadOnlyCollection<VatInvoiceOrderItem> TryCallBuildEInvoiceOrderItemsHandler(IBaseOrderEntity order, Guid? selectedGuest, IReadOnlyCollection<(Guid? id, decimal sum, bool isGuest)> guests, IReadOnlyCollection<VatInvoiceOrderItem> orderItems)
		{
			// Copied into a local for the same reason as in TryCallCustomRoundingHandler.
			var handler = buildEInvoiceOrderItemsHandler;
			// With no handler, the ?. skips the whole call, so the arguments are never evaluated
			// and order.PaymentSplitMode is not read. selectedGuest fills the chequeId slot and
			// guests the chequeSummas slot, by position.
			return handler?.Handler((order, selectedGuest, order.PaymentSplitMode, guests, orderItems));
		}

		#endregion

		#region Checks before order items change, external operations and notifications

		/// <summary>
		/// The plug-ins' objections stop the change: they come back as the message of an
		/// OperationCanceledException, which the edit session turns into its own error.
		/// </summary>
		private static void ThrowIfObjected(IReadOnlyCollection<string> objections)
		{
			// An empty collection means no objection, and the change goes ahead. Example:
			// objections "A" and "B" give one message with A and B on separate lines.
			if (objections.Count > 0)
				throw new OperationCanceledException(string.Join(Environment.NewLine, objections));
		}

		public void ActionOnBeforeAddOrderItem(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> orderItemIds, IUser user, Action<string> changeProgressBarMessage)
		{
			// The builder is converted with ToBaseOrder, and the caller's progress callback is
			// passed to the plug-ins.
			ThrowIfObjected(Notifications.OnBeforeAddOrderItems(orderBuilder.ToBaseOrder(), orderItemIds, user, changeProgressBarMessage));
		}

		public void ActionOnBeforeDeletePrintedItem(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> orderItemIds, IOrderDeletionMethod deletionMethod, IUser user)
		{
			// Both delete checks pass ServiceBackgroundRunner.SilentAction as the progress
			// callback, because these methods take none from their caller.
			ThrowIfObjected(Notifications.OnBeforeDeletePrintedItems(orderBuilder.ToBaseOrder(), orderItemIds, deletionMethod, user, ServiceBackgroundRunner.SilentAction));
		}

		public void ActionOnBeforeDeleteNonPrintedItem(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<Guid> orderItemIds, IUser user)
		{
			ThrowIfObjected(Notifications.OnBeforeDeleteNonPrintedItems(orderBuilder.ToBaseOrder(), orderItemIds, user, ServiceBackgroundRunner.SilentAction));
		}

		/// <summary>
		/// A call that reaches this terminal: the operation runs here, from the local registry.
		/// </summary>
		public byte[] CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, string callerPluginName, int callerPluginModuleId, Guid callerTerminalId, Func<int, string, Exception> exceptionFactory)
		{
			// The registry receives null as its fourth argument. The caller's plug-in name, module
			// id, terminal id and exception factory go through unchanged.
			return ServiceProviderFactory.ExternalOperations.Call(pluginModuleId, serviceName, operationName, null, request, callerPluginName, callerPluginModuleId, callerTerminalId, exceptionFactory);
		}

		public void InvokeExternalNotification(string notificationName, string data, string callId, bool remoteInvoke)
		{
			// Forwards all four values to the external-notifications registry of
			// ServiceProviderFactory. Nothing is checked or kept here.
			ServiceProviderFactory.ExternalNotifications.InvokeExternalNotification(notificationName, data, callId, remoteInvoke);
		}

		#endregion

		public CashRegisterChequeExtensions GetCashRegisterChequeExtensions(Guid orderId)
		{
			// Asks the extension service for the cheque extensions of the given order. Nothing is
			// cached here, so each call raises the event again.
			return ApiServiceProviderFactory.ExtensionsService.RaiseCashRegisterChequePrinted(orderId);
		}
		
		/// <summary>
		/// Registers a processor under a key. If the key is already taken, the exception built by
		/// failCallback is thrown and nothing is stored. Disposing the result removes whatever
		/// entry is then stored under the key.
		/// </summary>
		public IDisposable RegisterPaymentProcessor(string key, IPaymentProcessorWrapper processorWrapper, Func<Exception> failCallback)
		{
			// Only the wrapper is checked here. A null key reaches TryAdd, which throws
			// ArgumentNullException.
			if (processorWrapper == null)
				throw new ArgumentNullException("processorWrapper");

			// TryAdd is atomic, so when two registrations race for the same key only one succeeds.
			if (!paymentProcessors.TryAdd(key, processorWrapper))
				throw failCallback();

			return Disposable.Create(() =>
			{
				// The removed value is discarded; only the key's absence matters afterwards.
				IPaymentProcessorWrapper _;
				paymentProcessors.TryRemove(key, out _);
			});
		}

		public void CollectData(IExternalPaymentItem item, string key, Guid orderId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Collect has no sum and no transaction, so zero and Guid.Empty are passed. The Guid
			// order id becomes a non-null Guid?, which lets the Collect branch read orderId.Value.
			PerformPaymentAction(item, key, decimal.Zero, orderId, Guid.Empty, cashRegister, cashier, ActionType.Collect, changeProgressBarMessage);
		}

		public void Pay(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Pay, ReturnPayment and EmergencyCancelPayment differ only in their ActionType, which
			// picks the switch branch and the action name shown in error messages.
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Pay, changeProgressBarMessage);
		}

		public void ReturnPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Return, changeProgressBarMessage);
		}

		public void EmergencyCancelPayment(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			PerformPaymentAction(item, key, sum, orderId, transactionId, cashRegister, cashier, ActionType.Cancel, changeProgressBarMessage);
		}

		public void CafeSessionStateChanging(bool isOpening, ICashRegister cashRegister, Action<string> changeProgressBarMessage)
		{
			// Only the callback is checked; cashRegister goes to PluginPrinter as given.
			if (changeProgressBarMessage == null) throw new ArgumentNullException("changeProgressBarMessage");
			// The report is raised inside both using blocks, so the printer and progress bar stay
			// valid for the whole opening or closing report.
			using (var printer = new PluginPrinter(cashRegister))
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
			{
				// Opening and closing raise different reports, each receiving the same printer,
				// progress bar and cash register.
				if (isOpening)
					ApiServiceProviderFactory.ExtensionsService.RaiseReportOnCafeSessionOpening(printer, progressBar, cashRegister);
				else ApiServiceProviderFactory.ExtensionsService.RaiseReportOnCafeSessionClosing(printer, progressBar, cashRegister);
			}
		}

		/// <summary>
		/// Shared path for collect, pay, cancel and return. An unknown key fails with a
		/// configuration error before any plug-in helper objects are created. The four printer,
		/// view, data-context and progress-bar objects are disposed when the plug-in call returns
		/// or throws, before any catch block runs.
		/// </summary>
		private void PerformPaymentAction(IExternalPaymentItem item, string key, decimal sum, Guid? orderId, Guid transactionId, ICashRegister cashRegister, IUser cashier, ActionType type, Action<string> changeProgressBarMessage)
		{
			// Checked first, before the lookup, because the configuration error reads
			// item.Type.Name.
			if (item == null) throw new ArgumentNullException("item");
			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			// Errors are mapped in three ways, and the same mapping is repeated for the V4, V5 and
			// V6 exception types. A cancel becomes a SilentBrarovoException. A plug-in's declared
			// failure keeps the plug-in's own message when it has one. Any other exception gets
			// the generic formatted message.
			try
			{
				// The helpers are created in this order and disposed in reverse, progress bar
				// first, once the switch ends.
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				{
					switch (type)
					{
						// Only CollectData passes Collect, and it always supplies a non-null order
						// id, so .Value has a value on this path.
						case ActionType.Collect:
							// ReSharper disable once PossibleInvalidOperationException
							processorWrapper.CollectData(orderId.Value, item.BaseType.Id, cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Pay:
							// The point-of-sale lookup runs inside the try, so a failure there is
							// reported through the generic catch with this action's message.
							processorWrapper.Pay(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Cancel:
							processorWrapper.EmergencyCancelPayment(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						case ActionType.Return:
							processorWrapper.ReturnPayment(sum, orderId, item.BaseType.Id, transactionId, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister), cashier, printer, viewManager, paymentDataContext, progressBar);
							break;
						// An ActionType outside the four ends here, for example
						// ReturnWithoutOrder. The NotSupportedException is caught below and turned
						// into the generic message, which still finds an ActionToString entry for
						// it.
						default: throw new NotSupportedException();
					}
				}
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				// A cancel by the user is logged only at info level and is passed on as a silent
				// exception, not as an error message.
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				// Declared failures are logged as warnings. Passing true lets the plug-in's
				// message reach the cashier unchanged.
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				// Same mapping as for V4. Each API version has its own exception types, so each
				// version needs its own catch pair.
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, true, ex);
			}
			catch (Exception ex)
			{
				// Unexpected exceptions are logged as errors. Passing false always builds the
				// formatted message, which includes the payment type name and key.
				Log.Error(ex);
				// This also catches a BrarovoException raised inside the plug-in call, which is
				// wrapped again with the formatted message.
				throw GetPaymentActionBrarovoException(item.Type.Name, key, sum, type, false, ex);
			}
		}

		/// <summary>
		/// Builds the exception the cashier sees. If userFriendlyMessage is true and the message is
		/// not empty, the plug-in's message is used directly. In every other case the localized
		/// format is filled with the action name, the sum text, the payment type name, the key, and
		/// either the plug-in message or the default text.
		/// </summary>
		private static BrarovoException GetPaymentActionBrarovoException(string paymentTypeName, string key, decimal sum, ActionType type, bool userFriendlyMessage, Exception ex)
		{
			// Example: a declared failure with the message "Card declined" is shown as is. With an
			// empty message it falls through, and the default text goes into the format.
			var message = ex.Message;
			if (userFriendlyMessage && !message.IsNullOrEmpty())
				return new BrarovoException(message, ex);

			// Collect runs with a zero sum, so no sum text is shown for it. string.Format renders
			// the null argument as an empty string.
			var sumString = type == ActionType.Collect
				? null
				: string.Format(PaymentPageLocalResources.ExternalApiPaymentOnSumFormat, sum.MoneyToString());

			// The format arguments, in order, are the action name from ActionToString, the sum
			// text, the payment type name, the key, and the text. For Pay, the sum text is
			// ExternalApiPaymentOnSumFormat filled with the sum's money string.
			return new BrarovoException(
				string.Format(PaymentPageLocalResources.ExternalApiPaymentTypeProcessingErrorFormat,
					ActionToString[type],
					sumString,
					paymentTypeName,
					key,
					message.IsNullOrEmpty()
						? PaymentPageLocalResources.ExternalApiPaymentTypeProcessingDefaultMessage
						: message),
				ex);
		}

		/// <summary>
		/// ReturnWithoutOrder is used only by ReturnPaymentWithoutOrder, and PerformPaymentAction's
		/// switch does not handle it.
		/// </summary>
		private enum ActionType
		{
			Collect,
			Pay,
			Cancel,
			Return,
			ReturnWithoutOrder
		}

		/// <summary>
		/// Every ActionType needs an entry here. A missing one would throw KeyNotFoundException
		/// while the error message is being built, which would hide the plug-in's original failure.
		/// </summary>
		private static readonly Dictionary<ActionType, string> ActionToString = new Dictionary<ActionType, string>
		{
			{ ActionType.Collect, PaymentPageLocalResources.CollectDataActionTypeGen },
			{ ActionType.Pay, PaymentPageLocalResources.PaymentActionTypeGen },
			{ ActionType.Cancel, PaymentPageLocalResources.ReturnPaymentActionTypeGen },
			{ ActionType.Return, PaymentPageLocalResources.CancelPaymentActionTypeGen },
			{ ActionType.ReturnWithoutOrder, PaymentPageLocalResources.ReturnPaymentWithoutOrderActionTypeGen}
		};

		/// <summary>
		/// The returned disposable removes this exact wrapper instance. Registering the same
		/// caption twice therefore gives two separate buttons.
		/// </summary>
		public IDisposable RegisterPluginWithActionButton(string caption, Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action)
		{
			// Neither argument is inspected here. The action runs only when PerformAction is
			// called on the wrapper.
			var wrapper = new PluginActionButtonWrapper(caption, action);
			lock (Sync)
			{
				// Added under the static lock, the same lock that GetPluginButtons copies under.
				actionButtons.Add(wrapper);
			}
			return Disposable.Create(() =>
			{
				lock (Sync)
				{
					actionButtons.Remove(wrapper);
				}
			});
		}

		/// <summary>
		/// Returns a copy taken under the lock, so callers can iterate it while buttons are being
		/// added or removed.
		/// </summary>
		public ReadOnlyCollection<IPluginActionButtonWrapper> GetPluginButtons()
		{
			lock (Sync)
			{
				// ToList copies the list and AsReadOnly wraps that copy, so later registrations
				// never show up in a collection already returned.
				return actionButtons.ToList().AsReadOnly();
			}
		}

		/// <summary>
		/// Lets the processor react to a newly added payment item under the caller's lock token.
		/// Declared failures are reported as Collect, so no sum appears in the message. Any other
		/// exception goes through the order-edit format.
		/// </summary>
		public void OnPaymentAdded(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister, IUser cashier, Action<string> changeProgressBarMessage)
		{
			// All four checks run before the lookup, so argument errors are reported ahead of
			// configuration errors.
			if (order == null) throw new ArgumentNullException("order");
			if (token == null) throw new ArgumentNullException("token");
			if (item == null) throw new ArgumentNullException("item");
			if (cashier == null) throw new ArgumentNullException("cashier");

			// Looks in the legacy registry, not in apiPaymentProcessors.
			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			try
			{
				// Same four helpers as PerformPaymentAction. The data context is built from the
				// item being added.
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					processorWrapper.OnPaymentAdded(order, item, cashier, printer, viewManager, paymentDataContext, progressBar, ExtensionPoints.AddedPaymentItem, token);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				// Cancel handling matches PerformPaymentAction: the silent exception carries the
				// cancel and no message is built.
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				// The message argument is null, so the default text is always shown. The plug-in's
				// exception is kept only as the inner exception.
				throw GetOrderEditActionBrarovoException(item.Type.Name, key, null, ex);
			}
		}

		/// <summary>
		/// Returns whatever the processor decides for the edit. Error mapping is the same as in
		/// OnPaymentAdded.
		/// </summary>
		public bool OnPreliminaryPaymentEditing(IBaseOrderEntity order, ILockedObjectsToken token, IExternalPaymentItem item, string key, ICashRegister cashRegister,
			IUser cashier, Action<string> changeProgressBarMessage)
		{
			if (order == null) throw new ArgumentNullException("order");
			if (token == null) throw new ArgumentNullException("token");
			if (item == null) throw new ArgumentNullException("item");
			if (cashier == null) throw new ArgumentNullException("cashier");
			// Only preliminary items may be edited here. This check runs before the processor
			// lookup.
			if (!item.IsPreliminary)
				throw new InvalidOperationException("Cannot edit not preliminary item.");

			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, item.Type.Name);

			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var paymentDataContext = new PluginPaymentDataContext(item))
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					return processorWrapper.OnPreliminaryPaymentEditing(order, item, cashier, printer, viewManager, paymentDataContext, progressBar,
						ExtensionPoints.EditPreliminaryPaymentItem, token);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(item.Type.Name, key, item.Sum, ActionType.Collect, true, ex);
			}
			catch (Exception ex)
			{
				// The generic path uses the order-edit format, which carries neither an action
				// name nor a sum.
				Log.Error(ex);
				throw GetOrderEditActionBrarovoException(item.Type.Name, key, null, ex);
			}
		}

		/// <summary>
		/// Passes through the list of strings returned by the extension service. The progress bar
		/// is disposed after that call returns.
		/// </summary>
		public IReadOnlyCollection<string> OnBeforeServiceCheque(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeServiceCheque(order, progressBar);
		}

		public void OnServiceChequePrinted(IBaseOrderEntity order, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// Same pattern as OnBeforeServiceCheque, with the lock token passed on and no result.
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				ApiServiceProviderFactory.ExtensionsService.OnServiceChequePrinted(order, token, progressBar);
		}

		public IReadOnlyCollection<string> OnBeforeOrderBill(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			// Returns the extension service's list for the bill unchanged. The progress bar lives
			// only for this call.
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeOrderBill(order, progressBar);
		}

		public IReadOnlyCollection<string> OnBeforeDeletePrintedItem(IBaseOrderEntity order, Action<string> changeProgressBarMessage)
		{
			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
				return ApiServiceProviderFactory.ExtensionsService.OnBeforeDeletePrintedItem(order, progressBar);
		}

		private static BrarovoException GetOrderEditActionBrarovoException(string paymentTypeName, string key, string message, Exception ex)
		{
			// The format takes the payment type name, the key and the text. Unlike
			// GetPaymentActionBrarovoException, it has no action name or sum and no path that
			// shows the message alone.
			return new BrarovoException(
				string.Format(PaymentPageLocalResources.ExternalPaymentPluginOrderEditErrorFormat,
					paymentTypeName,
					key,
					message.IsNullOrEmpty()
						? PaymentPageLocalResources.ExternalApiPaymentTypeProcessingDefaultMessage
						: message),
				ex);
		}

		/// <summary>
		/// Subscribers receive only events published after they subscribe, because a plain Subject
		/// does not replay earlier ones.
		/// </summary>
		public IObservable<UserEvent> JournalEventLogged => journalEventLogged;

		/// <summary>
		/// Not completed anywhere in this class, so subscriptions last until their subscribers
		/// dispose them.
		/// </summary>
		private readonly Subject<UserEvent> journalEventLogged = new Subject<UserEvent>();

		public void OnJournalEventLogged(UserEvent journalEvent)
		{
			// OnNext runs the subscribers synchronously on the caller's thread. An exception
			// thrown by a subscriber reaches the caller.
			journalEventLogged.OnNext(journalEvent);
		}

		public void OnNavigatingToPaymentScreen(IBaseOrderEntity order, ICashRegister cashRegister,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage)
		{
			// All four arguments are required, unlike the other event pass-throughs in this class.
			if (order == null) throw new ArgumentNullException("order");
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");
			if (token == null) throw new ArgumentNullException("token");
			if (changeProgressBarMessage == null) throw new ArgumentNullException("changeProgressBarMessage");

			using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
			{
				// The point of sale is resolved from the cash register here, so the extension
				// service receives the point of sale rather than the register.
				ApiServiceProviderFactory.ExtensionsService
					.OnNavigatingToPaymentScreen(order, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
						token, progressBar);
			}
		}

		/// <summary>
		/// An unregistered key returns false instead of throwing.
		/// </summary>
		public bool CanProcessPaymentReturnWithoutOrder(string key)
		{
			var processorWrapper = paymentProcessors.GetOrDefault(key);

			return processorWrapper?.CanProcessPaymentReturnWithoutOrder ?? false;
		}

		/// <summary>
		/// This path has no payment item, so no payment data context is created. The sum is
		/// formatted using ReturnWithoutOrder's action name.
		/// </summary>
		public void ReturnPaymentWithoutOrder(IExternalPaymentType paymentType, string key, decimal sum, ICashRegister cashRegister,
			IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Legacy registry lookup. paymentType is read only for its name and its id.
			var processorWrapper = paymentProcessors.GetOrDefault(key);
			if (processorWrapper == null)
				throw new ExternalPaymentTypeConfigurationException(PaymentPageLocalResources.PaymentTypeIsNotConfigured, paymentType.Name);

			// A constant, so every catch below reports the ReturnWithoutOrder action name.
			const ActionType type = ActionType.ReturnWithoutOrder;
			try
			{
				using (var printer = new PluginPrinter(cashRegister))
				using (var viewManager = new PluginViewManager())
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					processorWrapper.ReturnPaymentWithoutOrder(sum, paymentType.Id, ServiceFactory.Instance.CashRegister.GetPointOfSaleByCashRegister(cashRegister),
						cashier, printer, viewManager, progressBar);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV4::IxteMex.Api.V4.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV5::IxteMex.Api.V5.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionCancelledException ex)
			{
				Log.Info("Payment action cancelled.");
				throw new SilentBrarovoException(ex);
			}
			catch (IxteMexApiV6::IxteMex.Api.Exceptions.PaymentActionFailedException ex)
			{
				Log.Warn(ex.Message, ex);
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, true, ex);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				// Generic failures get the formatted message with a sum text, because
				// ReturnWithoutOrder is not Collect.
				throw GetPaymentActionBrarovoException(paymentType.Name, key, sum, type, false, ex);
			}
		}

		/// <summary>
		/// Holds a caption and the plug-in's action. Equals is not overridden, so List.Remove in
		/// the registration handle matches this exact instance by reference.
		/// </summary>
		private sealed class PluginActionButtonWrapper : IPluginActionButtonWrapper
		{
			private readonly Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action;

			public PluginActionButtonWrapper(string caption, Action<PluginViewManager, IPluginPrinter, IPluginProgressBar> action)
			{
				Caption = caption;
				this.action = action;
			}

			public string Caption { get; }

			/// <summary>
			/// Fresh helpers are made for each press and disposed when the action returns or
			/// throws. An exception from the action is not caught here and reaches the caller.
			/// </summary>
			public void PerformAction(Action<string> changeProgressBarMessage)
			{
				// Action buttons are not tied to a cash register, so the printer is created with
				// null.
				using (var printer = new PluginPrinter(null))
				using (var viewManager = new PluginViewManager())
				using (var progressBar = new PluginProgressBar(changeProgressBarMessage))
					action(viewManager, printer, progressBar);
			}
		}
	}
}
