extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
		{
			// This id appears only in the Start and End trace lines, so the two can be matched
			// when calls from several plugins interleave. A call that throws logs a Start with no
			// matching End.
			var id = Guid.NewGuid();
			// The metric is recorded before any argument check, so calls rejected for null
			// arguments or a wrong extension point are still counted, tagged with the plugin name
			// and version.
			BrarovoMetrics.RecordWithTags("AddOrUpdateCustomData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({id})");
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			if (value == null)
				throw new ArgumentNullException(nameof(value));
			// Custom data may be touched only through the default operation service. The copy
			// handed to notification event handlers carries a different extensionPoint and is
			// refused here, before any work or disposal guard is taken.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			// PreventDisposing is held only around the call into the implementation and the End
			// trace. Argument checks run before it, so a rejected call never takes the guard.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
				AddOrUpdateCustomData(key, value);
				Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Returns whatever the implementation reports for the key; a missing key is not turned
		/// into an exception here.
		/// </summary>
		bool IOperationServiceInternal.TryRemoveCustomData(string key)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryRemoveCustomData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({id})");
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
				var result = TryRemoveCustomData(key);
				Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// The result may be null when nothing is stored for the key. The End trace then prints an
		/// empty value.
		/// </summary>
		string IOperationServiceInternal.TryGetCustomData(string key)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("TryGetCustomData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({id})");
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
				var result = TryGetCustomData(key);
				Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		void IOperationServiceInternal.ClearCustomData()
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("ClearCustomData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({id})");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
				ClearCustomData();
				Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// The same extension point rule as the other custom data members applies, though no
		/// argument is taken.
		/// </summary>
		IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetAllCustomData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({id})");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
				var result = GetAllCustomData();
				Log.Trace($"End method GetAllCustomData from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// Unlike the custom data and cash register members, this read has no extension point
		/// check, so notification handlers may call it too.
		/// </summary>
		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetHostTerminalRestaurantSections", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({id})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
				// A fresh Projector is created per call and is not shared between calls.
				var projector = new Projector();
				// ToList forces the projection to run now, while the disposal guard is still held.
				// A lazy sequence returned past the using block would be enumerated after the
				// guard is released.
				var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({id})");
				return result;
			}
		}

		IReadOnlyList<ITable> IOperationServiceInternal.GetRestaurantSectionTables(IRestaurantSection section)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetRestaurantSectionTables", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// The section id is logged as null rather than dereferenced, so the Start trace is
			// written even for the null argument rejected just below.
			Log.Trace($"Start method GetRestaurantSectionTables from plugin “{plugin.Name}” with argument(s) section=\"{(section == null ? (Guid?)null : section.Id)}\" ({id})");
			if (section == null)
				throw new ArgumentNullException(nameof(section));
			// The API section is resolved to its source object outside the disposal guard, right
			// after the null check.
			var sectionSource = GetRestaurantSectionSource(section);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
				var projector = new Projector();
				var result = GetRestaurantSectionTables(sectionSource).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetRestaurantSectionTables from plugin “{plugin.Name}” with {result.Count} items ({id})");
				return result;
			}
		}

		/// <summary>
		/// A null date is passed through unchanged to the implementation; no default date is chosen
		/// here. This read is also allowed from notification handlers.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCurrencyRates", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetCurrencyRates from plugin “{plugin.Name}” with argument(s) date=\"{date}\" ({id})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
				var result = GetCurrencyRates(date);
				Log.Trace($"End method GetCurrencyRates from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// Rates for an order come from GetCurrentOrFixedCurrencyRates on the order's source
		/// object, not from GetCurrencyRates with a date.
		/// </summary>
		Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCurrencyRatesForOrder", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with argument(s) order=\"{(order == null ? (Guid?)null : order.Id)}\" ({id})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// Converting the order happens only after the null check, so GetOrderSource never
			// receives null from this member.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
				var result = GetCurrentOrFixedCurrencyRates(orderSource);
				Log.Trace($"End method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// The cash register members share one sequence. They check credentials, then the extension
		/// point, then resolve the register outside the guard, and resolve the user inside it.
		/// </summary>
		PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("OpenCashRegisterSession", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method OpenCashRegisterSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" ({id})");
			// Credentials are checked before the extension point, so a null credentials argument
			// is reported as ArgumentNullException even when the call comes through a notification
			// handler's service.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
			// cashRegister is not null-checked in this member; a null value is passed on to
			// GetCashRegisterInfoSource as is.
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				// The user is resolved from credentials inside the disposal guard, after the
				// register has already been resolved outside it.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
				var result = OpenCashRegisterSession(userSource, cashRegisterSource);
				Log.Trace($"End method OpenCashRegisterSession from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// printCashRegisterTape is passed through unchanged. The extension point rule keeps
		/// closing the day out of notification handlers.
		/// </summary>
		PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("DoZReport", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method DoZReport from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
				var result = DoZReport(userSource, cashRegisterSource, printCashRegisterTape);
				Log.Trace($"End method DoZReport from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// ignoreSuspending is forwarded unchanged. The method returns nothing, so the End trace
		/// carries no result.
		/// </summary>
		void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CashRegisterOpenDrawer", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" ignoreSuspending=\"{ignoreSuspending}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
				CashRegisterOpenDrawer(userSource, cashRegisterSource, ignoreSuspending);
				Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({id})");
			}
		}

		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CashRegisterDrawerIsOpened", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			// This is the only cash register member that rejects a null cashRegister itself. The
			// others hand it straight to GetCashRegisterInfoSource.
			if (cashRegister == null)
				throw new ArgumentNullException(nameof(cashRegister));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
				var result = CashRegisterDrawerIsOpened(userSource, cashRegisterSource);
				Log.Trace($"End method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCashRegisterData", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetCashRegisterData from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
				var result = GetCashRegisterData(userSource, cashRegisterSource);
				Log.Trace($"End method GetCashRegisterData from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		// GetCashRegisterStatus and GetQueryInfo are built from OperationServiceInternal.CashRegisterOperations.cs: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_INTERNAL_CASH_REGISTER_OPERATIONS
		CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetCashRegisterStatus", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// Count() is called only when statusFields is non-null, so the Start trace is still
			// written for the null list rejected below.
			Log.Trace($"Start method GetCashRegisterStatus from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" statusFields within {(statusFields == null ? "null" : statusFields.Count().ToString())} items ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			// An empty statusFields list passes this check and is forwarded as is.
			if (statusFields == null)
				throw new ArgumentNullException(nameof(statusFields));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
				var result = GetCashRegisterStatus(userSource, cashRegisterSource, statusFields);
				Log.Trace($"End method GetCashRegisterStatus from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
		{
			var id = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetQueryInfo", new Dictionary<string, object> { { "ApiVersion", "V10Preview1" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetQueryInfo from plugin “{plugin.Name}” with argument(s) cashRegister=\"{(cashRegister == null ? (Guid?)null : cashRegister.Id)}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(@"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
			var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				// No Debug line is written before this call, unlike the other members; only the
				// Start and End traces mark it.
				var result = GetQueryInfo(userSource, cashRegisterSource);
				Log.Trace($"End method GetQueryInfo from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}
#endif
	}
}
