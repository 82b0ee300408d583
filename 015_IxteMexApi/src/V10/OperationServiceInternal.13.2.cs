/*
 * Each method here answers one IOperationServiceInternal call made by a plugin on API version V10,
 * and all of them follow the same sequence. A method creates a fresh correlation id and records a
 * metric tagged with the API version and the plugin's name and version. It writes a start trace,
 * rejects null required arguments, and turns API objects into source objects with the Get…Source
 * helpers. It then runs the same-named internal operation inside a PreventDisposing scope and
 * returns its result. The plugin field and Log are shared by all of them. An end trace is written
 * only when the operation returns without throwing.
 */
namespace IxteMex.Api.V10 
{
	#region 

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Brarovo.CashServer.Services.Data;

	using log4net;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.Log;
	using IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;
	using Brarovo.Telemetry;

	#endregion

	// ReSharper disable ArrangeThisQualifier
	// ReSharper disable PartialTypeWithSinglePart


	sealed internal partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Builds the quick menu pages for one restaurant section and weekday. restaurantSection is
		/// required, and dayOfWeek is passed through unchanged to the internal GetQuickMenu.
		/// </summary>
		IReadOnlyList<Api.Data.Assortment.IQuickMenuPage> IOperationServiceInternal.GetQuickMenu(Api.Data.Organization.Sections.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
		{
			// A new Guid per call appears only in the start and end trace lines. This lets
			// interleaved calls from several plugins be paired in the log.
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.GetQuickMenu), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			// The null-conditional ?.Id keeps this trace from throwing when restaurantSection is
			// null. The trace runs before the argument check, so a rejected call still leaves a
			// start line.
			Log.Trace($"Start method GetQuickMenu from plugin “{plugin.Name}” with argument(s) restaurantSection=\"{restaurantSection?.Id}\" dayOfWeek=\"{dayOfWeek}\" ({correlationId})");

			// The check comes after the metric and the trace, so calls that fail here are still
			// counted and traced.
			if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
			// The conversion happens outside the PreventDisposing scope, so an exception from it
			// leaves before that scope is entered.
			var restaurantSectionSrc = GetRestaurantSectionSource(restaurantSection);
			// The using block holds the PreventDisposing handle for the duration of the operation
			// and the end trace. It releases the handle when the block exits, including when the
			// operation throws.
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetQuickMenu operation", plugin.Name);
				var quickMenu = GetQuickMenu(restaurantSectionSrc, dayOfWeek);
				// This end trace is skipped if GetQuickMenu throws, so a start line with no
				// matching end line for the same correlation id marks a failed call.
				Log.Trace($"End method GetQuickMenu from plugin “{plugin.Name}” with {quickMenu} ({correlationId})");
				return quickMenu;
			}
		}

		/// <summary>
		/// Returns the menu image bytes for a product. product is required and is converted to its
		/// source object before the scope is entered.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductMenuImage(Api.Data.Assortment.IProduct product)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.TryGetProductMenuImage), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method TryGetProductMenuImage from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" ({correlationId})");

			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSrc = GetProductSource(product);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductMenuImage operation", plugin.Name);
				// The same helper name is called for product groups further down. The call is
				// resolved by the type of the source argument.
				var image = GetProductMenuImage(productSrc);
				// Interpolating a byte array writes its type name, not its contents. A null result
				// writes as an empty string.
				Log.Trace($"End method TryGetProductMenuImage from plugin “{plugin.Name}” with {image} ({correlationId})");
				return image;
			}
		}

		/// <summary>
		/// Mirrors TryGetProductMenuImage, but takes a product group. productGroup is required and
		/// is converted through GetProductGroupSource.
		/// </summary>
		byte[] IOperationServiceInternal.TryGetProductGroupMenuImage(Api.Data.Assortment.IProductGroup productGroup)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.TryGetProductGroupMenuImage), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with argument(s) productGroup=\"{productGroup?.Id}\" ({correlationId})");

			if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
			var productGroupSrc = GetProductGroupSource(productGroup);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetProductGroupMenuImage operation", plugin.Name);
				// This calls the same GetProductMenuImage name as the product variant, resolved
				// here by the type of productGroupSrc.
				var image = GetProductMenuImage(productGroupSrc);
				Log.Trace($"End method TryGetProductGroupMenuImage from plugin “{plugin.Name}” with {image} ({correlationId})");
				return image;
			}
		}

		/// <summary>
		/// Takes no arguments, so there is no validation and no debug line. The returned dictionary
		/// is keyed by product and size, and each value pairs the remaining amount with an optional
		/// accounting date.
		/// </summary>
		Dictionary<Api.Data.Assortment.ProductAndSize, (decimal amount, DateTime? documentAccountingDate)> IOperationServiceInternal.GetStopListProductsRemainingAmounts()
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.GetStopListProductsRemainingAmounts), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({correlationId})");

			using(PreventDisposing())
			{
				var result = GetStopListProductsRemainingAmounts();
				// Interpolating the dictionary logs the result of its ToString rather than its
				// entries.
				Log.Trace($"End method GetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with {result} ({correlationId})");
				return result;
			}
		}

		/// <summary>
		/// Empties the stop list on behalf of the user that the credentials resolve to. credentials
		/// is the only argument and is required.
		/// </summary>
		void IOperationServiceInternal.ClearStopList(Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.ClearStopList), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method ClearStopList from plugin “{plugin.Name}” ({correlationId})");

			// The argument check happens before the scope is entered, so a null value never
			// reaches GetUser.
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			using(PreventDisposing())
			{
				// The user is resolved inside the PreventDisposing scope, unlike the argument
				// conversions in sibling methods. A failure in GetUser therefore happens while the
				// scope is held.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", plugin.Name);
				ClearStopList(user);
				Log.Trace($"End method ClearStopList from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Removes one product from the stop list, optionally for a single size. credentials and
		/// product are required, and productSize may be null.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.RemoveProductFromStopList), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method RemoveProductFromStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({correlationId})");

			// credentials is checked before product, so when both are null the exception names
			// credentials.
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSrc = GetProductSource(product);
			// A null productSize is passed on as a null source instead of being rejected.
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", plugin.Name);
				RemoveProductFromStopList(user, productSrc, productSizeSrc);
				Log.Trace($"End method RemoveProductFromStopList from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Batch removal: the list of product and size pairs is forwarded as-is. No per-item
		/// conversion or null check happens in this method, and an empty list is passed through
		/// unchanged.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<(Api.Data.Assortment.IProduct, Api.Data.Assortment.IProductSize)> productsWithSizes, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.RemoveProductsFromStopList), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			// Count() runs only when the list is not null. For three items the trace reads "within
			// 3 items", and when the list is null the ?? "null" fallback prints "null".
			Log.Trace($"Start method RemoveProductsFromStopList from plugin “{plugin.Name}” with argument(s) productsWithSizes within {productsWithSizes?.Count().ToString() ?? "null"} items ({correlationId})");

			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			// credentials is checked first, so when both arguments are null the exception names
			// credentials.
			if (productsWithSizes == null) throw new ArgumentNullException(nameof(productsWithSizes));
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				// Unlike the single-item variants, the batch methods write no debug line before
				// the call.
				RemoveProductsFromStopList(user, productsWithSizes);
				Log.Trace($"End method RemoveProductsFromStopList from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Sets the remaining amount of one product, optionally for one size. The amount goes to
		/// the internal operation unchecked, so zero and negative values reach it as given.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize, decimal amount, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.SetStopListProductRemainingAmount), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method SetStopListProductRemainingAmount from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" amount=\"{amount}\" ({correlationId})");

			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSrc = GetProductSource(product);
			// productSize is optional here too, and null maps to a null source.
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", plugin.Name);
				// The arguments are passed in the order user, product, size, amount, which differs
				// from the parameter order of this method.
				SetStopListProductRemainingAmount(user, productSrc, productSizeSrc, amount);
				Log.Trace($"End method SetStopListProductRemainingAmount from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Batch form of the amount setter. Each tuple carries a product, an optional size and an
		/// amount, and the raw tuples are forwarded without per-item validation.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<(Api.Data.Assortment.IProduct, Api.Data.Assortment.IProductSize, decimal)> stopListItems, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.SetStopListProductsRemainingAmounts), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			// The count is logged in the same way as in the batch removal method: it prints "null"
			// when stopListItems is missing.
			Log.Trace($"Start method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with argument(s) stopListItems within {stopListItems?.Count().ToString() ?? "null"} items ({correlationId})");

			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				SetStopListProductsRemainingAmounts(user, stopListItems);
				Log.Trace($"End method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Adds one product, optionally limited to one size, to the stop list for the resolved
		/// user. The checks follow the single-item removal method: credentials first, then product.
		/// </summary>
		void IOperationServiceInternal.AddProductToStopList(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.AddProductToStopList), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method AddProductToStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({correlationId})");

			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSrc = GetProductSource(product);
			// A null productSize is forwarded as a null source.
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", plugin.Name);
				AddProductToStopList(user, productSrc, productSizeSrc);
				Log.Trace($"End method AddProductToStopList from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Batch add: the product and size pairs are forwarded unconverted. The checks on
		/// credentials and the list run first, and an empty list still goes through.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<(Api.Data.Assortment.IProduct, Api.Data.Assortment.IProductSize)> stopListItems, Api.Data.Security.ICredentials credentials)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.AddProductsToStopList), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method AddProductsToStopList from plugin “{plugin.Name}” with argument(s) stopListItems within {stopListItems?.Count().ToString() ?? "null"} items ({correlationId})");

			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (stopListItems == null) throw new ArgumentNullException(nameof(stopListItems));
			using(PreventDisposing())
			{
				var user = GetUser(credentials);
				// No debug line precedes this call, which matches the other batch methods.
				AddProductsToStopList(user, stopListItems);
				Log.Trace($"End method AddProductsToStopList from plugin “{plugin.Name}” ({correlationId})");
			}
		}

		/// <summary>
		/// Read-only query that needs no credentials and does not resolve a user. product is
		/// required and productSize is optional.
		/// </summary>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.IsStopListProductSellingRestricted), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({correlationId})");

			if (product == null) throw new ArgumentNullException(nameof(product));
			var productSrc = GetProductSource(product);
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", plugin.Name);
				// The boolean comes directly from the internal operation, and its value is written
				// into the end trace.
				var result = IsStopListProductSellingRestricted(productSrc, productSizeSrc);
				Log.Trace($"End method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with {result} ({correlationId})");
				return result;
			}
		}

		/// <summary>
		/// Returns the price of a product at pricingTime. productSize and priceCategory are
		/// optional, and each is converted only when present. pricingTime is forwarded unchanged.
		/// </summary>
		decimal IOperationServiceInternal.GetPrice(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize, Api.Data.Orders.IPriceCategory priceCategory, DateTime pricingTime)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.GetPrice), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method GetPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({correlationId})");

			var productSrc = GetProductSource(product);
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			// A null priceCategory becomes a null source, following the same pattern as
			// productSize.
			var priceCategorySrc = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using(PreventDisposing())
			{
				// No debug line is written before this call, and the price appears only in the end
				// trace.
				var price = GetPrice(productSrc, productSizeSrc, priceCategorySrc, pricingTime);
				Log.Trace($"End method GetPrice from plugin “{plugin.Name}” with {price} ({correlationId})");
				return price;
			}
		}

		/// <summary>
		/// Decides whether a product, optionally in a given size, is included in a section's menu
		/// at pricingTime. restaurantSection is required, and productSize and priceCategory are
		/// optional.
		/// </summary>
		bool IOperationServiceInternal.GetIncludedInMenu(Api.Data.Assortment.IProduct product, Api.Data.Assortment.IProductSize productSize, Api.Data.Organization.Sections.IRestaurantSection restaurantSection, Api.Data.Orders.IPriceCategory priceCategory, DateTime pricingTime)
		{
			var correlationId = Guid.NewGuid();
			{ BrarovoMetrics.RecordWithTags(nameof(BrarovoOperationService.GetIncludedInMenu), new Dictionary<string, object>{ { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } }); }
			Log.Trace($"Start method GetIncludedInMenu from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({correlationId})");

			// Only restaurantSection is checked explicitly before the conversions begin.
			if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));
			// The conversions run in parameter order, so when several of them fail, the first one
			// in that order raises the exception.
			var productSrc = GetProductSource(product);
			var productSizeSrc = productSize != null ? GetProductSizeSource(productSize) : null;
			var restaurantSectionSrc = GetRestaurantSectionSource(restaurantSection);
			var priceCategorySrc = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using(PreventDisposing())
			{
				// All converted sources, including any null optional ones, are passed in the same
				// order as the public parameters.
				var result = GetIncludedInMenu(productSrc, productSizeSrc, restaurantSectionSrc, priceCategorySrc, pricingTime);
				Log.Trace($"End method GetIncludedInMenu from plugin “{plugin.Name}” with {result} ({correlationId})");
				return result;
			}
		}



	}

	// ReSharper restore PartialTypeWithSinglePart
	// ReSharper restore ArrangeThisQualifier
}
