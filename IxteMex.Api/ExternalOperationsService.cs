/*
 * Keeps a lock-guarded registry of byte-array operations that plugins expose, keyed by module id,
 * service name and operation name, and dispatches calls to them. Register validates the names,
 * stores the delegate, publishes a change notification and returns a disposable. Disposing it
 * removes the entry through Unregister and publishes a second notification. Call forwards to the
 * remote API when given a non-null terminal other than the local one. Otherwise it looks up the
 * delegate under the lock and invokes it outside the lock. Failures become caller-built exceptions
 * with code 1 for a missing operation or a remote failure, and code 2 for an operation that threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Api {
    internal sealed class ExternalOperationsService {
        /// <summary>
        /// Pairs a registered delegate with the name of the plugin that registered it, so
        /// duplicate-registration errors and call logs can name the owner.
        /// </summary>
        private sealed class ExternalOperation {
            public string PluginName { get; }

            /// <summary>
            /// The delegate receives the request bytes, the caller's plugin name, the caller's
            /// module id and the caller's terminal id, in that order, and returns the response
            /// bytes.
            /// </summary>
            public Func<ValueTuple<byte[], string, int, Guid>, byte[]> Operation { get; }

            public ExternalOperation(string pluginName, Func<ValueTuple<byte[], string, int, Guid>, byte[]> operation) {
                PluginName = pluginName;
                Operation = operation;
            }
        }

        /// <summary>
        /// Published through Changes: Registered is true after Register adds an entry and false
        /// after Unregister removes one.
        /// </summary>
        public sealed class ExternalOperationChangedEventArgs : EventArgs {
            public int PluginModuleId { get; }

            public string ServiceName { get; }

            public string OperationName { get; }

            public bool Registered { get; }

            public ExternalOperationChangedEventArgs(int pluginModuleId, string serviceName, string operationName, bool registered) {
                this.PluginModuleId = pluginModuleId;
                this.ServiceName = serviceName;
                this.OperationName = operationName;
                this.Registered = registered;
            }
        }

        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<ExternalOperationsService>();

        /// <summary>
        /// Equal service and operation names may coexist under different module ids, because the
        /// module id is part of the key. Every read and write happens under syncObj.
        /// </summary>
        private readonly Dictionary<Triplet<int, string, string>, ExternalOperation> operations = new Dictionary<Triplet<int, string, string>, ExternalOperation>();
        private readonly object syncObj = new object();

        /// <summary>
        /// The same limit applies to service names and operation names.
        /// </summary>
        private const int OperationNameMaxLength = 50;

        /// <summary>
        /// For example, a name of 3 chars passes, an empty or 51-char name throws
        /// ArgumentOutOfRangeException, and registering an already present triplet throws
        /// ArgumentException naming the plugin that holds it.
        /// </summary>
        public IDisposable Register(int pluginModuleId, string serviceName, string operationName,
            Func<ValueTuple<byte[], string, int, Guid>, byte[]> operation, string pluginName)
        {
            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));
            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));
            if (pluginName == null)
                throw new ArgumentNullException(nameof(pluginName));

            if (serviceName.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(serviceName), serviceName, "Service name must be non-empty string.");
            if (serviceName.Length > OperationNameMaxLength)
                throw new ArgumentOutOfRangeException(nameof(serviceName), serviceName, $"Service name is too long. Maximum allowed service name name length is {OperationNameMaxLength} chars.");

            if (operationName.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(operationName), operationName, "Operation name must be non-empty string.");
            if (operationName.Length > OperationNameMaxLength)
                throw new ArgumentOutOfRangeException(nameof(operationName), operationName, $"Operation name is too long. Maximum allowed operation name length is {OperationNameMaxLength} chars.");

            lock (syncObj) {
                var key = Tuples.Triplet(pluginModuleId, serviceName, operationName);

                if (operations.TryGetValue(key, out var op))
                    throw new ArgumentException($"An operation with the same name “{pluginModuleId}.{serviceName}.{operationName}” has already been registered by plugin “{op.PluginName}”.", nameof(operationName));

                operations.Add(key, new ExternalOperation(pluginName, operation));
                Log.Debug($"Plugin “{pluginName}” registered an operation “{pluginModuleId}.{serviceName}.{operationName}”");
                // Raised while the lock is still held, so notifications come out in the same order
                // as the registry changes.
                changes.OnNext(new ExternalOperationChangedEventArgs(pluginModuleId, serviceName, operationName, true));

                // The returned disposable removes the entry by the same triplet; the lock is
                // released before the caller gets it.
                return Disposable.Create(() => Unregister(pluginModuleId, serviceName, operationName));
            }
        }

        /// <summary>
        /// exceptionFactory turns an error code and message into the exception that is thrown; the
        /// remote path also receives it.
        /// </summary>
        public byte[] Call(int pluginModuleId, string serviceName, string operationName, ITerminal terminal, byte[] request,
            string callerPluginName, int callerPluginModuleId, Guid callerTerminalId, Func<int, string, Exception> exceptionFactory)
        {
            if (serviceName == null)
                throw new ArgumentNullException(nameof(serviceName));
            if (operationName == null)
                throw new ArgumentNullException(nameof(operationName));
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (callerPluginName == null)
                throw new ArgumentNullException(nameof(callerPluginName));
            if (exceptionFactory == null)
                throw new ArgumentNullException(nameof(exceptionFactory));

            // A null terminal or the local terminal selects the local registry; any other terminal
            // is handled remotely.
            switch (terminal) {
                case var t when t != null && t != ServiceFactory.Instance.LocalDevices.LocalTerminal:
                    try {
                        return ServiceFactory.Instance.RemoteApi.CallExternalOperation(pluginModuleId, serviceName, operationName, terminal,
                            request, callerPluginName, callerPluginModuleId, callerTerminalId, exceptionFactory);

                    } catch (Exception e) {
                        // Any exception from the remote call is rethrown as a code 1 exception
                        // whose message embeds the original exception's text.
                        throw exceptionFactory(1, $"An operation with name “{pluginModuleId}.{serviceName}.{operationName}” catch error {e}");
                    }

                default:
                    ExternalOperation op;

                    // Only the lookup is locked; the delegate runs after release, so a long
                    // operation does not hold up registration or other lookups.
                    lock (syncObj) {
                        if (!operations.TryGetValue(Tuples.Triplet(
                                pluginModuleId, serviceName, operationName), out op))
                        {
                            Log.Debug($"Plugin “{callerPluginName}” tried to call nonexistent operation “{pluginModuleId}.{serviceName}.{operationName}”.");
                            throw exceptionFactory(1, $"An operation with name “{pluginModuleId}.{serviceName}.{operationName}” isn't registered.");
                        }
                    }

                    Log.Debug($"Begin calling “{op.PluginName}” plugin's operation “{pluginModuleId}.{serviceName}.{operationName}” from plugin “{callerPluginName}” (request size = {request.Length} bytes).");

                    byte[] response;
                    try {
                        response = op.Operation((request, callerPluginName, callerPluginModuleId, callerTerminalId));
                    } catch (Exception e) {
                        Log.Error($"Exception in “{op.PluginName}” plugin's operation “{pluginModuleId}.{serviceName}.{operationName}”: {e}");
                        // Code 2 separates a failure inside the operation from code 1; the message
                        // carries only the exception type and text, while the full exception goes
                        // to the log.
                        throw exceptionFactory(2, $"{e.GetType()}: {e.Message}");
                    }

                    Log.Debug($"End calling “{op.PluginName}” plugin's operation “{pluginModuleId}.{serviceName}.{operationName}” from plugin “{callerPluginName}” (response size = {response.Length} bytes).");

                    return response;
            }
        }

        /// <summary>
        /// Copies the keys into a new list under the lock, so callers can enumerate the result
        /// while registrations change.
        /// </summary>
        public IReadOnlyList<ValueTuple<int, string, string>> GetOperationNames() {
            lock (syncObj) {
                return operations.Keys.Select(i => (i.First, i.Second, i.Third)).ToList();
            }
        }

        /// <summary>
        /// Exposing the subject only as IObservable keeps outside code from pushing events into it.
        /// </summary>
        public IObservable<ExternalOperationChangedEventArgs> Changes => changes;
        private readonly Subject<ExternalOperationChangedEventArgs> changes = new Subject<ExternalOperationChangedEventArgs>();

        private void Unregister(int pluginModuleId, string serviceName, string operationName) {
            lock (syncObj) {
                var key = Tuples.Triplet(pluginModuleId, serviceName, operationName);

                // A missing key is only logged, so a repeated disposal of the same registration
                // returns without an error.
                if (!operations.TryGetValue(key, out var op)) {
                    Log.Debug($"Cannot unregister an operation “{pluginModuleId}.{serviceName}.{operationName}”: there is no operation with a such name.");
                    return;
                }

                operations.Remove(key);
                Log.Debug($"Plugin “{op.PluginName}” unregistered an operation “{pluginModuleId}.{serviceName}.{operationName}”.");
                changes.OnNext(new ExternalOperationChangedEventArgs(pluginModuleId, serviceName, operationName, false));
            }
        }
    }
}
