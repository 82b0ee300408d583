extern alias IxteMexApiV8;
using IxteMex.Api.Extensions;
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data.Assortment;
    using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
    using Data.Orders;
    using Data.Organization.Sections;

    using IGroupModifierModel = IxteMexApiV8::IxteMex.Api.Data.Assortment.IGroupModifier;
    using IProductCS = Brarovo.CashServer.Services.Data.IProduct;
    using IProductGroupCS = Brarovo.CashServer.Services.Data.IProductGroup;
    using IQuickMenuPageModel = IxteMexApiV8::IxteMex.Api.Data.Assortment.IQuickMenuPage;
    using IRestaurantSectionCS = Brarovo.CashServer.Services.Data.IRestaurantSection;
    using ISimpleModifierModel = IxteMexApiV8::IxteMex.Api.Data.Assortment.ISimpleModifier;

    using Brarovo.Framework.Common.Log;
    using Extensions;
    using IxteMex.Api.V8.Data;
    using Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns every product as a plugin-facing model. The list is fully built before it is
        /// returned, so the caller never sees a lazy sequence.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct> IOperationServiceInternal.GetAllProducts()
        {
            // The trace check is read once, so the Start and End lines of one call are written
            // together or not at all, even if the log level changes in between.
            var needLogTrace = Log.IsTraceEnabled();
            // A fresh GUID ties the Start and End lines of one call together when several plugins
            // call at once. When tracing is off, no GUID is made and the empty string is never
            // logged.
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetAllProducts from plugin “{plugin.Name}” ({identifier})");
            }

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                // The metric is tagged with the API version and the plugin's name and version, so
                // usage can be broken down per plugin. It is recorded once per call, before the
                // data is fetched, so a fetch that throws is still counted.
                BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                // ToList runs the query and projection inside the PreventDisposing scope. A
                // deferred Select would run after the scope closes, when the caller enumerates it.
                var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetAllProducts from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
    
