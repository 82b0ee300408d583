namespace Brarovo.Data
{
    /// <summary>
    /// Each operation has three forms with the same leading parameters: one returns an
    /// IServiceMethodCall, one reports through an error handler and a result handler, and one
    /// returns a Task. A change to one signature needs the same change in the other two, because
    /// callers may use any of them.
    /// </summary>
    public interface IDocumentService
    {
        /// <summary>
        /// The result is a nullable bool, so callers must handle three outcomes: true, false and
        /// null. The document id is nullable as well, and the type comes after the id here.
        /// </summary>
        IServiceMethodCall<bool?> DeleteIncomingDocument(System.Guid? documentId, DocumentType docType);
        /// <summary>
        /// The call form yields object and the callback form takes a parameterless Action, so the
        /// duplicates never come back to the caller. Mapping keys are Store objects, so whether a
        /// store is matched depends on how Store compares as a dictionary key.
        /// </summary>
        IServiceMethodCall<object> DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping);
        /// <summary>
        /// Here the type comes first and the id second, which is the opposite order from
        /// DeleteIncomingDocument. Swapping them will not compile, because DocumentType and Guid?
        /// are different types.
        /// </summary>
        IServiceMethodCall<AbstractDocument> DuplicateDocument(DocumentType type, System.Guid? documentId);
        /// <summary>
        /// Both ends of the period are nullable. Stores come as a HashSet, so a store passed twice
        /// counts once.
        /// </summary>
        IServiceMethodCall<bool> ExistUnprocessedSalesDocuments(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<Store> stores);
        /// <summary>
        /// Takes session ids rather than document ids. It returns a collection of
        /// PartiallyProcessableDocument, not AbstractDocument, so callers get the narrower type.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds);
        /// <summary>
        /// Loads by id alone, with no document type, unlike GetDocument. The id is nullable.
        /// </summary>
        IServiceMethodCall<AbstractDocument> GetAbstractDocument(System.Guid? id);
        /// <summary>
        /// Ids come as an ICollection, so duplicates are not removed before the call. The result is
        /// an unordered ICollection, not a list that follows the order of the ids.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<AbstractDocument>> GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds);
        /// <summary>
        /// The result maps a Guid to an address string. Callers look up each outgoing invoice id
        /// they passed in.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, string>> GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices);
        /// <summary>
        /// Same result type as GetAbstractDocument, but it also takes a DocumentType.
        /// </summary>
        IServiceMethodCall<AbstractDocument> GetDocument(DocumentType docType, System.Guid? id);
        /// <summary>
        /// Keyed by Guid with decimal values. The list variant's comment describes the key as the
        /// item id and the value as the cost in the main currency.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentItemsCosts(System.Guid? documentId);
        /// <summary>
        /// Same key type as GetDocumentItemsCosts, but each value is a PricingInfo shaped by the
        /// PricingParameters passed in.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> GetDocumentItemsPricing(System.Guid? documentId, PricingParameters pricingParameters);
        /// <summary>
        /// The item ids come as a HashSet, so an item listed twice is requested once.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<StoreTransactionInfo>> GetDocumentTransactions(System.Guid? documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds);
        /// <summary>
        /// Takes a List of ids with a single DocumentType. Use GetDocumentsByTypeList or
        /// GetDocumentsByTypes for mixed types.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<AbstractDocument>> GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids);
        /// <summary>
        /// Returns AbstractStoreDocument, a narrower type than the other loaders, from a parameter
        /// named oldDocuments that holds ids.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<AbstractStoreDocument>> GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments);
        /// <summary>
        /// Both the types and the ids are Lists, and the result is one flat List with no grouping
        /// by type.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<AbstractDocument>> GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids);
        /// <summary>
        /// Input is keyed by DocumentType, so each type appears once and carries its own id list.
        /// The result is grouped under the same keys.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds);
        /// <summary>
        /// The List-based counterpart of GetDocumentItemsCosts. All requested documents share one
        /// flat result keyed by item id.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds);
        /// <summary>
        /// Returns the stores of the given documents as an ICollection. The result is not keyed, so
        /// it does not say which document uses which store.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<Store>> GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents);
        /// <summary>
        /// The result is keyed by document id, and each entry holds that document's transaction
        /// list.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds);
        /// <summary>
        /// Same shape as GetDocumentsTransactions. Per its comment, the amount-before values are
        /// left out, so callers must not read them from this result.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds);
        /// <summary>
        /// Both period bounds are nullable, and only one DocumentType is taken.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType);
        /// <summary>
        /// Departments come as a HashSet, so a department passed twice counts once.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet);
        /// <summary>
        /// Record form of GetDocuments: same type-then-ids order, but it returns list records
        /// instead of full documents.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids);
        /// <summary>
        /// Types, departments and statuses are all HashSets. The result is grouped by DocumentType.
        /// The bool narrows the query when true.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly);
        /// <summary>
        /// Statuses come as an ICollection, not the HashSet used by the sibling method. When
        /// onlyWithSupplier is true, the records are narrowed.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier);
        /// <summary>
        /// The result is a nullable Guid, so callers must handle null.
        /// </summary>
        IServiceMethodCall<System.Guid?> GetLinkedOutgoingInvoiceIdByIncoming(System.Guid? incomingInvoiceId);
        /// <summary>
        /// Takes the whole document, unlike GetNextDocumentNumber, which takes only a type. Per its
        /// comment, the number is not guaranteed unique.
        /// </summary>
        IServiceMethodCall<string> GetNewDocumentNumber(AbstractDocument document);
        /// <summary>
        /// Returns a single string number for a type. The same no-uniqueness caveat from its
        /// comment applies.
        /// </summary>
        IServiceMethodCall<string> GetNextDocumentNumber(DocumentType documentType);
        /// <summary>
        /// documentCount is an int; a count of 3 asks for three numbers returned as a List of
        /// strings. Per its comment, uniqueness holds within the set only.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount);
        /// <summary>
        /// Read counterpart of SetNumberingAutoIncrementValues. It takes no parameters.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues();
        /// <summary>
        /// Takes no parameters and returns a plain bool.
        /// </summary>
        IServiceMethodCall<bool> IsAccountingOnlyInChain();
        /// <summary>
        /// Takes a StubDocument, not a full AbstractDocument, and returns a
        /// DocumentValidationResult.
        /// </summary>
        IServiceMethodCall<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument);
        /// <summary>
        /// Shares its signature with SaveOrUpdateDocumentWithValidation. The comments differ only
        /// in how warnings are treated, so pick the method by that difference.
        /// </summary>
        IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings);
        /// <summary>
        /// Same parameters as SaveOrUpdateDocument. suppressWarnings lists the warnings to ignore.
        /// </summary>
        IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings);
        /// <summary>
        /// Each setting is wrapped in ByValue. The method returns only object.
        /// </summary>
        IServiceMethodCall<object> SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings);
        /// <summary>
        /// The parameter name begins with a capital letter. Callers using named arguments must
        /// write it that way.
        /// </summary>
        IServiceMethodCall<object> SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values);
        /// <summary>
        /// Returns object. The id comes before the type, as in DeleteIncomingDocument.
        /// </summary>
        IServiceMethodCall<object> UnDeleteIncomingDocument(System.Guid? documentId, DocumentType docType);
        /// <summary>
        /// The id comes before the type. No result value is returned.
        /// </summary>
        IServiceMethodCall<object> UndoProcessDocument(System.Guid? documentId, DocumentType documentType);
        /// <summary>
        /// Two Account parameters of the same type, so the compiler will not catch the two being
        /// swapped.
        /// </summary>
        IServiceMethodCall<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo);
        /// <summary>
        /// One settings object in, no result value back.
        /// </summary>
        IServiceMethodCall<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting);
        /// <summary>
        /// Only a start date, and it is nullable. The outcome comes back as a
        /// DocumentValidationResult.
        /// </summary>
        IServiceMethodCall<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(System.DateTime? dateFrom);
        /// <summary>
        /// Checks a number on a full document and returns a DocumentValidationResult.
        /// </summary>
        IServiceMethodCall<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document);
        /// <summary>
        /// Удаление накладной
        /// </summary>
        /// <param name="documentId">ID удаляемой накладной</param>
        /// <param name="docType">Тип удаляемого документа</param>
        void DeleteIncomingDocument(System.Guid? documentId, DocumentType docType, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<bool?> resultHandler);
        /// <summary>
        /// Дублирование документов с гарантированной обработкой
        /// </summary>
        /// <param name="oldDocuments">Коллекция ID документов для дублирования</param>
        /// <param name="storesMapping">Словарь "старых" и "новых" складов. Если словарь содержит только некоторые из них,
        /// то в документах, связанных с оставшимися, ID складов не заменяется на дубликаты</param>
        void DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// Дублирование документа
        /// </summary>
        /// <param name="type">Тип документа</param>
        /// <param name="documentId">ID документа для дублирования</param>
        void DuplicateDocument(DocumentType type, System.Guid? documentId, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<AbstractDocument> resultHandler);
        /// <summary>
        /// Проверить коллекцию складов на наличие необработанных документов
        /// </summary>
        void ExistUnprocessedSalesDocuments(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<Store> stores, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary>
        /// Callback forms return void. Errors arrive through errorHandler and results through
        /// resultHandler.
        /// </summary>
        void GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> resultHandler);
        /// <summary>
        /// Метод GetAbstractDocument 
        /// </summary>
        /// <param name="id">Идентификатор</param>
        void GetAbstractDocument(System.Guid? id, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<AbstractDocument> resultHandler);
        /// <summary>
        /// Загрузка документов
        /// </summary>
        /// <param name="documentIds">Коллекция идентификаторов получаемых документов</param>
        void GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<AbstractDocument>> resultHandler);
        /// <summary>
        /// The callback receives the same Guid-to-address dictionary as the call form.
        /// </summary>
        void GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, string>> resultHandler);
        void GetDocument(DocumentType docType, System.Guid? id, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<AbstractDocument> resultHandler);
        void GetDocumentItemsCosts(System.Guid? documentId, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, decimal>> resultHandler);
        void GetDocumentItemsPricing(System.Guid? documentId, PricingParameters pricingParameters, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> resultHandler);
        /// <summary>
        /// Метод получения транзакций документа
        /// </summary>
        /// <param name="documentId">Идентификатор документа</param>
        /// <param name="documentItemIds">Идентификаторы элементов документа</param>
        void GetDocumentTransactions(System.Guid? documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<StoreTransactionInfo>> resultHandler);
        /// <summary>
        /// Загрузка полных данных документов
        /// </summary>
        /// <param name="docType">Тип документа</param>
        /// <param name="ids">Идентификаторы</param>
        void GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<AbstractDocument>> resultHandler);
        /// <summary>
        /// Метод GetDocumentsByIds 
        /// </summary>
        /// <param name="oldDocuments">Идентификаторы документов</param>
        void GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<AbstractStoreDocument>> resultHandler);
        /// <summary>
        /// Загрузка документов по типам
        /// </summary>
        /// <param name="docTypes">Коллекция типов нужных документов</param>
        /// <param name="ids">Идентификаторы</param>
        /// <returns>Коллекция документов</returns>
        void GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<AbstractDocument>> resultHandler);
        /// <summary>
        /// The callback receives results grouped by type, matching the input dictionary's keys.
        /// </summary>
        void GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> resultHandler);
        /// <summary>
        /// Метод получения себестоимости всех позиций заданных документов
        /// </summary>
        /// <param name="documentsIds">Список Id документов, для которых выполняется подсчет</param>
        /// <returns>Словарь: ключ - Id позиции документа, значение - себестоимость позиции документа (в основной валюте)</returns>
        void GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, decimal>> resultHandler);
        /// <summary>
        /// Загрузка складов указанных документов
        /// </summary>
        /// <param name="documents">Коллекция id документов</param>
        void GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<Store>> resultHandler);
        /// <summary>
        /// The callback receives lists keyed by document id.
        /// </summary>
        void GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> resultHandler);
        /// <summary>
        /// Метод получения транзакций документов без значений суммы на начало.
        /// </summary>
        /// <param name="documentIds">Идентификаторы документов</param>
        /// <returns>Транзакции документов</returns>
        void GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> resultHandler);
        /// <summary>
        /// Загрузка всех документов по заданному типу и периоду склада
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        void GetIncomingDocumentsRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler);
        /// <summary>
        /// Загрузка всех документов по заданному типу и периоду - без передачи id подразделений, страницы и строки поиска
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        void GetIncomingDocumentsRecordsByDepartments(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler);
        /// <summary>
        /// Загрузка записей документов по идентификаторам
        /// </summary>
        /// <param name="docType">Тип документа</param>
        /// <param name="ids">Идентификаторы</param>
        void GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler);
        /// <summary>
        /// Загрузка данных (как упрощённых записей AbstractDocumentListRecord) всех документов по заданным типам, периоду
        /// и входным параметрам - подразделениям и статусам
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        /// <param name="departments">Рестораны, для которых нужно выполнить запрос. Если передаётся пустое множество/null,
        /// то будут выбраны данные для всех ресторанов</param>
        /// <returns>список записей</returns>
        void GetIncomingDocumentsRecordsByParams(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> resultHandler);
        /// <summary>
        /// Получить упрощённые (только с ключевыми данными) записи об инвойсах с ограничением по дате
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="documentType">тип документа</param>
        /// <returns>список записей</returns>
        /// <param name="errorHandler">обработчик ошибок</param>
        /// <param name="statuses">коллекция статусов документов</param>
        void GetInvoiceDocumentSimpleRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> resultHandler);
        /// <summary>
        /// The callback takes a nullable Guid, so it must handle null.
        /// </summary>
        void GetLinkedOutgoingInvoiceIdByIncoming(System.Guid? incomingInvoiceId, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Guid?> resultHandler);
        /// <summary>
        /// Получение возможного номера для документа
        /// предполагается что номер уникален, но не надо рассчитывать на то, что он уникален всегда
        /// </summary>
        /// <param name="document">документ</param>
        /// <returns>номер</returns>
        void GetNewDocumentNumber(AbstractDocument document, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary>
        /// Получение следующего
        /// предполагается что номер уникален, но не надо рассчитывать на то, что он уникален всегда
        /// </summary>
        /// <param name="documentType">документ</param>
        /// <returns>номер</returns>
        void GetNextDocumentNumber(DocumentType documentType, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<string> resultHandler);
        /// <summary>
        /// РАБОТАЕТ ЧЕСТНО
        /// Получение очередного набора номеров для документа
        /// предполагается что номера уникальны в наборе, но не надо рассчитывать на то, что уникальны всегда
        /// </summary>
        /// <param name="documentType">тип документа</param>
        /// <returns>номера</returns>
        void GetNextDocumentNumbers(DocumentType documentType, int documentCount, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<string>> resultHandler);
        /// <summary>
        /// Only the two handlers are taken, with no input.
        /// </summary>
        void GetNumberingAutoIncrementValues(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> resultHandler);
        void IsAccountingOnlyInChain(Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<bool> resultHandler);
        /// <summary>
        /// Сохранить либо только обновить номер документа
        /// </summary>
        /// <param name="stubDocument">Документ - заглушка, с полями, имеющими значения</param>
        void SaveDocumentNumberWithValidation(StubDocument stubDocument, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler);
        /// <summary>
        /// Сохранить/обновить документ с игнорированием замечаний
        /// </summary>
        /// <param name="suppressWarnings">Игнорируемые замечания</param>
        void SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler);
        /// <summary>
        /// Сохранить/обновить документ с возвращением замечаний среди ошибок
        /// </summary>
        /// <param name="suppressWarnings">Игнорируемые замечания</param>
        void SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler);
        /// <summary>
        /// Uses a parameterless Action, since there is no result value.
        /// </summary>
        void SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// Uses a parameterless Action. Note the capitalised parameter name.
        /// </summary>
        void SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        void UnDeleteIncomingDocument(System.Guid? documentId, DocumentType docType, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// Uses a parameterless Action, so success is signalled only by the callback running.
        /// </summary>
        void UndoProcessDocument(System.Guid? documentId, DocumentType documentType, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        /// <summary>
        /// Account arguments go in the order revenueAccount then accountTo.
        /// </summary>
        void UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        void UpdateReportOfQualitySettings(ReportOfQualitySettings setting, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action resultHandler);
        void ValidateAutomaticNotProcessedDocumentsAbsence(System.DateTime? dateFrom, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler);
        /// <summary>
        /// The callback receives a DocumentValidationResult.
        /// </summary>
        void ValidateDocumentNumber(AbstractDocument document, Brarovo.Data.AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler);
        /// <summary>
        /// Удаление накладной
        /// </summary>
        /// <param name="documentId">ID удаляемой накладной</param>
        /// <param name="docType">Тип удаляемого документа</param>
        System.Threading.Tasks.Task<bool?> DeleteIncomingDocument(System.Guid? documentId, DocumentType docType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Дублирование документов с гарантированной обработкой
        /// </summary>
        /// <param name="oldDocuments">Коллекция ID документов для дублирования</param>
        /// <param name="storesMapping">Словарь "старых" и "новых" складов. Если словарь содержит только некоторые из них,
        /// то в документах, связанных с оставшимися, ID складов не заменяется на дубликаты</param>
        System.Threading.Tasks.Task<object> DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Дублирование документа
        /// </summary>
        /// <param name="type">Тип документа</param>
        /// <param name="documentId">ID документа для дублирования</param>
        System.Threading.Tasks.Task<AbstractDocument> DuplicateDocument(DocumentType type, System.Guid? documentId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Проверить коллекцию складов на наличие необработанных документов
        /// </summary>
        System.Threading.Tasks.Task<bool> ExistUnprocessedSalesDocuments(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<Store> stores, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Task forms add asyncState and an optional requestTimeout, which defaults to null.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Метод GetAbstractDocument 
        /// </summary>
        /// <param name="id">Идентификатор</param>
        System.Threading.Tasks.Task<AbstractDocument> GetAbstractDocument(System.Guid? id, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка документов
        /// </summary>
        /// <param name="documentIds">Коллекция идентификаторов получаемых документов</param>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AbstractDocument>> GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The Task form of GetDeliveryAddresses. It adds asyncState and an optional timeout.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, string>> GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Same type-then-id order as the other forms.
        /// </summary>
        System.Threading.Tasks.Task<AbstractDocument> GetDocument(DocumentType docType, System.Guid? id, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentItemsCosts(System.Guid? documentId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> GetDocumentItemsPricing(System.Guid? documentId, PricingParameters pricingParameters, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Метод получения транзакций документа
        /// </summary>
        /// <param name="documentId">Идентификатор документа</param>
        /// <param name="documentItemIds">Идентификаторы элементов документа</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<StoreTransactionInfo>> GetDocumentTransactions(System.Guid? documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка полных данных документов
        /// </summary>
        /// <param name="docType">Тип документа</param>
        /// <param name="ids">Идентификаторы</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<AbstractDocument>> GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Метод GetDocumentsByIds 
        /// </summary>
        /// <param name="oldDocuments">Идентификаторы документов</param>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<AbstractStoreDocument>> GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка документов по типам
        /// </summary>
        /// <param name="docTypes">Коллекция типов нужных документов</param>
        /// <param name="ids">Идентификаторы</param>
        /// <returns>Коллекция документов</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.List<AbstractDocument>> GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Returns the per-type grouped dictionary.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Метод получения себестоимости всех позиций заданных документов
        /// </summary>
        /// <param name="documentsIds">Список Id документов, для которых выполняется подсчет</param>
        /// <returns>Словарь: ключ - Id позиции документа, значение - себестоимость позиции документа (в основной валюте)</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка складов указанных документов
        /// </summary>
        /// <param name="documents">Коллекция id документов</param>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Store>> GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Returns lists keyed by document id.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Метод получения транзакций документов без значений суммы на начало.
        /// </summary>
        /// <param name="documentIds">Идентификаторы документов</param>
        /// <returns>Транзакции документов</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка всех документов по заданному типу и периоду склада
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка всех документов по заданному типу и периоду - без передачи id подразделений, страницы и строки поиска
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка записей документов по идентификаторам
        /// </summary>
        /// <param name="docType">Тип документа</param>
        /// <param name="ids">Идентификаторы</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Загрузка данных (как упрощённых записей AbstractDocumentListRecord) всех документов по заданным типам, периоду
        /// и входным параметрам - подразделениям и статусам
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="docType">тип документа</param>
        /// <param name="departments">Рестораны, для которых нужно выполнить запрос. Если передаётся пустое множество/null,
        /// то будут выбраны данные для всех ресторанов</param>
        /// <returns>список записей</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(System.DateTime? dateFrom, System.DateTime? dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Получить упрощённые (только с ключевыми данными) записи об инвойсах с ограничением по дате
        /// </summary>
        /// <param name="dateFrom">дата с</param>
        /// <param name="dateTo">дата по</param>
        /// <param name="documentType">тип документа</param>
        /// <returns>список записей</returns>
        /// <param name="statuses">коллекция статусов документов</param>
        System.Threading.Tasks.Task<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(System.DateTime? dateFrom, System.DateTime? dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The result is written as Nullable&lt;Guid&gt;, which is the same as Guid?.
        /// </summary>
        System.Threading.Tasks.Task<System.Nullable<System.Guid>> GetLinkedOutgoingInvoiceIdByIncoming(System.Guid? incomingInvoiceId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Получение возможного номера для документа
        /// предполагается что номер уникален, но не надо рассчитывать на то, что он уникален всегда
        /// </summary>
        /// <param name="document">документ</param>
        /// <returns>номер</returns>
        System.Threading.Tasks.Task<string> GetNewDocumentNumber(AbstractDocument document, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Получение следующего
        /// предполагается что номер уникален, но не надо рассчитывать на то, что он уникален всегда
        /// </summary>
        /// <param name="documentType">документ</param>
        /// <returns>номер</returns>
        System.Threading.Tasks.Task<string> GetNextDocumentNumber(DocumentType documentType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// РАБОТАЕТ ЧЕСТНО
        /// Получение очередного набора номеров для документа
        /// предполагается что номера уникальны в наборе, но не надо рассчитывать на то, что уникальны всегда
        /// </summary>
        /// <param name="documentType">тип документа</param>
        /// <returns>номера</returns>
        System.Threading.Tasks.Task<System.Collections.Generic.List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Only asyncState and the optional timeout are taken.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The Task result is a plain bool.
        /// </summary>
        System.Threading.Tasks.Task<bool> IsAccountingOnlyInChain(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Сохранить либо только обновить номер документа
        /// </summary>
        /// <param name="stubDocument">Документ - заглушка, с полями, имеющими значения</param>
        System.Threading.Tasks.Task<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Сохранить/обновить документ с игнорированием замечаний
        /// </summary>
        /// <param name="suppressWarnings">Игнорируемые замечания</param>
        System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Сохранить/обновить документ с возвращением замечаний среди ошибок
        /// </summary>
        /// <param name="suppressWarnings">Игнорируемые замечания</param>
        System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Methods with no value return Task of object.
        /// </summary>
        System.Threading.Tasks.Task<object> SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// Task of object. The parameter name is capitalised.
        /// </summary>
        System.Threading.Tasks.Task<object> SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        System.Threading.Tasks.Task<object> UnDeleteIncomingDocument(System.Guid? documentId, DocumentType docType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The id comes before the type.
        /// </summary>
        System.Threading.Tasks.Task<object> UndoProcessDocument(System.Guid? documentId, DocumentType documentType, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// revenueAccount comes first.
        /// </summary>
        System.Threading.Tasks.Task<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        System.Threading.Tasks.Task<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The start date is nullable.
        /// </summary>
        System.Threading.Tasks.Task<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(System.DateTime? dateFrom, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
        /// <summary>
        /// The Task resolves to a DocumentValidationResult.
        /// </summary>
        System.Threading.Tasks.Task<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = default);
    }
}
