/*
 * Serves plugin requests for a product's or compound item template's modifiers, the hierarchical
 * and quick menus, and menu images, as explicit implementations of IOperationServiceInternal. Each
 * entry point follows the same sequence: it records a usage metric tagged with the API version and
 * the plugin's name and version, traces the call start when trace logging is on, and rejects a
 * null required argument. It then converts the API-level arguments into their source objects
 * through the Get*Source helpers and calls the same-named internal operation inside a
 * PreventDisposing() scope. Modifier results are converted back into API objects by a Projector
 * created for that call; menu and image results are returned as the internal operation produced
 * them.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Telemetry;
using IProductGroup = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup;
using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IProduct = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct;

#endregion

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Returns the simple modifiers of a product, optionally for one price category. It follows
        /// the sequence shared by every method here: metric and trace first, then argument
        /// checking, conversion, and the scoped internal call.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory) {
            // The trace flag is read once so that the start and end trace lines are either both
            // written or both skipped, even if the log level changes mid-call.
            var isTraceEnabled = Log.IsTraceEnabled();
            // The identifier links the start and end trace lines of one call, such as "(3f2a…)" on
            // both. It is only generated when tracing, and stays empty otherwise because nothing
            // prints it.
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before argument validation, so a call that later throws
            // ArgumentNullException is still counted. A new tag dictionary is built on every call,
            // whatever the log level.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                // The ?. operators let the start line be written even for a null product, which is
                // rejected only on the next line.
                Log.Trace($@"Start method GetSimpleModifiers from plugin “{plugin.Name}” with argument(s) product=""{product?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            // Only the product is required. A null price category is allowed and travels through
            // as null.
            if (product == null) throw new ArgumentNullException("product");
            // API objects given by the plugin are turned into their source counterparts before the
            // internal query. This happens outside the PreventDisposing() scope, so a failure here
            // throws before that scope is opened.
            var productFront = GetProductSource(product);
            // The converter is never called with null. A missing category stays null instead.
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            // The using block closes the PreventDisposing() scope on every exit from this block,
            // including when the query or projection throws.
            using (PreventDisposing()) {
                // A fresh Projector is created for each call, so nothing it holds is shared
                // between calls.
                var projector = new Projector();
                // ToList forces the lazy Select to run here, inside the scope. Without it,
                // projection would run only when the caller enumerates the result, after the scope
                // has closed.
                var result = GetSimpleModifiers(productFront, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Same sequence as GetSimpleModifiers, but for group modifiers. Their projection also
        /// receives the price category.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetGroupModifiers from plugin “{plugin.Name}” with argument(s) product=""{product?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            if (product == null) throw new ArgumentNullException("product");
            var productFront = GetProductSource(product);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();
                // Unlike the simple-modifier projection, each group modifier is projected together
                // with the converted price category, which may be null.
                var result = GetGroupModifiers(productFront, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the simple modifiers common to a compound item template. Here the template, not
        /// a product, is the required argument and is converted before the query.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetCommonSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{compoundItemTemplate?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            // The template is converted only after the null check on the previous line, so the
            // converter never sees null.
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();
                var result = GetCommonSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Group-modifier counterpart of GetCommonSimpleModifiers. The price category is passed
        /// both to the query and to each projection.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetCommonGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{compoundItemTemplate?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();
                // Materialised with ToList inside the scope for the same reason as in
                // GetSimpleModifiers.
                var result = GetCommonGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetCommonGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the simple modifiers of a compound item template that are queried as splittable.
        /// It has the same argument rules as the common variant: the template is required and the
        /// price category is optional.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{compoundItemTemplate?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();
                var result = GetSplittableSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Group-modifier counterpart of GetSplittableSimpleModifiers. Each result is projected
        /// with the converted price category.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetSplittableGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=""{compoundItemTemplate?.Id}"" priceCategory=""{priceCategory?.Id}"" ({operationId})");
            }
            if (compoundItemTemplate == null) throw new ArgumentNullException("compoundItemTemplate");
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                var projector = new Projector();
                var result = GetSplittableGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetSplittableGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation or conversion step. It also adds a debug
        /// log line that the modifier methods lack.
        /// </summary>
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu() {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_hierarchical_menu", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method GetHierarchicalMenu from plugin “{plugin.Name}” ({operationId})");
            }
            using (PreventDisposing()) {
                // This debug line is written whenever debug logging is on, independently of the
                // trace flag read above.
                Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
                // The internal result is returned as is. There is no Projector step, unlike for
                // the modifier queries.
                var result = GetHierarchicalMenu();
                if (isTraceEnabled) {
                    // The result is inserted through string interpolation, so this line shows the
                    // object's ToString() text, not the menu's content.
                    Log.Trace($@"End method GetHierarchicalMenu from plugin “{plugin.Name}” with {result} ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the quick menu pages for a restaurant section and day of week. Only the section
        /// is validated and converted; the DayOfWeek value is passed through unchanged.
        /// </summary>
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_quick_menu", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                // The day is printed by name, for example dayOfWeek="Monday", and the section
                // identifier prints empty when the section is null.
                Log.Trace($@"Start method GetQuickMenu from plugin “{plugin.Name}” with argument(s) restaurantSection=""{restaurantSection?.Id}"" dayOfWeek=""{dayOfWeek}"" ({operationId})");
            }
            // A null section is rejected here, after the metric and start trace have already been
            // written.
            if (restaurantSection == null) throw new ArgumentNullException("restaurantSection");
            // The section is converted outside the PreventDisposing() scope, like the other
            // arguments in this class.
            var restaurantSectionFront = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
                // The list from the internal query is handed back without projection.
                var result = GetQuickMenu(restaurantSectionFront, dayOfWeek);
                if (isTraceEnabled) {
                    Log.Trace($@"End method GetQuickMenu from plugin “{plugin.Name}” with {result} ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the menu image bytes for a product by converting it and delegating to
        /// GetProductMenuImage.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_menu_image", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method TryGetProductMenuImage from plugin “{plugin.Name}” with argument(s) product=""{product?.Id}"" ({operationId})");
            }
            if (product == null) throw new ArgumentNullException("product");
            var productFront = GetProductSource(product);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
                // Whatever byte array the internal call yields is returned unchanged to the
                // plugin.
                var result = GetProductMenuImage(productFront);
                if (isTraceEnabled) {
                    // Interpolating a byte array prints its type name, System.Byte[], not the
                    // image bytes or their length.
                    Log.Trace($@"End method TryGetProductMenuImage from plugin “{plugin.Name}” with {result} ({operationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Product-group counterpart of TryGetProductMenuImage. The group is validated and
        /// converted through GetProductGroupSource.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup) {
            var isTraceEnabled = Log.IsTraceEnabled();
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_group_menu_image", new Dictionary<string, object> { { "brarovo.api_version", "V10Preview2" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
            if (isTraceEnabled) {
                Log.Trace($@"Start method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with argument(s) productGroup=""{productGroup?.Id}"" ({operationId})");
            }
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            // Despite its name, this variable holds the converted product group, not a product.
            var productFront = GetProductGroupSource(productGroup);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
                // The converted group is passed to the same GetProductMenuImage name that the
                // product method uses. Which overload runs depends on the converted object's type.
                var result = GetProductMenuImage(productFront);
                if (isTraceEnabled) {
                    Log.Trace($@"End method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with {result} ({operationId})");
                }
                return result;
            }
        }
    }
}