#if REPEAT_OF_OperationServiceInternal_GetSimpleModifiers // a repeat: OperationServiceInternal.GetSimpleModifiers is built in OperationServiceInternal.SimpleAndGroupModifiers.cs
        /// <summary>
        /// Returns the simple modifiers of one product, optionally for a price category. product
        /// must not be null.
        /// </summary>
        IReadOnlyList<ISimpleModifierModel> IOperationServiceInternal.GetSimpleModifiers(
            IProduct product, IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                // This is logged before the null check and uses ?. so that a call with a null
                // product still leaves a trace line before the exception.
                Log.Trace($"Start method GetSimpleModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            // A null product is rejected before any metric is recorded, so the usage counter only
            // counts calls whose required argument was given.
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            // Arguments are converted to their source objects outside the PreventDisposing scope
            // and before the metric, so a call that fails here is not counted.
            var productFront = GetProductSource(product);
            // A null price category is allowed and passed on as null rather than rejected. Only a
            // given category is converted.
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                // A new Projector is made for each call, so nothing projected is shared between
                // calls or plugins.
                var projector = new Projector();
                // Simple modifiers take the price category only when being fetched. Their
                // projection does not use it.
                var result = GetSimpleModifiers(productFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetGroupModifiers // a repeat: OperationServiceInternal.GetGroupModifiers is built in OperationServiceInternal.SimpleAndGroupModifiers.cs
        /// <summary>
        /// Returns the group modifiers of one product, optionally for a price category. product
        /// must not be null.
        /// </summary>
        IReadOnlyList<IGroupModifierModel> IOperationServiceInternal.GetGroupModifiers(
            IProduct product, IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetGroupModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productFront = GetProductSource(product);
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                // Group modifiers are projected with the price category, unlike simple modifiers.
                // A null category reaches CreateFrom here as null.
                var result = GetGroupModifiers(productFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif
        
#if REPEAT_OF_OperationServiceInternal_GetCommonSimpleModifiers // a repeat: OperationServiceInternal.GetCommonSimpleModifiers is built in OperationServiceInternal.SimpleAndGroupModifiers.cs
        /// <summary>
        /// Returns the common simple modifiers of a compound item template. The template is
        /// required and the price category is optional.
        /// </summary>
        IReadOnlyList<ISimpleModifierModel> IOperationServiceInternal.GetCommonSimpleModifiers(
            ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetCommonSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            // Same null rule as the product-based calls. The template is checked after the Start
            // trace line is written.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                var result = GetCommonSimpleModifiers(compoundItemTemplateFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetCommonGroupModifiers // a repeat: OperationServiceInternal.GetCommonGroupModifiers is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the common group modifiers of a compound item template. The template is required
        /// and the price category is optional.
        /// </summary>
        IReadOnlyList<IGroupModifierModel> IOperationServiceInternal.GetCommonGroupModifiers(
            ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetCommonGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                // The converted price category is used both to select the modifiers and to project
                // each one.
                var result = GetCommonGroupModifiers(compoundItemTemplateFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetCommonGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetSplittableSimpleModifiers // a repeat: OperationServiceInternal.GetSplittableSimpleModifiers is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the splittable simple modifiers of a compound item template. The template is
        /// required and the price category is optional.
        /// </summary>
        IReadOnlyList<ISimpleModifierModel> IOperationServiceInternal.GetSplittableSimpleModifiers(
            ICompoundItemTemplate compoundItemTemplate,
            IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                var result = GetSplittableSimpleModifiers(compoundItemTemplateFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetSplittableSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetSplittableGroupModifiers // a repeat: OperationServiceInternal.GetSplittableGroupModifiers is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the splittable group modifiers of a compound item template. The template is
        /// required and the price category is optional.
        /// </summary>
        IReadOnlyList<IGroupModifierModel> IOperationServiceInternal.GetSplittableGroupModifiers(
            ICompoundItemTemplate compoundItemTemplate,
            IPriceCategory priceCategory)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetSplittableGroupModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({identifier})");
            }
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory is null
                ? null
                : GetPriceCategorySource(priceCategory);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var projector = new Projector();
                var result = GetSplittableGroupModifiers(compoundItemTemplateFront, priceCategoryFront)
                    .Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                if (needLogTrace)
                {
                    Log.Trace($"End method GetSplittableGroupModifiers from plugin “{plugin.Name}” with {result.Count} items ({identifier})");
                }

                return result;
            }
        }
#endif

        /// <summary>
        /// Returns the hierarchical menu as built, with no projection step.
        /// </summary>
        HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetHierarchicalMenu from plugin “{plugin.Name}” ({identifier})");
            }

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_hierarchical_menu",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                var result = GetHierarchicalMenu();
                if (needLogTrace)
                {
                    // The result is written through its ToString, not as an item count as in the
                    // list-returning calls.
                    Log.Trace($"End method GetHierarchicalMenu from plugin “{plugin.Name}” with {result} ({identifier})");
                }

                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetQuickMenu // a repeat: OperationServiceInternal.GetQuickMenu is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the quick menu pages of a restaurant section for the given day of week. The
        /// section is required. dayOfWeek is passed on unchecked.
        /// </summary>
        IReadOnlyList<IQuickMenuPageModel> IOperationServiceInternal.GetQuickMenu(
            IRestaurantSection restaurantSection,
            DayOfWeek dayOfWeek)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method GetQuickMenu from plugin “{plugin.Name}” with argument(s) restaurantSection=\"{restaurantSection?.Id}\" dayOfWeek=\"{dayOfWeek}\" ({identifier})");
            }
            // Only the section is checked. Any DayOfWeek value, including one outside the named
            // members, goes through unchanged.
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            var restaurantSectionFront = GetRestaurantSectionSource(restaurantSection);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_quick_menu",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                // The result is returned as produced, with no Projector step and no copy into a
                // new list.
                var result = GetQuickMenu(restaurantSectionFront, dayOfWeek);
                if (needLogTrace)
                {
                    Log.Trace($"End method GetQuickMenu from plugin “{plugin.Name}” with {result} ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductMenuImage // a repeat: OperationServiceInternal.TryGetProductMenuImage is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the menu image bytes of a product. The product is required.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method TryGetProductMenuImage from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({identifier})");
            }
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            // The product is converted before the scope so that a null or unknown product fails
            // before the metric is recorded.
            var productFront = GetProductSource(product);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_menu_image",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                // The bytes are returned as produced. This method adds no null or empty check of
                // its own.
                var result = GetProductMenuImage(productFront);
                if (needLogTrace)
                {
                    Log.Trace($"End method TryGetProductMenuImage from plugin “{plugin.Name}” with {result} ({identifier})");
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductGroupMenuImage // a repeat: OperationServiceInternal.TryGetProductGroupMenuImage is built in OperationServiceInternal.ExtensionPointsAndMenus.cs
        /// <summary>
        /// Returns the menu image bytes of a product group. The group is required.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
        {
            var needLogTrace = Log.IsTraceEnabled();
            var identifier = needLogTrace 
                ? Guid.NewGuid().ToString() 
                : string.Empty;
            if (needLogTrace)
            {
                Log.Trace($"Start method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with argument(s) productGroup=\"{productGroup?.Id}\" ({identifier})");
            }
            if (productGroup == null)
            {
                throw new ArgumentNullException(nameof(productGroup));
            }
            // The group is converted outside the PreventDisposing scope, in the same order as the
            // product calls.
            var productGroupFront = GetProductGroupSource(productGroup);

            // ReSharper disable once UseUsingKeyword
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_group_menu_image",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version }
                    });
                // The same GetProductMenuImage name is called with the converted group, so the
                // argument's type chooses the overload.
                var result = GetProductMenuImage(productGroupFront);
                if (needLogTrace)
                {
                    Log.Trace($"End method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with {result} ({identifier})");
                }

                return result;
            }
        }
#endif
    }
}
