/*
 * Exposes V7 plugin API calls that return catalogue data as read-only lists of V7 API objects:
 * removal types, donation types, products, and simple and group modifiers for a product or
 * compound item template. Every method follows the same sequence: optional start trace, argument
 * null check, resolving the API arguments to their source objects, then a PreventDisposing scope
 * that records a usage metric, projects the source items with a fresh Projector, writes an
 * optional end trace and returns the list. The extern alias separates the V7 assembly's
 * IxteMex.Api namespaces from the unaliased IxteMex.Api.Extensions and IxteMex.Api.V7.Data
 * imported alongside them.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedRpcLib;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Lists removal types that are not deleted and have IsAvailableForManualInFront set,
        /// projected to V7 objects. For example, with three stored removal types where one is
        /// deleted and one is not available for manual front use, the list holds one item and the
        /// end trace reports "with 1 items".
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            // The trace level is checked once and reused, so the start and end messages are both
            // written or both skipped even if the level changes mid-call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A GUID is generated only when tracing, to pair this call's start and end lines in
            // the log; otherwise the id stays empty and is never read.
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({invocationId})");
            }

            // The scope stays open until the list is fully built, so all data access and
            // projection happen inside it; it is closed on both the return path and the exception
            // path.
            using (PreventDisposing())
            {
                // The metric is tagged with the API version and the calling plugin's name and
                // version, and is recorded before any data is read. A call that later fails while
                // fetching or projecting is still counted.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                // A new Projector is created for each call and shared by every item this call
                // projects.
                var projector = new Projector();
                // AsEnumerable makes the following Select run as LINQ to Objects on the filtered
                // entities instead of being composed into the source query. ToList then forces the
                // whole evaluation before the scope ends.
                var result = Services.ServerEntities
                    .GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();

                // The end trace is only reached on success; if an exception is thrown, the log has
                // a start line with no matching end.
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                // Returning from inside the using block still disposes the scope before the caller
                // receives the list.
                return result;
            }
        }

        /// <summary>
        /// Lists donation types compatible with the given order, projected to V7 objects; the order
        /// must be non-null.
        /// </summary>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            // Same trace gating as the other calls; the id is empty unless tracing is enabled.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The start trace runs before the null check, so a null order is still logged,
                // with an empty id value from the null-conditional access.
                Log.Trace($"Start method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({invocationId})");
            }

            // A null order throws here, so no metric is recorded and no end trace is written for
            // that call.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The order is resolved to its source object before the scope is entered; if that
            // lookup throws, no metric is recorded.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                // One metric is recorded for each call that gets past argument resolution.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();
                // Compatibility is decided by the internal GetDonationTypesCompatibleWith overload
                // on the source order; this method only projects its items. ToList materialises
                // them while the scope is still open.
                var result = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the products given by the internal GetActiveProducts overload, projected to V7
        /// objects; it takes no arguments, so nothing is validated.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetActiveProducts from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                // Each call is counted under its own metric name with the shared version and
                // plugin tags.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();
                // The internal overload, not this explicit interface method, is invoked here,
                // because calling the interface member from inside the class would need a cast to
                // IOperationServiceInternal.
                var result = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace(
                        $"End method GetActiveProducts from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the products given by the internal GetAllProducts overload, projected to V7
        /// objects; it follows the same sequence as GetActiveProducts except for the source
        /// overload.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetAllProducts from plugin “{plugin.Name}” ({invocationId})");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();
                // The list is built inside the scope so that enumeration does not run after the
                // scope has closed.
                var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetAllProducts from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the simple modifiers of a product for an optional price category; the product is
        /// required and the price category may be null.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetSimpleModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            // Only the product is checked; a null price category is accepted and carried through
            // as a null source.
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = GetProductSource(product);
            // The price category lookup is skipped when none is given, so the internal overload
            // receives null rather than a resolved source.
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();
                // Simple modifiers are projected without the price category, unlike the group
                // modifier calls.
                var result = GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the group modifiers of a product for an optional price category; argument
        /// handling matches GetSimpleModifiers.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetGroupModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = GetProductSource(product);
            // This resolved price category (or null) is used twice: as the filter for the internal
            // lookup and again in the projection.
            var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();

                // Each group modifier is projected with the price category passed to the Projector
                // as well, so the V7 objects are built using the same category that selected them.
                var result = GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns simple modifiers common to a compound item template for an optional price
        /// category; the template is required.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The template id in the trace comes from the API argument before it is resolved,
                // so a null template is logged with an empty id.
                Log.Trace($"Start method GetCommonSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            // The template is resolved once, outside the scope; the variable name reflects that
            // the resolved source serves as the modifier schema for the internal lookup.
            var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();

                // Projection uses the single-argument CreateFrom, as for every simple modifier
                // call here.
                var result = GetCommonSimpleModifiers(modifierSchemaSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns group modifiers common to a compound item template; it mirrors
        /// GetCommonSimpleModifiers but projects with the price category.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetCommonGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            // A null price category stays null and is passed unchanged both to the lookup and to
            // CreateFrom.
            var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();

                // The same resolved price category that filtered the group modifiers is handed to
                // the Projector for each item.
                var result = GetCommonGroupModifiers(modifierSchemaSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetCommonGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns splittable simple modifiers of a compound item template for an optional price
        /// category; only the source overload differs from GetCommonSimpleModifiers.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            // Validation happens before resolution, so GetCompoundItemTemplateSource is never
            // called with null.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();

                // Items are materialised inside the scope, and the end trace reports their count.
                var result = GetSplittableSimpleModifiers(modifierSchemaSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                return result;
            }
        }

        /// <summary>
        /// Returns splittable group modifiers of a compound item template; it mirrors
        /// GetCommonGroupModifiers with the splittable source overload.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var invocationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetSplittableGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({invocationId})");
            }

            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            var modifierSchemaSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            // The price category is resolved before the scope is entered, so a failing lookup
            // throws before the metric is recorded.
            var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers", new Dictionary<string, object>
                {
                    { "brarovo.api_version", "V7" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var projector = new Projector();

                // Group modifier projection again receives the price category, keeping it
                // consistent with the selection above.
                var result = GetSplittableGroupModifiers(modifierSchemaSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method GetSplittableGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({invocationId})");
                }
                // The list is returned after the scope is disposed; the caller gets fully built V7
                // objects and does no further enumeration of source data.
                return result;
            }
        }
    }
}
