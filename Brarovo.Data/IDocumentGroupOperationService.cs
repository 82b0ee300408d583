namespace Brarovo.Data {
    /// <summary>
    /// Сервис операций с группами документов
    /// </summary>
    public interface IDocumentGroupOperationService {

        /// <summary>
        /// Удаляет приходные документы
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds);
        
        /// <summary>
        /// Удаляет приходные документы
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null);
        
        /// <summary>
        /// Удаляет приходные документы
        /// </summary>
        void DeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler);

        /// <summary>
        /// Проводит документы
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds);
        
        /// <summary>
        /// Проводит документы
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null);
        
        /// <summary>
        /// Проводит документы
        /// </summary>
        void ProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler);

        /// <summary>
        /// Отменяет проведение документов
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds);
        
        /// <summary>
        /// Отменяет проведение документов
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null);
        
        /// <summary>
        /// Отменяет проведение документов
        /// </summary>
        void UndoProcessDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler);

        /// <summary>
        /// Отменяет удаление приходных документов
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds);
        
        /// <summary>
        /// Отменяет удаление приходных документов
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null);
        
        /// <summary>
        /// Отменяет удаление приходных документов
        /// </summary>
        void UnDeleteIncomingDocuments(System.Collections.Generic.Dictionary<System.Guid, DocumentType> documentIds, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler);

        /// <summary>
        /// Обновляет документы
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents);
        
        /// <summary>
        /// Обновляет документы
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null);
        
        /// <summary>
        /// Обновляет документы
        /// </summary>
        void UpdateDocuments(System.Collections.Generic.List<AbstractDocument> documents, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, DocumentValidationResult>> resultHandler);
    }
}
