/*
 * Sends queries about unpaid documents, and postings of payments against them, to a remote
 * "UnpaidDocumentsService" endpoint. Eight readonly RemoteMethodCaller fields, one per remote
 * operation, are created and given their argument names and types in the constructor. Each
 * operation is exposed three ways: a CreateCall form returning IServiceMethodCall, a CallAsync
 * form taking error and result handlers, and a Call form returning a Task with async state and an
 * optional timeout. All three forms of an operation build the same positional object array, so its
 * order must follow the AddArg order of that operation's caller.
 */
namespace Brarovo.Data.V3 {
  #pragma warning disable 219, 162

  using System;
  using System.Collections.Generic;
  using System.ServiceModel;
  using System.Threading.Tasks;

  using Brarovo.Framework.Attributes.JetBrains;
  using Brarovo.Framework.Common;
  using Brarovo.Framework.Common.DataContracts;
  using Brarovo.Framework.Common.Diagnostics;
  using Brarovo.Framework.Common.IO;
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Common.XmlSerialization.DeserializationRules;
  using Brarovo.Framework.Data;
  using Brarovo.Framework.Data.CollectionsWithDeletionInfo;
  using Brarovo.Framework.Data.CollectionsWithDeletionInfo.Transactional;
  using Brarovo.Framework.Data.LocalStorage;
  using Brarovo.Framework.Data.LocalStorage.Contracts;
  using Brarovo.Framework.Data.Notifications;
  using Brarovo.Framework.Data.SyncEncoding;
  using Brarovo.Framework.Data.Synchronization;
  using Brarovo.Framework.Data.TransactionSupport;
  using Brarovo.Framework.Server.Triggers;
  using Brarovo.Framework.ServerFramework.Triggers;
  using Brarovo.Framework.SoftwareRestrictions;
  using Brarovo.Framework.WcfBrarovoEncoder;

  internal class UnpaidDocumentsService : IUnpaidDocumentsService {

    /// <summary>
    /// Shared by the three GetAllUnpaidDocuments overloads. The other seven fields follow the same
    /// pattern: one field per remote operation, each reused by its three overloads.
    /// </summary>
    private readonly RemoteMethodCaller getAllUnpaidDocumentsCaller;
    private readonly RemoteMethodCaller getAvailableUnpaidDocumentsCaller;
    private readonly RemoteMethodCaller getPaymentTransactionsFilterCaller;
    private readonly RemoteMethodCaller getUnpaidInvoicesByDepartmentsCaller;
    private readonly RemoteMethodCaller getUnpaidOutgoingDocumentsCaller;
    private readonly RemoteMethodCaller getUnpaidSumForAGivenInvoiceCaller;
    private readonly RemoteMethodCaller setPaymentsForInvoicesCaller;
    private readonly RemoteMethodCaller setPaymentsForOutgoingDocumentsCaller;

