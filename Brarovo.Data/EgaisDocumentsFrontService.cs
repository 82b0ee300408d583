/*
 * Exposes four remote operations of the "egaisDocumentsFront" service, for reading EGAIS documents
 * and saving mark confirmations, through a thin client wrapper. The constructor builds one
 * RemoteMethodCaller per operation and registers its argument names and types. Every public method
 * only packs its parameters into an object array and hands them to the matching caller. Each
 * operation comes in three forms: one returns an IServiceMethodCall from CreateCall, one takes
 * error and result callbacks via CallAsync, and one returns a Task via Call.
 */
namespace Brarovo.Data {
  using System;
  using System.Security;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  internal class EgaisDocumentsFrontService : IEgaisDocumentsFrontService {
    /// <summary>
    /// Each caller is created once in the constructor and then shared by all three forms of its
    /// operation, so the fields are readonly and never replaced.
    /// </summary>
    private readonly RemoteMethodCaller getEgaisDocumentForFrontCaller;
    private readonly RemoteMethodCaller getEgaisDocumentsForFrontCaller;
    private readonly RemoteMethodCaller saveOrUpdateEgaisMarkConfirmFromFrontCaller;
    private readonly RemoteMethodCaller saveOrUpdateEgaisMarkConfirmsFromFrontCaller;

    /// <summary>
    /// Each caller gets the service name "egaisDocumentsFront" and a remote method name, and then
    /// its arguments are added in order. Every object array built below lists values in this same
    /// order, so adding or reordering an AddArg call means changing those arrays too.
    /// </summary>
    internal EgaisDocumentsFrontService() {
      this.getEgaisDocumentForFrontCaller = new RemoteMethodCaller("egaisDocumentsFront", "getEgaisDocumentForFront");
      this.getEgaisDocumentForFrontCaller.AddArg("documentType", typeof(EgaisDocumentTypes));
      // The id argument is registered as Guid?, so a null id can be passed through as an argument
      // value.
      this.getEgaisDocumentForFrontCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
      this.getEgaisDocumentsForFrontCaller = new RemoteMethodCaller("egaisDocumentsFront", "getEgaisDocumentsForFront");
      // The declared types here match the public parameter types: ICollection<String> for
      // connections and List<EgaisMarkConfirm> for documents.
      this.getEgaisDocumentsForFrontCaller.AddArg("connections", typeof(System.Collections.Generic.ICollection<System.String>));
      this.saveOrUpdateEgaisMarkConfirmFromFrontCaller = new RemoteMethodCaller("egaisDocumentsFront", "saveOrUpdateEgaisMarkConfirmFromFront");
      this.saveOrUpdateEgaisMarkConfirmFromFrontCaller.AddArg("newDocument", typeof(EgaisMarkConfirm));
      this.saveOrUpdateEgaisMarkConfirmsFromFrontCaller = new RemoteMethodCaller("egaisDocumentsFront", "saveOrUpdateEgaisMarkConfirmsFromFront");
      this.saveOrUpdateEgaisMarkConfirmsFromFrontCaller.AddArg("documents", typeof(System.Collections.Generic.List<EgaisMarkConfirm>));
    }

    /// <summary>
    /// Builds the argument array as documentType then id, matching the constructor's registration
    /// order. The result type is ICollection, while the plural query below uses List.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id) {
      return this.getEgaisDocumentForFrontCaller.CreateCall<System.Collections.Generic.ICollection<EgaisAbstractDocument>>(new object[]{documentType,id});
    }

    public IServiceMethodCall<System.Collections.Generic.List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(System.Collections.Generic.ICollection<System.String> connections) {
      return this.getEgaisDocumentsForFrontCaller.CreateCall<System.Collections.Generic.List<EgaisAbstractDocument>>(new object[]{connections});
    }

    /// <summary>
    /// The single-document save yields one DocumentValidationResult, and the batch form below
    /// yields a List of them.
    /// </summary>
    public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument) {
      return this.saveOrUpdateEgaisMarkConfirmFromFrontCaller.CreateCall<DocumentValidationResult>(new object[]{newDocument});
    }

    public IServiceMethodCall<System.Collections.Generic.List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(System.Collections.Generic.List<EgaisMarkConfirm> documents) {
      return this.saveOrUpdateEgaisMarkConfirmsFromFrontCaller.CreateCall<System.Collections.Generic.List<DocumentValidationResult>>(new object[]{documents});
    }

    /// <summary>
    /// The public signature takes errorHandler before resultHandler, but CallAsync receives them in
    /// the reverse order: result handler first, then error handler. The same swap appears in each
    /// callback overload.
    /// </summary>
    public void GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<ICollection<EgaisAbstractDocument>> resultHandler) {
      this.getEgaisDocumentForFrontCaller.CallAsync<System.Collections.Generic.ICollection<EgaisAbstractDocument>>(new object[]{documentType,id}, resultHandler, errorHandler);
    }

    public void GetEgaisDocumentsForFront(System.Collections.Generic.ICollection<System.String> connections, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractDocument>> resultHandler) {
      this.getEgaisDocumentsForFrontCaller.CallAsync<System.Collections.Generic.List<EgaisAbstractDocument>>(new object[]{connections}, resultHandler, errorHandler);
    }

    public void SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler) {
      this.saveOrUpdateEgaisMarkConfirmFromFrontCaller.CallAsync<DocumentValidationResult>(new object[]{newDocument}, resultHandler, errorHandler);
    }

    public void SaveOrUpdateEgaisMarkConfirmsFromFront(System.Collections.Generic.List<EgaisMarkConfirm> documents, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler) {
      this.saveOrUpdateEgaisMarkConfirmsFromFrontCaller.CallAsync<System.Collections.Generic.List<DocumentValidationResult>>(new object[]{documents}, resultHandler, errorHandler);
    }

    /// <summary>
    /// asyncState and requestTimeout pass to Call unchanged. When the caller omits requestTimeout,
    /// it defaults to null and is forwarded as null.
    /// </summary>
    public Task<ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getEgaisDocumentForFrontCaller.Call<System.Collections.Generic.ICollection<EgaisAbstractDocument>>(new object[]{documentType,id}, asyncState, requestTimeout);
    }

    public Task<List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(System.Collections.Generic.ICollection<System.String> connections, object asyncState, TimeSpan? requestTimeout = null) {
      return this.getEgaisDocumentsForFrontCaller.Call<System.Collections.Generic.List<EgaisAbstractDocument>>(new object[]{connections}, asyncState, requestTimeout);
    }

    public Task<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveOrUpdateEgaisMarkConfirmFromFrontCaller.Call<DocumentValidationResult>(new object[]{newDocument}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The batch save sends the whole documents list as a single argument value rather than one
    /// value per document.
    /// </summary>
    public Task<List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(System.Collections.Generic.List<EgaisMarkConfirm> documents, object asyncState, TimeSpan? requestTimeout = null) {
      return this.saveOrUpdateEgaisMarkConfirmsFromFrontCaller.Call<System.Collections.Generic.List<DocumentValidationResult>>(new object[]{documents}, asyncState, requestTimeout);
    }
  }
}
