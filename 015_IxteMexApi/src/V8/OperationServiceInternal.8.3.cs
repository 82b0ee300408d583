/*
 * Implements the explicit IOperationServiceInternal members for modifiers, menus, menu images and
 * the stop list, each as a wrapper around an internal method of the same name. Every member
 * follows one sequence: create an invocation Guid, write a Start trace, throw on required null
 * arguments, pass the plugin's objects through the Get...Source helpers, then inside a
 * PreventDisposing scope record a tagged metric, call the internal method, write an End trace and
 * return. The four modifier methods also turn each result item into its V8 form through a new
 * V8Data.Projector. The plugin field supplies the name and version used in both the traces and the
 * metric tags. The extern alias separates the V8 API assembly's types from same-named namespaces
 * imported without it.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Users;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using Brarovo.Framework.Common.Log;
using V8Data = IxteMex.Api.V8.Data;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the product's group modifiers in V8 form. priceCategory is optional. When it is
        /// given, the resolved category goes both to the internal lookup and to each projection, so
        /// the projector sees the same category the lookup used.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, IPriceCategory priceCategory) {
            // A fresh Guid per call ends both the Start and End trace lines, so the two can be
            // paired when calls from several plugins interleave in the log.
            Guid invocationId = Guid.NewGuid();
            // Logged before validation, so a null argument still produces a Start line. A null
            // Guid? interpolates as an empty string, giving product="".
            Log.Trace($@"Start method GetGroupModifiers from plugin “{plugin.Name}” with argument(s) product=""{(product == null ? (Guid?)null : product.Id)}"" priceCategory=""{(priceCategory == null ? (Guid?)null : priceCategory.Id)}"" ({invocationId})");
            // Only product is required. The throw happens before any metric is recorded, and the
            // call leaves a Start line with no matching End line.
            if (product == null) throw new ArgumentNullException("product");
            
            // Both resolutions run outside the PreventDisposing scope. If either throws, the call
            // is neither counted in metrics nor traced as ended.
            var productInternal = GetProductSource(product);
            var priceCategoryFront = (priceCategory == null ? null : GetPriceCategorySource(priceCategory));

            // The object returned by PreventDisposing is disposed when the block exits, by return
            // or by exception, so the metric, the internal call and the End trace all run inside
            // it.
            using (PreventDisposing()) {
            // Counts one call under the method name, tagged with the fixed API version and the
            // calling plugin's name and version. Every method in this class uses the same three
            // tags.
            BrarovoMetrics.RecordWithTags(
                "GetGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            // A new projector is created for each call and used only for this result set.
            var projector = new V8Data.Projector();
            // ToList forces the deferred Select to run now, inside the PreventDisposing scope.
            // Returning the bare query would run the internal lookup and projections only when the
            // plugin enumerates it, after the scope has been disposed.
            var result = GetGroupModifiers(productInternal, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();


            // Only the item count is logged, never the modifiers themselves.
            Log.Trace($@"End method GetGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
            return result;
            }
        }

        /// <summary>
        /// Same flow as GetGroupModifiers but keyed by a compound item template. The price category
        /// reaches only the internal lookup, because simple modifiers are projected with
        /// CreateFrom(e) alone.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method GetCommonSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{(compoundItemTemplate == null ? (Guid?)null : compoundItemTemplate.Id)}"" priceCategory=""{(priceCategory == null ? (Guid?)null : priceCategory.Id)}"" ({invocationGuid})");
            // compoundItemTemplate is required. priceCategory may be null and is then passed on as
            // null, not resolved.
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = (priceCategory == null ? null : GetPriceCategorySource(priceCategory));

            using (PreventDisposing())  {
            BrarovoMetrics.RecordWithTags(
                "GetCommonSimpleModifiers",
                new Dictionary<string, object>
                    {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });

            var projector = new V8Data.Projector();
            // Materialised with ToList inside the scope, for the same reason as in
            // GetGroupModifiers.
            var result = GetCommonSimpleModifiers(compoundItemTemplateSource, priceCategorySource)
                         .Select(e => projector.CreateFrom(e))
                         .ToList();

            Log.Trace($"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Group-modifier counterpart of GetCommonSimpleModifiers. The resolved price category is
        /// passed to the lookup and again to each projection.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            Guid invocationId = Guid.NewGuid();
            Log.Trace($@"Start method GetCommonGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{(compoundItemTemplate == null ? (Guid?)null : compoundItemTemplate.Id)}"" priceCategory=""{(priceCategory == null ? (Guid?)null : priceCategory.Id)}"" ({invocationId})");
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = (priceCategory == null ? null : GetPriceCategorySource(priceCategory));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetCommonGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });


            var projector = new V8Data.Projector();
            // The projection receives priceCategoryFront, which is null when the caller supplied
            // no category.
            var result =
                GetCommonGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();

            Log.Trace($@"End method GetCommonGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
            return result;
            }
        }

        /// <summary>
        /// Splittable variant of GetCommonSimpleModifiers. The argument rules are the same, and
        /// only the internal method called differs.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{(compoundItemTemplate == null ? (Guid?)null : compoundItemTemplate.Id)}"" priceCategory=""{(priceCategory == null ? (Guid?)null : priceCategory.Id)}"" ({invocationGuid})");
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");

            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = (priceCategory == null ? null : GetPriceCategorySource(priceCategory));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetSplittableSimpleModifiers",
                new Dictionary<string, object>
                    {
                        {"ApiVersion", "V8"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version},
                    });


            // As with the other simple-modifier list, the projector is given no price category.
            var projector = new V8Data.Projector();
            var result = GetSplittableSimpleModifiers(compoundItemTemplateSource, priceCategorySource)
                         .Select(e => projector.CreateFrom(e))
                         .ToList();

            Log.Trace($"End method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Splittable variant of GetCommonGroupModifiers. The price category again goes to both the
        /// lookup and the projection.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            Guid invocationId = Guid.NewGuid();
            Log.Trace($@"Start method GetSplittableGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{(compoundItemTemplate == null ? (Guid?)null : compoundItemTemplate.Id)}"" priceCategory=""{(priceCategory == null ? (Guid?)null : priceCategory.Id)}"" ({invocationId})");
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = (priceCategory == null ? null : GetPriceCategorySource(priceCategory));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetSplittableGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });


            var projector = new V8Data.Projector();
            var result =
                GetSplittableGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();

            Log.Trace($@"End method GetSplittableGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
            return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so nothing is validated or resolved. The internal result is returned
        /// without a projection step.
        /// </summary>
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu() {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method GetHierarchicalMenu from plugin “{plugin.Name}” ({invocationGuid})");
    
            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetHierarchicalMenu",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });
                
            var result = GetHierarchicalMenu();
            // The menu is interpolated through its ToString, so what the End line shows depends on
            // that type.
            Log.Trace($@"End method GetHierarchicalMenu from plugin “{plugin.Name}” with {result} ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Returns quick-menu pages for one restaurant section and weekday. dayOfWeek is an enum,
        /// so it needs no null check, and it is logged by name, e.g. dayOfWeek="Monday".
        /// </summary>
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method GetQuickMenu from plugin “{plugin.Name}” with argument(s) restaurantSection=""{(restaurantSection == null ? (Guid?)null : restaurantSection.Id)}"" dayOfWeek=""{dayOfWeek}"" ({invocationGuid})");
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");

            // Resolved before the scope, like the other source lookups, so a failed resolution
            // records no metric.
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetQuickMenu",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });
                
            // The list from the internal call is handed back as is, with no projector step.
            var result = GetQuickMenu(restaurantSectionSource, dayOfWeek);
            Log.Trace($@"End method GetQuickMenu from plugin “{plugin.Name}” with {result} ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Returns the product's menu image bytes from GetProductMenuImage, which receives the
        /// resolved product source.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method TryGetProductMenuImage from plugin “{plugin.Name}” with argument(s) product=""{(product == null ? (Guid?)null : product.Id)}"" ({invocationGuid})");
            if (product == null) throw new ArgumentNullException("product");

            var productSource = GetProductSource(product);
            
            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "TryGetProductMenuImage",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });
            var result = GetProductMenuImage(productSource);
            // A byte array interpolates as its type name, System.Byte[], and a null result as an
            // empty string, so image bytes never reach the log.
            Log.Trace($@"End method TryGetProductMenuImage from plugin “{plugin.Name}” with {result} ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Same as TryGetProductMenuImage but for a product group. It calls the GetProductMenuImage
        /// overload that takes the group's resolved source.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with argument(s) productGroup=""{(productGroup == null ? (Guid?)null : productGroup.Id)}"" ({invocationGuid})");
            if (productGroup == null) throw new ArgumentNullException("productGroup");

            var productGroupSource = GetProductGroupSource(productGroup);

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "TryGetProductGroupMenuImage",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });
            var result = GetProductMenuImage(productGroupSource);
            Log.Trace($@"End method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with {result} ({invocationGuid})");
            return result;
            }
        }

        /// <summary>
        /// Returns the internal dictionary from product-and-size keys to remaining amounts. No
        /// projection or copy is made in this method.
        /// </summary>
        Dictionary<ProductAndSize, decimal> IOperationServiceInternal.GetStopListProductsRemainingAmounts() {
            Guid invocationId = Guid.NewGuid();
            Log.Trace($@"Start method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({invocationId})");

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "GetStopListProductsRemainingAmounts",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });
            var result = GetStopListProductsRemainingAmounts();
            // A Dictionary's ToString is its type name, so the End line does not list the entries.
            Log.Trace($@"End method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with {result} ({invocationId})");
            return result;
            }
        }

        /// <summary>
        /// Clears the stop list for the user obtained from credentials. Credentials are required
        /// but are never written to the trace.
        /// </summary>
        void IOperationServiceInternal.ClearStopList(ICredentials credentials) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method ClearStopList from plugin “{plugin.Name}” ({invocationGuid})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            using (PreventDisposing())  {
            BrarovoMetrics.RecordWithTags(
                "ClearStopList",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });    
    
            // GetUser runs after the metric is recorded. If it throws, the call is still counted,
            // but no End line is written.
            ClearStopList(GetUser(credentials));

            Log.Trace($@"End method ClearStopList from plugin “{plugin.Name}” ({invocationGuid})");
            }
        }

        /// <summary>
        /// Removes a product, optionally a single size, from the stop list. Credentials are checked
        /// before product, so when both are null the exception names credentials.
        /// </summary>
        void IOperationServiceInternal.RemoveProductFromStopList(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize productSize, ICredentials credentials) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method RemoveProductFromStopList from plugin “{plugin.Name}” with argument(s) product=""{(product == null ? (Guid?)null : product.Id)}"" productSize=""{(productSize == null ? (Guid?)null : productSize.Id)}"" ({invocationGuid})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (product == null) throw new ArgumentNullException("product");
            
            var productSource = GetProductSource(product);
            // A null productSize is passed on as null rather than rejected, and the internal
            // method receives it that way.
            var productSizeSource = (productSize == null ? null : GetProductSizeSource(productSize));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "RemoveProductFromStopList",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });   
    
            RemoveProductFromStopList(GetUser(credentials), productSource, productSizeSource);

            Log.Trace($@"End method RemoveProductFromStopList from plugin “{plugin.Name}” ({invocationGuid})");
            }
        }

        /// <summary>
        /// Sets the remaining amount for a product and optional size on the stop list. amount is
        /// logged and passed through unchanged. This method has no range check, so zero or negative
        /// values reach the internal call as given.
        /// </summary>
        void IOperationServiceInternal.SetStopListProductRemainingAmount(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize productSize, decimal amount, ICredentials credentials) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method SetStopListProductRemainingAmount from plugin “{plugin.Name}” with argument(s) product=""{(product == null ? (Guid?)null : product.Id)}"" productSize=""{(productSize == null ? (Guid?)null : productSize.Id)}"" amount=""{amount}"" ({invocationGuid})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (product == null) throw new ArgumentNullException("product");

            var productSource = GetProductSource(product);
            var productSizeSource = (productSize == null ? null : GetProductSizeSource(productSize));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "SetStopListProductRemainingAmount",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });

            // The user, product, size and amount reach the internal overload in that order.
            // GetUser is again called inside the scope, after the metric.
            SetStopListProductRemainingAmount(GetUser(credentials), productSource, productSizeSource, amount);

            Log.Trace($@"End method SetStopListProductRemainingAmount from plugin “{plugin.Name}” ({invocationGuid})");
            }
        }

        /// <summary>
        /// Adds a product, optionally a single size, to the stop list, with the same argument rules
        /// and check order as RemoveProductFromStopList.
        /// </summary>
        void IOperationServiceInternal.AddProductToStopList(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize productSize, ICredentials credentials) {
            var invocationGuid = Guid.NewGuid();
            Log.Trace($@"Start method AddProductToStopList from plugin “{plugin.Name}” with argument(s) product=""{(product == null ? (Guid?)null : product.Id)}"" productSize=""{(productSize == null ? (Guid?)null : productSize.Id)}"" ({invocationGuid})");
            if (credentials == null) throw new ArgumentNullException("credentials");
            if (product == null) throw new ArgumentNullException("product");
            
            var productSource = GetProductSource(product);
            var productSizeSource = (productSize == null ? null : GetProductSizeSource(productSize));

            using (PreventDisposing()) {
            BrarovoMetrics.RecordWithTags(
                "AddProductToStopList",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version},
                });        
    
            // Like the other stop-list changes, this returns nothing. Completion shows only as the
            // End trace line that follows.
            AddProductToStopList(GetUser(credentials), productSource, productSizeSource);

            Log.Trace($@"End method AddProductToStopList from plugin “{plugin.Name}” ({invocationGuid})");
            }
        }
    }
}
