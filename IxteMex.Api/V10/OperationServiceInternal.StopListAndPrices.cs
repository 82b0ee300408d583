using System.Linq;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10
{
	/// <summary>
	/// Представляет собой набор методов работы с стоп-листом.
	/// </summary>
	/// <remarks>
	/// Все <see cref="IOperationService"/> из плагинов с версией API V10 или более поздней имеют вышеупомянутый интерфейс.
	/// </remarks>
	internal sealed partial class OperationServiceInternal : global::IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Implementation of IOperationServiceInternal

		/// <summary>
		/// Удаляет все позиции из стоп-листа.
		/// </summary>
		/// <param name="credentials">Учетные данные текущего пользователя.</param>
		/// <exception cref="T:System.ArgumentNullException">Если credentials == null</exception>
		/// <exception cref="T:System.ArgumentException">Если идентификатор пользователя из credentials равен <see cref="F:System.Guid.Empty"/></exception>
		/// <exception cref="T:Brarovo.Framework.Security.AuthenticationException">Если пользователь не авторизован или undefined == true</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.DisconnectedOperationException">Если был выполнен метод <see cref="M:IxteMex.Api.Extensions.DisconnectableMarshalByRefObject.Disconnect"/></exception>
		void IOperationServiceInternal.ClearStopList(global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// The trace level is read once so the start and end trace lines of a call agree, even
			// if the logging configuration changes while the call runs.
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID only pairs the start and end trace lines of one call, so it is generated
			// only when tracing is on; otherwise it stays empty and appears in no log line.
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			// Metrics are recorded before any argument check, so calls that later throw on null
			// arguments, a bad user or a disconnect are counted too.
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.clear_stop_list",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			// This trace runs before validation, so it must not dereference any argument.
			if (logTrace)
				Log.Trace($"Start method ClearStopList from plugin “{plugin.Name}” ({operationGuid})");

			// Credentials are checked before entering the disposal guard, so a null argument fails
			// without touching the guarded state.
			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			// The guard keeps the service from being disposed while the stop list is being
			// changed; leaving it is the point after which disposal may go ahead.
			using (PreventDisposing())
			{
				// The user is resolved inside the guard, so authentication failures and
				// disconnects surface here and the stop list is left untouched.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(ClearStopList));
				ClearStopList(user);
				// The end trace is written only on success; an exception leaves a start line with
				// no matching end line for this GUID.
				if (logTrace)
					Log.Trace($"End method ClearStopList from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// Удаляет товар из стоп-листа.
		/// </summary>
		/// <param name="product">Торговая позиция. Не может равняться null.</param>
		/// <param name="productSize">Размер торговой позиции. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <param name="credentials">Учетные данные текущего пользователя.</param>
		/// <exception cref="T:System.ArgumentNullException">Если product == null или credentials == null</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.ApiException">Если был попытка удалить комбо-размер</exception>
		/// <exception cref="T:System.ArgumentException">Если идентификатор пользователя из credentials равен <see cref="F:System.Guid.Empty"/></exception>
		/// <exception cref="T:Brarovo.Framework.Security.AuthenticationException">Если пользователь не авторизован или undefined == true</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.DisconnectedOperationException">Если был выполнен метод <see cref="M:IxteMex.Api.Extensions.DisconnectableMarshalByRefObject.Disconnect"/></exception>
		void IOperationServiceInternal.RemoveProductFromStopList(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize, global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// Every public method in this class follows the same order: read the trace flag,
			// record metrics, write the start trace, validate, convert arguments, then do the work
			// inside the disposal guard.
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.remove_product_from_stop_list",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method RemoveProductFromStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({operationGuid})");

			// Credentials are checked before the product, so when both are null the exception
			// names credentials.
			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new global::System.ArgumentNullException(nameof(product));
			// Wrappers from the add-on are converted to their internal sources before entering the
			// guard, so lookup failures are thrown before any user check.
			var productSource = GetProductSource(product);
			// A null size is allowed and passed on as null, for products that have no sizes.
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RemoveProductFromStopList));
				RemoveProductFromStopList(user, productSource, productSizeSource);
				if (logTrace)
					Log.Trace($"End method RemoveProductFromStopList from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// The bulk removal takes the list as is; items are not converted or checked one by one
		/// here, so per-item rules rest with the internal overload.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(
			global::System.Collections.Generic.IReadOnlyList<(
				global::IxteMex.Api.Data.Assortment.IProduct,
				global::IxteMex.Api.Data.Assortment.IProductSize)> productsWithSizes,
			global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.remove_products_from_stop_list",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method RemoveProductsFromStopList from plugin “{plugin.Name}” with argument(s) productsWithSizes within {(productsWithSizes == null ? "null" : productsWithSizes.Count().ToString())} items ({operationGuid})");

			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			// A null list is rejected, but an empty list is passed through to the internal call.
			if (productsWithSizes == null)
				throw new global::System.ArgumentNullException(nameof(productsWithSizes));
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// Unlike the single-item variant, the bulk call writes no debug line naming the
				// add-on.
				RemoveProductsFromStopList(user, productsWithSizes);

				if (logTrace)
					Log.Trace($"End method RemoveProductsFromStopList from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// The amount is passed through unchecked here, so zero, negative or fractional values
		/// reach the internal overload unchanged.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize, decimal amount, global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.set_stop_list_product_remaining_amount",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method SetStopListProductRemainingAmount from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" amount=\"{amount}\" ({operationGuid})");

			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new global::System.ArgumentNullException(nameof(product));
			// Product and size are converted before the user is resolved, the same as in the add
			// and remove methods.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SetStopListProductRemainingAmount));
				SetStopListProductRemainingAmount(user, productSource, productSizeSource, amount);
				if (logTrace)
					Log.Trace($"End method SetStopListProductRemainingAmount from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// Each tuple holds a product, an optional size and the remaining amount; the list is
		/// handed on whole and its items are not checked here.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(
			global::System.Collections.Generic.IReadOnlyList<(
				global::IxteMex.Api.Data.Assortment.IProduct,
				global::IxteMex.Api.Data.Assortment.IProductSize,
				decimal)> stopListItems,
			global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.set_stop_list_products_remaining_amounts",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” with argument(s) stopListItems within {(stopListItems == null ? "null" : stopListItems.Count().ToString())} items ({operationGuid})");

			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			// A null list throws after the credentials check, so a call with both null reports
			// credentials.
			if (stopListItems == null)
				throw new global::System.ArgumentNullException(nameof(stopListItems));
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// Duplicate products in the list are not filtered here; how they combine depends
				// on the internal overload.
				SetStopListProductsRemainingAmounts(user, stopListItems);
				if (logTrace)
					Log.Trace($"End method SetStopListProductsRemainingAmounts from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// Добавляет продукт в стоп-лист.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="productSize">Размер продукта. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <param name="credentials">Учетные данные текущего пользователя.</param>
		/// <exception cref="T:System.ArgumentNullException">Если product == null или credentials == null</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.ApiException">Если product или productSize не найден</exception>
		/// <exception cref="T:System.ArgumentException">Если идентификатор пользователя из credentials равен <see cref="F:System.Guid.Empty"/></exception>
		/// <exception cref="T:Brarovo.Framework.Security.AuthenticationException">Если пользователь не авторизован или undefined == true</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.DisconnectedOperationException">Если был выполнен метод <see cref="M:IxteMex.Api.Extensions.DisconnectableMarshalByRefObject.Disconnect"/></exception>
		void IOperationServiceInternal.AddProductToStopList(global::IxteMex.Api.Data.Assortment.IProduct product, global::IxteMex.Api.Data.Assortment.IProductSize productSize,
			global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_product_to_stop_list",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method AddProductToStopList from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({operationGuid})");

			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new global::System.ArgumentNullException(nameof(product));
			// Lookup of product and size happens before the guard, so a missing product or size is
			// reported before the user is resolved.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddProductToStopList));
				// The resolved user, not the raw credentials, is what the internal overload
				// receives.
				AddProductToStopList(user, productSource, productSizeSource);
				if (logTrace)
					Log.Trace($"End method AddProductToStopList from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// The bulk add takes pairs of product and optional size and passes the list whole, with no
		/// debug line.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(
			global::System.Collections.Generic.IReadOnlyList<(
				global::IxteMex.Api.Data.Assortment.IProduct,
				global::IxteMex.Api.Data.Assortment.IProductSize)> stopListItems,
			global::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.add_products_to_stop_list",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method AddProductsToStopList from plugin “{plugin.Name}” with argument(s) stopListItems within {(stopListItems == null ? "null" : stopListItems.Count().ToString())} items ({operationGuid})");

			if (credentials == null)
				throw new global::System.ArgumentNullException(nameof(credentials));
			if (stopListItems == null)
				throw new global::System.ArgumentNullException(nameof(stopListItems));
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// An empty list reaches the internal call without a user-visible error.
				AddProductsToStopList(user, stopListItems);
				if (logTrace)
					Log.Trace($"End method AddProductsToStopList from plugin “{plugin.Name}” ({operationGuid})");
			}
		}

		/// <summary>
		/// Возвращает значение, указывающее, ограничено ли продажа товара наличием остатка в стоп-листе.
		/// </summary>
		/// <param name="product">Продукт.</param>
		/// <param name="productSize">Размер продукта. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <returns>Значение, указывающее, ограничено ли продажа товара наличием остатка в стоп-листе.</returns>
		/// <exception cref="T:System.ArgumentNullException">Если product == null</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.ApiException">Если product или productSize не найден</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.DisconnectedOperationException">Если был выполнен метод <see cref="M:IxteMex.Api.Extensions.DisconnectableMarshalByRefObject.Disconnect"/></exception>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize)
		{
			// This query takes no credentials, so it never resolves a user and cannot throw
			// authentication errors.
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.is_stop_list_product_selling_restricted",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" ({operationGuid})");

			// Only the product is checked for null; a null size is passed on for products without
			// sizes.
			if (product == null)
				throw new global::System.ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IsStopListProductSellingRestricted));
				// The result is computed inside the guard so the stop list cannot be disposed
				// while it is read.
				var result = IsStopListProductSellingRestricted(productSource, productSizeSource);
				if (logTrace)
					Log.Trace($"End method IsStopListProductSellingRestricted from plugin “{plugin.Name}” with {result} ({operationGuid})");
				return result;
			}
		}

		/// <summary>
		/// Вычисляет цену позиции меню.
		/// </summary>
		/// <param name="product">Позиция.</param>
		/// <param name="productSize">Размер цены. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <param name="priceCategory">Приоритетная ценовая категория. Может быть null.</param>
		/// <param name="pricingTime">Время определения цены.</param>
		/// <returns>Цена позиции.</returns>
		decimal IOperationServiceInternal.GetPrice(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize, global::IxteMex.Api.Data.Orders.IPriceCategory priceCategory, global::System.DateTime pricingTime)
		{
			// The price and menu queries below take no credentials and write no debug line, only
			// metrics and traces.
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_price",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method GetPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({operationGuid})");

			// The product is converted without a preceding null check in this method.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			// The price category is optional; null is passed on as a null source and the internal
			// overload chooses the category.
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				// The pricing time is passed through with its DateTimeKind unchanged.
				var result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
				if (logTrace)
					Log.Trace($"End method GetPrice from plugin “{plugin.Name}” with {result} ({operationGuid})");
				// Returning from inside the using block still releases the guard before the value
				// reaches the caller.
				return result;
			}
		}

		/// <summary>
		/// Возвращает значение, указывающее, включена ли позиция меню в меню.
		/// </summary>
		/// <param name="product">Позиция.</param>
		/// <param name="productSize">Размер цены. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <param name="restaurantSection">Кухня.</param>
		/// <param name="priceCategory">Приоритетная ценовая категория. Может быть null.</param>
		/// <param name="pricingTime">Время определения, включена ли позиция в меню.</param>
		/// <returns>Значение, указывающее, включена ли позиция меню в меню.</returns>
		bool IOperationServiceInternal.GetIncludedInMenu(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize, global::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection, global::IxteMex.Api.Data.Orders.IPriceCategory priceCategory,
			global::System.DateTime pricingTime)
		{
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_included_in_menu",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method GetIncludedInMenu from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" restaurantSection=\"{restaurantSection?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({operationGuid})");

			// The section is the only argument here with its own null check, and it runs before
			// any conversion, so a null section throws before the product lookup.
			if (restaurantSection == null)
				throw new global::System.ArgumentNullException(nameof(restaurantSection));
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			// The section is always converted, since it is required, while size and price category
			// are converted only when not null.
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				// Inclusion depends on the section, price category and time together, so the same
				// product can be included at one time or section and not at another.
				var result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
				if (logTrace)
					Log.Trace($"End method GetIncludedInMenu from plugin “{plugin.Name}” with {result} ({operationGuid})");
				return result;
			}
		}

		/// <summary>Вычисляет цену ингредиента комбо-позиции.</summary>
		/// <param name="product">Позиция.</param>
		/// <param name="productSize">Размер цены. Может быть null для обычных товаров, не содержащих размеров. Должен быть корректным и не равняться null для торговых позиций, содержащих размеры.</param>
		/// <param name="comboGroupId">Идентификатор группы комбо.</param>
		/// <param name="comboSize">Размер позиции комбо.</param>
		/// <param name="priceCategory">Приоритетная ценовая категория. Может быть null.</param>
		/// <param name="pricingTime">Время определения цены.</param>
		/// <returns>Цена ингредиента комбо-позиции.</returns>
		/// <exception cref="T:System.ArgumentException">Если идентификатор продукта пуст</exception>
		/// <exception cref="T:System.ArgumentException">Если идентификатор группы комбо пуст</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">Если <paramref name="pricingTime"/> не UTC и не Local и при этом <paramref name="pricingTime"/>.DateTimeKind не Unspecified</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.ApiException">Если product или productSize не найден или продукт(размер) не из комбо</exception>
		/// <exception cref="T:IxteMex.Api.Exceptions.DisconnectedOperationException">Если был выполнен метод <see cref="M:IxteMex.Api.Extensions.DisconnectableMarshalByRefObject.Disconnect"/></exception>
		decimal? IOperationServiceInternal.GetComboItemPrice(global::IxteMex.Api.Data.Assortment.IProduct product,
			global::IxteMex.Api.Data.Assortment.IProductSize productSize,
			global::System.Guid comboGroupId,
			global::IxteMex.Api.Data.Assortment.IProductSize comboSize,
			global::IxteMex.Api.Data.Orders.IPriceCategory priceCategory, global::System.DateTime pricingTime)
		{
			// The result is a nullable decimal, and the end trace prints an empty value when it is
			// null.
			var logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var operationGuid = logTrace ? System.Guid.NewGuid().ToString() : string.Empty;
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_combo_item_price",
				new System.Collections.Generic.Dictionary<string, object>
				{
					["brarovo.api_version"] = "V10",
					["brarovo.plugin.name"] = plugin.Name,
					["brarovo.plugin.version"] = plugin.Version
				});
			if (logTrace)
				Log.Trace($"Start method GetComboItemPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" comboGroupId=\"{comboGroupId}\" comboSize=\"{comboSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({operationGuid})");

			// The product is converted without a null check here; the documented exceptions cover
			// an empty product id and an empty combo group id.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize == null ? null : GetProductSizeSource(productSize);
			// The combo size is optional and converted the same way as the product size, through
			// the size lookup.
			var comboSizeSource = comboSize == null ? null : GetProductSizeSource(comboSize);
			var priceCategorySource = priceCategory == null ? null : GetPriceCategorySource(priceCategory);
			using (PreventDisposing())
			{
				// The combo group id is passed as is; validation of an empty id and of the pricing
				// time's DateTimeKind is left to the internal overload.
				var result = GetComboItemPrice(productSource, productSizeSource, comboGroupId, comboSizeSource, priceCategorySource, pricingTime);
				if (logTrace)
					Log.Trace($"End method GetComboItemPrice from plugin “{plugin.Name}” with {result} ({operationGuid})");
				// The nullable result is returned unchanged, so callers must handle null
				// separately from a zero price.
				return result;
			}
		}

		#endregion
	}
}
