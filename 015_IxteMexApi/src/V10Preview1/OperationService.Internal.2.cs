/*
 * Implements the plugin-facing operation members that read modifiers, menus, menu images and
 * stop-list remaining amounts, and that clear the stop list. Each member follows one sequence:
 * record a tagged metric naming the API version and the calling plugin, write a trace start line
 * when trace logging is on, reject null required arguments, and convert any plugin-side arguments
 * through the Get...Source or GetUser helpers. It then calls a same-named internal operation
 * inside a PreventDisposing scope. List results are projected through a fresh Data.Projector and
 * materialized before that scope closes, and an end trace line carrying the same call identifier
 * closes each call that returns normally.
 */
extern alias IxteMexApiV10Preview1;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members
        
        /// <summary>
        /// Returns the group modifiers of a product, where the product is required and the price
        /// category is optional. Both arguments are converted to their server-side forms, the
        /// internal GetGroupModifiers overload runs on those, and each result is projected with the
        /// same converted price category.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
        {
            // The trace check is read once and kept, so the start and end lines of one call agree
            // even if the level changes mid-call, and the Guid and string formatting are skipped
            // when tracing is off.
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The Guid is shared by the start and end lines, so overlapping calls from several
            // plugins can be paired in the log. When tracing is off it stays empty and is never
            // written.
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded on every call, before argument validation, so calls that go
            // on to fail with a null argument are still counted under this plugin's name and
            // version.
            BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            // The arguments are read through ?.Id, so the start line can be written even for a
            // null product, which is rejected only on the next step.
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetGroupModifiers from plugin “{0}” with argument(s) product=""{1}"" priceCategory=""{2}"" ({3})",
                    plugin.Name, product?.Id, priceCategory?.Id, callUid));
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            // Conversions run before the PreventDisposing scope opens, so a failing conversion
            // throws before that scope's object is created.
            var productCashServer = GetProductSource(product);
            // A null price category stays null and is never passed to the converter. The lookup
            // and the projection below both receive that null.
            var priceCategoryCashServer = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            // The using block disposes whatever PreventDisposing returns when the block ends,
            // including when the lookup or the projection throws.
            using (PreventDisposing())
            {
                // A new projector is created for each call, so no projector instance is shared
                // between calls or threads through this method.
                var projector = new Data.Projector();
                // Select is lazy, so ToList forces every projection to run inside the using scope
                // rather than later, when the caller enumerates. For example, three group
                // modifiers found give a three-element list, and the end line reports "with 3
                // items".
                var groupModifiersCashServer = GetGroupModifiers(productCashServer, priceCategoryCashServer).Select(e => projector.CreateFrom(e, priceCategoryCashServer)).ToList();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetGroupModifiers from plugin “{0}” with {1} items ({2})",
                                      plugin.Name, groupModifiersCashServer.Count, callUid));
                // The concrete List is returned as IReadOnlyList, and the same instance was
                // counted for the end trace line.
                return groupModifiersCashServer;
            }
        }
        
        /// <summary>
        /// Returns the common simple modifiers of a compound item template, with a required
        /// template and an optional price category. It follows the same steps as GetGroupModifiers
        /// but works from the template source.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetCommonSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=""{1}"" priceCategory=""{2}"" ({3})",
                    plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, callUid));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateCashServer = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryCashServer = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // The price category is used only for the lookup. Simple modifiers are projected
                // through the single-argument CreateFrom, so the converted price category plays no
                // part in their projection.
                var simpleModifiersCashServer = GetCommonSimpleModifiers(compoundItemTemplateCashServer, priceCategoryCashServer).Select(e => projector.CreateFrom(e)).ToList();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetCommonSimpleModifiers from plugin “{0}” with {1} items ({2})",
                                      plugin.Name, simpleModifiersCashServer.Count, callUid));
                return simpleModifiersCashServer;
            }
        }

        /// <summary>
        /// Same flow as GetCommonSimpleModifiers, but it returns group modifiers. Unlike the simple
        /// case, each projected item also receives the converted price category, which may be null.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetCommonGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=""{1}"" priceCategory=""{2}"" ({3})",
                    plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, callUid));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateCashServer = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryCashServer = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // ToList keeps the projection inside the using scope, for the same reason as in
                // GetGroupModifiers.
                var groupModifiersCashServer = GetCommonGroupModifiers(compoundItemTemplateCashServer, priceCategoryCashServer).Select(e => projector.CreateFrom(e, priceCategoryCashServer)).ToList();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetCommonGroupModifiers from plugin “{0}” with {1} items ({2})",
                                      plugin.Name, groupModifiersCashServer.Count, callUid));
                return groupModifiersCashServer;
            }
        }

        /// <summary>
        /// Returns the splittable simple modifiers of a compound item template. It differs from
        /// GetCommonSimpleModifiers only in the internal lookup it calls and in the metric and log
        /// names.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetSplittableSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=""{1}"" priceCategory=""{2}"" ({3})",
                    plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, callUid));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateCashServer = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryCashServer = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                // As with the common simple modifiers, projection ignores the price category,
                // which only narrows the lookup.
                var simpleModifiersCashServer = GetSplittableSimpleModifiers(compoundItemTemplateCashServer, priceCategoryCashServer).Select(e => projector.CreateFrom(e)).ToList();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetSplittableSimpleModifiers from plugin “{0}” with {1} items ({2})",
                                      plugin.Name, simpleModifiersCashServer.Count, callUid));
                return simpleModifiersCashServer;
            }
        }

        /// <summary>
        /// Returns the splittable group modifiers of a compound item template, projected with the
        /// converted price category in the same way as GetCommonGroupModifiers.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetSplittableGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=""{1}"" priceCategory=""{2}"" ({3})",
                    plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, callUid));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateCashServer = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryCashServer = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var projector = new Data.Projector();
                var groupModifiersCashServer = GetSplittableGroupModifiers(compoundItemTemplateCashServer, priceCategoryCashServer).Select(e => projector.CreateFrom(e, priceCategoryCashServer)).ToList();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetSplittableGroupModifiers from plugin “{0}” with {1} items ({2})",
                                      plugin.Name, groupModifiersCashServer.Count, callUid));
                return groupModifiersCashServer;
            }
        }

        /// <summary>
        /// Takes no arguments, so there is no validation or conversion step. The internal result is
        /// returned as it is, with no projector involved.
        /// </summary>
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_hierarchical_menu", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetHierarchicalMenu from plugin “{0}” ({1})",
                    plugin.Name, callUid));
            using (PreventDisposing())
            {
                // This debug line is written whenever debug logging is enabled, independent of the
                // trace flag checked above.
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetHierarchicalMenu));
                var resultCashServer = GetHierarchicalMenu();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetHierarchicalMenu from plugin “{0}” with {1} ({2})",
                                      plugin.Name, resultCashServer, callUid));
                return resultCashServer;
            }
        }

        /// <summary>
        /// Returns quick-menu pages for a restaurant section and day of the week. Only the section
        /// is checked for null. DayOfWeek is a value type and is passed through unvalidated, so any
        /// integer cast to it reaches the internal call.
        /// </summary>
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_quick_menu", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method {4} from plugin “{0}” with argument(s) restaurantSection=""{1}"" dayOfWeek=""{2}"" ({3})",
                    plugin.Name, restaurantSection?.Id, dayOfWeek, callUid, nameof(GetQuickMenu)));
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // The section is converted only after the null check, so the converter never receives
            // null.
            var restaurantSectionCashServer = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(GetQuickMenu));
                // The converted section and the unchanged day go to the internal overload, and its
                // list is returned without projection.
                var resultCashServer = GetQuickMenu(restaurantSectionCashServer, dayOfWeek);
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method {3} from plugin “{0}” with {1} ({2})",
                                      plugin.Name, resultCashServer, callUid, nameof(GetQuickMenu)));
                return resultCashServer;
            }
        }

        /// <summary>
        /// Returns the menu image bytes of a product, read through the internal
        /// GetProductMenuImage. The result is passed back unchanged, and whatever that internal
        /// call returns when a product has no image reaches the plugin as it is.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_menu_image", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method {3} from plugin “{0}” with argument(s) product=""{1}"" ({2})",
                    plugin.Name, product?.Id, callUid, nameof(TryGetProductMenuImage)));
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productCashServer = GetProductSource(product);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryGetProductMenuImage));
                var resultCashServer = GetProductMenuImage(productCashServer);
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method {3} from plugin “{0}” with {1} ({2})",
                                      plugin.Name, resultCashServer, callUid, nameof(TryGetProductMenuImage)));
                return resultCashServer;
            }
        }
        
        /// <summary>
        /// Returns the menu image bytes of a product group. It shares the product variant's steps,
        /// but starts from a product group and its own converter.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_group_menu_image", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method {3} from plugin “{0}” with argument(s) productGroup=""{1}"" ({2})",
                    plugin.Name, productGroup?.Id, callUid, nameof(TryGetProductGroupMenuImage)));
            if (productGroup == null)
            {
                throw new ArgumentNullException(nameof(productGroup));
            }
            var productGroupCashServer = GetProductGroupSource(productGroup);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(TryGetProductGroupMenuImage));
                // The call uses the same GetProductMenuImage name as the product variant, and the
                // overload is chosen by the type of the converted group argument.
                var resultCashServer = GetProductMenuImage(productGroupCashServer);
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method {3} from plugin “{0}” with {1} ({2})",
                                      plugin.Name, resultCashServer, callUid, nameof(TryGetProductGroupMenuImage)));
                return resultCashServer;
            }
        }

        /// <summary>
        /// Returns the stop-list remaining amount for each product and size pair, with an optional
        /// date in each value. It takes no arguments and, unlike the menu operations, writes no
        /// debug line before the internal call.
        /// </summary>
        Dictionary<ProductAndSize, (decimal RemainingAmount, DateTime? Date)> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.get_stop_list_products_remaining_amounts", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method GetStopListProductsRemainingAmounts from plugin “{0}” ({1})",
                    plugin.Name, callUid));
            using (PreventDisposing())
            {
                // The dictionary from the internal call is returned as it is. In the end line it
                // appears through ToString, which for a Dictionary gives its type name rather than
                // its entries.
                var resultCashServer = GetStopListProductsRemainingAmounts();
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method GetStopListProductsRemainingAmounts from plugin “{0}” with {1} ({2})",
                                      plugin.Name, resultCashServer, callUid));
                return resultCashServer;
            }
        }

        /// <summary>
        /// Clears the stop list on behalf of the user identified by the credentials. It returns
        /// nothing, so only the start line and, after success, the end line show the call in the
        /// trace.
        /// </summary>
        void IOperationServiceInternal.ClearStopList(ICredentials credentials)
        {
            var enabledDebugLogging = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callUid = enabledDebugLogging ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags("brarovo.api.clear_stop_list", new Dictionary<string, object>
            {
                { "brarovo.api_version", nameof(V10Preview1)}, 
                { "brarovo.plugin.name", plugin.Name}, 
                { "brarovo.plugin.version", plugin.Version}, 
            });
            if (enabledDebugLogging)
                Log.Trace(string.Format(
                    @"Start method ClearStopList from plugin “{0}” ({1})",
                    plugin.Name, callUid));
            // Credentials are required, and the null check comes after the metric and the start
            // line, as in the other members.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            using (PreventDisposing())
            {
                // Unlike the source conversions in the other members, the credentials are turned
                // into a user inside the PreventDisposing scope, so a failure here also ends that
                // scope through the using block.
                var userCashServer = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(ClearStopList));
                // When this internal call throws, the exception propagates, no end trace line is
                // written, and the using block still disposes the scope object.
                ClearStopList(userCashServer);
                if (enabledDebugLogging)
                    Log.Trace(
                        string.Format("End method ClearStopList from plugin “{0}” ({1})",
                                      plugin.Name, callUid));
            }
        }
        #endregion
    }
}
