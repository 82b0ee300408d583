namespace IxteMex.Api.V10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Payments;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V10.Data;
    using Brarovo.Telemetry;
    using dataObjects = Api.Data;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region implemented members of IOperationServiceInternal

        /// <summary>
        /// Gives a plugin all external data attached to an order. A null order throws
        /// ArgumentNullException, but only after the metric and the start trace are recorded, so
        /// rejected calls still count and still leave a trace.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(dataObjects.Orders.IOrder order, bool publicDataOnly)
        {
            // One id per call, printed in both the start and the end trace, so the two lines of
            // one call can be paired when plugin calls interleave in the log.
            var guidForTracing = Guid.NewGuid();
            // Metrics are recorded before any argument check, so they count every attempt,
            // including ones that throw.
            BrarovoMetrics.RecordWithTags(
                "GetOrderAllExternalData",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            // The null-conditional order?.Id lets this trace run before the null check without
            // throwing itself.
            Log.Trace(
                $"Start method GetOrderAllExternalData from plugin “{plugin.Name}” " +
                $"with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({guidForTracing})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The plugin-side order is resolved to its server-side source outside the
            // PreventDisposing scope. Any failure here throws before shutdown is blocked.
            var orderSource = GetOrderSource(order);

            // Shutdown is blocked only for the real work. If an exception is thrown inside, there
            // is no end trace, but the using block still releases the block.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);

                var orderAllData = GetOrderAllExternalData(orderSource, publicDataOnly);

                // This interpolates the dictionary object itself, so unless the type overrides
                // ToString the trace shows a type name, not its entries.
                Log.Trace(
                    $"End method GetOrderAllExternalData from plugin “{plugin.Name}” " +
                    $"with {orderAllData} ({guidForTracing})");

                return orderAllData;
            }
        }

        /// <summary>
        /// Gives write-off reasons that are not deleted and are marked as available for manual use
        /// on the front. It takes no arguments, so nothing is checked before the work starts.
        /// </summary>
        IReadOnlyList<dataObjects.Orders.IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetActiveRemovalTypes",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({guidForTracing})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);

                // A fresh projector per call, so nothing it builds is shared between calls.
                var projector = new Projector();
                // AsEnumerable makes the projection run in memory instead of inside whatever query
                // provider GetAllNotDeleted returns. ToList makes it run while shutdown is still
                // blocked, so a lazy sequence cannot escape the scope.
                var result = Services.ServerEntities.GetAllNotDeleted<IRemovalType>(x => x.IsAvailableForManualInFront)
                                                    .AsEnumerable()
                                                    .Select(e => projector.CreateFrom(e))
                                                    .ToList();
                Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Gives the donation types that can be used with the given order. A null order throws
        /// after the metric and the start trace are recorded.
        /// </summary>
        IReadOnlyList<dataObjects.Payments.IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(dataObjects.Orders.IOrder order)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetDonationTypesCompatibleWith",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace($"Start method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guidForTracing})");

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Resolved before shutdown is blocked, in the same order as in
            // GetOrderAllExternalData.
            var orderSource = GetOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);

                var projector = new Projector();
                // ToList forces the whole result while inside the PreventDisposing scope.
                // Returning a lazy Select would run the projection after the block is released.
                var result =
                    GetDonationTypesCompatibleWith(orderSource)
                       .Select(e => projector.CreateFrom(e))
                       .ToList();

                Log.Trace($"End method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
         }

        /// <summary>
        /// Gives active products projected for plugins. Unlike the calls above, it writes no debug
        /// line.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetActiveProducts",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetActiveProducts from plugin “{plugin.Name}” ({guidForTracing})");

            // Both the private GetActiveProducts and the projection must finish inside this scope,
            // so ToList stays inside.
            using (PreventDisposing())
            {
                var projector = new Projector();
                var result =
                    GetActiveProducts()
                       .Select(e => projector.CreateFrom(e))
                       .ToList();
                Log.Trace($"End method GetActiveProducts from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Same as GetActiveProducts, but built from the private GetAllProducts.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.IProduct> IOperationServiceInternal.GetAllProducts()
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetAllProducts",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetAllProducts from plugin “{plugin.Name}” ({guidForTracing})");

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result =
                    GetAllProducts()
                        .Select(e => projector.CreateFrom(e))
                        .ToList();
                Log.Trace($"End method GetAllProducts from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        // A repeat of GetCommonGroupModifiers, GetCommonSimpleModifiers, GetGroupModifiers and 4 more: the copy in OperationServiceInternal.ModifiersAndMenus.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_MODIFIERS_AND_MENUS
        /// <summary>
        /// Gives a product's simple modifiers. Product is required. Price category is optional, and
        /// null is passed through as null rather than resolved.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(dataObjects.Assortment.IProduct product, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetSimpleModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetSimpleModifiers " +
                                $"from plugin “{plugin.Name}” " +
                                $"with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Both sources are resolved before shutdown is blocked. An unknown product or price
            // category fails here, with no end trace.
            var productFront = GetProductSource(product);
            // GetPriceCategorySource is called only for a non-null argument, so it never receives
            // null from here.
            var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetSimpleModifiers(productFront, priceCategoryFront)
                                .Select(e => projector.CreateFrom(e))
                                .ToList();
                Log.Trace($"End method GetSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Like GetSimpleModifiers, but for group modifiers. The resolved price category is also
        /// handed to the projector, so the projected group can depend on it. A null category
        /// reaches the projector as null.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.IGroupModifier> IOperationServiceInternal.GetGroupModifiers(dataObjects.Assortment.IProduct product, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetGroupModifiers " +
                                  $"from plugin “{plugin.Name}” " +
                                  $"with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            var productFront = GetProductSource(product);
            var priceCategoryFront = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var projector = new Projector();
                // The projector is given the source price category, not the plugin object passed
                // in.
                var result = GetGroupModifiers(productFront, priceCategoryFront)
                  .Select(e => projector.CreateFrom(e, priceCategoryFront))
                  .ToList();
                Log.Trace($"End method GetGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Gives modifiers shared by a compound item template. The template is required and the
        /// price category is optional.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(dataObjects.Assortment.ICompoundItemTemplate compoundItemTemplate, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetCommonSimpleModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetCommonSimpleModifiers " +
                                $"from plugin “{plugin.Name}” " +
                                $"with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");
            
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            // The template is resolved before shutdown is blocked. Its failure throws before the
            // using block.
            var modifiersSchemeSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetCommonSimpleModifiers(modifiersSchemeSource, priceCategorySource)
                                .Select(e => projector.CreateFrom(e))
                                .ToList();
                Log.Trace($"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Group version of GetCommonSimpleModifiers. The resolved price category, possibly null,
        /// is also passed to the projector.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(dataObjects.Assortment.ICompoundItemTemplate compoundItemTemplate, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetCommonGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetCommonGroupModifiers " +
                                  $"from plugin “{plugin.Name}” " +
                                  $"with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");
            
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            var modifiersSchemeSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetCommonGroupModifiers(modifiersSchemeSource, priceCategorySource)
                                .Select(e => projector.CreateFrom(e, priceCategorySource))
                                .ToList();
                Log.Trace($"End method GetCommonGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Gives the simple modifiers of a compound item template that are marked as splittable.
        /// Argument rules are the same as for GetCommonSimpleModifiers.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(dataObjects.Assortment.ICompoundItemTemplate compoundItemTemplate, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetSplittableSimpleModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetSplittableSimpleModifiers " +
                                $"from plugin “{plugin.Name}” " +
                                $"with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");
            
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            var modifiersSchemeSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
            // Source resolution stays above this line, so the PreventDisposing scope covers only
            // the fetch and the projection.
            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetSplittableSimpleModifiers(modifiersSchemeSource, priceCategorySource)
                                .Select(e => projector.CreateFrom(e))
                                .ToList();
                Log.Trace($"End method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Group version of GetSplittableSimpleModifiers. The price category, possibly null, is
        /// handed to the projector.
        /// </summary>
        IReadOnlyList<dataObjects.Assortment.IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(dataObjects.Assortment.ICompoundItemTemplate compoundItemTemplate, dataObjects.Orders.IPriceCategory priceCategory)
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetSplittableGroupModifiers",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetSplittableGroupModifiers " +
                                  $"from plugin “{plugin.Name}” " +
                                  $"with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({guidForTracing})");
            
            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            var modifiersSchemeSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);

            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetSplittableGroupModifiers(modifiersSchemeSource, priceCategorySource)
                                .Select(e => projector.CreateFrom(e, priceCategorySource))
                                .ToList();
                Log.Trace($"End method GetSplittableGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({guidForTracing})");
                return result;
            }
        }

        /// <summary>
        /// Gives the menu tree. The result comes from the private GetHierarchicalMenu unchanged,
        /// with no projector.
        /// </summary>
        dataObjects.DataTransferObjects.HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            var guidForTracing = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags(
                "GetHierarchicalMenu",
                new Dictionary<string, object>
                {
                    {"ApiVersion", "V10"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });

            Log.Trace($"Start method GetHierarchicalMenu from plugin “{plugin.Name}” ({guidForTracing})");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);

                var rs =
                    GetHierarchicalMenu();
                // As in GetOrderAllExternalData, the end trace interpolates the object itself, so
                // what it shows depends on that type's ToString.
                Log.Trace($"End method GetHierarchicalMenu from plugin “{plugin.Name}” with {rs} ({guidForTracing})");
                return rs;
            }
        }
#endif

        #endregion
    }
}
