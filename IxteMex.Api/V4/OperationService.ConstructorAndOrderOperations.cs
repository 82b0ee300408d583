/*
 * Exposes cash-server operations to plugins through explicit IOperationService members, each of
 * which checks its arguments, turns API objects into internal entities, resolves the calling user
 * from credentials where needed, logs mutating calls, and hands off to a private overload of the
 * same name inside a PreventDisposing scope. Dispose sets the disposed flag under the write side
 * of disposingLock, so disposal and these guarded calls are coordinated through that one lock. The
 * static helpers below read deliveries, orders, products, menus and configuration from the
 * ServiceFactory singleton. Orders reached through them leave out documents and orders whose
 * status is DELETED.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;

using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CashSessions;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Stores;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMex.Api.V4.Data.PreliminaryOrders;
using IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Settings;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMex.Localization;

using EntityNotFoundException = IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityNotFoundException;
using IDelivery = Brarovo.CashServer.Services.Data.IDelivery;
using IDeliverySettings = Brarovo.CashServer.Services.Data.IDeliverySettings;
using IDiscountItem = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountItem;
using IDocument = Brarovo.CashServer.Services.Data.Documents.IDocument;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IPaymentType = IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IPreliminaryOrder = IxteMexApiV4::IxteMex.Api.V4.Data.PreliminaryOrders.IPreliminaryOrder;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using LicenseRestrictionException = IxteMexApiV4::IxteMex.Api.V4.Exceptions.LicenseRestrictionException;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using IReserve = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IReserve;
using IDiscountCard = IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDiscountCard;

namespace IxteMex.Api.V4 {
	using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
		/// <summary>
		/// The AuthenticationService is built on the first access to Value and then reused, so
		/// every credentialed call on this instance resolves its user through the same object.
		/// </summary>
		private readonly LazyObject<AuthenticationService> authentication = new LazyObject<AuthenticationService>(() => new AuthenticationService());

		/// <summary>
		/// Only pluginName and lockedObjectsToken are null-checked. The enums are stored as given:
		/// allowedOperations later gates RegisterPaymentSystem, and any extensionPoint other than
		/// None makes the mutating calls below throw.
		/// </summary>
		public OperationService(string pluginName, LicensableOperations allowedOperations, ExtensionPoints extensionPoint, ILockedObjectsToken lockedObjectsToken) {
			if (pluginName == null) {
				throw new ArgumentNullException("pluginName");
			}
			if (lockedObjectsToken == null) {
				throw new ArgumentNullException("lockedObjectsToken");
			}
			this.pluginName = pluginName;
			this.allowedOperations = allowedOperations;
			this.extensionPoint = extensionPoint;
			this.lockedObjectsToken = lockedObjectsToken;
		}

		/// <summary>
		/// Argument checks, the extension-point check and the order lookup all run before
		/// PreventDisposing and authentication. A bad order or a notification-handler service
		/// therefore fails before any user is resolved or anything is deleted.
		/// </summary>
		void IOperationService.DeleteOrder(ICredentials credentials, IOrder order) {
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// Services created for notification handlers carry a non-None extension point and may
			// not delete orders. Plugins must use the service built with ExtensionPoints.None
			// instead.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(String.Format("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", pluginName);
				DeleteOrder(user, orderSource);
			}
		}

		/// <summary>
		/// Resolves both the order and the client to internal entities before authenticating. The
		/// boolean result comes unchanged from the private overload.
		/// </summary>
		bool IOperationService.AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (client == null)
			{
				throw new ArgumentNullException("client");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(String.Format("Method “AddClientToOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);

			using (PreventDisposing())
			{
				var user = authentication.Value.GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling AddClientToOrder operation", pluginName);
				return AddClientToOrder(user, orderSource, clientSource);
			}
		}

		/// <summary>
		/// Mirrors AddClientToOrder step for step and passes back the private overload's boolean
		/// result unchanged.
		/// </summary>
		bool IOperationService.RemoveOrderClient(ICredentials credentials, IOrder order, IClient client)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (client == null)
			{
				throw new ArgumentNullException("client");
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(String.Format("Method “RemoveOrderClient” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			var clientSource = GetClientSource(client);

			using (PreventDisposing())
			{
				var user = authentication.Value.GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling RemoveOrderClient operation", pluginName);
				return RemoveOrderClient(user, orderSource, clientSource);
			}
		}

		/// <summary>
		/// The cancel reason is an enum and is passed through without validation. Only the reserve
		/// is resolved to its internal entity.
		/// </summary>
		void IOperationService.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason) {
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (reserve == null) {
				throw new ArgumentNullException("reserve");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(String.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", pluginName);
				CancelReserve(user, reserveSource, reason);
			}
		}

		/// <summary>
		/// Takes no credentials and has no extension-point check, so only the license flag limits
		/// it. The IDisposable returned is the one produced by the private overload.
		/// </summary>
		IDisposable IOperationService.RegisterPaymentSystem(IExternalPaymentProcessor paymentProcessor) {
			if (paymentProcessor == null) {
				throw new ArgumentNullException("paymentProcessor");
			}

			// HasFlag passes whenever PaymentProcessing is one of the bits set. For example, a
			// value combining PaymentProcessing with other operations is accepted.
			if (!allowedOperations.HasFlag(LicensableOperations.PaymentProcessing)) {
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			}

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", pluginName);
				return RegisterPaymentSystem(paymentProcessor);
			}
		}

		/// <summary>
		/// A read-only query, so it is allowed from notification-handler services and is not
		/// logged. It still needs a valid user from the credentials.
		/// </summary>
		bool IOperationService.CheckCanEditOrder(ICredentials credentials, IOrder order) {
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (order == null) {
				throw new ArgumentNullException("order");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);

				return CheckCanEditOrder(user, orderSource);
			}
		}

		/// <summary>
		/// Only credentials are checked here. The product dictionary goes to the private overload
		/// as given, without being converted to internal entities.
		/// </summary>
		ProductsSellingRestrictions IOperationService.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct, decimal> productsAndAmount) {
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			using (PreventDisposing())
			{
				var user = authentication.Value.GetUser(credentials);
				return CheckProductsSellingRestrictions(user, productsAndAmount);
			}
		}

		/// <summary>
		/// Needs no credentials. Both API objects are resolved to internal entities before the
		/// guarded call.
		/// </summary>
		bool IOperationService.CanProductBePaidWithPaymentType(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct product, IPaymentType paymentType) {
			if (product == null) {
				throw new ArgumentNullException("product");
			}

			if (paymentType == null) {
				throw new ArgumentNullException("paymentType");
			}

			var productSource = GetProductSource(product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing()) {
				return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
			}
		}

		/// <summary>
		/// Takes no arguments, so the only work done here is holding the disposal guard around the
		/// query.
		/// </summary>
		bool IOperationService.IsAllCafeSessionsOpen() {
			using (PreventDisposing()) {
				return IsAllCafeSessionsOpen();
			}
		}

		bool IOperationService.IsMultiCashRegisterConfiguration() {
			using (PreventDisposing()) {
				return IsMultiCashRegisterConfiguration();
			}
		}

		/// <summary>
		/// Card number and owner name are required. Price category and discount type are optional:
		/// a null for either is passed on as a null source rather than being looked up.
		/// </summary>
		IDiscountCard IOperationService.CreateOrUpdateDiscountCard(string cardNumber, string ownerName, IPriceCategory priceCategory, IDiscountType cardDiscountType) {
			if (cardNumber == null) {
				throw new ArgumentNullException("cardNumber");
			}

			if (ownerName == null) {
				throw new ArgumentNullException("ownerName");
			}

			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(String.Format("Method “CreateOrUpdateDiscountCard” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			var discountTypeSource = cardDiscountType != null ? GetDiscountTypeSource(cardDiscountType) : null;

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling CreateOrUpdateDiscountCard operation", pluginName);
				// The internal card returned by the private overload is projected to the API type
				// before the guard is released.
				return CreateOrUpdateDiscountCard(cardNumber, ownerName, priceCategorySource, discountTypeSource).CreateFrom();
			}
		}

		/// <summary>
		/// Only the order is converted. The nested lists come straight from the private overload.
		/// </summary>
		List<List<IOrderItemProduct>> IOperationService.GetOrderItemProductGroups(IOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				return GetOrderItemProductGroups(orderSource);
			}
		}

		List<IPaymentType> IOperationService.GetActivePaymentTypes(IExternalPaymentProcessor processor)
		{
			if (processor == null)
			{
				throw new ArgumentNullException("processor");
			}

			using (PreventDisposing())
			{
				// ToList forces the projection to run inside the PreventDisposing scope. A lazy
				// sequence would otherwise be enumerated after the guard had been released.
				return GetActivePaymentTypes(processor).Select(e => e.CreateFrom()).ToList();
			}
		}

		List<IPreliminaryOrder> IOperationService.GetPreliminaryOrders()
		{
			using (PreventDisposing())
			{
				// Materialized inside the guard for the same reason as GetActivePaymentTypes.
				return GetPreliminaryOrders().Select(e => e.CreateFrom()).ToList();
			}
		}

		IPreliminaryOrder IOperationService.GetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				// The Get variant differs from TryGetPreliminaryOrderById only in which private
				// overload it calls. Both project their result with CreateFrom.
				return GetPreliminaryOrderById(id).CreateFrom();
			}
		}

		IPreliminaryOrder IOperationService.TryGetPreliminaryOrderById(Guid id)
		{
			using (PreventDisposing())
			{
				return TryGetPreliminaryOrderById(id).CreateFrom();
			}
		}

		/// <summary>
		/// Only the product list is null-checked. The number and origin name go through
		/// unvalidated.
		/// </summary>
		IPreliminaryOrder IOperationService.CreatePreliminaryOrder(string number, string originName, List<PreliminaryOrderItemProduct> products)
		{
			if (products == null)
			{
				throw new ArgumentNullException("products");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", pluginName);
				return CreatePreliminaryOrder(number, originName, products).CreateFrom();
			}
		}

		void IOperationService.DeletePreliminaryOrder(IPreliminaryOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			// The preliminary order is resolved before the guard, so a lookup failure happens
			// before any deletion is logged or attempted.
			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeletePreliminaryOrder operation", pluginName);
				DeletePreliminaryOrder(orderSource);
			}
		}

		/// <summary>
		/// The new number and origin name are not checked. Only the order and the new product list
		/// must be non-null.
		/// </summary>
		void IOperationService.ChangePreliminaryOrder(IPreliminaryOrder order, string newNumber, string newOriginName, List<PreliminaryOrderItemProduct> newProducts)
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (newProducts == null)
			{
				throw new ArgumentNullException("newProducts");
			}
			var orderSource = GetPreliminaryOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangePreliminaryOrder operation", pluginName);
				ChangePreliminaryOrder(orderSource, newNumber, newOriginName, newProducts);
			}
		}

		void IOperationService.EnablePreliminaryOrdersScreen()
		{
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling EnablePreliminaryOrdersScreen operation", pluginName);
				EnablePreliminaryOrdersScreen();
			}
		}

		/// <summary>
		/// Only the order is converted to an internal entity. The discount item is passed on as the
		/// API object.
		/// </summary>
		ISelectiveDiscountItemSettings IOperationService.GetSelectiveDiscountItemSettings(IOrder Order, IDiscountItem DiscountItem)
		{
			if (Order == null)
			{
				throw new ArgumentNullException("Order");
			}
			if (DiscountItem == null)
			{
				throw new ArgumentNullException("DiscountItem");
			}

			var order = GetOrderSource(Order);

			using (PreventDisposing())
			{
				return GetSelectiveDiscountItemSettings(order, DiscountItem);
			}
		}

		/// <summary>
		/// SupportsRecursion lets a thread that already holds the lock take it again, as nested
		/// guarded calls on the same thread would require.
		/// </summary>
		private readonly ReaderWriterLockSlim disposingLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		private int editSessionCounter = int.MinValue;

		/// <summary>
		/// Setting the flag under the write lock means it cannot change while another thread holds
		/// the lock's read side.
		/// </summary>
		public void Dispose() {
			using (disposingLock.GetWriteLock()) {
				disposed = true;
			}
		}

		/// <summary>
		/// Every static helper below reaches the cash server through this singleton, so none of
		/// them depends on the state of this instance.
		/// </summary>
		private static IServiceFactory Services { get { return ServiceFactory.Instance; } }

		private static IEnumerable<IPointOfSale> GetCurrentTerminalPointsOfSale()
		{
			return Services.LocalDevices.PointsOfSale;
		}

		private static IGroup GetCurrentGroup()
		{
			return Services.Config.Group.Current;
		}

		/// <summary>
		/// Builds a new HostTerminal on each call. SingleInstancePluginsCompatible is true only
		/// when the current terminal is the main cash register.
		/// </summary>
		private static IHostTerminal GetHostTerminal()
		{
			return new HostTerminal()
			{
				SingleInstancePluginsCompatible = Services.MainCash.IsMainCash,
			};
		}

		private static IFrontCorporatedProperties GetCurrentRestaurant()
		{
			return Services.Config.CorporatedProps;
		}

		private static IDeliverySettings GetDeliverySettings()
		{
			return Services.Config.DeliverySettings;
		}

		/// <summary>
		/// Looks up the delivery order entity directly by the order id. Returns null when no entity
		/// of that type exists for the id.
		/// </summary>
		private static IDelivery TryGetDeliveryByOrderId([NotNull] Guid orderId)
		{
			var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
			return delivery != null ? delivery.Delivery : null;
		}

		/// <summary>
		/// Uses only the Id of the API delivery, so it throws EntityNotFoundException when no
		/// matching delivery exists.
		/// </summary>
		private static IDelivery GetDeliverySource(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IDelivery delivery)
		{
			if (delivery == null)
			{
				throw new ArgumentNullException("delivery");
			}

			return GetDeliveryById(delivery.Id);
		}

		/// <summary>
		/// Matches on the delivery's own Id, not the order id, by scanning all delivery order
		/// entities. None gives null, and more than one match makes SingleOrDefault throw
		/// InvalidOperationException.
		/// </summary>
		private static IDelivery TryGetDeliveryById(Guid id)
		{
			return Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.Delivery.Id.Equals(id))
				.Select(order => order.Delivery).SingleOrDefault();
		}

		/// <summary>
		/// Turns the null from TryGetDeliveryById into EntityNotFoundException tagged with the
		/// delivery type.
		/// </summary>
		private static IDelivery GetDeliveryById(Guid id)
		{
			var result = TryGetDeliveryById(id);
			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IDelivery));
			}
			return result;
		}

		private static IEnumerable<IDelivery> GetDeliveries()
		{
			return Services.FrontEntities.GetAll<IDeliveryOrderEntity>().Select(order => order.Delivery);
		}

		/// <summary>
		/// Returns the sections of the current configuration group, not of the terminal's points of
		/// sale.
		/// </summary>
		private static IEnumerable<IRestaurantSection> GetSections()
		{
			var @group = GetCurrentGroup();

			return @group.RestaurantSections;
		}

		/// <summary>
		/// The sequence is deferred, so both filters run each time it is enumerated. Documents and
		/// DELETED orders are left out.
		/// </summary>
		private static IEnumerable<IBaseOrderEntity> GetOrders() {
			return Services.FrontEntities
				.GetAll<IBaseOrderEntity>()
				.Where(order => !(order is IDocument))
				.Where(order => order.Status != OrderStatus.DELETED);
		}

		/// <summary>
		/// Applies the same filter as GetOrders, so an id belonging to a document or a deleted
		/// order gives null rather than that entity.
		/// </summary>
		private static IBaseOrderEntity TryGetOrderById(Guid id) {
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
			return order != null && !(order is IDocument) && order.Status != OrderStatus.DELETED
				? order
				: null;
		}

		/// <summary>
		/// Uses the same filter as TryGetOrderById, but throws EntityNotFoundException instead of
		/// returning null.
		/// </summary>
		private IBaseOrderEntity GetOrderById(Guid id) {
			var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(id);
			if (order == null || order is IDocument || order.Status == OrderStatus.DELETED)
			{
				throw new EntityNotFoundException(id, typeof(IBaseOrderEntity));
			}

			return order;
		}

		private static IEnumerable<IProduct> GetActiveProducts()
		{
			return Services.ServerEntities.GetAllNotDeleted<IProduct>();
		}

		/// <summary>
		/// Filters the full product list on the Deleted flag, so only products marked deleted are
		/// returned.
		/// </summary>
		private static IEnumerable<IProduct> GetInactiveProducts()
		{
			return GetAllProducts().Where(product => product.Deleted);
		}

		private static IEnumerable<IProduct> GetAllProducts()
		{
			return Services.ServerEntities.GetAll<IProduct>();
		}

		/// <summary>
		/// Takes only top-level items, those with no Parent, sorted by Position and then by Name.
		/// For example, two groups that both have Position 1 appear in name order.
		/// </summary>
		private static HierarchicalMenu GetHierarchicalMenu()
		{
			return new HierarchicalMenu
			{
				ProductGroups = Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
				.Where(productGroup => productGroup.Parent == null)
				.OrderBy(productGroup => productGroup.Position)
				.ThenBy(productGroup => productGroup.Name)
				.Select(Projector.CreateFrom).ToList(),
				Products = GetActiveProducts().Where(product => product.Parent == null)
				.OrderBy(product => product.Position)
				.ThenBy(product => product.Name)
				.Select(Projector.CreateFrom).ToList(),
			};
		}

		/// <summary>
		/// Returns an empty list when the section has no fast-menu labels.
		/// </summary>
		private List<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
			if (restaurantSection == null) {
				throw new ArgumentNullException("restaurantSection");
			}

			var quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
			if (quickLabels == null) {
				return new List<IQuickMenuPage>();
			}

			// Labels are keyed by day of week. Each page name is paired with the label entry at
			// the same index, so page 0 gets dayLabels[0], and dayLabels must hold an entry for
			// every page index.
			var dayLabels = quickLabels.Labels[dayOfWeek];
			return quickLabels.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index])).ToList();
		}
	}
}
