/*
 * Exposes custom-data, restaurant-section, currency-rate and cash-register operations to plugins
 * through explicit IOperationServiceInternal members, each of which wraps a same-named overload of
 * this class. Every wrapper follows one sequence: create a fresh operation Guid, record a
 * telemetry metric tagged with the API version and the plugin name and version, trace the start,
 * and validate any arguments. Most wrappers then refuse to run unless extensionPoint is
 * ExtensionPoints.None. API objects are then mapped to their source counterparts, and the real
 * work, including user lookup from credentials and result projection, runs inside a
 * PreventDisposing scope. The end is traced with the same Guid, and the plugin and extensionPoint
 * fields are read by every member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Rpc;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview2 {
    /// <summary>
    ///     Операции фронта. Вспомогательная маршализуемая версия.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region manual code

        /// <summary>
        /// Removes one custom-data entry by key through the class's own TryRemoveCustomData
        /// overload and returns its bool result unchanged; being an explicit interface member, it
        /// is reachable only through an IOperationServiceInternal reference.
        /// </summary>
        bool IOperationServiceInternal.TryRemoveCustomData(string key) {
            // A fresh Guid per call ties the start and end trace lines of this one call together,
            // so interleaved calls from several plugins can still be matched in the log.
            var operationId = Guid.NewGuid();
            // The metric is recorded before any validation, so calls that are then rejected for a
            // null key or a wrong extension point are still counted under this method name.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "TryRemoveCustomData",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            // The start trace also comes before validation, so a rejected attempt still leaves its
            // argument and operation id in the log.
            Log.Trace($"Start method TryRemoveCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({operationId})");
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            // An operation service created for a notification event handler carries an
            // extensionPoint other than None; custom-data access is refused there with
            // InvalidOperationException, and the plugin has to use its default operation service
            // instead.
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “TryRemoveCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The work runs inside the scope returned by PreventDisposing; the using block
            // releases it both on normal return and when the inner call throws, and in the
            // throwing case no end trace is written.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryRemoveCustomData operation", plugin.Name);
                // This binds to the non-interface overload with the same name, not to this
                // explicit member, so there is no recursion.
                var result = TryRemoveCustomData(key);
                Log.Trace($"End method TryRemoveCustomData from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Fetches the string stored under key via the same-named overload and returns it as is;
        /// the guards match TryRemoveCustomData, with the null check before the extension-point
        /// check.
        /// </summary>
        string IOperationServiceInternal.TryGetCustomData(string key) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "TryGetCustomData",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method TryGetCustomData from plugin “{plugin.Name}” with argument(s) key=\"{key}\" ({operationId})");
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “TryGetCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling TryGetCustomData operation", plugin.Name);
                var result = TryGetCustomData(key);
                // The returned string is interpolated directly into the end trace, so the stored
                // value itself appears in the log.
                Log.Trace($"End method TryGetCustomData from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Clears all custom data; with no arguments, only the extension-point guard applies before
        /// the call.
        /// </summary>
        void IOperationServiceInternal.ClearCustomData() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "ClearCustomData",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method ClearCustomData from plugin “{plugin.Name}” ({operationId})");
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “ClearCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling ClearCustomData operation", plugin.Name);
                ClearCustomData();
                // The overload returns nothing, so the end trace carries only the plugin name and
                // operation id.
                Log.Trace($"End method ClearCustomData from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Returns the whole custom-data dictionary produced by the GetAllCustomData overload,
        /// under the same extension-point guard as the other custom-data members.
        /// </summary>
        IDictionary<string, string> IOperationServiceInternal.GetAllCustomData() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetAllCustomData",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method GetAllCustomData from plugin “{plugin.Name}” ({operationId})");
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetAllCustomData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetAllCustomData operation", plugin.Name);
                var result = GetAllCustomData();
                // Interpolating a Dictionary writes its type name, not its entries, so this trace
                // does not list the stored keys or values.
                Log.Trace($"End method GetAllCustomData from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the restaurant sections of the host terminal. Unlike the custom-data members it
        /// has no extension-point guard, so it also works through a notification event handler's
        /// operation service.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetHostTerminalRestaurantSections() {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetHostTerminalRestaurantSections",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” ({operationId})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetHostTerminalRestaurantSections operation", plugin.Name);
                // One Projector per call converts each source section into the API section type
                // handed back to the plugin.
                var projector = new Projector();
                // ToList forces the projection to finish inside the PreventDisposing scope instead
                // of when the caller later enumerates; an empty source gives an empty list and
                // logs 0 items.
                var result = GetHostTerminalRestaurantSections().Select(e => projector.CreateFrom(e)).ToList();
                // Only the count is traced, not the sections themselves; for example three
                // sections give "with 3 items".
                Log.Trace($"End method GetHostTerminalRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Lists the tables of one section. The API section is null-checked, resolved to its source
        /// object, and the tables are projected the same way as the sections above; there is no
        /// extension-point guard.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetRestaurantSectionTables(IxteMex.Api.Data.Organization.Sections.IRestaurantSection section) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetRestaurantSectionTables",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            // section?.Id keeps the start trace from throwing on a null section, which is rejected
            // on the next step.
            Log.Trace($"Start method GetRestaurantSectionTables from plugin “{plugin.Name}” with argument(s) section=\"{section?.Id}\" ({operationId})");
            if (section == null) {
                throw new ArgumentNullException("section");
            }

            // The section is resolved before entering the PreventDisposing scope, so an exception
            // here happens with no scope open.
            var sectionSource = GetRestaurantSectionSource(section);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetRestaurantSectionTables operation", plugin.Name);
                var projector = new Projector();
                // A fresh Projector is used for this call, and ToList again completes the
                // projection before the scope is released.
                var result = GetRestaurantSectionTables(sectionSource).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method GetRestaurantSectionTables from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns currency rates for an optional date. The nullable date is passed through
        /// unchanged, null included, and no argument or extension-point guard applies.
        /// </summary>
        Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRates(DateTime? date) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetCurrencyRates",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method GetCurrencyRates from plugin “{plugin.Name}” with argument(s) date=\"{date}\" ({operationId})");
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRates operation", plugin.Name);
                var result = GetCurrencyRates(date);
                // The result is a Dictionary, so the end trace shows its type name rather than the
                // individual rates.
                Log.Trace($"End method GetCurrencyRates from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns rates for one order: the API order is mapped with GetOrderSource and handed to
        /// GetCurrentOrFixedCurrencyRates rather than to the date-based GetCurrencyRates overload.
        /// </summary>
        Dictionary<IxteMex.Api.Data.Payments.IAdditionalCurrency, decimal> IOperationServiceInternal.GetCurrencyRatesForOrder(IxteMex.Api.Data.Orders.IOrder order) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetCurrencyRatesForOrder",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            // order?.Id keeps the start trace from throwing on a null order, which is rejected
            // right after.
            Log.Trace($"Start method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({operationId})");
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            // The order is mapped outside the PreventDisposing scope, after the null check, so
            // GetOrderSource never receives null.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrencyRatesForOrder operation", plugin.Name);
                var result = GetCurrentOrFixedCurrencyRates(orderSource);
                Log.Trace($"End method GetCurrencyRatesForOrder from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Opens a session on a cash register on behalf of the user behind credentials and returns
        /// the PostResult from the overload.
        /// </summary>
        IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.OpenCashRegisterSession(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "OpenCashRegisterSession",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method OpenCashRegisterSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");
            // Credentials are required because the operation runs as the user they resolve to.
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The register is mapped to its source object before the PreventDisposing scope is
            // entered, while the user lookup happens inside it.
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                // GetUser runs only after both guards have passed, so credentials are not resolved
                // for a call that will be refused.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                var result = OpenCashRegisterSession(user, cashRegisterSource);
                Log.Trace($"End method OpenCashRegisterSession from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Runs a Z report on the register as the resolved user; printCashRegisterTape is forwarded
        /// unchanged and also written to the start trace.
        /// </summary>
        IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.DoZReport(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool printCashRegisterTape, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "DoZReport",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method DoZReport from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // The overload takes the user first, then the register source, then the print
                // flag, which differs from the interface's parameter order.
                var result = DoZReport(user, cashRegisterSource, printCashRegisterTape);
                Log.Trace($"End method DoZReport from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Opens the cash drawer as the resolved user; ignoreSuspending goes straight to the
        /// overload, and as the method is void the end trace carries no result.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, bool ignoreSuspending, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "CashRegisterOpenDrawer",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                CashRegisterOpenDrawer(user, cashRegisterSource, ignoreSuspending);
                Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({operationId})");
            }
        }

        /// <summary>
        /// Reports whether the drawer is open. This is the one cash-register member that also
        /// null-checks cashRegister, and it does so after credentials, so with both null the
        /// exception names credentials.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "CashRegisterDrawerIsOpened",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (cashRegister == null) {
                throw new ArgumentNullException("cashRegister");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                // The bool result is written to the end trace before being returned.
                var result = CashRegisterDrawerIsOpened(user, cashRegisterSource);
                Log.Trace($"End method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Fetches register data as a PostResult as the resolved user, following the same sequence
        /// as OpenCashRegisterSession.
        /// </summary>
        IxteMex.Api.Data.Device.Results.PostResult IOperationServiceInternal.GetCashRegisterData(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetCashRegisterData",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method GetCashRegisterData from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetCashRegisterData” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterData operation", plugin.Name);
                var result = GetCashRegisterData(user, cashRegisterSource);
                Log.Trace($"End method GetCashRegisterData from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Queries register status for the requested statusFields, which must be non-null; the list
        /// is forwarded as is to the overload.
        /// </summary>
        IxteMex.Api.Data.Device.Results.CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IReadOnlyList<IxteMex.Api.Data.Device.Tasks.CashRegisterStatusField> statusFields, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetCashRegisterStatus",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            // Casting the count to object lets ?? fall back to the string "null" when statusFields
            // is null; three fields log "statusFields within 3 items".
            Log.Trace($"Start method GetCashRegisterStatus from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" statusFields within {(object)statusFields?.Count() ?? "null"} items ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // statusFields is checked after credentials, so with both null the exception names
            // credentials.
            if (statusFields == null) {
                throw new ArgumentNullException("statusFields");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling GetCashRegisterStatus operation", plugin.Name);
                var result = GetCashRegisterStatus(user, cashRegisterSource, statusFields);
                Log.Trace($"End method GetCashRegisterStatus from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        /// <summary>
        /// Returns query info for the register as the resolved user, under the same guards as the
        /// other cash-register members.
        /// </summary>
        IxteMex.Api.Data.Device.Results.QueryInfoResult IOperationServiceInternal.GetQueryInfo(IxteMex.Api.Data.Device.ICashRegisterInfo cashRegister, IxteMex.Api.Data.Security.ICredentials credentials) {
            var operationId = Guid.NewGuid();
            Telemetry.BrarovoMetrics.RecordWithTags(
                "GetQueryInfo",
                new Dictionary<string, object> {
                    { "ApiVersion", "V10Preview2" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                }
            );
            Log.Trace($"Start method GetQueryInfo from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({operationId})");
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);
            using (PreventDisposing()) {
                // Unlike the other cash-register members this one writes no debug line, and
                // GetUser is called inline inside the PreventDisposing scope.
                var result = GetQueryInfo(GetUser(credentials), cashRegisterSource);
                Log.Trace($"End method GetQueryInfo from plugin “{plugin.Name}” with {result} ({operationId})");
                return result;
            }
        }

        #endregion
    }
}
