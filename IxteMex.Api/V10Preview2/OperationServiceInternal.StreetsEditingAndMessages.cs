/*
 * Explicitly implements IOperationServiceInternal to give plugins V10Preview2 access to combo
 * pricing, street and client lookups, product scale sizes, related deliveries, edit sessions and
 * UI messages. Each method follows one pipeline. It decides once whether trace logging is on,
 * records a tagged metric with the API version and the calling plugin's name and version, and
 * writes a Start trace line. It then checks required arguments, converts plugin-side objects to
 * server-side sources where needed, runs the work inside a PreventDisposing scope and writes an
 * End trace line. List results are projected through a fresh Projector per call, and the plugin,
 * extensionPoint, Services and Log members are shared by all methods.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using AdvancedRpcLib.Extra;
using log4net;
using log4net.Core;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Authorization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Print;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.Search;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.Editors;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using Brarovo.Telemetry;
using SearchType = IxteMexApiV10::IxteMex.Api.Data.Search.SearchType;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(IOperationServiceInternal))]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Looks up the price of a product size within a combo group. Only product is always
		/// converted, through GetProductSource; productSize, comboSize and priceCategory are
		/// optional and stay null when not given. The converted sources go to the private
		/// GetComboItemPrice overload, and its nullable result is returned as is.
		/// </summary>
		decimal? IOperationServiceInternal.GetComboItemPrice(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			// Read once, so the Guid creation and the string interpolation below are skipped
			// entirely when trace level is off.
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			// Ties the Start and End trace lines of one call together; it stays empty when tracing
			// is off, since it is then never written.
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			// Recorded before any argument check, so calls that later throw on null arguments are
			// still counted.
			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_combo_item_price",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			// Each argument is read with ?., so a null reference logs as an empty Id instead of
			// throwing before validation runs.
			if (needToLog)
				Log.Trace($"Start method GetComboItemPrice from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" comboGroupId=\"{comboGroupId}\" comboSize=\"{comboSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({uniqueCallId})");

			var _product = GetProductSource(product);
			// A null optional argument skips conversion and reaches the private overload as null.
			var _productSize = productSize != null ? GetProductSizeSource(productSize) : null;
			var _comboSize = comboSize != null ? GetProductSizeSource(comboSize) : null;
			var _priceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			// The scope from PreventDisposing is disposed when the block exits, by return or by
			// exception; if the inner call throws, no End trace line is written for this
			// uniqueCallId.
			using (PreventDisposing())
			{
				// comboGroupId passes through unconverted, while the other arguments arrive as
				// server-side sources.
				var result = GetComboItemPrice(_product, _productSize, comboGroupId, _comboSize, _priceCategory, pricingTime);
				if (needToLog)
					Log.Trace($"End method GetComboItemPrice from plugin “{plugin.Name}” with {result} ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Mirrors GetComboItemPrice with the same argument conversion, but asks the private
		/// GetComboItemIncludedInMenu overload whether the combo item is in the menu; a null result
		/// passes straight back to the plugin.
		/// </summary>
		bool? IOperationServiceInternal.GetComboItemIncludedInMenu(IProduct product, IProductSize productSize, Guid comboGroupId, IProductSize comboSize, IPriceCategory priceCategory, DateTime pricingTime)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_combo_item_included_in_menu",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method GetComboItemIncludedInMenu from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" productSize=\"{productSize?.Id}\" comboGroupId=\"{comboGroupId}\" comboSize=\"{comboSize?.Id}\" priceCategory=\"{priceCategory?.Id}\" pricingTime=\"{pricingTime}\" ({uniqueCallId})");

			var _product = GetProductSource(product);
			var _productSize = productSize != null ? GetProductSizeSource(productSize) : null;
			var _comboSize = comboSize != null ? GetProductSizeSource(comboSize) : null;
			var _priceCategory = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;

			using (PreventDisposing())
			{
				var result = GetComboItemIncludedInMenu(_product, _productSize, comboGroupId, _comboSize, _priceCategory, pricingTime);
				if (needToLog)
					Log.Trace($"End method GetComboItemIncludedInMenu from plugin “{plugin.Name}” with {result} ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Returns the streets from Services.CommonEntities.GetAllStreets, each projected to the
		/// plugin-facing IStreet.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetAllStreets()
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_all_streets",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method GetAllStreets from plugin “{plugin.Name}” ({uniqueCallId})");

			using (PreventDisposing())
			{
				// One Projector per call, shared by all items of this result.
				var projector = new Projector();
				// ToList forces the projection while the PreventDisposing scope is still held; a
				// lazy sequence returned past the block would only be enumerated after that scope
				// is disposed.
				var result = Services.CommonEntities
					.GetAllStreets()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (needToLog)
					Log.Trace($"End method GetAllStreets from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Same shape as GetAllStreets, but reads from Services.Streets.GetAllNotDeleted instead of
		/// CommonEntities.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.GetActiveStreets()
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_active_streets",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method GetActiveStreets from plugin “{plugin.Name}” ({uniqueCallId})");

			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = Services.Streets
					.GetAllNotDeleted()
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (needToLog)
					Log.Trace($"End method GetActiveStreets from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Searches streets by query text, search type and field set, optionally limited to the
		/// given cities. A null cities list reaches the private SearchStreets as null, while an
		/// empty list is passed on as an empty list.
		/// </summary>
		IReadOnlyList<IStreet> IOperationServiceInternal.SearchStreets(string query, SearchType searchType, StreetFields fields, IReadOnlyList<ICity> cities)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.search_streets",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			// The cities count prints "null" for a missing list, so the log tells an absent filter
			// from an empty one.
			if (needToLog)
				Log.Trace($"Start method SearchStreets from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" cities within {(cities == null ? "null" : cities.Count().ToString())} items ({uniqueCallId})");

			// query is required; this check runs after the metric and the Start trace, so both
			// appear even for a rejected call.
			if (query == null)
				throw new ArgumentNullException("query");

			// Cities are converted eagerly with ToList before the scope is entered, so any
			// exception from GetCitySource surfaces before the search runs.
			var _cities = cities != null ? cities.Select(GetCitySource).ToList() : null;

			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = SearchStreets(query, searchType, fields, _cities)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (needToLog)
					Log.Trace($"End method SearchStreets from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Searches customers on behalf of the user resolved from credentials and projects each
		/// match to IClient.
		/// </summary>
		IReadOnlyList<IClient> IOperationServiceInternal.SearchClients(string query, ICredentials credentials, SearchType searchType, ClientFields fields)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.search_clients",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method SearchClients from plugin “{plugin.Name}” with argument(s) query=\"{query}\" searchType=\"{searchType}\" fields=\"{fields}\" ({uniqueCallId})");

			// credentials is checked before query, so a call with both null reports credentials.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (query == null)
				throw new ArgumentNullException("query");

			using (PreventDisposing())
			{
				// The user is resolved inside the scope, so GetUser runs under the same
				// PreventDisposing scope as the search it feeds.
				var currentUser = GetUser(credentials);

				// Written at Debug level on every call, independent of needToLog, which only
				// governs the Trace lines.
				Log.DebugFormat("Plugin “{0}” is calling SearchClients operation", plugin.Name);
				var projector = new Projector();
				// SearchCustomers receives the resolved user, not the raw credentials.
				var result = SearchCustomers(currentUser, query, searchType, fields)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (needToLog)
					Log.Trace($"End method SearchClients from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Lists the sizes of one product scale, each projected to IProductSize.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductScaleSizes(IProductScale productScale)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_product_scale_sizes",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method GetProductScaleSizes from plugin “{plugin.Name}” with argument(s) productScale=\"{productScale?.Id}\" ({uniqueCallId})");

			// Checked after the Start trace, whose ?. access lets a null productScale be logged
			// before this throws.
			if (productScale == null)
				throw new ArgumentNullException("productScale");

			// Converted before the scope is entered, like every other argument conversion in these
			// methods.
			var _productScale = GetProductScaleSource(productScale);

			using (PreventDisposing())
			{
				var projector = new Projector();
				var result = GetProductScaleSizes(_productScale)
					.Select(e => projector.CreateFrom(e))
					.ToList();

				if (needToLog)
					Log.Trace($"End method GetProductScaleSizes from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Returns the deliveries related to the given one, each projected to IDeliveryOrder.
		/// </summary>
		IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IDeliveryOrder delivery)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.get_related_delivery_orders",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method GetRelatedDeliveryOrders from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({uniqueCallId})");

			if (delivery == null)
				throw new ArgumentNullException("delivery");

			var _delivery = GetDeliveryOrderSource(delivery);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRelatedDeliveryOrders operation", plugin.Name);
				var projector = new Projector();
				// The default Maybe value is passed for the customer argument, so no customer
				// entity is supplied to the projection of any related order.
				var result = GetRelatedDeliveryOrders(_delivery)
					.Select(e => projector.CreateFrom(e, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)))
					.ToList();

				if (needToLog)
					Log.Trace($"End method GetRelatedDeliveryOrders from plugin “{plugin.Name}” with {result.Count} items ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Applies the changes collected in editSession as the user resolved from credentials and
		/// returns the private SubmitChanges result unchanged. The Start line logs editSession
		/// through its string form.
		/// </summary>
		ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.submit_changes",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method SubmitChanges from plugin “{plugin.Name}” with argument(s) editSession=\"{editSession}\" ({uniqueCallId})");

			// credentials is validated first, so a call with both arguments null throws for
			// credentials.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (editSession == null)
				throw new ArgumentNullException("editSession");

			using (PreventDisposing())
			{
				// Resolved only after both arguments pass validation.
				var currentUser = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling SubmitChanges operation", plugin.Name);
				var result = SubmitChanges(currentUser, editSession);
				if (needToLog)
					Log.Trace($"End method SubmitChanges from plugin “{plugin.Name}” with {result} ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Creates a new edit session; the returned IEditSession is the type that SubmitChanges
		/// accepts.
		/// </summary>
		IEditSession IOperationServiceInternal.CreateEditSession()
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.create_edit_session",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method CreateEditSession from plugin “{plugin.Name}” ({uniqueCallId})");

			// Bit mask of the extension points from which this call is allowed; its bits are
			// compared with extensionPoint below.
			const long allowedExtensionPointsMask = 0x1FFEF;
			// A default extensionPoint skips the check; otherwise at least one set bit must
			// overlap the mask. For example, a value whose only set bit is 0x10 gives 0x10 &
			// 0x1FFEF = 0 and throws, 0x1 gives 1 and passes, and 0x20000 lies beyond the mask and
			// throws. The check runs before the scope, so a rejected call never enters
			// PreventDisposing.
			if (extensionPoint != default(ExtensionPoints) && ((long)extensionPoint & allowedExtensionPointsMask) == 0L)
				throw new InvalidOperationException($"Method “CreateEditSession” cannot be called using operation service of {extensionPoint} event handler.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CreateEditSession operation", plugin.Name);
				var result = CreateEditSession();
				if (needToLog)
					Log.Trace($"End method CreateEditSession from plugin “{plugin.Name}” with {result} ({uniqueCallId})");
				return result;
			}
		}

		/// <summary>
		/// Shows an error message attributed to sender. message and sender are required, and
		/// timeout, including null, is passed to AddErrorMessageImpl unchanged.
		/// </summary>
		void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.add_error_message",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method AddErrorMessage from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" timeout=\"{timeout}\" ({uniqueCallId})");

			if (message == null)
				throw new ArgumentNullException("message");
			if (sender == null)
				throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				// The call returns nothing, so the End trace line carries no result.
				AddErrorMessageImpl(message, sender, timeout);
				if (needToLog)
					Log.Trace($"End method AddErrorMessage from plugin “{plugin.Name}” ({uniqueCallId})");
			}
		}

		/// <summary>
		/// Identical to AddErrorMessage except that the text goes to AddWarningMessageImpl; the
		/// same null checks on message and sender apply in the same order.
		/// </summary>
		void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			bool needToLog = Log.Logger.IsEnabledFor(Level.Trace);
			string uniqueCallId = needToLog ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags(
							"brarovo.api.add_warning_message",
							new Dictionary<string, object>
							{
								{ "brarovo.api_version", "V10Preview2" },
								{ "brarovo.plugin.name", plugin.Name },
								{ "brarovo.plugin.version", plugin.Version }
							});

			if (needToLog)
				Log.Trace($"Start method AddWarningMessage from plugin “{plugin.Name}” with argument(s) message=\"{message}\" sender=\"{sender}\" timeout=\"{timeout}\" ({uniqueCallId})");

			if (message == null)
				throw new ArgumentNullException("message");
			if (sender == null)
				throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				// If the implementation throws, the exception leaves the scope and no End trace
				// line is logged.
				AddWarningMessageImpl(message, sender, timeout);
				if (needToLog)
					Log.Trace($"End method AddWarningMessage from plugin “{plugin.Name}” ({uniqueCallId})");
			}
		}
	}
}
