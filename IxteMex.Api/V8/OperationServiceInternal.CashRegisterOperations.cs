/*
 * Handles cash register calls from a plugin on the V8 API: drawer opening and state, status, query
 * info, direct I/O, start and stop, the FFD 1.2 marking check, and the main terminal connection
 * check. Each explicit interface method follows the same sequence. It writes a trace line tagged
 * with a fresh GUID and validates its arguments. It rejects calls made through a notification
 * handler's service, where extensionPoint is not None. It resolves the cash register source, then
 * enters a PreventDisposing scope. There it records a metric, resolves the user from the
 * credentials and delegates to a same-named overload in the class's other part. The nested
 * UnreleasableLockHolder wraps a successful lock so that disposing the wrapper has no effect.
 */
extern alias IxteMexApiV8;
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Device.Results;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Telemetry;

#endregion

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    ///     Реализация операционного сервиса.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Sets the shared Log before any instance exists, so every method below can trace,
        /// including its very first line.
        /// </summary>
        static OperationServiceInternal()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        /// <summary>
        /// Opens the drawer of the given cash register for the user behind credentials. With
        /// ignoreSuspending passed through, the underlying operation may proceed while the register
        /// is suspended. A null cashRegister is not rejected here; it reaches
        /// GetCashRegisterInfoSource as is.
        /// </summary>
        void IOperationServiceInternal.CashRegisterOpenDrawer(ICashRegisterInfo cashRegister,
            bool ignoreSuspending,
            ICredentials credentials)
        {
            // The GUID takes no part in locking; it only pairs the Start and End trace lines of
            // one call when several calls interleave in the log.
            var lockToken = Guid.NewGuid();

            // Uses cashRegister?.Id so the trace line is written even when cashRegister is null,
            // before any argument is checked.
            Log.Trace($"Start method CashRegisterOpenDrawer from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ignoreSuspending=\"{ignoreSuspending}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            // Operation services handed to notification event handlers carry a non-None extension
            // point. Register operations are refused there and must go through the default
            // service.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CashRegisterOpenDrawer” cannot be called using operation service of notification event handler, use default operation service.");

            // Resolved outside the PreventDisposing scope, so a failure here throws before any
            // metric is recorded.
            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            // Keeps the service from being disposed while the operation runs. The scope also
            // covers the End trace, so it is released only after the result has been logged.
            using (PreventDisposing())
            {
                // Recorded before the user is resolved and before the operation runs. Each call
                // that gets this far is counted, even if GetUser or the operation later throws.
                BrarovoMetrics.RecordWithTags(nameof(CashRegisterOpenDrawer),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterOpenDrawer operation", plugin.Name);
                // Calls the private overload with resolved sources rather than the plugin-facing
                // interface types.
                CashRegisterOpenDrawer(userSource, cashRegisterInfoSource, ignoreSuspending);

                Log.Trace($"End method CashRegisterOpenDrawer from plugin “{plugin.Name}” ({lockToken})");
            }
        }

        /// <summary>
        /// Reports whether the drawer of the given register is open. It is the only method here
        /// that rejects a null cashRegister itself, throwing ArgumentNullException before the
        /// source is resolved.
        /// </summary>
        bool IOperationServiceInternal.CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CashRegisterDrawerIsOpened” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CashRegisterDrawerIsOpened),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDrawerIsOpened operation", plugin.Name);
                var isDrawerOpened = CashRegisterDrawerIsOpened(userSource, cashRegisterInfoSource);

                // The boolean result is logged on the End line, so a trace shows the answer
                // returned to the plugin for this call's GUID.
                Log.Trace($"End method CashRegisterDrawerIsOpened from plugin “{plugin.Name}” with {isDrawerOpened} ({lockToken})");

                return isDrawerOpened;
            }
        }

        /// <summary>
        /// Returns the register status limited to the requested statusFields. A null list is
        /// refused, while an empty one is passed on unchanged.
        /// </summary>
        CashRegisterStatus IOperationServiceInternal.GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            // The item count is computed before the null check below. A null list therefore shows
            // as "null" in the trace and then fails with ArgumentNullException; a list of 3 fields
            // logs "within 3 items".
            Log.Trace($"Start method GetCashRegisterStatus from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" statusFields within {(statusFields == null ? "null" : statusFields.Count().ToString())} items ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (statusFields == null)
                throw new ArgumentNullException(nameof(statusFields));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “GetCashRegisterStatus” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetCashRegisterStatus),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // GetUser is called inline here, and unlike the drawer methods no Debug line is
                // written before the operation.
                var result = GetCashRegisterStatus(GetUser(credentials), cashRegisterInfoSource, statusFields);

                Log.Trace($"End method GetCashRegisterStatus from plugin “{plugin.Name}” with {result} ({lockToken})");

                return result;
            }
        }

        /// <summary>
        /// Fetches query info for the given register for the user behind credentials, following the
        /// same checks and metric as the status method.
        /// </summary>
        QueryInfoResult IOperationServiceInternal.GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method GetQueryInfo from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “GetQueryInfo” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(GetQueryInfo),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var result = GetQueryInfo(GetUser(credentials), cashRegisterInfoSource);

                Log.Trace($"End method GetQueryInfo from plugin “{plugin.Name}” with {result} ({lockToken})");

                return result;
            }
        }

        /// <summary>
        /// Sends a raw command to the register and returns its result. The command must not be
        /// null, and its ToString form appears in the Start trace.
        /// </summary>
        DirectIoResult IOperationServiceInternal.CashRegisterDirectIO(ICashRegisterInfo cashRegister, CommandExecute command, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method CashRegisterDirectIO from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" command=\"{command}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CashRegisterDirectIO” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CashRegisterDirectIO),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var userSource = GetUser(credentials);
                // Written at Debug level in addition to the Trace lines, so the call is visible in
                // logs that filter out Trace.
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterDirectIO operation", plugin.Name);
                var result = CashRegisterDirectIO(userSource, cashRegisterInfoSource, command);

                Log.Trace($"End method CashRegisterDirectIO from plugin “{plugin.Name}” with {result} ({lockToken})");

                return result;
            }
        }

        /// <summary>
        /// Starts the given register on behalf of the user. It returns nothing, so its End trace
        /// carries only the GUID.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method CashRegisterStart from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CashRegisterStart” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CashRegisterStart),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStart operation", plugin.Name);
                CashRegisterStart(userSource, cashRegisterInfoSource);

                Log.Trace($"End method CashRegisterStart from plugin “{plugin.Name}” ({lockToken})");
            }
        }

        /// <summary>
        /// Stops the given register on behalf of the user, mirroring CashRegisterStart step for
        /// step.
        /// </summary>
        void IOperationServiceInternal.CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method CashRegisterStop from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CashRegisterStop” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CashRegisterStop),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CashRegisterStop operation", plugin.Name);
                CashRegisterStop(userSource, cashRegisterInfoSource);

                Log.Trace($"End method CashRegisterStop from plugin “{plugin.Name}” ({lockToken})");
            }
        }

        /// <summary>
        /// Checks the marked items of chequeSale against the register's FFD 1.2 marking rules and
        /// returns the outcome. chequeSale must not be null and is logged through its ToString.
        /// </summary>
        CheckFfd12MarkingResult IOperationServiceInternal.CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials)
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method CheckFfd12Marking from plugin “{plugin.Name}” with argument(s) cashRegister=\"{cashRegister?.Id}\" chequeSale=\"{chequeSale}\" ({lockToken})");

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            if (chequeSale == null)
                throw new ArgumentNullException(nameof(chequeSale));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “CheckFfd12Marking” cannot be called using operation service of notification event handler, use default operation service.");

            var cashRegisterInfoSource = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(CheckFfd12Marking),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                var result = CheckFfd12Marking(GetUser(credentials), cashRegisterInfoSource, chequeSale);

                Log.Trace($"End method CheckFfd12Marking from plugin “{plugin.Name}” with {result} ({lockToken})");

                return result;
            }
        }

        /// <summary>
        /// Needs no credentials or register, so there is no user or source resolution. Only the
        /// extension point check guards the call before the metric and the delegate run.
        /// </summary>
        bool IOperationServiceInternal.IsConnectedToMainTerminal()
        {
            var lockToken = Guid.NewGuid();

            Log.Trace($"Start method IsConnectedToMainTerminal from plugin “{plugin.Name}” ({lockToken})");

            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “IsConnectedToMainTerminal” cannot be called using operation service of notification event handler, use default operation service.");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(nameof(IsConnectedToMainTerminal),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V8" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                // Calls the parameterless private overload, not this explicit interface method, so
                // there is no recursion.
                var isConnected = IsConnectedToMainTerminal();

                Log.Trace($"End method IsConnectedToMainTerminal from plugin “{plugin.Name}” with {isConnected} ({lockToken})");

                return isConnected;
            }
        }

        /// <summary>
        /// Presents an already acquired lock as an ILockHolder whose Dispose releases nothing. Code
        /// that disposes its holder by habit cannot free the underlying lock through this wrapper;
        /// releasing it stays with whoever owns the original holder.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable
        {
            /// <summary>
            /// Accepts only a holder that actually obtained its lock. Wrapping a failed lock would
            /// make it report success, so both null and unsuccessful holders throw.
            /// </summary>
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));

                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                // Keeps the underlying holder's LockedObjects token and not the holder itself. The
                // wrapper therefore exposes the same locked objects without any way to release
                // them.
                this.LockedObjects = underlyingLockHolder.LockedObjects;
            }

            /// <summary>
            /// Always true, which is sound only because the constructor refuses unsuccessful
            /// holders.
            /// </summary>
            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Empty on purpose: disposing the wrapper leaves the underlying lock in place.
            /// </summary>
            public void Dispose() { }
        }
    }
}
