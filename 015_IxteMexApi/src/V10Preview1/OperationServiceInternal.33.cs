/*
 * Implements the V10Preview1 plugin-facing stop-list, pricing, menu and street operations by
 * forwarding each call to a same-named method that takes converted arguments. Every method runs
 * the same sequence. It records a usage metric tagged with the API version and the calling
 * plugin's name and version, then writes an optional trace line with a per-call id. It then checks
 * required arguments and converts plugin-side objects through the Get*Source helpers. Finally,
 * inside a PreventDisposing() scope, it resolves the user from credentials where needed and runs
 * the operation. The metric is recorded before validation, so calls that then throw are still
 * counted.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;
using Services = Brarovo.CashServer.Services;
using Services_Stops = Brarovo.CashServer.Services.Stops;
using Services_Migration = Brarovo.CashServer.Services.Migration;
using IClientProduct = Brarovo.CashServer.Services.Data.IProduct;
using IClientProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IClientRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <summary>
	/// Предоставляет доступ к сервисам выполнения операций. Служебный объект.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Остальные методы

		/// <summary>
		/// Takes a product off the stop list for the user named by credentials; productSize is
		/// optional and a null size is passed through as null.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials)
		{
			// The trace flag is read once so the start and end traces of one call agree; a GUID is
			// created only when tracing is on, and it tags both lines so they can be paired in a
			// shared log.
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.remove_product_from_stop_list";
            // The metric is written before any argument check, so a call that fails with
            // ArgumentNullException still counts as a call.
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );

			if (log)
			{
				// Ids are read through null checks because this trace runs before validation; a
				// null argument is formatted as an empty value instead of throwing here.
				Log.Trace(String.Format("Start method RemoveProductFromStopList from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					callId));
			}

			// Credentials are checked before product, so when both are null the exception names
			// credentials.
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// Products are converted before the PreventDisposing scope is entered, so a conversion
			// failure never enters the guarded section.
			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;

			// The using block ends the scope returned by PreventDisposing even if GetUser or the
			// operation throws.
			using (PreventDisposing())
			{
				// The user is resolved inside the guarded scope, just before the operation that
				// needs it.
				var source_user = GetUser(credentials);

    			Log.DebugFormat(
    				"Plugin “{0}” is calling RemoveProductFromStopList operation",
    				plugin.Name
    			);

				RemoveProductFromStopList(source_user, source_product, source_productSize);

				// The end trace is written only after the operation returns, so a start line whose
				// call id has no matching end line marks a call that threw.
				if (log)
				{
					Log.Trace("End method RemoveProductFromStopList from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Batch form of the removal; the list of product and size pairs is passed on as given,
		/// with no per-item null check or conversion in this method, and an empty list is forwarded
		/// unchanged.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> productsWithSizes, ICredentials credentials)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.remove_products_from_stop_list";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				// Only the item count is traced, not the individual ids, and the text "null"
				// stands in when the list is missing.
				Log.Trace(String.Format("Start method RemoveProductsFromStopList from plugin “{0}” with argument(s) productsWithSizes within {1} items ({2})",
					plugin.Name,
					(productsWithSizes == null) ? "null" : productsWithSizes.Count().ToString(),
					callId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (productsWithSizes == null)
			{
				throw new ArgumentNullException("productsWithSizes");
			}

			using (PreventDisposing())
			{
				var source_user = GetUser(credentials);

				// Unlike the single-item methods, the batch forms write no debug line before
				// delegating.
				RemoveProductsFromStopList(source_user, productsWithSizes);

				if (log)
				{
					Log.Trace("End method RemoveProductsFromStopList from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Sets how much of a product remains on the stop list; the amount is not range-checked
		/// here, so zero or negative values reach the operation as given.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.set_stop_list_product_remaining_amount";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				// The amount is formatted by String.Format with the current culture, so its
				// decimal separator in the trace depends on the host settings.
				Log.Trace(String.Format("Start method SetStopListProductRemainingAmount from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" amount=\"{3}\" ({4})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					amount,
					callId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// Same conversion order as the other single-item methods: product always, size only
			// when supplied.
			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing())
			{
				var source_user = GetUser(credentials);

    			Log.DebugFormat(
    				"Plugin “{0}” is calling SetStopListProductRemainingAmount operation",
    				plugin.Name
    			);

				SetStopListProductRemainingAmount(source_user, source_product, source_productSize, amount);

				if (log)
				{
					Log.Trace("End method SetStopListProductRemainingAmount from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Batch form of the remaining-amount update; each tuple carries product, size and amount,
		/// and the whole list goes to the operation unconverted.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<(IProduct, IProductSize, Decimal)> stopListItems, ICredentials credentials)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.set_stop_list_products_remaining_amounts";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method SetStopListProductsRemainingAmounts from plugin “{0}” with argument(s) stopListItems within {1} items ({2})",
					plugin.Name,
					(stopListItems == null) ? "null" : stopListItems.Count().ToString(),
					callId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			// Only the list itself is checked for null; credentials are checked first, as in every
			// method here that takes them.
			if (stopListItems == null)
			{
				throw new ArgumentNullException("stopListItems");
			}

			using (PreventDisposing())
			{
				var source_user = GetUser(credentials);

				SetStopListProductsRemainingAmounts(source_user, stopListItems);

				if (log)
				{
					Log.Trace("End method SetStopListProductsRemainingAmounts from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Puts a single product, optionally of one size, on the stop list for the user named by
		/// credentials.
		/// </summary>
		void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.add_product_to_stop_list";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method AddProductToStopList from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					callId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			// A null productSize skips GetProductSizeSource entirely rather than being converted.
			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing())
			{
				var source_user = GetUser(credentials);

    			Log.DebugFormat(
    				"Plugin “{0}” is calling AddProductToStopList operation",
    				plugin.Name
    			);

				AddProductToStopList(source_user, source_product, source_productSize);

				if (log)
				{
					Log.Trace("End method AddProductToStopList from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Batch form of adding to the stop list; tuples of product and optional size are forwarded
		/// as given.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<(IProduct, IProductSize)> stopListItems, ICredentials credentials)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.add_products_to_stop_list";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method AddProductsToStopList from plugin “{0}” with argument(s) stopListItems within {1} items ({2})",
					plugin.Name,
					(stopListItems == null) ? "null" : stopListItems.Count().ToString(),
					callId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (stopListItems == null)
			{
				throw new ArgumentNullException("stopListItems");
			}

			using (PreventDisposing())
			{
				var source_user = GetUser(credentials);

				AddProductsToStopList(source_user, stopListItems);

				if (log)
				{
					Log.Trace("End method AddProductsToStopList from plugin “" + plugin.Name + "” (" + callId + ")");
				}
			}
		}

		/// <summary>
		/// Asks whether selling a product, optionally of one size, is restricted by the stop list;
		/// it takes no credentials, so no user is resolved.
		/// </summary>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.is_stop_list_product_selling_restricted";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method IsStopListProductSellingRestricted from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" ({3})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					callId));
			}

			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;

			using (PreventDisposing())
			{
    			Log.DebugFormat(
    				"Plugin “{0}” is calling IsStopListProductSellingRestricted operation",
    				plugin.Name
    			);

    			// The result is traced and then returned from inside the using block, so the
    			// PreventDisposing scope ends only after the value is computed.
    			var result = IsStopListProductSellingRestricted(source_product, source_productSize);

				if (log)
				{
					Log.Trace(String.Format("End method IsStopListProductSellingRestricted from plugin “{0}” with {1} ({2})",
						plugin.Name,
						result,
						callId));
				}

                return result;
			}
		}

		/// <summary>
		/// Returns the price of a product for an optional size and price category at pricingTime;
		/// the time is passed through unchanged.
		/// </summary>
		decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.get_price";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method GetPrice from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" priceCategory=\"{3}\" pricingTime=\"{4}\" ({5})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					(priceCategory == null) ? (Guid?)null : priceCategory.Id,
					pricingTime,
					callId));
			}

			// Product has no explicit null check in this method, unlike the stop-list methods; it
			// goes straight to GetProductSource.
			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;
			// A null price category stays null instead of being converted.
			var source_priceCategory = (priceCategory != null) ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				// GetPrice needs no user, so nothing is resolved from credentials before it runs.
				var result = GetPrice(source_product, source_productSize, source_priceCategory, pricingTime);

				if (log)
				{
					Log.Trace(String.Format("End method GetPrice from plugin “{0}” with {1} ({2})",
						plugin.Name,
						result,
						callId));
				}

                return result;
			}
		}

		/// <summary>
		/// Reports whether a product is on the menu for a restaurant section, with optional size
		/// and price category, at pricingTime.
		/// </summary>
		bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime)
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.get_included_in_menu";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace(String.Format("Start method GetIncludedInMenu from plugin “{0}” with argument(s) product=\"{1}\" productSize=\"{2}\" restaurantSection=\"{3}\" priceCategory=\"{4}\" pricingTime=\"{5}\" ({6})",
					plugin.Name,
					(product == null) ? (Guid?)null : product.Id,
					(productSize == null) ? (Guid?)null : productSize.Id,
					(restaurantSection == null) ? (Guid?)null : restaurantSection.Id,
					(priceCategory == null) ? (Guid?)null : priceCategory.Id,
					pricingTime,
					callId));
			}

			// Of the object arguments only restaurantSection is checked for null, and the check
			// comes after the start trace, so a rejected call is still traced with an empty
			// section id.
			if (restaurantSection == null)
			{
				throw new ArgumentNullException("restaurantSection");
			}

			var source_product = GetProductSource(product);
			var source_productSize = (productSize != null) ? GetProductSizeSource(productSize) : null;
			// The section is converted unconditionally because the null check above guarantees it
			// is present.
			var source_restaurantSection = GetRestaurantSectionSource(restaurantSection);
			var source_priceCategory = (priceCategory != null) ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				var result = GetIncludedInMenu(source_product, source_productSize, source_restaurantSection, source_priceCategory, pricingTime);

				if (log)
				{
					Log.Trace(String.Format("End method GetIncludedInMenu from plugin “{0}” with {1} ({2})",
						plugin.Name,
						result,
						callId));
				}

                return result;
			}
		}

		/// <summary>
		/// Returns every street from Services.CommonEntities, each projected to the API street
		/// type.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.get_all_streets";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace("Start method GetAllStreets from plugin “" + plugin.Name + "” (" + callId + ")");
			}

			using (PreventDisposing())
			{
				// A new Projector is created for each call, so no projection state is shared
				// between calls.
				var projector = new Data.Projector();

				// ToList runs the projection inside the guarded scope and gives a list whose Count
				// the end trace can report.
				var result = Services.CommonEntities.GetAllStreets()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (log)
				{
					Log.TraceFormat(
						"End method GetAllStreets from plugin “{0}” with {1} items ({2})",
						plugin.Name, result.Count, callId);
				}

                return result;
			}
		}

		/// <summary>
		/// Same shape as GetAllStreets, but it reads Services.Streets.GetAllNotDeleted, so the
		/// result is the subset that call returns.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
		{
			var log = Log.IsTraceEnabled();
			var callId = log ? Guid.NewGuid().ToString() : String.Empty;

            var metric = "brarovo.api.get_active_streets";
            BrarovoMetrics.RecordWithTags(
                metric,
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10Preview1"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version}
                }
            );
            
			if (log)
			{
				Log.Trace("Start method GetActiveStreets from plugin “" + plugin.Name + "” (" + callId + ")");
			}

			using (PreventDisposing())
			{
				var projector = new Data.Projector();

				// Materialised with ToList before the scope ends, so the caller never enumerates
				// the service source after the guard is released.
				var result = Services.Streets.GetAllNotDeleted()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (log)
				{
					Log.TraceFormat(
						"End method GetActiveStreets from plugin “{0}” with {1} items ({2})",
						plugin.Name, result.Count, callId);
				}

                // The projected list is returned as IReadOnlyList, so the plugin gets read-only
                // access to it.
                return result;
			}
		}

		#endregion
	}
}
