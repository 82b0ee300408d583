/*
 * Exposes explicit IOperationServiceInternal operations that let a plugin read donation types,
 * products, simple and group modifiers, menus and product menu images. Every wrapper records a
 * metric tagged with the API version and the calling plugin's name and version, writes a start
 * trace keyed by a fresh GUID, and rejects null for any required argument. Incoming API objects
 * are converted into internal sources through Get*Source helpers. The wrapper then enters the
 * PreventDisposing scope and calls the class's own same-named operation. Every list result except
 * the quick menu is projected through a new Data.Projector before an end trace with the same GUID
 * is written.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    using Payments = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
    using Orders = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
    using Assortment = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
    using Organization = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns donation types compatible with the order. The metric and start trace are written
        /// before the null check, so a call with a null order is still counted and traced. Such a
        /// call gets no end trace, because the exception leaves first. Example: a null order is
        /// logged as order="" (the ?. yields null, which string.Format writes as empty), and then
        /// ArgumentNullException is thrown.
        /// </summary>
        IReadOnlyList<Payments.IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(Orders.IOrder order)
		{
            // A new projector is created for each call, so projections from separate calls never
            // share a projector instance.
            var projector = new Data.Projector();
            // A fresh GUID ties this call's start and end trace lines together when several plugin
            // calls interleave in the log.
            var idTrace = Guid.NewGuid();
            // The tags carry the fixed API version string and the plugin's name and version, so
            // the metric can be split per plugin and per plugin version.
            BrarovoMetrics.RecordWithTags("GetDonationTypesCompatibleWith", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetDonationTypesCompatibleWith from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, idTrace));
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // The order is converted to its internal source before the PreventDisposing scope is
            // entered, so a failure during conversion is thrown outside that scope.
            var orderSource = GetOrderSource(order);
            // The object returned by PreventDisposing is held until the method returns or throws,
            // and the using block disposes it on both paths.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
                // The unqualified GetDonationTypesCompatibleWith binds to the class's own overload
                // taking the order source, not to this explicit implementation, so the call is not
                // recursive. ToList runs the lazy Select while the scope is still open. Without
                // it, projection would happen only when the caller enumerates, after the scope has
                // been disposed.
                var result = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetDonationTypesCompatibleWith from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Lists active products. There is no argument to validate, so the wrapper goes straight
        /// from the start trace into the scope.
        /// </summary>
        IReadOnlyList<Assortment.IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetActiveProducts", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetActiveProducts from plugin “{0}” ({1})", plugin.Name, idTrace));
            using (PreventDisposing())
            {
                // The call binds to the class's parameterless GetActiveProducts member, and ToList
                // materializes every projected product inside the scope, so result.Count in the
                // end trace is the final number returned.
                var result = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetActiveProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Follows the same steps as GetActiveProducts, but delegates to the class's GetAllProducts
        /// member.
        /// </summary>
        IReadOnlyList<Assortment.IProduct> IOperationServiceInternal.GetAllProducts()
        {
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetAllProducts", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetAllProducts from plugin “{0}” ({1})", plugin.Name, idTrace));
            using (PreventDisposing())
            {
                var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetAllProducts from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Returns simple modifiers for a product. Only product is required; priceCategory may be
        /// null and is then passed on as null.
        /// </summary>
        IReadOnlyList<Assortment.ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(Assortment.IProduct product, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetSimpleModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetSimpleModifiers from plugin “{0}” with argument(s) product=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, product?.Id, priceCategory?.Id, idTrace));
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productSource = GetProductSource(product);
            // A null price category is passed through as null rather than converted, so
            // GetPriceCategorySource only ever receives a non-null argument.
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                // Simple modifiers are projected from the modifier alone. The group-modifier
                // wrappers, by contrast, also hand the converted price category to CreateFrom.
                var result = GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// This is the group-modifier counterpart of GetSimpleModifiers. Here the converted price
        /// category, named priceCategoryFront, is used twice.
        /// </summary>
        IReadOnlyList<Assortment.IGroupModifier> IOperationServiceInternal.GetGroupModifiers(Assortment.IProduct product, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetGroupModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetGroupModifiers from plugin “{0}” with argument(s) product=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, product?.Id, priceCategory?.Id, idTrace));
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productSource = GetProductSource(product);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                // The same converted price category, possibly null, goes both to the lookup and to
                // each CreateFrom call, so every group modifier is projected together with it.
                var result = GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                Log.Trace(string.Format("End method GetGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Returns simple modifiers for a compound item template. The template is required and
        /// priceCategory is optional, matching the argument rules of GetSimpleModifiers.
        /// </summary>
        IReadOnlyList<Assortment.ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(Assortment.ICompoundItemTemplate compoundItemTemplate, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCommonSimpleModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetCommonSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, idTrace));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            // The template is converted before the scope is entered, like every other Get*Source
            // call in these wrappers.
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var result = GetCommonSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetCommonSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// This is the group counterpart for a compound item template. It follows GetGroupModifiers
        /// and passes the converted price category into each projection.
        /// </summary>
        IReadOnlyList<Assortment.IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(Assortment.ICompoundItemTemplate compoundItemTemplate, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCommonGroupModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetCommonGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, idTrace));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var result = GetCommonGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                Log.Trace(string.Format("End method GetCommonGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Argument handling and projection mirror GetCommonSimpleModifiers; only the delegated
        /// member, GetSplittableSimpleModifiers, differs.
        /// </summary>
        IReadOnlyList<Assortment.ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(Assortment.ICompoundItemTemplate compoundItemTemplate, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetSplittableSimpleModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetSplittableSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, idTrace));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var result = GetSplittableSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace(string.Format("End method GetSplittableSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Mirrors GetCommonGroupModifiers but delegates to GetSplittableGroupModifiers. The price
        /// category again reaches both the lookup and every projection.
        /// </summary>
        IReadOnlyList<Assortment.IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(Assortment.ICompoundItemTemplate compoundItemTemplate, Orders.IPriceCategory priceCategory)
		{
            var projector = new Data.Projector();
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetSplittableGroupModifiers", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetSplittableGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, idTrace));
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                var result = GetSplittableGroupModifiers(compoundItemTemplateSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
                Log.Trace(string.Format("End method GetSplittableGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Returns the hierarchical menu as a data transfer object type from the
        /// IxteMexApiV10Preview1 assembly. No projector is involved: the result of the class's
        /// GetHierarchicalMenu is returned directly.
        /// </summary>
        IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects.HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
        {
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHierarchicalMenu", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetHierarchicalMenu from plugin “{0}” ({1})", plugin.Name, idTrace));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
                var result = GetHierarchicalMenu();
                // The end trace formats the menu object itself with string.Format, so it shows
                // that object's ToString text rather than an item count.
                Log.Trace(string.Format("End method GetHierarchicalMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Returns quick-menu pages for a restaurant section and a day of week. Only the section is
        /// checked for null; dayOfWeek is an enum value that cannot be null, so it is traced by
        /// name and passed on unchanged.
        /// </summary>
        IReadOnlyList<Assortment.IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetQuickMenu", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method GetQuickMenu from plugin “{0}” with argument(s) restaurantSection=\"{1}\" dayOfWeek=\"{2}\" ({3})", plugin.Name, restaurantSection?.Id, dayOfWeek, idTrace));
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
                // Unlike the other list operations, the pages are not run through a projector. The
                // list from the class's GetQuickMenu is returned directly, and only the section
                // was converted to its source.
                var result = GetQuickMenu(restaurantSectionSource, dayOfWeek);
                Log.Trace(string.Format("End method GetQuickMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, idTrace));
                return result;
            }
        }

        /// <summary>
        /// Returns the byte array that the class's GetProductMenuImage produces for the product's
        /// source. The product is required and is converted before the scope is entered.
        /// </summary>
        byte[] IOperationServiceInternal.TryGetProductMenuImage(Assortment.IProduct product)
		{
            var idTrace = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetProductMenuImage", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
            Log.Trace(string.Format("Start method TryGetProductMenuImage from plugin “{0}” with argument(s) product=\"{1}\" ({2})", plugin.Name, product?.Id, idTrace));
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            var productSource = GetProductSource(product);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
                var result = GetProductMenuImage(productSource);
                // The end trace formats the byte array directly, which prints its type name rather
                // than its contents. A null result would appear as an empty value, since
                // string.Format writes null arguments as empty strings.
                Log.Trace(string.Format("End method TryGetProductMenuImage from plugin “{0}” with {1} ({2})", plugin.Name, result, idTrace));
                return result;
            }
        }
    }
}
