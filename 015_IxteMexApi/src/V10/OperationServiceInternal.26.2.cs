/*
 * Exposes order custom data, restaurant sections and tables, currency rates and cash register
 * maintenance to plugins as explicit implementations of IOperationServiceInternal, each forwarding
 * to a same-named overload in the class. Every wrapper follows one pipeline: it makes a fresh
 * Guid, records a metric tagged with API version "V10" and the calling plugin's name and version,
 * writes a Start trace, validates arguments, and resolves API objects to internal sources. It then
 * enters a PreventDisposing scope and delegates. The shared plugin and extensionPoint fields
 * decide who is logged and whether the call is allowed at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Management of custom data on order

        /// <summary>
        /// Removes one key from the current order's custom data and returns the bool the inner
        /// overload produces, passing it through unchanged.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key)
        {
            // The Guid only ties together the Start and End trace lines of this one call, so
            // interleaved calls from several plugins can be told apart in the log.
            var id = Guid.NewGuid();
            // The metric is recorded before any validation, so calls that later throw for a null
            // key or a wrong extension point are still counted under "TryRemoveCustomData".
            BrarovoMetrics.RecordWithTags("TryRemoveCustomData", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // The Start trace also comes before the null check, so a rejected call leaves a Start
            // line with key="" (a null string interpolates as empty) and no matching End line.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryRemoveCustomData)} from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({id})");
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            // Any extension point other than None marks this instance as the operation service of
            // a notification event handler. Custom data calls are refused there, and the message
            // tells the plugin to use the default operation service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryRemoveCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            // Delegation and the End trace both run inside the PreventDisposing scope, which is
            // only released after the result has been produced and logged. An exception from the
            // inner call leaves the scope via using and skips the End trace.
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                // This resolves to the class's own non-interface overload, not to this explicit
                // implementation, so there is no recursion.
                var result = TryRemoveCustomData(key);
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryRemoveCustomData)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Returns the inner overload's value for key as is. What an absent key yields depends on
        /// that overload; the End trace prints it as an empty string if it is null.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("TryGetCustomData", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetCustomData)} from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({id})");
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.TryGetCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                // Same guard order as TryRemoveCustomData: metric, Start trace, null check,
                // extension point check, then the call inside the PreventDisposing scope.
                var result = TryGetCustomData(key);
                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetCustomData)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Takes no arguments, so the only precondition is that the call does not come from a
        /// notification handler's operation service.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData()
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("ClearCustomData", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ClearCustomData)} from plugin “{plugin.Name}” ({id})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.ClearCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                // Returns nothing, so the End trace carries only the plugin name and correlation
                // id.
                ClearCustomData();
                Log.Trace($"End method {nameof(IOperationServiceInternal.ClearCustomData)} from plugin “{plugin.Name}” ({id})");
            }
        }

        /// <summary>
        /// Returns whatever dictionary the inner overload builds.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData()
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetAllCustomData", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllCustomData)} from plugin “{plugin.Name}” ({id})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.GetAllCustomData)}” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var result = GetAllCustomData();
                // Interpolating an IDictionary calls its ToString, which for Dictionary is the
                // type name. The End trace therefore does not list the entries.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAllCustomData)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }
        #endregion

        #region Restaurant sections and tables

        /// <summary>
        /// Has no extension point check, so unlike the custom data methods this can also be called
        /// through a notification handler's operation service.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections()
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetHostTerminalRestaurantSections", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetHostTerminalRestaurantSections)} from plugin “{plugin.Name}” ({id})");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
                // A new Projector per call converts each internal section into the
                // IRestaurantSection form handed back to the plugin.
                var projector = new Projector();
                // ToList forces the projection to run inside the PreventDisposing scope and yields
                // a list whose Count is logged. An empty source gives an empty list and "with 0
                // items".
                var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetHostTerminalRestaurantSections)} from plugin “{plugin.Name}” with {result.Count} items ({id})");
                return result;
            }

        }
        /// <summary>
        /// Returns the projected tables of one section. A null section is rejected, and there is no
        /// extension point restriction.
        /// </summary>
        IReadOnlyList<ITable> IOperationServiceInternal.GetRestaurantSectionTables(IRestaurantSection section)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetRestaurantSectionTables", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // Uses section?.Id so that logging a null argument does not throw before the explicit
            // null check below can report it as ArgumentNullException.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRestaurantSectionTables)} from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" ({id})");
            if (section == null)
                throw new ArgumentNullException(nameof(section));
            // The plugin-facing section is mapped back to its internal source before the
            // PreventDisposing scope is entered. Any failure in that lookup therefore surfaces
            // outside the scope and without a Debug line.
            var sectionSource = GetRestaurantSectionSource(section);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
                var projector = new Projector();
                // Same projection pattern as the sections list: each table is converted by the
                // per-call Projector and materialised with ToList.
                var result = GetRestaurantSectionTables(sectionSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRestaurantSectionTables)} from plugin “{plugin.Name}” with {result.Count} items ({id})");
                return result;
            }
        }
        #endregion
        #region Currency


        /// Получить курсы всех видов валюта на указанную дату
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date)
        {
            // A null date is passed through to the inner GetCurrencyRates unchanged; no default
            // date is substituted here. There is also no extension point check, so notification
            // handlers may call it.
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCurrencyRates", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // With a null date the trace shows date="", because a null Nullable<DateTime>
            // interpolates as an empty string.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCurrencyRates)} from plugin “{plugin.Name}” with argument(s) date=\"{date}\" ({id})");
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
                // The returned dictionary is the inner overload's own instance, keyed by
                // IAdditionalCurrency with decimal rates.
                var result = GetCurrencyRates(date);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCurrencyRates)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Resolves the order to its internal source and returns the rates from
        /// GetCurrentOrFixedCurrencyRates for it. The date-based lookup above is not used here.
        /// </summary>
        Dictionary<IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IOrder order)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCurrencyRatesForOrder", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // order?.Id keeps the Start trace safe for a null order; the ArgumentNullException is
            // thrown right after.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCurrencyRatesForOrder)} from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({id})");
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // The order is looked up outside the PreventDisposing scope. This differs from the
            // user lookup in the maintenance methods, which happens inside it.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat(@"Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
                // The End trace shows the dictionary's type name, as for GetCurrencyRates, not the
                // rates themselves.
                var result = GetCurrentOrFixedCurrencyRates(orderSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCurrencyRatesForOrder)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }
        #endregion

        #region Maintenance
        
        /// <summary>
        /// Opens a session on the given cash register on behalf of the user identified by
        /// credentials and returns the PostResult from the inner overload.
        /// </summary>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("OpenCashRegisterSession", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // Only the register id is traced; credentials never appear in the log.
            Log.Trace($"Start method {nameof(IOperationServiceInternal.OpenCashRegisterSession)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({id})");
            // Credentials are required. cashRegister is not null-checked here and goes straight to
            // GetCashRegisterInfoSource.
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.OpenCashRegisterSession)}” cannot be called using operation service of notification event handler, use default operation service.");
            // Register resolution happens before the PreventDisposing scope is entered, while
            // GetUser runs inside it. The same split is repeated in every maintenance method
            // below.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // The user is resolved from the plugin-supplied credentials for each call; no user
                // is cached between calls.
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                // The inner overload takes the user first and the register second, reversing the
                // order of the interface parameters.
                var result = OpenCashRegisterSession(userSource, cashRegisterSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.OpenCashRegisterSession)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }


        /// <summary>
        /// Same pipeline as OpenCashRegisterSession, plus a printCashRegisterTape flag that is
        /// traced and forwarded untouched.
        /// </summary>
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("DoZReport", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.DoZReport)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.DoZReport)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // printCashRegisterTape is passed as the last argument, after the user and
                // register sources.
                var result = DoZReport(userSource, cashRegisterSource, printCashRegisterTape);
                Log.Trace($"End method {nameof(IOperationServiceInternal.DoZReport)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Opens the register's drawer. ignoreSuspending is forwarded as given, and nothing is
        /// returned to the plugin.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CashRegisterOpenDrawer", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.CashRegisterOpenDrawer)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.CashRegisterOpenDrawer)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                // The call has no result, so the End trace only confirms completion. An exception
                // skips the End trace.
                CashRegisterOpenDrawer(userSource, cashRegisterSource, ignoreSuspending);
                Log.Trace($"End method {nameof(IOperationServiceInternal.CashRegisterOpenDrawer)} from plugin “{plugin.Name}” ({id})");
            }
        }


        /// <summary>
        /// Returns the inner overload's bool for the register's drawer state, using the same user
        /// and register resolution as the other maintenance calls.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("CashRegisterDrawerIsOpened", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.CashRegisterDrawerIsOpened)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Of the maintenance methods shown, this is the only one that rejects a null
            // cashRegister itself before resolving it. The check comes after the credentials
            // check, so when both are null the error names credentials.
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.CashRegisterDrawerIsOpened)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                var result = CashRegisterDrawerIsOpened(userSource, cashRegisterSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.CashRegisterDrawerIsOpened)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Returns the PostResult the inner GetCashRegisterData produces for the resolved user and
        /// register.
        /// </summary>
        PostResult IOperationServiceInternal.GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCashRegisterData", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCashRegisterData)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.GetCashRegisterData)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
                var result = GetCashRegisterData(userSource, cashRegisterSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCashRegisterData)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }

        /// <summary>
        /// Queries the register for the requested status fields. The list is forwarded unchanged to
        /// the inner overload, which builds the CashRegisterStatus.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetCashRegisterStatus", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            // The (object) cast lets the conditional combine the string "null" with the int from
            // Count(). A null list logs "statusFields within null items", and a list of three
            // fields logs "within 3 items".
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetCashRegisterStatus)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" statusFields within {(statusFields == null ? "null" : (object)statusFields.Count())} items ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // The null check on statusFields follows the credentials check. An empty list is not
            // rejected here and is passed on as is.
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.GetCashRegisterStatus)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                var userSource = GetUser(credentials);
                Log.DebugFormat(@"Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
                // Argument order is user, register, then the status fields.
                var result = GetCashRegisterStatus(userSource, cashRegisterSource, statusFields);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCashRegisterStatus)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }
        /// <summary>
        /// Follows the same checks as the other maintenance calls but writes no Debug line. It also
        /// resolves the user inline in the delegation call, still inside the PreventDisposing
        /// scope.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var id = Guid.NewGuid();
            BrarovoMetrics.RecordWithTags("GetQueryInfo", new Dictionary<string, object>{
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetQueryInfo)} from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({id})");
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($@"Method “{nameof(IOperationServiceInternal.GetQueryInfo)}” cannot be called using operation service of notification event handler, use default operation service.");
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing())
            {
                // GetUser is evaluated before GetQueryInfo runs, so a failing credential lookup
                // throws before the query and skips the End trace.
                var result = GetQueryInfo(GetUser(credentials), cashRegisterSource);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetQueryInfo)} from plugin “{plugin.Name}” with {result} ({id})");
                return result;
            }
        }
        #endregion


    }
}
