/*
 * Exposes part of the plugin-facing operation service, mostly as explicit interface members that
 * share one shape. Each checks required arguments, turns incoming API objects into internal
 * sources with the Get...Source helpers, runs the internal operation inside a PreventDisposing
 * scope, and turns internal results into API objects with a Projector. Operations performed on a
 * user's behalf first resolve credentials with authentication.Value.GetUser inside that scope.
 * Several members log the plugin name at debug level. The two public methods at the top return the
 * splittable group modifiers of a compound item template: one resolves the template with a
 * throwing helper, the other returns null.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using Projector = IxteMex.Api.V5.Data.Projector;

namespace IxteMex.Api.V5 {
	using IOperationService = IxteMexApiV5::IxteMex.Api.V5.IOperationService;
	internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
		#region Methods
		/// <summary>
		/// Resolves the template with GetCompoundItemTemplateSource, keeps only modifiers whose
		/// IsSplittable is true, and projects each with one shared Projector. A template with no
		/// splittable modifiers yields an empty list, not null. Unlike the interface members below,
		/// this method does not enter a PreventDisposing scope.
		/// </summary>
		public IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(
				IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate compoundItemTemplate) {
			if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
			var template = GetCompoundItemTemplateSource(compoundItemTemplate);
			var projector = new Projector();
			return template.GroupModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
		}

		/// <summary>
		/// Mirrors the method above but uses the Try lookup, so a caller can tell two cases apart.
		/// A template the lookup cannot resolve gives null. A resolved template with no splittable
		/// modifiers gives an empty list.
		/// </summary>
		public IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IGroupModifier> TryGetSplittableGroupModifiersByCompoundItemTemplate(
			IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
		{
			if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
			var template = TryGetCompoundItemTemplateSource(compoundItemTemplate);
			// ReferenceEquals compares references directly and bypasses any overloaded equality
			// operator on the source type.
			if (ReferenceEquals(template, null))
				return null;

			var projector = new Projector();
			// ToList builds the list now, while the template source is still in hand, rather than
			// handing back a deferred query.
			return template.GroupModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
		}
		#endregion

		#region IOperationService implementation
		/// <summary>
		/// Only a null pin is rejected here; an empty string is passed on to the authentication
		/// service. The credentials object is returned as the service produced it, without
		/// projection.
		/// </summary>
		IxteMexApiV5::IxteMex.Api.V5.Data.Security.ICredentials IOperationService.AuthenticateByPin(string pin) {
			if (pin == null) throw new ArgumentNullException("pin");
			// The using block disposes the scope token even if authentication throws, so the scope
			// always closes.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", pluginName);
				return authentication.Value.AuthenticateByPin(pin);
			}
		}

		/// <summary>
		/// Unlike AuthenticateByPin, the user object is passed through a Projector before it is
		/// returned.
		/// </summary>
		IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser IOperationService.GetUser(IxteMexApiV5::IxteMex.Api.V5.Data.Security.ICredentials credentials) {
			if (credentials == null) throw new ArgumentNullException("credentials");
			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);
				return new Projector().CreateFrom(user);
			}
		}

		/// <summary>
		/// revisionFrom is forwarded unchecked. ToList forces every order to be projected before
		/// the scope is left.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder> IOperationService.GetUpdatedDeliveryOrders(int revisionFrom) {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetUpdatedDeliveryOrders(revisionFrom).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		bool IOperationService.IsActiveForDeliveries(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType discountType) {
			if (discountType == null) throw new ArgumentNullException("discountType");
			// Resolution of the discount type happens before the PreventDisposing scope is
			// entered, as it does for other members that take API objects.
			var discount = GetDiscountTypeSource(discountType);
			using (PreventDisposing())
				return IsActiveForDeliveriesImpl(discount);
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload() {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
			}
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection IOperationService.GetDeliverySection() {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(GetDeliverySectionImpl());
			}
		}

		bool IOperationService.IsDeliveryActive() {
			using (PreventDisposing()) {
				return IsDeliveryActive();
			}
		}

		bool IOperationService.IsDeliveryConfirmationActive() {
			using (PreventDisposing()) {
				return IsDeliveryConfirmationActive();
			}
		}

		/// <summary>
		/// Cancels a delivery for the user behind the credentials. All three arguments must be
		/// non-null.
		/// </summary>
		void IOperationService.CancelNewDelivery(IxteMexApiV5::IxteMex.Api.V5.Data.Security.ICredentials credentials,
			IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder delivery, IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IDeliveryCancelCause cancelCause) {
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (delivery == null) throw new ArgumentNullException("delivery");
			if (cancelCause == null) throw new ArgumentNullException("cancelCause");
			// This operation is refused on a service instance bound to any extension point other
			// than None. Only the default instance may cancel.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException(string.Format(
					"Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.",
					extensionPoint));
			}
			// The delivery and cancel cause are resolved before entering the scope. The user is
			// resolved inside it, just before the cancellation.
			var deliverySource = GetDeliveryOrderSource(delivery);
			var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", pluginName);
				CancelNewDelivery(user, deliverySource, cancelCauseSource);
			}
		}

		/// <summary>
		/// No argument is checked here: the id, comment and marks dictionary are forwarded exactly
		/// as received.
		/// </summary>
		void IOperationService.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment,
			IDictionary<Guid, int> Marks) {
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", pluginName);
				ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
			}
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Organization.ITerminalsGroup IOperationService.GetHostTerminalsGroup() {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(GetCurrentGroup());
			}
		}

		/// <summary>
		/// The host terminal is returned as the internal method gives it, without a Projector step.
		/// </summary>
		IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IHostTerminal IOperationService.GetHostTerminal() {
			using (PreventDisposing()) {
				return GetHostTerminal();
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IPointOfSale> IOperationService.GetHostTerminalPointsOfSale() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetCurrentTerminalPointsOfSale().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		CultureInfo IOperationService.GetHostTerminalCultureInfo() {
			using (PreventDisposing()) {
				return GetHostTerminalCultureInfoImpl();
			}
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IRestaurant IOperationService.GetHostRestaurant() {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(GetCurrentRestaurant());
			}
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IDeliverySettings IOperationService.GetHostDeliverySettings() {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(GetDeliverySettings());
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder> IOperationService.GetOrders() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetOrders().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder IOperationService.GetOrderById(Guid id) {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(GetOrderById(id));
			}
		}

		/// <summary>
		/// Whatever TryGetOrderById returns, including a missing-order result, goes straight to
		/// CreateFrom. No separate null branch exists at this level.
		/// </summary>
		IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder IOperationService.TryGetOrderById(Guid id) {
			using (PreventDisposing()) {
				return new Projector().CreateFrom(TryGetOrderById(id));
			}
		}

		/// <summary>
		/// orderId and key are forwarded unchecked, and the string result is returned unprojected.
		/// </summary>
		string IOperationService.TryGetOrderExternalDataByKey(Guid orderId, string key) {
			using (PreventDisposing()) {
				return TryGetOrderExternalDataByKey(orderId, key);
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IRemovalType> IOperationService.GetActiveRemovalTypes() {
			using (PreventDisposing()) {
				var projector = new Projector();
				// Removal types are taken from the not-deleted set and filtered to those available
				// for manual use in front. AsEnumerable makes the projection run in memory, so
				// CreateFrom never becomes part of an underlying query.
				return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>().Where(x => x.IsAvailableForManualInFront)
					.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Calls the same internal GetActiveProducts as the member below, so both return the same
		/// products.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> IOperationService.GetProducts() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> IOperationService.GetActiveProducts() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Draws on the internal GetInactiveProducts, so the result is the complement of the active
		/// list.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> IOperationService.GetInactiveProducts() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetInactiveProducts().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct> IOperationService.GetAllProducts() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// The hierarchical menu is a data transfer object built by the internal method, so no
		/// projection is applied.
		/// </summary>
		IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.HierarchicalMenu IOperationService.GetHierarchicalMenu() {
			using (PreventDisposing()) {
				return GetHierarchicalMenu();
			}
		}

		/// <summary>
		/// The section is resolved before the scope; dayOfWeek is forwarded unchecked. The quick
		/// menu pages are returned as the internal method gives them.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IQuickMenuPage> IOperationService.GetQuickMenu(
			IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
			if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing()) {
				return GetQuickMenu(restaurantSectionSource, dayOfWeek);
			}
		}

		/// <summary>
		/// The dictionary comes back from the internal method as is; its keys are already API
		/// product objects.
		/// </summary>
		Dictionary<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct, decimal> IOperationService.GetProductsRemainingAmounts() {
			using (PreventDisposing()) {
				return GetProductsRemainingAmounts();
			}
		}

		bool IOperationService.IsProductSellingRestricted(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct product) {
			if (product == null) throw new ArgumentNullException("product");
			var sourceProduct = GetProductSource(product);
			using (PreventDisposing()) {
				return IsProductSellingRestricted(sourceProduct);
			}
		}

		/// <summary>
		/// product has no null check here and goes straight to GetProductSource. Size and price
		/// category are optional: a null argument becomes a null source instead of a lookup. For
		/// example, GetPrice(p, null, null, t) resolves only p.
		/// </summary>
		decimal IOperationService.GetPrice(IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct product, IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize productSize,
			IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory priceCategory, DateTime pricingTime) {
			var sourceProduct = GetProductSource(product);
			var sourceProductSize = productSize != null ? GetProductSizeSource(productSize) : null;
			var sourcePriceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing()) {
				return GetPrice(sourceProduct, sourceProductSize, sourcePriceCategory, pricingTime);
			}
		}

		/// <summary>
		/// Reads every street from the common entity store, including deleted ones, whereas
		/// GetActiveStreets below reads only not-deleted streets from the streets service.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet> IOperationService.GetAllStreets() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet> IOperationService.GetActiveStreets() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// A null query throws, but an empty one is passed to SearchCustomers. searchType and
		/// fields are forwarded unchanged.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IClient> IOperationService.SearchClients(string query, IxteMexApiV5::IxteMex.Api.V5.Data.Search.SearchType searchType,
			IxteMexApiV5::IxteMex.Api.V5.Data.Search.ClientFields fields) {
			if (query == null) throw new ArgumentNullException("query");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", pluginName);
				var projector = new Projector();
				return SearchCustomers(query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// The scale is resolved before the scope, and each of its sizes is projected with one
		/// Projector.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize> IOperationService.GetProductScaleSizes(
			IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductScale productScale) {
			if (productScale == null) throw new ArgumentNullException("productScale");
			var sourceProductScale = GetProductScaleSource(productScale);
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetProductScaleSizes(sourceProductScale).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// The given delivery is resolved to its source order, and the orders related to it are
		/// projected to API delivery orders.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder> IOperationService.GetRelatedDeliveryOrders(
				IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder delivery) {
			if (delivery == null) throw new ArgumentNullException("delivery");
			var order = GetDeliveryOrderSource(delivery);
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetRelatedDeliveryOrders(order).Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Sections are those of the current terminal group, as given by GetCurrentGroupSections.
		/// </summary>
		IReadOnlyList<IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.IRestaurantSection> IOperationService.GetRestaurantSections() {
			using (PreventDisposing()) {
				var projector = new Projector();
				return GetCurrentGroupSections().Select(e => projector.CreateFrom(e)).ToList();
			}
		}

		/// <summary>
		/// Credentials are resolved to a user inside the scope, and that user is passed with the
		/// edit session to the internal submit.
		/// </summary>
		ISubmittedEntities IOperationService.SubmitChanges(IxteMexApiV5::IxteMex.Api.V5.Data.Security.ICredentials credentials,
			IEditSession editSession) {
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (editSession == null) throw new ArgumentNullException("editSession");
			using (PreventDisposing()) {
				var user = authentication.Value.GetUser(credentials);
				return SubmitChanges(user, editSession);
			}
		}

		/// <summary>
		/// Returns the internal edit session directly. A plugin passes such a session back to
		/// SubmitChanges together with credentials.
		/// </summary>
		IEditSession IOperationService.CreateEditSession() {
			using (PreventDisposing()) {
				return CreateEditSession();
			}
		}

		/// <summary>
		/// Same as the three-argument overload called with a null timeout.
		/// </summary>
		void IOperationService.AddErrorMessage(string message, string sender) {
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", pluginName);
				AddErrorMessageImpl(message, sender, null);
			}
		}

		/// <summary>
		/// The timeout, null or not, is forwarded unchanged to AddErrorMessageImpl.
		/// </summary>
		void IOperationService.AddErrorMessage(string message, string sender, TimeSpan? timeout) {
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", pluginName);
				AddErrorMessageImpl(message, sender, timeout);
			}
		}

		/// <summary>
		/// Same as the three-argument overload called with a null timeout.
		/// </summary>
		void IOperationService.AddWarningMessage(string message, string sender) {
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", pluginName);
				AddWarningMessageImpl(message, sender, null);
			}
		}

		/// <summary>
		/// Matches AddErrorMessage except that it goes to the warning path, with the same null
		/// checks and timeout handling.
		/// </summary>
		void IOperationService.AddWarningMessage(string message, string sender, TimeSpan? timeout) {
			if (message == null) throw new ArgumentNullException("message");
			if (sender == null) throw new ArgumentNullException("sender");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", pluginName);
				AddWarningMessageImpl(message, sender, timeout);
			}
		}
		#endregion
	}
}
