/*
 * Forwards calls to the twelve remote methods of ReplicationMasterServerService, which handle
 * replication configs, slave server and node registration and unregistration, the replication log
 * and forced-replication flags. Each remote method has one readonly RemoteMethodCaller, built in
 * the constructor with the service name, the method name and each parameter's name and type via
 * AddArg. Three overload groups follow: CreateCall returns an IServiceMethodCall<T>, CallAsync
 * delivers results to a result handler and errors to an AsyncErrorHandler, and Call returns a
 * Task<T> with asyncState and an optional timeout. Every overload only packs its arguments into an
 * object array in registration order and forwards it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Services.Replication;

namespace Brarovo.Data.V3
{
    /// <summary>
    /// The class and its constructor are internal, so only code in the same assembly can create an
    /// instance.
    /// </summary>
    internal class ReplicationMasterServerService : IReplicationMasterServerService
    {
        /// <summary>
        /// There is one caller per remote method. Each is assigned once in the constructor and then
        /// shared by that method's three overloads, so the argument registrations made there apply
        /// to every calling style.
        /// </summary>
        private readonly RemoteMethodCaller addReplicationConfigCaller;
        private readonly RemoteMethodCaller forcedUnregistedDepartmentCaller;
        private readonly RemoteMethodCaller getReplicationLogCaller;
        private readonly RemoteMethodCaller registerSlaveNodeCaller;
        private readonly RemoteMethodCaller registerSlaveServerCaller;
        private readonly RemoteMethodCaller registerSlaveServerNodeCaller;
        private readonly RemoteMethodCaller removeReplicationConfigCaller;
        private readonly RemoteMethodCaller restoreReplicationConfigCaller;
        private readonly RemoteMethodCaller unregistedServerNodeCaller;
        private readonly RemoteMethodCaller updateAllowReplicationSchedulesCaller;
        private readonly RemoteMethodCaller updateRMSInstanceToForceReplicationCaller;
        private readonly RemoteMethodCaller updateReplicationConfigCaller;

        /// <summary>
        /// Argument registration happens only here, before the instance is handed out, so no
        /// overload can run against a caller with a partial argument list. Each AddArg sequence
        /// fixes the order that the overloads' object arrays follow.
        /// </summary>
        internal ReplicationMasterServerService()
        {
            addReplicationConfigCaller = new RemoteMethodCaller("ReplicationMasterServerService", "addReplicationConfig");
            // The config is registered as ByValue<ReplicationConfig>, the same wrapper type that
            // the add and update overloads accept, rather than as ReplicationConfig itself.
            addReplicationConfigCaller.AddArg("replicationConfig", typeof(ByValue<ReplicationConfig>));
            forcedUnregistedDepartmentCaller = new RemoteMethodCaller("ReplicationMasterServerService", "forcedUnregistedDepartment");
            // This is registered as one DepartmentEntity under the name departments, and the
            // overloads likewise take a single entity.
            forcedUnregistedDepartmentCaller.AddArg("departments", typeof(DepartmentEntity));
            getReplicationLogCaller = new RemoteMethodCaller("ReplicationMasterServerService", "getReplicationLog");
            // getReplicationLog takes one DepartmentEntity, and its overloads expect a
            // List<ReplicationEvent> back.
            getReplicationLogCaller.AddArg("departmentNode", typeof(DepartmentEntity));
            registerSlaveNodeCaller = new RemoteMethodCaller("ReplicationMasterServerService", "registerSlaveNode");
            // registerSlaveNode registers three parameters in this order: serverNode,
            // departmentCode, crmId. Its overloads build their arrays in the same order.
            registerSlaveNodeCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveNodeCaller.AddArg("departmentCode", typeof(string));
            registerSlaveNodeCaller.AddArg("crmId", typeof(string));
            // registerSlaveServer and registerSlaveServerNode register identical parameters,
            // serverNode then departmentCode, but their overloads expect different results:
            // XmlAsValue here and SlaveServerRegistrationResult for the node variant.
            registerSlaveServerCaller = new RemoteMethodCaller("ReplicationMasterServerService", "registerSlaveServer");
            registerSlaveServerCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveServerCaller.AddArg("departmentCode", typeof(string));
            registerSlaveServerNodeCaller = new RemoteMethodCaller("ReplicationMasterServerService", "registerSlaveServerNode");
            registerSlaveServerNodeCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveServerNodeCaller.AddArg("departmentCode", typeof(string));
            removeReplicationConfigCaller = new RemoteMethodCaller("ReplicationMasterServerService", "removeReplicationConfig");
            // Remove and restore both take a nullable Guid. A Guid? with no value boxes to a null
            // array element, and one with a value boxes to a plain Guid.
            removeReplicationConfigCaller.AddArg("replicationConfigId", typeof(Guid?));
            restoreReplicationConfigCaller = new RemoteMethodCaller("ReplicationMasterServerService", "restoreReplicationConfig");
            restoreReplicationConfigCaller.AddArg("replicationConfigId", typeof(Guid?));
            // There are two parameters: a nullable server node id followed by a string
            // installation id. The overloads pack them in that order.
            unregistedServerNodeCaller = new RemoteMethodCaller("ReplicationMasterServerService", "unregistedServerNode");
            unregistedServerNodeCaller.AddArg("serverNodeId", typeof(Guid?));
            unregistedServerNodeCaller.AddArg("installationId", typeof(string));
            updateAllowReplicationSchedulesCaller = new RemoteMethodCaller("ReplicationMasterServerService", "updateAllowReplicationSchedules");
            // This is a plain bool that boxes into the argument array. The overloads expect no
            // result from it, using object or a non-generic Action.
            updateAllowReplicationSchedulesCaller.AddArg("allowReplicationSchedules", typeof(bool));
            updateRMSInstanceToForceReplicationCaller = new RemoteMethodCaller("ReplicationMasterServerService", "updateRMSInstanceToForceReplication");
            // The first parameter is registered under the name departmentId but typed
            // ICollection<DepartmentEntity>, and it is followed by the isForcedReplication flag.
            // The overloads take the collection first.
            updateRMSInstanceToForceReplicationCaller.AddArg("departmentId", typeof(ICollection<DepartmentEntity>));
            updateRMSInstanceToForceReplicationCaller.AddArg("isForcedReplication", typeof(bool));
            updateReplicationConfigCaller = new RemoteMethodCaller("ReplicationMasterServerService", "updateReplicationConfig");
            updateReplicationConfigCaller.AddArg("replicationConfig", typeof(ByValue<ReplicationConfig>));
        }

        /// <summary>
        /// The CreateCall overloads start here. Each returns an IServiceMethodCall&lt;T&gt; from
        /// its caller, with T the expected result type, and does nothing else itself.
        /// </summary>
        public IServiceMethodCall<ReplicationMasterServerResult> AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig)
        {
            return addReplicationConfigCaller.CreateCall<ReplicationMasterServerResult>(new object[] { replicationConfig });
        }

        /// <summary>
        /// Wraps the single entity in a one-element array; the expected result is a
        /// SlaveRegistrationStatus.
        /// </summary>
        public IServiceMethodCall<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments)
        {
            return forcedUnregistedDepartmentCaller.CreateCall<SlaveRegistrationStatus>(new object[] { departments });
        }

        /// <summary>
        /// List&lt;ReplicationEvent&gt; is passed as the type argument, so the returned call object
        /// is typed to that list.
        /// </summary>
        public IServiceMethodCall<List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode)
        {
            return getReplicationLogCaller.CreateCall<List<ReplicationEvent>>(new object[] { departmentNode });
        }

        /// <summary>
        /// The array order serverNode, departmentCode, crmId mirrors the three AddArg calls.
        /// Swapping the two strings here would still compile because both are string, so the order
        /// must be checked by eye.
        /// </summary>
        public IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId)
        {
            return registerSlaveNodeCaller.CreateCall<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode, crmId });
        }

        /// <summary>
        /// Takes the same arguments as RegisterSlaveServerNode but is typed to XmlAsValue, so
        /// callers get the result as that type rather than as a SlaveServerRegistrationResult.
        /// </summary>
        public IServiceMethodCall<XmlAsValue> RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode)
        {
            return registerSlaveServerCaller.CreateCall<XmlAsValue>(new object[] { serverNode, departmentCode });
        }

        public IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode)
        {
            return registerSlaveServerNodeCaller.CreateCall<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode });
        }

        /// <summary>
        /// A null replicationConfigId is sent as a null element, because boxing an empty Guid?
        /// gives null.
        /// </summary>
        public IServiceMethodCall<bool> RemoveReplicationConfig(Guid? replicationConfigId)
        {
            return removeReplicationConfigCaller.CreateCall<bool>(new object[] { replicationConfigId });
        }

        public IServiceMethodCall<bool> RestoreReplicationConfig(Guid? replicationConfigId)
        {
            return restoreReplicationConfigCaller.CreateCall<bool>(new object[] { replicationConfigId });
        }

        /// <summary>
        /// Builds the two-element array { serverNodeId, installationId }. Either element may be
        /// null, since nothing here checks them.
        /// </summary>
        public IServiceMethodCall<SlaveRegistrationStatus> UnregistedServerNode(Guid? serverNodeId, string installationId)
        {
            return unregistedServerNodeCaller.CreateCall<SlaveRegistrationStatus>(new object[] { serverNodeId, installationId });
        }

        /// <summary>
        /// Typed object because no result is read; the callback form of this method takes a plain
        /// Action.
        /// </summary>
        public IServiceMethodCall<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules)
        {
            return updateAllowReplicationSchedulesCaller.CreateCall<object>(new object[] { allowReplicationSchedules });
        }

        /// <summary>
        /// The collection reference goes in as one array element, not spread into several, and is
        /// followed by the boxed flag, giving two elements in all.
        /// </summary>
        public IServiceMethodCall<object> UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication)
        {
            return updateRMSInstanceToForceReplicationCaller.CreateCall<object>(new object[] { departmentId, isForcedReplication });
        }

        /// <summary>
        /// Has the same registration shape and result type as AddReplicationConfig and differs only
        /// in the remote method name its caller was built with.
        /// </summary>
        public IServiceMethodCall<ReplicationMasterServerResult> UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig)
        {
            return updateReplicationConfigCaller.CreateCall<ReplicationMasterServerResult>(new object[] { replicationConfig });
        }

        /// <summary>
        /// The callback overloads start here. Each passes its argument array, the result handler,
        /// the error handler and a final null to CallAsync and returns nothing, so outcomes arrive
        /// only through the handlers.
        /// </summary>
        public void AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler)
        {
            addReplicationConfigCaller.CallAsync(new object[] { replicationConfig }, resultHandler, errorHandler, null);
        }

        public void ForcedUnregistedDepartment(DepartmentEntity departments, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler)
        {
            forcedUnregistedDepartmentCaller.CallAsync(new object[] { departments }, resultHandler, errorHandler, null);
        }

        public void GetReplicationLog(DepartmentEntity departmentNode, AsyncErrorHandler errorHandler, Action<List<ReplicationEvent>> resultHandler)
        {
            getReplicationLogCaller.CallAsync(new object[] { departmentNode }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The three data parameters come first and the two handlers after them. The handlers are
        /// passed to CallAsync separately and are not part of the argument array.
        /// </summary>
        public void RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            registerSlaveNodeCaller.CallAsync(new object[] { serverNode, departmentCode, crmId }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// resultHandler receives XmlAsValue, matching the CreateCall and Task overloads of the
        /// same remote method.
        /// </summary>
        public void RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<XmlAsValue> resultHandler)
        {
            registerSlaveServerCaller.CallAsync(new object[] { serverNode, departmentCode }, resultHandler, errorHandler, null);
        }

        public void RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            registerSlaveServerNodeCaller.CallAsync(new object[] { serverNode, departmentCode }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Uses Action&lt;bool&gt; for the result. The Task overload taking (Guid?, object,
        /// TimeSpan?) also has three parameters, so the two are told apart by argument types.
        /// </summary>
        public void RemoveReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            removeReplicationConfigCaller.CallAsync(new object[] { replicationConfigId }, resultHandler, errorHandler, null);
        }

        public void RestoreReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            restoreReplicationConfigCaller.CallAsync(new object[] { replicationConfigId }, resultHandler, errorHandler, null);
        }

        public void UnregistedServerNode(Guid? serverNodeId, string installationId, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler)
        {
            unregistedServerNodeCaller.CallAsync(new object[] { serverNodeId, installationId }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Takes a non-generic Action because no result is read, and passes it to CallAsync in the
        /// same position that typed handlers use elsewhere.
        /// </summary>
        public void UpdateAllowReplicationSchedules(bool allowReplicationSchedules, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateAllowReplicationSchedulesCaller.CallAsync(new object[] { allowReplicationSchedules }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The collection and the flag form the array, and the two handlers follow separately.
        /// </summary>
        public void UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateRMSInstanceToForceReplicationCaller.CallAsync(new object[] { departmentId, isForcedReplication }, resultHandler, errorHandler, null);
        }

        public void UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler)
        {
            updateReplicationConfigCaller.CallAsync(new object[] { replicationConfig }, resultHandler, errorHandler, null);
        }
        
        /// <summary>
        /// The Task-returning overloads start here. Each passes its array, asyncState and
        /// requestTimeout to Call&lt;T&gt;. requestTimeout is a
        /// System.Nullable&lt;System.TimeSpan&gt; that defaults to null when omitted.
        /// </summary>
        public System.Threading.Tasks.Task<ReplicationMasterServerResult> AddReplicationConfig(Brarovo.Framework.Data.ByValue<ReplicationConfig> replicationConfig, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return addReplicationConfigCaller.Call<ReplicationMasterServerResult>(new object[] { replicationConfig }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return forcedUnregistedDepartmentCaller.Call<SlaveRegistrationStatus>(new object[] { departments }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// System.Collections.Generic.List&lt;ReplicationEvent&gt; is the same
        /// List&lt;ReplicationEvent&gt; the other two overloads use, written out in full.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return getReplicationLogCaller.Call<System.Collections.Generic.List<ReplicationEvent>>(new object[] { departmentNode }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// asyncState and requestTimeout come after the data arguments. They are handed to Call
        /// separately and never enter the object array.
        /// </summary>
        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> RegisterSlaveNode(Brarovo.Framework.Data.ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return registerSlaveNodeCaller.Call<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode, crmId }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<Brarovo.Framework.Data.XmlAsValue> RegisterSlaveServer(Brarovo.Framework.Data.ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return registerSlaveServerCaller.Call<Brarovo.Framework.Data.XmlAsValue>(new object[] { serverNode, departmentCode }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> RegisterSlaveServerNode(Brarovo.Framework.Data.ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return registerSlaveServerNodeCaller.Call<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// System.Nullable&lt;System.Guid&gt; is Guid?, so this overload takes the same id as the
        /// other two plus asyncState and an optional timeout. A call with just an id and a state
        /// selects it, because no other overload takes two arguments.
        /// </summary>
        public System.Threading.Tasks.Task<bool> RemoveReplicationConfig(System.Nullable<System.Guid> replicationConfigId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return removeReplicationConfigCaller.Call<bool>(new object[] { replicationConfigId }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<bool> RestoreReplicationConfig(System.Nullable<System.Guid> replicationConfigId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return restoreReplicationConfigCaller.Call<bool>(new object[] { replicationConfigId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Returns Task&lt;SlaveRegistrationStatus&gt;; a null serverNodeId and a null
        /// installationId are both forwarded as null elements.
        /// </summary>
        public System.Threading.Tasks.Task<SlaveRegistrationStatus> UnregistedServerNode(System.Nullable<System.Guid> serverNodeId, string installationId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return unregistedServerNodeCaller.Call<SlaveRegistrationStatus>(new object[] { serverNodeId, installationId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Task&lt;object&gt; matches the other two overloads, which also read no result for this
        /// method.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return updateAllowReplicationSchedulesCaller.Call<object>(new object[] { allowReplicationSchedules }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The collection and the flag keep the registration order. For example, a call with
        /// (departments, true, null) sends { departments, true } and no timeout.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateRMSInstanceToForceReplication(System.Collections.Generic.ICollection<DepartmentEntity> departmentId, bool isForcedReplication, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return updateRMSInstanceToForceReplicationCaller.Call<object>(new object[] { departmentId, isForcedReplication }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The last overload forwards the ByValue&lt;ReplicationConfig&gt; exactly as
        /// AddReplicationConfig does, but through the updateReplicationConfig caller.
        /// </summary>
        public System.Threading.Tasks.Task<ReplicationMasterServerResult> UpdateReplicationConfig(Brarovo.Framework.Data.ByValue<ReplicationConfig> replicationConfig, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default(System.Nullable<System.TimeSpan>))
        {
            return updateReplicationConfigCaller.Call<ReplicationMasterServerResult>(new object[] { replicationConfig }, asyncState, requestTimeout);
        }
    }
}
