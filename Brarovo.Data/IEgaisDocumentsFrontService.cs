/*
 * Declares the EGAIS document calls meant for the front side. They fetch documents of one type by
 * id, fetch documents for a collection of connection strings, and save or update mark
 * confirmations one at a time or as a list. A single save returns one DocumentValidationResult and
 * a list save returns a List of them. Each call has the IServiceMethodCall, callback and Task
 * shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IEgaisDocumentsFrontService
    {
        /// <summary>
        /// Though it takes one id, this returns a collection of EgaisAbstractDocument.
        /// GetEgaisDocument in IEgaisDocumentsService returns a single document.
        /// </summary>
        IServiceMethodCall<ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id);
        IServiceMethodCall<List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(ICollection<String> connections);
        IServiceMethodCall<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument);
        IServiceMethodCall<List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents);

        void GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<ICollection<EgaisAbstractDocument>> resultHandler);

        void GetEgaisDocumentsForFront(ICollection<String> connections, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractDocument>> resultHandler);

        void SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler);

        void SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler);

        Task<ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(ICollection<String> connections, Object asyncState, TimeSpan? requestTimeout = null);

        Task<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, Object asyncState, TimeSpan? requestTimeout = null);

        Task<List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
