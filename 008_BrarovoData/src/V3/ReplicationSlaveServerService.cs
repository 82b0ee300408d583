/*
 * Forwards calls to six remote methods of ReplicationSlaveServerService, each held in its own
 * readonly RemoteMethodCaller created in the constructor. Only connectToMasterServer declares
 * parameters, a RemoteServerSettings and then a string departmentId; the other five take none, and
 * their overloads send empty arrays. Every method comes in three forms that share one caller:
 * CreateCall for an IServiceMethodCall<T>, CallAsync with result and error handlers, and Call for
 * a Task<T> with asyncState and an optional timeout.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Services.Replication;

namespace Brarovo.Data.V3
{
    internal class ReplicationSlaveServerService : IReplicationSlaveServerService
    {
        /// <summary>
        /// Each field is set once in the constructor and read by all three overloads of the
        /// matching method.
        /// </summary>
        private readonly RemoteMethodCaller connectToMasterServerCaller;
        private readonly RemoteMethodCaller disconnectFromMasterServerCaller;
        private readonly RemoteMethodCaller getRemoteServerSettingsCaller;
        private readonly RemoteMethodCaller isReplicatingRMSCaller;
        private readonly RemoteMethodCaller isReplicationEnabledCaller;
        private readonly RemoteMethodCaller runForcedReplicationCaller;

        /// <summary>
        /// Callers with no AddArg entries are paired with empty argument arrays. Adding a parameter
        /// here means updating all three overloads of that method to pass it.
        /// </summary>
        internal ReplicationSlaveServerService()
        {
            connectToMasterServerCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "connectToMasterServer");
            // The registration order, settings then departmentId, is the order in which the
            // ConnectToMasterServer overloads build their arrays.
            connectToMasterServerCaller.AddArg("settings", typeof(RemoteServerSettings));
            connectToMasterServerCaller.AddArg("departmentId", typeof(string));
            disconnectFromMasterServerCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "disconnectFromMasterServer");
            getRemoteServerSettingsCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "getRemoteServerSettings");
            isReplicatingRMSCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "isReplicatingRMS");
            isReplicationEnabledCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "isReplicationEnabled");
            runForcedReplicationCaller = new RemoteMethodCaller("ReplicationSlaveServerService", "runForcedReplication");
        }

        /// <summary>
        /// Builds a two-element array. A null settings or departmentId is still sent as a null
        /// element, since nothing here checks them.
        /// </summary>
        public IServiceMethodCall<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId)
        {
            return connectToMasterServerCaller.CreateCall<SlaveServerRegistrationResult>(new object[] { settings, departmentId });
        }

        /// <summary>
        /// Disconnect is typed to the same result as connect, SlaveServerRegistrationResult.
        /// </summary>
        public IServiceMethodCall<SlaveServerRegistrationResult> DisconnectFromMasterServer()
        {
            return disconnectFromMasterServerCaller.CreateCall<SlaveServerRegistrationResult>(new object[] { });
        }

        /// <summary>
        /// Although the method name refers to settings, all three of its overloads are typed to
        /// return RemoteServerStatus.
        /// </summary>
        public IServiceMethodCall<RemoteServerStatus> GetRemoteServerSettings()
        {
            return getRemoteServerSettingsCaller.CreateCall<RemoteServerStatus>(new object[] { });
        }

        /// <summary>
        /// IsReplicatingRMS and IsReplicationEnabled both expect a bool and send no arguments; they
        /// differ only in the remote method name.
        /// </summary>
        public IServiceMethodCall<bool> IsReplicatingRMS()
        {
            return isReplicatingRMSCaller.CreateCall<bool>(new object[] { });
        }

        public IServiceMethodCall<bool> IsReplicationEnabled()
        {
            return isReplicationEnabledCaller.CreateCall<bool>(new object[] { });
        }

        /// <summary>
        /// Typed to BackRegistrationResult, unlike connect and disconnect.
        /// </summary>
        public IServiceMethodCall<BackRegistrationResult> RunForcedReplication()
        {
            return runForcedReplicationCaller.CreateCall<BackRegistrationResult>(new object[] { });
        }

        /// <summary>
        /// The callback forms start here. Each passes its array, the result handler, the error
        /// handler and a trailing null to CallAsync, so results arrive only through the handlers.
        /// </summary>
        public void ConnectToMasterServer(RemoteServerSettings settings, string departmentId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            connectToMasterServerCaller.CallAsync(new object[] { settings, departmentId }, resultHandler, errorHandler, null);
        }

        public void DisconnectFromMasterServer(AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            disconnectFromMasterServerCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }

        public void GetRemoteServerSettings(AsyncErrorHandler errorHandler, Action<RemoteServerStatus> resultHandler)
        {
            getRemoteServerSettingsCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }

        public void IsReplicatingRMS(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isReplicatingRMSCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }

        public void IsReplicationEnabled(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isReplicationEnabledCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }

        public void RunForcedReplication(AsyncErrorHandler errorHandler, Action<BackRegistrationResult> resultHandler)
        {
            runForcedReplicationCaller.CallAsync(new object[] { }, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// The Task forms start here. asyncState and requestTimeout go to Call alongside the array,
        /// and an omitted timeout is passed as null.
        /// </summary>
        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> ConnectToMasterServer(RemoteServerSettings settings, string departmentId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return connectToMasterServerCaller.Call<SlaveServerRegistrationResult>(new object[] { settings, departmentId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Only asyncState is required, so DisconnectFromMasterServer(null) selects this overload
        /// rather than the parameterless one.
        /// </summary>
        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> DisconnectFromMasterServer(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return disconnectFromMasterServerCaller.Call<SlaveServerRegistrationResult>(new object[] { }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<RemoteServerStatus> GetRemoteServerSettings(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return getRemoteServerSettingsCaller.Call<RemoteServerStatus>(new object[] { }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<bool> IsReplicatingRMS(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return isReplicatingRMSCaller.Call<bool>(new object[] { }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<bool> IsReplicationEnabled(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return isReplicationEnabledCaller.Call<bool>(new object[] { }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Returns Task&lt;BackRegistrationResult&gt;, matching the other two RunForcedReplication
        /// overloads.
        /// </summary>
        public System.Threading.Tasks.Task<BackRegistrationResult> RunForcedReplication(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return runForcedReplicationCaller.Call<BackRegistrationResult>(new object[] { }, asyncState, requestTimeout);
        }
    }
}
