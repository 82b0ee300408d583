/*
 * Implements the V9 plugin-facing operations of the operation service, each as the same wrapper
 * around a worker method that is called with the same name or a close one. Every method first
 * checks once whether trace logging is on, and only then creates a per-call correlation id. It
 * records a tagged metric, traces the start, validates arguments and resolves any plugin-supplied
 * order or terminal to its source object. It then calls the worker inside a PreventDisposing
 * scope, traces the end with the result and returns it. The custom-data and main-terminal methods
 * also reject calls unless extensionPoint is None.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Brarovo.Framework.Common.Log;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
	using IxteMexApiV9::IxteMex.Api.Data.Organization;
	using IxteMexApiV9::IxteMex.Api.Data.Payments;
	using IxteMexApiV9::IxteMex.Api.Data.Security;
	using IxteMex.Api.Extensions;
	using IxteMex.Api.V9.Data;
	using Brarovo.Telemetry;

	using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;


	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Removes one external-data entry of a kitchen order item by passing the resolved order,
		/// the item id and the key to the worker overload. It returns nothing, so the end trace
		/// carries no result. baseOrderItemId is a value type and is not checked, so Guid.Empty
		/// reaches the worker as is.
		/// </summary>
		void IOperationServiceInternal.DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			// Read once per call so that the guid and the interpolated trace strings below are
			// built only when the Trace level is enabled on the underlying log4net logger.
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// Ties the start and end trace lines of one call together when several plugins call
			// concurrently. When trace is off it stays empty and is never written.
			var guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			// The metric is recorded before any argument check, so calls that later throw
			// ArgumentNullException are still counted. The tags carry the fixed API version "V9"
			// and the calling plugin's name and version.
			BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_item_external_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				// order?.Id lets a null order be logged with an empty id before the null check
				// below rejects it.
				Log.Trace($"Start method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({guid})");
			}

			// Validation runs only after the metric and start trace, so a rejected call leaves a
			// start trace with no end trace.
			if (order == null)
				throw new ArgumentNullException("order");

			if (key == null)
				throw new ArgumentNullException("key");

			// Lookup happens outside the PreventDisposing scope, so a failure here throws before
			// that scope is entered. The worker receives this resolved object, not the plugin's
			// IKitchenOrder.
			var frontOrder = GetKitchenOrderSource(order);

			// The handle returned by PreventDisposing is held for the whole worker call and
			// released by the using block both on normal return and when the worker throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItemExternalData operation", plugin.Name);
				DeleteKitchenOrderItemExternalData(frontOrder, baseOrderItemId, key);
				// Reached only when the worker returns normally. An exception skips the end trace,
				// so a start line without a matching guid marks a failed call.
				if (isLogTrace)
				{
					Log.Trace($"End method DeleteKitchenOrderItemExternalData from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Returns whatever string the worker yields for the key on that order item. A null result
		/// is interpolated as empty text in the end trace.
		/// </summary>
		string IOperationServiceInternal.TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_item_external_data_by_key", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" baseOrderItemId=\"{baseOrderItemId}\" key=\"{key}\" ({guid})");
			}

			if (order == null)
				throw new ArgumentNullException("order");

			if (key == null)
				throw new ArgumentNullException("key");

			var frontOrder = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetKitchenOrderItemExternalDataByKey operation", plugin.Name);
				var result = TryGetKitchenOrderItemExternalDataByKey(frontOrder, baseOrderItemId, key);
				if (isLogTrace)
				{
					Log.Trace($"End method TryGetKitchenOrderItemExternalDataByKey from plugin “{plugin.Name}” with {result} ({guid})");
				}
				// Returning inside the using block means the scope is released only after the
				// result has been obtained.
				return result;
			}
		}

		/// <summary>
		/// Returns every external-data pair of one order item. publicDataOnly is passed to the
		/// worker unchanged and no key is needed, so only order is checked for null.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool publicDataOnly)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_item_all_external_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				// string.Format is used here instead of interpolation, with the same start-trace
				// content: the order id, item id, flag and correlation id.
				Log.Trace(string.Format("Start method GetKitchenOrderItemAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" baseOrderItemId=\"{2}\" publicDataOnly=\"{3}\" ({4})", plugin.Name, order?.Id, baseOrderItemId, publicDataOnly, guid));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			var frontOrder = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderItemAllExternalData operation", plugin.Name);
				var result = GetKitchenOrderItemAllExternalData(frontOrder, baseOrderItemId, publicDataOnly);
				if (isLogTrace)
				{
					// The dictionary is formatted through its ToString, so this line records the
					// object rather than each key and value.
					Log.Trace(string.Format("End method GetKitchenOrderItemAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
				}
				return result;
			}
		}

		/// <summary>
		/// Order-level variant of the method above: there is no item id, and publicDataOnly again
		/// goes to the worker unchanged.
		/// </summary>
		IReadOnlyDictionary<string, string> IOperationServiceInternal.GetKitchenOrderAllExternalData(IKitchenOrder order, bool publicDataOnly)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_order_all_external_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace(string.Format("Start method GetKitchenOrderAllExternalData from plugin “{0}” with argument(s) order=\"{1}\" publicDataOnly=\"{2}\" ({3})", plugin.Name, order?.Id, publicDataOnly, guid));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			var frontOrder = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetKitchenOrderAllExternalData operation", plugin.Name);
				var result = GetKitchenOrderAllExternalData(frontOrder, publicDataOnly);
				if (isLogTrace)
				{
					Log.Trace(string.Format("End method GetKitchenOrderAllExternalData from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
				}
				return result;
			}
		}

		/// <summary>
		/// Forwards to AddOrUpdateKitchenOrderTab; the interface name has "External" but the
		/// worker's does not. Both order and tabName must be non-null, and order is checked first.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateExternalKitchenOrderTab(IKitchenOrder order, string tabName)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_external_kitchen_order_tab", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace(string.Format("Start method AddOrUpdateExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" tabName=\"{2}\" ({3})", plugin.Name, order?.Id, tabName, guid));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			if (tabName == null)
				throw new ArgumentNullException("tabName");

			var frontOrder = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateExternalKitchenOrderTab operation", plugin.Name);
				AddOrUpdateKitchenOrderTab(frontOrder, tabName);
				if (isLogTrace)
				{
					Log.Trace($"End method AddOrUpdateExternalKitchenOrderTab from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Forwards the resolved order to DeleteKitchenOrderTab. No tab name is taken, so only
		/// order is validated.
		/// </summary>
		void IOperationServiceInternal.DeleteExternalKitchenOrderTab(IKitchenOrder order)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.delete_external_kitchen_order_tab", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace(string.Format("Start method DeleteExternalKitchenOrderTab from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, order?.Id, guid));
			}

			if (order == null)
				throw new ArgumentNullException("order");

			var frontOrder = GetKitchenOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling DeleteExternalKitchenOrderTab operation", plugin.Name);
				DeleteKitchenOrderTab(frontOrder);
				if (isLogTrace)
				{
					Log.Trace($"End method DeleteExternalKitchenOrderTab from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Credentials are checked before newTerminal, so when both are null the exception names
		/// "credentials". The start trace logs only the terminal id and never the credentials.
		/// </summary>
		void IOperationServiceInternal.ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.change_group_main_terminal", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace(string.Format("Start method ChangeGroupMainTerminal from plugin “{0}” with argument(s) newTerminal=\"{1}\" ({2})", plugin.Name, newTerminal?.Id, guid));
			}

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (newTerminal == null)
				throw new ArgumentNullException("newTerminal");
			// The extension-point check comes after both null checks. For example, a notification
			// handler's service with null credentials gets ArgumentNullException, not
			// InvalidOperationException.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.ChangeGroupMainTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");

			// The terminal is resolved before the scope, while the user is resolved from the
			// credentials only inside it, just before the worker call.
			var frontNewTerminal = GetTerminalSource(newTerminal);

			using (PreventDisposing())
			{
				// The user is resolved inside the scope, and the worker receives it together with
				// the resolved terminal, never the raw credentials.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeGroupMainTerminal operation", plugin.Name);
				ChangeGroupMainTerminal(user, frontNewTerminal);
				if (isLogTrace)
				{
					Log.Trace($"End method ChangeGroupMainTerminal from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Stores a key/value pair through the worker. Checks run in the order key, value,
		/// extension point, so a null key is reported first even on a notification handler's
		/// service. The start trace writes the value in full.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_custom_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({guid})");
			}

			if (key == null)
				throw new ArgumentNullException("key");
			if (value == null)
				throw new ArgumentNullException("value");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.AddOrUpdateCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
				AddOrUpdateCustomData(key, value);
				if (isLogTrace)
				{
					Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Passes the worker's bool straight back to the plugin and logs it in the end trace. Only
		/// a null key or a non-default extension point throws here.
		/// </summary>
		bool IOperationServiceInternal.TryRemoveCustomData(string key)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.try_remove_custom_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({guid})");
			}

			if (key == null)
				throw new ArgumentNullException("key");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.TryRemoveCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
				var result = TryRemoveCustomData(key);
				if (isLogTrace)
				{
					Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({guid})");
				}
				return result;
			}
		}

		/// <summary>
		/// Same checks as TryRemoveCustomData. The worker's string is returned unchanged, and a
		/// null result shows as empty text in the end trace.
		/// </summary>
		string IOperationServiceInternal.TryGetCustomData(string key)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_custom_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({guid})");
			}

			if (key == null)
				throw new ArgumentNullException("key");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.TryGetCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
				var result = TryGetCustomData(key);
				if (isLogTrace)
				{
					Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({guid})");
				}
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments, so the extension-point check is the only guard before the worker
		/// call.
		/// </summary>
		void IOperationServiceInternal.ClearCustomData()
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.clear_custom_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({guid})");
			}

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.ClearCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
				ClearCustomData();
				if (isLogTrace)
				{
					Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({guid})");
				}
			}
		}

		/// <summary>
		/// Returns the worker's IDictionary as is, with no conversion in this method. It is
		/// rejected for notification handlers like the other custom-data methods.
		/// </summary>
		IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_all_custom_data", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({guid})");
			}

			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException($"Method “{nameof(IOperationService.GetAllCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
				var result = GetAllCustomData();
				if (isLogTrace)
				{
					Log.Trace(string.Format("End method GetAllCustomData from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
				}
				return result;
			}
		}

		/// <summary>
		/// Has no argument or extension-point checks, so any operation service may call it. Each
		/// section from the worker is mapped to the API IRestaurantSection before it is returned.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_restaurant_sections", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({guid})");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
				// One Projector serves all sections of this call, and a new one is created on
				// every call.
				var projector = new Projector();
				// ToList forces the projection while the PreventDisposing handle is still held.
				// For example, three worker sections give a three-element list, and the end trace
				// reads "with 3 items" instead of listing them.
				var result = GetHostTerminalRestaurantSections()
					.Select(e => projector.CreateFrom(e))
					.ToList();
				if (isLogTrace)
				{
					Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({guid})");
				}
				return result;
			}
		}

		/// <summary>
		/// date is nullable and reaches the worker unchanged; a null date prints as empty text in
		/// the start trace. There are no checks and no extension-point restriction, so the worker
		/// alone decides what a null date means.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
		{
			var isLogTrace = ((log4net.Core.ILoggerWrapper)Log).Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string guid = isLogTrace ? Guid.NewGuid().ToString() : string.Empty;

			BrarovoMetrics.RecordWithTags("brarovo.api.get_currency_rates", new Dictionary<string, object>()
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});

			if (isLogTrace)
			{
				Log.Trace(string.Format("Start method GetCurrencyRates from plugin “{0}” with argument(s) date=\"{1}\" ({2})", plugin.Name, date, guid));
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
				var result = GetCurrencyRates(date);
				if (isLogTrace)
				{
					Log.Trace(string.Format("End method GetCurrencyRates from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
				}
				return result;
			}
		}
	}
}
