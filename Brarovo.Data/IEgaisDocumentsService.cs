/*
 * Declares the main EGAIS document contract. It reads documents by Guid, by String id, by date
 * range or for the alcohol journal. It saves and sends internal documents and deletes and restores
 * them. It also builds request documents: resend queries, mark balance requests, organization
 * queries and waybill version changes. Each of the nineteen operations has three shapes: an
 * IServiceMethodCall, a void method taking AsyncErrorHandler and a typed callback, and a Task
 * taking asyncState and an optional requestTimeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// The spellings string and String, and int and Int32, name the same CLR types, so the three
    /// shapes of each operation line up exactly.
    /// </summary>
    public interface IEgaisDocumentsService
    {
        /// <summary>
        /// Builds resend queries for one sourceRarId from a set of wbRegIds and sends them in the
        /// same call. SendQueryResendInvoiceDocument returns the same result type for one stored
        /// document id.
        /// </summary>
        IServiceMethodCall<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(String sourceRarId, HashSet<string> wbRegIds, Boolean skipValidation);
        /// <summary>
        /// Takes a department and a HashSet of bRegIds, so a bRegId given twice is passed once, and
        /// returns an Int32.
        /// </summary>
        IServiceMethodCall<Int32> CreateMarkBalanceRequestsForBRegIds(String sourceRarId, DepartmentEntity department, HashSet<string> bRegIds);
        /// <summary>
        /// DeleteDocument and UnDeleteDocument each take a nullable document id and return a
        /// Boolean whose meaning is set by the implementation.
        /// </summary>
        IServiceMethodCall<Boolean> DeleteDocument(Guid? documentId);
        /// <summary>
        /// Looks up by Guid within a document type. GetEgaisDocumentByRegId on the next line takes
        /// a String id with the same type selector.
        /// </summary>
        IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id);
        IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, String id);
        /// <summary>
        /// includeDeleted is a plain Boolean that each caller must set. Department ids and
        /// connection settings are passed as collections next to the nullable date bounds.
        /// </summary>
        IServiceMethodCall<List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, Boolean includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections);
        /// <summary>
        /// Returns internal documents chosen by date bounds and fsRarIds. The AlcoholJournal itself
        /// is built by IEgaisDeclarationService.BuildAlcoholSalesReport.
        /// </summary>
        IServiceMethodCall<List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<String> fsRarIds);
        IServiceMethodCall<List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(List<Guid> ids);
        IServiceMethodCall<ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id);
        /// <summary>
        /// Takes a whole EgaisBalanceDocument rather than an id and returns a Dictionary from
        /// String keys to Int32 counts, holding each key once.
        /// </summary>
        IServiceMethodCall<Dictionary<String, Int32>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument);
        IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument);
        /// <summary>
        /// The batch save returns a List of results, not the single DocumentValidationResult of
        /// SaveOrUpdateDocument. Both accept only EgaisAbstractInternalDocument, not the wider
        /// EgaisAbstractDocument that the getters return.
        /// </summary>
        IServiceMethodCall<List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents);
        /// <summary>
        /// SendDocument has no typed result: Object in the IServiceMethodCall and Task shapes and a
        /// parameterless Action in the callback shape.
        /// </summary>
        IServiceMethodCall<Object> SendDocument(Guid? documentId);
        /// <summary>
        /// Both request builders take a sourceRarId and an EgaisApiVersion and return an
        /// EgaisQueryOrganization. The organization query adds a String-to-String parameters
        /// dictionary.
        /// </summary>
        IServiceMethodCall<EgaisQueryOrganization> SendNewQueryOrganizationRequest(String sourceRarId, EgaisApiVersion apiVersion, Dictionary<String,String> parameters);
        IServiceMethodCall<EgaisQueryOrganization> SendNewSetTtnVersionRequest(String sourceRarId, EgaisApiVersion newWayBillVersion);
        IServiceMethodCall<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, Boolean skipValidation);
        /// <summary>
        /// StartDocumentUpdates has a breakLock flag that StopDocumentUpdates lacks. Both take one
        /// nullable document id and return a Boolean.
        /// </summary>
        IServiceMethodCall<Boolean> StartDocumentUpdates(Guid? documentId, Boolean breakLock);
        IServiceMethodCall<Boolean> StopDocumentUpdates(Guid? documentId);
        IServiceMethodCall<Boolean> UnDeleteDocument(Guid? documentId);

        void CreateAndSendQueryResendInvoices(String sourceRarId, HashSet<String> wbRegIds, Boolean skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler);

        void CreateMarkBalanceRequestsForBRegIds(String sourceRarId, DepartmentEntity department, HashSet<string> bRegIds, AsyncErrorHandler errorHandler, Action<int> resultHandler);

        void DeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<Boolean> resultHandler);

        void GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler);

        void GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, String id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler);

        void GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, Boolean includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractDocument>> resultHandler);

        void GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractInternalDocument>> resultHandler);

        void GetEgaisIncomingInvoicesByIds(List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<EgaisIncomingInvoice>> resultHandler);

        void GetEgaisMarkConfirmByInvoiceId(Guid? id, AsyncErrorHandler errorHandler, Action<ICollection<EgaisMarkConfirm>> resultHandler);

        void GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, AsyncErrorHandler errorHandler, Action<Dictionary<string, int>> resultHandler);

        void SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler);

        void SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler);

        void SendDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action resultHandler);

        void SendNewQueryOrganizationRequest(String sourceRarId, EgaisApiVersion apiVersion, Dictionary<string, string> parameters, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler);

        void SendNewSetTtnVersionRequest(String sourceRarId, EgaisApiVersion newWayBillVersion, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler);

        void SendQueryResendInvoiceDocument(Guid? documentId, Boolean skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler);

        void StartDocumentUpdates(Guid? documentId, Boolean breakLock, AsyncErrorHandler errorHandler, Action<Boolean> resultHandler);

        void StopDocumentUpdates(Guid? documentId, AsyncErrorHandler errorHandler, Action<Boolean> resultHandler);

        void UnDeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<Boolean> resultHandler);

        /// <summary>
        /// As in every Task shape here, requestTimeout is null when omitted, while asyncState has
        /// no default.
        /// </summary>
        Task<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(String sourceRarId, HashSet<String> wbRegIds, Boolean skipValidation, Object asyncState, TimeSpan? requestTimeout = null);

        Task<int> CreateMarkBalanceRequestsForBRegIds(String sourceRarId, DepartmentEntity department, HashSet<string> bRegIds, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Boolean> DeleteDocument(Guid? documentId, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, String id, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, Boolean includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<string> fsRarIds, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(List<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null);

        Task<ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Dictionary<string, int>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, Object asyncState, TimeSpan? requestTimeout = null);

        Task<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> SendDocument(Guid? documentId, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisQueryOrganization> SendNewQueryOrganizationRequest(String sourceRarId, EgaisApiVersion apiVersion, Dictionary<string, string> parameters, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisQueryOrganization> SendNewSetTtnVersionRequest(String sourceRarId, EgaisApiVersion newWayBillVersion, Object asyncState, TimeSpan? requestTimeout = null);

        Task<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, Boolean skipValidation, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Boolean> StartDocumentUpdates(Guid? documentId, Boolean breakLock, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Boolean> StopDocumentUpdates(Guid? documentId, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Boolean> UnDeleteDocument(Guid? documentId, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
