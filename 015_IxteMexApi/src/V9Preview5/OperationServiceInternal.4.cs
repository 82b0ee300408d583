/*
 * Explicit implementations of IOperationServiceInternal that check a plugin's call and hand it to
 * the same-named internal methods of this partial class. Most members follow one sequence: a trace
 * log, null checks on required arguments, conversion of API objects into service-side source
 * objects, then work inside a PreventDisposing scope that resolves the user from credentials,
 * calls the internal method and logs the result. Entity results are converted back into API types
 * through a Projector and copied into a list before the scope closes. Several members check the
 * extensionPoint flags first and throw InvalidOperationException when the current event handler is
 * not allowed to make the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview5.Data;

namespace IxteMex.Api.V9Preview5
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal members

		/// <summary>
		/// Sets remaining amounts for several stop-list entries in one call; each tuple pairs a
		/// product, an optional size and the amount to record.
		/// </summary>
		void IOperationServiceInternal.SetStopListProductsRemainingAmounts(IReadOnlyList<(IProduct product, IProductSize productSize, decimal remainingAmount)> stopListItems, ICredentials credentials)
		{
			Log.Trace($"Start method SetStopListProductsRemainingAmounts with argument(s) stopListItems within {stopListItems.Count()} items ");

            // Credentials are checked before the item list, so a call with both arguments null
            // reports credentials.
            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (stopListItems == null)
				throw new ArgumentNullException(nameof(stopListItems));

			// The internal work runs while the PreventDisposing token is held; the using block
			// releases it on normal return and when an exception escapes.
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// The tuple list is passed on as received, with no per-item source conversion
				// here, unlike the single-product overload.
				SetStopListProductsRemainingAmounts(user, stopListItems);

				Log.Trace($"End method SetStopListProductsRemainingAmounts");
			}
		}

		/// <summary>
		/// Adds one product to the stop list; productSize may be null to mean the product as a
		/// whole.
		/// </summary>
		void IOperationServiceInternal.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials)
		{
			Log.Trace($"Start method AddProductToStopList with argument(s) product={product} productSize={productSize} ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			// Source conversion happens before the PreventDisposing scope is entered; a null size
			// is passed on as a null source rather than converted.
			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				// Records which plugin made the call, which lets stop-list changes in the logs be
				// traced to their caller.
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddProductToStopList));
				AddProductToStopList(user, productSource, productSizeSource);

				Log.Trace($"End method AddProductToStopList");
			}
		}

		/// <summary>
		/// Batch form of AddProductToStopList; the pairs reach the internal method unconverted, and
		/// any size in a pair is handled there.
		/// </summary>
		void IOperationServiceInternal.AddProductsToStopList(IReadOnlyList<(IProduct product, IProductSize productSize)> stopListItems, ICredentials credentials)
		{
			Log.Trace($"Start method AddProductsToStopList with argument(s) stopListItems within {stopListItems.Count()} items ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (stopListItems == null)
				throw new ArgumentNullException(nameof(stopListItems));

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				AddProductsToStopList(user, stopListItems);

				Log.Trace($"End method AddProductsToStopList");
			}
		}

		/// <summary>
		/// Needs no credentials and resolves no user; it only reports whether selling the product,
		/// or the given size of it, is restricted by the stop list.
		/// </summary>
		bool IOperationServiceInternal.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize)
		{
			Log.Trace($"Start method IsStopListProductSellingRestricted with argument(s) product={product} productSize={productSize} ");

            if (product == null)
				throw new ArgumentNullException(nameof(product));

			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IsStopListProductSellingRestricted));
				var result = IsStopListProductSellingRestricted(productSource, productSizeSource);

				Log.Trace($"End method IsStopListProductSellingRestricted with {result}");

				return result;
			}
		}

		/// <summary>
		/// Returns the price of a product at pricingTime; productSize and priceCategory are
		/// optional and become null sources when omitted.
		/// </summary>
		decimal IOperationServiceInternal.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			Log.Trace($"Start method GetPrice with argument(s) product={product} productSize={productSize} priceCategory={priceCategory} pricingTime={pricingTime} ");

			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var result = GetPrice(productSource, productSizeSource, priceCategorySource, pricingTime);

				Log.Trace($"End method GetPrice with {result}");

				return result;
			}
		}

		/// <summary>
		/// restaurantSection is the only argument checked for null here; product, size and price
		/// category are converted the same way as in GetPrice before the menu check runs.
		/// </summary>
		bool IOperationServiceInternal.GetIncludedInMenu(IProduct product, IProductSize productSize, IRestaurantSection restaurantSection, IPriceCategory priceCategory, DateTime pricingTime)
		{
			Log.Trace($"Start method GetIncludedInMenu with argument(s) product={product} productSize={productSize} restaurantSection={restaurantSection} priceCategory={priceCategory} pricingTime={pricingTime} ");

			if (restaurantSection == null)
				throw new ArgumentNullException(nameof(restaurantSection));

			var productSource = GetProductSource(product);
			var productSizeSource = productSize != null ? GetProductSizeSource(productSize) : null;
			var restaurantSectionSource = GetRestaurantSectionSource(restaurantSection);
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				var result = GetIncludedInMenu(productSource, productSizeSource, restaurantSectionSource, priceCategorySource, pricingTime);

				Log.Trace($"End method GetIncludedInMenu with {result}");

				return result;
			}
		}

		/// <summary>
		/// Returns every street known to the common entities service, with no filter applied here.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
		{
			Log.Trace($"Start method {nameof(IOperationService.GetAllStreets)}");

			using (PreventDisposing())
			{
				var projector = new Projector();
				// ToList runs inside the using block, so the deferred Select is fully enumerated
				// before the PreventDisposing token is released.
				var result = Services.CommonEntities.GetAllStreets().Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method {nameof(IOperationService.GetAllStreets)} with {result.Count} items");

				return result;
			}
		}

		/// <summary>
		/// Unlike GetAllStreets, this reads from the streets service and keeps only entries it
		/// reports as not deleted.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
		{
			Log.Trace($"Start method {nameof(IOperationService.GetActiveStreets)}");

			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = Services.Streets.GetAllNotDeleted().Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method {nameof(IOperationService.GetActiveStreets)} with {result.Count} items");

				return result;
			}
		}

		IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
		{
			// The cast to object gives both branches of the conditional a common type (string and
			// int share none), so a null list is logged as the text "null" and any other list as
			// its count.
			Log.Trace($"Start method {nameof(SearchStreets)} with argument(s) query={query} searchType={searchType} fields={fields} cities within {(cities == null ? "null" : (object)cities.Count()) } items ");

			if (query == null)
				throw new ArgumentNullException(nameof(query));

			// A null cities list stays null rather than becoming an empty list, which keeps "no
			// city filter" distinct from "filter on zero cities" for the internal search.
			List<CashServer.Services.Data.ICity> citySources = cities != null ? cities.Select(o => GetCitySource(o)).ToList() : null;
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = SearchStreets(query, searchType, fields, citySources).Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method {nameof(SearchStreets)} with {result.Count} items");

				return result;
			}
		}

		/// <summary>
		/// The API name says clients while the internal call is SearchCustomers; the user from
		/// credentials is passed to it along with the query, search type and fields.
		/// </summary>
		IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
		{
			Log.Trace($"Start method SearchClients with argument(s) query={query} searchType={searchType} fields={fields} ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (query == null)
				throw new ArgumentNullException(nameof(query));

			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
				var projector = new Projector();
				var result = SearchCustomers(user, query, searchType, fields).Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method SearchClients with {result.Count} items");

				return result;
			}
		}

		/// <summary>
		/// Lists the sizes that belong to a product scale, each projected into an API size object.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
		{
			Log.Trace($"Start method {nameof(GetProductScaleSizes)} with argument(s) productScale={productScale} ");

			if (productScale == null)
				throw new ArgumentNullException(nameof(productScale));

			var productScaleSource = GetProductScaleSource(productScale);
			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetProductScaleSizes(productScaleSource)
					.Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method {nameof(GetProductScaleSizes)} with {result.Count} items");

				return result;
			}
		}

		/// <summary>
		/// Converts the given delivery to its source form and projects each related delivery the
		/// internal call returns.
		/// </summary>
		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
		{
			Log.Trace($"Start method GetRelatedDeliveryOrders with argument(s) delivery={delivery} ");

            if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			var deliverySource = GetDeliveryOrderSource(delivery);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
				var projector = new Projector();
				var result = GetRelatedDeliveryOrders(deliverySource)
					.Select(e => projector.CreateFrom(e)).ToList();

				Log.Trace($"End method GetRelatedDeliveryOrders with {result.Count} items");

				return result;
			}
		}

		/// <summary>
		/// Commits the edits collected in the session under the user resolved from credentials and
		/// returns what the internal SubmitChanges reports as submitted.
		/// </summary>
		ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
		{
			Log.Trace($"Start method {nameof(OperationServiceInternal.SubmitChanges)} with argument(s) editSession={editSession} ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));

			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
				var result = SubmitChanges(user, editSession);

				Log.Trace($"End method {nameof(OperationServiceInternal.SubmitChanges)} with {result}");

				return result;
			}
		}


		IEditSession IOperationServiceInternal.CreateEditSession()
		{
			Log.Trace($"Start method CreateEditSession");

			// The call is allowed when no extension point is set, or when extensionPoint shares at
			// least one bit with ExtensionPointsMask; a handler whose flags all fall outside the
			// mask ANDs to zero and is rejected.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.ExtensionPointsMask) == 0)
			{
				throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CreateEditSession));
				// No credentials are needed to open a session; the user is only resolved later,
				// when SubmitChanges commits it.
				var result = CreateEditSession();

				Log.Trace($"End method CreateEditSession with {result}");

				return result;
			}
		}

		/// <summary>
		/// Both message and sender are required; timeout may be null and is passed through
		/// unchanged to the Impl method.
		/// </summary>
		void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			Log.Trace($"Start method {nameof(AddErrorMessage)} with argument(s) message={message} sender={sender} timeout={timeout} ");

            if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddErrorMessage));
				AddErrorMessageImpl(message, sender, timeout);

				Log.Trace($"End method {nameof(AddErrorMessage)}");
			}
		}

		/// <summary>
		/// Same checks and flow as AddErrorMessage, routed to the warning implementation.
		/// </summary>
		void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			Log.Trace($"Start method {nameof(AddWarningMessage)} with argument(s) message={message} sender={sender} timeout={timeout} ");

            if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (sender == null)
				throw new ArgumentNullException(nameof(sender));


			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddWarningMessage));
				AddWarningMessageImpl(message, sender, timeout);

				Log.Trace($"End method {nameof(AddWarningMessage)}");
			}
		}

		/// <summary>
		/// Same checks and flow as AddErrorMessage, routed to the notification implementation.
		/// </summary>
		void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
		{
			Log.Trace($"Start method {nameof(AddNotificationMessage)} with argument(s) message={message} sender={sender} timeout={timeout} ");

            if (message == null)
				throw new ArgumentNullException(nameof(message));
			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(AddNotificationMessage));
				AddNotificationMessageImpl(message, sender, timeout);

				Log.Trace($"End method {nameof(AddNotificationMessage)}");
			}
		}

		void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
		{
			Log.Trace($"Start method PrintOrderItems with argument(s) order={order} orderItems within {orderItems.Count()} items ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (orderItems == null)
				throw new ArgumentNullException(nameof(orderItems));

			// Printing is allowed only with no extension point set or with the Menu flag among the
			// current flags; for example, a handler whose flags lack Menu gets an
			// InvalidOperationException before any conversion or user lookup.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Menu) == 0)
			{
				throw new InvalidOperationException($"Method “PrintOrderItems” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintOrderItems));
				// Only the order is converted to its source form; the cooking items list is handed
				// to the internal method as received.
				PrintOrderItems(user, orderSource, orderItems);

				Log.Trace($"End method {nameof(PrintOrderItems)}");
			}
		}

		/// <summary>
		/// Uses the same Menu gate as PrintOrderItems; printerSelectionMode is passed on unchanged
		/// to choose the printer.
		/// </summary>
		void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
		{
			Log.Trace($"Start method {nameof(PrintBillCheque)} with argument(s) order={order} printerSelectionMode={printerSelectionMode} ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Menu) == 0)
			{
				throw new InvalidOperationException($"Method “{nameof(PrintBillCheque)}” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBillCheque));
				PrintBillCheque(user, orderSource, printerSelectionMode);

				Log.Trace($"End method {nameof(PrintBillCheque)}");
			}
		}

		/// <summary>
		/// Returns the string produced by the internal BillOrder for the order; tapeWidth is
		/// forwarded as given, with no range check here.
		/// </summary>
		string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
		{
			Log.Trace($"Start method {nameof(BillOrder)} with argument(s) order={order} tapeWidth={tapeWidth} ");

            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Menu) == 0)
			{
				throw new InvalidOperationException($"Method “{nameof(BillOrder)}” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(BillOrder));
				var result = BillOrder(user, orderSource, tapeWidth);

				Log.Trace($"End method {nameof(BillOrder)} with {result}");

				return result;
			}
		}

		/// <summary>
		/// Reverses billing for the order under the same Menu gate and user lookup as BillOrder,
		/// returning nothing.
		/// </summary>
		void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
		{
			Log.Trace($"Start method {nameof(CancelBill)} with argument(s) order={order} ");

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Menu) == 0)
			{
				throw new InvalidOperationException($"Method “{nameof(CancelBill)}” cannot be called using operation service of {extensionPoint} event handler.");
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelBill));
				CancelBill(user, orderSource);
				
				Log.Trace($"End method {nameof(CancelBill)}");
			}
		}
		#endregion
	}
}
