/*
 * Wraps the remote ReplicationService operations: checking whether replication is needed or
 * possible, pulling and pushing replication checks, exporting, fetching and importing entity
 * updates, reading export configs and last revisions, publishing snapshots, and reporting import
 * success or failure. The constructor builds one RemoteMethodCaller per operation, named after the
 * remote method, and registers its argument names and types in order. Each public method packs its
 * parameters into an object array in that same order and passes it to the matching caller. Every
 * operation has three forms: an IServiceMethodCall, a callback form, and a Task form with optional
 * timeout.
 */
using System;
using System.ServiceModel;
using Brarovo.Framework.Common.ObjectTreeParsing;
using Brarovo.Framework.Common.ObjectTreeDumping;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.SerializationStreams;
using Brarovo.Framework.Common.XmlSerialization.DeserializationStreams;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.ReplicationConfigurator;
using Brarovo.Framework.Common.DataAccess.Interceptors;
using System.Threading.Tasks;



namespace Brarovo.Data.V3
{
    internal class ReplicationService : IReplicationService
    {
        /// <summary>
        /// Fourteen callers, one per remote operation, set once in the constructor. The three
        /// overloads of each operation share one caller, so its AddArg list defines the argument
        /// layout for all of them.
        /// </summary>
        private readonly RemoteMethodCaller checkReplicationPullCaller;
        private readonly RemoteMethodCaller checkReplicationPushCaller;
        private readonly RemoteMethodCaller checkReplicationRequiredPossibleCaller;
        private readonly RemoteMethodCaller exportEntitiesUpdateCaller;
        private readonly RemoteMethodCaller getEntitiesCustomUpdateWithAsyncConfirmCaller;
        private readonly RemoteMethodCaller getEntitiesUpdateWithAsyncConfirmCaller;
        private readonly RemoteMethodCaller getExportConfigForNodeCaller;
        private readonly RemoteMethodCaller getExportConfigForServerNodeCaller;
        private readonly RemoteMethodCaller getLastRevisionCaller;
        private readonly RemoteMethodCaller getLastRevisionsCaller;
        private readonly RemoteMethodCaller importEntitiesUpdateCaller;
        private readonly RemoteMethodCaller publishEntitiesSnapshotCaller;
        private readonly RemoteMethodCaller reportRmsImportErrorCaller;
        private readonly RemoteMethodCaller reportRmsImportSuccessCaller;

