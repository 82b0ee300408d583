extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
using IxteMex.Api.Extensions;
namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Extensions;
	using Brarovo.CashServer.Services;
	using Brarovo.Framework.Common.Log;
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
	using Brarovo.Framework.Common;
	using Brarovo.Telemetry;

	using CashServer = Brarovo.CashServer.Services.Data;
	using CashServerKdsData = Brarovo.CashServer.Services.Data.Kitchen;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if REPEAT_OF_OperationServiceInternal_GetCashRegisterStatus // a repeat: OperationServiceInternal.GetCashRegisterStatus is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Explicit implementation of the V9 cash register status query. Each entry point here
		/// follows the same order: record the metric, trace the arguments, validate, check the
		/// calling context, resolve the API object into its cash server source, then run the
		/// operation inside PreventDisposing.
		/// </summary>
		CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
		{
			// Usage is recorded before any validation, so calls later rejected for null arguments
			// or the wrong context are still counted under this method name with the V9 and plugin
			// tags.
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetCashRegisterStatus), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// The null-conditional count is needed because this trace runs before statusFields is
			// validated. A null list logs an empty count here and is rejected just below.
			Log.Trace($"Start method {nameof(IOperationService.GetCashRegisterStatus)} with argument(s) cashRegister={cashRegister} statusFields within {statusFields?.Count()} items ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (statusFields == null)
			{
				throw new ArgumentNullException(nameof(statusFields));
			}
			// Only the default operation service may call this. An instance created for a
			// notification event handler has a non-None extension point and is refused before any
			// cash register lookup or user resolution happens.
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.GetCashRegisterStatus))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			// The cash register is resolved outside the PreventDisposing scope, so a failure here
			// surfaces before that scope is entered. A null cashRegister is not rejected in this
			// method and is handed on as it is.
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			// The scope is held for the whole operation, including user resolution and the final
			// trace, so the instance is not disposed while the call is in progress.
			using (PreventDisposing())
			{
				// Credentials are turned into a user only after the argument and context checks
				// pass, so rejected calls never reach user resolution.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCashRegisterStatus));
				// The list is passed on as received. An empty list passes the null check above.
				var result = GetCashRegisterStatus(user, cashRegisterApiSource, statusFields);
				Log.Trace($"End method {nameof(IOperationService.GetCashRegisterStatus)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetQueryInfo // a repeat: OperationServiceInternal.GetQueryInfo is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Same sequence as the status query, but without the debug line naming the calling plugin.
		/// </summary>
		QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetQueryInfo), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.GetQueryInfo)} with argument(s) cashRegister={cashRegister} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.GetQueryInfo))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				// The user is resolved inline, still inside the PreventDisposing scope.
				var result = GetQueryInfo(GetUser(credentials), cashRegisterApiSource);
				Log.Trace($"End method {nameof(IOperationService.GetQueryInfo)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterDirectIO // a repeat: OperationServiceInternal.CashRegisterDirectIO is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Passes a raw DirectIoTask to the register. Credentials and task are both required, and
		/// credentials are checked first.
		/// </summary>
		DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.CashRegisterDirectIO), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.CashRegisterDirectIO)} with argument(s) cashRegister={cashRegister} task={task} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			// The task was already written to the trace above, so a null task appears in the log
			// before this exception is thrown.
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.CashRegisterDirectIO))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterDirectIO));
				var result = CashRegisterDirectIO(user, cashRegisterApiSource, task);
				Log.Trace($"End method {nameof(IOperationService.CashRegisterDirectIO)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AutosearchSettings // a repeat: OperationServiceInternal.AutosearchSettings is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Requests automatic device settings search for the register. It takes no arguments beyond
		/// the register and credentials.
		/// </summary>
		AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.AutosearchSettings), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.AutosearchSettings)} with argument(s) cashRegister={cashRegister} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.AutosearchSettings))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.AutosearchSettings));
				var result = AutosearchSettings(user, cashRegisterApiSource);
				Log.Trace($"End method {nameof(IOperationService.AutosearchSettings)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetDocumentFiscalTags // a repeat: OperationServiceInternal.GetDocumentFiscalTags is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Reads fiscal tags for a document. The task is required and is checked after credentials.
		/// </summary>
		FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetDocumentFiscalTags), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.GetDocumentFiscalTags)} with argument(s) cashRegister={cashRegister} task={task} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (task == null)
			{
				throw new ArgumentNullException(nameof(task));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.GetDocumentFiscalTags))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetDocumentFiscalTags));
				var result = GetDocumentFiscalTags(user, cashRegisterApiSource, task);
				Log.Trace($"End method {nameof(IOperationService.GetDocumentFiscalTags)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ConfigureSettings // a repeat: OperationServiceInternal.ConfigureSettings is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Applies device settings to the register. The list is required but may be empty.
		/// </summary>
		ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.ConfigureSettings), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// As with statusFields, the count is read null-safely because validation comes after
			// the trace.
			Log.Trace($"Start method {nameof(IOperationService.ConfigureSettings)} with argument(s) cashRegister={cashRegister} settings within {settings?.Count()} items ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (settings == null)
			{
				throw new ArgumentNullException(nameof(settings));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.ConfigureSettings))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ConfigureSettings));
				var result = ConfigureSettings(user, cashRegisterApiSource, settings);
				Log.Trace($"End method {nameof(IOperationService.ConfigureSettings)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStart // a repeat: OperationServiceInternal.CashRegisterStart is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Starts the cash register. It returns nothing, so the end trace carries no result.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.CashRegisterStart), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.CashRegisterStart)} with argument(s) cashRegister={cashRegister} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.CashRegisterStart))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterStart));
				CashRegisterStart(user, cashRegisterApiSource);
				Log.Trace($"End method {nameof(IOperationService.CashRegisterStart)}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CashRegisterStop // a repeat: OperationServiceInternal.CashRegisterStop is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Stops the cash register. It uses the same checks and ordering as CashRegisterStart.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.CashRegisterStop), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.CashRegisterStop)} with argument(s) cashRegister={cashRegister} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.CashRegisterStop))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CashRegisterStop));
				CashRegisterStop(user, cashRegisterApiSource);
				Log.Trace($"End method {nameof(IOperationService.CashRegisterStop)}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_CheckFfd12Marking // a repeat: OperationServiceInternal.CheckFfd12Marking is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Checks marking data for a sale against the register. The sale object is required.
		/// </summary>
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.CheckFfd12Marking), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.CheckFfd12Marking)} with argument(s) cashRegister={cashRegister} chequeSale={chequeSale} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (chequeSale == null)
			{
				throw new ArgumentNullException(nameof(chequeSale));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.CheckFfd12Marking))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			var cashRegisterApiSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.CheckFfd12Marking));
				var result = CheckFfd12Marking(user, cashRegisterApiSource, chequeSale);
				Log.Trace($"End method {nameof(IOperationService.CheckFfd12Marking)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPointOfSaleByCookingPlaceType // a repeat: OperationServiceInternal.TryGetPointOfSaleByCookingPlaceType is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Needs no credentials. A null cooking place type is rejected before the context check.
		/// </summary>
		IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)} with argument(s) cookingPlaceType={cookingPlaceType} ");
			if (cookingPlaceType == null)
			{
				throw new ArgumentNullException(nameof(cookingPlaceType));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			// The cooking place type is converted into its cash server source before the
			// PreventDisposing scope, in the same way cash registers are.
			var cpdsSource = GetCookingPlaceTypeSource(cookingPlaceType);
			using (PreventDisposing())
			{
				var result = TryGetPointOfSaleByCookingPlaceType(cpdsSource);
				Log.Trace($"End method {nameof(IOperationService.TryGetPointOfSaleByCookingPlaceType)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrinterDriverParameters // a repeat: OperationServiceInternal.GetPrinterDriverParameters is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Takes no credentials and no null check. A null printer is allowed and passed on as null.
		/// </summary>
		PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetPrinterDriverParameters), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.GetPrinterDriverParameters)} with argument(s) printer={printer} ");
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.GetPrinterDriverParameters))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			// Only a non-null printer is converted, so the inner method must accept a null device.
			var cashServerPrinter = (printer != null) ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetPrinterDriverParameters));
				var result = GetPrinterDriverParameters(cashServerPrinter);
				Log.Trace($"End method {nameof(IOperationService.GetPrinterDriverParameters)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_IsConnectedToMainTerminal // a repeat: OperationServiceInternal.IsConnectedToMainTerminal is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Takes no arguments. Only the calling context restricts it.
		/// </summary>
		bool IOperationServiceInternal.IsConnectedToMainTerminal()
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.IsConnectedToMainTerminal), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.IsConnectedToMainTerminal)}");
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.IsConnectedToMainTerminal))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.IsConnectedToMainTerminal));
				var result = IsConnectedToMainTerminal();
				Log.Trace($"End method {nameof(IOperationService.IsConnectedToMainTerminal)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ComplexAddOrUpdateKitchenOrderAndItemsExternalData // a repeat: OperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Unlike the cash register methods, this takes no credentials and has no extension point
		/// check, so it can also be called from a notification event handler's operation service.
		/// </summary>
		void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.ComplexAddOrUpdateKitchenOrderAndItemsExternalData), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.ComplexAddOrUpdateKitchenOrderAndItemsExternalData)} with argument(s) order={order} orderExternalData={orderExternalData} itemsExternalData={itemsExternalData} ");
			// Only the order is required. Either dictionary may be null and is passed through
			// unchanged.
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			// The order is converted to its cash server form before the scope, so a conversion
			// failure is thrown before PreventDisposing is entered.
			var cashServerOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ComplexAddOrUpdateKitchenOrderAndItemsExternalData));
				ComplexAddOrUpdateKitchenOrderAndItemsExternalData(cashServerOrder, orderExternalData, itemsExternalData);
				Log.Trace($"End method {nameof(IOperationService.ComplexAddOrUpdateKitchenOrderAndItemsExternalData)}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ComplexDeleteKitchenOrderAndItemsExternalData // a repeat: OperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Mirrors the add-or-update method: no credentials, no context check, and only the order
		/// is validated. The key sets may be null.
		/// </summary>
		void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.ComplexDeleteKitchenOrderAndItemsExternalData), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.ComplexDeleteKitchenOrderAndItemsExternalData)} with argument(s) order={order} orderExternalDataKeys={orderExternalDataKeys} itemsExternalDataKeys={itemsExternalDataKeys} ");
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			var cashServerOrder = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ComplexDeleteKitchenOrderAndItemsExternalData));
				ComplexDeleteKitchenOrderAndItemsExternalData(cashServerOrder, orderExternalDataKeys, itemsExternalDataKeys);
				Log.Trace($"End method {nameof(IOperationService.ComplexDeleteKitchenOrderAndItemsExternalData)}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_PrintCashMemoCheque // a repeat: OperationServiceInternal.PrintCashMemoCheque is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Prints a cash memo for a past order. Credentials and the order are required, while the
		/// printer is optional.
		/// </summary>
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.PrintCashMemoCheque), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.PrintCashMemoCheque)} with argument(s) pastOrder={pastOrder} printer={printer} ");
			if (credentials == null)
			{
				throw new ArgumentNullException(nameof(credentials));
			}
			if (pastOrder == null)
			{
				throw new ArgumentNullException(nameof(pastOrder));
			}
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.PrintCashMemoCheque))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			// A null printer is passed on as null rather than converted.
			var cashServerPrinter = (printer != null) ? GetPrintingDeviceInfoSource(printer) : null;
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.PrintCashMemoCheque));
				PrintCashMemoCheque(user, pastOrder, cashServerPrinter);
				Log.Trace($"End method {nameof(IOperationService.PrintCashMemoCheque)}");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_GetCashMemoMarkup // a repeat: OperationServiceInternal.GetCashMemoMarkup is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Builds the cash memo markup without printing. It requires no credentials and has no
		/// context check. Only the past order must be non-null.
		/// </summary>
		Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.GetCashMemoMarkup), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.GetCashMemoMarkup)} with argument(s) pastOrder={pastOrder} printingDeviceInfo={printingDeviceInfo} ");
			if (pastOrder == null)
			{
				throw new ArgumentNullException(nameof(pastOrder));
			}
			// The printing device is optional, so conversion happens only when one is given.
			var cashMemoPrinter = printingDeviceInfo != null ? GetPrintingDeviceInfoSource(printingDeviceInfo) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.GetCashMemoMarkup));
				var result = GetCashMemoMarkup(pastOrder, cashMemoPrinter);
				Log.Trace($"End method {nameof(IOperationService.GetCashMemoMarkup)} with {result}");
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ResetOrderCounter // a repeat: OperationServiceInternal.ResetOrderCounter is built in OperationServiceInternal.CashRegisterAndCashMemo.cs
		/// <summary>
		/// Resets the order counter. It takes no credentials, but it is limited to the default
		/// operation service.
		/// </summary>
		void IOperationServiceInternal.ResetOrderCounter()
		{
			BrarovoMetrics.RecordWithTags(nameof(IOperationService.ResetOrderCounter), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationService.ResetOrderCounter)}");
			if (extensionPoint != ExtensionPoints.None)
			{
				string errorString = $"Method “{(nameof(IOperationService.ResetOrderCounter))}” cannot be called using operation service of notification event handler, use default operation service.";
				throw new InvalidOperationException(errorString);
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationService.ResetOrderCounter));
				ResetOrderCounter();
				Log.Trace($"End method {nameof(IOperationService.ResetOrderCounter)}");
			}
		}
#endif

		/// <summary>
		/// Takes no credentials, performs no context check and does no argument validation. Any
		/// Guid, including Guid.Empty, is passed straight through.
		/// </summary>
		IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
		{
			// Metrics and traces use the internal interface name here, while the other methods use
			// the IOperationService name, so this call is tagged under IOperationServiceInternal.
			BrarovoMetrics.RecordWithTags(nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts), new Dictionary<string, object> { { "ApiVersion", "V9" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with argument(s) orderId={orderId} ");
			// Even this unchecked call holds the PreventDisposing scope until the result has been
			// traced.
			using (PreventDisposing())
			{
				var result = GetCardLoyaltyDiscounts(orderId);
				Log.Trace($"End method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with {result}");
				return result;
			}
		}
	}
}
