/*
 * Forwards plugin calls for cash registers, kitchen orders, printers and the order counter from
 * the explicit IOperationServiceInternal members to same-named overloads of this partial class.
 * Each member follows one pattern: trace the arguments and null-check the required ones. Most
 * members then refuse to run when extensionPoint is nonzero. Device and order arguments go through
 * the matching Get...Source lookup, and inside a PreventDisposing scope the member resolves the
 * user from credentials where it takes them, calls the overload and traces the result. Checks run
 * in a fixed order, so a null argument raises ArgumentNullException even when the extension-point
 * check would also fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V9Preview4 {
	/// <summary>
	/// Сервис для выполнения операций
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region CashRegister

		/// <summary>
		/// Delegates to the CashRegisterOpenDrawer overload for the resolved register and user.
		/// ignoreSuspending is only traced and passed on; this member does not act on it.
		/// </summary>
		void IOperationServiceInternal.CashRegisterOpenDrawer(Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, Front.Api.Data.Security.ICredentials credentials) {
			// The start trace is always formatted; a null cashRegister appears as an empty string
			// there rather than causing an exception.
			Log.Trace(string.Format("Start method CashRegisterOpenDrawer with argument(s) cashRegister={0} ignoreSuspending={1} ", cashRegister, ignoreSuspending));
			// Credentials are validated first. cashRegister itself is not null-checked in this
			// member and goes straight to GetCashRegisterInfoSource.
			if (credentials == null) throw new ArgumentNullException("credentials");
			// As the message states, a nonzero extensionPoint marks an operation service given to
			// a notification event handler, and this operation must be made through the default
			// service instead.
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service."));
			}
			// The register lookup runs before the PreventDisposing scope is entered, so an
			// exception from it leaves that scope unopened.
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			// The object returned by PreventDisposing is disposed on every exit from this block,
			// including exceptions thrown by GetUser or by the delegated call.
			using (PreventDisposing()) {
				// The user is resolved only inside the scope and only after all argument and
				// extension-point checks have passed.
				var userSource = GetUser(credentials);	
				// Guarded so the plugin-name message is formatted only when debug logging is
				// enabled.
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
				CashRegisterOpenDrawer(userSource, cashRegisterInfoSource, ignoreSuspending);
				// Written only when the delegated call returns normally; an exception skips this
				// end trace.
				Log.Trace("End method CashRegisterOpenDrawer");
			}
		}

		/// <summary>
		/// Same pattern as the other register members, returning the bool from the
		/// CashRegisterDrawerIsOpened overload.
		/// </summary>
		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(Data.Device.ICashRegisterInfo cashRegister, ICredentials credentials) {
			Log.Trace(string.Format("Start method CashRegisterDrawerIsOpened with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			// Unlike its sibling members, this one rejects a null cashRegister explicitly, after
			// the credentials check and before the extension-point check.
			if (cashRegister == null) throw new ArgumentNullException("cashRegister");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
				var result = CashRegisterDrawerIsOpened(userSource, cashRegisterInfoSource);
				// String concatenation writes the bool as True or False in the trace text.
				Log.Trace("End method CashRegisterDrawerIsOpened with " + result);
				return result;
			}
		}

		/// <summary>
		/// Returns the PostResult from the GetCashRegisterData overload without changing it; a null
		/// result adds nothing after "with " in the trace.
		/// </summary>
		PostResult IOperationServiceInternal.GetCashRegisterData(Data.Device.ICashRegisterInfo cashRegister, ICredentials credentials) {
			Log.Trace(string.Format("Start method GetCashRegisterData with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
				PostResult result = GetCashRegisterData(userSource, cashRegisterInfoSource);
				Log.Trace("End method GetCashRegisterData with " + result);
				return result;
			}
		}

		/// <summary>
		/// The list of requested status fields goes to the overload as the same instance the caller
		/// passed. The start trace records only how many fields there are, so three fields log as
		/// "within 3 items".
		/// </summary>
		CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(Data.Device.ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials) {
			Log.Trace(string.Format("Start method GetCashRegisterStatus with argument(s) cashRegister={0} statusFields within {1} items ", cashRegister, statusFields.Count()));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (statusFields == null) throw new ArgumentNullException("statusFields");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
				CashRegisterStatus result = GetCashRegisterStatus(userSource, cashRegisterInfoSource, statusFields);
				Log.Trace("End method GetCashRegisterStatus with " + result);
				return result;
			}
		}

		/// <summary>
		/// The shortest register variant: it writes no debug message naming the plugin, and GetUser
		/// is called inline as the first argument, still inside the PreventDisposing scope.
		/// </summary>
		QueryInfoResult IOperationServiceInternal.GetQueryInfo(Data.Device.ICashRegisterInfo cashRegister, Front.Api.Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method GetQueryInfo with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var result = GetQueryInfo(GetUser(credentials), cashRegisterInfoSource);
				Log.Trace("End method GetQueryInfo with " + result);
				return result;
			}
		}

		/// <summary>
		/// The DirectIoTask goes to the overload unchanged. This member checks only that it is not
		/// null, after credentials and before the extension-point check.
		/// </summary>
		DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(Data.Device.ICashRegisterInfo cashRegister, DirectIoTask task, Front.Api.Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method CashRegisterDirectIO with argument(s) cashRegister={0} task={1} ", cashRegister, task));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (task == null) throw new ArgumentNullException("task");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
				var result = CashRegisterDirectIO(userSource, cashRegisterInfoSource, task);
				Log.Trace("End method CashRegisterDirectIO with " + result);
				return result;
			}
		}

		/// <summary>
		/// Takes only the register and credentials and returns the AutosearchDeviceSettingsResult
		/// from the overload as is.
		/// </summary>
		AutosearchDeviceSettingsResult IOperationServiceInternal.AutosearchSettings(Data.Device.ICashRegisterInfo cashRegister, Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method AutosearchSettings with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “AutosearchSettings” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling AutosearchSettings operation", plugin.Name);
				var result = AutosearchSettings(userSource, cashRegisterInfoSource);
				Log.Trace("End method AutosearchSettings with " + result);
				return result;
			}
		}

		/// <summary>
		/// task is required like in CashRegisterDirectIO, and its contents are not inspected here.
		/// The order of checks is credentials, then task, then extensionPoint.
		/// </summary>
		FiscalTagsResult IOperationServiceInternal.GetDocumentFiscalTags(Data.Device.ICashRegisterInfo cashRegister, GetFiscalTagsTask task, Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method GetDocumentFiscalTags with argument(s) cashRegister={0} task={1} ", cashRegister, task));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (task == null) throw new ArgumentNullException("task");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetDocumentFiscalTags” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling GetDocumentFiscalTags operation", plugin.Name);
				var result = GetDocumentFiscalTags(userSource, cashRegisterInfoSource, task);
				Log.Trace("End method GetDocumentFiscalTags with " + result);
				return result;
			}
		}

		/// <summary>
		/// The caller's List&lt;DeviceSetting&gt; is passed by reference, so the overload works on
		/// the same list instance the caller holds. Any change the overload makes to it is visible
		/// to the caller.
		/// </summary>
		ConfigureDeviceSettingsResult IOperationServiceInternal.ConfigureSettings(Data.Device.ICashRegisterInfo cashRegister, List<DeviceSetting> settings, Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method ConfigureSettings with argument(s) cashRegister={0} settings within {1} items ", cashRegister, settings.Count()));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (settings == null) throw new ArgumentNullException("settings");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “ConfigureSettings” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling ConfigureSettings operation", plugin.Name);
				var result = ConfigureSettings(userSource, cashRegisterInfoSource, settings);
				Log.Trace("End method ConfigureSettings with " + result);
				return result;
			}
		}

		/// <summary>
		/// Void delegation to CashRegisterStart. Nothing is returned, and the end trace appears
		/// only if the overload completes without throwing.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStart(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, ICredentials credentials) {
			Log.Trace(string.Format("Start method CashRegisterStart with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
				CashRegisterStart(userSource, cashRegisterInfoSource);
				Log.Trace("End method CashRegisterStart");
			}
		}

		/// <summary>
		/// Mirrors CashRegisterStart with the same checks in the same order, delegating to the
		/// CashRegisterStop overload.
		/// </summary>
		void IOperationServiceInternal.CashRegisterStop(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, ICredentials credentials) {
			Log.Trace(string.Format("Start method CashRegisterStop with argument(s) cashRegister={0} ", cashRegister));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
				CashRegisterStop(userSource, cashRegisterInfoSource);
				Log.Trace("End method CashRegisterStop");
			}
		}

		/// <summary>
		/// chequeSale is required and is checked after credentials. It is forwarded with the
		/// resolved register and user, and the overload's result is returned.
		/// </summary>
		CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials) {
			Log.Trace(string.Format("Start method CheckFfd12Marking with argument(s) cashRegister={0} chequeSale={1} ", cashRegister, chequeSale));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (chequeSale == null) throw new ArgumentNullException("chequeSale");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);	
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
				CheckFfd12MarkingResult result = CheckFfd12Marking(userSource, cashRegisterInfoSource, chequeSale);
				Log.Trace("End method CheckFfd12Marking with " + result);
				return result;
			}
		}
		#endregion CashRegister

		/// <summary>
		/// Needs no credentials and performs no user lookup or plugin debug message; only the
		/// cooking place type is required. Whatever the overload returns, including null, is traced
		/// and returned.
		/// </summary>
		IPointOfSale IOperationServiceInternal.TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType) {
			Log.Trace(string.Format("Start method TryGetPointOfSaleByCookingPlaceType with argument(s) cookingPlaceType={0} ", cookingPlaceType));
			if (cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “TryGetPointOfSaleByCookingPlaceType” cannot be called using operation service of notification event handler, use default operation service."));
			}
			// Like the register lookups, the cooking place type is resolved before the
			// PreventDisposing scope is entered.
			var cookingPlaceTypeSource = GetCookingPlaceTypeSource(cookingPlaceType);
			using (PreventDisposing()) {
				var result = TryGetPointOfSaleByCookingPlaceType(cookingPlaceTypeSource);
				Log.Trace("End method TryGetPointOfSaleByCookingPlaceType with " + result);
				return result;
			}
		}

		/// <summary>
		/// printer is optional: a null printer skips GetPrintingDeviceInfoSource and reaches the
		/// overload as null. No credentials are involved.
		/// </summary>
		PrinterDriverParameters IOperationServiceInternal.GetPrinterDriverParameters(IPrintingDeviceInfo printer) {
			Log.Trace(string.Format("Start method GetPrinterDriverParameters with argument(s) printer={0} ", printer));
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “GetPrinterDriverParameters” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var printingDeviceInfoSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling GetPrinterDriverParameters operation", plugin.Name);
				PrinterDriverParameters result = GetPrinterDriverParameters(printingDeviceInfoSource);
				Log.Trace("End method GetPrinterDriverParameters with " + result);
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments. Apart from the extension-point guard, it only traces and forwards
		/// the bool from the overload.
		/// </summary>
		bool IOperationServiceInternal.IsConnectedToMainTerminal() {
			Log.Trace(string.Format("Start method IsConnectedToMainTerminal"));
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service."));
			}
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling IsConnectedToMainTerminal operation", plugin.Name);
				bool result = IsConnectedToMainTerminal();
				Log.Trace("End method IsConnectedToMainTerminal with " + result);
				return result;
			}
		}

		/// <summary>
		/// Neither this member nor its delete counterpart checks extensionPoint, so a notification
		/// handler's service may call them too. Only order is null-checked. Both dictionaries go to
		/// the overload as given: orderExternalData is keyed by external data key, and
		/// itemsExternalData is keyed by cooking item, each with its own key-to-item dictionary.
		/// </summary>
		void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string /* key */, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string /* key */, ExternalDataItem>> itemsExternalData) {
			// The dictionaries are traced through their ToString; for the standard Dictionary type
			// that is the type name, not the contents.
			Log.Trace(string.Format("Start method ComplexAddOrUpdateKitchenOrderAndItemsExternalData with argument(s) order={0} orderExternalData={1} itemsExternalData={2} ", order, orderExternalData, itemsExternalData));
			if (order == null) throw new ArgumentNullException("order");
			// Only the order goes through a source lookup. The cooking-item keys inside
			// itemsExternalData are not converted here and reach the overload as the caller's own
			// objects.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling ComplexAddOrUpdateKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexAddOrUpdateKitchenOrderAndItemsExternalData(orderSource, orderExternalData, itemsExternalData);
				Log.Trace("End method ComplexAddOrUpdateKitchenOrderAndItemsExternalData");
			}
		}
		/// <summary>
		/// Counterpart of the add-or-update member: it takes sets of keys instead of value
		/// dictionaries, one set for the order and one per cooking item. The sets are not
		/// null-checked here.
		/// </summary>
		void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) {
			Log.Trace(string.Format("Start method ComplexDeleteKitchenOrderAndItemsExternalData with argument(s) order={0} orderExternalDataKeys={1} itemsExternalDataKeys={2} ", order, orderExternalDataKeys, itemsExternalDataKeys));
			if (order == null) throw new ArgumentNullException("order");
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling ComplexDeleteKitchenOrderAndItemsExternalData operation", plugin.Name);
				ComplexDeleteKitchenOrderAndItemsExternalData(orderSource, orderExternalDataKeys, itemsExternalDataKeys);
				Log.Trace("End method ComplexDeleteKitchenOrderAndItemsExternalData");
			}
		}

		/// <summary>
		/// pastOrder and credentials are required, credentials checked first. printer may be null
		/// and then reaches the overload as null instead of going through
		/// GetPrintingDeviceInfoSource.
		/// </summary>
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, Data.Security.ICredentials credentials) {
			Log.Trace(string.Format("Start method PrintCashMemoCheque with argument(s) pastOrder={0} printer={1} ", pastOrder, printer));
			if (credentials == null) throw new ArgumentNullException("credentials");
			if (pastOrder == null) throw new ArgumentNullException("pastOrder");
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service."));
			}
			var printingDeviceInfoSource = printer == null ? null : GetPrintingDeviceInfoSource(printer);
			using (PreventDisposing()) {
				var userSource = GetUser(credentials);
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
				PrintCashMemoCheque(userSource, pastOrder, printingDeviceInfoSource);
				Log.Trace("End method PrintCashMemoCheque");
			}
		}

		/// <summary>
		/// Has no credentials and no extension-point check, so any operation service may call it.
		/// The overload builds an XElement, which is traced and then assigned to the Document
		/// result.
		/// </summary>
		Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo) {
			Log.Trace(string.Format("Start method GetCashMemoMarkup with argument(s) pastOrder={0} printingDeviceInfo={1} ", pastOrder, printingDeviceInfo));
			if (pastOrder == null) throw new ArgumentNullException("pastOrder");
			var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
			// Declared outside the scope so the value can be returned after the PreventDisposing
			// object has been disposed.
			Front.Api.Data.Print.Document result;
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
				XElement xel = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);
				// Concatenation renders the whole XElement as XML text in the trace line, which
				// can make this entry long for large markup.
				Log.Trace("End method GetCashMemoMarkup with " + xel);
				result = xel;
			}
			// Returns after the using block has closed, unlike the sibling members that return
			// from inside it.
			return result;
		}

		/// <summary>
		/// Takes no arguments and no credentials, yet is guarded by the extension-point check like
		/// the register operations. The end trace is written only if ResetOrderCounter completes.
		/// </summary>
		void IOperationServiceInternal.ResetOrderCounter() {
			Log.Trace(string.Format("Start method ResetOrderCounter"));
			if (extensionPoint != 0) {
				throw new InvalidOperationException(string.Format("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service."));
			}
			using (PreventDisposing()) {
				if (Log.IsDebugEnabled) Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
				ResetOrderCounter();
				Log.Trace("End method ResetOrderCounter");
			}
		}
	}
}
