/*
 * Exposes version V10 plugin calls for restaurant sections, tables, currency rates, custom data
 * and cash register commands, each as an explicit interface member that wraps an inner method of
 * this class. Every call first records a telemetry metric tagged with the API version and the
 * calling plugin, then writes a start trace line and validates its arguments. Plugin-side
 * arguments are mapped to server-side sources, credentials become a user inside a PreventDisposing
 * scope, and the inner method runs there. Server results are then projected back into API types,
 * and an end trace line carries the same correlation id as the start line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using log4net;
using log4net.Core;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns the inner GetAllCustomData dictionary unchanged, with no projection, and only to
		/// callers using the default operation service.
		/// </summary>
		System.Collections.Generic.IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
		{
			// Checked once per call, so the GUID and the formatted trace strings are built only
			// when trace output is on; with trace off the id stays empty and neither Trace call
			// runs.
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// The id appears in both the start and the end trace line of one call, so the matching
			// pair can be found among the lines of other calls.
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// Recorded before any argument or extension point check, so calls that then throw are
			// still counted under this metric name.
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_all_custom_data",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Concat("Start method GetAllCustomData from plugin “", plugin.Name, "” (", loggerMessageId, ")"));

			// Any extensionPoint other than None makes the call fail with
			// InvalidOperationException before any work is done; per the message, that is the case
			// for a notification event handler's service.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The inner call and the end trace both run inside this scope; if the inner call
			// throws, the exception leaves the scope, no end trace is written, and the start line
			// is the only trace of the call.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
				System.Collections.Generic.IDictionary<string, string> retval;
				{
					retval = GetAllCustomData();
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetAllCustomData from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// There is no extension point check here, so this call is accepted from a notification
		/// handler's service as well as from the default one.
		/// </summary>
		System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_host_terminal_restaurant_sections",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Concat("Start method GetHostTerminalRestaurantSections from plugin “", plugin.Name, "” (", loggerMessageId, ")"));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
				// A new Projector is created for each call and turns every server-side
				// IRestaurantSection into the API's IRestaurantSection.
				global::IxteMex.Api.V10.Data.Projector projector;
				projector = new global::IxteMex.Api.V10.Data.Projector();
				System.Collections.Generic.List<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> retval;
				{
					// Select is lazy; ToList forces every projection here, inside the
					// PreventDisposing scope, rather than when the plugin later enumerates the
					// result. An empty server list gives an empty list, and the end trace then
					// reports 0 items.
					retval = GetHostTerminalRestaurantSections().Select((global::Brarovo.CashServer.Services.Data.IRestaurantSection e) =>
					{
						return projector.CreateFrom(e);
					}).ToList();
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetHostTerminalRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, retval.Count, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// Follows the same flow as GetHostTerminalRestaurantSections, but for the tables of one
		/// section passed in by the plugin.
		/// </summary>
		System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetRestaurantSectionTables(IxteMex.Api.Data.Organization.Sections.IRestaurantSection section)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_restaurant_section_tables",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// The argument is logged by Id only; a null section gives a null value, which
			// String.Format prints as an empty string, so the line reads section="" just before
			// the ArgumentNullException below.
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetRestaurantSectionTables from plugin “{0}” with argument(s) section=\"{1}\" ({2})", plugin.Name, (section == null?null:new System.Nullable<System.Guid>(section.Id)), loggerMessageId));

			// This check comes after the start trace, so a call rejected for a null section still
			// leaves a trace line.
			if (section == null)
				throw new ArgumentNullException("section");

			global::Brarovo.CashServer.Services.Data.IRestaurantSection section_;
			// The plugin's section is mapped to the server-side object before the PreventDisposing
			// scope opens, so any exception from this mapping escapes before that scope.
			section_ = GetRestaurantSectionSource(section);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
				global::IxteMex.Api.V10.Data.Projector projector;
				projector = new global::IxteMex.Api.V10.Data.Projector();
				System.Collections.Generic.List<IxteMex.Api.Data.Organization.Sections.ITable> retval;
				{
					// Each server ITable goes through the same Projector instance, and ToList
					// materializes them all while the scope is still held.
					retval = GetRestaurantSectionTables(section_).Select((global::Brarovo.CashServer.Services.Data.ITable e) =>
					{
						return projector.CreateFrom(e);
					}).ToList();
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetRestaurantSectionTables from plugin “{0}” with {1} items ({2})", plugin.Name, retval.Count, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// date is nullable and not checked, so a null date is forwarded as is to the inner
		/// GetCurrencyRates.
		/// </summary>
		System.Collections.Generic.Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(global::System.Nullable<System.DateTime> date)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_currency_rates",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// A null date prints as an empty string, so the trace reads date="".
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetCurrencyRates from plugin “{0}” with argument(s) date=\"{1}\" ({2})", plugin.Name, date, loggerMessageId));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
				System.Collections.Generic.Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> retval;
				{
					// The dictionary maps each additional currency to a decimal value and goes
					// back to the plugin without projection.
					retval = GetCurrencyRates(date);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetCurrencyRates from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// Unlike GetCurrencyRates, this call takes no date; the lookup is driven by the given
		/// order.
		/// </summary>
		System.Collections.Generic.Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IxteMex.Api.Data.Orders.IOrder order)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_currency_rates_for_order",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetCurrencyRatesForOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})", plugin.Name, (order == null?null:new System.Nullable<System.Guid>(order.Id)), loggerMessageId));

			if (order == null)
				throw new ArgumentNullException("order");

			global::Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order_;
			// GetOrderSource resolves the plugin's IOrder to the server's IBaseOrderEntity, and
			// the lookup below works on that entity rather than on the API view.
			order_ = GetOrderSource(order);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
				System.Collections.Generic.Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> retval;
				{
					// The call goes to GetCurrentOrFixedCurrencyRates with the server order
					// entity, not to GetCurrencyRates with a date.
					retval = GetCurrentOrFixedCurrencyRates(order_);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetCurrencyRatesForOrder from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// The cash register calls below share one sequence: credentials null check, extension
		/// point check, register source lookup, then user resolution and the inner call inside the
		/// scope.
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.OpenCashRegisterSession(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.open_cash_register_session",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method OpenCashRegisterSession from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), loggerMessageId));

			// Credentials are checked before the extension point, so null credentials from a
			// notification handler's service yield ArgumentNullException, not
			// InvalidOperationException.
			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			// The register is resolved before the scope opens, so a register that cannot be mapped
			// fails here, before the credentials are turned into a user.
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				// GetUser turns the plugin's credentials into the server user that the inner
				// command receives; it is resolved again on every call and kept only in this
				// local.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
				IxteMex.Api.Data.Device.Results.PostResult retval;
				{
					retval = OpenCashRegisterSession(user, cashRegister_);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method OpenCashRegisterSession from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// printCashRegisterTape is logged in the start trace and passed unchanged to the inner
		/// DoZReport; everything else follows the OpenCashRegisterSession flow.
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.DoZReport(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.do_z_report",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method DoZReport from plugin “{0}” with argument(s) cashRegister=\"{1}\" printCashRegisterTape=\"{2}\" ({3})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), printCashRegisterTape, loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
				IxteMex.Api.Data.Device.Results.PostResult retval;
				{
					retval = DoZReport(user, cashRegister_, printCashRegisterTape);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method DoZReport from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		void IOperationServiceInternal.CashRegisterOpenDrawer(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.cash_register_open_drawer",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method CashRegisterOpenDrawer from plugin “{0}” with argument(s) cashRegister=\"{1}\" ignoreSuspending=\"{2}\" ({3})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), ignoreSuspending, loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
				// ignoreSuspending is forwarded unchanged; with no return value, a failure can
				// reach the plugin only as an exception.
				CashRegisterOpenDrawer(user, cashRegister_, ignoreSuspending);
				if (loggerTraceEnabled)
					Log.Trace(string.Concat("End method CashRegisterOpenDrawer from plugin “", plugin.Name, "” (", loggerMessageId, ")"));
				return;
			}
		}

		/// <summary>
		/// This is the only method in this group that rejects a null cashRegister itself, after the
		/// credentials check and before the extension point check.
		/// </summary>
		bool IOperationServiceInternal.CashRegisterDrawerIsOpened(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.cash_register_drawer_is_opened",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method CashRegisterDrawerIsOpened from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			// The checks run in the order credentials, cashRegister, extension point; when both
			// arguments are null, the exception names credentials.
			if (cashRegister == null)
				throw new ArgumentNullException("cashRegister");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
				bool retval;
				{
					retval = CashRegisterDrawerIsOpened(user, cashRegister_);
				}
				// The bool result prints as True or False in the end trace.
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method CashRegisterDrawerIsOpened from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// Returns a PostResult and takes no arguments beyond the register and credentials,
		/// following the OpenCashRegisterSession flow.
		/// </summary>
		IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.GetCashRegisterData(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_cash_register_data",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetCashRegisterData from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
				IxteMex.Api.Data.Device.Results.PostResult retval;
				{
					retval = GetCashRegisterData(user, cashRegister_);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetCashRegisterData from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// statusFields is forwarded unchanged to the inner GetCashRegisterStatus and must not be
		/// null; an empty list passes the check.
		/// </summary>
		IxteMex.Api.Data.Device.Results.CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_cash_register_status",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			// The start trace shows only the field count, so two fields give "within 2 items"; a
			// missing list shows the word null and is rejected below.
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetCashRegisterStatus from plugin “{0}” with argument(s) cashRegister=\"{1}\" statusFields within {2} items ({3})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), statusFields == null ? "null" : statusFields.Count(), loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			// This check comes after the credentials check, so when both are null the credentials
			// exception is the one thrown.
			if (statusFields == null)
				throw new ArgumentNullException("statusFields");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
				IxteMex.Api.Data.Device.Results.CashRegisterStatus retval;
				{
					retval = GetCashRegisterStatus(user, cashRegister_, statusFields);
				}
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetCashRegisterStatus from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}

		/// <summary>
		/// Returns a QueryInfoResult after the same checks as the other cash register calls; no
		/// Debug line is written, so the trace lines are its only log entries.
		/// </summary>
		IxteMex.Api.Data.Device.Results.QueryInfoResult IOperationServiceInternal.GetQueryInfo(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials)
		{
			bool loggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string loggerMessageId = loggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags(
				"brarovo.api.get_query_info",
				new Dictionary<string, object>
				{
					{ "brarovo.api_version", "V10" },
					{ "brarovo.plugin.name", plugin.Name },
					{ "brarovo.plugin.version", plugin.Version },
				});
			if (loggerTraceEnabled)
				Log.Trace(string.Format("Start method GetQueryInfo from plugin “{0}” with argument(s) cashRegister=\"{1}\" ({2})", plugin.Name, (cashRegister == null?null:new System.Nullable<System.Guid>(cashRegister.Id)), loggerMessageId));

			if (credentials == null)
				throw new ArgumentNullException("credentials");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(
					"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
			}
			global::Brarovo.CashServer.Services.Data.ICashRegister cashRegister_;
			cashRegister_ = GetCashRegisterInfoSource(cashRegister);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				IxteMex.Api.Data.Device.Results.QueryInfoResult retval;
				{
					retval = GetQueryInfo(user, cashRegister_);
				}
				// The QueryInfoResult appears in the trace through its ToString, and the line uses
				// the same correlation id as the start line.
				if (loggerTraceEnabled)
					Log.Trace(string.Format("End method GetQueryInfo from plugin “{0}” with {1} ({2})", plugin.Name, @retval, loggerMessageId));
				return retval;
			}
		}
	}
}
