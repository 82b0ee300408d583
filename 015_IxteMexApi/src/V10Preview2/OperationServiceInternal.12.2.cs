/*
 * Exposes catalog, order-data and removal-type queries to a plugin through the V10Preview2 API.
 * Every method follows the same sequence: it records a metric tagged with the API version and the
 * calling plugin's name and version, and writes a start trace stamped with a fresh call id. It
 * then checks the required arguments, maps the plugin-facing objects to server-side sources, and
 * does the work inside a PreventDisposing scope, writing an end trace with the same id. The
 * list-returning methods build a new Projector per call and turn each server entity into its API
 * counterpart. The shared state they read is the plugin field, Log and Services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using log4net;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview2 {
    [UsedImplicitly]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves the order to its server-side source and passes it, with the key, to the
        /// overload of the same name. The string that overload returns goes back to the plugin
        /// unchanged, with no projection.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            // A new Guid for each call lets the start and end trace lines of one invocation be
            // matched, even when the same plugin makes several calls at once.
            var methodCallId = Guid.NewGuid();
            string TryGetOrderExternalDataByKey_result;

            // The metric is recorded before the arguments are checked, so calls that go on to
            // throw ArgumentNullException are still counted.
            BrarovoMetrics.RecordWithTags("TryGetOrderExternalDataByKey", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            // Arguments are traced by Id only. A null order prints as an empty value, because the
            // ternary yields a null Guid?, which String.Format renders as nothing: order=""
            // key="abc".
            Log.Trace(
                String.Format(
                    "Start method TryGetOrderExternalDataByKey from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    key,
                    methodCallId));
            // Checks come after the start trace so a rejected call still leaves its arguments in
            // the log. Both order and key are required here.
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");
            // GetOrderSource runs before the scope opens, so an exception from it escapes without
            // the debug line and without entering PreventDisposing.
            var orderSource = GetOrderSource(order);
            // The using guarantees the scope returned by PreventDisposing is disposed on every
            // exit, including the return inside the block and any exception from the inner call.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);              
                // The simple name binds to the class overload taking the source and key. An
                // explicit interface implementation cannot be called by simple name, so this is
                // not a recursive call.
                TryGetOrderExternalDataByKey_result = TryGetOrderExternalDataByKey(orderSource, key);
                // When the inner call throws, this line is never reached, so a start trace with no
                // matching end trace for the same id marks a failed call.
                Log.Trace(string.Format("End method TryGetOrderExternalDataByKey from plugin “{0}” with {1} ({2})", plugin.Name, TryGetOrderExternalDataByKey_result, methodCallId));
                return TryGetOrderExternalDataByKey_result;
            }
        }
        /// <summary>
        /// Same sequence as TryGetOrderExternalDataByKey. publicDataOnly is forwarded as is, and
        /// the dictionary returned by the overload is handed back without being copied or
        /// projected.
        /// </summary>
        IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyDictionary<string, string> GetOrderAllExternalData_result;

            BrarovoMetrics.RecordWithTags("GetOrderAllExternalData", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    publicDataOnly,
                    methodCallId));
            // Only order is checked; publicDataOnly is a bool and cannot be null.
            if (order == null)
                throw new ArgumentNullException("order");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);              
                GetOrderAllExternalData_result = GetOrderAllExternalData(orderSource, publicDataOnly);
                Log.Trace(string.Format("End method GetOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, GetOrderAllExternalData_result, methodCallId));
                return GetOrderAllExternalData_result;
            }
        }
        /// <summary>
        /// Takes no arguments and, unlike the other list methods, calls no same-named overload. It
        /// queries the server entities directly for removal types that are not deleted and have
        /// IsAvailableForManualInFront set, then projects each one.
        /// </summary>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IRemovalType> GetActiveRemovalTypes_result;

            BrarovoMetrics.RecordWithTags("GetActiveRemovalTypes", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetActiveRemovalTypes from plugin “{0}” ({1})",
                    plugin.Name,
                    methodCallId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);              
                // A fresh Projector per call means no projection state is shared between calls or
                // plugins.
                var projector = new V10Preview2.Data.Projector();
                // AsEnumerable makes the following Select run as an in-memory LINQ-to-Objects step
                // over the returned entities. ToList forces every projection to finish inside the
                // scope; left lazy, the projections would run after the scope was disposed.
                GetActiveRemovalTypes_result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                    .AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
                // The end trace records only the item count, not the items; an empty result logs
                // "with 0 items".
                Log.Trace(string.Format("End method GetActiveRemovalTypes from plugin “{0}” with {1} items ({2})", plugin.Name, GetActiveRemovalTypes_result.Count, methodCallId));
                return GetActiveRemovalTypes_result;
            }
        }
        /// <summary>
        /// Resolves the order's source and asks the overload for compatible donation types. It then
        /// projects each one into the API's IDonationType and returns them as a list.
        /// </summary>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith_result;

            BrarovoMetrics.RecordWithTags("GetDonationTypesCompatibleWith", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetDonationTypesCompatibleWith from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
                    plugin.Name,
                    order == null ? (Guid?) null : order.Id,
                    methodCallId));
            // Only order is required; without it GetOrderSource would have nothing to resolve.
            if (order == null)
                throw new ArgumentNullException("order");
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);              
                var projector = new V10Preview2.Data.Projector();
                // ToList materializes the projected list while the PreventDisposing scope is still
                // open, so the plugin receives finished objects rather than a lazy sequence.
                GetDonationTypesCompatibleWith_result = GetDonationTypesCompatibleWith(orderSource).Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetDonationTypesCompatibleWith from plugin “{0}” with {1} items ({2})", plugin.Name, GetDonationTypesCompatibleWith_result.Count, methodCallId));
                return GetDonationTypesCompatibleWith_result;
            }
        }
        /// <summary>
        /// Takes no arguments, so there is nothing to check or resolve before the scope. Unlike
        /// most methods here it writes no debug line, only the start and end traces.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IProduct> GetActiveProducts_result;

            BrarovoMetrics.RecordWithTags("GetActiveProducts", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetActiveProducts from plugin “{0}” ({1})",
                    plugin.Name,
                    methodCallId));
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // Binds to the parameterless class overload, not this explicit interface member.
                // Each product it returns is projected into the API's IProduct.
                GetActiveProducts_result = GetActiveProducts().Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetActiveProducts from plugin “{0}” with {1} items ({2})", plugin.Name, GetActiveProducts_result.Count, methodCallId));
                return GetActiveProducts_result;
            }
        }
        /// <summary>
        /// Same shape as GetActiveProducts; the only difference is the inner source method,
        /// GetAllProducts instead of GetActiveProducts.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IProduct> GetAllProducts_result;

            BrarovoMetrics.RecordWithTags("GetAllProducts", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetAllProducts from plugin “{0}” ({1})",
                    plugin.Name,
                    methodCallId));
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                GetAllProducts_result = GetAllProducts().Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetAllProducts from plugin “{0}” with {1} items ({2})", plugin.Name, GetAllProducts_result.Count, methodCallId));
                return GetAllProducts_result;
            }
        }
        /// <summary>
        /// product is required and priceCategory is optional. A null price category is passed
        /// through as null rather than rejected, so the overload must accept a missing category.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<ISimpleModifier> GetSimpleModifiers_result;

            BrarovoMetrics.RecordWithTags("GetSimpleModifiers", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetSimpleModifiers from plugin “{0}” with argument(s) product=\"{1}\" priceCategory=\"{2}\" ({3})",
                    plugin.Name,
                    product == null ? (Guid?) null : product.Id,
                    priceCategory == null ? (Guid?) null : priceCategory.Id,
                    methodCallId));
            if (product == null)
                throw new ArgumentNullException("product");
            // The source returned for the product is cast to the server-side IProduct. If it is
            // some other type, the explicit cast throws InvalidCastException before the scope
            // opens.
            var productFront = (Brarovo.CashServer.Services.Data.IProduct) GetProductSource(product);
            // Example: with priceCategory null the conditional short-circuits,
            // GetPriceCategorySource is never called and priceCategoryFront stays null. Otherwise
            // the source is cast to IClientPriceCategory.
            var priceCategoryFront = priceCategory == null ? null : (Brarovo.CashServer.Services.Data.IClientPriceCategory)GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // Simple modifiers are projected from the entity alone; the price category reaches
                // only the inner lookup, not the projector.
                GetSimpleModifiers_result = GetSimpleModifiers(productFront, priceCategoryFront).Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, GetSimpleModifiers_result.Count, methodCallId));
                return GetSimpleModifiers_result;
            }
        }
        /// <summary>
        /// Mirrors GetSimpleModifiers in argument handling and in the resolution of product and
        /// price category. The difference lies in how the results are projected.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IGroupModifier> GetGroupModifiers_result;

            BrarovoMetrics.RecordWithTags("GetGroupModifiers", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetGroupModifiers from plugin “{0}” with argument(s) product=\"{1}\" priceCategory=\"{2}\" ({3})",
                    plugin.Name,
                    product == null ? (Guid?) null : product.Id,
                    priceCategory == null ? (Guid?) null : priceCategory.Id,
                    methodCallId));
            if (product == null)
                throw new ArgumentNullException("product");
            var productFront = (Brarovo.CashServer.Services.Data.IProduct) GetProductSource(product);
            var priceCategoryFront = priceCategory == null ? null : (Brarovo.CashServer.Services.Data.IClientPriceCategory)GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // Unlike the simple-modifier path, the projector also receives priceCategoryFront,
                // which may be null, so the projected group modifiers can depend on the chosen
                // price category.
                GetGroupModifiers_result = GetGroupModifiers(productFront, priceCategoryFront).Select(e =>projector.CreateFrom(e, priceCategoryFront)).ToList();
                Log.Trace(string.Format("End method GetGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, GetGroupModifiers_result.Count, methodCallId));
                return GetGroupModifiers_result;
            }
        }
        /// <summary>
        /// Works on a compound item template instead of a product. The template is mapped to its
        /// server-side modifier schema, while the price category stays optional as in the
        /// product-based methods.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiers_result;

            BrarovoMetrics.RecordWithTags("GetCommonSimpleModifiers", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetCommonSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})",
                    plugin.Name,
                    compoundItemTemplate == null ? (Guid?) null : compoundItemTemplate.Id,
                    priceCategory == null ? (Guid?) null : priceCategory.Id,
                    methodCallId));
            // compoundItemTemplate is required; priceCategory may be null and is only resolved
            // when present.
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            // The template's source is cast to IModifierSchema, and the explicit cast throws
            // InvalidCastException if the source is of another type.
            var compoundItemTemplateFront = (Brarovo.CashServer.Services.Data.IModifierSchema) GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory == null ? null : (Brarovo.CashServer.Services.Data.IClientPriceCategory)GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // As in GetSimpleModifiers, only the entity goes to the projector; the price
                // category shapes the lookup but not the projection.
                GetCommonSimpleModifiers_result = GetCommonSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetCommonSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, GetCommonSimpleModifiers_result.Count, methodCallId));
                return GetCommonSimpleModifiers_result;
            }
        }
        /// <summary>
        /// Group counterpart of GetCommonSimpleModifiers. It takes the same inputs and also hands
        /// the resolved price category to the projector for each group modifier.
        /// </summary>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<IGroupModifier> GetCommonGroupModifiers_result;

            BrarovoMetrics.RecordWithTags("GetCommonGroupModifiers", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetCommonGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})",
                    plugin.Name,
                    compoundItemTemplate == null ? (Guid?) null : compoundItemTemplate.Id,
                    priceCategory == null ? (Guid?) null : priceCategory.Id,
                    methodCallId));
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var compoundItemTemplateFront = (Brarovo.CashServer.Services.Data.IModifierSchema) GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory == null ? null : (Brarovo.CashServer.Services.Data.IClientPriceCategory)GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // priceCategoryFront is captured by the lambda and passed to every CreateFrom
                // call. A null category reaches the projector as null.
                GetCommonGroupModifiers_result = GetCommonGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e =>projector.CreateFrom(e, priceCategoryFront)).ToList();
                Log.Trace(string.Format("End method GetCommonGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, GetCommonGroupModifiers_result.Count, methodCallId));
                return GetCommonGroupModifiers_result;
            }
        }
        /// <summary>
        /// Takes the same inputs as GetCommonSimpleModifiers and handles them identically. It
        /// differs only in calling GetSplittableSimpleModifiers for the entities to project.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var methodCallId = Guid.NewGuid();
            IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiers_result;

            BrarovoMetrics.RecordWithTags("GetSplittableSimpleModifiers", new Dictionary<string, object> {
                {"ApiVersion", "V10Preview2"},
                {"Plugin.name", plugin.Name},
                {"Plugin.version", plugin.Version}
            });        
            Log.Trace(
                String.Format(
                    "Start method GetSplittableSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})",
                    plugin.Name,
                    compoundItemTemplate == null ? (Guid?) null : compoundItemTemplate.Id,
                    priceCategory == null ? (Guid?) null : priceCategory.Id,
                    methodCallId));
            if (compoundItemTemplate == null)
                throw new ArgumentNullException("compoundItemTemplate");
            var compoundItemTemplateFront = (Brarovo.CashServer.Services.Data.IModifierSchema) GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory == null ? null : (Brarovo.CashServer.Services.Data.IClientPriceCategory)GetPriceCategorySource(priceCategory);
            using (PreventDisposing())
            {
                var projector = new V10Preview2.Data.Projector();
                // The projection uses only the entity, as for the other simple-modifier queries,
                // and ToList completes it inside the scope.
                GetSplittableSimpleModifiers_result = GetSplittableSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(e =>projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetSplittableSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, GetSplittableSimpleModifiers_result.Count, methodCallId));
                return GetSplittableSimpleModifiers_result;
            }
        }
    }
}