        /// <summary>
        /// All callers name "ReplicationService" as the service, so the second string alone picks
        /// the remote method. Each block of AddArg calls must list arguments in exactly the order
        /// the public methods later place them in their arrays.
        /// </summary>
        internal ReplicationService()
        {
            checkReplicationPullCaller = new RemoteMethodCaller("ReplicationService", "checkReplicationPull");
            // Registered as a nullable Guid. A call with no value boxes to null in the array, so
            // the null case reaches the caller as a null argument, not as an empty Guid.
            checkReplicationPullCaller.AddArg("remoteRMS", typeof(System.Nullable<System.Guid>));
            checkReplicationPushCaller = new RemoteMethodCaller("ReplicationService", "checkReplicationPush");
            // CheckReplicationPull returns a CheckReplicationResponse, and this registers the same
            // type as push's only argument. The pull result can therefore be passed straight into
            // push without conversion.
            checkReplicationPushCaller.AddArg("check", typeof(CheckReplicationResponse));
            checkReplicationRequiredPossibleCaller = new RemoteMethodCaller("ReplicationService", "checkReplicationRequiredPossible");
            checkReplicationRequiredPossibleCaller.AddArg("remoteRMS", typeof(System.Nullable<System.Guid>));
            exportEntitiesUpdateCaller = new RemoteMethodCaller("ReplicationService", "exportEntitiesUpdate");
            exportEntitiesUpdateCaller.AddArg("exportRequest", typeof(ReplicationRequest));
            // Takes four arguments: serverNode, revisionFrom, config and installationId. It
            // differs from getEntitiesUpdateWithAsyncConfirm only by the config value inserted
            // third, so the two arrays do not share positions after revisionFrom.
            getEntitiesCustomUpdateWithAsyncConfirmCaller = new RemoteMethodCaller("ReplicationService", "getEntitiesCustomUpdateWithAsyncConfirm");
            getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("serverNode", typeof(ServerNode));
            getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("revisionFrom", typeof(int));
            // The config is wrapped in ByValue<ReplicationConfig>. That is the same wrapper
            // GetExportConfigForServerNode returns, so a config fetched there can be passed here
            // as is.
            getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("config", typeof(ByValue<ReplicationConfig>));
            getEntitiesCustomUpdateWithAsyncConfirmCaller.AddArg("installationId", typeof(string));
            // Three arguments here. installationId sits in position 2, whereas the custom variant
            // above has it in position 3.
            getEntitiesUpdateWithAsyncConfirmCaller = new RemoteMethodCaller("ReplicationService", "getEntitiesUpdateWithAsyncConfirm");
            getEntitiesUpdateWithAsyncConfirmCaller.AddArg("serverNode", typeof(ServerNode));
            getEntitiesUpdateWithAsyncConfirmCaller.AddArg("revisionFrom", typeof(int));
            getEntitiesUpdateWithAsyncConfirmCaller.AddArg("installationId", typeof(string));
            // Both export-config operations take a single ServerNode named "node". They differ in
            // result: this one returns XmlAsValue, the next returns ByValue<ReplicationConfig>.
            getExportConfigForNodeCaller = new RemoteMethodCaller("ReplicationService", "getExportConfigForNode");
            getExportConfigForNodeCaller.AddArg("node", typeof(ServerNode));
            getExportConfigForServerNodeCaller = new RemoteMethodCaller("ReplicationService", "getExportConfigForServerNode");
            getExportConfigForServerNodeCaller.AddArg("node", typeof(ServerNode));
            // GetLastRevision and GetLastRevisions take identical source and target node
            // arguments. The first returns a single int and the second a RevisionConfig.
            getLastRevisionCaller = new RemoteMethodCaller("ReplicationService", "getLastRevision");
            getLastRevisionCaller.AddArg("sourceNode", typeof(ServerNode));
            getLastRevisionCaller.AddArg("targetNode", typeof(ServerNode));
            getLastRevisionsCaller = new RemoteMethodCaller("ReplicationService", "getLastRevisions");
            getLastRevisionsCaller.AddArg("sourceNode", typeof(ServerNode));
            getLastRevisionsCaller.AddArg("targetNode", typeof(ServerNode));
            // Its first argument is a ReplicationResult, the type that the export and
            // entity-update operations return. Such a result can be fed back in here together with
            // an installationId.
            importEntitiesUpdateCaller = new RemoteMethodCaller("ReplicationService", "importEntitiesUpdate");
            importEntitiesUpdateCaller.AddArg("update", typeof(ReplicationResult));
            importEntitiesUpdateCaller.AddArg("installationId", typeof(string));
            // Five arguments. For PublishEntitiesSnapshot(req, 42, "p", dept, true) the array
            // becomes { req, 42, "p", dept, true }, with 42 and true boxed into positions 1 and 4
            // under the names knownRevision and force.
            publishEntitiesSnapshotCaller = new RemoteMethodCaller("ReplicationService", "publishEntitiesSnapshot");
            publishEntitiesSnapshotCaller.AddArg("exportRequest", typeof(ReplicationRequest));
            publishEntitiesSnapshotCaller.AddArg("knownRevision", typeof(int));
            publishEntitiesSnapshotCaller.AddArg("protocolVersion", typeof(string));
            publishEntitiesSnapshotCaller.AddArg("requestingDepartment", typeof(DepartmentEntity));
            // The @ prefix on the method parameter does not change the identifier, so the
            // parameter is still force and matches this registered name.
            publishEntitiesSnapshotCaller.AddArg("force", typeof(bool));
            reportRmsImportErrorCaller = new RemoteMethodCaller("ReplicationService", "reportRmsImportError");
            reportRmsImportErrorCaller.AddArg("department", typeof(DepartmentEntity));
            // The duration is a nullable int. A missing duration is sent as a null element, and a
            // present one is boxed as an int.
            reportRmsImportErrorCaller.AddArg("importDurationMillis", typeof(System.Nullable<int>));
            reportRmsImportErrorCaller.AddArg("error", typeof(string));
            // The success report registers the same first two arguments as the error report but no
            // error string, so its arrays have two elements instead of three.
            reportRmsImportSuccessCaller = new RemoteMethodCaller("ReplicationService", "reportRmsImportSuccess");
            reportRmsImportSuccessCaller.AddArg("department", typeof(DepartmentEntity));
            reportRmsImportSuccessCaller.AddArg("importDurationMillis", typeof(System.Nullable<int>));
        }

