/*
 * Exposes the remote "replication" operations as C# methods built the same way as the permission
 * wrapper. The constructor sets up one RemoteMethodCaller per operation with named, typed
 * arguments, and each public method packs its parameters positionally into an object array for
 * that caller. Every operation has a CreateCall overload, a CallAsync overload with error and
 * result handlers, and a Task-returning Call overload. Some results match other operations'
 * argument types. CheckReplicationResponse links the pull check to the push check,
 * ReplicationResult links the update getters to the import, and ByValue<ReplicationConfig> links
 * the server-node export config to the custom update.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using Brarovo.Framework.Data;

    // It is intended for internal use only
    // ReSharper disable once InconsistentNaming
    internal class ReplicationService : IReplicationService
    {
        /// <summary>
        /// One configured caller per remote operation, set only in the constructor and shared by
        /// all three overloads of that operation.
        /// </summary>
        private readonly RemoteMethodCaller checkReplicationPullCaller;
        private readonly RemoteMethodCaller checkReplicationPushCaller;
        private readonly RemoteMethodCaller checkReplicationRequiredPossibleCaller;
        private readonly RemoteMethodCaller exportEntitiesUpdateCaller;
        /// <summary>
        /// The custom variant differs from getEntitiesUpdateWithAsyncConfirmCaller only by an extra
        /// config argument, registered third between revisionFrom and installationId.
        /// </summary>
        private readonly RemoteMethodCaller getEntitiesCustomUpdateWithAsyncConfirmCaller;
        private readonly RemoteMethodCaller getEntitiesUpdateWithAsyncConfirmCaller;
        /// <summary>
        /// Both export-config callers take the same ServerNode argument, but the methods below
        /// request different result types: XmlAsValue for this one,
        /// ByValue&lt;ReplicationConfig&gt; for the next.
        /// </summary>
        private readonly RemoteMethodCaller getExportConfigForNodeCaller;
        private readonly RemoteMethodCaller getExportConfigForServerNodeCaller;
        /// <summary>
        /// getLastRevision yields a single int, while getLastRevisions yields a RevisionConfig.
        /// Both are registered with sourceNode then targetNode, and since the two share a type,
        /// swapping them in a call is not caught by the compiler.
        /// </summary>
        private readonly RemoteMethodCaller getLastRevisionCaller;
        private readonly RemoteMethodCaller getLastRevisionsCaller;
        private readonly RemoteMethodCaller importEntitiesUpdateCaller;
        private readonly RemoteMethodCaller publishEntitiesSnapshotCaller;
        private readonly RemoteMethodCaller reportRmsImportErrorCaller;
        private readonly RemoteMethodCaller reportRmsImportSuccessCaller;

        /// <summary>
        /// The order of AddArg calls per caller defines the position each value must have in the
        /// object arrays built below. The arrays carry no names and every element is object, so a
        /// mismatch between the two orders compiles without complaint.
        /// </summary>
        internal ReplicationService()
        {
            this.checkReplicationPullCaller = new RemoteMethodCaller("replication", "checkReplicationPull");
            // Registered as Guid?, so callers may pass null; boxing a Guid? with no value puts a
            // null reference in the argument array.
            this.checkReplicationPullCaller.AddArg("remoteRMS", typeof(Guid?));
            this.checkReplicationPushCaller = new RemoteMethodCaller("replication", "checkReplicationPush");
            // Takes the same CheckReplicationResponse type that checkReplicationPull is asked to
            // return.
            this.checkReplicationPushCaller.AddArg("check", typeof(CheckReplicationResponse));
            this.checkReplicationRequiredPossibleCaller = new RemoteMethodCaller("replication", "checkReplicationRequiredPossible");
            this.checkReplicationRequiredPossibleCaller.AddArg("remoteRMS", typeof(Guid?));
            this.exportEntitiesUpdateCaller = new RemoteMethodCaller("replication", "exportEntitiesUpdate");
            this.exportEntitiesUpdateCaller.AddArg("exportRequest", typeof(ReplicationRequest));
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller = new RemoteMethodCaller("replication", "getEntitiesCustomUpdateWithAsyncConfirm");
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("serverNode", typeof(ServerNode));
            // revisionFrom is a plain int boxed into the array. No range check happens here, so
            // zero or negative values reach the remote call unchanged.
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("revisionFrom", typeof(int));
            // The config is wrapped in ByValue<ReplicationConfig>, the same type requested from
            // getExportConfigForServerNode.
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("config", typeof(ByValue<ReplicationConfig>));
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("installationId", typeof(string));
            this.getEntitiesUpdateWithAsyncConfirmCaller = new RemoteMethodCaller("replication", "getEntitiesUpdateWithAsyncConfirm");
            this.getEntitiesUpdateWithAsyncConfirmCaller.AddArg("serverNode", typeof(ServerNode));
            this.getEntitiesUpdateWithAsyncConfirmCaller.AddArg("revisionFrom", typeof(int));
            this.getEntitiesUpdateWithAsyncConfirmCaller.AddArg("installationId", typeof(string));
            this.getExportConfigForNodeCaller = new RemoteMethodCaller("replication", "getExportConfigForNode");
            this.getExportConfigForNodeCaller.AddArg("node", typeof(ServerNode));
            this.getExportConfigForServerNodeCaller = new RemoteMethodCaller("replication", "getExportConfigForServerNode");
            this.getExportConfigForServerNodeCaller.AddArg("node", typeof(ServerNode));
            this.getLastRevisionCaller = new RemoteMethodCaller("replication", "getLastRevision");
            this.getLastRevisionCaller.AddArg("sourceNode", typeof(ServerNode));
            this.getLastRevisionCaller.AddArg("targetNode", typeof(ServerNode));
            this.getLastRevisionsCaller = new RemoteMethodCaller("replication", "getLastRevisions");
            this.getLastRevisionsCaller.AddArg("sourceNode", typeof(ServerNode));
            this.getLastRevisionsCaller.AddArg("targetNode", typeof(ServerNode));
            this.importEntitiesUpdateCaller = new RemoteMethodCaller("replication", "importEntitiesUpdate");
            // Accepts a ReplicationResult, the type requested from exportEntitiesUpdate and both
            // getEntities update operations.
            this.importEntitiesUpdateCaller.AddArg("update", typeof(ReplicationResult));
            this.importEntitiesUpdateCaller.AddArg("installationId", typeof(string));
            this.publishEntitiesSnapshotCaller = new RemoteMethodCaller("replication", "publishEntitiesSnapshot");
            this.publishEntitiesSnapshotCaller.AddArg("exportRequest", typeof(ReplicationRequest));
            // publishEntitiesSnapshot has the longest list, five arguments. Its arrays below must
            // list exportRequest, knownRevision, protocolVersion, requestingDepartment and force
            // in exactly this order, with knownRevision and force boxed as value types.
            this.publishEntitiesSnapshotCaller.AddArg("knownRevision", typeof(int));
            this.publishEntitiesSnapshotCaller.AddArg("protocolVersion", typeof(string));
            this.publishEntitiesSnapshotCaller.AddArg("requestingDepartment", typeof(DepartmentEntity));
            this.publishEntitiesSnapshotCaller.AddArg("force", typeof(bool));
            this.reportRmsImportErrorCaller = new RemoteMethodCaller("replication", "reportRmsImportError");
            this.reportRmsImportErrorCaller.AddArg("department", typeof(DepartmentEntity));
            // importDurationMillis is int?, so a report can omit the duration by passing null. The
            // error string is the only argument the error report adds over the success report.
            this.reportRmsImportErrorCaller.AddArg("importDurationMillis", typeof(int?));
            this.reportRmsImportErrorCaller.AddArg("error", typeof(string));
            this.reportRmsImportSuccessCaller = new RemoteMethodCaller("replication", "reportRmsImportSuccess");
            this.reportRmsImportSuccessCaller.AddArg("department", typeof(DepartmentEntity));
            this.reportRmsImportSuccessCaller.AddArg("importDurationMillis", typeof(int?));
        }

        /// <summary>
        /// CreateCall overloads return the IServiceMethodCall&lt;T&gt; built from the packed
        /// arguments, with T set to the result type requested for that operation.
        /// ImportEntitiesUpdate and the two report calls use object as T.
        /// </summary>
        public IServiceMethodCall<CheckReplicationResponse> CheckReplicationPull(Guid? remoteRMS)
        {
            // The array has one element even when remoteRMS is null, so its length still matches
            // the single registered argument.
            return this.checkReplicationPullCaller.CreateCall<CheckReplicationResponse>(new object[] { remoteRMS });
        }

        public IServiceMethodCall<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check)
        {
            return this.checkReplicationPushCaller.CreateCall<BackRegistrationResult>(new object[] { check });
        }

        public IServiceMethodCall<string> CheckReplicationRequiredPossible(Guid? remoteRMS)
        {
            return this.checkReplicationRequiredPossibleCaller.CreateCall<string>(new object[] { remoteRMS });
        }

        public IServiceMethodCall<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest)
        {
            return this.exportEntitiesUpdateCaller.CreateCall<ReplicationResult>(new object[] { exportRequest });
        }

        public IServiceMethodCall<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId)
        {
            return this.getEntitiesCustomUpdateWithAsyncConfirmCaller.CreateCall<ReplicationResult>(new object[] { serverNode, revisionFrom, config, installationId });
        }

        public IServiceMethodCall<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId)
        {
            return this.getEntitiesUpdateWithAsyncConfirmCaller.CreateCall<ReplicationResult>(new object[] { serverNode, revisionFrom, installationId });
        }

        public IServiceMethodCall<XmlAsValue> GetExportConfigForNode(ServerNode node)
        {
            return this.getExportConfigForNodeCaller.CreateCall<XmlAsValue>(new object[] { node });
        }

        public IServiceMethodCall<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node)
        {
            return this.getExportConfigForServerNodeCaller.CreateCall<ByValue<ReplicationConfig>>(new object[] { node });
        }

        public IServiceMethodCall<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode)
        {
            return this.getLastRevisionCaller.CreateCall<int>(new object[] { sourceNode, targetNode });
        }

        public IServiceMethodCall<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode)
        {
            return this.getLastRevisionsCaller.CreateCall<RevisionConfig>(new object[] { sourceNode, targetNode });
        }

        public IServiceMethodCall<object> ImportEntitiesUpdate(ReplicationResult update, string installationId)
        {
            return this.importEntitiesUpdateCaller.CreateCall<object>(new object[] { update, installationId });
        }

        /// <summary>
        /// Example: PublishEntitiesSnapshot(request, 42, version, department, true) builds the
        /// array {request, 42, version, department, true}, where 42 and true are boxed as int and
        /// bool to fit object[].
        /// </summary>
        public IServiceMethodCall<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force)
        {
            return this.publishEntitiesSnapshotCaller.CreateCall<bool>(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, force });
        }

        public IServiceMethodCall<object> ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error)
        {
            return this.reportRmsImportErrorCaller.CreateCall<object>(new object[] { department, importDurationMillis, error });
        }

        public IServiceMethodCall<object> ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis)
        {
            return this.reportRmsImportSuccessCaller.CreateCall<object>(new object[] { department, importDurationMillis });
        }

        /// <summary>
        /// Callback overloads take errorHandler before resultHandler, but CallAsync receives
        /// resultHandler first, so keep that swap when adding operations. Result callbacks are
        /// Action&lt;T&gt; where the operation has a result, and plain Action for
        /// ImportEntitiesUpdate and the two reports.
        /// </summary>
        public void CheckReplicationPull(Guid? remoteRMS, AsyncErrorHandler errorHandler, Action<CheckReplicationResponse> resultHandler)
        {
            this.checkReplicationPullCaller.CallAsync(new object[] { remoteRMS }, resultHandler, errorHandler);
        }

        public void CheckReplicationPush(CheckReplicationResponse check, AsyncErrorHandler errorHandler, Action<BackRegistrationResult> resultHandler)
        {
            this.checkReplicationPushCaller.CallAsync(new object[] { check }, resultHandler, errorHandler);
        }

        public void CheckReplicationRequiredPossible(Guid? remoteRMS, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.checkReplicationRequiredPossibleCaller.CallAsync(new object[] { remoteRMS }, resultHandler, errorHandler);
        }

        public void ExportEntitiesUpdate(ReplicationRequest exportRequest, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler)
        {
            this.exportEntitiesUpdateCaller.CallAsync(new object[] { exportRequest }, resultHandler, errorHandler);
        }

        public void GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler)
        {
            this.getEntitiesCustomUpdateWithAsyncConfirmCaller.CallAsync(new object[] { serverNode, revisionFrom, config, installationId }, resultHandler, errorHandler);
        }

        public void GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, AsyncErrorHandler errorHandler, Action<ReplicationResult> resultHandler)
        {
            this.getEntitiesUpdateWithAsyncConfirmCaller.CallAsync(new object[] { serverNode, revisionFrom, installationId }, resultHandler, errorHandler);
        }

        public void GetExportConfigForNode(ServerNode node, AsyncErrorHandler errorHandler, Action<XmlAsValue> resultHandler)
        {
            this.getExportConfigForNodeCaller.CallAsync(new object[] { node }, resultHandler, errorHandler);
        }

        public void GetExportConfigForServerNode(ServerNode node, AsyncErrorHandler errorHandler, Action<ByValue<ReplicationConfig>> resultHandler)
        {
            this.getExportConfigForServerNodeCaller.CallAsync(new object[] { node }, resultHandler, errorHandler);
        }

        public void GetLastRevision(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            // sourceNode and targetNode share a type, so only their position in this array tells
            // them apart. It matches the registration order in the constructor.
            this.getLastRevisionCaller.CallAsync(new object[] { sourceNode, targetNode }, resultHandler, errorHandler);
        }

        public void GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, Action<RevisionConfig> resultHandler)
        {
            this.getLastRevisionsCaller.CallAsync(new object[] { sourceNode, targetNode }, resultHandler, errorHandler);
        }

        public void ImportEntitiesUpdate(ReplicationResult update, string installationId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.importEntitiesUpdateCaller.CallAsync(new object[] { update, installationId }, resultHandler, errorHandler);
        }

        public void PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.publishEntitiesSnapshotCaller.CallAsync(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, force }, resultHandler, errorHandler);
        }

        public void ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Same as ReportRmsImportSuccess plus the error string as the third array element,
            // matching the third AddArg for reportRmsImportErrorCaller.
            this.reportRmsImportErrorCaller.CallAsync(new object[] { department, importDurationMillis, error }, resultHandler, errorHandler);
        }

        public void ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.reportRmsImportSuccessCaller.CallAsync(new object[] { department, importDurationMillis }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task overloads pass asyncState and requestTimeout unchanged to Call. requestTimeout is
        /// null when omitted, and Call decides what a null timeout means.
        /// </summary>
        public Task<CheckReplicationResponse> CheckReplicationPull(Guid? remoteRMS, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.checkReplicationPullCaller.Call<CheckReplicationResponse>(new object[] { remoteRMS }, asyncState, requestTimeout);
        }

        public Task<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.checkReplicationPushCaller.Call<BackRegistrationResult>(new object[] { check }, asyncState, requestTimeout);
        }

        public Task<string> CheckReplicationRequiredPossible(Guid? remoteRMS, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.checkReplicationRequiredPossibleCaller.Call<string>(new object[] { remoteRMS }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.exportEntitiesUpdateCaller.Call<ReplicationResult>(new object[] { exportRequest }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Four-element array in registration order: serverNode, revisionFrom, config,
            // installationId. The non-custom variant below drops config and moves installationId
            // to third place.
            return this.getEntitiesCustomUpdateWithAsyncConfirmCaller.Call<ReplicationResult>(new object[] { serverNode, revisionFrom, config, installationId }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getEntitiesUpdateWithAsyncConfirmCaller.Call<ReplicationResult>(new object[] { serverNode, revisionFrom, installationId }, asyncState, requestTimeout);
        }

        public Task<XmlAsValue> GetExportConfigForNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getExportConfigForNodeCaller.Call<XmlAsValue>(new object[] { node }, asyncState, requestTimeout);
        }

        public Task<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getExportConfigForServerNodeCaller.Call<ByValue<ReplicationConfig>>(new object[] { node }, asyncState, requestTimeout);
        }

        public Task<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getLastRevisionCaller.Call<int>(new object[] { sourceNode, targetNode }, asyncState, requestTimeout);
        }

        public Task<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getLastRevisionsCaller.Call<RevisionConfig>(new object[] { sourceNode, targetNode }, asyncState, requestTimeout);
        }

        public Task<object> ImportEntitiesUpdate(ReplicationResult update, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.importEntitiesUpdateCaller.Call<object>(new object[] { update, installationId }, asyncState, requestTimeout);
        }

        public Task<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool force, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Requests a Task<bool>; the five arguments follow the same order as the other two
            // PublishEntitiesSnapshot overloads.
            return this.publishEntitiesSnapshotCaller.Call<bool>(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, force }, asyncState, requestTimeout);
        }

        public Task<object> ReportRmsImportError(DepartmentEntity department, int? importDurationMillis, string error, object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.reportRmsImportErrorCaller.Call<object>(new object[] { department, importDurationMillis, error }, asyncState, requestTimeout);
        }

        public Task<object> ReportRmsImportSuccess(DepartmentEntity department, int? importDurationMillis, object asyncState, TimeSpan? requestTimeout = null)
        {
            // A duration with no value is boxed to null here, exactly as in the other two
            // ReportRmsImportSuccess overloads.
            return this.reportRmsImportSuccessCaller.Call<object>(new object[] { department, importDurationMillis }, asyncState, requestTimeout);
        }
    }
}
