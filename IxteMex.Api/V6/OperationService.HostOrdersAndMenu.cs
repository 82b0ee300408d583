/*
 * Implements part of the V6 operation service over the host: modifiers of compound item templates,
 * authentication and users, deliveries, host terminal and restaurant data, orders, removal and
 * donation types, products, menu images, prices and streets. The explicit interface methods
 * null-check selected arguments, map plugin-supplied V6 objects to host sources through
 * GetXxxSource helpers, then do their host work inside a PreventDisposing scope. Host results are
 * mapped back to V6 interfaces by a Projector created per call, and projected lists are
 * materialized with ToList inside that scope. Some results, such as the culture, hierarchical
 * menu, quick menu and image bytes, are returned as the host method gives them.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMex.Api.V6.Data;

namespace IxteMex.Api.V6
{
    using IOperationService = IxteMexApiV6::IxteMex.Api.V6.IOperationService; // not V10's IxteMex.Api.IOperationService
    using Assortment = IxteMexApiV6::IxteMex.Api.Data.Assortment;
    using Brd = IxteMexApiV6::IxteMex.Api.Data.Brd;
    using DataTransferObjects = IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
    using Orders = IxteMexApiV6::IxteMex.Api.Data.Orders;
    using Organization = IxteMexApiV6::IxteMex.Api.Data.Organization;
    using Payments = IxteMexApiV6::IxteMex.Api.Data.Payments;
    using Security = IxteMexApiV6::IxteMex.Api.Data.Security;

    sealed internal partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        /// <summary>
        /// Returns the template's group modifiers whose IsSplittable is false, each projected
        /// through one shared Projector. For a template with three group modifiers of which one is
        /// splittable, this yields two items and GetSplittableGroupModifiersByCompoundItemTemplate
        /// yields the third, so the two lists split the collection. Unlike the Try variant, the
        /// result of GetCompoundItemTemplateSource is used without a null check, and none of these
        /// modifier methods opens a PreventDisposing scope.
        /// </summary>
        public IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Projector();
            return source.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Same filter as the Get variant, but returns null when TryGetCompoundItemTemplateSource
        /// finds no source, so callers must tell null (no source) from an empty list (a source with
        /// no common group modifiers).
        /// </summary>
        public IReadOnlyList<IGroupModifier> TryGetCommonGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (source == null)
                return null;
            var projector = new Projector();
            return source.GroupModifiers.Where(x => !x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Counterpart for simple modifiers that keeps only the splittable ones, the opposite
        /// filter to the common group modifier methods.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Projector();
            return source.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Returns null when no template source is found, otherwise the same splittable simple
        /// modifiers as the Get variant.
        /// </summary>
        public IReadOnlyList<ISimpleModifier> TryGetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (source == null)
                return null;
            var projector = new Projector();
            return source.SimpleModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Complement of GetCommonGroupModifiersByCompoundItemTemplate over the same GroupModifiers
        /// collection: keeps only entries with IsSplittable set.
        /// </summary>
        public IReadOnlyList<IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = GetCompoundItemTemplateSource(compoundItemTemplate);
            var projector = new Projector();
            return source.GroupModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Null when TryGetCompoundItemTemplateSource finds nothing; otherwise identical to the Get
        /// variant.
        /// </summary>
        public IReadOnlyList<IGroupModifier> TryGetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate compoundItemTemplate)
        {
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var source = TryGetCompoundItemTemplateSource(compoundItemTemplate);
            if (source == null)
                return null;
            var projector = new Projector();
            return source.GroupModifiers.Where(x => x.IsSplittable).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// The null check runs before the PreventDisposing scope is entered, so a missing pin fails
        /// before any host work; the call is logged with the plugin name before the host-side
        /// AuthenticateByPin runs.
        /// </summary>
        Security.ICredentials IOperationService.AuthenticateByPin(string pin)
        {
            if (pin == null)
                throw new ArgumentNullException("pin");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);
                return AuthenticateByPin(pin);
            }
        }

        /// <summary>
        /// Resolves the host user for the credentials and projects it to a V6 user;
        /// CancelNewDelivery uses the same GetUser lookup to act on behalf of that user.
        /// </summary>
        Security.IUser IOperationService.GetUser(Security.ICredentials credentials)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                var source = GetUser(credentials);
                return new Projector().CreateFrom(source);
            }
        }

        /// <summary>
        /// Returns the delivery orders the host method reports for revisionFrom, which is passed
        /// through unchecked. ToList runs the query while the PreventDisposing scope is still open;
        /// a lazy sequence would instead be enumerated by the caller after the scope closed.
        /// </summary>
        IReadOnlyList<Orders.IDeliveryOrder> IOperationService.GetUpdatedDeliveryOrders(int revisionFrom)
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetUpdatedDeliveryOrders(revisionFrom).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        Orders.ITerminalDeliveryDuration IOperationService.GetTerminalDeliveryDuration()
        {
            using (PreventDisposing())
            {
                // Reads the single front delivery settings entity and projects it as the terminal
                // delivery duration.
                return new Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
            }
        }

        bool IOperationService.IsActiveForDeliveries(Orders.IDiscountType discountType)
        {
            if (discountType == null)
                throw new ArgumentNullException("discountType");
            // The discount type is resolved to its host source before the PreventDisposing scope
            // opens, like the other source lookups in this file.
            var source = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                return IsActiveForDeliveriesImpl(source);
            }
        }

        /// <summary>
        /// Each call runs CalculateDeliveryTerminalWorkload again and projects its result.
        /// </summary>
        Orders.IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
            }
        }

        Organization.Sections.IRestaurantSection IOperationService.GetDeliverySection()
        {
            using (PreventDisposing())
            {
                // Projects the section returned by GetDeliverySectionImpl as a V6 restaurant
                // section.
                return new Projector().CreateFrom(GetDeliverySectionImpl());
            }
        }

        bool IOperationService.IsDeliveryActive()
        {
            using (PreventDisposing())
            {
                return IsDeliveryActive();
            }
        }

        bool IOperationService.IsDeliveryConfirmationActive()
        {
            using (PreventDisposing())
            {
                return IsDeliveryConfirmationActive();
            }
        }

        void IOperationService.CancelNewDelivery(Security.ICredentials credentials, Orders.IDeliveryOrder delivery, Brd.IDeliveryCancelCause cancelCause)
        {
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (delivery == null)
                throw new ArgumentNullException("delivery");
            if (cancelCause == null)
                throw new ArgumentNullException("cancelCause");
            // Only an instance whose extensionPoint is None may cancel a delivery; any other value
            // rejects the call before any source lookup, user lookup or logging happens.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    string.Format("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            // Both plugin objects are mapped to host sources outside the scope; the user is
            // resolved inside it, right before the cancellation.
            var deliverySource = GetDeliveryOrderSource(delivery);
            var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                CancelNewDelivery(user, deliverySource, cancelCauseSource);
            }
        }

        /// <summary>
        /// No argument checks are made here: DeliveryId, OpinionComment and Marks, which maps Guid
        /// keys to integer marks, go to the host method as given.
        /// </summary>
        void IOperationService.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
            }
        }

        Guid IOperationService.GetAgentId()
        {
            using (PreventDisposing())
            {
                return GetAgentId();
            }
        }

        Organization.ITerminalsGroup IOperationService.GetHostTerminalsGroup()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(GetCurrentGroup());
            }
        }

        Organization.IHostTerminal IOperationService.GetHostTerminal()
        {
            using (PreventDisposing())
            {
                // Returned without projection, unlike the terminals group and restaurant beside
                // it.
                return GetHostTerminal();
            }
        }

        IReadOnlyList<Organization.IPointOfSale> IOperationService.GetHostTerminalPointsOfSale()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetCurrentTerminalPointsOfSale().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        CultureInfo IOperationService.GetHostTerminalCultureInfo()
        {
            using (PreventDisposing())
            {
                // The culture comes straight from GetHostTerminalCultureInfoImpl.
                return GetHostTerminalCultureInfoImpl();
            }
        }

        Organization.IRestaurant IOperationService.GetHostRestaurant()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(GetCurrentRestaurant());
            }
        }

        Organization.IDeliverySettings IOperationService.GetHostDeliverySettings()
        {
            using (PreventDisposing())
            {
                return new Projector().CreateFrom(GetDeliverySettings());
            }
        }

        IReadOnlyList<Orders.IOrder> IOperationService.GetOrders()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetOrders().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        Orders.IOrder IOperationService.GetOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                // The order found by GetOrderById is projected to the V6 order interface.
                return new Projector().CreateFrom(GetOrderById(id));
            }
        }

        Orders.IOrder IOperationService.TryGetOrderById(Guid id)
        {
            using (PreventDisposing())
            {
                // Whatever TryGetOrderById returns is passed straight to the Projector, with no
                // check of its own here.
                return new Projector().CreateFrom(TryGetOrderById(id));
            }
        }

        string IOperationService.TryGetOrderExternalDataByKey(Guid orderId, string key)
        {
            using (PreventDisposing())
            {
                // Looks up the external data stored on the order under key; orderId and key are
                // passed through unchecked.
                return TryGetOrderExternalDataByKey(orderId, key);
            }
        }

        IReadOnlyList<Orders.IRemovalType> IOperationService.GetActiveRemovalTypes()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Only removal types that are not deleted and have IsAvailableForManualInFront set
                // are returned: with four stored types, one deleted and one of the rest not
                // available for manual use, two remain.
                return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>().Where(x => x.IsAvailableForManualInFront).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<Payments.IDonationType> IOperationService.GetDonationTypesCompatibleWith(Orders.IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            // Compatibility is decided by the host method on the resolved order source, and the
            // resulting donation types are projected to V6.
            var source = GetOrderSource(order);
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetDonationTypesCompatibleWith(source).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<Assortment.IProduct> IOperationService.GetProducts()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Calls GetActiveProducts, so this returns the same list as
                // IOperationService.GetActiveProducts below and leaves out the products
                // GetInactiveProducts returns.
                return GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<Assortment.IProduct> IOperationService.GetActiveProducts()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<Assortment.IProduct> IOperationService.GetInactiveProducts()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetInactiveProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<Assortment.IProduct> IOperationService.GetAllProducts()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                return GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        DataTransferObjects.HierarchicalMenu IOperationService.GetHierarchicalMenu()
        {
            using (PreventDisposing())
            {
                // The hierarchical menu is the host's data transfer object and is returned
                // unprojected.
                return GetHierarchicalMenu();
            }
        }

        IReadOnlyList<Assortment.IQuickMenuPage> IOperationService.GetQuickMenu(Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            if (restaurantSection == null)
                throw new ArgumentNullException("restaurantSection");
            // The section is resolved before the scope opens; the quick menu pages for that source
            // and dayOfWeek are then returned straight from the host method, and dayOfWeek is not
            // checked.
            var source = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
                return GetQuickMenu(source, dayOfWeek);
        }

        byte[] IOperationService.GetProductMenuImage(Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            var source = GetProductSource(product);
            using (PreventDisposing())
            {
                // Returns the image bytes for the resolved product as the host method gives them.
                return GetProductMenuImage(source);
            }
        }

        byte[] IOperationService.GetProductGroupMenuImage(Assortment.IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");
            var source = GetProductGroupSource(productGroup);
            using (PreventDisposing())
            {
                // The group is resolved to its own source and then handed to GetProductMenuImage,
                // the same method name used for products.
                return GetProductMenuImage(source);
            }
        }

        Dictionary<Assortment.IProduct, decimal> IOperationService.GetProductsRemainingAmounts()
        {
            using (PreventDisposing())
            {
                // The dictionary comes from the host method unchanged, mapping V6 products to
                // their remaining amounts.
                return GetProductsRemainingAmounts();
            }
        }

        bool IOperationService.IsProductSellingRestricted(Assortment.IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            var source = GetProductSource(product);
            using (PreventDisposing())
            {
                return IsProductSellingRestricted(source);
            }
        }

        decimal IOperationService.GetPrice(Assortment.IProduct product, Assortment.IProductSize productSize, Orders.IPriceCategory priceCategory, DateTime pricingTime)
        {
            // Size and price category are optional: a null argument becomes a null source and is
            // passed on as such, while product has no null check here and goes straight to
            // GetProductSource. All three lookups run before the PreventDisposing scope opens.
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                return GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
            }
        }

        IReadOnlyList<Brd.IStreet> IOperationService.GetAllStreets()
        {
            using (PreventDisposing())
            {
                var projector = new Projector();
                // Projects every street returned by the common entities, with no filtering.
                return Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
    }
}
