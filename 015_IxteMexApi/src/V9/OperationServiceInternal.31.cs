/*
 * Exposes the V9 plugin-facing operations for modifiers, menus, menu images and the stop list by
 * wrapping same-named internal methods in one shared pattern. Each explicit interface method
 * records a tagged metric with the plugin's name and version, writes start and end trace lines
 * tied together by a per-call GUID, and then checks the required arguments. It then converts the
 * plugin's API objects into internal counterparts through the Get...Source helpers, opens a
 * PreventDisposing scope and calls the internal method inside it. Stop-list changes also resolve a
 * user from the supplied credentials inside that scope before acting. Modifier results are mapped
 * back to API objects by a fresh Data.Projector, while the other results are returned as the
 * internal call gives them.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Telemetry;

using ReaderWriterLockSlimExtensions = Brarovo.Framework.Common.ReaderWriterLockSlimExtensions;

namespace IxteMex.Api.V9 {
	/// <summary>
	/// Internal operation service proxy.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns the group modifiers common to a compound item template, each projected with the
		/// given price category. compoundItemTemplate is required, but priceCategory may be null,
		/// and null is then passed to both the internal lookup and the projector.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
			// The trace level is read once and kept, so the start and end lines are both written
			// or both skipped even if the level changes during the call.
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// A GUID is made only when tracing is on. It appears on both the start and end lines,
			// so the two lines of one call can be matched when calls interleave in the log.
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument check, so calls later rejected with
			// ArgumentNullException are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.get_common_group_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetCommonGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, traceLogMessageId));
			// The trace above reads Ids with ?. so that logging a null argument cannot throw. The
			// actual null check happens only here, after logging.
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			// Arguments are converted to internal objects outside the PreventDisposing scope. That
			// scope covers only the internal call and the projection.
			var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing()) {
				var dataProjector = new Data.Projector();
				// Select is deferred, so ToList is what makes every CreateFrom run while still
				// inside the using scope. A lazy sequence returned instead would be projected only
				// after the scope closed. The list also supplies the Count for the end trace.
				var result = GetCommonGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(groupChoiceBinding => dataProjector.CreateFrom(groupChoiceBinding, priceCategoryFront)).ToList();
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetCommonGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Returns the splittable simple modifiers of a compound item template. The argument rules
		/// are the same as in GetCommonGroupModifiers: the template is required and the price
		/// category is optional.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_simple_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetSplittableSimpleModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, traceLogMessageId));
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing()) {
				var dataProjector = new Data.Projector();
				// Simple modifiers are projected through the one-argument CreateFrom method group.
				// Unlike the group-modifier methods, the price category never reaches the
				// projection and is used only by the internal lookup.
				var result = GetSplittableSimpleModifiers(compoundItemTemplateFront, priceCategoryFront).Select(dataProjector.CreateFrom).ToList();
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetSplittableSimpleModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Returns the splittable group modifiers of a compound item template, with the same
		/// argument rules and projection as GetCommonGroupModifiers.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_splittable_group_modifiers", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetSplittableGroupModifiers from plugin “{0}” with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})", plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, traceLogMessageId));
			if (compoundItemTemplate == null)
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			var compoundItemTemplateFront = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing()) {
				var dataProjector = new Data.Projector();
				// As with common group modifiers, priceCategoryFront is passed into each
				// projection, and it may be null.
				var result = GetSplittableGroupModifiers(compoundItemTemplateFront, priceCategoryFront).Select(groupChoiceBinding => dataProjector.CreateFrom(groupChoiceBinding, priceCategoryFront)).ToList();
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetSplittableGroupModifiers from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to check or convert. The internal menu object is
		/// returned unchanged.
		/// </summary>
		HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu() {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_hierarchical_menu", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetHierarchicalMenu from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			using (PreventDisposing()) {
				// Besides the optional trace lines, this call also writes a debug line naming the
				// plugin, inside the scope.
				Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
				var result = GetHierarchicalMenu();
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetHierarchicalMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// restaurantSection is required. dayOfWeek is an enum and is passed through without a
		/// range check, so any integer cast to DayOfWeek reaches the internal call.
		/// </summary>
		IReadOnlyList<IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_quick_menu", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetQuickMenu from plugin “{0}” with argument(s) restaurantSection=\"{1}\" dayOfWeek=\"{2}\" ({3})", plugin.Name, restaurantSection?.Id, dayOfWeek, traceLogMessageId));
			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));
			var restaurantSectionFront = GetRestaurantSectionSource(restaurantSection);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
				// The internal result is returned directly, with no projection step like the one
				// in the modifier methods.
				var result = GetQuickMenu(restaurantSectionFront, dayOfWeek);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetQuickMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Returns the menu image bytes of a product; product is required.
		/// </summary>
		Byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_menu_image", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method TryGetProductMenuImage from plugin “{0}” with argument(s) product=\"{1}\" ({2})", plugin.Name, product?.Id, traceLogMessageId));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productFront = GetProductSource(product);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
				var result = GetProductMenuImage(productFront);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method TryGetProductMenuImage from plugin “{0}” with {1} ({2})", plugin.Name, result, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Returns the menu image bytes of a product group; productGroup is required.
		/// </summary>
		Byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_product_group_menu_image", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method TryGetProductGroupMenuImage from plugin “{0}” with argument(s) productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, traceLogMessageId));
			if (productGroup == null)
				throw new ArgumentNullException(nameof(productGroup));
			var productGroupFront = GetProductGroupSource(productGroup);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
				// This calls the same internal method name as TryGetProductMenuImage, and the
				// variant that runs is chosen by the type of productGroupFront.
				var result = GetProductMenuImage(productGroupFront);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method TryGetProductGroupMenuImage from plugin “{0}” with {1} ({2})", plugin.Name, result, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// Returns the remaining amount, and an optional date after which the item is available,
		/// keyed by product and size. Unlike most methods here, it writes no debug line.
		/// </summary>
		Dictionary<ProductAndSize, (decimal remainingAmount, DateTime? availableAfterDate)> IOperationServiceInternal.GetStopListProductsRemainingAmounts() {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_stop_list_products_remaining_amounts", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method GetStopListProductsRemainingAmounts from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			using (PreventDisposing()) {
				var result = GetStopListProductsRemainingAmounts();
				if(traceLogEnabled)
					Log.Trace(string.Format("End method GetStopListProductsRemainingAmounts from plugin “{0}” with {1} ({2})", plugin.Name, result, traceLogMessageId));
				return result;
			}
		}

		/// <summary>
		/// credentials is the only argument and it is required. The start trace deliberately lists
		/// no argument values for it.
		/// </summary>
		void IOperationServiceInternal.ClearStopList(ICredentials credentials) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.clear_stop_list", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method ClearStopList from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing()) {
				// The user is resolved from the credentials inside the PreventDisposing scope,
				// whereas API-object conversions in the other methods happen before the scope
				// opens.
				var userFront = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", plugin.Name);
				ClearStopList(userFront);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method ClearStopList from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			}
		}

		/// <summary>
		/// product and credentials are required, and productSize may be null. credentials is
		/// checked first, so when both are null the exception names credentials. For example, a
		/// call with (null, null, null) throws for credentials.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.remove_product_from_stop_list", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method RemoveProductFromStopList from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})", plugin.Name, product?.Id, productSize?.Id, traceLogMessageId));
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productFront = GetProductSource(product);
			// A missing size stays null instead of being converted, and the internal call receives
			// that null.
			var sizeFront = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing()) {
				var userFront = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", plugin.Name);
				RemoveProductFromStopList(userFront, productFront, sizeFront);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method RemoveProductFromStopList from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			}
		}

		/// <summary>
		/// Removes a batch of product and size pairs in one call. Only the list itself and the
		/// credentials are checked here, and an empty list passes validation.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<(IProduct product, IProductSize productSize)> productsWithSizes, ICredentials credentials) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.remove_products_from_stop_list", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			// The start trace logs only the item count, or the text "null" when the list is
			// missing, before the null check throws.
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method RemoveProductsFromStopList from plugin “{0}” with argument(s) productsWithSizes within {1} items ({2})", plugin.Name, (productsWithSizes != null ? productsWithSizes.Count().ToString() : "null"), traceLogMessageId));
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (productsWithSizes == null)
				throw new ArgumentNullException(nameof(productsWithSizes));
			using (PreventDisposing()) {
				var userFront = GetUser(credentials);
				// The pairs are handed over as API objects, with no per-item conversion or null
				// check here, unlike RemoveProductFromStopList. A pair with a null product
				// therefore reaches the internal method unchanged. No debug line is written for
				// this call.
				RemoveProductsFromStopList(userFront, productsWithSizes);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method RemoveProductsFromStopList from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			}
		}

		/// <summary>
		/// Sets the stop-list remaining amount for a product and an optional size. amount is not
		/// checked here, so zero or negative decimals go straight through.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials) {
			var traceLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var traceLogMessageId = traceLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.set_stop_list_product_remaining_amount", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
			if(traceLogEnabled)
				Log.Trace(string.Format("Start method SetStopListProductRemainingAmount from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" amount=\"{3}\" ({4})", plugin.Name, product?.Id, productSize?.Id, amount, traceLogMessageId));
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productFront = GetProductSource(product);
			var sizeFront = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing()) {
				var userFront = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", plugin.Name);
				// The order is the same as in RemoveProductFromStopList: the user is resolved
				// first, then the debug line is written, then the internal change runs, all inside
				// the scope.
				SetStopListProductRemainingAmount(userFront, productFront, sizeFront, amount);
				if(traceLogEnabled)
					Log.Trace(string.Format("End method SetStopListProductRemainingAmount from plugin “{0}” ({1})", plugin.Name, traceLogMessageId));
			}
		}
	}
}
