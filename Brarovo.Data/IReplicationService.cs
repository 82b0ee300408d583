/*
 * Declares the replication exchange operations: checking whether replication is needed or
 * possible, exporting, fetching, importing and publishing entity updates, reading export configs
 * and last revisions between ServerNode values, and reporting import success or failure for a
 * department. Each of the fourteen operations appears three times with the same leading
 * parameters. One form returns an IServiceMethodCall, one is a void method taking an
 * AsyncErrorHandler and a result Action, and one returns a Task with asyncState and an optional
 * requestTimeout. Operations with no result use object, or a parameterless Action in the callback
 * form.
 */
using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  public interface IReplicationService
  {
    IServiceMethodCall<CheckReplicationResponse> CheckReplicationPull(Guid? remoteRMS);

    /// <summary>
    /// Takes a CheckReplicationResponse, the type CheckReplicationPull yields, so a pull result
    /// fits directly as the push argument.
    /// </summary>
    IServiceMethodCall<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check);

    IServiceMethodCall<string> CheckReplicationRequiredPossible(Guid? remoteRMS);

    /// <summary>
    /// ExportEntitiesUpdate and the two GetEntities calls below all yield ReplicationResult, which
    /// is also the type ImportEntitiesUpdate accepts.
    /// </summary>
    IServiceMethodCall<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest);

    /// <summary>
    /// The custom variant differs from GetEntitiesUpdateWithAsyncConfirm only by an extra
    /// ByValue&lt;ReplicationConfig&gt;. Both start from the int revisionFrom and carry an
    /// installationId.
    /// </summary>
    IServiceMethodCall<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId);

    IServiceMethodCall<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId);

    /// <summary>
    /// Both export config lookups take one ServerNode, but one yields an XmlAsValue and the other a
    /// ByValue&lt;ReplicationConfig&gt;.
    /// </summary>
    IServiceMethodCall<XmlAsValue> GetExportConfigForNode(ServerNode node);

    IServiceMethodCall<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node);

    /// <summary>
    /// For the same source and target node pair, GetLastRevision yields a single int while
    /// GetLastRevisions yields a RevisionConfig.
    /// </summary>
    IServiceMethodCall<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode);

    IServiceMethodCall<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode);

    IServiceMethodCall<object> ImportEntitiesUpdate(ReplicationResult update, string installationId);

    /// <summary>
    /// Takes an export request, the revision the caller already knows, a protocol version string,
    /// the requesting department and a force flag, and reports a bool.
    /// </summary>
    IServiceMethodCall<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force);

    /// <summary>
    /// Both import outcome reports name a department and a nullable duration in milliseconds, and
    /// the error variant adds an error string.
    /// </summary>
    IServiceMethodCall<object> ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error);

    IServiceMethodCall<object> ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis);

    /// <summary>
    /// Callback forms, in the same order as the call-object forms above.
    /// </summary>
    void CheckReplicationPull(Guid? remoteRMS, AsyncErrorHandler errorHandler, Action<CheckReplicationResponse> resultHandler);

    void CheckReplicationPush(CheckReplicationResponse check, AsyncErrorHandler errorHandler, Action<BackRegistrationResult> resultHandler);

    void CheckReplicationRequiredPossible(Guid? remoteRMS, AsyncErrorHandler errorHandler, Action<string> resultHandler);

    void ExportEntitiesUpdate(ReplicationRequest exportRequest, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler);

    void GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler);

    void GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler);

    void GetExportConfigForNode(ServerNode node, AsyncErrorHandler errorHandler, Action<XmlAsValue> resultHandler);

    void GetExportConfigForServerNode(ServerNode node, AsyncErrorHandler errorHandler, Action<ByValue<ReplicationConfig>> resultHandler);

    void GetLastRevision(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, Action<int> resultHandler);

    void GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, Action<RevisionConfig> resultHandler);

    void ImportEntitiesUpdate(ReplicationResult update, string installationId, AsyncErrorHandler errorHandler, Action resultHandler);

    void PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force, AsyncErrorHandler errorHandler, Action<bool> resultHandler);

    void ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error, AsyncErrorHandler errorHandler, Action resultHandler);

    void ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis, AsyncErrorHandler errorHandler, Action resultHandler);

    /// <summary>
    /// Task forms, whose requestTimeout is null when omitted.
    /// </summary>
    Task<CheckReplicationResponse> CheckReplicationPull(Guid? remoteRMS, object asyncState, TimeSpan? requestTimeout = null);

    Task<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check, object asyncState, TimeSpan? requestTimeout = null);

    Task<string> CheckReplicationRequiredPossible(Guid? remoteRMS, object asyncState, TimeSpan? requestTimeout = null);

    Task<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest, object asyncState, TimeSpan? requestTimeout = null);

    Task<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, object asyncState, TimeSpan? requestTimeout = null);

    Task<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, object asyncState, TimeSpan? requestTimeout = null);

    Task<XmlAsValue> GetExportConfigForNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null);

    Task<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null);

    Task<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null);

    Task<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> ImportEntitiesUpdate(ReplicationResult update, string installationId, object asyncState, TimeSpan? requestTimeout = null);

    Task<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error, object asyncState, TimeSpan? requestTimeout = null);

    Task<object> ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis, object asyncState, TimeSpan? requestTimeout = null);
  }
}