        public IServiceMethodCall<CheckReplicationResponse> CheckReplicationPull(System.Nullable<System.Guid> remoteRMS)
        {
            return checkReplicationPullCaller.CreateCall<CheckReplicationResponse>(new object[] { remoteRMS });
        }

        public IServiceMethodCall<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check)
        {
            return checkReplicationPushCaller.CreateCall<BackRegistrationResult>(new object[] { check });
        }

        public IServiceMethodCall<string> CheckReplicationRequiredPossible(System.Nullable<System.Guid> remoteRMS)
        {
            // The result type is string. The caller is asked for a string result, and this method
            // does nothing further with it.
            return checkReplicationRequiredPossibleCaller.CreateCall<string>(new object[] { remoteRMS });
        }

        public IServiceMethodCall<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest)
        {
            return exportEntitiesUpdateCaller.CreateCall<ReplicationResult>(new object[] { exportRequest });
        }

        /// <summary>
        /// Argument order in this array must match the four AddArg lines for
        /// getEntitiesCustomUpdateWithAsyncConfirm. revisionFrom is boxed as an int in position 1.
        /// </summary>
        public IServiceMethodCall<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId)
        {
            return getEntitiesCustomUpdateWithAsyncConfirmCaller.CreateCall<ReplicationResult>(new object[] { serverNode, revisionFrom, config, installationId });
        }

        public IServiceMethodCall<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId)
        {
            return getEntitiesUpdateWithAsyncConfirmCaller.CreateCall<ReplicationResult>(new object[] { serverNode, revisionFrom, installationId });
        }

        public IServiceMethodCall<XmlAsValue> GetExportConfigForNode(ServerNode node)
        {
            return getExportConfigForNodeCaller.CreateCall<XmlAsValue>(new object[] { node });
        }

        public IServiceMethodCall<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node)
        {
            return getExportConfigForServerNodeCaller.CreateCall<ByValue<ReplicationConfig>>(new object[] { node });
        }

        /// <summary>
        /// Asks for an int result. Because int is a value type, the caller must produce a real
        /// number, not null.
        /// </summary>
        public IServiceMethodCall<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode)
        {
            return getLastRevisionCaller.CreateCall<int>(new object[] { sourceNode, targetNode });
        }

        public IServiceMethodCall<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode)
        {
            return getLastRevisionsCaller.CreateCall<RevisionConfig>(new object[] { sourceNode, targetNode });
        }

        /// <summary>
        /// The remote operation returns nothing useful, so the result type is object.
        /// </summary>
        public IServiceMethodCall<object> ImportEntitiesUpdate(ReplicationResult update, string installationId)
        {
            return importEntitiesUpdateCaller.CreateCall<object>(new object[] { update, installationId });
        }

        /// <summary>
        /// Builds the call from all five snapshot arguments. The bool result type tells the caller
        /// how to produce the remote answer.
        /// </summary>
        public IServiceMethodCall<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool @force)
        {
            return publishEntitiesSnapshotCaller.CreateCall<bool>(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, @force });
        }

        public IServiceMethodCall<object> ReportRmsImportError(DepartmentEntity department, System.Nullable<int> importDurationMillis, string error)
        {
            return reportRmsImportErrorCaller.CreateCall<object>(new object[] { department, importDurationMillis, error });
        }

        public IServiceMethodCall<object> ReportRmsImportSuccess(DepartmentEntity department, System.Nullable<int> importDurationMillis)
        {
            return reportRmsImportSuccessCaller.CreateCall<object>(new object[] { department, importDurationMillis });
        }

        /// <summary>
        /// The parameters arrive as errorHandler then resultHandler, but the caller takes them as
        /// resultHandler then errorHandler. Every callback overload in this class keeps that swap.
        /// </summary>
        public void CheckReplicationPull(System.Nullable<System.Guid> remoteRMS, AsyncErrorHandler errorHandler, System.Action<CheckReplicationResponse> resultHandler)
        {
            checkReplicationPullCaller.CallAsync<CheckReplicationResponse>(new object[] { remoteRMS }, resultHandler, errorHandler);
        }

        public void CheckReplicationPush(CheckReplicationResponse check, AsyncErrorHandler errorHandler, System.Action<BackRegistrationResult> resultHandler)
        {
            checkReplicationPushCaller.CallAsync<BackRegistrationResult>(new object[] { check }, resultHandler, errorHandler);
        }

        public void CheckReplicationRequiredPossible(System.Nullable<System.Guid> remoteRMS, AsyncErrorHandler errorHandler, System.Action<string> resultHandler)
        {
            checkReplicationRequiredPossibleCaller.CallAsync<string>(new object[] { remoteRMS }, resultHandler, errorHandler);
        }

        public void ExportEntitiesUpdate(ReplicationRequest exportRequest, AsyncErrorHandler errorHandler, System.Action<ReplicationResult> resultHandler)
        {
            exportEntitiesUpdateCaller.CallAsync<ReplicationResult>(new object[] { exportRequest }, resultHandler, errorHandler);
        }

        public void GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, AsyncErrorHandler errorHandler, System.Action<ReplicationResult> resultHandler)
        {
            getEntitiesCustomUpdateWithAsyncConfirmCaller.CallAsync<ReplicationResult>(new object[] { serverNode, revisionFrom, config, installationId }, resultHandler, errorHandler);
        }

        public void GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, AsyncErrorHandler errorHandler, System.Action<ReplicationResult> resultHandler)
        {
            getEntitiesUpdateWithAsyncConfirmCaller.CallAsync<ReplicationResult>(new object[] { serverNode, revisionFrom, installationId }, resultHandler, errorHandler);
        }

        public void GetExportConfigForNode(ServerNode node, AsyncErrorHandler errorHandler, System.Action<XmlAsValue> resultHandler)
        {
            getExportConfigForNodeCaller.CallAsync<XmlAsValue>(new object[] { node }, resultHandler, errorHandler);
        }

        public void GetExportConfigForServerNode(ServerNode node, AsyncErrorHandler errorHandler, System.Action<ByValue<ReplicationConfig>> resultHandler)
        {
            getExportConfigForServerNodeCaller.CallAsync<ByValue<ReplicationConfig>>(new object[] { node }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Action&lt;int&gt; receives the revision number. The generic type argument on CallAsync
        /// must match the int used by the other two GetLastRevision forms.
        /// </summary>
        public void GetLastRevision(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, System.Action<int> resultHandler)
        {
            getLastRevisionCaller.CallAsync<int>(new object[] { sourceNode, targetNode }, resultHandler, errorHandler);
        }

        public void GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, AsyncErrorHandler errorHandler, System.Action<RevisionConfig> resultHandler)
        {
            getLastRevisionsCaller.CallAsync<RevisionConfig>(new object[] { sourceNode, targetNode }, resultHandler, errorHandler);
        }

        /// <summary>
        /// No-result operations use the non-generic CallAsync with a plain System.Action, unlike
        /// the result-bearing ones, which pass a typed handler.
        /// </summary>
        public void ImportEntitiesUpdate(ReplicationResult update, string installationId, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            importEntitiesUpdateCaller.CallAsync(new object[] { update, installationId }, resultHandler, errorHandler);
        }

        public void PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool @force, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler)
        {
            publishEntitiesSnapshotCaller.CallAsync<bool>(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, @force }, resultHandler, errorHandler);
        }

        public void ReportRmsImportError(DepartmentEntity department, System.Nullable<int> importDurationMillis, string error, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            // Three-element array for the error report: department, nullable duration, error text,
            // matching the registration order.
            reportRmsImportErrorCaller.CallAsync(new object[] { department, importDurationMillis, error }, resultHandler, errorHandler);
        }

        public void ReportRmsImportSuccess(DepartmentEntity department, System.Nullable<int> importDurationMillis, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            reportRmsImportSuccessCaller.CallAsync(new object[] { department, importDurationMillis }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form. asyncState and requestTimeout are forwarded unchanged, and an omitted timeout
        /// reaches Call as null.
        /// </summary>
        public Task<CheckReplicationResponse> CheckReplicationPull(System.Nullable<System.Guid> remoteRMS, object asyncState, TimeSpan? requestTimeout = null)
        {
            return checkReplicationPullCaller.Call<CheckReplicationResponse>(new object[] { remoteRMS }, asyncState, requestTimeout);
        }

        public Task<BackRegistrationResult> CheckReplicationPush(CheckReplicationResponse check, object asyncState, TimeSpan? requestTimeout = null)
        {
            return checkReplicationPushCaller.Call<BackRegistrationResult>(new object[] { check }, asyncState, requestTimeout);
        }

        public Task<string> CheckReplicationRequiredPossible(System.Nullable<System.Guid> remoteRMS, object asyncState, TimeSpan? requestTimeout = null)
        {
            return checkReplicationRequiredPossibleCaller.Call<string>(new object[] { remoteRMS }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> ExportEntitiesUpdate(ReplicationRequest exportRequest, object asyncState, TimeSpan? requestTimeout = null)
        {
            return exportEntitiesUpdateCaller.Call<ReplicationResult>(new object[] { exportRequest }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> GetEntitiesCustomUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, ByValue<ReplicationConfig> config, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Same four-element array as the other two forms of this operation. Any change to the
            // argument list must be made in all three forms and in the constructor.
            return getEntitiesCustomUpdateWithAsyncConfirmCaller.Call<ReplicationResult>(new object[] { serverNode, revisionFrom, config, installationId }, asyncState, requestTimeout);
        }

        public Task<ReplicationResult> GetEntitiesUpdateWithAsyncConfirm(ServerNode serverNode, int revisionFrom, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEntitiesUpdateWithAsyncConfirmCaller.Call<ReplicationResult>(new object[] { serverNode, revisionFrom, installationId }, asyncState, requestTimeout);
        }

        public Task<XmlAsValue> GetExportConfigForNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getExportConfigForNodeCaller.Call<XmlAsValue>(new object[] { node }, asyncState, requestTimeout);
        }

        public Task<ByValue<ReplicationConfig>> GetExportConfigForServerNode(ServerNode node, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getExportConfigForServerNodeCaller.Call<ByValue<ReplicationConfig>>(new object[] { node }, asyncState, requestTimeout);
        }

        public Task<int> GetLastRevision(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Task<int> carries the single revision, whereas the GetLastRevisions Task form below
            // yields the fuller RevisionConfig for the same node pair.
            return getLastRevisionCaller.Call<int>(new object[] { sourceNode, targetNode }, asyncState, requestTimeout);
        }

        public Task<RevisionConfig> GetLastRevisions(ServerNode sourceNode, ServerNode targetNode, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getLastRevisionsCaller.Call<RevisionConfig>(new object[] { sourceNode, targetNode }, asyncState, requestTimeout);
        }

        public Task<object> ImportEntitiesUpdate(ReplicationResult update, string installationId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Returns Task<object> because the import produces no value. Awaiting it only signals
            // completion or failure.
            return importEntitiesUpdateCaller.Call<object>(new object[] { update, installationId }, asyncState, requestTimeout);
        }

        public Task<bool> PublishEntitiesSnapshot(ReplicationRequest exportRequest, int knownRevision, string protocolVersion, DepartmentEntity requestingDepartment, bool @force, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Same five-element layout as the other two snapshot forms. The Task's bool is the
            // remote operation's result.
            return publishEntitiesSnapshotCaller.Call<bool>(new object[] { exportRequest, knownRevision, protocolVersion, requestingDepartment, @force }, asyncState, requestTimeout);
        }

        public Task<object> ReportRmsImportError(DepartmentEntity department, System.Nullable<int> importDurationMillis, string error, object asyncState, TimeSpan? requestTimeout = null)
        {
            return reportRmsImportErrorCaller.Call<object>(new object[] { department, importDurationMillis, error }, asyncState, requestTimeout);
        }

        public Task<object> ReportRmsImportSuccess(DepartmentEntity department, System.Nullable<int> importDurationMillis, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Final Task form. Two arguments, with importDurationMillis passed as null when
            // absent, same as in the other success-report forms.
            return reportRmsImportSuccessCaller.Call<object>(new object[] { department, importDurationMillis }, asyncState, requestTimeout);
        }

    }
}
