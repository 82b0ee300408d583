/*
 * Client-side proxies for four remote services. Each class turns typed C# calls into calls of a
 * named remote method through one RemoteMethodCaller per method. The constructor creates those
 * callers and registers each argument's name and type in order. The public methods then only pack
 * their parameters and hand them to the matching caller. Every remote method is offered three
 * ways: CreateCall returns an IServiceMethodCall without invoking it here, CallAsync takes result
 * and error callbacks, and Call returns a Task with an async state and an optional request
 * timeout. The classes share no state; each instance's callers are fixed once it is constructed.
 */
#pragma warning disable 0108
namespace Brarovo.Data.V3 {
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Brarovo.Framework;
  using Brarovo.Framework.Portability;
  using System.Threading.Tasks;
  using Brarovo.Framework.Data;
    using Brarovo.Framework.Common.Memory.Conversion;

  /// <summary>
  /// Proxy for the remote EntitiesService. It fetches persisted entities by id, by class name and
  /// local revision, or as updates since a revision. The Wait variants add a millisecond timeout
  /// between the revision and the class-name filter.
  /// </summary>
  internal class EntitiesService : IEntitiesService {
    /// <summary>
    /// One caller per remote method. Each is built and configured once in the constructor and is
    /// then reused by all three overloads of its method, so every call from this instance goes
    /// through the same argument registration.
    /// </summary>
    private readonly RemoteMethodCaller getEntitiesByIdsCaller;
    private readonly RemoteMethodCaller getEntitiesByLocalRevisionCaller;
    private readonly RemoteMethodCaller getEntitiesUpdateCaller;
    private readonly RemoteMethodCaller getEntitiesUpdateBatchCaller;
    private readonly RemoteMethodCaller waitEntitiesUpdateCaller;
    private readonly RemoteMethodCaller waitEntitiesUpdateBatchCaller;
    /// <summary>
    /// Each caller is created with the remote service name and method name, followed by each
    /// argument's name and CLR type. The overloads below pass values positionally in that same
    /// order. So an added, removed or reordered argument must be changed here and in all three
    /// overloads of that method together.
    /// </summary>
    internal EntitiesService() {
      this.getEntitiesByIdsCaller = new RemoteMethodCaller("EntitiesService", "getEntitiesByIds");
      this.getEntitiesByIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
      this.getEntitiesByLocalRevisionCaller = new RemoteMethodCaller("EntitiesService", "getEntitiesByLocalRevision");
      this.getEntitiesByLocalRevisionCaller.AddArg("className", typeof(string));
      this.getEntitiesByLocalRevisionCaller.AddArg("localRevision", typeof(long));
      this.getEntitiesByLocalRevisionCaller.AddArg("batchSize", typeof(int));
      // getEntitiesUpdate keys on an int fromRevision, while getEntitiesUpdateBatch below keys on
      // a long localRevision. Each registered type matches the parameter type of its public
      // overloads, so widening one side means widening the other as well.
      this.getEntitiesUpdateCaller = new RemoteMethodCaller("EntitiesService", "getEntitiesUpdate");
      this.getEntitiesUpdateCaller.AddArg("fromRevision", typeof(int));
      this.getEntitiesUpdateCaller.AddArg("classNames", typeof(System.Collections.Generic.List<string>));
      this.getEntitiesUpdateBatchCaller = new RemoteMethodCaller("EntitiesService", "getEntitiesUpdateBatch");
      this.getEntitiesUpdateBatchCaller.AddArg("localRevision", typeof(long));
      this.getEntitiesUpdateBatchCaller.AddArg("classNames", typeof(System.Collections.Generic.List<string>));
      // Both wait methods register the same three arguments in the same order: revision, then
      // timeoutMillis, then the class-name list. The overloads pack their arrays in that order
      // too.
      this.waitEntitiesUpdateCaller = new RemoteMethodCaller("EntitiesService", "waitEntitiesUpdate");
      this.waitEntitiesUpdateCaller.AddArg("fromRevision", typeof(int));
      this.waitEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(int));
      this.waitEntitiesUpdateCaller.AddArg("classNames", typeof(System.Collections.Generic.List<string>));
      this.waitEntitiesUpdateBatchCaller = new RemoteMethodCaller("EntitiesService", "waitEntitiesUpdateBatch");
      this.waitEntitiesUpdateBatchCaller.AddArg("fromRevision", typeof(int));
      this.waitEntitiesUpdateBatchCaller.AddArg("timeoutMillis", typeof(int));
      this.waitEntitiesUpdateBatchCaller.AddArg("classNames", typeof(System.Collections.Generic.List<string>));
    }
    /// <summary>
    /// Builds a call object for getEntitiesByIds without sending anything here. The ids list is
    /// handed over as the only argument, and the reply is typed as a collection of ByValue-wrapped
    /// PersistedEntity values.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>> GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids) {
      return getEntitiesByIdsCaller.CreateCall<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>>(
          ids
      );
    }
    /// <summary>
    /// Values reach CreateCall in the registered order: className, localRevision, batchSize. No
    /// value is checked here, so a null className or a batchSize of zero or less is passed on as
    /// given.
    /// </summary>
    public IServiceMethodCall<EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize) {
      return getEntitiesByLocalRevisionCaller.CreateCall<EntitiesUpdate>(
          className
        , localRevision
        , batchSize
      );
    }
    /// <summary>
    /// Same shape as the batch variant below, but the revision here is an int named fromRevision
    /// rather than a long localRevision.
    /// </summary>
    public IServiceMethodCall<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames) {
      return getEntitiesUpdateCaller.CreateCall<EntitiesUpdate>(
          fromRevision
        , classNames
      );
    }
    public IServiceMethodCall<EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames) {
      return getEntitiesUpdateBatchCaller.CreateCall<EntitiesUpdate>(
          localRevision
        , classNames
      );
    }
    /// <summary>
    /// The timeout is a plain int in milliseconds and is sent as a remote argument. It is separate
    /// from the requestTimeout TimeSpan that only the Task overloads accept.
    /// </summary>
    public IServiceMethodCall<EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames) {
      return waitEntitiesUpdateCaller.CreateCall<EntitiesUpdate>(
          fromRevision
        , timeoutMillis
        , classNames
      );
    }
    public IServiceMethodCall<EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames) {
      return waitEntitiesUpdateBatchCaller.CreateCall<EntitiesUpdate>(
          fromRevision
        , timeoutMillis
        , classNames
      );
    }
    /// <summary>
    /// Callback form. The argument is wrapped in an object array that matches the registration.
    /// This method returns nothing itself: the outcome goes to resultHandler or errorHandler, both
    /// passed straight to CallAsync.
    /// </summary>
    public void GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>> resultHandler) {
      getEntitiesByIdsCaller.CallAsync<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>>(
          new object[] {
            ids
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// The array order className, localRevision, batchSize must stay aligned with the constructor's
    /// AddArg calls for this caller.
    /// </summary>
    public void GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      getEntitiesByLocalRevisionCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            className, 
            localRevision, 
            batchSize
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// The array carries fromRevision and then classNames, matching the two-argument registration,
    /// which has no timeout.
    /// </summary>
    public void GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      getEntitiesUpdateCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            classNames
          }, 
          resultHandler, 
          errorHandler);
    }
    public void GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      getEntitiesUpdateBatchCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            localRevision, 
            classNames
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Three values are packed in the registered order, with timeoutMillis in the middle. Swapping
    /// timeoutMillis and fromRevision would still compile, because both are int.
    /// </summary>
    public void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      waitEntitiesUpdateCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            classNames
          }, 
          resultHandler, 
          errorHandler);
    }
    public void WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      waitEntitiesUpdateBatchCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            classNames
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Task form. asyncState is forwarded with the argument array without being examined here. When
    /// requestTimeout is omitted it defaults to null, and null is what Call receives.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>> GetEntitiesByIds(System.Collections.Generic.List<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getEntitiesByIdsCaller.Call<System.Collections.Generic.ICollection<ByValue<PersistedEntity>>>(
          new object[] {
            ids
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// Same argument array as the callback form, plus the async state and the optional timeout.
    /// </summary>
    public System.Threading.Tasks.Task<EntitiesUpdate> GetEntitiesByLocalRevision(string className, long localRevision, int batchSize, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getEntitiesByLocalRevisionCaller.Call<EntitiesUpdate>(
          new object[] {
            className, 
            localRevision, 
            batchSize
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// int fromRevision and the class-name list are forwarded together with the async state and the
    /// optional request timeout.
    /// </summary>
    public System.Threading.Tasks.Task<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getEntitiesUpdateCaller.Call<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            classNames
          }, 
          asyncState,
          requestTimeout
      );
    }
    public System.Threading.Tasks.Task<EntitiesUpdate> GetEntitiesUpdateBatch(long localRevision, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getEntitiesUpdateBatchCaller.Call<EntitiesUpdate>(
          new object[] {
            localRevision, 
            classNames
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// Two timeouts meet here: timeoutMillis travels inside the argument array to the remote
    /// method, while requestTimeout is handed to Call separately.
    /// </summary>
    public System.Threading.Tasks.Task<EntitiesUpdate> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null) {
      return waitEntitiesUpdateCaller.Call<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            classNames
          }, 
          asyncState,
          requestTimeout
      );
    }
    public System.Threading.Tasks.Task<EntitiesUpdate> WaitEntitiesUpdateBatch(int fromRevision, int timeoutMillis, System.Collections.Generic.List<string> classNames, object asyncState, System.TimeSpan? requestTimeout = null) {
      return waitEntitiesUpdateBatchCaller.Call<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            classNames
          }, 
          asyncState,
          requestTimeout
      );
    }
  }

  /// <summary>
  /// Proxy for the remote UpdateService. Both of its methods take the same arguments: an int
  /// fromRevision, an int timeoutMillis and a nullable useRawEntities flag. Unlike EntitiesService,
  /// it takes no class-name filter.
  /// </summary>
  internal class UpdateService : IUpdateService {
    private readonly RemoteMethodCaller getEntitiesUpdateCaller;
    private readonly RemoteMethodCaller waitEntitiesUpdateCaller;
    /// <summary>
    /// useRawEntities is registered as bool?, so null is a valid third value besides true and
    /// false. It is forwarded as given rather than turned into false.
    /// </summary>
    internal UpdateService() {
      this.getEntitiesUpdateCaller = new RemoteMethodCaller("UpdateService", "getEntitiesUpdate");
      this.getEntitiesUpdateCaller.AddArg("fromRevision", typeof(int));
      this.getEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(int));
      this.getEntitiesUpdateCaller.AddArg("useRawEntities", typeof(bool?));
      this.waitEntitiesUpdateCaller = new RemoteMethodCaller("UpdateService", "waitEntitiesUpdate");
      this.waitEntitiesUpdateCaller.AddArg("fromRevision", typeof(int));
      this.waitEntitiesUpdateCaller.AddArg("timeoutMillis", typeof(int));
      this.waitEntitiesUpdateCaller.AddArg("useRawEntities", typeof(bool?));
    }
    /// <summary>
    /// Only this method's reply is typed as EntitiesUpdate. The wait method below is typed as plain
    /// object.
    /// </summary>
    public IServiceMethodCall<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities) {
      return getEntitiesUpdateCaller.CreateCall<EntitiesUpdate>(
          fromRevision
        , timeoutMillis
        , useRawEntities
      );
    }
    /// <summary>
    /// The call object is typed only as object, so it carries no EntitiesUpdate typing for the
    /// reply.
    /// </summary>
    public IServiceMethodCall<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities) {
      return waitEntitiesUpdateCaller.CreateCall<object>(
          fromRevision
        , timeoutMillis
        , useRawEntities
      );
    }
    /// <summary>
    /// Callback form for getEntitiesUpdate. resultHandler receives an EntitiesUpdate, and all three
    /// values, including a null flag, go into the array in registered order.
    /// </summary>
    public void GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, System.Action<EntitiesUpdate> resultHandler) {
      getEntitiesUpdateCaller.CallAsync<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            useRawEntities
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Unlike every other callback overload in these classes, this one uses the non-generic
    /// CallAsync with a parameterless System.Action. Whatever the remote method returns is
    /// therefore not handed to resultHandler.
    /// </summary>
    public void WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, AsyncErrorHandler errorHandler, System.Action resultHandler) {
      waitEntitiesUpdateCaller.CallAsync(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            useRawEntities
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Task form. Revision, timeout and flag are forwarded in registered order, and requestTimeout
    /// is null when omitted.
    /// </summary>
    public System.Threading.Tasks.Task<EntitiesUpdate> GetEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getEntitiesUpdateCaller.Call<EntitiesUpdate>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            useRawEntities
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// The Task form does yield the reply, but only as an object that the caller must cast or
    /// inspect itself.
    /// </summary>
    public System.Threading.Tasks.Task<object> WaitEntitiesUpdate(int fromRevision, int timeoutMillis, bool? useRawEntities, object asyncState, System.TimeSpan? requestTimeout = null) {
      return waitEntitiesUpdateCaller.Call<object>(
          new object[] {
            fromRevision, 
            timeoutMillis, 
            useRawEntities
          }, 
          asyncState,
          requestTimeout
      );
    }
  }

  /// <summary>
  /// Proxy for the remote CompositeUpdateService. Its two back-office nomenclature methods take a
  /// revision and a DepartmentEntity and differ only in the remote method they name, Cached or
  /// Forced. The front composite update takes the revision alone.
  /// </summary>
  internal class CompositeUpdateService : ICompositeUpdateService {
    private readonly RemoteMethodCaller getBackOfficeNomenclatureUpdateCachedCaller;
    private readonly RemoteMethodCaller getBackOfficeNomenclatureUpdateForcedCaller;
    private readonly RemoteMethodCaller getFrontCompositeUpdateCachedCaller;
    /// <summary>
    /// The Cached and Forced callers register identical arguments, revision then department. Their
    /// overloads therefore pack values the same way, and only the remote method name tells them
    /// apart.
    /// </summary>
    internal CompositeUpdateService() {
      this.getBackOfficeNomenclatureUpdateCachedCaller = new RemoteMethodCaller("CompositeUpdateService", "getBackOfficeNomenclatureUpdateCached");
      this.getBackOfficeNomenclatureUpdateCachedCaller.AddArg("revision", typeof(int));
      this.getBackOfficeNomenclatureUpdateCachedCaller.AddArg("department", typeof(DepartmentEntity));
      this.getBackOfficeNomenclatureUpdateForcedCaller = new RemoteMethodCaller("CompositeUpdateService", "getBackOfficeNomenclatureUpdateForced");
      this.getBackOfficeNomenclatureUpdateForcedCaller.AddArg("revision", typeof(int));
      this.getBackOfficeNomenclatureUpdateForcedCaller.AddArg("department", typeof(DepartmentEntity));
      this.getFrontCompositeUpdateCachedCaller = new RemoteMethodCaller("CompositeUpdateService", "getFrontCompositeUpdateCached");
      this.getFrontCompositeUpdateCachedCaller.AddArg("revision", typeof(int));
    }
    /// <summary>
    /// Forwards the revision and department unchanged. A null department is not rejected here.
    /// </summary>
    public IServiceMethodCall<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached(int revision, DepartmentEntity department) {
      return getBackOfficeNomenclatureUpdateCachedCaller.CreateCall<BackOfficeNomenclatureUpdate>(
          revision
        , department
      );
    }
    /// <summary>
    /// Identical to the Cached variant apart from the caller it uses, so both replies share the
    /// BackOfficeNomenclatureUpdate type.
    /// </summary>
    public IServiceMethodCall<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced(int revision, DepartmentEntity department) {
      return getBackOfficeNomenclatureUpdateForcedCaller.CreateCall<BackOfficeNomenclatureUpdate>(
          revision
        , department
      );
    }
    /// <summary>
    /// Only the revision is registered for this caller, so this is the one single-argument method
    /// in this class.
    /// </summary>
    public IServiceMethodCall<FrontCompositeUpdate> GetFrontCompositeUpdateCached(int revision) {
      return getFrontCompositeUpdateCachedCaller.CreateCall<FrontCompositeUpdate>(
          revision
      );
    }
    /// <summary>
    /// Callback form. The array holds revision then department, matching the registration; the
    /// handlers go straight to CallAsync.
    /// </summary>
    public void GetBackOfficeNomenclatureUpdateCached(int revision, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<BackOfficeNomenclatureUpdate> resultHandler) {
      getBackOfficeNomenclatureUpdateCachedCaller.CallAsync<BackOfficeNomenclatureUpdate>(
          new object[] {
            revision, 
            department
          }, 
          resultHandler, 
          errorHandler);
    }
    public void GetBackOfficeNomenclatureUpdateForced(int revision, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<BackOfficeNomenclatureUpdate> resultHandler) {
      getBackOfficeNomenclatureUpdateForcedCaller.CallAsync<BackOfficeNomenclatureUpdate>(
          new object[] {
            revision, 
            department
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// The one-element array carries only the revision, matching the single registered argument.
    /// </summary>
    public void GetFrontCompositeUpdateCached(int revision, AsyncErrorHandler errorHandler, System.Action<FrontCompositeUpdate> resultHandler) {
      getFrontCompositeUpdateCachedCaller.CallAsync<FrontCompositeUpdate>(
          new object[] {
            revision
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Task form of the Cached call. asyncState and the optional request timeout are passed through
    /// alongside the two arguments.
    /// </summary>
    public System.Threading.Tasks.Task<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateCached(int revision, DepartmentEntity department, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getBackOfficeNomenclatureUpdateCachedCaller.Call<BackOfficeNomenclatureUpdate>(
          new object[] {
            revision, 
            department
          }, 
          asyncState,
          requestTimeout
      );
    }
    public System.Threading.Tasks.Task<BackOfficeNomenclatureUpdate> GetBackOfficeNomenclatureUpdateForced(int revision, DepartmentEntity department, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getBackOfficeNomenclatureUpdateForcedCaller.Call<BackOfficeNomenclatureUpdate>(
          new object[] {
            revision, 
            department
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// Task form of the front update. A one-element array, the async state and the optional request
    /// timeout go to Call.
    /// </summary>
    public System.Threading.Tasks.Task<FrontCompositeUpdate> GetFrontCompositeUpdateCached(int revision, object asyncState, System.TimeSpan? requestTimeout = null) {
      return getFrontCompositeUpdateCachedCaller.Call<FrontCompositeUpdate>(
          new object[] {
            revision
          }, 
          asyncState,
          requestTimeout
      );
    }
  }

  /// <summary>
  /// Proxy for batch document operations. Four methods take a dictionary from document Guid to
  /// DocumentType, and one takes a list of AbstractDocument. All five reply with a dictionary from
  /// Guid to DocumentValidationResult.
  /// </summary>
  internal class DocumentGroupOperationService : IDocumentGroupOperationService {
    private readonly RemoteMethodCaller deleteIncomingDocumentsCaller;
    private readonly RemoteMethodCaller processDocumentsCaller;
    private readonly RemoteMethodCaller unDeleteIncomingDocumentsCaller;
    private readonly RemoteMethodCaller undoProcessDocumentsCaller;
    private readonly RemoteMethodCaller updateDocumentsCaller;
    /// <summary>
    /// The four id-based operations all register a single documentIds argument of type
    /// Dictionary&lt;Guid, DocumentType&gt;. updateDocuments alone registers documents as a
    /// List&lt;AbstractDocument&gt;, so it sends whole document objects rather than ids paired with
    /// types.
    /// </summary>
    internal DocumentGroupOperationService() {
      this.deleteIncomingDocumentsCaller = new RemoteMethodCaller("DocumentGroupOperationService", "deleteIncomingDocuments");
      this.deleteIncomingDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid, DocumentType>));
      this.processDocumentsCaller = new RemoteMethodCaller("DocumentGroupOperationService", "processDocuments");
      this.processDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid, DocumentType>));
      this.unDeleteIncomingDocumentsCaller = new RemoteMethodCaller("DocumentGroupOperationService", "unDeleteIncomingDocuments");
      this.unDeleteIncomingDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid, DocumentType>));
      this.undoProcessDocumentsCaller = new RemoteMethodCaller("DocumentGroupOperationService", "undoProcessDocuments");
      this.undoProcessDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.Dictionary<System.Guid, DocumentType>));
      this.updateDocumentsCaller = new RemoteMethodCaller("DocumentGroupOperationService", "updateDocuments");
      this.updateDocumentsCaller.AddArg("documents", typeof(System.Collections.Generic.List<AbstractDocument>));
    }
    /// <summary>
    /// Because the argument is a dictionary, each Guid can appear at most once per request, with
    /// exactly one DocumentType. The reply type is also keyed by Guid.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds) {
      return deleteIncomingDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          documentIds
      );
    }
    /// <summary>
    /// Same argument and reply shapes as the delete call; only the remote method name differs.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds) {
      return processDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          documentIds
      );
    }
    /// <summary>
    /// Same single-dictionary argument, sent to unDeleteIncomingDocuments.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds) {
      return unDeleteIncomingDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          documentIds
      );
    }
    /// <summary>
    /// Same single-dictionary argument, sent to undoProcessDocuments.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds) {
      return undoProcessDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          documentIds
      );
    }
    /// <summary>
    /// The list is handed over as given. A list can hold the same document twice, whereas the
    /// Guid-keyed reply type holds at most one entry per id.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents) {
      return updateDocumentsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          documents
      );
    }
    /// <summary>
    /// Callback form. The dictionary is wrapped as the only element of the argument array, and
    /// resultHandler receives the Guid-keyed validation results.
    /// </summary>
    public void DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler) {
      deleteIncomingDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          resultHandler, 
          errorHandler);
    }
    public void ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler) {
      processDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          resultHandler, 
          errorHandler);
    }
    public void UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler) {
      unDeleteIncomingDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          resultHandler, 
          errorHandler);
    }
    public void UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler) {
      undoProcessDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Callback form of updateDocuments. The document list is the only element of the array.
    /// </summary>
    public void UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler) {
      updateDocumentsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documents
          }, 
          resultHandler, 
          errorHandler);
    }
    /// <summary>
    /// Task form. The dictionary, asyncState and the optional request timeout are passed to Call,
    /// and the task's result is the Guid-keyed validation map.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null) {
      return deleteIncomingDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// Task form of processDocuments, with the same argument packing as the other id-based
    /// operations.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null) {
      return processDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          asyncState,
          requestTimeout
      );
    }
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null) {
      return unDeleteIncomingDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          asyncState,
          requestTimeout
      );
    }
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.TimeSpan? requestTimeout = null) {
      return undoProcessDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documentIds
          }, 
          asyncState,
          requestTimeout
      );
    }
    /// <summary>
    /// Task form of updateDocuments. It packs the document list the same way the callback overload
    /// does and returns the same Guid-keyed result map.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents, object asyncState, System.TimeSpan? requestTimeout = null) {
      return updateDocumentsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>>(
          new object[] {
            documents
          }, 
          asyncState,
          requestTimeout
      );
    }
  }
}
#pragma warning restore 1591
