/*
 * Exposes menu, modifier, stop-list, pricing, street and client lookups to a plugin through the
 * explicit IOperationServiceInternal members. Each member follows the same path. It rejects null
 * required arguments, then maps the plugin-facing objects to internal ones with the Get*Source
 * helpers, and then works inside a PreventDisposing scope. Inside that scope it calls the
 * same-named internal overload and, for lists, projects each result through a fresh Projector and
 * materializes it with ToList. Members that take credentials resolve the user with GetUser inside
 * the scope, and the shared plugin field supplies the name used in the debug log lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview3.Data;
using DataTransferObjects = IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.V9Preview3
{
    sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Reads straight from Services.ServerEntities instead of an internal overload, and the
        /// predicate passed to GetAllNotDeleted keeps only removal types whose
        /// IsAvailableForManualInFront is true.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            // The guard covers the query, the projection and the ToList, because the return value
            // is fully built before the using block disposes its scope.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
                {
                    var converter = new Projector();
                    // ToList forces the lazy Select to run now; returning the bare Select would
                    // make the query and the projection run later, after the scope has already
                    // ended.
                    return Services.ServerEntities.GetAllNotDeleted<CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront).Select(e => converter.CreateFrom(e)).ToList();
                }
            }
        }

        [NotNull, ItemNotNull]
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            // The null check comes before GetOrderSource, so a null order throws
            // ArgumentNullException rather than failing inside the mapping.
            if (order == null) throw new ArgumentNullException("order");

            // The order is mapped outside the guarded scope, so if the mapping throws, the scope
            // is never entered and nothing is logged.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                {
                    var converter = new Projector();
                    return GetDonationTypesCompatibleWith(orderSource).Select(e => converter.CreateFrom(e)).ToList();
                }
            }
        }

        /// <summary>
        /// Unlike most members, this one and GetAllProducts write no debug log line; they differ
        /// only in which internal overload supplies the products.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            using (PreventDisposing())
            {

                var converter = new Projector();
                return GetActiveProducts().Select(e => converter.CreateFrom(e)).ToList();

            }
        }

        [NotNull, ItemNotNull]
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            using (PreventDisposing())
            {

                var converter = new Projector();
                return GetAllProducts().Select(e => converter.CreateFrom(e)).ToList();

            }
        }

        /// <summary>
        /// The price category is optional: a null priceCategory skips GetPriceCategorySource and
        /// reaches the internal overload as null.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers([NotNull] IProduct product, [CanBeNull] IPriceCategory priceCategory)
        {
            if (product == null) throw new ArgumentNullException("product");

            var productSource = GetProductSource(product);
            // The conditional keeps GetPriceCategorySource from ever receiving null.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {

                var converter = new Projector();
                return GetSimpleModifiers(productSource, priceCategorySource).Select(e => converter.CreateFrom(e)).ToList();

            }
        }

        /// <summary>
        /// The projection of group modifiers takes the mapped price category as a second argument,
        /// unlike simple modifiers, so the same category (or null) drives both the query and the
        /// conversion.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers([NotNull] IProduct product, [CanBeNull] IPriceCategory priceCategory)
        {
            if (product == null) throw new ArgumentNullException("product");

            var productSource = GetProductSource(product);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {

                var converter = new Projector();
                // With priceCategory null, both GetGroupModifiers and CreateFrom receive null for
                // the category.
                return GetGroupModifiers(productSource, priceCategoryFront).Select(e => converter.CreateFrom(e, priceCategoryFront)).ToList();

            }
        }

        /// <summary>
        /// The Common and Splittable members share one pattern: the template is required, the price
        /// category is optional, and the template is mapped before the scope is entered.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            // nameof keeps the parameter name in the exception in step with the signature.
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));

            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {
                var converter = new Projector();

                // Simple modifiers are projected without the price category, matching
                // GetSimpleModifiers.
                return GetCommonSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => converter.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));

            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {
                var converter = new Projector();

                // Group modifiers again pass priceCategoryFront into CreateFrom, as in
                // GetGroupModifiers.
                return GetCommonGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => converter.CreateFrom(e, priceCategoryFront)).ToList();
            }
        }

        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));

            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {
                var converter = new Projector();

                return GetSplittableSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => converter.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Mirrors GetSplittableSimpleModifiers except for the projection, which also receives the
        /// price category.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));

            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {

                var converter = new Projector();
                return GetSplittableGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => converter.CreateFrom(e, priceCategoryFront)).ToList();

            }
        }

        /// <summary>
        /// Returns the internal result as is, with no Projector step, since the return type is
        /// already a data transfer object.
        /// </summary>
        DataTransferObjects.HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
                return GetHierarchicalMenu();
            }
        }

        /// <summary>
        /// The section is required and mapped before the scope; dayOfWeek goes to the internal
        /// overload unchanged.
        /// </summary>
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
                // The quick menu pages come back from the internal overload without a Projector
                // conversion here.
                return GetQuickMenu(restaurantSectionSource, dayOfWeek);
            }
        }

        /// <summary>
        /// Whatever GetProductMenuImage returns for the mapped product is handed back to the caller
        /// without being checked.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
                return GetProductMenuImage(productSource);
            }
        }

        /// <summary>
        /// Uses the GetProductMenuImage name with a product group source, so the overload is picked
        /// by the type that GetProductGroupSource returns.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
                return GetProductMenuImage(productGroupSource);
            }
        }

        /// <summary>
        /// The dictionary comes back from the internal call as is; each value pairs a remaining
        /// amount with an estimated receipt time, and that time may be null.
        /// </summary>
        Dictionary<ProductAndSize, (decimal RemainingAmount, DateTime? EstimatedReceiptTime)> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
        {
            using (PreventDisposing())
            {
                return GetStopListProductsRemainingAmounts();
            }
        }

        /// <summary>
        /// Stop-list changes need credentials, and this one needs nothing else.
        /// </summary>
        void IOperationServiceInternal.ClearStopList(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                // The user is resolved before the log line, so if GetUser throws, the call leaves
                // no debug entry.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", plugin.Name);
                ClearStopList(user);
            }
        }

        void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials)
        {
            // Credentials are checked before the product, so when both are null the exception
            // names credentials.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            // A null productSize is allowed and reaches the internal overload as null, with no
            // GetProductSizeSource call.
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", plugin.Name);
                RemoveProductFromStopList(user, productSource, productSizeSource);
            }
        }

        /// <summary>
        /// The batch variants pass their list to the internal overload unchanged. They do no
        /// per-item mapping here and write no debug log, and a null list is rejected before the
        /// scope is entered.
        /// </summary>
        void IOperationServiceInternal.RemoveProductsFromStopList([NotNull, ItemNotNull] IReadOnlyList<(IProduct, IProductSize)> productsWithSizes, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (productsWithSizes == null) throw new ArgumentNullException(nameof(productsWithSizes));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                RemoveProductsFromStopList(user, productsWithSizes);
            }
        }

        /// <summary>
        /// The amount goes through unchanged, with no range check at this layer, so zero or
        /// negative values reach SetStopListProductRemainingAmount as given.
        /// </summary>
        void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", plugin.Name);
                SetStopListProductRemainingAmount(user, productSource, productSizeSource, amount);
            }
        }

        /// <summary>
        /// Each tuple carries its own optional size and amount, and the internal overload receives
        /// them together with the single resolved user.
        /// </summary>
        void IOperationServiceInternal.SetStopListProductsRemainingAmounts([NotNull, ItemNotNull] IReadOnlyList<(IProduct, IProductSize, decimal)> stopListItems, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                SetStopListProductsRemainingAmounts(user, stopListItems);
            }
        }

        /// <summary>
        /// Same shape as RemoveProductFromStopList: credentials and product are required and the
        /// size is optional.
        /// </summary>
        void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", plugin.Name);
                AddProductToStopList(user, productSource, productSizeSource);
            }
        }

        /// <summary>
        /// Like the other batch calls, this passes the raw plugin tuples on, so any per-item
        /// mapping is done by AddProductsToStopList.
        /// </summary>
        void IOperationServiceInternal.AddProductsToStopList([NotNull, ItemNotNull] IReadOnlyList<(IProduct, IProductSize)> stopListItems, ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));

            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                AddProductsToStopList(user, stopListItems);
            }
        }

        /// <summary>
        /// A read-only query that needs no credentials: product is required and the size is
        /// optional.
        /// </summary>
        bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", plugin.Name);
                return IsStopListProductSellingRestricted(productSource, productSizeSource);
            }
        }

        /// <summary>
        /// Only the size and the price category are guarded against null here; product goes
        /// straight to GetProductSource, so what a null product does depends on that helper.
        /// </summary>
        decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
        {
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {
                // pricingTime is forwarded unchanged to the internal GetPrice.
                return GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
            }
        }

        /// <summary>
        /// Only restaurantSection is null-checked. The size and the price category are optional,
        /// and product goes to GetProductSource as given, as in GetPrice.
        /// </summary>
        bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime)
        {
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            // The section is mapped directly, since the null check above rules out a null section.
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

            using (PreventDisposing())
            {
                return GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
            }
        }

        /// <summary>
        /// All streets come from Services.CommonEntities, while GetActiveStreets reads
        /// Services.Streets.GetAllNotDeleted; the two lists come from different services.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
        {
            using (PreventDisposing())
            {
                var converter = new Projector();
                return Services.CommonEntities.GetAllStreets().Select(e => converter.CreateFrom(e)).ToList();
            }
        }

        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
        {
            using (PreventDisposing())
            {
                var converter = new Projector();
                return Services.Streets.GetAllNotDeleted().Select(e => converter.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// The city filter is optional: the null-conditional operator turns a null cities list into
        /// a null cityFrontList, and an empty list maps to an empty list.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets([NotNull] string query, SearchType searchType, StreetFields fields, [CanBeNull, ItemNotNull] IReadOnlyList<ICity> cities)
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            // Each city is mapped outside the scope, so a mapping failure throws before the search
            // runs.
            var cityFrontList = cities?.Select(o => GetCitySource(o)).ToList();
            using (PreventDisposing())
            {
                var converter = new Projector();
                // query, searchType and fields are forwarded unchanged to the internal
                // SearchStreets.
                return SearchStreets(query, searchType, fields, cityFrontList).Select(e => converter.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Client search needs credentials. Credentials are checked before the query, and the work
        /// goes to the internal SearchCustomers overload with the resolved user.
        /// </summary>
        [NotNull, ItemNotNull]
        IReadOnlyList<IClient> IOperationServiceInternal.SearchClients([NotNull] string query, [NotNull] ICredentials credentials, SearchType searchType, ClientFields fields)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (query == null) throw new ArgumentNullException(nameof(query));
            using (PreventDisposing())
            {
                // The user is resolved inside the guarded scope, before the log line and the
                // search.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
                var converter = new Projector();
                return SearchCustomers(user, query, searchType, fields).Select(e => converter.CreateFrom(e)).ToList();
            }
        }
    }
}
