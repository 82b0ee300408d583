/*
 * Declares the replication master operations: adding, updating, removing and restoring replication
 * configs, registering and unregistering slave nodes or departments, reading a department's
 * replication log, and setting schedule and forced-replication flags. Each of the twelve
 * operations appears three times with the same leading parameters. The first form returns an
 * IServiceMethodCall of the result, the second is void and takes an AsyncErrorHandler and a result
 * Action, and the third returns a Task and also takes asyncState and an optional requestTimeout.
 * Operations with no result use object in the first and last forms and a parameterless Action in
 * the callback form.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  public interface IReplicationMasterServerService
  {
    /// <summary>
    /// Call-object forms, each returning an IServiceMethodCall typed by that operation's result.
    /// </summary>
    IServiceMethodCall<ReplicationMasterServerResult> AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig);

    IServiceMethodCall<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments);

    IServiceMethodCall<List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode);

    /// <summary>
    /// Unlike RegisterSlaveServerNode, this registration also takes a crmId alongside the
    /// department code, though both yield SlaveServerRegistrationResult.
    /// </summary>
    IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId);

    /// <summary>
    /// Takes the same arguments as RegisterSlaveServerNode but yields an XmlAsValue instead of a
    /// SlaveServerRegistrationResult, so callers of the two must read the outcome differently.
    /// </summary>
    IServiceMethodCall<XmlAsValue> RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode);

    IServiceMethodCall<SlaveServerRegistrationResult> RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode);

    /// <summary>
    /// Both config lifecycle calls take a nullable Guid and report their outcome as a bool.
    /// </summary>
    IServiceMethodCall<bool> RemoveReplicationConfig(Guid? replicationConfigId);

    IServiceMethodCall<bool> RestoreReplicationConfig(Guid? replicationConfigId);

    /// <summary>
    /// Unregisters by server node id plus installation id and yields the same
    /// SlaveRegistrationStatus as ForcedUnregistedDepartment, which starts from a DepartmentEntity
    /// instead.
    /// </summary>
    IServiceMethodCall<SlaveRegistrationStatus> UnregistedServerNode(Guid? serverNodeId, string installationId);

    IServiceMethodCall<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules);

    /// <summary>
    /// The departmentId parameter is a collection of DepartmentEntity rather than a single id, and
    /// it comes with one bool flag.
    /// </summary>
    IServiceMethodCall<object> UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication);

    IServiceMethodCall<ReplicationMasterServerResult> UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig);

    /// <summary>
    /// Callback forms keep the same leading parameters as above and replace the return value with
    /// an AsyncErrorHandler and a resultHandler Action typed by the result.
    /// </summary>
    void AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler);

    void ForcedUnregistedDepartment(DepartmentEntity departments, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler);

    void GetReplicationLog(DepartmentEntity departmentNode, AsyncErrorHandler errorHandler, Action<List<ReplicationEvent>> resultHandler);

    void RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler);

    void RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<XmlAsValue> resultHandler);

    void RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, AsyncErrorHandler errorHandler, Action<SlaveServerRegistrationResult> resultHandler);

    void RemoveReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);

    void RestoreReplicationConfig(Guid? replicationConfigId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);

    void UnregistedServerNode(Guid? serverNodeId, string installationId, AsyncErrorHandler errorHandler, Action<SlaveRegistrationStatus> resultHandler);

    /// <summary>
    /// There is no result to deliver, so resultHandler is a parameterless Action.
    /// </summary>
    void UpdateAllowReplicationSchedules(bool allowReplicationSchedules, AsyncErrorHandler errorHandler, Action resultHandler);

    void UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication, AsyncErrorHandler errorHandler, Action resultHandler);

    void UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig, AsyncErrorHandler errorHandler, Action<ReplicationMasterServerResult> resultHandler);

    /// <summary>
    /// Task forms keep the same leading parameters and add asyncState and a requestTimeout that is
    /// null when omitted.
    /// </summary>
    Task<ReplicationMasterServerResult> AddReplicationConfig(ByValue<ReplicationConfig> replicationConfig, object asyncState, TimeSpan? requestTimeout = null);

    Task<SlaveRegistrationStatus> ForcedUnregistedDepartment(DepartmentEntity departments, object asyncState, TimeSpan? requestTimeout = null);

    Task<List<ReplicationEvent>> GetReplicationLog(DepartmentEntity departmentNode, object asyncState, TimeSpan? requestTimeout = null);

    Task<SlaveServerRegistrationResult> RegisterSlaveNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, string crmId, object asyncState, TimeSpan? requestTimeout = null);

    Task<XmlAsValue> RegisterSlaveServer(ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, TimeSpan? requestTimeout = null);

    Task<SlaveServerRegistrationResult> RegisterSlaveServerNode(ByValue<ServerNodeInfo> serverNode, string departmentCode, object asyncState, TimeSpan? requestTimeout = null);

    Task<bool> RemoveReplicationConfig(Guid? replicationConfigId, object asyncState, TimeSpan? requestTimeout = null);

    Task<bool> RestoreReplicationConfig(Guid? replicationConfigId, object asyncState, TimeSpan? requestTimeout = null);

    Task<SlaveRegistrationStatus> UnregistedServerNode(Guid? serverNodeId, string installationId, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> UpdateAllowReplicationSchedules(bool allowReplicationSchedules, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> UpdateRMSInstanceToForceReplication(ICollection<DepartmentEntity> departmentId, bool isForcedReplication, object asyncState, TimeSpan? requestTimeout = null);

    Task<ReplicationMasterServerResult> UpdateReplicationConfig(ByValue<ReplicationConfig> replicationConfig, object asyncState, TimeSpan? requestTimeout = null);
  }
}
