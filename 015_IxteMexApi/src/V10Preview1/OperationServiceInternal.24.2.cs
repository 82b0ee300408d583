/*
 * Explicit implementations of IOperationServiceInternal for the V10Preview1 plugin API, with types
 * taken from the assembly bound to the IxteMexApiV10Preview1 extern alias so they stay apart from
 * same-named types of other API versions. Most methods follow one sequence: record a telemetry
 * metric tagged with the API version and the plugin's name and version, write a start trace keyed
 * by a fresh GUID, and reject null required arguments. Next they refuse calls when extensionPoint
 * is not None and convert the API objects to source objects. Inside a PreventDisposing scope they
 * resolve the user from credentials, call the same-named overload and trace the end. The two
 * kitchen order external data methods skip the extension point check and take no credentials, and
 * TryGetPointOfSaleByCookingPlaceType writes no debug line.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	[Obsolete("This class is internal and could be changed or removed without notice. Use at your own risk.")]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Explicit interface implementation, reachable only through an IOperationServiceInternal
		/// reference; the real work is done by the class's same-named overload, which receives the
		/// resolved user and cash register sources.
		/// </summary>
		DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
		{
			// A new GUID per call is appended to both the start and end trace lines, so the pair
			// can be matched when calls from several plugins interleave in the log.
			var __invokeId = Guid.NewGuid();
			// The metric is recorded before any argument check, so calls that later throw for a
			// null argument or a wrong extension point are still counted.
			Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterDirectIO",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// cashRegister is read through ?. because it is never checked for null here; a null
			// register logs an empty Id and is handed to GetCashRegisterInfoSource as it is.
			Log.Trace(string.Format("Start method CashRegisterDirectIO from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, __invokeId));
			// credentials is checked before task, so when both are null the exception names
			// credentials.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (task == null)
				throw new ArgumentNullException("task");

			// Only an instance whose extensionPoint is None may run this; an instance tied to a
			// notification event handler is refused before any source conversion or user lookup
			// takes place.
			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// The cash register is converted before the PreventDisposing scope opens, so a failure
			// here throws with no scope to unwind.
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			// The disposable returned by PreventDisposing lives until the using block is left,
			// whether normally or by an exception, and is disposed at that point.
			using (PreventDisposing())
			{
				// The user is resolved only after every argument and extension point check has
				// passed, and inside the scope.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
				var __result = CashRegisterDirectIO(userSource, cashRegisterSource, task);
				// string.Format writes the result's ToString output, or an empty value for a null
				// result. If the call above throws, this line is never reached, so a start trace
				// with no matching end for the same GUID marks a failed call.
				Log.Trace(string.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// Same sequence as CashRegisterDirectIO but with no task argument, so credentials is the
		/// only argument rejected when null.
		/// </summary>
		AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("AutosearchSettings",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// The method and argument names are passed as format arguments instead of being
			// written into the text; the resulting trace has the same shape as the inline form.
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "AutosearchSettings", plugin.Name, "cashRegister", cashRegister?.Id, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
				var __result = AutosearchSettings(userSource, cashRegisterSource);
				Log.Trace(string.Format("End method AutosearchSettings from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// Same sequence as CashRegisterDirectIO, with a GetFiscalTagsTask passed unchanged to the
		/// overload after the null checks.
		/// </summary>
		FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("GetDocumentFiscalTags",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// task is written through its ToString before the null check, so a null task shows as
			// an empty value in the trace and then throws below.
			Log.Trace(string.Format("Start method GetDocumentFiscalTags from plugin “{0}” with argument(s) cashRegister=\"{1}\" task=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, task, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (task == null)
				throw new ArgumentNullException("task");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
				var __result = GetDocumentFiscalTags(userSource, cashRegisterSource, task);
				Log.Trace(string.Format("End method GetDocumentFiscalTags from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// The settings list goes to the overload as received; only the cash register is converted
		/// to a source.
		/// </summary>
		ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("ConfigureSettings",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// settings may still be null here, so the count is replaced by the text "null" instead
			// of calling Count() on it. With three settings the trace reads "settings within 3
			// items".
			Log.Trace(string.Format("Start method ConfigureSettings from plugin “{0}” with argument(s) cashRegister=\"{1}\" settings within {2} items ({3})", plugin.Name, cashRegister?.Id, settings == null ? "null" : settings.Count().ToString(), __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			// An empty list passes this check, because only null is rejected.
			if (settings == null)
				throw new ArgumentNullException("settings");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
				var __result = ConfigureSettings(userSource, cashRegisterSource, settings);
				Log.Trace(string.Format("End method ConfigureSettings from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// Returns nothing, so the end trace carries only the method name, plugin name and
		/// invocation GUID.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterStart",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "CashRegisterStart", plugin.Name, "cashRegister", cashRegister?.Id, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
				CashRegisterStart(userSource, cashRegisterSource);
				// If CashRegisterStart throws, this end trace is skipped while the scope is still
				// disposed.
				Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "CashRegisterStart", plugin.Name, __invokeId));
			}
		}

		/// <summary>
		/// Mirrors CashRegisterStart step for step, delegating to the CashRegisterStop overload
		/// instead.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("CashRegisterStop",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "CashRegisterStop", plugin.Name, "cashRegister", cashRegister?.Id, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
				CashRegisterStop(userSource, cashRegisterSource);
				Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "CashRegisterStop", plugin.Name, __invokeId));
			}
		}

		/// <summary>
		/// Validates credentials and then chequeSale, and passes the ChequeSale object unchanged to
		/// the overload together with the user and cash register sources.
		/// </summary>
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("CheckFfd12Marking",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// chequeSale is written through its ToString, not an Id, and before its null check.
			Log.Trace(string.Format("Start method CheckFfd12Marking from plugin “{0}” with argument(s) cashRegister=\"{1}\" chequeSale=\"{2}\" ({3})", plugin.Name, cashRegister?.Id, chequeSale, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (chequeSale == null)
				throw new ArgumentNullException("chequeSale");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");
			}

			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
				var __result = CheckFfd12Marking(userSource, cashRegisterSource, chequeSale);
				Log.Trace(string.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// Takes no credentials, so no user is resolved; the cooking place type is the only input
		/// and must not be null.
		/// </summary>
		IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("TryGetPointOfSaleByCookingPlaceType",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "TryGetPointOfSaleByCookingPlaceType", plugin.Name, "cookingPlaceType", cookingPlaceType?.Id, __invokeId));
			if (cookingPlaceType == null)
				throw new ArgumentNullException("cookingPlaceType");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// Converted before the scope opens, as the cash register is in the other methods.
			var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
			using (PreventDisposing())
			{
				// Unlike the neighbouring methods, no debug line records the plugin's call before
				// delegating.
				var __result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
				Log.Trace(string.Format("End method TryGetPointOfSaleByCookingPlaceType from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// printer is optional: there is no null check, and a null printer is carried through as a
		/// null source.
		/// </summary>
		PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("GetPrinterDriverParameters",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" ({4})", "GetPrinterDriverParameters", plugin.Name, "printer", printer?.Id, __invokeId));

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// A null printer skips GetPrintingDeviceInfoSource entirely, so the overload receives
			// null rather than a converted source.
			var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
				var __result = GetPrinterDriverParameters(printerSource);
				Log.Trace(string.Format("End method GetPrinterDriverParameters from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// Takes no arguments and resolves no user; the extension point restriction is the only
		/// check applied.
		/// </summary>
		bool IOperationServiceInternal.IsConnectedToMainTerminal()
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("IsConnectedToMainTerminal",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			Log.Trace(string.Format("Start method {0} from plugin “{1}” ({2})", "IsConnectedToMainTerminal", plugin.Name, __invokeId));

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
				var __result = IsConnectedToMainTerminal();
				Log.Trace(string.Format("End method IsConnectedToMainTerminal from plugin “{0}” with {1} ({2})", plugin.Name, __result, __invokeId));
				return __result;
			}
		}

		/// <summary>
		/// This method and its delete counterpart have no extensionPoint check, so, unlike the
		/// others here, they also run on the operation service given to a notification event
		/// handler. They take no credentials either.
		/// </summary>
		void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, IxteMex.Api.Data.Common.ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, IxteMex.Api.Data.Common.ExternalDataItem>> itemsExternalData)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("ComplexAddOrUpdateKitchenOrderAndItemsExternalData",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// Both dictionaries are written through their ToString, not item by item, so the trace
			// does not list the keys being changed.
			Log.Trace(string.Format("Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalData=\"{2}\" itemsExternalData=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalData, itemsExternalData, __invokeId));
			// Only order is validated; orderExternalData and itemsExternalData reach the overload
			// even when null.
			if (order == null)
				throw new ArgumentNullException("order");

			// Only the order is converted; the IKitchenOrderCookingItem keys of itemsExternalData
			// stay as received.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);
				Log.Trace(string.Format("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, __invokeId));
			}
		}

		/// <summary>
		/// Counterpart of the add-or-update method: the key sets name the external data entries to
		/// delete from the order and from each cooking item.
		/// </summary>
		void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("ComplexDeleteKitchenOrderAndItemsExternalData",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// The key sets are logged through ToString, like the dictionaries in the add-or-update
			// method.
			Log.Trace(string.Format("Start method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” with argument(s) order=\"{1}\" orderExternalDataKeys=\"{2}\" itemsExternalDataKeys=\"{3}\" ({4})", plugin.Name, order?.Id, orderExternalDataKeys, itemsExternalDataKeys, __invokeId));
			// Only order must be non-null; either key collection may be null when passed on.
			if (order == null)
				throw new ArgumentNullException("order");

			// As in the add-or-update method, the item keys of itemsExternalDataKeys are not
			// converted to sources.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexDeleteKitchenOrderAndItemsExternalData(orderSource, orderExternalDataKeys, itemsExternalDataKeys);
				Log.Trace(string.Format("End method ComplexDeleteKitchenOrderAndItemsExternalData from plugin “{0}” ({1})", plugin.Name, __invokeId));
			}
		}

		/// <summary>
		/// pastOrder is required and passed on as received, while printer is optional and converted
		/// only when present.
		/// </summary>
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
		{
			var __invokeId = Guid.NewGuid();
			Telemetry.BrarovoMetrics.RecordWithTags("PrintCashMemoCheque",
				new Dictionary<string, object>()
				{
					{ "ApiVersion", "V10Preview1" },
					{ "Plugin.name", plugin.Name },
					{ "Plugin.version", plugin.Version }
				});
			// pastOrder is written through its ToString, while printer is written by Id.
			Log.Trace(string.Format("Start method {0} from plugin “{1}” with argument(s) {2}=\"{3}\" {4}=\"{5}\" ({6})", "PrintCashMemoCheque", plugin.Name, "pastOrder", pastOrder, "printer", printer?.Id, __invokeId));
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			// credentials is checked before pastOrder, so with both null the exception names
			// credentials.
			if (pastOrder == null)
				throw new ArgumentNullException("pastOrder");

			if (extensionPoint != SynchronizedObject.ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
			}

			// A null printer bypasses GetPrintingDeviceInfoSource and reaches PrintCashMemoCheque
			// as a null source.
			var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
				PrintCashMemoCheque(userSource, pastOrder, printerSource);
				Log.Trace(string.Format("End method {0} from plugin “{1}” ({2})", "PrintCashMemoCheque", plugin.Name, __invokeId));
			}
		}
	}
}
