/*
 * Implements read operations, plus one registration call, that plugins reach through the V8 API
 * and answer with V8 data objects. The methods share one pattern: a fresh operation id ties the
 * start and end trace lines together, and arguments are checked for null. Plugin-side entities are
 * resolved back to their internal sources. Inside a PreventDisposing scope, a metric tagged with
 * the V8 API version and the plugin's name and version is recorded. The internal helpers or
 * services are then called, and their results are projected into V8 types before the end trace.
 * The source lookups run before that scope opens, so failed lookups are not counted in metrics.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
	/// Предоставляет внутренние методы для работы с системой.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Reading entities

		#region GetHostTerminalPointsOfSale

		/// <summary>
		/// Returns the points of sale attached to the local devices of the host terminal, each
		/// projected into a V8 point of sale.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
		{
			// A new GUID for each call lets the Start and End trace lines of one invocation be
			// matched when calls from several plugins interleave in the log.
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” ({operationId})");
			// The metric, the service access and the projection all run inside this scope, and it
			// ends on return or on an exception.
			using (PreventDisposing())
			{
				// The metric name is the interface member's name, taken through the cast because
				// the method is an explicit interface implementation. The tags let calls be
				// grouped by API version and by plugin.
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetHostTerminalPointsOfSale), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// One projector instance is shared by every element of the query so that all of
				// them convert through the same object.
				var projector = new Data.Projector();
				// ToList enumerates eagerly, so the service is read and every element is projected
				// before the PreventDisposing scope ends, not later when the plugin reads the
				// list.
				var result = Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetHostTerminalPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetHostTerminalsGroup

		/// <summary>
		/// Projects the internal terminals group of the host into a V8 terminals group. The end
		/// trace prints it through its ToString.
		/// </summary>
		ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetHostTerminalsGroup from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetHostTerminalsGroup), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// GetHostTerminalsGroup here resolves to the class's own parameterless helper, not
				// to this explicit interface member, so there is no recursion.
				var result = new Data.Projector().CreateFrom(GetHostTerminalsGroup());
				Log.Trace($"End method GetHostTerminalsGroup from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetTerminalsGroupPointsOfSale

		/// <summary>
		/// Returns the points of sale of the given terminals group. A null group throws
		/// ArgumentNullException after the start trace has been written; in that trace the id
		/// prints as an empty value.
		/// </summary>
		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({operationId})");
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));
			// Turns the plugin-facing group back into the internal entity before the scope opens,
			// so a lookup failure surfaces before any metric is recorded.
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetTerminalsGroupPointsOfSale), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				// The internal helper receives the resolved source, not the plugin object, and its
				// results are materialized immediately by ToList.
				var result = GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetTerminalsGroupPointsOfSale from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetTerminalsGroupRestaurantSections

		/// <summary>
		/// Follows the same steps as the points-of-sale query for the group's restaurant sections:
		/// null check, source lookup, metric, then projection of each section.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({operationId})");
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetTerminalsGroupRestaurantSections), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				var result = GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetTerminalsGroupRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetTerminalsGroupTerminals

		/// <summary>
		/// Lists the terminals of a terminals group, projected into V8 terminals, with the same
		/// null check and source lookup as the other group queries.
		/// </summary>
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with argument(s) terminalsGroup=\"{terminalsGroup?.Id}\" ({operationId})");
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));
			var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetTerminalsGroupTerminals), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				var result = GetTerminalsGroupTerminals(terminalsGroupSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetTerminalsGroupTerminals from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region TryGetTerminalAddress

		/// <summary>
		/// Returns the terminal's address as a plain string from the internal helper, with no
		/// projection. The Try prefix is kept from the interface name, and the result goes into the
		/// end trace unchanged.
		/// </summary>
		string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method TryGetTerminalAddress from plugin “{plugin.Name}” with argument(s) terminal=\"{terminal?.Id}\" ({operationId})");
			if (terminal == null)
				throw new ArgumentNullException(nameof(terminal));
			var terminalSource = GetTerminalSource(terminal);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).TryGetTerminalAddress), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// The helper receives the internal terminal resolved above, not the plugin's
				// ITerminal.
				var result = TryGetTerminalAddress(terminalSource);
				Log.Trace($"End method TryGetTerminalAddress from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetHostRestaurant

		/// <summary>
		/// Projects the host restaurant from the internal helper into the V8 restaurant type.
		/// </summary>
		IRestaurant IOperationServiceInternal.GetHostRestaurant()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetHostRestaurant from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetHostRestaurant), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var result = new Data.Projector().CreateFrom(GetHostRestaurant());
				Log.Trace($"End method GetHostRestaurant from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetHostDeliverySettings

		/// <summary>
		/// Projects the host delivery settings from the internal helper into the V8 delivery
		/// settings type.
		/// </summary>
		IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetHostDeliverySettings from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetHostDeliverySettings), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var result = new Data.Projector().CreateFrom(GetHostDeliverySettings());
				Log.Trace($"End method GetHostDeliverySettings from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetFrontDeliverySettings

		/// <summary>
		/// Front delivery settings are read directly from the front entity store rather than
		/// through a helper of this class.
		/// </summary>
		IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetFrontDeliverySettings from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetFrontDeliverySettings), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// GetSingleton is asked for the internal settings interface by its full name,
				// which keeps it apart from the V8 IFrontDeliverySettings that this method
				// returns.
				var result = new Data.Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
				Log.Trace($"End method GetFrontDeliverySettings from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region RegisterDeliveryTerminal

		/// <summary>
		/// Stores the given identifier as the delivery terminal id through the delivery terminals
		/// service. It returns nothing, so the end trace carries no result.
		/// </summary>
		void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method RegisterDeliveryTerminal from plugin “{plugin.Name}” with argument(s) deliveryTerminalId=\"{deliveryTerminalId}\" ({operationId})");

			// Operation services created for an extension point (the message names notification
			// event handlers) carry a value other than ExtensionPoints.None. This call is accepted
			// only on the default service, and the rejection happens before the metric, so refused
			// calls are not counted.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(((IOperationServiceInternal)this).RegisterDeliveryTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).RegisterDeliveryTerminal), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// The GUID is passed through as is; the method itself neither validates it nor
				// checks it against known terminals.
				Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
				Log.Trace($"End method RegisterDeliveryTerminal from plugin “{plugin.Name}” ({operationId})");
			}
		}

		#endregion

		#region TryGetOrderExternalDataByKey

		/// <summary>
		/// Looks up one entry of the order's external data by key and returns it as a string.
		/// </summary>
		string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({operationId})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// A null key is rejected just as a null order is, and both checks run before the order
			// source is resolved.
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			// The order is resolved to its internal source before the scope opens, as in the other
			// order-based queries.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).TryGetOrderExternalDataByKey), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var result = TryGetOrderExternalDataByKey(orderSource, key);
				Log.Trace($"End method TryGetOrderExternalDataByKey from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion
		
		#region GetOrderAllExternalData

		/// <summary>
		/// Returns the order's external data as strings. The publicDataOnly flag is passed through
		/// to the helper unchanged and decides which entries it includes.
		/// </summary>
		IReadOnlyList<string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetOrderAllExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" publicDataOnly=\"{publicDataOnly}\" ({operationId})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetOrderAllExternalData), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				// The helper's list is returned without projection. The end trace interpolates the
				// list object itself rather than an item count.
				var result = GetOrderAllExternalData(orderSource, publicDataOnly);
				Log.Trace($"End method GetOrderAllExternalData from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetActiveRemovalTypes

		/// <summary>
		/// Lists removal types that are not deleted and are marked available for manual use on the
		/// front, each projected into the V8 type.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetActiveRemovalTypes from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetActiveRemovalTypes), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				// The filter is applied inside GetAllNotDeleted. Types with
				// IsAvailableForManualInFront false are excluded even when they are not deleted.
				var result = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront).AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetActiveRemovalTypes from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetDonationTypesCompatibleWith

		/// <summary>
		/// Returns the donation types the internal helper finds compatible with the given order,
		/// projected into V8 donation types.
		/// </summary>
		IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetDonationTypesCompatibleWith), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				var result = GetDonationTypesCompatibleWith(orderSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetDonationTypesCompatibleWith from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetActiveProducts

		/// <summary>
		/// Projects the products returned by the internal active-products helper.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetActiveProducts from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetActiveProducts), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				var result = GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetActiveProducts from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#region GetAllProducts

		/// <summary>
		/// Projects the products returned by the internal all-products helper. It takes no filter
		/// argument, unlike the active-products query above.
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetAllProducts from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetAllProducts), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				var result = GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetAllProducts from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion
		
		#region GetSimpleModifiers

		/// <summary>
		/// Returns the simple modifiers of a product, optionally for one price category. Only the
		/// product is required.
		/// </summary>
		IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
		{
			var operationId = Guid.NewGuid();
			Log.Trace($"Start method GetSimpleModifiers from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" priceCategory=\"{priceCategory?.Id}\" ({operationId})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			var productSource = GetProductSource(product);
			// A null price category is allowed and reaches the helper as a null source instead of
			// being looked up. Any non-null category is resolved to its internal source.
			var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags(nameof(((IOperationServiceInternal)this).GetSimpleModifiers), new Dictionary<string, object>
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});

				var projector = new Data.Projector();
				// The product and the optional category sources go to the helper together, and
				// each modifier returned is projected through the shared projector.
				var result = GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetSimpleModifiers from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		#endregion

		#endregion
	}
}
