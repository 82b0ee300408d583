/*
 * Implements the V6 plugin operations: each call turns plugin-facing arguments back into
 * cash-server entities through the Get…Source/TryGet…Source lookups, runs the class's own
 * implementation, and turns the result into plugin-facing objects with a fresh Projector. Most
 * plugin API members wrap their work in a PreventDisposing scope, and lists are built with ToList
 * inside that scope. Null checks on required arguments run first and throw ArgumentNullException.
 * Credentials are turned into a server user through authentication.Value before user-bound work
 * such as cancelling a delivery or submitting an edit session.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Editors;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxteMex.Api.V6.Data;
using IxteMex.Api.V6.Data.Assortment;
using IxteMex.Api.V6.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.V6.Data.Organization;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Search;
using IxteMex.Api.V6.Data.Security;
using IxteMex.Api.V6.Editors;
using ICompoundItemTemplate = IxteMexApiV6::IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IGroupChoice = IxteMexApiV6::IxteMex.Api.Data.Assortment.IGroupModifier;
using ISimpleChoice = IxteMexApiV6::IxteMex.Api.Data.Assortment.ISimpleModifier;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using IUserTrueSource = Brarovo.CashServer.Services.Data.IUser;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace IxteMex.Api.V6 {
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    /// <summary>Класс, предоставляющий плагину операции.</summary>
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable {
        /// <inheritdoc />
        public IReadOnlyList<ISimpleChoice> TryGetSplittableSimpleModifiersByCompoundItemTemplate(
            ICompoundItemTemplate compoundItemTemplate) {
            // The template is required; an unknown template is signalled by a null return further
            // down, never by a null argument.
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            // The Try lookup may return null instead of throwing, which is what separates this
            // method from its Get counterpart.
            IModifierSchema compoundItemTemplateTrueSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            // Callers get null, not an empty list, when the template has no server-side source; an
            // empty list means the schema exists but has no splittable simple modifiers.
            if (compoundItemTemplateTrueSource == null) {
                return null;
            }

            // One Projector serves the whole list; the lambda below captures it, so all items are
            // projected by the same instance.
            var projector = new Projector();
            // Only modifiers with IsSplittable set are kept; ToList materialises the result so the
            // caller gets a finished list instead of a query that would run later.
            return (from x in compoundItemTemplateTrueSource.SimpleModifiers where x.IsSplittable select x)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IGroupChoice> GetSplittableGroupModifiersByCompoundItemTemplate(
            ICompoundItemTemplate compoundItemTemplate) {
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            // Unlike the Try variant, this lookup's result is used with no null check, so it must
            // yield a schema for the template.
            IModifierSchema compoundItemTemplateTrueSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Projector();
            // Same filter-and-project pipeline as the Try variant, applied to group modifiers
            // instead of simple ones.
            return compoundItemTemplateTrueSource.GroupModifiers
                .Where(x => x.IsSplittable)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <inheritdoc />
        public IReadOnlyList<IGroupChoice> TryGetSplittableGroupModifiersByCompoundItemTemplate(
            ICompoundItemTemplate compoundItemTemplate) {
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            // A null result ends the method with null, mirroring the simple-modifier Try method
            // above.
            IModifierSchema compoundItemTemplateTrueSource = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (compoundItemTemplateTrueSource == null) {
                return null;
            }

            var projector = new Projector();
            return compoundItemTemplateTrueSource.GroupModifiers
                .Where(x => x.IsSplittable)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        #region Plugin API

        /// <inheritdoc />
        ICredentials IOperationService.AuthenticateByPin(string pin) {
            // The PIN is only checked for null here; an empty string is passed on to the
            // authentication service unchanged.
            if (pin == null) {
                throw new ArgumentNullException("pin");
            }

            // The log line names the calling plugin so authentication attempts can be traced per
            // plugin.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                // The credentials object comes straight from the authentication service, with no
                // Projector step.
                return authentication.Value.AuthenticateByPin(pin);
            }
        }

        /// <inheritdoc />
        IUser IOperationService.GetUser(ICredentials credentials) {
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }

            using (PreventDisposing()) {
                // Credentials are resolved to a server user first; the projection below then turns
                // that user into the plugin-facing IUser.
                IUserTrueSource userTrueSource = authentication.Value.GetUser(credentials);
                var projector = new Projector();
                return projector.CreateFrom(userTrueSource);
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IDeliveryOrder> IOperationService.GetUpdatedDeliveryOrders(int revisionFrom) {
            // The revision number goes to the delivery service unchanged, with no range check.
            using (PreventDisposing()) {
                var projector = new Projector();
                // The delivery service's orders are projected one by one and collected before the
                // PreventDisposing scope ends.
                return DeliveryService.GetUpdatedDeliveryOrders(revisionFrom)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        bool IOperationService.IsActiveForDeliveries(IDiscountType discountType) {
            if (discountType == null) {
                throw new ArgumentNullException("discountType");
            }

            // The discount type is turned into its server source before the PreventDisposing scope
            // opens; only the activity check runs inside it.
            IBaseDiscountType discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing()) {
                return IsActiveForDeliveriesImpl(discountTypeSource);
            }
        }

        /// <inheritdoc />
        IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // Inside an explicit interface member, the unqualified call resolves to the
                // class's own CalculateDeliveryTerminalWorkload, not to this member, so there is
                // no recursion. The same holds for the other same-named calls below.
                return projector.CreateFrom(CalculateDeliveryTerminalWorkload());
            }
        }

        /// <inheritdoc />
        IRestaurantSection IOperationService.GetDeliverySection() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return projector.CreateFrom(GetDeliverySectionImpl());
            }
        }

        /// <inheritdoc />
        bool IOperationService.IsDeliveryActive() {
            using (PreventDisposing()) {
                return IsDeliveryActive();
            }
        }

        /// <inheritdoc />
        bool IOperationService.IsDeliveryConfirmationActive() {
            using (PreventDisposing()) {
                return IsDeliveryConfirmationActive();
            }
        }

        /// <inheritdoc />
        void IOperationService.CancelNewDelivery(ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause) {
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null) {
                throw new ArgumentNullException("delivery");
            }
            if (cancelCause == null) {
                throw new ArgumentNullException("cancelCause");
            }

            // Any extension point other than None means this instance serves a notification event
            // handler, and cancelling a new delivery is refused there.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException(string.Format(
                    "Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.",
                    extensionPoint));
            }

            // Both plugin objects are turned into server entities before the user is resolved;
            // these lookups run outside the PreventDisposing scope.
            IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);
            Brarovo.CashServer.Services.Data.IDeliveryCancelCause cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

            using (PreventDisposing()) {
                // The cancelling user comes from the supplied credentials, so the cancellation is
                // attributed to that user.
                IUserTrueSource userSource = authentication.Value.GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // The class's own CancelNewDelivery receives server entities only; no
                // plugin-facing object reaches it.
                CancelNewDelivery(userSource, deliverySource, cancelCauseSource);
            }
        }

        /// <inheritdoc />
        void IOperationService.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks) {
            // No argument is null-checked here; the delivery id, comment and marks go to the
            // implementation as given.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
            }
        }

        /// <inheritdoc />
        Guid IOperationService.GetAgentId() {
            using (PreventDisposing()) {
                return GetAgentId();
            }
        }

        /// <inheritdoc />
        ITerminalsGroup IOperationService.GetHostTerminalsGroup() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // The host terminal group and the restaurant below are both projected from the
                // class's current-context lookups.
                return projector.CreateFrom(GetCurrentGroup());
            }
        }

        /// <inheritdoc />
        IHostTerminal IOperationService.GetHostTerminal() {
            using (PreventDisposing()) {
                // The inner method already returns the plugin-facing type, so no Projector is
                // needed; the same holds for the culture, hierarchical menu, quick menu and
                // remaining-amounts members.
                return GetHostTerminal();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IPointOfSale> IOperationService.GetHostTerminalPointsOfSale() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // Points of sale are projected item by item and collected into a list before the
                // scope closes.
                return GetCurrentTerminalPointsOfSale()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        ///<inheritdoc/>
        CultureInfo IOperationService.GetHostTerminalCultureInfo() {
            using (PreventDisposing()) {
                return GetHostTerminalCultureInfoImpl();
            }
        }

        /// <inheritdoc />
        IRestaurant IOperationService.GetHostRestaurant() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return projector.CreateFrom(GetCurrentRestaurant());
            }
        }

        /// <inheritdoc />
        IDeliverySettings IOperationService.GetHostDeliverySettings() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return projector.CreateFrom(GetDeliverySettings());
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IOrder> IOperationService.GetOrders() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return GetOrders()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IOrder IOperationService.GetOrderById(Guid id) {
            using (PreventDisposing()) {
                var projector = new Projector();
                // GetOrderById and TryGetOrderById differ only in the inner lookup they call; the
                // projection step is the same for both.
                return projector.CreateFrom(GetOrderById(id));
            }
        }

        /// <inheritdoc />
        IOrder IOperationService.TryGetOrderById(Guid id) {
            using (PreventDisposing()) {
                var projector = new Projector();
                return projector.CreateFrom(TryGetOrderById(id));
            }
        }

        /// <inheritdoc />
        string IOperationService.TryGetOrderExternalDataByKey(Guid orderId, string key) {
            using (PreventDisposing()) {
                // The order id and key pass through unchanged; no argument is checked here.
                return TryGetOrderExternalDataByKey(orderId, key);
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IRemovalType> IOperationService.GetActiveRemovalTypes() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // Keeps removal types that are not deleted and are available for manual use in
                // front. AsEnumerable makes the following Select run on objects in memory, outside
                // any query the source may build.
                return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>()
                    .Where(x => x.IsAvailableForManualInFront)
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IProduct> IOperationService.GetProducts() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // Calls GetActiveProducts, so GetProducts returns the same active-product set as
                // the GetActiveProducts member below.
                return GetActiveProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IProduct> IOperationService.GetActiveProducts() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return GetActiveProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IProduct> IOperationService.GetInactiveProducts() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // Inactive and all-product lists follow the same pattern, differing only in the
                // inner query.
                return GetInactiveProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IProduct> IOperationService.GetAllProducts() {
            using (PreventDisposing()) {
                var projector = new Projector();
                return GetAllProducts()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        HierarchicalMenu IOperationService.GetHierarchicalMenu() {
            using (PreventDisposing()) {
                return GetHierarchicalMenu();
            }
        }

        IReadOnlyList<IQuickMenuPage> IOperationService.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }

            // The section is resolved to its server entity before the scope opens; the day of week
            // is passed through as given.
            Brarovo.CashServer.Services.Data.IRestaurantSection restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                return GetQuickMenu(restaurantSectionSource, dayOfWeek);
            }
        }

        /// <inheritdoc />
        Dictionary<IProduct, Decimal> IOperationService.GetProductsRemainingAmounts() {
            using (PreventDisposing()) {
                return GetProductsRemainingAmounts();
            }
        }

        /// <inheritdoc />
        bool IOperationService.IsProductSellingRestricted(IProduct product) {
            // The product is required; a null product throws before any lookup.
            if (product == null) {
                throw new ArgumentNullException("product");
            }

            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            using (PreventDisposing()) {
                return IsProductSellingRestricted(productSource);
            }
        }

        /// <inheritdoc />
        decimal IOperationService.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime) {
            // The product is not null-checked here and goes straight to GetProductSource; only
            // size and price category are optional.
            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            // A null size or price category stays null instead of being looked up, so GetPrice
            // receives null for that parameter.
            Brarovo.CashServer.Services.Data.IProductSize productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing()) {
                return GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IStreet> IOperationService.GetAllStreets() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // All streets are returned, including ones marked deleted; GetActiveStreets below
                // filters those out.
                return Services.CommonEntities.GetAllStreets()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IStreet> IOperationService.GetActiveStreets() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // The active variant keeps only streets whose IsDeleted flag is false, then
                // projects them in memory.
                return Services.CommonEntities.GetAllStreets()
                    .Where(street => !street.IsDeleted)
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IClient> IOperationService.SearchClients(string query, SearchType searchType, ClientFields fields) {
            // Only the query string is checked; the search type and field set are passed on as
            // given.
            if (query == null) {
                throw new ArgumentNullException("query");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var projector = new Projector();
                // Matching customers are projected to IClient one by one and collected before the
                // scope closes.
                return SearchCustomers(query, searchType, fields)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IProductSize> IOperationService.GetProductScaleSizes(IProductScale productScale) {
            if (productScale == null) {
                throw new ArgumentNullException("productScale");
            }

            // The plugin scale is resolved to its server entity first; its sizes are then read and
            // projected.
            Brarovo.CashServer.Services.Data.IProductScale inProductScale = GetProductScaleSource(productScale);

            using (PreventDisposing()) {
                var projector = new Projector();
                return GetProductScaleSizes(inProductScale)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IDeliveryOrder> IOperationService.GetRelatedDeliveryOrders(IDeliveryOrder delivery) {
            if (delivery == null) {
                throw new ArgumentNullException("delivery");
            }

            // Related orders are looked up from the server entity of the given delivery, not from
            // the plugin object.
            IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);

            using (PreventDisposing()) {
                var projector = new Projector();
                return GetRelatedDeliveryOrders(deliverySource)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        IReadOnlyList<IRestaurantSection> IOperationService.GetRestaurantSections() {
            using (PreventDisposing()) {
                var projector = new Projector();
                // All sections returned by GetSections are projected, with no filter in this
                // member.
                return GetSections()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }

        /// <inheritdoc />
        ISubmittedEntities IOperationService.SubmitChanges(ICredentials credentials, IEditSession editSession) {
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (editSession == null) {
                throw new ArgumentNullException("editSession");
            }

            using (PreventDisposing()) {
                // The submitting user is taken from the credentials, so the edit session's changes
                // are made under that user.
                IUserTrueSource userTrueSource = authentication.Value.GetUser(credentials);
                // The edit session is passed through unchanged; the submitted-entities result
                // comes back without a Projector step.
                return SubmitChanges(userTrueSource, editSession);
            }
        }

        #endregion
    }
}
