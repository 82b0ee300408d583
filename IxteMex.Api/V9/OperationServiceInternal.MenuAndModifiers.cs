/*
 * Implements the V9 operations of IOperationServiceInternal that cover menus, modifiers, order
 * external data, removal and donation types, menu images and the stop list. Each operation is a
 * thin wrapper over a same-named helper of the partial class. Every wrapper records a tagged
 * metric with the API version and the calling plugin's name and version, traces its arguments,
 * rejects null required arguments, and maps incoming API objects to source entities through the
 * Get...Source helpers. The helper call then runs inside a PreventDisposing scope. List results
 * are projected into V9 types by a Projector created per call and materialized before that scope
 * closes. The wrappers read the class's plugin, extensionPoint and Services members and keep no
 * state of their own.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    /// <summary>
    /// Wraps operation service.
    /// </summary>
    internal sealed partial class OperationServiceInternal: DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <see cref="IOperationService.RegisterDeliveryTerminal"/>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)  
        {
                // The metric is recorded before any argument or extension-point check, so calls
                // that go on to throw are still counted under this operation name with the V9 and
                // plugin tags.
                BrarovoMetrics.RecordWithTags("RegisterDeliveryTerminal",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            // The start trace also runs before validation; interpolation turns a null argument
            // into an empty string, so a bad call logs "deliveryTerminalId=..." the same way every
            // other wrapper here logs "order=" with nothing after it.
            Log.Trace($"Start method RegisterDeliveryTerminal with argument(s) deliveryTerminalId={deliveryTerminalId} ");
            
            
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may register a delivery terminal. An instance handed to a notification event handler
            // carries another extension point and fails here before anything is changed.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
            }
            
            // PreventDisposing returns a scope object. Keeping the work inside the using block
            // releases that scope even when the service call throws.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
                
            
            // The id is forwarded unchanged to Services.DeliveryTerminals; this wrapper applies no
            // check of its own to the value.
            Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
            
            // The end trace sits inside the scope after the call, so it is written only when
            // SetDeliveryTerminalId returned without throwing.
            Log.Trace("End method RegisterDeliveryTerminal");
            }
        }
        
        /// <see cref="IOperationService.TryGetOrderExternalDataByKey"/>
        String IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)  
        {
                BrarovoMetrics.RecordWithTags("TryGetOrderExternalDataByKey",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetOrderExternalDataByKey with argument(s) order={order} key={key} ");
            
            
            // order is checked before key, so when both are null the exception names order.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            
            
            // The API order is mapped to its source entity before the PreventDisposing scope is
            // entered. If the mapping throws, the scope is never opened.
            var src = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
                
            
            // Delegates to the helper overload that takes the source order; its result is returned
            // unchanged and also written to the end trace.
            var res = TryGetOrderExternalDataByKey(src, key);
            
            Log.Trace($"End method TryGetOrderExternalDataByKey with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetOrderAllExternalData"/>
        IReadOnlyDictionary<String, String> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)  
        {
                BrarovoMetrics.RecordWithTags("GetOrderAllExternalData",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetOrderAllExternalData with argument(s) order={order} publicDataOnly={publicDataOnly} ");
            
            
            // Only order is required here; publicDataOnly is a plain flag and goes to the helper
            // as is.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            
            
            // The same order-to-source mapping as TryGetOrderExternalDataByKey, again done outside
            // the scope.
            var src = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
                
            
            // The helper's read-only dictionary is returned directly, with no projection or
            // copying in this wrapper.
            var res = GetOrderAllExternalData(src, publicDataOnly);
            
            Log.Trace($"End method GetOrderAllExternalData with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetActiveRemovalTypes"/>
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            
            // A fresh Projector per call converts server entities to V9 API objects; no projector
            // is shared between calls.
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetActiveRemovalTypes",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetActiveRemovalTypes");
            
            
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
                
            // Reads every not-deleted removal type and keeps only those with
            // IsAvailableForManualInFront set. AsEnumerable makes the projection run in memory
            // over the fetched entities. ToList forces both the query and the projection to finish
            // while the PreventDisposing scope is still open; a lazy sequence returned without it
            // would be enumerated after the scope ended.
            var res = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType >(
                x => x.IsAvailableForManualInFront)
                .AsEnumerable()
                .Select((e) => { return projector.CreateFrom(e);})
                .ToList();
            
            // Only the item count is traced, not the items themselves.
            Log.Trace($"End method GetActiveRemovalTypes with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetDonationTypesCompatibleWith"/>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)  
        {
                BrarovoMetrics.RecordWithTags("GetDonationTypesCompatibleWith",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetDonationTypesCompatibleWith with argument(s) order={order} ");
            
            
            // The order is the only argument and is required.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            
            
            // The source order is resolved before the scope, mirroring the external-data wrappers.
            var src = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                
            
            // This wrapper creates its projector inside the scope rather than before the metric;
            // either way it lives only for this call.
            var projector = new IxteMex.Api.V9.Data.Projector();
            // The helper yields source donation types compatible with the order. Each one is
            // projected to IDonationType, and ToList materializes the list before the scope
            // closes, so the caller gets a finished list rather than a deferred query.
            var res = GetDonationTypesCompatibleWith(src).Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetDonationTypesCompatibleWith with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetActiveProducts"/>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            
            // A per-call projector again; it is used only by the Select below.
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetActiveProducts",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetActiveProducts");
            
            
            using (PreventDisposing()) {
                // Calls the helper over active products, projects each result to IProduct and
                // materializes the list inside the scope. No DebugFormat line is written for this
                // operation.
                var res = GetActiveProducts().Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetActiveProducts with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetAllProducts"/>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            
            // A separate projector for this call, as in GetActiveProducts.
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetAllProducts",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetAllProducts");
            
            
            using (PreventDisposing()) {
                // Same steps as GetActiveProducts but over the helper that returns all products;
                // the result count appears in the end trace.
                var res = GetAllProducts().Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetAllProducts with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetSimpleModifiers"/>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetSimpleModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetSimpleModifiers with argument(s) product={product} priceCategory={priceCategory} ");
            
            
            // Only product is required; priceCategory may be null.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            
            
            // The product is mapped to its source before the price category, so a failing product
            // mapping stops the call before the category is touched.
            var src = GetProductSource(product);
            // A null price category is not mapped and stays null, so the helper is called with a
            // null price category source.
            var priceCategorySrc = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Simple modifiers are projected from the element alone, without the price
                // category.
                var res = GetSimpleModifiers(src, priceCategorySrc).Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetSimpleModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetGroupModifiers"/>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetGroupModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetGroupModifiers with argument(s) product={product} priceCategory={priceCategory} ");
            
            
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            
            
            // The product source is resolved first, exactly as in GetSimpleModifiers.
            var src = GetProductSource(product);
            // The mapped price category is kept in a variable because it is used twice: once for
            // the helper query and again by CreateFrom for each group modifier.
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Each group modifier is projected together with the price category source, unlike
                // simple modifiers. When priceCategory is null, CreateFrom also receives null.
                var res = GetGroupModifiers(src, priceCategoryFront).Select((e) => { return projector.CreateFrom(e, priceCategoryFront);}).ToList();
            
            Log.Trace($"End method GetGroupModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetCommonSimpleModifiers"/>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetCommonSimpleModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetCommonSimpleModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");
            
            
            // The compound item template is required; priceCategory is optional as in the product
            // variants.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }
            
            
            // Common modifiers are looked up from the compound item template source rather than
            // from a single product.
            var src = GetCompoundItemTemplateSource(compoundItemTemplate);
            // A null price category again stays null instead of being mapped.
            var priceCategorySrc = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Projected like product simple modifiers, from the element alone.
                var res = GetCommonSimpleModifiers(src, priceCategorySrc).Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetCommonSimpleModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetCommonGroupModifiers"/>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetCommonGroupModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetCommonGroupModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");
            
            
            // The same required-template check as GetCommonSimpleModifiers.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }
            
            
            var src = GetCompoundItemTemplateSource(compoundItemTemplate);
            // The mapped price category is reused below both for the query and for projection.
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Group modifiers carry the price category into CreateFrom, matching
                // GetGroupModifiers.
                var res = GetCommonGroupModifiers(src, priceCategoryFront).Select((e) => { return projector.CreateFrom(e, priceCategoryFront);}).ToList();
            
            Log.Trace($"End method GetCommonGroupModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetSplittableSimpleModifiers"/>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetSplittableSimpleModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetSplittableSimpleModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");
            
            
            // The template is required; a null priceCategory is allowed.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }
            
            
            // Splittable modifiers also come from the template source.
            var src = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySrc = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Simple splittable modifiers are projected without the price category.
                var res = GetSplittableSimpleModifiers(src, priceCategorySrc).Select((e) => { return projector.CreateFrom(e);}).ToList();
            
            Log.Trace($"End method GetSplittableSimpleModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetSplittableGroupModifiers"/>
        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)  
        {
            
            var projector = new IxteMex.Api.V9.Data.Projector();

                BrarovoMetrics.RecordWithTags("GetSplittableGroupModifiers",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetSplittableGroupModifiers with argument(s) compoundItemTemplate={compoundItemTemplate} priceCategory={priceCategory} ");
            
            
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }
            
            
            // The same template mapping as the other splittable and common variants.
            var src = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing()) {
                // Splittable group modifiers are projected with the price category source, so null
                // flows through to CreateFrom.
                var res = GetSplittableGroupModifiers(src, priceCategoryFront).Select((e) => { return projector.CreateFrom(e, priceCategoryFront);}).ToList();
            
            Log.Trace($"End method GetSplittableGroupModifiers with {res.Count} items");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetHierarchicalMenu"/>
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu() 
        {
                BrarovoMetrics.RecordWithTags("GetHierarchicalMenu",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetHierarchicalMenu");
            
            
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
                
            
            // The helper returns a HierarchicalMenu directly, with no Projector step. The end
            // trace prints it through its ToString.
            var res = GetHierarchicalMenu();
            
            Log.Trace($"End method GetHierarchicalMenu with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetQuickMenu"/>
        IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)  
        {
                BrarovoMetrics.RecordWithTags("GetQuickMenu",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetQuickMenu with argument(s) restaurantSection={restaurantSection} dayOfWeek={dayOfWeek} ");
            
            
            // Only restaurantSection is checked; dayOfWeek is a value type and cannot be null.
            if (restaurantSection == null)
            {
                throw new ArgumentNullException("restaurantSection");
            }
            
            
            // The section is mapped to its source before the scope opens; dayOfWeek is passed on
            // unchanged.
            var src = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
                
            
            // The helper already yields IQuickMenuPage items, so this wrapper does no projection.
            var res = GetQuickMenu(src, dayOfWeek);
            
            Log.Trace($"End method GetQuickMenu with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.TryGetProductMenuImage"/>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)  
        {
                BrarovoMetrics.RecordWithTags("TryGetProductMenuImage",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetProductMenuImage with argument(s) product={product} ");
            
            
            // The product is required; there is no other argument.
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            
            
            // Maps the product to its source entity before the scope, as in the modifier wrappers.
            var src = GetProductSource(product);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
                
            
            // Calls GetProductMenuImage, which has no Try prefix, and returns its byte array
            // unchanged. The end trace prints res through interpolation, which for a byte array
            // gives the array's type name rather than the image bytes.
            var res = GetProductMenuImage(src);
            
            Log.Trace($"End method TryGetProductMenuImage with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.TryGetProductGroupMenuImage"/>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)  
        {
                BrarovoMetrics.RecordWithTags("TryGetProductGroupMenuImage",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method TryGetProductGroupMenuImage with argument(s) productGroup={productGroup} ");
            
            
            // The product group is required.
            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }
            
            
            // The group is mapped through GetProductGroupSource, not GetProductSource.
            var src = GetProductGroupSource(productGroup);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
                
            
            // The group source is passed to the same GetProductMenuImage name used for products,
            // so the overload is chosen by the type of the source.
            var res = GetProductMenuImage(src);
            
            Log.Trace($"End method TryGetProductGroupMenuImage with {res}");
            return res;
            }
        }
        
        /// <see cref="IOperationService.GetStopListProductsRemainingAmounts"/>
        Dictionary<ProductAndSize, (decimal, DateTime?)> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
        {
            
                // Recorded like every other operation here, but this wrapper has no arguments to
                // validate or map.
                BrarovoMetrics.RecordWithTags("GetStopListProductsRemainingAmounts",
                new Dictionary<string, object>
                {
                    { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method GetStopListProductsRemainingAmounts");
            
            
            using (PreventDisposing()) {
            // Returns the helper's dictionary as is. Keys are ProductAndSize pairs, and each value
            // pairs a decimal amount with an optional DateTime. No projection or copying happens
            // in this wrapper.
            var res = GetStopListProductsRemainingAmounts();
            
            Log.Trace($"End method GetStopListProductsRemainingAmounts with {res}");
            // The return happens inside the using block, so the PreventDisposing scope is released
            // after res has been obtained and traced.
            return res;
            }
        }
        
    }
}