    /// <summary>
    /// Each caller must be fully registered here before any public method runs. The fields are
    /// readonly, so this constructor is the only place their argument lists can be set.
    /// </summary>
    internal UnpaidDocumentsService() {
      // The first string names the remote service and is the same for all eight callers. The
      // second is the remote method name in lower camel case, while the C# methods use Pascal
      // case.
      getAllUnpaidDocumentsCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getAllUnpaidDocuments");
      getAllUnpaidDocumentsCaller.AddArg("dateFrom", typeof(DateTime?));
      getAllUnpaidDocumentsCaller.AddArg("dateTo", typeof(DateTime?));
      getAllUnpaidDocumentsCaller.AddArg("counterparty", typeof(User));
      getAllUnpaidDocumentsCaller.AddArg("departmentsSet", typeof(HashSet<DepartmentEntity>));
      // Five arguments in this order: dateFrom, dateTo, counterparty, departmentsSet, useDueDate.
      getAllUnpaidDocumentsCaller.AddArg("useDueDate", typeof(bool));

      getAvailableUnpaidDocumentsCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getAvailableUnpaidDocuments");
      // The order here differs from the other listing callers. The counterparty set comes first
      // and the date range last, and there is no useDueDate flag, so arrays for this caller cannot
      // be copied from neighbouring ones.
      getAvailableUnpaidDocumentsCaller.AddArg("counterparties", typeof(HashSet<User>));
      getAvailableUnpaidDocumentsCaller.AddArg("departmentsSet", typeof(HashSet<DepartmentEntity>));
      getAvailableUnpaidDocumentsCaller.AddArg("dateFrom", typeof(DateTime?));
      getAvailableUnpaidDocumentsCaller.AddArg("dateTo", typeof(DateTime?));

      getPaymentTransactionsFilterCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getPaymentTransactionsFilter");
      // documentId is a nullable Guid, so a null identifier can be placed in the argument array.
      getPaymentTransactionsFilterCaller.AddArg("documentId", typeof(Guid?));
      getPaymentTransactionsFilterCaller.AddArg("docType", typeof(DocumentType));

      // Same argument types in the same order as getAllUnpaidDocuments. Only the third name,
      // "user", differs.
      getUnpaidInvoicesByDepartmentsCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getUnpaidInvoicesByDepartments");
      getUnpaidInvoicesByDepartmentsCaller.AddArg("dateFrom", typeof(DateTime?));
      getUnpaidInvoicesByDepartmentsCaller.AddArg("dateTo", typeof(DateTime?));
      getUnpaidInvoicesByDepartmentsCaller.AddArg("user", typeof(User));
      getUnpaidInvoicesByDepartmentsCaller.AddArg("departmentsSet", typeof(HashSet<DepartmentEntity>));
      getUnpaidInvoicesByDepartmentsCaller.AddArg("useDueDate", typeof(bool));

      // Again the same types and order as getAllUnpaidDocuments, with the third argument
      // registered as "counteragent".
      getUnpaidOutgoingDocumentsCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getUnpaidOutgoingDocuments");
      getUnpaidOutgoingDocumentsCaller.AddArg("dateFrom", typeof(DateTime?));
      getUnpaidOutgoingDocumentsCaller.AddArg("dateTo", typeof(DateTime?));
      getUnpaidOutgoingDocumentsCaller.AddArg("counteragent", typeof(User));
      getUnpaidOutgoingDocumentsCaller.AddArg("departmentsSet", typeof(HashSet<DepartmentEntity>));
      getUnpaidOutgoingDocumentsCaller.AddArg("useDueDate", typeof(bool));

      // Here the user comes first, before the document id and type, unlike
      // getPaymentTransactionsFilter, which takes only the id and type.
      getUnpaidSumForAGivenInvoiceCaller = new RemoteMethodCaller("UnpaidDocumentsService", "getUnpaidSumForAGivenInvoice");
      getUnpaidSumForAGivenInvoiceCaller.AddArg("user", typeof(User));
      getUnpaidSumForAGivenInvoiceCaller.AddArg("documentId", typeof(Guid?));
      // The argument is registered under the name "docmentType", and the public parameters use
      // that same spelling.
      getUnpaidSumForAGivenInvoiceCaller.AddArg("docmentType", typeof(DocumentType));

      setPaymentsForInvoicesCaller = new RemoteMethodCaller("UnpaidDocumentsService", "setPaymentsForInvoices");
      // Both payment setters take a list of items first and an isConsolidatedReport flag second.
      setPaymentsForInvoicesCaller.AddArg("invoices", typeof(List<InvoicePaymentItem>));
      setPaymentsForInvoicesCaller.AddArg("isConsolidatedReport", typeof(bool));

      // Mirrors setPaymentsForInvoicesCaller, but the list holds OutgoingDocumentPaymentItem and
      // its argument name is "payments".
      setPaymentsForOutgoingDocumentsCaller = new RemoteMethodCaller("UnpaidDocumentsService", "setPaymentsForOutgoingDocuments");
      setPaymentsForOutgoingDocumentsCaller.AddArg("payments", typeof(List<OutgoingDocumentPaymentItem>));
      setPaymentsForOutgoingDocumentsCaller.AddArg("isConsolidatedReport", typeof(bool));
    }

