/*
 * Exposes the plugin-facing IOperationServiceInternal calls as thin wrappers around internal
 * methods of this partial class. The calls cover custom key/value data, restaurant sections and
 * tables, currency rates and cash register actions. Every wrapper runs the same sequence. It
 * decides once whether trace logging is on, records a tagged usage metric and writes a start
 * trace. It then checks arguments and, in most wrappers, the extension point, and converts API
 * objects to internal sources where needed. Last, it makes the internal call inside a
 * PreventDisposing using block, with a debug line and an end trace. Cash register wrappers also
 * resolve a user from the credentials inside that block, and list results are projected into API
 * types before the block closes.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using log4net.Core;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>
    /// Предоставлятор внутренней реализации OperationService
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Реализация методов IOperationServiceInternal

        /// <summary>
        /// Stores a key/value pair through the internal AddOrUpdateCustomData. Both strings must be
        /// non-null, and the service must belong to the default extension point.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateCustomData(string key, string value)
        {
            // The trace level is read once and reused. The start and end lines are therefore
            // written or skipped together, and the GUID and the interpolated strings are never
            // built when tracing is off.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh GUID pairs this call's start and end trace lines, since both end with the
            // same "(id)" suffix. When tracing is off the empty string is never written anywhere.
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument or extension point check. Calls later
            // rejected for a null key or the wrong service are still counted, tagged with the
            // constant API version plus the plugin name and version.
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_or_update_custom_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            // Key and value are written verbatim into the trace line. A null argument interpolates
            // as an empty string, so the line is still written before the null check below throws.
            if (isTraceEnabled)
                Log.Trace($"Start method AddOrUpdateCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" value=\"{value}\" ({sessionId})");
            // These checks run after the metric and the start trace. A rejected call can therefore
            // leave a start trace line with no matching end line.
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            // Only a service whose extensionPoint equals the enum default may change custom data.
            // For any other value the call throws here, before any internal state is touched.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “AddOrUpdateCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // Whatever PreventDisposing returns is held for the internal call and disposed when
            // the block exits, whether normally or through an exception.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateCustomData operation", plugin.Name);
                // Explicit interface implementations cannot be called by simple name. This call
                // therefore binds to the class's own (string, string) method and does not recurse
                // into this wrapper.
                AddOrUpdateCustomData(key, value);
                // Reached only when the internal call returns normally. An exception skips the end
                // line and propagates to the plugin.
                if (isTraceEnabled) Log.Trace($"End method AddOrUpdateCustomData from plugin “{plugin.Name}” ({sessionId})");
            }
        }

        /// <summary>
        /// Removes one custom data entry and passes on the internal method's boolean unchanged. It
        /// uses the same metric, null check and default extension point gate as the other custom
        /// data wrappers.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_remove_custom_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled)
                Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({sessionId})");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                var result = TryRemoveCustomData(key);
                // The boolean interpolates as True or False in the end trace line.
                if (isTraceEnabled) Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }

        /// <summary>
        /// Reads one custom data value by key through the internal TryGetCustomData and returns
        /// whatever string it yields.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_custom_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled)
                Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({sessionId})");
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                var result = TryGetCustomData(key);
                // If the result is null, interpolation writes nothing after "with", so the line
                // reads "with  (id)".
                if (isTraceEnabled) Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }
        
        /// <summary>
        /// Takes no arguments, so the extension point gate is the only check before the internal
        /// ClearCustomData runs.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.clear_custom_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({sessionId})");
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                ClearCustomData();
                if (isTraceEnabled) Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({sessionId})");
            }
        }
        
        /// <summary>
        /// Returns the dictionary produced by the internal GetAllCustomData without wrapping or
        /// changing it in this method.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_all_custom_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({sessionId})");
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var result = GetAllCustomData();
                if (isTraceEnabled) Log.Trace($"End method GetAllCustomData from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }

        /// <summary>
        /// Unlike the custom data and cash register wrappers, this method has no extension point
        /// check. A service bound to any extension point may call it.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_host_terminal_restaurant_sections",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({sessionId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
                // A new Projector is created for every call and shared only by the elements of
                // this one result list.
                var projector = new Projector();
                // ToList runs inside the using block, so the internal sequence is fully enumerated
                // and projected before the scope is disposed. For example, three internal sections
                // yield a three-item list and an end trace reading "with 3 items".
                var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({sessionId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the tables of one API section. The section is first mapped back to its internal
        /// source, then each internal table is projected to ITable.
        /// </summary>
        IReadOnlyList<ITable> IOperationServiceInternal.GetRestaurantSectionTables(IRestaurantSection section)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_restaurant_section_tables",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetRestaurantSectionTables from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" ({sessionId})");
            // The null check must precede GetRestaurantSectionSource, which receives the section
            // directly. The start trace already used section?.Id, so a null section logged an
            // empty id.
            if (section == null)
            {
                throw new ArgumentNullException(nameof(section));
            }
            // The section is resolved to its internal source before the PreventDisposing scope is
            // entered, so a failed lookup throws without opening that scope.
            var sectionSource = GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
                var projector = new Projector();
                // As with sections, ToList inside the block materializes every projected table
                // before the scope is disposed.
                var result = GetRestaurantSectionTables(sectionSource).Select(e => projector.CreateFrom(e)).ToList();
                if (isTraceEnabled) Log.Trace($"End method GetRestaurantSectionTables from plugin “{plugin.Name}” with {result.Count} items ({sessionId})");
                return result;
            }
        }
        
        /// <summary>
        /// Passes the nullable date straight to the internal GetCurrencyRates. A null date shows as
        /// date="" in the start trace, and there is no argument or extension point check.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_currency_rates",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetCurrencyRates from plugin “{plugin.Name}” with argument(s) date=\"{date}\" ({sessionId})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
                var result = GetCurrencyRates(date);
                if (isTraceEnabled) Log.Trace($"End method GetCurrencyRates from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }
        
        /// <summary>
        /// Returns the rates that apply to one order. Only a null order is rejected, and no
        /// extension point check is made.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_currency_rates_for_order",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({sessionId})");
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // The API order is converted to its internal source outside the PreventDisposing
            // scope, after the null check.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
                // This wrapper delegates to GetCurrentOrFixedCurrencyRates, not to a same-named
                // internal method.
                var result = GetCurrentOrFixedCurrencyRates(orderSource);
                if (isTraceEnabled) Log.Trace($"End method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }
        #region Касса

        /// <summary>
        /// Opens a session on the given cash register as the user resolved from the credentials,
        /// returning the internal PostResult.
        /// </summary>
        [NotNull]
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, [NotNull] ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.open_cash_register_session",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method OpenCashRegisterSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({sessionId})");
            // Only credentials is checked here. cashRegister goes to GetCashRegisterInfoSource
            // exactly as given, and the start trace prints an empty id when it is null.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The register source is resolved after the extension point gate and before the user,
            // so a rejected service never reaches either lookup.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the PreventDisposing scope,
                // immediately before the internal operation that acts on its behalf.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                var result = OpenCashRegisterSession(user, cashRegisterSource);
                if (isTraceEnabled) Log.Trace($"End method OpenCashRegisterSession from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }

        /// <summary>
        /// Runs a Z report on the register as the credentialed user, forwarding the tape printing
        /// flag. It has the same checks as OpenCashRegisterSession.
        /// </summary>
        [NotNull]
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, [NotNull] ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.do_z_report",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method DoZReport from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({sessionId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // The internal overload takes the flag last, after the user and the register
                // source, whereas the interface takes it second.
                var result = DoZReport(user, cashRegisterSource, printCashRegisterTape);
                if (isTraceEnabled) Log.Trace($"End method DoZReport from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }

        /// <summary>
        /// Opens the drawer of the given register and returns nothing. ignoreSuspending is
        /// forwarded unchanged to the internal CashRegisterOpenDrawer.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer([NotNull] ICashRegisterInfo cashRegister, bool ignoreSuspending, [NotNull] ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.cash_register_open_drawer",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({sessionId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                CashRegisterOpenDrawer(user, cashRegisterSource, ignoreSuspending);
                if (isTraceEnabled) Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({sessionId})");
            }
        }
        
        /// <summary>
        /// Reports whether the register's drawer is open. This wrapper checks both credentials and
        /// cashRegister for null.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.cash_register_drawer_is_opened",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({sessionId})");
            // Credentials are checked first. If both arguments are null, the ArgumentNullException
            // names credentials, not cashRegister.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                var result = CashRegisterDrawerIsOpened(user, cashRegisterSource);
                if (isTraceEnabled) Log.Trace($"End method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }

        #endregion
        
        /// <summary>
        /// Fetches register data as a PostResult for the credentialed user. It follows the same
        /// gate, source lookup and user resolution as the cash register wrappers above.
        /// </summary>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var sessionId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_cash_register_data",
                new Dictionary<string, object>
                {
                    ["brarovo.api_version"] = "V10Preview1",
                    ["brarovo.plugin.name"] = plugin.Name,
                    ["brarovo.plugin.version"] = plugin.Version
                });
            if (isTraceEnabled) Log.Trace($"Start method GetCashRegisterData from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({sessionId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != default(ExtensionPoints)) {
                // nameof yields the plain text "GetCashRegisterData", so this message matches the
                // literal messages of the other wrappers.
                throw new InvalidOperationException(
                    $"Method “{nameof(IOperationServiceInternal.GetCashRegisterData)}” cannot be called using operation service of notification event handler, use default operation service."
                );
            }
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
                var result = GetCashRegisterData(user, cashRegisterSource);
                // nameof again yields "GetCashRegisterData", so this end trace has the same shape
                // as the other wrappers' end lines.
                if (isTraceEnabled) Log.Trace($"End method {nameof(IOperationServiceInternal.GetCashRegisterData)} from plugin “{plugin.Name}” with {result} ({sessionId})");
                return result;
            }
        }
        #endregion
    }
}
