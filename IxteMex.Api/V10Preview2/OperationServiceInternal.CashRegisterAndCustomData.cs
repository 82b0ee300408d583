/*
 * Maps plugin calls made through the V10Preview2 operation-service interface onto same-named
 * members of this partial class. The calls cover custom data, restaurant sections and tables,
 * currency rates and cash-register operations. Each explicit interface method runs the same
 * sequence: it checks once whether trace logging is on, records a tagged telemetry counter and
 * logs a start trace. It then validates arguments and, for most methods, the extension point, and
 * resolves API objects to their source counterparts. The real work runs while the object returned
 * by PreventDisposing is held, and an end trace is logged before returning. The plugin and
 * extensionPoint members are only read here, and every failure throws before the work starts but
 * after the counter is recorded.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device.Results;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationServiceInternal

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through an
        /// IOperationServiceInternal reference. The unqualified TryGetCustomData(key) call inside
        /// therefore binds to the class's own member, not back to this method.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            // The level is queried once, so the GUID and the interpolated trace strings are built
            // only when Trace is enabled; with trace off, eventId stays empty and is never
            // printed.
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The same eventId appears in the Start and End trace lines of one call, so the two
            // can be matched in the log.
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            // The counter is recorded before any argument or extension-point check, so calls that
            // go on to throw are still counted. The tags carry the fixed API version string plus
            // the calling plugin's name and version.
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_custom_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // The start trace runs before the null check below, and interpolating a null string
            // yields nothing, so a null key is logged as key="" just before the exception.
            if (isTraceLog) Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({eventId})");
            if (key == null) throw new ArgumentNullException(nameof(key));
            // Any extension point other than None marks this instance as a notification event
            // handler's service, and custom-data access is refused there with the message naming
            // the default service instead.
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");

            // The returned object is kept until the method exits, whether it returns or throws, so
            // the inner operation runs inside its scope. The argument and extension-point checks
            // above run outside it.
            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
            var result = TryGetCustomData(key);
            // This line is not reached when the inner call throws, so a Start line with no
            // matching End line for the same eventId marks a failed call.
            if (isTraceLog) Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// Follows the same sequence as TryGetCustomData but takes no argument to check and has no
        /// result to trace.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData()
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.clear_custom_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({eventId})");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
            // The inner ClearCustomData runs inside the PreventDisposing scope opened above.
            ClearCustomData();
            if (isTraceLog) Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({eventId})");
        }

        /// <summary>
        /// Returns the dictionary produced by the inner GetAllCustomData as is, with no projection
        /// step.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_all_custom_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({eventId})");
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
            var result = GetAllCustomData();
            // The result is interpolated as an object, so the trace shows its ToString text rather
            // than its individual entries.
            if (isTraceLog) Log.Trace($"End method GetAllCustomData from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// This method has no extension-point check, unlike the custom-data methods, so a
        /// notification handler's service can call it as well.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_restaurant_sections", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({eventId})");

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
            // A new Projector is created for each call and converts each source section into the
            // V10 IRestaurantSection handed to the plugin.
            var projector = new IxteMex.Api.V10Preview2.Data.Projector();
            // ToList forces the projection to run now, while the PreventDisposing scope is still
            // open. A bare Select would run lazily only when the plugin enumerates it, after
            // readLock has been disposed. The list also serves as the IReadOnlyList result.
            var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
            // Only the item count is traced, for example "with 3 items" for three sections, not
            // the sections themselves.
            if (isTraceLog) Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({eventId})");
            return result;
        }

        /// <summary>
        /// This method has no extension-point check and takes a V10 section, which is mapped back
        /// to its source form before the tables are read.
        /// </summary>
        IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetRestaurantSectionTables(IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection section)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_restaurant_section_tables", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // The null-conditional section?.Id is needed because tracing precedes the null check;
            // a null section is logged as section="" and then rejected.
            if (isTraceLog) Log.Trace($"Start method GetRestaurantSectionTables from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" ({eventId})");
            if (section == null) throw new ArgumentNullException(nameof(section));

            // The section is resolved to its source object before the PreventDisposing scope
            // opens. Orders and cash registers are resolved in the same place below, whereas
            // GetUser always runs inside the scope.
            var sectionSource = GetRestaurantSectionSource(section);

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
            var projector = new IxteMex.Api.V10Preview2.Data.Projector();
            // The tables are projected with a fresh Projector and materialized by ToList inside
            // the scope, for the same reason as the sections above.
            var result = GetRestaurantSectionTables(sectionSource).Select(e => projector.CreateFrom(e)).ToList();
            if (isTraceLog) Log.Trace($"End method GetRestaurantSectionTables from plugin “{plugin.Name}” with {result.Count} items ({eventId})");
            return result;
        }

        /// <summary>
        /// The nullable date is forwarded unchanged to the inner GetCurrencyRates, and there is no
        /// extension-point check.
        /// </summary>
        Dictionary<IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_currency_rates", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // A null date is logged as date="", and a non-null one is logged in its default
            // DateTime text form.
            if (isTraceLog) Log.Trace($"Start method GetCurrencyRates from plugin “{plugin.Name}” with argument(s) date=\"{date}\" ({eventId})");

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
            var result = GetCurrencyRates(date);
            if (isTraceLog) Log.Trace($"End method GetCurrencyRates from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// The result comes from the order's source object rather than from a date, and there is no
        /// extension-point check.
        /// </summary>
        Dictionary<IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_currency_rates_for_order", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({eventId})");
            // The order is checked for null only after the start trace, which logs a null order as
            // order="".
            if (order == null) throw new ArgumentNullException(nameof(order));

            var orderSource = GetOrderSource(order);

            using var readLock = PreventDisposing();

            Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
            // The rates come from GetCurrentOrFixedCurrencyRates on the resolved order, not from
            // the inner GetCurrencyRates, so no date is involved in this path.
            var result = GetCurrentOrFixedCurrencyRates(orderSource);
            if (isTraceLog) Log.Trace($"End method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// The Obsolete attribute only makes the compiler warn callers and does not change
        /// behavior; CanBeNull records that the returned PostResult may be null.
        /// </summary>
        [CanBeNull, Obsolete]
        PostResult IOperationServiceInternal.OpenCashRegisterSession([NotNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_register_session", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method OpenCashRegisterSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({eventId})");
            // Credentials are checked before the extension point, so a null credentials argument
            // on a notification handler's service throws ArgumentNullException rather than
            // InvalidOperationException.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");

            // cashRegister goes to GetCashRegisterInfoSource without a null check in this method,
            // so what happens on null is decided there.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            // The credentials are turned into a user inside the PreventDisposing scope, after the
            // cash register was resolved outside it. The user is then passed first and the
            // register second to the inner call.
            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
            var result = OpenCashRegisterSession(userSource, cashRegisterSource);
            if (isTraceLog) Log.Trace($"End method OpenCashRegisterSession from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// Runs the same cash-register sequence as OpenCashRegisterSession; printCashRegisterTape
        /// is traced and then forwarded unchanged as the last argument of the inner DoZReport.
        /// </summary>
        PostResult IOperationServiceInternal.DoZReport([NotNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.do_z_report", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method DoZReport from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({eventId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
            var result = DoZReport(userSource, cashRegisterSource, printCashRegisterTape);
            if (isTraceLog) Log.Trace($"End method DoZReport from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// Unlike the other cash-register methods, cashRegister is marked CanBeNull here and is
        /// passed as is to GetCashRegisterInfoSource. ignoreSuspending is forwarded unchanged.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer([CanBeNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_open_drawer", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({eventId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
            CashRegisterOpenDrawer(userSource, cashRegisterSource, ignoreSuspending);
            // Nothing is returned, so the end trace only marks that the inner call completed
            // without throwing.
            if (isTraceLog) Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({eventId})");
        }

        /// <summary>
        /// Returns the inner method's bool as is, after the same credentials, extension-point and
        /// source-resolution steps as the other cash-register methods.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened([NotNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cash_register_drawer_is_opened", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({eventId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            // This is the only method here that null-checks cashRegister itself. When both
            // arguments are null, credentials is reported first, because it is checked first.
            if (cashRegister == null) throw new ArgumentNullException(nameof(cashRegister));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
            var result = CashRegisterDrawerIsOpened(userSource, cashRegisterSource);
            if (isTraceLog) Log.Trace($"End method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// Like OpenCashRegisterSession, this method is still fully implemented despite Obsolete,
        /// and the PostResult it returns may be null.
        /// </summary>
        [CanBeNull, Obsolete]
        PostResult IOperationServiceInternal.GetCashRegisterData([NotNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_register_data", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            if (isTraceLog) Log.Trace($"Start method GetCashRegisterData from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({eventId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
            // The user and the resolved register reach the inner GetCashRegisterData in the same
            // order as in the other cash-register methods.
            var result = GetCashRegisterData(userSource, cashRegisterSource);
            if (isTraceLog) Log.Trace($"End method GetCashRegisterData from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }

        /// <summary>
        /// The caller chooses which status fields to read, and the list is forwarded as given to
        /// the inner GetCashRegisterStatus.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus([NotNull] IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, [NotNull] IReadOnlyList<CashRegisterStatusField> statusFields, [NotNull] IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            var isTraceLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isTraceLog ? Guid.NewGuid().ToString() : string.Empty;
            Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_register_status", new Dictionary<string, object>
            {
                { "brarovo.api_version", "V10Preview2" },
                { "brarovo.plugin.name", plugin.Name },
                { "brarovo.plugin.version", plugin.Version }
            });
            // The trace reports how many fields were requested, for example "statusFields within 2
            // items", or "null" without throwing, since the null check comes after it.
            if (isTraceLog) Log.Trace($"Start method GetCashRegisterStatus from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" statusFields within {(statusFields == null ? "null" : statusFields.Count().ToString())} items ({eventId})");
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            // The checks run in this order: credentials, then statusFields, then the extension
            // point, so with several problems at once the first failing check decides which
            // exception is thrown.
            if (statusFields == null) throw new ArgumentNullException(nameof(statusFields));
            if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            using var readLock = PreventDisposing();

            var userSource = GetUser(credentials);
            Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
            // statusFields is passed through as the same list instance, with no copy or filtering
            // in this method.
            var result = GetCashRegisterStatus(userSource, cashRegisterSource, statusFields);
            if (isTraceLog) Log.Trace($"End method GetCashRegisterStatus from plugin “{plugin.Name}” with {result} ({eventId})");
            return result;
        }
        #endregion
    }
}