    /// <summary>
    /// The result maps each AbstractInvoiceDocument to its DocumentPaymentInfo.
    /// </summary>
    public IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate) {
      // Explicit cast of the CreateCall result. A mismatched result type would raise
      // InvalidCastException at this point.
      return (IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getAllUnpaidDocumentsCaller.CreateCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, counterparty, departmentsSet, useDueDate});
    }

    /// <summary>
    /// The result is nested: the outer dictionary is keyed by User, and each value maps that user's
    /// documents to payment info.
    /// </summary>
    public IServiceMethodCall<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo) {
      return (IServiceMethodCall<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>>)getAvailableUnpaidDocumentsCaller.CreateCall<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>>(new object[]{counterparties, departmentsSet, dateFrom, dateTo});
    }

    /// <summary>
    /// The result maps each Account to a DateInterval.
    /// </summary>
    public IServiceMethodCall<Dictionary<Account, DateInterval>> GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType) {
      return (IServiceMethodCall<Dictionary<Account, DateInterval>>)getPaymentTransactionsFilterCaller.CreateCall<Dictionary<Account, DateInterval>>(new object[]{documentId, docType});
    }

    /// <summary>
    /// Returns the same dictionary shape as GetAllUnpaidDocuments. Its array keeps the dateFrom,
    /// dateTo, user, departmentsSet, useDueDate order.
    /// </summary>
    public IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate) {
      return (IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getUnpaidInvoicesByDepartmentsCaller.CreateCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, user, departmentsSet, useDueDate});
    }

    /// <summary>
    /// Same shape and argument order as GetAllUnpaidDocuments, with the third value taken from
    /// counteragent.
    /// </summary>
    public IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate) {
      return (IServiceMethodCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getUnpaidOutgoingDocumentsCaller.CreateCall<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, counteragent, departmentsSet, useDueDate});
    }

    /// <summary>
    /// Returns a single DocumentPaymentInfo rather than a dictionary.
    /// </summary>
    public IServiceMethodCall<DocumentPaymentInfo> GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType) {
      return (IServiceMethodCall<DocumentPaymentInfo>)getUnpaidSumForAGivenInvoiceCaller.CreateCall<DocumentPaymentInfo>(new object[]{user, documentId, docmentType});
    }

    /// <summary>
    /// The result is the list of AccountingTransaction objects produced by the remote call.
    /// </summary>
    public IServiceMethodCall<List<AccountingTransaction>> SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport) {
      return (IServiceMethodCall<List<AccountingTransaction>>)setPaymentsForInvoicesCaller.CreateCall<List<AccountingTransaction>>(new object[]{invoices, isConsolidatedReport});
    }

    /// <summary>
    /// The list of outgoing document payments goes first and the flag second, matching the
    /// registration.
    /// </summary>
    public IServiceMethodCall<List<AccountingTransaction>> SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport) {
      return (IServiceMethodCall<List<AccountingTransaction>>)setPaymentsForOutgoingDocumentsCaller.CreateCall<List<AccountingTransaction>>(new object[]{payments, isConsolidatedReport});
    }

    /// <summary>
    /// Handler overloads deliver the result through resultHandler and failures through
    /// errorHandler. Each passes null as the fourth CallAsync argument.
    /// </summary>
    public void GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler) {
      getAllUnpaidDocumentsCaller.CallAsync(new object[]{dateFrom, dateTo, counterparty, departmentsSet, useDueDate}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The array keeps the order counterparties, departmentsSet, dateFrom, dateTo, even though the
    /// parameter list here ends with the two handlers.
    /// </summary>
    public void GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> resultHandler) {
      getAvailableUnpaidDocumentsCaller.CallAsync(new object[]{counterparties, departmentsSet, dateFrom, dateTo}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Only documentId and docType go into the array. The handlers are passed to CallAsync
    /// separately.
    /// </summary>
    public void GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType, AsyncErrorHandler errorHandler, Action<Dictionary<Account, DateInterval>> resultHandler) {
      getPaymentTransactionsFilterCaller.CallAsync(new object[]{documentId, docType}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The array order must match the other two GetUnpaidInvoicesByDepartments overloads and the
    /// five registered arguments.
    /// </summary>
    public void GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler) {
      getUnpaidInvoicesByDepartmentsCaller.CallAsync(new object[]{dateFrom, dateTo, user, departmentsSet, useDueDate}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// counteragent fills the third slot, as in the other two overloads of this operation.
    /// </summary>
    public void GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, AsyncErrorHandler errorHandler, Action<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> resultHandler) {
      getUnpaidOutgoingDocumentsCaller.CallAsync(new object[]{dateFrom, dateTo, counteragent, departmentsSet, useDueDate}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The argument order is user, documentId, docmentType, matching the registration in the
    /// constructor.
    /// </summary>
    public void GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType, AsyncErrorHandler errorHandler, Action<DocumentPaymentInfo> resultHandler) {
      getUnpaidSumForAGivenInvoiceCaller.CallAsync(new object[]{user, documentId, docmentType}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The result handler receives the list of AccountingTransaction objects. errorHandler receives
    /// any failure.
    /// </summary>
    public void SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport, AsyncErrorHandler errorHandler, Action<List<AccountingTransaction>> resultHandler) {
      setPaymentsForInvoicesCaller.CallAsync(new object[]{invoices, isConsolidatedReport}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Same pattern as SetPaymentsForInvoices, with the payments list in the first slot.
    /// </summary>
    public void SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport, AsyncErrorHandler errorHandler, Action<List<AccountingTransaction>> resultHandler) {
      setPaymentsForOutgoingDocumentsCaller.CallAsync(new object[]{payments, isConsolidatedReport}, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Task overloads pass asyncState to Call unchanged and leave requestTimeout null when it is
    /// omitted. Each result is cast to the Task type of that operation's result.
    /// </summary>
    public Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetAllUnpaidDocuments(DateTime? dateFrom, DateTime? dateTo, User counterparty, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getAllUnpaidDocumentsCaller.Call<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, counterparty, departmentsSet, useDueDate}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The positional order is the same as in the other two overloads of this operation. Reordering
    /// the method's parameters would not reorder the array, so both must be edited together.
    /// </summary>
    public Task<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>> GetAvailableUnpaidDocuments(HashSet<User> counterparties, HashSet<DepartmentEntity> departmentsSet, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>>)getAvailableUnpaidDocumentsCaller.Call<Dictionary<User, Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>>(new object[]{counterparties, departmentsSet, dateFrom, dateTo}, asyncState, requestTimeout);
    }

    /// <summary>
    /// This Task completes with the Account to DateInterval map, the same result as the other two
    /// forms.
    /// </summary>
    public Task<Dictionary<Account, DateInterval>> GetPaymentTransactionsFilter(Guid? documentId, DocumentType docType, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<Dictionary<Account, DateInterval>>)getPaymentTransactionsFilterCaller.Call<Dictionary<Account, DateInterval>>(new object[]{documentId, docType}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The array contents are identical to those in the CreateCall and handler overloads of
    /// GetUnpaidInvoicesByDepartments.
    /// </summary>
    public Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidInvoicesByDepartments(DateTime? dateFrom, DateTime? dateTo, User user, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getUnpaidInvoicesByDepartmentsCaller.Call<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, user, departmentsSet, useDueDate}, asyncState, requestTimeout);
    }

    /// <summary>
    /// counteragent stays in the third position to match the registered "counteragent" argument.
    /// </summary>
    public Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>> GetUnpaidOutgoingDocuments(DateTime? dateFrom, DateTime? dateTo, User counteragent, HashSet<DepartmentEntity> departmentsSet, bool useDueDate, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>)getUnpaidOutgoingDocumentsCaller.Call<Dictionary<AbstractInvoiceDocument, DocumentPaymentInfo>>(new object[]{dateFrom, dateTo, counteragent, departmentsSet, useDueDate}, asyncState, requestTimeout);
    }

    /// <summary>
    /// A three-value array in the order user, documentId, docmentType. The Task yields a single
    /// DocumentPaymentInfo.
    /// </summary>
    public Task<DocumentPaymentInfo> GetUnpaidSumForAGivenInvoice(User user, Guid? documentId, DocumentType docmentType, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<DocumentPaymentInfo>)getUnpaidSumForAGivenInvoiceCaller.Call<DocumentPaymentInfo>(new object[]{user, documentId, docmentType}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The item list comes first and the flag second, in the order registered for this caller.
    /// </summary>
    public Task<List<AccountingTransaction>> SetPaymentsForInvoices(List<InvoicePaymentItem> invoices, bool isConsolidatedReport, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<List<AccountingTransaction>>)setPaymentsForInvoicesCaller.Call<List<AccountingTransaction>>(new object[]{invoices, isConsolidatedReport}, asyncState, requestTimeout);
    }

    /// <summary>
    /// The Task yields the AccountingTransaction list, as do the CreateCall and handler forms of
    /// this operation.
    /// </summary>
    public Task<List<AccountingTransaction>> SetPaymentsForOutgoingDocuments(List<OutgoingDocumentPaymentItem> payments, bool isConsolidatedReport, object asyncState, TimeSpan? requestTimeout = null) {
      return (Task<List<AccountingTransaction>>)setPaymentsForOutgoingDocumentsCaller.Call<List<AccountingTransaction>>(new object[]{payments, isConsolidatedReport}, asyncState, requestTimeout);
    }

  }

}
