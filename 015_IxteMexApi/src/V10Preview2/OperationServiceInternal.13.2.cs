/*
 * Explicit implementations of IOperationServiceInternal for the V10Preview2 API, through which a
 * plugin reads menus, menu images, stop-list state and prices, and changes the stop list. Every
 * method starts the same way: it creates a per-call Guid, records a metric tagged with the API
 * version and the plugin's name and version, and writes a start trace. Most methods then reject
 * required null arguments and convert the API objects into source objects with the Get*Source
 * helpers. The work itself runs inside a PreventDisposing scope, where a same-named private
 * overload (or GetProductMenuImage) is called and an end trace with the same Guid is written.
 * Methods that take credentials resolve the user with GetUser inside that scope, after the
 * conversions. The shared plugin field supplies the name and version for every metric and log
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns the inner overload's group modifiers, each projected by one Data.Projector
		/// created for this call. The same resolved price category is handed to the lookup and to
		/// every projection. A null priceCategory is allowed and is passed on as null on both
		/// paths.
		/// </summary>
		IReadOnlyList<IGroupModifier>
		IOperationServiceInternal.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) {
			// The Guid only ties this call's start and end trace lines together; the same pattern
			// appears in every method below.
			Guid id = Guid.NewGuid();
			// The metric is recorded before any argument check, so calls that end in
			// ArgumentNullException are still counted.
			BrarovoMetrics.RecordWithTags("GetSplittableGroupModifiers", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			// The ?. operators let the start trace be written even for null arguments, which are
			// rejected just after. A rejected call therefore leaves a start line but no end line.
			Log.Trace(
				"Start method GetSplittableGroupModifiers from plugin “{0}” " +
				"with argument(s) compoundItemTemplate=\"{1}\" priceCategory=\"{2}\" ({3})",
				plugin.Name, compoundItemTemplate?.Id, priceCategory?.Id, id);

			// compoundItemTemplate is required; priceCategory is optional.
			if (compoundItemTemplate == null) {
				throw new ArgumentNullException("compoundItemTemplate");
			}

			// Both conversions run before the PreventDisposing scope is entered; only the lookup
			// and projection run inside it.
			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategoryFront =
				priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			// ToList forces the lazy Select to run in full while the PreventDisposing scope is
			// still open. Without it, projection would happen later, when the caller enumerates
			// the result.
			using (PreventDisposing()) {
				var projector = new Data.Projector();
				var result =
					GetSplittableGroupModifiers(compoundItemTemplateSource, priceCategoryFront)
						.Select(e => projector.CreateFrom(e, priceCategoryFront))
						.ToList();
				// The end trace is reached only on success; an exception from the lookup or
				// projection skips it.
				Log.Trace("End method GetSplittableGroupModifiers from plugin “{0}” with {1} items ({2})",
				          plugin.Name, result.Count, id);
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments, so there is nothing to validate or convert; the call goes straight
		/// to the private overload.
		/// </summary>
		HierarchicalMenu IOperationServiceInternal.GetHierarchicalMenu() {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetHierarchicalMenu", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace("Start method GetHierarchicalMenu from plugin “{0}” ({1})", plugin.Name, id);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetHierarchicalMenu operation", plugin.Name);
				var result = GetHierarchicalMenu();
				// The result is formatted into the trace through its ToString.
				Log.Trace("End method GetHierarchicalMenu from plugin “{0}” with {1} ({2})",
				          plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// restaurantSection is required and converted; dayOfWeek is a value type and is passed
		/// through unchanged.
		/// </summary>
		IReadOnlyList<IQuickMenuPage>
		IOperationServiceInternal.GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetQuickMenu", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method GetQuickMenu from plugin “{0}” with argument(s) restaurantSection=\"{1}\" dayOfWeek=\"{2}\" ({3})",
				plugin.Name, restaurantSection?.Id, dayOfWeek, id);

			if (restaurantSection == null) {
				throw new ArgumentNullException("restaurantSection");
			}
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
				var result = GetQuickMenu(restaurantSectionSource, dayOfWeek);
				Log.Trace("End method GetQuickMenu from plugin “{0}” with {1} ({2})", plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// Although named Try, this method throws ArgumentNullException when product is null.
		/// Otherwise it returns GetProductMenuImage's byte array unchanged.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductMenuImage(IProduct product) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetProductMenuImage", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method TryGetProductMenuImage from plugin “{0}” with argument(s) product=\"{1}\" ({2})",
				plugin.Name, product?.Id, id);

			if (product == null) {
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
				var result = GetProductMenuImage(productSource);
				// Formatting a byte[] into the trace writes its type name, not its contents.
				Log.Trace("End method TryGetProductMenuImage from plugin “{0}” with {1} ({2})",
				          plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// Mirrors TryGetProductMenuImage but passes the converted group to the same
		/// GetProductMenuImage call.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(IProductGroup productGroup) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetProductGroupMenuImage", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method TryGetProductGroupMenuImage from plugin “{0}” with argument(s) productGroup=\"{1}\" ({2})",
				plugin.Name, productGroup?.Id, id);

			if (productGroup == null) {
				throw new ArgumentNullException("productGroup");
			}
			var productGroupSource = GetProductGroupSource(productGroup);

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
				var result = GetProductMenuImage(productGroupSource);
				Log.Trace("End method TryGetProductGroupMenuImage from plugin “{0}” with {1} ({2})",
				          plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// Passes the inner result through untouched: a map from ProductAndSize to a pair of a
		/// decimal and an optional DateTime. There are no arguments, so there is no validation.
		/// </summary>
		Dictionary<ProductAndSize, (decimal, DateTime?)>
		IOperationServiceInternal.GetStopListProductsRemainingAmounts() {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetStopListProductsRemainingAmounts", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace("Start method GetStopListProductsRemainingAmounts from plugin “{0}” ({1})", plugin.Name, id);

			using (PreventDisposing()) {
				Dictionary<ProductAndSize, (decimal, DateTime?)> result = GetStopListProductsRemainingAmounts();
				// The dictionary is formatted by ToString, so the trace shows its type, not its
				// entries.
				Log.Trace("End method GetStopListProductsRemainingAmounts from plugin “{0}” with {1} ({2})",
				          plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// Clears the stop list on behalf of the user behind the given credentials; only
		/// credentials are required.
		/// </summary>
		void IOperationServiceInternal.ClearStopList(ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ClearStopList", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace("Start method ClearStopList from plugin “{0}” ({1})", plugin.Name, id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}

			using (PreventDisposing()) {
				// The user is resolved inside the scope, so a failure in GetUser happens after the
				// scope has been entered.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", plugin.Name);
				ClearStopList(userSource);
				Log.Trace("End method ClearStopList from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// credentials is checked before product. If both are null, the exception names
		/// "credentials". productSize is optional and forwarded as null when absent.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList(IProduct product,
		                                                         IProductSize productSize,
		                                                         ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RemoveProductFromStopList", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method RemoveProductFromStopList from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
				plugin.Name, product?.Id, productSize?.Id, id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			// Product and size are converted before the scope opens and before the user is
			// resolved, so a conversion failure happens before GetUser runs.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", plugin.Name);
				RemoveProductFromStopList(userSource, productSource, productSizeSource);
				Log.Trace("End method RemoveProductFromStopList from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// Batch form of removal. The list is handed to the inner overload as is, without the
		/// per-item conversion the single-item methods do here. An empty list passes both checks.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(
			IReadOnlyList<(IProduct product, IProductSize productSize)> productsWithSizes,
			ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RemoveProductsFromStopList", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			// The item count is only for the trace. A null list is logged as "null" before it is
			// rejected below.
			Log.Trace(
				"Start method RemoveProductsFromStopList from plugin “{0}” with argument(s) productsWithSizes within {1} items ({2})",
				plugin.Name, productsWithSizes == null ? ("null") : productsWithSizes.Count().ToString(), id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (productsWithSizes == null) {
				throw new ArgumentNullException("productsWithSizes");
			}

			// Unlike the single-item methods, the batch methods write no debug line before the
			// call.
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				RemoveProductsFromStopList(userSource, productsWithSizes);
				Log.Trace("End method RemoveProductsFromStopList from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// amount is not range-checked here. Any decimal, including zero or a negative value, goes
		/// on to the inner overload together with the converted product, the optional size and the
		/// resolved user.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product,
		                                                                 IProductSize productSize,
		                                                                 decimal amount,
		                                                                 ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("SetStopListProductRemainingAmount", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method SetStopListProductRemainingAmount from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" amount=\"{3}\" ({4})",
				plugin.Name, product?.Id, productSize?.Id, amount, id);

			// Same order as the other stop-list writers: credentials, then product, then the
			// optional size.
			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", plugin.Name);
				SetStopListProductRemainingAmount(userSource, productSource, productSizeSource, amount);
				Log.Trace("End method SetStopListProductRemainingAmount from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// Batch form of setting remaining amounts. Each tuple carries a product, an optional size
		/// and an amount, and the list is forwarded unconverted once credentials and the list
		/// itself are non-null.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(
			IReadOnlyList<(IProduct product, IProductSize productSize, decimal remainingAmount)> stopListItems,
			ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("SetStopListProductsRemainingAmounts", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			// Logs the item count, or "null" for a missing list, before the null checks run.
			Log.Trace(
				"Start method SetStopListProductsRemainingAmounts from plugin “{0}” with argument(s) stopListItems within {1} items ({2})",
				plugin.Name, stopListItems == null ? ("null") : stopListItems.Count().ToString(), id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (stopListItems == null) {
				throw new ArgumentNullException("stopListItems");
			}

			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				SetStopListProductsRemainingAmounts(userSource, stopListItems);
				Log.Trace("End method SetStopListProductsRemainingAmounts from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// Single-item add. Its validation and conversion match RemoveProductFromStopList, and only
		/// the inner call differs.
		/// </summary>
		void IOperationServiceInternal.AddProductToStopList(IProduct product,
		                                                    IProductSize productSize,
		                                                    ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddProductToStopList", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method AddProductToStopList from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
				plugin.Name, product?.Id, productSize?.Id, id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			// A null productSize skips GetProductSizeSource, so the inner call receives a null
			// size.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", plugin.Name);
				AddProductToStopList(userSource, productSource, productSizeSource);
				Log.Trace("End method AddProductToStopList from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// Batch add, shaped like RemoveProductsFromStopList: credentials, then the list, then the
		/// user is resolved and the whole list is passed on.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(
			IReadOnlyList<(IProduct product, IProductSize productSize)> stopListItems,
			ICredentials credentials) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("AddProductsToStopList", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method AddProductsToStopList from plugin “{0}” with argument(s) stopListItems within {1} items ({2})",
				plugin.Name, stopListItems == null ? ("null") : stopListItems.Count().ToString(), id);

			if (credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (stopListItems == null) {
				throw new ArgumentNullException("stopListItems");
			}

			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				AddProductsToStopList(userSource, stopListItems);
				Log.Trace("End method AddProductsToStopList from plugin “{0}” ({1})", plugin.Name, id);
			}
		}

		/// <summary>
		/// Read-only query that takes no credentials. Only product is required, and the inner
		/// overload's bool is returned as is.
		/// </summary>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product,
		                                                                  IProductSize productSize) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("IsStopListProductSellingRestricted", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method IsStopListProductSellingRestricted from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
				plugin.Name, product?.Id, productSize?.Id, id);

			if (product == null) {
				throw new ArgumentNullException("product");
			}
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", plugin.Name);
				// The boolean is traced and then returned unchanged.
				bool result = IsStopListProductSellingRestricted(productSource, productSizeSource);
				Log.Trace("End method IsStopListProductSellingRestricted from plugin “{0}” with {1} ({2})",
				          plugin.Name, result, id);
				return result;
			}
		}

		/// <summary>
		/// Returns the inner overload's price for the product at pricingTime. Size and price
		/// category are optional and become null sources when absent. pricingTime is forwarded
		/// without adjustment.
		/// </summary>
		decimal IOperationServiceInternal.GetPrice(IProduct product,
		                                           IProductSize productSize,
		                                           IPriceCategory priceCategory,
		                                           DateTime pricingTime) {
			Guid id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetPrice", new Dictionary<string, object> {
				{"ApiVersion", "V10Preview2"},
				{"Plugin.name", plugin.Name},
				{"Plugin.version", plugin.Version},
			});
			Log.Trace(
				"Start method GetPrice from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" priceCategory=\"{3}\" pricingTime=\"{4}\" ({5})",
				plugin.Name, product?.Id, productSize?.Id, priceCategory?.Id, pricingTime, id);

			// All three conversions run before the scope opens; the two optional ones are skipped
			// when their argument is null.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing()) {
				// The decimal is traced and returned unchanged, with no rounding at this layer.
				decimal result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
				Log.Trace("End method GetPrice from plugin “{0}” with {1} ({2})", plugin.Name, result, id);
				return result;
			}
		}
	}
}
