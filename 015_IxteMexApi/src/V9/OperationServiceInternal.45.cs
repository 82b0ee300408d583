/*
 * Explicit implementations of IOperationServiceInternal members that a plugin calls through the V9
 * API, each forwarding to a same-named overload elsewhere in the partial class. Every method
 * follows the same path: it records a metric tagged with the API version and the plugin's name and
 * version, and optionally writes a Start trace. It then validates arguments and, for most methods,
 * rejects calls made through a notification event handler's service (extensionPoint other than
 * None). Next it converts API objects into internal sources and resolves credentials into a user,
 * calls the overload inside a PreventDisposing scope, and traces the End. The plugin,
 * extensionPoint, Log and Get*Source/GetUser helpers are shared state from the rest of the class.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Device.Results;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV9::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V9
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Applies a list of device settings to a cash register on behalf of the user resolved from
		/// credentials, returning the overload's result unchanged. Credentials and settings are
		/// required; cashRegister is only null-guarded in the trace line and is otherwise handed
		/// straight to GetCashRegisterInfoSource.
		/// </summary>
		ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister,
		List<DeviceSetting> settings,
		ICredentials credentials)
		{
			// The Trace level is checked once per call, so both the Start/End tracing and the GUID
			// generation are skipped entirely when tracing is off.
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// flowNumber is a fresh GUID per call that ends both the Start and End trace lines, so
			// the two can be paired in interleaved logs; with tracing off it is just an empty
			// string and never printed.
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before any argument or extension point check, so calls that
			// go on to throw are still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.configure_settings", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			// The conditional operands are cast to Guid? and object so each ternary has a single
			// type; a null settings list is traced as the text "null" and otherwise as its item
			// count, e.g. "settings within 3 items".
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method ConfigureSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" settings within {2} items ({3})",
						plugin.Name,
						cashRegister == null ? (Guid?)null : cashRegister.Id,
						settings == null ? "null" : (object)settings.Count(),
						flowNumber));
			}
			#endregion
			// Credentials are checked before settings, so when both are null the exception names
			// "credentials".
			if(credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if(settings == null) {
				throw new ArgumentNullException("settings");
			}
			// Only the default operation service (extensionPoint None) may run this; a service
			// handed to a notification event handler throws here, before any conversion or user
			// lookup.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The cash register is converted before the PreventDisposing scope is entered, so a
			// failure in the conversion leaves no scope open.
			var cashRegisterInfoInternal = GetCashRegisterInfoSource(cashRegister);
			// The using block disposes the returned scope on both normal return and exception, so
			// the overload and GetUser always run inside it.
			using (PreventDisposing())
			{
				// Credentials are turned into the internal user inside the scope, and that user,
				// not the raw credentials, is passed to the overload.
				var userInternal = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
				var result = ConfigureSettings(userInternal, cashRegisterInfoInternal, settings);
				#region Logging
				// The End trace is reached only when the overload returns; if it throws, the log
				// shows a Start line whose flowNumber never gets a matching End.
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method ConfigureSettings from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				// Returning from inside the using block still disposes the scope, but only after
				// the result has been obtained.
				return result;
			}
		}

		/// <summary>
		/// Starts the given cash register for the user resolved from credentials; same validation
		/// and scope as ConfigureSettings but with no result, so the End trace carries only the
		/// flowNumber.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_start", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method CashRegisterStart from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
						plugin.Name,
						cashRegister == null ? (Guid?)null : cashRegister.Id,
						flowNumber));
			}
			#endregion
			// Credentials are the only argument checked here; cashRegister goes to
			// GetCashRegisterInfoSource as given.
			if(credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var cashRegisterInfoInternal = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userInternal = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
				CashRegisterStart(userInternal, cashRegisterInfoInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method CashRegisterStart from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}

		/// <summary>
		/// Stops the given cash register for the user resolved from credentials, mirroring
		/// CashRegisterStart step for step.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_stop", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method CashRegisterStop from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})",
						plugin.Name,
						cashRegister == null ? (Guid?)null : cashRegister.Id,
						flowNumber));
			}
			#endregion
			// As in CashRegisterStart, only credentials are required before the extension point
			// check.
			if(credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var cashRegisterInfoInternal = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userInternal = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
				CashRegisterStop(userInternal, cashRegisterInfoInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method CashRegisterStop from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}

		/// <summary>
		/// Runs the marking check on a sale cheque for the cash register and returns the overload's
		/// result; chequeSale appears in the Start trace through its string form.
		/// </summary>
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.check_ffd12_marking", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method CheckFfd12Marking from plugin “{0}” with argument(s) cashRegister=\"{1}\" chequeSale=\"{2}\" ({3})",
						plugin.Name,
						cashRegister == null ? (Guid?)null : cashRegister.Id,
						chequeSale,
						flowNumber));
			}
			#endregion
			// Credentials are checked first, then chequeSale, so a call missing both reports
			// "credentials".
			if(credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if(chequeSale == null) {
				throw new ArgumentNullException("chequeSale");
			}
			// Restricted to the default operation service, like the other cash register
			// operations.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var cashRegisterInfoInternal = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userInternal = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
				var result = CheckFfd12Marking(userInternal, cashRegisterInfoInternal, chequeSale);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method CheckFfd12Marking from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				return result;
			}
		}

		/// <summary>
		/// Looks up a point of sale for a cooking place type; it needs no credentials and resolves
		/// no user, and it writes no Debug line before delegating.
		/// </summary>
		IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.try_get_point_of_sale_by_cooking_place_type", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with argument(s) cookingPlaceType=\"{1}\" ({2})",
						plugin.Name,
						cookingPlaceType == null ? (Guid?)null : cookingPlaceType.Id,
						flowNumber));
			}
			#endregion
			// The cooking place type is the only argument and is required before the extension
			// point check.
			if(cookingPlaceType == null) {
				throw new ArgumentNullException("cookingPlaceType");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var cookingPlaceTypeInternal = GetCookingPlaceTypeSource(cookingPlaceType);
			using (PreventDisposing())
			{
				// The result is returned as the overload gives it; if it is null, string.Format
				// prints it as an empty string in the End trace.
				var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				return result;
			}
		}

		/// <summary>
		/// Returns driver parameters for a printing device; the printer argument is optional and no
		/// credentials are involved.
		/// </summary>
		PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_printer_driver_parameters", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method GetPrinterDriverParameters from plugin “{0}” with argument(s) printer=\"{1}\" ({2})",
						plugin.Name,
						printer == null ? (Guid?)null : printer.Id,
						flowNumber));
			}
			#endregion
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// A null printer is passed on as null instead of being converted, so the overload
			// receives null for a missing printer.
			var printerInternal = printer != null
? GetPrintingDeviceInfoSource(printer)
: null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
				var result = GetPrinterDriverParameters(printerInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				return result;
			}
		}

		/// <summary>
		/// Reports whether this terminal is connected to the main terminal; it takes no arguments,
		/// so its only check is the extension point.
		/// </summary>
		bool IOperationServiceInternal.IsConnectedToMainTerminal()
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.is_connected_to_main_terminal", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method IsConnectedToMainTerminal from plugin “{0}” ({1})",
						plugin.Name,
						flowNumber));
			}
			#endregion
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
				// The bool result is traced as True or False in the End line before being
				// returned.
				var result = IsConnectedToMainTerminal();
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				return result;
			}
		}

		/// <summary>
		/// Adds or updates external data on a kitchen order and its cooking items in one call. It
		/// has no extension point check, so a notification handler's service may also call it, and
		/// it needs no credentials.
		/// </summary>
		void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order,
		IDictionary<string, ExternalDataItem> orderExternalData,
		IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.complex_add_or_update_kitchen_order_and_items_external_data", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			// The dictionaries are formatted with their own ToString, which for the standard
			// Dictionary prints the type name rather than the entries.
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})",
						plugin.Name,
						order == null ? (Guid?)null : order.Id,
						orderExternalData,
						itemsExternalData,
						flowNumber));
			}
			#endregion
			// Only the order is required; both dictionaries are passed to the overload as
			// received, null included.
			if(order == null) {
				throw new ArgumentNullException("order");
			}
			// The order is converted to its internal source outside the scope; the item keys in
			// itemsExternalData stay as the plugin's objects.
			var orderInternal = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderInternal, orderExternalData, itemsExternalData);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}

		/// <summary>
		/// Deletes external data from a kitchen order and its items by key set; like its add/update
		/// counterpart it skips the extension point check and needs no credentials.
		/// </summary>
		void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order,
		HashSet<string> orderExternalDataKeys,
		IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.complex_delete_kitchen_order_and_items_external_data", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalDataKeys=\"{2}\" itemsExternalDataKeys=\"{3}\" ({4})",
						plugin.Name,
						order == null ? (Guid?)null : order.Id,
						orderExternalDataKeys,
						itemsExternalDataKeys,
						flowNumber));
			}
			#endregion
			// The order is the only checked argument; the key sets reach the overload unchanged,
			// null included.
			if(order == null) {
				throw new ArgumentNullException("order");
			}
			var orderInternal = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexDeleteKitchenOrderAndItemsExternalData(orderInternal, orderExternalDataKeys, itemsExternalDataKeys);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}

		/// <summary>
		/// Prints a cash memo cheque for a past order on behalf of the user resolved from
		/// credentials, on the given printer if one is supplied.
		/// </summary>
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.print_cash_memo_cheque", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method PrintCashMemoCheque from plugin “{0}” with argument(s) pastOrder=\"{1}\" printer=\"{2}\" ({3})",
						plugin.Name,
						pastOrder,
						printer == null ? (Guid?)null : printer.Id,
						flowNumber));
			}
			#endregion
			// Credentials are checked before pastOrder, so a call missing both reports
			// "credentials".
			if(credentials == null) {
				throw new ArgumentNullException("credentials");
			}
			if(pastOrder == null) {
				throw new ArgumentNullException("pastOrder");
			}
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// As in GetPrinterDriverParameters, a missing printer reaches the overload as null
			// rather than being converted.
			var printerInternal = printer != null
? GetPrintingDeviceInfoSource(printer)
: null;
			using (PreventDisposing())
			{
				// The user is resolved inside the scope and passed first to the overload, ahead of
				// the past order and printer.
				var userInternal = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
				PrintCashMemoCheque(userInternal, pastOrder, printerInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method PrintCashMemoCheque from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}

		/// <summary>
		/// Builds the cash memo markup document for a past order without printing it. It has no
		/// extension point check and no credentials, so a notification handler's service can use it
		/// too.
		/// </summary>
		Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_memo_markup", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method GetCashMemoMarkup from plugin “{0}” with argument(s) pastOrder=\"{1}\" printingDeviceInfo=\"{2}\" ({3})",
						plugin.Name,
						pastOrder,
						printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id,
						flowNumber));
			}
			#endregion
			// pastOrder is the only required argument; printingDeviceInfo may be null.
			if(pastOrder == null) {
				throw new ArgumentNullException("pastOrder");
			}
			// A null device skips conversion and reaches the overload as null.
			var printingDeviceInfoInternal = printingDeviceInfo != null
? GetPrintingDeviceInfoSource(printingDeviceInfo)
: null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
				var result = GetCashMemoMarkup(pastOrder, printingDeviceInfoInternal);
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method GetCashMemoMarkup from plugin “{0}” with {1} ({2})",
							plugin.Name, result, flowNumber));
				}
				#endregion
				return result;
			}
		}

		/// <summary>
		/// Resets the order counter with no arguments and no user; only the extension point check
		/// guards it.
		/// </summary>
		void IOperationServiceInternal.ResetOrderCounter()
		{
			bool logEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var flowNumber = logEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.reset_order_counter", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			#region Logging
			if (logEnabled) {
				Log
					.Trace(string.Format(
						"Start method ResetOrderCounter from plugin “{0}” ({1})",
						plugin.Name,
						flowNumber));
			}
			#endregion
			// Restricted to the default operation service, so calls through a notification
			// handler's service throw before the counter is touched.
			if (extensionPoint != ExtensionPoints.None) {
				throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
				ResetOrderCounter();
				#region Logging
				if (logEnabled) {
					Log
						.Trace(string.Format(
							"End method ResetOrderCounter from plugin “{0}” ({1})",
							plugin.Name, flowNumber));
				}
				#endregion
			}
		}
	}
}
