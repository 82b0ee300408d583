/*
 * Client proxy for six remote methods of replicationSlaveServerService, each bound to its own
 * RemoteMethodCaller created once in the constructor. Only connectToMasterServer takes arguments.
 * The other five register none, so their overloads send empty arrays. Each method comes in three
 * forms: a deferred IServiceMethodCall from CreateCall, a callback form through CallAsync, and a
 * Task form through Call with asyncState and an optional timeout.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    internal class ReplicationSlaveServerService : IReplicationSlaveServerService
    {
        /// <summary>
        /// One readonly caller per remote method, assigned in the constructor and shared by that
        /// method's three overloads.
        /// </summary>
        private readonly RemoteMethodCaller connectToMasterServerCaller;
        private readonly RemoteMethodCaller disconnectFromMasterServerCaller;
        private readonly RemoteMethodCaller getRemoteServerSettingsCaller;
        private readonly RemoteMethodCaller isReplicatingRMSCaller;
        private readonly RemoteMethodCaller isReplicationEnabledCaller;
        private readonly RemoteMethodCaller runForcedReplicationCaller;
        
        internal ReplicationSlaveServerService()
        {
            connectToMasterServerCaller = new RemoteMethodCaller("replicationSlaveServerService", "connectToMasterServer");
            // settings then departmentId is the order the array-based ConnectToMasterServer
            // overloads must keep; here departmentId is a string, not an entity.
            connectToMasterServerCaller.AddArg("settings", typeof(RemoteServerSettings));
            connectToMasterServerCaller.AddArg("departmentId", typeof(string));
            // The callers from here on register no arguments.
            disconnectFromMasterServerCaller = new RemoteMethodCaller("replicationSlaveServerService", "disconnectFromMasterServer");
            getRemoteServerSettingsCaller = new RemoteMethodCaller("replicationSlaveServerService", "getRemoteServerSettings");
            isReplicatingRMSCaller = new RemoteMethodCaller("replicationSlaveServerService", "isReplicatingRMS");
            isReplicationEnabledCaller = new RemoteMethodCaller("replicationSlaveServerService", "isReplicationEnabled");
            runForcedReplicationCaller = new RemoteMethodCaller("replicationSlaveServerService", "runForcedReplication");
        }
        
        /// <summary>
        /// Connecting and disconnecting both resolve to a SlaveServerRegistrationResult, so the
        /// outcome of either is read through the same type.
        /// </summary>
        public IServiceMethodCall<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId)
        {
            return connectToMasterServerCaller.CreateCall<SlaveServerRegistrationResult>(
                settings, departmentId);
        }

        public IServiceMethodCall<SlaveServerRegistrationResult> DisconnectFromMasterServer()
        {
            return disconnectFromMasterServerCaller.CreateCall<SlaveServerRegistrationResult>();
        }

        /// <summary>
        /// The remote method is named getRemoteServerSettings, but its result is typed
        /// RemoteServerStatus rather than RemoteServerSettings, the type ConnectToMasterServer
        /// sends.
        /// </summary>
        public IServiceMethodCall<RemoteServerStatus> GetRemoteServerSettings()
        {
            return getRemoteServerSettingsCaller.CreateCall<RemoteServerStatus>();
        }

        /// <summary>
        /// Both status queries, this one and IsReplicationEnabled, resolve to a bool.
        /// </summary>
        public IServiceMethodCall<bool> IsReplicatingRMS()
        {
            return isReplicatingRMSCaller.CreateCall<bool>();
        }

        public IServiceMethodCall<bool> IsReplicationEnabled()
        {
            return isReplicationEnabledCaller.CreateCall<bool>();
        }

        /// <summary>
        /// RunForcedReplication resolves to a BackRegistrationResult, a different type from the
        /// connect and disconnect results.
        /// </summary>
        public IServiceMethodCall<BackRegistrationResult> RunForcedReplication()
        {
            return runForcedReplicationCaller.CreateCall<BackRegistrationResult>();
        }


        /// <summary>
        /// In the callback group, CallAsync receives resultHandler before errorHandler, the reverse
        /// of the parameter order.
        /// </summary>
        public void ConnectToMasterServer(RemoteServerSettings settings, string departmentId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            connectToMasterServerCaller.CallAsync<SlaveServerRegistrationResult>(new object[] { settings, departmentId }, resultHandler, errorHandler);
        }

        public void DisconnectFromMasterServer(AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            // Parameterless methods pass new object[0] rather than null as their argument array.
            disconnectFromMasterServerCaller.CallAsync<SlaveServerRegistrationResult>(new object[0], resultHandler, errorHandler);
        }

        public void GetRemoteServerSettings(AsyncErrorHandler errorHandler, Action<RemoteServerStatus> resultHandler)
        {
            getRemoteServerSettingsCaller.CallAsync<RemoteServerStatus>(new object[0], resultHandler, errorHandler);
        }

        public void IsReplicatingRMS(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isReplicatingRMSCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
        }

        public void IsReplicationEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isReplicationEnabledCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler);
        }

        public void RunForcedReplication(AsyncErrorHandler errorHandler, Action<BackRegistrationResult> resultHandler)
        {
            runForcedReplicationCaller.CallAsync<BackRegistrationResult>(new object[0], resultHandler, errorHandler);
        }


        /// <summary>
        /// In the Task group, omitting requestTimeout passes null to Call along with asyncState.
        /// </summary>
        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return connectToMasterServerCaller.Call<SlaveServerRegistrationResult>(new object[] { settings, departmentId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> DisconnectFromMasterServer(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return disconnectFromMasterServerCaller.Call<SlaveServerRegistrationResult>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<RemoteServerStatus> GetRemoteServerSettings(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getRemoteServerSettingsCaller.Call<RemoteServerStatus>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> IsReplicatingRMS(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return isReplicatingRMSCaller.Call<bool>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> IsReplicationEnabled(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return isReplicationEnabledCaller.Call<bool>(new object[0], asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<BackRegistrationResult> RunForcedReplication(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return runForcedReplicationCaller.Call<BackRegistrationResult>(new object[0], asyncState, requestTimeout);
        }
    }
}
