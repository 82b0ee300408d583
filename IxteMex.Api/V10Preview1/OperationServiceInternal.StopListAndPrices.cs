/*
 * Lets plugins of the V10Preview1 API read and change the stop list, query prices and menu
 * inclusion, fetch a product group's menu image and list streets, by turning API-side arguments
 * into cash-server sources and handing them to same-named helpers. Every explicit interface method
 * follows one sequence: create a request id, record a metric tagged with the API version and the
 * plugin's name and version, write a start trace, check required arguments, convert arguments, and
 * then, inside a PreventDisposing scope, resolve the user where credentials are passed, run the
 * helper and write an end trace. Argument checks and conversions run before the scope, while user
 * lookup and the operation run inside it. An exception skips the end trace, so a start line
 * without a matching end line under the same request id marks a failed call.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns whatever bytes GetProductMenuImage yields for the converted group source. The
        /// metric and start trace are written before the null check, so a call with a null group is
        /// still counted and logged and then fails with ArgumentNullException.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            // A fresh Guid per call is written into both the start and end trace lines, so
            // interleaved calls from the same plugin can be paired in the log.
            var requestId = Guid.NewGuid();
            // The metric name is the bare member name from nameof. It is recorded before any
            // validation, so calls that later throw are counted as well.
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.TryGetProductGroupMenuImage),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });

            // The null-conditional Id reads keep this trace line from throwing on a null argument,
            // so the line is written and the explicit check below raises the ArgumentNullException
            // with the right parameter name.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetProductGroupMenuImage)} from plugin “{plugin.Name}” with argument(s) " +
                      $"productGroup=\"{productGroup?.Id}\" ({requestId})");
            
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            var productGroupSource = GetProductGroupSource(productGroup);
            // The using block disposes the returned object when the block exits, whether by return
            // or by exception, so the helper call and the end trace both run inside that scope.
            using (PreventDisposing())
            {
                // nameof on IOperationService yields the same bare string as on
                // IOperationServiceInternal, so the debug and trace lines show one method name.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.TryGetProductGroupMenuImage));
                var result = GetProductMenuImage(productGroupSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetProductGroupMenuImage)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments and needs no credentials, so nothing is validated. Each entry maps a
        /// product-and-size key to a decimal amount paired with a nullable DateTime, exactly as the
        /// helper returns them.
        /// </summary>
        Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ProductAndSize, ValueTuple<decimal, DateTime?>> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetStopListProductsRemainingAmounts),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetStopListProductsRemainingAmounts)} from plugin “{plugin.Name}” ({requestId})");
            
            using (PreventDisposing())
            {
                var result = GetStopListProductsRemainingAmounts();
                // Interpolating a Dictionary writes its ToString, which for this type is the type
                // name rather than its entries or count.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetStopListProductsRemainingAmounts)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Needs credentials only. The user is resolved inside the scope and passed to the helper,
        /// which receives no other input.
        /// </summary>
        void IOperationServiceInternal.ClearStopList(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.ClearStopList),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ClearStopList)} from plugin “{plugin.Name}” ({requestId})");
            
            // This check runs after the metric and start trace, so a null credentials call is
            // counted and logged before it throws.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            using (PreventDisposing())
            {
                // User lookup sits inside the scope, so if it throws, the debug line and the clear
                // are skipped and no end trace is written.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ClearStopList));
                ClearStopList(user);
                Log.Trace($"End method {nameof(IOperationServiceInternal.ClearStopList)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Credentials are checked before product, so when both are null the exception names
        /// credentials. The @ prefix only makes this a verbatim identifier for product.
        /// </summary>
        void IOperationServiceInternal.RemoveProductFromStopList(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct @product, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize,
                                                                 IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RemoveProductFromStopList),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.RemoveProductFromStopList)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            // The size is optional. When it is null, GetProductSizeSource is never called and the
            // helper receives a null size source.
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.RemoveProductFromStopList));
                RemoveProductFromStopList(user, productSource, productSizeSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.RemoveProductFromStopList)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// The list is handed to the helper as received. No per-item null check or conversion
        /// happens at this level, and unlike the single-item variant no debug line is written.
        /// </summary>
        void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<ValueTuple<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize>> productsWithSizes,
                                                                  IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.RemoveProductsFromStopList),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            // The ternary avoids calling Count() on a null list inside the interpolation. That
            // call would throw from LINQ with the parameter name source before the explicit check
            // could name productsWithSizes.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.RemoveProductsFromStopList)} from plugin “{plugin.Name}” with argument(s) " +
                      $"productsWithSizes within {(productsWithSizes == null ? "null" : productsWithSizes.Count().ToString())} items ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (productsWithSizes == null) throw new ArgumentNullException(nameof(productsWithSizes));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                RemoveProductsFromStopList(user, productsWithSizes);
                Log.Trace($"End method {nameof(IOperationServiceInternal.RemoveProductsFromStopList)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// The amount is passed through unchanged. No range check happens here, so zero or negative
        /// values reach the helper as given.
        /// </summary>
        void IOperationServiceInternal.SetStopListProductRemainingAmount(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct @product, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize,
                                                                        decimal amount, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SetStopListProductRemainingAmount),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            
            // The amount is formatted by string interpolation with the current culture, so the
            // decimal separator in this line depends on the process culture.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SetStopListProductRemainingAmount)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" amount=\"{amount}\" ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.SetStopListProductRemainingAmount));
                // The user, converted sources and amount go to the helper in one call. Conversion
                // happened before the scope, so a failing conversion throws before the user is
                // looked up.
                SetStopListProductRemainingAmount(user, productSource, productSizeSource, amount);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SetStopListProductRemainingAmount)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Each tuple carries a product, an optional size and its amount. Like the other batch
        /// method, the list goes to the helper without item-level checks or conversion here.
        /// </summary>
        void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<ValueTuple<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize, decimal>> stopListItems,
                                                                          IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.SetStopListProductsRemainingAmounts),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            // Same null-safe count as in the other batch methods: a null list is logged as "null",
            // and the check below then throws.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.SetStopListProductsRemainingAmounts)} from plugin “{plugin.Name}” with argument(s) " +
                      $"stopListItems within {(stopListItems == null ? "null" : stopListItems.Count().ToString())} items ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                SetStopListProductsRemainingAmounts(user, stopListItems);
                Log.Trace($"End method {nameof(IOperationServiceInternal.SetStopListProductsRemainingAmounts)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// Same validation order as removal: credentials, then product, then an optional size that
        /// is converted only when it is not null.
        /// </summary>
        void IOperationServiceInternal.AddProductToStopList(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct @product, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize,
                                                            IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddProductToStopList),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddProductToStopList)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (product == null) throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AddProductToStopList));
                // The user comes from the credentials resolved just above. Product and size
                // sources were built before the scope was entered.
                AddProductToStopList(user, productSource, productSizeSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddProductToStopList)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// The batch form takes product and optional size pairs without amounts. The raw list is
        /// passed with the resolved user.
        /// </summary>
        void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<ValueTuple<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize>> stopListItems,
                                                            IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.AddProductsToStopList),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            // The item count comes from the list before it is validated, so it is null-safe for
            // the trace only.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.AddProductsToStopList)} from plugin “{plugin.Name}” with argument(s) " +
                      $"stopListItems within {(stopListItems == null ? "null" : stopListItems.Count().ToString())} items ({requestId})");
            
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                AddProductsToStopList(user, stopListItems);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddProductsToStopList)} from plugin “{plugin.Name}” ({requestId})");
            }
        }

        /// <summary>
        /// A read-only query that needs no credentials, so no user is resolved. Only product is
        /// required, and a null size reaches the helper as a null source.
        /// </summary>
        bool IOperationServiceInternal.IsStopListProductSellingRestricted(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.IsStopListProductSellingRestricted),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.IsStopListProductSellingRestricted)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({requestId})");
            
            if (product == null) throw new ArgumentNullException(nameof(product));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.IsStopListProductSellingRestricted));
                // The helper's bool is logged in the end trace as True or False and then returned
                // unchanged.
                var result = IsStopListProductSellingRestricted(productSource, productSizeSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.IsStopListProductSellingRestricted)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Needs no credentials. Size and price category are optional and become null sources when
        /// null, and pricingTime is forwarded unchanged, including its Kind.
        /// </summary>
        decimal IOperationServiceInternal.GetPrice(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct @product,
                                                   IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize,
                                                   IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
                                                   DateTime pricingTime)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetPrice),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            // Every optional argument is logged through a null-conditional read, and pricingTime
            // is written with the current culture's default DateTime format.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPrice)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({requestId})");
            
            // All three conversions run before the scope, so a conversion failure throws without
            // entering it.
            var productSource = GetProductSource(product);
            var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetPrice)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// The restaurant section is the only argument checked for null here. Size and price
        /// category are optional, and pricingTime is forwarded unchanged.
        /// </summary>
        bool IOperationServiceInternal.GetIncludedInMenu(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct @product,
                                                         IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize,
                                                         IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection,
                                                         IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
                                                         DateTime pricingTime)
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetIncludedInMenu),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetIncludedInMenu)} from plugin “{plugin.Name}” with argument(s) " +
                      $"product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" " +
                      $"priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({requestId})");

            // This check runs before any conversion, so a null section fails before
            // GetProductSource is reached.
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
            var productSource = GetProductSource(product);
            var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
            // The section is converted unconditionally because it was checked for null just above.
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                // The helper receives the five converted values in declaration order, and its bool
                // is logged and returned unchanged.
                var result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetIncludedInMenu)} from plugin “{plugin.Name}” with {result} ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Lists streets from Services.CommonEntities.GetAllStreets, while GetActiveStreets reads
        /// Services.Streets.GetAllNotDeleted instead. Both project each entity into the API's
        /// IStreet type.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet> IOperationServiceInternal.GetAllStreets()
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetAllStreets),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllStreets)} from plugin “{plugin.Name}” ({requestId})");

            using (PreventDisposing())
            {
                // One Projector is created per call and shared by all elements projected in that
                // call.
                var projector = new Projector();
                // ToList forces the projection inside the scope. Without it the lazy Select would
                // run only when the plugin enumerates the result, after the scope has been
                // disposed.
                var result = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();
                // Only the item count is logged, not the streets themselves.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllStreets)} from plugin “{plugin.Name}” with {result.Count} items ({requestId})");
                return result;
            }
        }

        /// <summary>
        /// Same shape as GetAllStreets, but the source is Services.Streets.GetAllNotDeleted, so the
        /// result depends on that filter rather than on the full common-entity list.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet> IOperationServiceInternal.GetActiveStreets()
        {
            var requestId = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetActiveStreets),
                new Dictionary<string, object>
                {
                    ["ApiVersion"] = "V10Preview1",
                    ["Plugin.name"] = plugin.Name,
                    ["Plugin.version"] = plugin.Version,
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetActiveStreets)} from plugin “{plugin.Name}” ({requestId})");

            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList materializes the projected streets before the scope ends, as in
                // GetAllStreets, so the returned list stays usable after the using block exits.
                var result = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetActiveStreets)} from plugin “{plugin.Name}” with {result.Count} items ({requestId})");
                return result;
            }
        }
    }
}
