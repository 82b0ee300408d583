/*
 * Lets a plugin use host operations through the V9 API: reading delivery and auto-addition
 * settings, registering a delivery terminal, reading order external data, and listing removal
 * types, donation types, products and modifiers. Every method first records a telemetry metric
 * tagged with the API version and the plugin's name and version. When trace logging is on, it also
 * writes a start line tagged with a per-call Guid. Methods that take arguments then check them for
 * null and map the incoming API objects to host-side sources with the Get…Source helpers. The work
 * itself then runs inside the scope returned by PreventDisposing, and most methods convert host
 * data into V9 API types with a fresh Projector. All methods share the plugin, Services and, for
 * terminal registration, extensionPoint members.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Calls the class's own parameterless GetHostDeliverySettings. An explicit interface
		/// implementation cannot be reached by its simple name from inside the class, so this call
		/// does not recurse into itself.
		/// </summary>
		IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
		{
			// Reads the trace level once per call. When trace is off, no Guid is created and the
			// interpolated trace strings below are never built.
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The id ties the start and end trace lines of one call together. It stays empty when
			// tracing is off because it appears only in trace output.
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any validation or work. Calls that later throw are
			// therefore still counted.
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetHostDeliverySettings from plugin “{plugin.Name}” ({methodInstanceId})");
			}

			// The result is computed and returned inside this scope. The using disposes the scope
			// only after the return value has been produced.
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHostDeliverySettings operation", plugin.Name);
				// Each call creates a new Projector, so no projection state carries over between
				// calls.
				var actualResult = new Projector().CreateFrom(GetHostDeliverySettings());
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetHostDeliverySettings from plugin “{plugin.Name}” with {actualResult} ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Returns the front delivery settings. These come from the single IFrontDeliverySettings
		/// entity held by the front entity store, converted to the V9 type.
		/// </summary>
		IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetFrontDeliverySettings from plugin “{plugin.Name}” ({methodInstanceId})");
			}

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetFrontDeliverySettings operation", plugin.Name);
				// GetSingleton fetches the one stored instance of this type rather than searching
				// a list.
				var actualResult = new Projector().CreateFrom(Services.FrontEntities.GetSingleton<CashServerData.IFrontDeliverySettings>());
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetFrontDeliverySettings from plugin “{plugin.Name}” with {actualResult} ({methodInstanceId})");
				}

				return actualResult;
			}
		}
		
		/// <summary>
		/// Unlike the other getters, this one hands the result of TryGetAdditionSettings directly
		/// to the Projector. Whatever that lookup yields, including the case where no settings are
		/// found, is what gets projected.
		/// </summary>
		IAutoAdditionSettings IOperationServiceInternal.TryGetAutoAdditionSettings()
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_auto_addition_settings",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method TryGetAutoAdditionSettings from plugin “{plugin.Name}” ({methodInstanceId})");
			}

			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetAutoAdditionSettings operation", plugin.Name);
				var actualResult = new Projector().CreateFrom(Services.AutoAdditionSettings.TryGetAdditionSettings());
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetAutoAdditionSettings from plugin “{plugin.Name}” with {actualResult} ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Stores the delivery terminal id through Services.DeliveryTerminals. It is allowed only
		/// on the default operation service, never on one created for an extension point.
		/// </summary>
		void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method RegisterDeliveryTerminal from plugin “{plugin.Name}” with argument(s) deliveryTerminalId=\"{deliveryTerminalId}\" ({methodInstanceId})");
			}
			
			// This check comes after the telemetry and start-trace steps. A rejected call is
			// therefore still counted and has a start trace line but no end line.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.");
			}
			
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterDeliveryTerminal operation", plugin.Name);
				// Nothing is returned, so there is no projection step. The only effect is the
				// stored terminal id.
				Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
				if (isTraceEnabled)
				{
					Log.Trace($"End method RegisterDeliveryTerminal from plugin “{plugin.Name}” ({methodInstanceId})");
				}
			}
		}
		
		/// <summary>
		/// Looks up one external data value of an order by key and returns the string from the
		/// internal overload unchanged.
		/// </summary>
		string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				// The trace uses order?.Id so that logging before validation cannot throw on a
				// null order.
				Log.Trace($"Start method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({methodInstanceId})");
			}
			// order is checked before key. If both are null, the ArgumentNullException names
			// order.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (key == null)
			{
				throw new ArgumentNullException(nameof(key));
			}
			// Mapping the API order to its host source happens outside the PreventDisposing scope.
			// A failure here throws before that scope is entered.
			var orderSource = GetOrderSource(order);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetOrderExternalDataByKey operation", plugin.Name);
				var actualResult = TryGetOrderExternalDataByKey(orderSource, key);
				if (isTraceEnabled)
				{
					Log.Trace($"End method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with {actualResult} ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Returns all external data of an order. publicDataOnly is passed straight through to the
		/// internal overload, which decides the filtering.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_order_all_external_data",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({methodInstanceId})");
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			var orderSource = GetOrderSource(order);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrderAllExternalData operation", plugin.Name);
				// The dictionary from the internal overload is returned as is, without projection.
				var actualResult = GetOrderAllExternalData(orderSource, publicDataOnly);
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetOrderAllExternalData from plugin “{plugin.Name}” with {actualResult} ({methodInstanceId})");
				}

				return actualResult;
			}
		}
		
		/// <summary>
		/// Lists removal types that are not deleted and are flagged IsAvailableForManualInFront.
		/// Each one is converted to the V9 IRemovalType.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_active_removal_types",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({methodInstanceId})");
			}
			
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetActiveRemovalTypes operation", plugin.Name);
				var projector = new Projector();
				// AsEnumerable makes the Select run in memory with the shared projector. ToList
				// forces the whole sequence inside the PreventDisposing scope, so no deferred
				// enumeration is left to run after the scope ends.
				var actualResult = Services.ServerEntities.GetAllNotDeleted<CashServerData.IRemovalType>(x => x.IsAvailableForManualInFront).AsEnumerable().Select<CashServerData.IRemovalType, IRemovalType>(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					// Only the item count is traced, not the items themselves.
					Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Resolves the host order and lists the donation types that the internal overload finds
		/// compatible with it. Each one is projected to IDonationType.
		/// </summary>
		IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_donation_types_compatible_with",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({methodInstanceId})");
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			var orderSource = GetOrderSource(order);
			using(PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetDonationTypesCompatibleWith operation", plugin.Name);
				var projector = new Projector();
				// ToList materializes the projection before the scope closes. The returned list
				// does not depend on later enumeration.
				var actualResult = GetDonationTypesCompatibleWith(orderSource).AsEnumerable().Select<CashServerData.IDonationType, IDonationType>(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}
		
		/// <summary>
		/// Projects the result of the internal GetActiveProducts into V9 products. Unlike most
		/// methods here, it writes no debug log line inside the scope.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_active_products",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetActiveProducts from plugin “{plugin.Name}” ({methodInstanceId})");
			}
			
			using(PreventDisposing())
			{
				var projector = new Projector();
				// One Projector instance is reused for every product in this call.
				var actualResult = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetActiveProducts from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}
		
		/// <summary>
		/// Same flow as GetActiveProducts but uses the internal GetAllProducts as the source. The
		/// two differ only in which internal overload supplies the products.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_all_products",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetAllProducts from plugin “{plugin.Name}” ({methodInstanceId})");
			}
			
			using(PreventDisposing())
			{
				var projector = new Projector();
				var actualResult = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetAllProducts from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Lists the simple modifiers of a product. product is required; priceCategory may be null.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_simple_modifiers",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetSimpleModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({methodInstanceId})");
			}
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			var productSource = GetProductSource(product);
			// A null priceCategory is passed on as a null source instead of being rejected. The
			// internal overload receives null in that case.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using(PreventDisposing())
			{
				var projector = new Projector();
				var actualResult = GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetSimpleModifiers from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}

		/// <summary>
		/// Lists the group modifiers of a product, with the same rules for arguments: product must
		/// not be null and priceCategory is optional.
		/// </summary>
		IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_group_modifiers",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetGroupModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({methodInstanceId})");
			}
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			var productSource = GetProductSource(product);
			// This variable holds the same kind of value as priceCategorySource in the other
			// modifier methods. It is simply named differently here.
			var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using(PreventDisposing())
			{
				var projector = new Projector();
				// Unlike the simple-modifier projection, each group modifier is projected together
				// with the resolved price category. CreateFrom therefore receives null when no
				// category was given.
				var actualResult = GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetGroupModifiers from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}
		
		/// <summary>
		/// Lists the simple modifiers shared by a compound item template. compoundItemTemplate is
		/// required and is mapped to its host source; priceCategory is optional as in
		/// GetSimpleModifiers.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
		{
			var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var methodInstanceId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_common_simple_modifiers",
				new Dictionary<string, object> {
					{ "brarovo.api_version", "V9" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version }
				});
			if (isTraceEnabled)
			{
				Log.Trace($"Start method GetCommonSimpleModifiers from plugin “{plugin.Name}” with argument(s) compoundItemTemplate=\"{compoundItemTemplate?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({methodInstanceId})");
			}
			if (compoundItemTemplate == null)
			{
				throw new ArgumentNullException(nameof(compoundItemTemplate));
			}
			// Template and price category sources are resolved before the PreventDisposing scope.
			// Mapping errors surface there, after telemetry and the start trace have already been
			// recorded.
			var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using(PreventDisposing())
			{
				var projector = new Projector();
				// Items are projected without the price category, matching GetSimpleModifiers.
				// This differs from GetGroupModifiers.
				var actualResult = GetCommonSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
				{
					Log.Trace($"End method GetCommonSimpleModifiers from plugin “{plugin.Name}” with {actualResult.Count} items ({methodInstanceId})");
				}

				return actualResult;
			}
		}
	}
}
