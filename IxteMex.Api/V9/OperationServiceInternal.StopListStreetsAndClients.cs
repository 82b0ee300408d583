/*
 * Exposes stop list, pricing, menu, street, client, product scale, delivery order, edit session
 * and error message operations to plugins through explicit IOperationServiceInternal
 * implementations. Every wrapper follows the same order: it records a metric tagged with API
 * version V9 and the plugin's name and version, writes a start trace, and throws
 * ArgumentNullException for required arguments. It then converts API objects into source objects
 * with the Get...Source helpers and enters a PreventDisposing scope. Inside that scope it resolves
 * the user from credentials where the operation needs one and calls the same-named private
 * overload. List results pass through a fresh Projector and are materialized before the scope
 * ends.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive.Disposables;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Search;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Api.V9.Data;
using IEditSession = IxteMexApiV9::IxteMex.Api.Editors.IEditSession;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Only credentials are required. A null value throws after the metric and start trace are
		/// recorded but before any user lookup. Otherwise the resolved user is passed to the
		/// private ClearStopList overload, which does the actual clearing.
		/// </summary>
		void IOperationServiceInternal.ClearStopList(ICredentials credentials)
		{
			// A new tag dictionary is built on every call. All methods in this file use the same
			// three tags, so calls can be grouped by API version and by plugin.
			BrarovoMetrics.RecordWithTags("ClearStopList", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace("Start method ClearStopList");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			
			// User resolution and the operation both run inside this scope. The using block
			// disposes the object returned by PreventDisposing whether the call returns normally
			// or throws.
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ClearStopList operation", plugin.Name);
				ClearStopList(userSource);
				Log.Trace("End method ClearStopList");
			}
		}
		
		/// <summary>
		/// The product is required, but productSize is optional. A null size skips
		/// GetProductSizeSource, and null is passed on as the size source.
		/// </summary>
		void IOperationServiceInternal.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("RemoveProductFromStopList", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RemoveProductFromStopList with argument(s) product={product} productSize={productSize} ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(product == null)
				throw new ArgumentNullException("product");
			
			// The conversions run before the PreventDisposing scope is entered. A failure while
			// converting the product or size therefore propagates without that scope ever being
			// opened.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling RemoveProductFromStopList operation", plugin.Name);
				RemoveProductFromStopList(userSource, productSource, productSizeSource);
				Log.Trace("End method RemoveProductFromStopList");
			}
		}
		
		/// <summary>
		/// This batch variant does not convert the pairs here; the list goes to the private
		/// overload as given. Unlike the single-item variant, it writes no DebugFormat line naming
		/// the plugin.
		/// </summary>
		void IOperationServiceInternal.RemoveProductsFromStopList(IReadOnlyList<(IProduct, IProductSize)> productsWithSizes, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("RemoveProductsFromStopList", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RemoveProductsFromStopList with argument(s) productsWithSizes within {productsWithSizes.Count()} items ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(productsWithSizes == null)
				throw new ArgumentNullException("productsWithSizes");
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				RemoveProductsFromStopList(userSource, productsWithSizes);
				Log.Trace("End method RemoveProductsFromStopList");
			}
		}
		
		/// <summary>
		/// The amount is not checked here, so any decimal, including zero or a negative value,
		/// reaches the private overload unchanged. The product is required and the size is
		/// optional, as in the other single-item stop list calls.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("SetStopListProductRemainingAmount", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method SetStopListProductRemainingAmount with argument(s) product={product} productSize={productSize} amount={amount} ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(product == null)
				throw new ArgumentNullException("product");
			
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SetStopListProductRemainingAmount operation", plugin.Name);
				SetStopListProductRemainingAmount(userSource, productSource, productSizeSource, amount);
				Log.Trace("End method SetStopListProductRemainingAmount");
			}
		}
		
		/// <summary>
		/// Takes (product, size, amount) triples and passes the whole list, unconverted, to the
		/// private overload. Only the credentials and the list itself are null-checked here.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<(IProduct, IProductSize, decimal)> stopListItems, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("SetStopListProductsRemainingAmounts", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method SetStopListProductsRemainingAmounts with argument(s) stopListItems within {stopListItems.Count()} items ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(stopListItems == null)
				throw new ArgumentNullException("stopListItems");
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				SetStopListProductsRemainingAmounts(userSource, stopListItems);
				Log.Trace("End method SetStopListProductsRemainingAmounts");
			}
		}
		
		/// <summary>
		/// Mirrors RemoveProductFromStopList. The product is required and the size is optional;
		/// both are converted before the scope and the user is resolved inside it.
		/// </summary>
		void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("AddProductToStopList", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddProductToStopList with argument(s) product={product} productSize={productSize} ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(product == null)
				throw new ArgumentNullException("product");
			
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AddProductToStopList operation", plugin.Name);
				AddProductToStopList(userSource, productSource, productSizeSource);
				Log.Trace("End method AddProductToStopList");
			}
		}
		
		/// <summary>
		/// Batch form of AddProductToStopList. The pairs are handed on unconverted, and no
		/// DebugFormat line is written.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<(IProduct, IProductSize)> stopListItems, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("AddProductsToStopList", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddProductsToStopList with argument(s) stopListItems within {stopListItems.Count()} items ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(stopListItems == null)
				throw new ArgumentNullException("stopListItems");
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				AddProductsToStopList(userSource, stopListItems);
				Log.Trace("End method AddProductsToStopList");
			}
		}
		
		/// <summary>
		/// This query takes no credentials, so no user is resolved. Only the product and optional
		/// size are converted and passed on.
		/// </summary>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
		{
			BrarovoMetrics.RecordWithTags("IsStopListProductSellingRestricted", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method IsStopListProductSellingRestricted with argument(s) product={product} productSize={productSize} ");
			if(product == null)
				throw new ArgumentNullException("product");
			
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsStopListProductSellingRestricted operation", plugin.Name);
				// The result is computed and logged inside the scope, and returned from within it.
				// The PreventDisposing object is disposed after the value has been obtained.
				var result = IsStopListProductSellingRestricted(productSource, productSizeSource);
				Log.Trace("End method IsStopListProductSellingRestricted with " + result);
				return result;
			}
		}
		
		/// <summary>
		/// The size and price category are optional; a null value for either skips its conversion
		/// and passes null. The pricing time is forwarded exactly as supplied.
		/// </summary>
		decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			BrarovoMetrics.RecordWithTags("GetPrice", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetPrice with argument(s) product={product} productSize={productSize} priceCategory={priceCategory} pricingTime={pricingTime} ");
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);
				Log.Trace("End method GetPrice with " + result);
				return result;
			}
		}
		
		/// <summary>
		/// The restaurant section is required and always converted. The size and price category are
		/// optional and follow the same null-passes-null rule as GetPrice.
		/// </summary>
		bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime)
		{
			BrarovoMetrics.RecordWithTags("GetIncludedInMenu", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetIncludedInMenu with argument(s) product={product} productSize={productSize} restaurantSection={restaurantSection} priceCategory={priceCategory} pricingTime={pricingTime} ");
			if(restaurantSection == null)
				throw new ArgumentNullException("restaurantSection");
			
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);
				Log.Trace("End method GetIncludedInMenu with " + result);
				return result;
			}
		}
		
		/// <summary>
		/// Reads every street from Services.CommonEntities. One Projector instance is shared across
		/// all the elements. ToList runs inside the scope, so projection finishes before the scope
		/// is disposed.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet> IOperationServiceInternal.GetAllStreets()
		{
			BrarovoMetrics.RecordWithTags("GetAllStreets", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace("Start method GetAllStreets");
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = Services.CommonEntities.GetAllStreets().Select(e =>
				{
					return projector.CreateFrom(e);
				}).ToList();
				Log.Trace("End method GetAllStreets with " + result.Count + " items");
				return result;
			}
		}
		
		/// <summary>
		/// Differs from GetAllStreets only in its source: it uses Services.Streets.GetAllNotDeleted
		/// instead of the common entities service.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet> IOperationServiceInternal.GetActiveStreets()
		{
			BrarovoMetrics.RecordWithTags("GetActiveStreets", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace("Start method GetActiveStreets");
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = Services.Streets.GetAllNotDeleted().Select(e =>
				{
					return projector.CreateFrom(e);
				}).ToList();
				Log.Trace("End method GetActiveStreets with " + result.Count + " items");
				return result;
			}
		}
		
		/// <summary>
		/// The query is required and the cities list is optional. A null list passes null to the
		/// search. A non-null list is converted element by element with GetCitySource into a new
		/// list before the scope is entered. An empty list stays an empty list rather than becoming
		/// null.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Brd.ICity> cities)
		{
			BrarovoMetrics.RecordWithTags("SearchStreets", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// The ternary keeps a null cities list from throwing while the trace message is built,
			// and logs it as "null".
			Log.Trace($"Start method SearchStreets with argument(s) query={query} searchType={searchType} fields={fields} cities within {(cities == null ? "null" : cities.Count().ToString())} items ");
			if(query == null)
				throw new ArgumentNullException("query");
			
			// For example, a list of two cities produces a two-element source list in the same
			// order, since Select preserves order.
			var citiesSource = cities != null ? cities.Select(GetCitySource).ToList() : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = SearchStreets(query, searchType, fields, citiesSource).Select(e =>
				{
					return projector.CreateFrom(e);
				}).ToList();
				Log.Trace("End method SearchStreets with " + result.Count + " items");
				return result;
			}
		}

		/// <summary>
		/// Both credentials and query are required, with credentials checked first. The resolved
		/// user is passed to SearchCustomers, and each result is projected into an IClient.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Brd.IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
		{
			BrarovoMetrics.RecordWithTags("SearchClients", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method SearchClients with argument(s) query={query} searchType={searchType} fields={fields} ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(query == null)
				throw new ArgumentNullException("query");
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
				var projector = new Projector();
				var result = SearchCustomers(userSource, query, searchType, fields).Select(e =>
				{
					return projector.CreateFrom(e);
				}).ToList();
				Log.Trace("End method SearchClients with " + result.Count + " items");
				return result;
			}
		}
		
		/// <summary>
		/// The scale is required and is converted before the scope. Each size returned for it is
		/// projected through a shared Projector.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal.GetProductScaleSizes(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductScale productScale)
		{
			BrarovoMetrics.RecordWithTags("GetProductScaleSizes", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetProductScaleSizes with argument(s) productScale={productScale} ");
			if(productScale == null)
				throw new ArgumentNullException("productScale");
			
			var productScaleSource = GetProductScaleSource(productScale);
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetProductScaleSizes(productScaleSource).Select(e =>
				{
					return projector.CreateFrom(e);
				}).ToList();
				Log.Trace("End method GetProductScaleSizes with " + result.Count + " items");
				return result;
			}
		}
		
		/// <summary>
		/// Each related order is projected with a default Maybe of customer entity, so the
		/// projector receives no customer for any of these orders.
		/// </summary>
		IReadOnlyList<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder delivery)
		{
			BrarovoMetrics.RecordWithTags("GetRelatedDeliveryOrders", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetRelatedDeliveryOrders with argument(s) delivery={delivery} ");
			if(delivery == null)
				throw new ArgumentNullException("delivery");
			
			var deliverySource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
				var projector = new Projector();
				var result = GetRelatedDeliveryOrders(deliverySource).Select(e =>
				{
					return projector.CreateFrom(e, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));
				}).ToList();
				Log.Trace("End method GetRelatedDeliveryOrders with " + result.Count + " items");
				return result;
			}
		}
		
		/// <summary>
		/// Credentials are checked before editSession, so if both are null the exception names
		/// credentials. The session is passed on to the private SubmitChanges together with the
		/// resolved user.
		/// </summary>
		ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags("SubmitChanges", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method SubmitChanges with argument(s) editSession={editSession} ");
			if(credentials == null)
				throw new ArgumentNullException("credentials");
			if(editSession == null)
				throw new ArgumentNullException("editSession");
			
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
				var result = SubmitChanges(userSource, editSession);
				Log.Trace("End method SubmitChanges with " + result);
				return result;
			}
		}
		
		/// <summary>
		/// Takes no credentials. Whether the call is allowed depends only on the extensionPoint
		/// field of this service instance, and the check runs before the PreventDisposing scope is
		/// entered.
		/// </summary>
		IEditSession IOperationServiceInternal.CreateEditSession()
		{
			BrarovoMetrics.RecordWithTags("CreateEditSession", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace("Start method CreateEditSession");
			
			
			// Throws when extensionPoint is not None and has no set bits other than 0x10, since
			// the mask 0xFFEF clears only that bit. For example, 0x10 & 0xFFEF = 0, so the call is
			// rejected. A value of 0x11 gives 0x01, so the call is allowed. None (the default
			// service) is never rejected.
			if((extensionPoint != ExtensionPoints.None) && (((long)extensionPoint & 0xFFEFL) == 0L))
				throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
				var result = CreateEditSession();
				Log.Trace("End method CreateEditSession with " + result);
				return result;
			}
		}
		
		/// <summary>
		/// Both message and sender are required; the nullable timeout is forwarded as given to
		/// AddErrorMessageImpl. No user is resolved for this operation.
		/// </summary>
		void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			BrarovoMetrics.RecordWithTags("AddErrorMessage", new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddErrorMessage with argument(s) message={message} sender={sender} timeout={timeout} ");
			if(message == null)
				throw new ArgumentNullException("message");
			if(sender == null)
				throw new ArgumentNullException("sender");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				AddErrorMessageImpl(message, sender, timeout);
				Log.Trace("End method AddErrorMessage");
			}
		}
	}
}
