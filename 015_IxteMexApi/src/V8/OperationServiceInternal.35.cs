/*
 * Exposes the V8 cash register operations to plugins, each as an explicit implementation of
 * IOperationServiceInternal that wraps a class member of the same name. Those members take a
 * resolved user and a cash register source instead of credentials and a register. Every wrapper
 * runs the same sequence: an optional start trace with a per-call identifier, argument checks, and
 * a refusal when the service belongs to a notification extension point. It then resolves the cash
 * register source and, inside a PreventDisposing scope, records a usage metric, resolves the user,
 * runs the operation and writes an end trace. The wrappers share the plugin, extensionPoint and
 * Log state of the class, and a nested lock holder wrapper reports success while ignoring
 * disposal.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using Brarovo.Telemetry;
using Tasks = IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
    /// Implements interface for external IxteMex.Api facade. Gives access to entities and user operations.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        /// <summary>
        /// Runs once before the type is first used, so every instance and every wrapper below
        /// writes through the same logger obtained from LogFactory for this class.
        /// </summary>
        static OperationServiceInternal()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        #region Interface Methods

        #region Cash register operations

        /// <see cref="IOperationService.OpenCashRegisterSession"/>
        PostResult IOperationServiceInternal.OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            // The level check is made once per call and kept, so the start and end traces agree
            // even if the level changes mid-call. When tracing is off, no message strings or GUIDs
            // are built.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID ties together the start and end trace lines of one call when calls from
            // several plugins interleave in the log. With tracing off it stays empty and is never
            // written.
            var callIdentifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // The start trace is written before any argument check, so a call rejected below
                // leaves a start line with no matching end line. cashRegister may be null here, so
                // its Id is read with ?. and prints empty.
                Log.Trace(
                    $"Start method OpenCashRegisterSession from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({callIdentifier})"
                );
            }

            // Проверка аргументов
            if (credentials == null) {
                // Only credentials are checked; a null cashRegister goes on to
                // GetCashRegisterInfoSource. This check comes before the extension point check, so
                // null credentials raise ArgumentNullException even on a notification handler's
                // service.
                throw new ArgumentNullException(nameof(credentials));
            }

            // Метод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None) {
                // Any extensionPoint other than None marks a service handed to a notification
                // event handler, and such a service may not run this operation. The refusal comes
                // before the source lookup and the PreventDisposing scope, so neither is entered.
                throw new InvalidOperationException(
                    $"Method “OpenCashRegisterSession” cannot be called using operation service of notification event handler, use default operation service."
                );
            }

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing()) {
                // The metric is recorded after validation, so rejected calls are not counted. It
                // comes before GetUser, so a call whose credentials fail to resolve is still
                // counted once.
                BrarovoMetrics.RecordWithTags("brarovo.api.open_cash_register_session", new Dictionary<string, object> {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                PostResult result;
                // Credentials are turned into a user inside the PreventDisposing scope, so the
                // lookup runs while disposal is held off.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling OpenCashRegisterSession operation", plugin.Name);
                // The simple-name call resolves to the class member taking a user and a source,
                // not to this explicit interface implementation, which is reachable only through
                // an IOperationServiceInternal reference, so there is no recursion.
                result = OpenCashRegisterSession(user, cashRegisterSource);

                if (isTraceEnabled) {
                    // Written only when the inner call returns normally. If it throws, the
                    // exception leaves the using block, the scope is disposed and no end trace is
                    // logged.
                    Log.Trace($"End method OpenCashRegisterSession from plugin “{plugin.Name}” with {result} ({callIdentifier})");
                }

                // Returning from inside the using block still disposes the PreventDisposing token,
                // after the result has been taken.
                return result;
            }
        }

        /// <see cref="IOperationService.DoZReport"/>
        PostResult IOperationServiceInternal.DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // Both the register Id and the printCashRegisterTape flag go into the start trace,
                // so the log shows whether a tape print was requested for this call.
                Log.Trace(
                    $"Start method DoZReport from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" printCashRegisterTape=\"{printCashRegisterTape}\" ({callIdentifier})"
                );
            }

            // Проверка аргументов
            if (credentials == null) {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Метод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException(
                    $"Method “DoZReport” cannot be called using operation service of notification event handler, use default operation service."
                );
            }

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing()) {
                // The tags name the API version and the calling plugin's name and version, so the
                // counter can be grouped per plugin.
                BrarovoMetrics.RecordWithTags("brarovo.api.do_z_report", new Dictionary<string, object> {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                PostResult result;
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling DoZReport operation", plugin.Name);
                // printCashRegisterTape is forwarded unchanged as the third argument; this wrapper
                // applies no default or check to it.
                result = DoZReport(user, cashRegisterSource, printCashRegisterTape);

                if (isTraceEnabled) {
                    Log.Trace($"End method DoZReport from plugin “{plugin.Name}” with {result} ({callIdentifier})");
                }

                return result;
            }
        }

        /// <see cref="IOperationService.CashRegisterOpenDrawer"/>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cash_register_open_drawer",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                // A failed user lookup throws from here, after the metric and before any register
                // operation starts.
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                // The operation returns nothing, so success shows only as the absence of an
                // exception. ignoreSuspending is forwarded as received.
                CashRegisterOpenDrawer(user, cashRegisterSource, ignoreSuspending);

                if (isTraceEnabled)
                {
                    // The end trace carries no result because the operation is void.
                    Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({callIdentifier})");
                }
            }
        }

        /// <see cref="IOperationService.CashRegisterDrawerIsOpened"/>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Of all the wrappers in this class, only this one rejects a null cashRegister itself.
            // The check precedes the extension point check, so a null register raises
            // ArgumentNullException even on a notification handler's service.
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cash_register_drawer_is_opened",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                var result = CashRegisterDrawerIsOpened(user, cashRegisterSource);

                if (isTraceEnabled)
                {
                    // string.Format prints the bool result as True or False after the plugin name.
                    Log.Trace(string.Format("End method CashRegisterDrawerIsOpened from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, callIdentifier));
                }

                return result;
            }
        }

        /// <see cref="IOperationService.GetCashRegisterStatus"/>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(
            ICashRegisterInfo cashRegister, IReadOnlyList<Tasks.CashRegisterStatusField> statusFields, ICredentials credentials
        ) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // When statusFields is null, the ?. yields null and ?? substitutes the text null,
                // so a readable start trace is written before the check below throws.
                Log.Trace(
                    $"Start method GetCashRegisterStatus from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" statusFields within {statusFields?.Count().ToString() ?? "null"} items ({callIdentifier})"
                );
            }

            // Проверка аргументов
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }
            // Only null is rejected; an empty list passes, and what it yields is decided by the
            // inner GetCashRegisterStatus.
            if (statusFields == null) {
                throw new ArgumentNullException("statusFields");
            }

            // Метод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None) {
                // This check comes after both null checks, so on a notification handler's service
                // a null statusFields still yields ArgumentNullException first.
                throw new InvalidOperationException(
                    $"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service."
                );
            }

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_register_status", new Dictionary<string, object> {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                // Unlike most wrappers here, no debug line announces the call; only the trace
                // lines record it.
                var user = GetUser(credentials);

                // The caller's list reference is handed on as received, together with the resolved
                // user and source.
                var result = GetCashRegisterStatus(user, cashRegisterSource, statusFields);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetCashRegisterStatus from plugin “{plugin.Name}” with {result} ({callIdentifier})");
                }

                return result;
            }
        }

        /// <see cref="IOperationService.GetQueryInfo"/>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace(
                    $"Start method GetQueryInfo from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({callIdentifier})"
                );
            }

            // Проверка аргументов
            if (credentials == null) {
                throw new ArgumentNullException("credentials");
            }

            // Метод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException(
                    $"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service."
                );
            }

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing()) {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_query_info", new Dictionary<string, object> {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                var user = GetUser(credentials);

                // As in GetCashRegisterStatus, no debug line precedes this call.
                var result = GetQueryInfo(user, cashRegisterSource);

                if (isTraceEnabled) {
                    Log.Trace($"End method GetQueryInfo from plugin “{plugin.Name}” with {result} ({callIdentifier})");
                }

                return result;
            }
        }

        /// <see cref="IxteMexApiV8::IxteMex.Api.IOperationService.CashRegisterDirectIO"/>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, Tasks.CommandExecute command, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                // The command goes into the trace through its ToString, so the text depends on the
                // command type. A null command prints empty, because the null check comes later.
                Log.Trace(
                    $"Start method CashRegisterDirectIO from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" command=\"{command}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // command must be non-null, while cashRegister is left unchecked as in most wrappers
            // here.
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cash_register_direct_io",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                // The command object is forwarded unchanged with the resolved user and source, and
                // the DirectIoResult from the inner call is returned as is.
                var result = CashRegisterDirectIO(user, cashRegisterSource, command);

                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method CashRegisterDirectIO from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, callIdentifier));
                }

                return result;
            }
        }

        /// <see cref="IxteMexApiV8::IxteMex.Api.IOperationService.CashRegisterStart"/>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method CashRegisterStart from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                // Each wrapper records its own metric name, formed as brarovo.api. followed by the
                // operation name in snake case. Here it differs from CashRegisterStop only in that
                // name.
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cash_register_start",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
                // CashRegisterStart and CashRegisterStop below repeat the same guard, metric and
                // trace steps. A change to that shared sequence has to be made in every wrapper
                // separately.
                CashRegisterStart(user, cashRegisterSource);

                if (isTraceEnabled)
                {
                    Log.Trace($"End method CashRegisterStart from plugin “{plugin.Name}” ({callIdentifier})");
                }
            }
        }


        /// <see cref="IxteMexApiV8::IxteMex.Api.IOperationService.CashRegisterStop"/>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method CashRegisterStop from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.cash_register_stop",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
                // Void like CashRegisterStart: a failure surfaces only as an exception, which
                // skips the end trace.
                CashRegisterStop(user, cashRegisterSource);

                if (isTraceEnabled)
                {
                    Log.Trace($"End method CashRegisterStop from plugin “{plugin.Name}” ({callIdentifier})");
                }
            }
        }



        /// <see cref="IxteMexApiV8::IxteMex.Api.IOperationService.CheckFfd12Marking"/>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, Tasks.ChequeSale chequeSale, ICredentials credentials)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled
                ? Guid.NewGuid().ToString()
                : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace(
                    $"Start method CheckFfd12Marking from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" chequeSale=\"{chequeSale}\" ({callIdentifier})");
            }

            //Проверка аргументов
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // chequeSale is required, while cashRegister is left unchecked as in most wrappers.
            if (chequeSale == null)
                throw new ArgumentNullException(nameof(chequeSale));

            // Metод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException(
                    $"Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");

            // Получаем источник кассы
            var cashRegisterSource = GetCashRegisterInfoSource(cashRegister);

            // Выполнение операции
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "brarovo.api.check_ffd12_marking",
                    new Dictionary<string, object>
                    {
                        { "brarovo.api_version", "V8" },
                        { "brarovo.plugin.name", plugin.Name },
                        { "brarovo.plugin.version", plugin.Version },
                    }
                );
                var user = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling CheckFfd12Marking operation", plugin.Name);
                // The result is returned to the plugin without inspection; this wrapper does not
                // act on what the marking check reports.
                var result = CheckFfd12Marking(user, cashRegisterSource, chequeSale);

                if (isTraceEnabled)
                {
                    Log.Trace(string.Format("End method CheckFfd12Marking from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, callIdentifier));
                }

                return result;
            }
        }

        /// <see cref="IOperationService.IsConnectedToMainTerminal"/>
        bool IOperationServiceInternal.IsConnectedToMainTerminal() {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callIdentifier = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // The method takes no arguments, so the start trace lists none and there is no
                // argument validation.
                Log.Trace($"Start method IsConnectedToMainTerminal from plugin “{plugin.Name}” ({callIdentifier})");
            }

            // Метод не доступен из обработчика событий нотификации
            if (extensionPoint != ExtensionPoints.None) {
                // The extension point rule applies here too, even though no credentials or
                // register are involved.
                throw new InvalidOperationException(
                    $"Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service."
                );
            }

            // Выполнение операции
            using (PreventDisposing()) {
                // No credentials are taken, so no user is resolved; the metric is the only step
                // before the operation inside the scope.
                BrarovoMetrics.RecordWithTags("brarovo.api.is_connected_to_main_terminal", new Dictionary<string, object> {
                    { "brarovo.api_version", "V8" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

                // Calls the parameterless class member of the same name; as in the other wrappers,
                // simple-name lookup does not reach this explicit implementation.
                bool result = IsConnectedToMainTerminal();

                if (isTraceEnabled) {
                    Log.Trace($"End method IsConnectedToMainTerminal from plugin “{plugin.Name}” with {result} ({callIdentifier})");
                }

                return result;
            }
        }

        #endregion
  
        #endregion

        /// <summary>
        /// Wraps a successfully taken lock so it can be handed out as an ILockHolder whose disposal
        /// releases nothing. Releasing stays with the wrapped holder.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder {

            /// <summary>
            /// Rejects null and rejects a holder whose lock failed, so every instance stands for a
            /// lock that was actually obtained. That rule is what lets IsSuccessLock be constant.
            /// </summary>
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder) {
                if (underlyingLockHolder == null) {
                    throw new ArgumentNullException("underlyingLockHolder");
                }
                if (!underlyingLockHolder.IsSuccessLock) {
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                }
                // Only the locked-objects token is taken over. The wrapper keeps no reference to
                // the underlying holder and so has no way to release it.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }
            
            /// <summary>
            /// Always true, which holds because the constructor rejects unsuccessful holders.
            /// </summary>
            public bool IsSuccessLock { get { return true; } }
            
            /// <summary>
            /// Set only in the constructor, so the token never changes for the life of the wrapper.
            /// </summary>
            public ILockedObjectsToken LockedObjects { get; private set; }
            
            /// <summary>
            /// Empty, so disposing the wrapper, for example at the end of a using block, leaves the
            /// lock held.
            /// </summary>
            public void Dispose() {}
        }
    }
}
