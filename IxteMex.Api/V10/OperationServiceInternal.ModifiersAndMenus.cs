/*
 * Explicit implementations of the plugin-facing modifier, menu, menu-image and stop-list queries,
 * all following one pattern. Each call records a tagged usage metric, optionally writes paired
 * start/end trace entries, rejects a null required argument, and converts plugin-supplied objects
 * with the matching Get…Source helper. It then calls the same-named internal overload inside a
 * PreventDisposing scope. Modifier results are mapped through a fresh Projector into plugin-facing
 * types; menu, image and stop-list results are returned as the internal overload produced them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;
using SoapMap = System.Collections.Generic.Dictionary<IxteMex.Api.Data.Assortment.ProductAndSize, System.ValueTuple<decimal, System.Nullable<System.DateTime>>>;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{

		/// <summary>
		/// Simple modifiers for one product; the price category is optional and is used only to
		/// select the source data, not passed to the projector.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
		{
			// The metric is recorded before any argument check, so calls later rejected with
			// ArgumentNullException are still counted under the plugin's name and version.
			BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A fresh GUID is made only when Trace is enabled and tags both the start and end
			// entries, so the two can be matched when several plugin calls interleave; otherwise
			// it stays empty and unused.
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			// The start entry comes before the null check and uses ?.Id, so a null product is
			// logged with an empty id; an exception thrown after this point leaves no matching end
			// entry.
			if (tryMode)
				Log.Trace($"Start method {nameof(GetSimpleModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			// The plugin's product is converted before entering the PreventDisposing scope, so a
			// failure here happens outside that scope.
			var productSource = GetProductSource(product);
			// A null price category is allowed and passed on as null instead of raising an
			// exception.
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<ISimpleModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				// Select is lazy, so ToList is what forces every CreateFrom call to run while the
				// PreventDisposing scope is still open; returning the bare query would defer
				// projection until after the scope ends.
				result = GetSimpleModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
			}
			// The end entry reports only the item count, which is known because the list is
			// already materialized; for example, three modifiers log "with 3 items".
			if (tryMode)
				Log.Trace($"End method {nameof(GetSimpleModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Same flow as the simple-modifier query, but each group modifier is projected together
		/// with the converted price category, which may be null.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetGroupModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<IGroupModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				// The converted price category, not the plugin's original object, is handed to the
				// projector for every element.
				result = GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
			}
			if (tryMode)
				Log.Trace($"End method {nameof(GetGroupModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Simple modifiers shared across a compound item template rather than tied to one product.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetCommonSimpleModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			// The template is converted first; a null template has already been rejected above,
			// while the price category remains optional.
			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<ISimpleModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				result = GetCommonSimpleModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
			}
			if (tryMode)
				Log.Trace($"End method {nameof(GetCommonSimpleModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Group counterpart of the common-modifier query, projecting each result with the
		/// converted price category.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetCommonGroupModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<IGroupModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				result = GetCommonGroupModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
			}
			if (tryMode)
				Log.Trace($"End method {nameof(GetCommonGroupModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Simple modifiers of a compound item template obtained through the splittable overload;
		/// validation and projection match the common variant.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetSplittableSimpleModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<ISimpleModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				result = GetSplittableSimpleModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e)).ToList();
			}
			if (tryMode)
				Log.Trace($"End method {nameof(GetSplittableSimpleModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Group counterpart of the splittable query; the only differences from the common variant
		/// are the internal overload and the metric name.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetSplittableGroupModifiers)} from plugin “{plugin.Name}” with argument(s) {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" {nameof(priceCategory)}=\"{priceCategory?.Id}\" ({callGuid})");
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			var modifierSchema = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			List<IGroupModifier> result;
			using (PreventDisposing())
			{
				var projector = new Projector();
				result = GetSplittableGroupModifiers(modifierSchema, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
			}
			if (tryMode)
				Log.Trace($"End method {nameof(GetSplittableGroupModifiers)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
			return result;
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to validate or convert before entering the
		/// scope.
		/// </summary>
		HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu()
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_hierarchical_menu", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace("Start method " + nameof(GetHierarchicalMenu) + " from plugin “" + plugin.Name + "” (" + callGuid + ")");
			using (PreventDisposing())
			{
				// Written at Debug level on every call, independently of the Trace check, so the
				// debug line can appear without start/end entries.
				Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
				// The result is returned as produced, with no Projector mapping.
				var result = GetHierarchicalMenu();
				if (tryMode)
					Log.Trace("End method " + nameof(GetHierarchicalMenu) + " from plugin “" + plugin.Name + "” with " + result + " (" + callGuid + ")");
				// Returning inside the using block still disposes the PreventDisposing scope after
				// the result has been computed.
				return result;
			}
		}

		/// <summary>
		/// The day of week is an enum value, so it needs no null check and is logged by name, for
		/// example "Monday".
		/// </summary>
		IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_quick_menu", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method {nameof(GetQuickMenu)} from plugin “{plugin.Name}” with argument(s) {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" {nameof(dayOfWeek)}=\"{dayOfWeek}\" ({callGuid})");
			// Only the section reference is checked; any DayOfWeek value is passed through
			// unchanged.
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));
			// Converted outside the scope, as with the product and template lookups.
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
				var result = GetQuickMenu(restaurantSectionSource, dayOfWeek);
				if (tryMode)
					Log.Trace($"End method {nameof(GetQuickMenu)} from plugin “{plugin.Name}” with {result} ({callGuid})");
				return result;
			}
		}

		/// <summary>
		/// Looks up the menu image bytes for one product; the bytes come straight from the internal
		/// call without projection.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_menu_image", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method TryGetProductMenuImage from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" ({callGuid})");
			// Because the start entry uses ?.Id, a null product is still traced before this check
			// rejects it.
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
				// The end trace interpolates the byte array itself, so it shows the array's type
				// name, or empty text for null, not its length or content.
				var result = GetProductMenuImage(productSource);
				if (tryMode)
					Log.Trace($"End method TryGetProductMenuImage from plugin “{plugin.Name}” with {result} ({callGuid})");
				return result;
			}
		}

		/// <summary>
		/// Same flow as the product image query, but for a product group.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup)
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_group_menu_image", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace($"Start method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with argument(s) {nameof(productGroup)}=\"{productGroup?.Id}\" ({callGuid})");
			if (productGroup == null)
				throw new ArgumentNullException(nameof(productGroup));
			// The group is converted with its own helper before entering the scope.
			var productGroupSource = GetProductGroupSource(productGroup);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
				// The group source goes to the GetProductMenuImage overload for product groups; no
				// separate group-image method is involved here.
				var result = GetProductMenuImage(productGroupSource);
				if (tryMode)
					Log.Trace($"End method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with {result} ({callGuid})");
				return result;
			}
		}

		/// <summary>
		/// Returns the SoapMap alias, a dictionary keyed by ProductAndSize whose values pair a
		/// decimal with an optional DateTime, as produced internally.
		/// </summary>
		SoapMap IOperationServiceInternal.GetStopListProductsRemainingAmounts()
		{
			BrarovoMetrics.RecordWithTags("brarovo.api.get_stop_list_products_remaining_amounts", new Dictionary<string, object>{{"brarovo.api_version", "V10"},{"brarovo.plugin.name", plugin.Name},{"brarovo.plugin.version", plugin.Version}});
			bool tryMode = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callGuid = tryMode ? Guid.NewGuid().ToString() : string.Empty;
			if (tryMode)
				Log.Trace("Start method " + nameof(GetStopListProductsRemainingAmounts) + " from plugin “" + plugin.Name + "” (" + callGuid + ")");
			// No arguments are taken, so the call goes straight into the scope without validation
			// or conversion.
			using (PreventDisposing())
			{
				// The dictionary is returned without projection or copying.
				var result = GetStopListProductsRemainingAmounts();
				if (tryMode)
					Log.Trace("End method " + nameof(GetStopListProductsRemainingAmounts) + " from plugin “" + plugin.Name + "” with " + result + " (" + callGuid + ")");
				return result;
			}
		}

	}
}
