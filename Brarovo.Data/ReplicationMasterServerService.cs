/*
 * Client proxy for twelve remote methods of replicationMasterServerService, each bound to its own
 * RemoteMethodCaller created in the constructor. The remote method names and their argument names
 * and types are set only in the constructor; every public method afterwards just forwards its
 * arguments to the matching caller. Each remote method appears in three overload groups, in the
 * same member order: CreateCall forms that return an IServiceMethodCall, CallAsync forms that take
 * an error handler and a result callback, and Call forms that return a Task with asyncState and an
 * optional request timeout.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{

    internal class ReplicationMasterServerService : IReplicationMasterServerService
    {
        /// <summary>
        /// Each field is named after the remote method it calls, is assigned once in the
        /// constructor, and is shared by all three overloads of that method.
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
        
        internal ReplicationMasterServerService()
        {
            // Each caller takes the remote service name, the same for all twelve, and the remote
            // method name; the AddArg calls right after it define that method's argument list in
            // order.
            addReplicationConfigCaller = new RemoteMethodCaller("replicationMasterServerService", "addReplicationConfig");
            // ReplicationConfig is registered wrapped in ByValue, and both config-changing
            // overload sets accept the wrapper rather than a bare config.
            addReplicationConfigCaller.AddArg("replicationConfig", typeof(ByValue<ReplicationConfig>));
            forcedUnregistedDepartmentCaller = new RemoteMethodCaller("replicationMasterServerService", "forcedUnregistedDepartment");
            // The argument is named departments but is registered as a single DepartmentEntity,
            // and the overloads accept one entity under that name.
            forcedUnregistedDepartmentCaller.AddArg("departments", typeof(DepartmentEntity));
            getReplicationLogCaller = new RemoteMethodCaller("replicationMasterServerService", "getReplicationLog");
            getReplicationLogCaller.AddArg("departmentNode", typeof(DepartmentEntity));
            // registerSlaveNode takes the same serverNode and departmentCode as the two
            // registerSlaveServer methods plus a third string, crmId, so its object arrays hold
            // three values.
            registerSlaveNodeCaller = new RemoteMethodCaller("replicationMasterServerService", "registerSlaveNode");
            registerSlaveNodeCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveNodeCaller.AddArg("departmentCode", typeof(string));
            registerSlaveNodeCaller.AddArg("crmId", typeof(string));
            // registerSlaveServer and registerSlaveServerNode share an argument list but differ in
            // result type: the first resolves to XmlAsValue, the second to
            // SlaveServerRegistrationResult.
            registerSlaveServerCaller = new RemoteMethodCaller("replicationMasterServerService", "registerSlaveServer");
            registerSlaveServerCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveServerCaller.AddArg("departmentCode", typeof(string));
            registerSlaveServerNodeCaller = new RemoteMethodCaller("replicationMasterServerService", "registerSlaveServerNode");
            registerSlaveServerNodeCaller.AddArg("serverNode", typeof(ByValue<ServerNodeInfo>));
            registerSlaveServerNodeCaller.AddArg("departmentCode", typeof(string));
            removeReplicationConfigCaller = new RemoteMethodCaller("replicationMasterServerService", "removeReplicationConfig");
            // Remove and restore both identify a config by a nullable Guid, so callers may pass
            // null and the overloads place it in the array without any check.
            removeReplicationConfigCaller.AddArg("replicationConfigId", typeof(Guid?));
            restoreReplicationConfigCaller = new RemoteMethodCaller("replicationMasterServerService", "restoreReplicationConfig");
            restoreReplicationConfigCaller.AddArg("replicationConfigId", typeof(Guid?));
            // unregistedServerNode is keyed by two values, a nullable Guid server node id and a
            // string installation id, in that order.
            unregistedServerNodeCaller = new RemoteMethodCaller("replicationMasterServerService", "unregistedServerNode");
            unregistedServerNodeCaller.AddArg("serverNodeId", typeof(Guid?));
            unregistedServerNodeCaller.AddArg("installationId", typeof(string));
            updateAllowReplicationSchedulesCaller = new RemoteMethodCaller("replicationMasterServerService", "updateAllowReplicationSchedules");
            updateAllowReplicationSchedulesCaller.AddArg("allowReplicationSchedules", typeof(bool));
            updateRMSInstanceToForceReplicationCaller = new RemoteMethodCaller("replicationMasterServerService", "updateRMSInstanceToForceReplication");
            // The argument registered as departmentId carries a collection of DepartmentEntity and
            // is followed by a bool flag; the overloads pass them in this order.
            updateRMSInstanceToForceReplicationCaller.AddArg("departmentId", typeof(ICollection<DepartmentEntity>));
            updateRMSInstanceToForceReplicationCaller.AddArg("isForcedReplication", typeof(bool));
            updateReplicationConfigCaller = new RemoteMethodCaller("replicationMasterServerService", "updateReplicationConfig");
            updateReplicationConfigCaller.AddArg("replicationConfig", typeof(ByValue<ReplicationConfig>));
        }
        
        /// <summary>
        /// The first group builds call objects without running them; CreateCall receives the values
        /// as separate arguments rather than an array, in registration order.
        /// </summary>
        public IServiceMethodCall<ReplicationMasterServerResult> AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig)
        {
            return addReplicationConfigCaller.CreateCall<ReplicationMasterServerResult>(
                replicationConfig);
        }

        public IServiceMethodCall<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments)
        {
            return forcedUnregistedDepartmentCaller.CreateCall<SlaveRegistrationStatus>(
                departments);
        }

        /// <summary>
        /// Resolves to a List of ReplicationEvent for the one DepartmentEntity given.
        /// </summary>
        public IServiceMethodCall<List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode)
        {
            return getReplicationLogCaller.CreateCall<List<ReplicationEvent>>(
                departmentNode);
        }

        /// <summary>
        /// Values go in as serverNode, departmentCode, crmId, matching the three registrations for
        /// this caller.
        /// </summary>
        public IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId)
        {
            return registerSlaveNodeCaller.CreateCall<SlaveServerRegistrationResult>(
                serverNode, departmentCode, crmId);
        }

        public IServiceMethodCall<XmlAsValue> RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode)
        {
            return registerSlaveServerCaller.CreateCall<XmlAsValue>(
                serverNode, departmentCode);
        }

        public IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode)
        {
            return registerSlaveServerNodeCaller.CreateCall<SlaveServerRegistrationResult>(
                serverNode, departmentCode);
        }

        /// <summary>
        /// For example, RemoveReplicationConfig(null) builds a call holding one null value, because
        /// the parameter is a nullable Guid and nothing here rejects it.
        /// </summary>
        public IServiceMethodCall<bool> RemoveReplicationConfig(Guid? replicationConfigId)
        {
            return removeReplicationConfigCaller.CreateCall<bool>(
                replicationConfigId);
        }

        public IServiceMethodCall<bool> RestoreReplicationConfig(Guid? replicationConfigId)
        {
            return restoreReplicationConfigCaller.CreateCall<bool>(
                replicationConfigId);
        }

        /// <summary>
        /// Resolves to the same SlaveRegistrationStatus type as ForcedUnregistedDepartment, though
        /// the two are keyed differently: one by ids, the other by an entity.
        /// </summary>
        public IServiceMethodCall<SlaveRegistrationStatus> UnregistedServerNode(Guid? serverNodeId, string installationId)
        {
            return unregistedServerNodeCaller.CreateCall<SlaveRegistrationStatus>(
                serverNodeId, installationId);
        }

        /// <summary>
        /// Remote methods with no result are typed as object in this group and in the Task group.
        /// </summary>
        public IServiceMethodCall<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules)
        {
            return updateAllowReplicationSchedulesCaller.CreateCall<object>(
                allowReplicationSchedules);
        }

        public IServiceMethodCall<object> UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication)
        {
            return updateRMSInstanceToForceReplicationCaller.CreateCall<object>(
                departmentId, isForcedReplication);
        }

        public IServiceMethodCall<ReplicationMasterServerResult> UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig)
        {
            return updateReplicationConfigCaller.CreateCall<ReplicationMasterServerResult>(
                replicationConfig);
        }


        /// <summary>
        /// The second group runs each call through CallAsync and returns nothing; resultHandler is
        /// passed before errorHandler, the reverse of the parameter order.
        /// </summary>
        public void AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler)
        {
            addReplicationConfigCaller.CallAsync<ReplicationMasterServerResult>(new object[] { replicationConfig }, resultHandler, errorHandler);
        }

        public void ForcedUnregistedDepartment(DepartmentEntity departments, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler)
        {
            forcedUnregistedDepartmentCaller.CallAsync<SlaveRegistrationStatus>(new object[] { departments }, resultHandler, errorHandler);
        }

        public void GetReplicationLog(DepartmentEntity departmentNode, AsyncErrorHandler errorHandler, Action<List<ReplicationEvent>> resultHandler)
        {
            getReplicationLogCaller.CallAsync<List<ReplicationEvent>>(new object[] { departmentNode }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Three values here, matching the three AddArg registrations for registerSlaveNode.
        /// </summary>
        public void RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            registerSlaveNodeCaller.CallAsync<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode, crmId }, resultHandler, errorHandler);
        }

        public void RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<XmlAsValue> resultHandler)
        {
            registerSlaveServerCaller.CallAsync<XmlAsValue>(new object[] { serverNode, departmentCode }, resultHandler, errorHandler);
        }

        public void RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler)
        {
            registerSlaveServerNodeCaller.CallAsync<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode }, resultHandler, errorHandler);
        }

        public void RemoveReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            removeReplicationConfigCaller.CallAsync<bool>(new object[] { replicationConfigId }, resultHandler, errorHandler);
        }

        public void RestoreReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            restoreReplicationConfigCaller.CallAsync<bool>(new object[] { replicationConfigId }, resultHandler, errorHandler);
        }

        public void UnregistedServerNode(Guid? serverNodeId, string installationId, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler)
        {
            unregistedServerNodeCaller.CallAsync<SlaveRegistrationStatus>(new object[] { serverNodeId, installationId }, resultHandler, errorHandler);
        }

        /// <summary>
        /// With no result to deliver, this method and UpdateRMSInstanceToForceReplication use the
        /// non-generic CallAsync and take a parameterless Action as the result handler.
        /// </summary>
        public void UpdateAllowReplicationSchedules(bool allowReplicationSchedules, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateAllowReplicationSchedulesCaller.CallAsync(new object[] { allowReplicationSchedules }, resultHandler, errorHandler);
        }

        public void UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateRMSInstanceToForceReplicationCaller.CallAsync(new object[] { departmentId, isForcedReplication }, resultHandler, errorHandler);
        }

        public void UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler)
        {
            updateReplicationConfigCaller.CallAsync<ReplicationMasterServerResult>(new object[] { replicationConfig }, resultHandler, errorHandler);
        }


        /// <summary>
        /// The third group returns a Task from Call, passing the value array, asyncState and
        /// requestTimeout; leaving the timeout out passes null.
        /// </summary>
        public System.Threading.Tasks.Task<ReplicationMasterServerResult> AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return addReplicationConfigCaller.Call<ReplicationMasterServerResult>(new object[] { replicationConfig }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return forcedUnregistedDepartmentCaller.Call<SlaveRegistrationStatus>(new object[] { departments }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return getReplicationLogCaller.Call<List<ReplicationEvent>>(new object[] { departmentNode }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return registerSlaveNodeCaller.Call<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode, crmId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Unlike the other registration calls, this Task resolves to XmlAsValue.
        /// </summary>
        public System.Threading.Tasks.Task<XmlAsValue> RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return registerSlaveServerCaller.Call<XmlAsValue>(new object[] { serverNode, departmentCode }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<SlaveServerRegistrationResult> RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return registerSlaveServerNodeCaller.Call<SlaveServerRegistrationResult>(new object[] { serverNode, departmentCode }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> RemoveReplicationConfig(Guid? replicationConfigId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return removeReplicationConfigCaller.Call<bool>(new object[] { replicationConfigId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> RestoreReplicationConfig(Guid? replicationConfigId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return restoreReplicationConfigCaller.Call<bool>(new object[] { replicationConfigId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<SlaveRegistrationStatus> UnregistedServerNode(Guid? serverNodeId, string installationId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return unregistedServerNodeCaller.Call<SlaveRegistrationStatus>(new object[] { serverNodeId, installationId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// For the no-result methods this group still returns Task&lt;object&gt;, unlike the
        /// callback group's plain Action.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return updateAllowReplicationSchedulesCaller.Call<object>(new object[] { allowReplicationSchedules }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            // Values go in as departmentId then isForcedReplication, the order in which the
            // constructor registered them.
            return updateRMSInstanceToForceReplicationCaller.Call<object>(new object[] { departmentId, isForcedReplication }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ReplicationMasterServerResult> UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
        {
            return updateReplicationConfigCaller.Call<ReplicationMasterServerResult>(new object[] { replicationConfig }, asyncState, requestTimeout);
        }
    }
}
