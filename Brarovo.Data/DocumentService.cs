/*
 * Client-side proxy that exposes each operation of the remote service "document" in three call
 * styles and forwards every call to a RemoteMethodCaller held for that operation. The constructor
 * builds all callers up front. For each one it names the remote method and registers each
 * argument's name and declared type in order. The callers are read-only afterwards and are shared
 * by the three overloads of the same operation. Each public method packs its parameters into an
 * object array in that registration order and passes it to CreateCall for a call object, CallAsync
 * for callback delivery, or Call for a Task. No argument is checked or transformed locally.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Implements IDocumentService purely by delegation: each interface member maps onto one caller
    /// field below. Adding a remote operation means adding a field, registering its arguments in
    /// the constructor and writing three overloads whose object arrays follow the registration
    /// order.
    /// </summary>
    internal class DocumentService : IDocumentService
    {
        /// <summary>
        /// Caller for the remote deleteIncomingDocument, registered with documentId then docType.
        /// All three DeleteIncomingDocument overloads use it, and each expects a bool? result,
        /// unlike its counterpart unDeleteIncomingDocument, which returns nothing.
        /// </summary>
        private readonly RemoteMethodCaller deleteIncomingDocumentCaller;

        /// <summary>
        /// Caller for duplicateAndProcessNontypedDocumentsByIds, taking a collection of ids and a
        /// Store-to-Store dictionary. Its overloads treat the result as no value: object for
        /// CreateCall and Call, a plain Action for callbacks.
        /// </summary>
        private readonly RemoteMethodCaller duplicateAndProcessNontypedDocumentsByIdsCaller;

        /// <summary>
        /// Caller for duplicateDocument. Its registered order is type first, then documentId, the
        /// reverse of deleteIncomingDocument, and all three DuplicateDocument overloads keep that
        /// order.
        /// </summary>
        private readonly RemoteMethodCaller duplicateDocumentCaller;

        /// <summary>
        /// Caller for existUnprocessedSalesDocuments: a nullable date range followed by a HashSet
        /// of Store. Its result is read as a non-nullable bool.
        /// </summary>
        private readonly RemoteMethodCaller existUnprocessedSalesDocumentsCaller;

        /// <summary>
        /// Caller for generateDocumentsForSessions, given a collection of session ids. Its
        /// overloads type the result as an ICollection of PartiallyProcessableDocument.
        /// </summary>
        private readonly RemoteMethodCaller generateDocumentsForSessionsCaller;

        /// <summary>
        /// Caller for getAbstractDocument, keyed only by a nullable id with no DocumentType
        /// argument, unlike getDocument.
        /// </summary>
        private readonly RemoteMethodCaller getAbstractDocumentCaller;

        /// <summary>
        /// Caller for getAbstractDocuments, the batch form: an ICollection of ids in, an
        /// ICollection of AbstractDocument out.
        /// </summary>
        private readonly RemoteMethodCaller getAbstractDocumentsCaller;

        /// <summary>
        /// Caller for getDeliveryAddresses, taking a collection of ids registered as
        /// outgoingInvoices. Its result is typed as a dictionary keyed by Guid with string values.
        /// </summary>
        private readonly RemoteMethodCaller getDeliveryAddressesCaller;

        /// <summary>
        /// Caller for getDocument, registered with docType before id; the overloads must send them
        /// in that order.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentCaller;

        /// <summary>
        /// Caller for getDocumentItemsCosts for a single document id. Its result is a
        /// Guid-to-decimal dictionary.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentItemsCostsCaller;

        /// <summary>
        /// Caller for getDocumentItemsPricing, which sends a PricingParameters object after the
        /// document id and expects a Guid-to-PricingInfo dictionary.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentItemsPricingCaller;

        /// <summary>
        /// Caller for getDocumentTransactions. It takes a document id and a HashSet of item ids,
        /// and its result is a List of StoreTransactionInfo rather than a dictionary.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentTransactionsCaller;

        /// <summary>
        /// Caller for getDocuments: one DocumentType plus a List of ids, with a List of
        /// AbstractDocument as the result.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsCaller;

        /// <summary>
        /// Caller for getDocumentsByIds. Its only argument is registered under the name
        /// oldDocuments, and its result is typed as AbstractStoreDocument rather than
        /// AbstractDocument.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsByIdsCaller;

        /// <summary>
        /// Caller for getDocumentsByTypeList, which sends a List of DocumentType and a List of ids
        /// as two separate arguments instead of pairing them.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsByTypeListCaller;

        /// <summary>
        /// Caller for getDocumentsByTypes, whose single argument maps each DocumentType to a list
        /// of ids. The result is grouped by DocumentType in the same way.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsByTypesCaller;

        /// <summary>
        /// Caller for getDocumentsItemsCosts, the multi-document form of getDocumentItemsCosts. It
        /// sends a List of ids under the name documentsIds and gets back a Guid-to-decimal
        /// dictionary.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsItemsCostsCaller;

        /// <summary>
        /// Caller for getDocumentsStoresByIds, whose argument is registered as documents and whose
        /// result is an ICollection of Store.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsStoresByIdsCaller;

        /// <summary>
        /// Caller for getDocumentsTransactions, returning StoreTransactionInfo lists held in a
        /// dictionary keyed by Guid.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsTransactionsCaller;

        /// <summary>
        /// Caller for getDocumentsTransactionsWithoutTotalAmountsBefore. It has the same argument
        /// name and result shape as getDocumentsTransactions but is bound to a separate remote
        /// method name.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsTransactionsWithoutTotalAmountsBeforeCaller;

        /// <summary>
        /// Caller for getIncomingDocumentsRecords: date range then a single DocumentType, returning
        /// a List of AbstractDocumentListRecord.
        /// </summary>
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsCaller;

        /// <summary>
        /// Caller for getIncomingDocumentsRecordsByDepartments. It has the same first three
        /// arguments as getIncomingDocumentsRecords, plus a HashSet of DepartmentEntity registered
        /// as departmentsSet.
        /// </summary>
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByDepartmentsCaller;

        /// <summary>
        /// Caller for getIncomingDocumentsRecordsByIds, registered with docType before a List of
        /// ids.
        /// </summary>
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByIdsCaller;

        /// <summary>
        /// Caller for getIncomingDocumentsRecordsByParams. It carries six arguments, and its result
        /// is a dictionary grouping record lists by DocumentType.
        /// </summary>
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByParamsCaller;

        /// <summary>
        /// Caller for getInvoiceDocumentSimpleRecords. It takes six arguments, ending with the
        /// onlyWithSupplier flag, and returns a List of InvoiceDocumentSimpleListRecord.
        /// </summary>
        private readonly RemoteMethodCaller getInvoiceDocumentSimpleRecordsCaller;

        /// <summary>
        /// Caller for getLinkedOutgoingInvoiceIdByIncoming. It takes one nullable id and types its
        /// result as Guid?, so an empty answer can arrive as null.
        /// </summary>
        private readonly RemoteMethodCaller getLinkedOutgoingInvoiceIdByIncomingCaller;

        /// <summary>
        /// Caller for getNewDocumentNumber. It sends a whole AbstractDocument rather than a type
        /// and reads the result as a string.
        /// </summary>
        private readonly RemoteMethodCaller getNewDocumentNumberCaller;

        /// <summary>
        /// Caller for getNextDocumentNumber, which sends only a DocumentType and reads a single
        /// string.
        /// </summary>
        private readonly RemoteMethodCaller getNextDocumentNumberCaller;

        /// <summary>
        /// Caller for getNextDocumentNumbers. It adds an int count after the DocumentType and reads
        /// a List of string.
        /// </summary>
        private readonly RemoteMethodCaller getNextDocumentNumbersCaller;

        /// <summary>
        /// Caller for getNumberingAutoIncrementValues. It has no registered arguments, so its
        /// overloads pass empty object arrays.
        /// </summary>
        private readonly RemoteMethodCaller getNumberingAutoIncrementValuesCaller;

        /// <summary>
        /// Caller for isAccountingOnlyInChain. It also has no registered arguments, and its result
        /// is read as bool.
        /// </summary>
        private readonly RemoteMethodCaller isAccountingOnlyInChainCaller;

        /// <summary>
        /// Caller for saveDocumentNumberWithValidation, which sends a StubDocument and reads a
        /// DocumentValidationResult.
        /// </summary>
        private readonly RemoteMethodCaller saveDocumentNumberWithValidationCaller;

        /// <summary>
        /// Caller for saveOrUpdateDocument: the document followed by a collection of
        /// ValidationWarning registered as suppressWarnings.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateDocumentCaller;

        /// <summary>
        /// Caller for saveOrUpdateDocumentWithValidation. Its arguments and result type match
        /// saveOrUpdateDocument, but it is bound to a different remote method name.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateDocumentWithValidationCaller;

        /// <summary>
        /// Caller for saveOrUpdateNumberingSettings, whose single argument is a collection of
        /// DocumentNumberingSettings wrapped in Brarovo.Framework.Data.ByValue.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateNumberingSettingsCaller;

        /// <summary>
        /// Caller for setNumberingAutoIncrementValues. It takes the same element type that
        /// getNumberingAutoIncrementValues returns and returns nothing.
        /// </summary>
        private readonly RemoteMethodCaller setNumberingAutoIncrementValuesCaller;

        /// <summary>
        /// Caller for unDeleteIncomingDocument. Its arguments match deleteIncomingDocument in name
        /// and order, but its overloads expect no result value.
        /// </summary>
        private readonly RemoteMethodCaller unDeleteIncomingDocumentCaller;

        /// <summary>
        /// Caller for undoProcessDocument: documentId then a DocumentType registered as
        /// documentType rather than docType.
        /// </summary>
        private readonly RemoteMethodCaller undoProcessDocumentCaller;

        /// <summary>
        /// Caller for updateDefaultInvoiceAccounts, which sends two Account values, revenueAccount
        /// first and accountTo second.
        /// </summary>
        private readonly RemoteMethodCaller updateDefaultInvoiceAccountsCaller;

        /// <summary>
        /// Caller for updateReportOfQualitySettings, with a single ReportOfQualitySettings argument
        /// registered as setting.
        /// </summary>
        private readonly RemoteMethodCaller updateReportOfQualitySettingsCaller;

        /// <summary>
        /// Caller for validateAutomaticNotProcessedDocumentsAbsence. It takes only a starting date,
        /// with no end date, and reads a DocumentValidationResult.
        /// </summary>
        private readonly RemoteMethodCaller validateAutomaticNotProcessedDocumentsAbsenceCaller;

        /// <summary>
        /// Caller for validateDocumentNumber, which sends a whole AbstractDocument and reads a
        /// DocumentValidationResult.
        /// </summary>
        private readonly RemoteMethodCaller validateDocumentNumberCaller;

        /// <summary>
        /// Builds every caller against the remote service name "document". The order of AddArg
        /// calls on a caller fixes the position each value must take in the object arrays below. If
        /// a registration is reordered without also reordering all three overloads, values go out
        /// under the wrong names. The constructor is internal, so instances can only be created
        /// from within this assembly.
        /// </summary>
        internal DocumentService()
        {
            this.deleteIncomingDocumentCaller = new RemoteMethodCaller("document", "deleteIncomingDocument");
            // Registered as Nullable<Guid>, so callers may pass null. Boxing a null Guid? into the
            // object array yields a null reference.
            this.deleteIncomingDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.deleteIncomingDocumentCaller.AddArg("docType", typeof(DocumentType));
            this.duplicateAndProcessNontypedDocumentsByIdsCaller = new RemoteMethodCaller("document", "duplicateAndProcessNontypedDocumentsByIds");
            this.duplicateAndProcessNontypedDocumentsByIdsCaller.AddArg("oldDocuments", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // Declared as the concrete Dictionary<Store, Store>, matching the parameter type of
            // the public overloads.
            this.duplicateAndProcessNontypedDocumentsByIdsCaller.AddArg("storesMapping", typeof(System.Collections.Generic.Dictionary<Store, Store>));
            this.duplicateDocumentCaller = new RemoteMethodCaller("document", "duplicateDocument");
            this.duplicateDocumentCaller.AddArg("type", typeof(DocumentType));
            this.duplicateDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.existUnprocessedSalesDocumentsCaller = new RemoteMethodCaller("document", "existUnprocessedSalesDocuments");
            this.existUnprocessedSalesDocumentsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.existUnprocessedSalesDocumentsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            // The store filter is declared as a HashSet, so the public overloads require a HashSet
            // rather than any collection.
            this.existUnprocessedSalesDocumentsCaller.AddArg("stores", typeof(System.Collections.Generic.HashSet<Store>));
            this.generateDocumentsForSessionsCaller = new RemoteMethodCaller("document", "generateDocumentsForSessions");
            this.generateDocumentsForSessionsCaller.AddArg("sessionIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getAbstractDocumentCaller = new RemoteMethodCaller("document", "getAbstractDocument");
            this.getAbstractDocumentCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
            this.getAbstractDocumentsCaller = new RemoteMethodCaller("document", "getAbstractDocuments");
            this.getAbstractDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getDeliveryAddressesCaller = new RemoteMethodCaller("document", "getDeliveryAddresses");
            this.getDeliveryAddressesCaller.AddArg("outgoingInvoices", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getDocumentCaller = new RemoteMethodCaller("document", "getDocument");
            this.getDocumentCaller.AddArg("docType", typeof(DocumentType));
            this.getDocumentCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
            this.getDocumentItemsCostsCaller = new RemoteMethodCaller("document", "getDocumentItemsCosts");
            this.getDocumentItemsCostsCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.getDocumentItemsPricingCaller = new RemoteMethodCaller("document", "getDocumentItemsPricing");
            this.getDocumentItemsPricingCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.getDocumentItemsPricingCaller.AddArg("pricingParameters", typeof(PricingParameters));
            this.getDocumentTransactionsCaller = new RemoteMethodCaller("document", "getDocumentTransactions");
            this.getDocumentTransactionsCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.getDocumentTransactionsCaller.AddArg("documentItemIds", typeof(System.Collections.Generic.HashSet<System.Guid>));
            this.getDocumentsCaller = new RemoteMethodCaller("document", "getDocuments");
            this.getDocumentsCaller.AddArg("docType", typeof(DocumentType));
            this.getDocumentsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            this.getDocumentsByIdsCaller = new RemoteMethodCaller("document", "getDocumentsByIds");
            this.getDocumentsByIdsCaller.AddArg("oldDocuments", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getDocumentsByTypeListCaller = new RemoteMethodCaller("document", "getDocumentsByTypeList");
            this.getDocumentsByTypeListCaller.AddArg("docTypes", typeof(System.Collections.Generic.List<DocumentType>));
            this.getDocumentsByTypeListCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            this.getDocumentsByTypesCaller = new RemoteMethodCaller("document", "getDocumentsByTypes");
            // A single nested generic argument: each DocumentType key carries its own id list.
            this.getDocumentsByTypesCaller.AddArg("typeIds", typeof(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>>));
            this.getDocumentsItemsCostsCaller = new RemoteMethodCaller("document", "getDocumentsItemsCosts");
            this.getDocumentsItemsCostsCaller.AddArg("documentsIds", typeof(System.Collections.Generic.List<System.Guid>));
            this.getDocumentsStoresByIdsCaller = new RemoteMethodCaller("document", "getDocumentsStoresByIds");
            this.getDocumentsStoresByIdsCaller.AddArg("documents", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getDocumentsTransactionsCaller = new RemoteMethodCaller("document", "getDocumentsTransactions");
            this.getDocumentsTransactionsCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getDocumentsTransactionsWithoutTotalAmountsBeforeCaller = new RemoteMethodCaller("document", "getDocumentsTransactionsWithoutTotalAmountsBefore");
            this.getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getIncomingDocumentsRecordsCaller = new RemoteMethodCaller("document", "getIncomingDocumentsRecords");
            this.getIncomingDocumentsRecordsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.getIncomingDocumentsRecordsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.getIncomingDocumentsRecordsCaller.AddArg("docType", typeof(DocumentType));
            this.getIncomingDocumentsRecordsByDepartmentsCaller = new RemoteMethodCaller("document", "getIncomingDocumentsRecordsByDepartments");
            this.getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("docType", typeof(DocumentType));
            // The department filter is registered as departmentsSet, while the overloads name the
            // parameter the same way.
            this.getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("departmentsSet", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            this.getIncomingDocumentsRecordsByIdsCaller = new RemoteMethodCaller("document", "getIncomingDocumentsRecordsByIds");
            this.getIncomingDocumentsRecordsByIdsCaller.AddArg("docType", typeof(DocumentType));
            this.getIncomingDocumentsRecordsByIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            this.getIncomingDocumentsRecordsByParamsCaller = new RemoteMethodCaller("document", "getIncomingDocumentsRecordsByParams");
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            // The name docType is kept as it stands, even though the declared type is a HashSet of
            // DocumentType; the registered name and type are independent.
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("docType", typeof(System.Collections.Generic.HashSet<DocumentType>));
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("statuses", typeof(System.Collections.Generic.HashSet<DocumentStatus>));
            // A plain bool argument; the overloads box it into the object array, so it is never
            // null.
            this.getIncomingDocumentsRecordsByParamsCaller.AddArg("withAlcoholClassOnly", typeof(bool));
            this.getInvoiceDocumentSimpleRecordsCaller = new RemoteMethodCaller("document", "getInvoiceDocumentSimpleRecords");
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("documentType", typeof(DocumentType));
            // Statuses are declared as ICollection here, whereas
            // getIncomingDocumentsRecordsByParams declares them as a HashSet.
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("statuses", typeof(System.Collections.Generic.ICollection<DocumentStatus>));
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            this.getInvoiceDocumentSimpleRecordsCaller.AddArg("onlyWithSupplier", typeof(bool));
            this.getLinkedOutgoingInvoiceIdByIncomingCaller = new RemoteMethodCaller("document", "getLinkedOutgoingInvoiceIdByIncoming");
            this.getLinkedOutgoingInvoiceIdByIncomingCaller.AddArg("incomingInvoiceId", typeof(System.Nullable<System.Guid>));
            this.getNewDocumentNumberCaller = new RemoteMethodCaller("document", "getNewDocumentNumber");
            this.getNewDocumentNumberCaller.AddArg("document", typeof(AbstractDocument));
            this.getNextDocumentNumberCaller = new RemoteMethodCaller("document", "getNextDocumentNumber");
            this.getNextDocumentNumberCaller.AddArg("documentType", typeof(DocumentType));
            this.getNextDocumentNumbersCaller = new RemoteMethodCaller("document", "getNextDocumentNumbers");
            this.getNextDocumentNumbersCaller.AddArg("documentType", typeof(DocumentType));
            // The int count follows documentType; both overloads and the registration keep this
            // order.
            this.getNextDocumentNumbersCaller.AddArg("documentCount", typeof(int));
            // No AddArg follows for this caller or the next, so their overloads send empty
            // argument arrays.
            this.getNumberingAutoIncrementValuesCaller = new RemoteMethodCaller("document", "getNumberingAutoIncrementValues");
            this.isAccountingOnlyInChainCaller = new RemoteMethodCaller("document", "isAccountingOnlyInChain");
            this.saveDocumentNumberWithValidationCaller = new RemoteMethodCaller("document", "saveDocumentNumberWithValidation");
            // The only argument is a StubDocument, not an AbstractDocument as in the save methods
            // below.
            this.saveDocumentNumberWithValidationCaller.AddArg("stubDocument", typeof(StubDocument));
            this.saveOrUpdateDocumentCaller = new RemoteMethodCaller("document", "saveOrUpdateDocument");
            this.saveOrUpdateDocumentCaller.AddArg("document", typeof(AbstractDocument));
            // The suppressWarnings collection comes second, after the document, for both save
            // callers.
            this.saveOrUpdateDocumentCaller.AddArg("suppressWarnings", typeof(System.Collections.Generic.ICollection<ValidationWarning>));
            this.saveOrUpdateDocumentWithValidationCaller = new RemoteMethodCaller("document", "saveOrUpdateDocumentWithValidation");
            this.saveOrUpdateDocumentWithValidationCaller.AddArg("document", typeof(AbstractDocument));
            this.saveOrUpdateDocumentWithValidationCaller.AddArg("suppressWarnings", typeof(System.Collections.Generic.ICollection<ValidationWarning>));
            this.saveOrUpdateNumberingSettingsCaller = new RemoteMethodCaller("document", "saveOrUpdateNumberingSettings");
            // Each settings element is wrapped in ByValue, and the overloads require the same
            // wrapped element type.
            this.saveOrUpdateNumberingSettingsCaller.AddArg("settings", typeof(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>>));
            this.setNumberingAutoIncrementValuesCaller = new RemoteMethodCaller("document", "setNumberingAutoIncrementValues");
            // Registered with a capitalised name, Values, which the overload parameters also use.
            this.setNumberingAutoIncrementValuesCaller.AddArg("Values", typeof(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>));
            this.unDeleteIncomingDocumentCaller = new RemoteMethodCaller("document", "unDeleteIncomingDocument");
            this.unDeleteIncomingDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.unDeleteIncomingDocumentCaller.AddArg("docType", typeof(DocumentType));
            this.undoProcessDocumentCaller = new RemoteMethodCaller("document", "undoProcessDocument");
            this.undoProcessDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            this.undoProcessDocumentCaller.AddArg("documentType", typeof(DocumentType));
            this.updateDefaultInvoiceAccountsCaller = new RemoteMethodCaller("document", "updateDefaultInvoiceAccounts");
            this.updateDefaultInvoiceAccountsCaller.AddArg("revenueAccount", typeof(Account));
            this.updateDefaultInvoiceAccountsCaller.AddArg("accountTo", typeof(Account));
            this.updateReportOfQualitySettingsCaller = new RemoteMethodCaller("document", "updateReportOfQualitySettings");
            this.updateReportOfQualitySettingsCaller.AddArg("setting", typeof(ReportOfQualitySettings));
            this.validateAutomaticNotProcessedDocumentsAbsenceCaller = new RemoteMethodCaller("document", "validateAutomaticNotProcessedDocumentsAbsence");
            // Only a starting date is registered; no end date or filter follows.
            this.validateAutomaticNotProcessedDocumentsAbsenceCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.validateDocumentNumberCaller = new RemoteMethodCaller("document", "validateDocumentNumber");
            this.validateDocumentNumberCaller.AddArg("document", typeof(AbstractDocument));
        }
        /// <summary>
        /// Passes documentId then docType to CreateCall and returns the IServiceMethodCall it
        /// builds, typed bool? so a null result can be represented.
        /// </summary>
        public IServiceMethodCall<bool?> DeleteIncomingDocument(Guid? documentId, DocumentType docType)
        {
            return this.deleteIncomingDocumentCaller.CreateCall<bool?>(new object[] {
                documentId,
                docType});
        }

        /// <summary>
        /// Sends the id collection then the store mapping. The result is typed object because this
        /// operation yields no meaningful value.
        /// </summary>
        public IServiceMethodCall<object> DuplicateAndProcessNontypedDocumentsByIds(ICollection<Guid> oldDocuments, Dictionary<Store, Store> storesMapping)
        {
            return this.duplicateAndProcessNontypedDocumentsByIdsCaller.CreateCall<object>(new object[] {
                oldDocuments,
                storesMapping});
        }

        /// <summary>
        /// Sends type before documentId to match the registration. The order differs from
        /// DeleteIncomingDocument, so the parameters must not be swapped.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> DuplicateDocument(DocumentType type, Guid? documentId)
        {
            return this.duplicateDocumentCaller.CreateCall<AbstractDocument>(new object[] {
                type,
                documentId});
        }

        /// <summary>
        /// Sends the date range and store set in registration order. Either date may be null, since
        /// both are Nullable&lt;DateTime&gt;.
        /// </summary>
        public IServiceMethodCall<bool> ExistUnprocessedSalesDocuments(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores)
        {
            return this.existUnprocessedSalesDocumentsCaller.CreateCall<bool>(new object[] {
                dateFrom,
                dateTo,
                stores});
        }

        /// <summary>
        /// Sends the session id collection as the single array element. The call object is typed
        /// for a collection of PartiallyProcessableDocument.
        /// </summary>
        public IServiceMethodCall<ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(ICollection<Guid> sessionIds)
        {
            return this.generateDocumentsForSessionsCaller.CreateCall<ICollection<PartiallyProcessableDocument>>(new object[] {
                sessionIds});
        }

        /// <summary>
        /// Wraps the single nullable id in a one-element array for CreateCall.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> GetAbstractDocument(Guid? id)
        {
            return this.getAbstractDocumentCaller.CreateCall<AbstractDocument>(new object[] {
                id});
        }

        /// <summary>
        /// The one-element array carries the whole id collection as a single argument, not one
        /// element per id.
        /// </summary>
        public IServiceMethodCall<ICollection<AbstractDocument>> GetAbstractDocuments(ICollection<Guid> documentIds)
        {
            return this.getAbstractDocumentsCaller.CreateCall<ICollection<AbstractDocument>>(new object[] {
                documentIds});
        }

        /// <summary>
        /// Sends the id collection and types the call for a Guid-to-string dictionary.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, string>> GetDeliveryAddresses(ICollection<Guid> outgoingInvoices)
        {
            return this.getDeliveryAddressesCaller.CreateCall<Dictionary<Guid, string>>(new object[] {
                outgoingInvoices});
        }

        /// <summary>
        /// Sends docType first and id second, matching the getDocument registration.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> GetDocument(DocumentType docType, Guid? id)
        {
            return this.getDocumentCaller.CreateCall<AbstractDocument>(new object[] {
                docType,
                id});
        }

        /// <summary>
        /// Sends one nullable document id and types the call for a Guid-to-decimal dictionary.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, decimal>> GetDocumentItemsCosts(Guid? documentId)
        {
            return this.getDocumentItemsCostsCaller.CreateCall<Dictionary<Guid, decimal>>(new object[] {
                documentId});
        }

        /// <summary>
        /// Sends the document id, then the PricingParameters object, in the registered order.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, PricingInfo>> GetDocumentItemsPricing(Guid? documentId, PricingParameters pricingParameters)
        {
            return this.getDocumentItemsPricingCaller.CreateCall<Dictionary<Guid, PricingInfo>>(new object[] {
                documentId,
                pricingParameters});
        }

        /// <summary>
        /// Sends the document id followed by the HashSet of item ids; the result is a flat List of
        /// StoreTransactionInfo.
        /// </summary>
        public IServiceMethodCall<List<StoreTransactionInfo>> GetDocumentTransactions(Guid? documentId, HashSet<Guid> documentItemIds)
        {
            return this.getDocumentTransactionsCaller.CreateCall<List<StoreTransactionInfo>>(new object[] {
                documentId,
                documentItemIds});
        }

        /// <summary>
        /// Sends the single DocumentType and then the id list.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocument>> GetDocuments(DocumentType docType, List<Guid> ids)
        {
            return this.getDocumentsCaller.CreateCall<List<AbstractDocument>>(new object[] {
                docType,
                ids});
        }

        /// <summary>
        /// Passes the collection as oldDocuments and types the call for AbstractStoreDocument
        /// elements.
        /// </summary>
        public IServiceMethodCall<ICollection<AbstractStoreDocument>> GetDocumentsByIds(ICollection<Guid> oldDocuments)
        {
            return this.getDocumentsByIdsCaller.CreateCall<ICollection<AbstractStoreDocument>>(new object[] {
                oldDocuments});
        }

        /// <summary>
        /// Sends the type list before the id list; the two lists travel as separate arguments.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocument>> GetDocumentsByTypeList(List<DocumentType> docTypes, List<Guid> ids)
        {
            return this.getDocumentsByTypeListCaller.CreateCall<List<AbstractDocument>>(new object[] {
                docTypes,
                ids});
        }

        /// <summary>
        /// Sends the whole type-to-ids dictionary as one argument and types the result as a
        /// dictionary with the same keys.
        /// </summary>
        public IServiceMethodCall<Dictionary<DocumentType, List<AbstractDocument>>> GetDocumentsByTypes(Dictionary<DocumentType, List<Guid>> typeIds)
        {
            return this.getDocumentsByTypesCaller.CreateCall<Dictionary<DocumentType, List<AbstractDocument>>>(new object[] {
                typeIds});
        }

        /// <summary>
        /// Sends the List of ids as documentsIds and types the result as a Guid-to-decimal
        /// dictionary.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, decimal>> GetDocumentsItemsCosts(List<Guid> documentsIds)
        {
            return this.getDocumentsItemsCostsCaller.CreateCall<Dictionary<Guid, decimal>>(new object[] {
                documentsIds});
        }

        /// <summary>
        /// Sends the id collection and types the result as an ICollection of Store.
        /// </summary>
        public IServiceMethodCall<ICollection<Store>> GetDocumentsStoresByIds(ICollection<Guid> documents)
        {
            return this.getDocumentsStoresByIdsCaller.CreateCall<ICollection<Store>>(new object[] {
                documents});
        }

        /// <summary>
        /// One collection of ids in, and transactions grouped by Guid out.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, List<StoreTransactionInfo>>> GetDocumentsTransactions(ICollection<Guid> documentIds)
        {
            return this.getDocumentsTransactionsCaller.CreateCall<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds});
        }

        /// <summary>
        /// Same argument and result shape as GetDocumentsTransactions, routed through its own
        /// caller and remote method.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(ICollection<Guid> documentIds)
        {
            return this.getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.CreateCall<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds});
        }

        /// <summary>
        /// Sends dateFrom, dateTo and docType in that order. Nulls in the dates pass through as
        /// null references.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType docType)
        {
            return this.getIncomingDocumentsRecordsCaller.CreateCall<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType});
        }

        /// <summary>
        /// Adds the department set as the fourth array element after the three values shared with
        /// GetIncomingDocumentsRecords.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(DateTime? dateFrom, DateTime? dateTo, DocumentType docType, HashSet<DepartmentEntity> departmentsSet)
        {
            return this.getIncomingDocumentsRecordsByDepartmentsCaller.CreateCall<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departmentsSet});
        }

        /// <summary>
        /// Sends docType before the id list, matching the registration.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, List<Guid> ids)
        {
            return this.getIncomingDocumentsRecordsByIdsCaller.CreateCall<List<AbstractDocumentListRecord>>(new object[] {
                docType,
                ids});
        }

        /// <summary>
        /// Six values in registration order. The bool flag is last, and the HashSet of types goes
        /// under the registered name docType.
        /// </summary>
        public IServiceMethodCall<Dictionary<DocumentType, List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(DateTime? dateFrom, DateTime? dateTo, HashSet<DocumentType> docType, HashSet<DepartmentEntity> departments, HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly)
        {
            return this.getIncomingDocumentsRecordsByParamsCaller.CreateCall<Dictionary<DocumentType, List<AbstractDocumentListRecord>>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departments,
                statuses,
                withAlcoholClassOnly});
        }

        /// <summary>
        /// Six values in registration order. Statuses precede departments here, and
        /// onlyWithSupplier is last.
        /// </summary>
        public IServiceMethodCall<List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType documentType, ICollection<DocumentStatus> statuses, HashSet<DepartmentEntity> departments, bool onlyWithSupplier)
        {
            return this.getInvoiceDocumentSimpleRecordsCaller.CreateCall<List<InvoiceDocumentSimpleListRecord>>(new object[] {
                dateFrom,
                dateTo,
                documentType,
                statuses,
                departments,
                onlyWithSupplier});
        }

        /// <summary>
        /// Sends the incoming id and types the call for a Guid? result.
        /// </summary>
        public IServiceMethodCall<Guid?> GetLinkedOutgoingInvoiceIdByIncoming(Guid? incomingInvoiceId)
        {
            return this.getLinkedOutgoingInvoiceIdByIncomingCaller.CreateCall<Guid?>(new object[] {
                incomingInvoiceId});
        }

        /// <summary>
        /// Sends the whole document object and types the call for a string result.
        /// </summary>
        public IServiceMethodCall<string> GetNewDocumentNumber(AbstractDocument document)
        {
            return this.getNewDocumentNumberCaller.CreateCall<string>(new object[] {
                document});
        }

        /// <summary>
        /// Sends only the DocumentType and types the call for a single string.
        /// </summary>
        public IServiceMethodCall<string> GetNextDocumentNumber(DocumentType documentType)
        {
            return this.getNextDocumentNumberCaller.CreateCall<string>(new object[] {
                documentType});
        }

        /// <summary>
        /// Sends the type then the int count. The call is typed for a List of string, one entry per
        /// requested number as the remote side supplies them.
        /// </summary>
        public IServiceMethodCall<List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount)
        {
            return this.getNextDocumentNumbersCaller.CreateCall<List<string>>(new object[] {
                documentType,
                documentCount});
        }

        /// <summary>
        /// An empty array is passed because no arguments are registered for this caller.
        /// </summary>
        public IServiceMethodCall<ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues()
        {
            return this.getNumberingAutoIncrementValuesCaller.CreateCall<ICollection<DocumentNumberingAutoincrementValues>>(new object[] {
            });
        }

        /// <summary>
        /// An empty array again; the call object is typed bool.
        /// </summary>
        public IServiceMethodCall<bool> IsAccountingOnlyInChain()
        {
            return this.isAccountingOnlyInChainCaller.CreateCall<bool>(new object[] {
            });
        }

        /// <summary>
        /// Sends the StubDocument and types the call for a DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument)
        {
            return this.saveDocumentNumberWithValidationCaller.CreateCall<DocumentValidationResult>(new object[] {
                stubDocument});
        }

        /// <summary>
        /// Sends the document and then the warning collection; the result is typed
        /// DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings)
        {
            return this.saveOrUpdateDocumentCaller.CreateCall<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings});
        }

        /// <summary>
        /// Same arguments as SaveOrUpdateDocument, but routed through the WithValidation caller.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings)
        {
            return this.saveOrUpdateDocumentWithValidationCaller.CreateCall<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings});
        }

        /// <summary>
        /// Sends the ByValue-wrapped settings collection and types the call as object, since there
        /// is no result value.
        /// </summary>
        public IServiceMethodCall<object> SaveOrUpdateNumberingSettings(ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings)
        {
            return this.saveOrUpdateNumberingSettingsCaller.CreateCall<object>(new object[] {
                settings});
        }

        /// <summary>
        /// Sends the Values collection as one argument and types the call as object.
        /// </summary>
        public IServiceMethodCall<object> SetNumberingAutoIncrementValues(ICollection<DocumentNumberingAutoincrementValues> Values)
        {
            return this.setNumberingAutoIncrementValuesCaller.CreateCall<object>(new object[] {
                Values});
        }

        /// <summary>
        /// Same argument order as DeleteIncomingDocument, but typed object rather than bool?.
        /// </summary>
        public IServiceMethodCall<object> UnDeleteIncomingDocument(Guid? documentId, DocumentType docType)
        {
            return this.unDeleteIncomingDocumentCaller.CreateCall<object>(new object[] {
                documentId,
                docType});
        }

        /// <summary>
        /// Sends documentId then documentType and types the call as object.
        /// </summary>
        public IServiceMethodCall<object> UndoProcessDocument(Guid? documentId, DocumentType documentType)
        {
            return this.undoProcessDocumentCaller.CreateCall<object>(new object[] {
                documentId,
                documentType});
        }

        /// <summary>
        /// Sends revenueAccount first and accountTo second; swapping them would register each
        /// account under the other's name.
        /// </summary>
        public IServiceMethodCall<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo)
        {
            return this.updateDefaultInvoiceAccountsCaller.CreateCall<object>(new object[] {
                revenueAccount,
                accountTo});
        }

        /// <summary>
        /// Sends the single settings object and types the call as object.
        /// </summary>
        public IServiceMethodCall<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting)
        {
            return this.updateReportOfQualitySettingsCaller.CreateCall<object>(new object[] {
                setting});
        }

        /// <summary>
        /// Sends only the starting date, which may be null, and types the call for a
        /// DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(DateTime? dateFrom)
        {
            return this.validateAutomaticNotProcessedDocumentsAbsenceCaller.CreateCall<DocumentValidationResult>(new object[] {
                dateFrom});
        }

        /// <summary>
        /// Sends the document and types the call for a DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document)
        {
            return this.validateDocumentNumberCaller.CreateCall<DocumentValidationResult>(new object[] {
                document});
        }

        /// <summary>
        /// Callback form. The public signature lists errorHandler before resultHandler, but
        /// CallAsync takes resultHandler first, and every callback overload here keeps that swap.
        /// </summary>
        public void DeleteIncomingDocument(Guid? documentId, DocumentType docType, AsyncErrorHandler errorHandler, Action<bool?> resultHandler)
        {
            this.deleteIncomingDocumentCaller.CallAsync<bool?>(new object[] {
                documentId,
                docType}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Uses the non-generic CallAsync with a plain Action, because this operation has no result
        /// to hand to the callback.
        /// </summary>
        public void DuplicateAndProcessNontypedDocumentsByIds(ICollection<Guid> oldDocuments, Dictionary<Store, Store> storesMapping, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.duplicateAndProcessNontypedDocumentsByIdsCaller.CallAsync(new object[] {
                oldDocuments,
                storesMapping}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends type before documentId; the AbstractDocument result goes to resultHandler.
        /// </summary>
        public void DuplicateDocument(DocumentType type, Guid? documentId, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            this.duplicateDocumentCaller.CallAsync<AbstractDocument>(new object[] {
                type,
                documentId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the date range and store set; the bool result goes to resultHandler, and failures
        /// go to errorHandler.
        /// </summary>
        public void ExistUnprocessedSalesDocuments(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.existUnprocessedSalesDocumentsCaller.CallAsync<bool>(new object[] {
                dateFrom,
                dateTo,
                stores}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the session ids; the resulting collection goes to resultHandler.
        /// </summary>
        public void GenerateDocumentsForSessions(ICollection<Guid> sessionIds, AsyncErrorHandler errorHandler, Action<ICollection<PartiallyProcessableDocument>> resultHandler)
        {
            this.generateDocumentsForSessionsCaller.CallAsync<ICollection<PartiallyProcessableDocument>>(new object[] {
                sessionIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the single nullable id; the AbstractDocument result is handed to resultHandler.
        /// </summary>
        public void GetAbstractDocument(Guid? id, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            this.getAbstractDocumentCaller.CallAsync<AbstractDocument>(new object[] {
                id}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the id collection as one argument; the resulting collection goes to resultHandler.
        /// </summary>
        public void GetAbstractDocuments(ICollection<Guid> documentIds, AsyncErrorHandler errorHandler, Action<ICollection<AbstractDocument>> resultHandler)
        {
            this.getAbstractDocumentsCaller.CallAsync<ICollection<AbstractDocument>>(new object[] {
                documentIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the id collection; resultHandler receives the Guid-to-string dictionary.
        /// </summary>
        public void GetDeliveryAddresses(ICollection<Guid> outgoingInvoices, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, string>> resultHandler)
        {
            this.getDeliveryAddressesCaller.CallAsync<Dictionary<Guid, string>>(new object[] {
                outgoingInvoices}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends docType then id, the same order as the other GetDocument overloads.
        /// </summary>
        public void GetDocument(DocumentType docType, Guid? id, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            this.getDocumentCaller.CallAsync<AbstractDocument>(new object[] {
                docType,
                id}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the document id; resultHandler receives the Guid-to-decimal dictionary.
        /// </summary>
        public void GetDocumentItemsCosts(Guid? documentId, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, decimal>> resultHandler)
        {
            this.getDocumentItemsCostsCaller.CallAsync<Dictionary<Guid, decimal>>(new object[] {
                documentId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the document id then PricingParameters, with handlers reordered for CallAsync.
        /// </summary>
        public void GetDocumentItemsPricing(Guid? documentId, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, PricingInfo>> resultHandler)
        {
            this.getDocumentItemsPricingCaller.CallAsync<Dictionary<Guid, PricingInfo>>(new object[] {
                documentId,
                pricingParameters}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the document id and item id set; resultHandler receives a flat list.
        /// </summary>
        public void GetDocumentTransactions(Guid? documentId, HashSet<Guid> documentItemIds, AsyncErrorHandler errorHandler, Action<List<StoreTransactionInfo>> resultHandler)
        {
            this.getDocumentTransactionsCaller.CallAsync<List<StoreTransactionInfo>>(new object[] {
                documentId,
                documentItemIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the type and the id list; resultHandler receives a List of AbstractDocument.
        /// </summary>
        public void GetDocuments(DocumentType docType, List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler)
        {
            this.getDocumentsCaller.CallAsync<List<AbstractDocument>>(new object[] {
                docType,
                ids}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the collection registered as oldDocuments; resultHandler receives
        /// AbstractStoreDocument elements.
        /// </summary>
        public void GetDocumentsByIds(ICollection<Guid> oldDocuments, AsyncErrorHandler errorHandler, Action<ICollection<AbstractStoreDocument>> resultHandler)
        {
            this.getDocumentsByIdsCaller.CallAsync<ICollection<AbstractStoreDocument>>(new object[] {
                oldDocuments}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the type list then the id list as separate arguments.
        /// </summary>
        public void GetDocumentsByTypeList(List<DocumentType> docTypes, List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler)
        {
            this.getDocumentsByTypeListCaller.CallAsync<List<AbstractDocument>>(new object[] {
                docTypes,
                ids}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the dictionary as one argument; resultHandler receives a dictionary grouped by
        /// DocumentType.
        /// </summary>
        public void GetDocumentsByTypes(Dictionary<DocumentType, List<Guid>> typeIds, AsyncErrorHandler errorHandler, Action<Dictionary<DocumentType, List<AbstractDocument>>> resultHandler)
        {
            this.getDocumentsByTypesCaller.CallAsync<Dictionary<DocumentType, List<AbstractDocument>>>(new object[] {
                typeIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the id list as documentsIds; resultHandler receives per-Guid decimal values.
        /// </summary>
        public void GetDocumentsItemsCosts(List<Guid> documentsIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, decimal>> resultHandler)
        {
            this.getDocumentsItemsCostsCaller.CallAsync<Dictionary<Guid, decimal>>(new object[] {
                documentsIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the id collection; resultHandler receives an ICollection of Store.
        /// </summary>
        public void GetDocumentsStoresByIds(ICollection<Guid> documents, AsyncErrorHandler errorHandler, Action<ICollection<Store>> resultHandler)
        {
            this.getDocumentsStoresByIdsCaller.CallAsync<ICollection<Store>>(new object[] {
                documents}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the id collection; resultHandler receives transaction lists keyed by Guid.
        /// </summary>
        public void GetDocumentsTransactions(ICollection<Guid> documentIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, List<StoreTransactionInfo>>> resultHandler)
        {
            this.getDocumentsTransactionsCaller.CallAsync<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Uses the same handler type as GetDocumentsTransactions but goes through the separate
        /// caller.
        /// </summary>
        public void GetDocumentsTransactionsWithoutTotalAmountsBefore(ICollection<Guid> documentIds, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, List<StoreTransactionInfo>>> resultHandler)
        {
            this.getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.CallAsync<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends dateFrom, dateTo and docType; resultHandler receives a List of
        /// AbstractDocumentListRecord.
        /// </summary>
        public void GetIncomingDocumentsRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType docType, AsyncErrorHandler errorHandler, Action<List<AbstractDocumentListRecord>> resultHandler)
        {
            this.getIncomingDocumentsRecordsCaller.CallAsync<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the three shared filter values followed by the department set.
        /// </summary>
        public void GetIncomingDocumentsRecordsByDepartments(DateTime? dateFrom, DateTime? dateTo, DocumentType docType, HashSet<DepartmentEntity> departmentsSet, AsyncErrorHandler errorHandler, Action<List<AbstractDocumentListRecord>> resultHandler)
        {
            this.getIncomingDocumentsRecordsByDepartmentsCaller.CallAsync<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departmentsSet}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends docType before the id list.
        /// </summary>
        public void GetIncomingDocumentsRecordsByIds(DocumentType docType, List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<AbstractDocumentListRecord>> resultHandler)
        {
            this.getIncomingDocumentsRecordsByIdsCaller.CallAsync<List<AbstractDocumentListRecord>>(new object[] {
                docType,
                ids}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends six filter values in registration order; resultHandler receives a dictionary
        /// grouped by DocumentType.
        /// </summary>
        public void GetIncomingDocumentsRecordsByParams(DateTime? dateFrom, DateTime? dateTo, HashSet<DocumentType> docType, HashSet<DepartmentEntity> departments, HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, AsyncErrorHandler errorHandler, Action<Dictionary<DocumentType, List<AbstractDocumentListRecord>>> resultHandler)
        {
            this.getIncomingDocumentsRecordsByParamsCaller.CallAsync<Dictionary<DocumentType, List<AbstractDocumentListRecord>>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departments,
                statuses,
                withAlcoholClassOnly}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends six values with statuses before departments; resultHandler receives simple invoice
        /// records.
        /// </summary>
        public void GetInvoiceDocumentSimpleRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType documentType, ICollection<DocumentStatus> statuses, HashSet<DepartmentEntity> departments, bool onlyWithSupplier, AsyncErrorHandler errorHandler, Action<List<InvoiceDocumentSimpleListRecord>> resultHandler)
        {
            this.getInvoiceDocumentSimpleRecordsCaller.CallAsync<List<InvoiceDocumentSimpleListRecord>>(new object[] {
                dateFrom,
                dateTo,
                documentType,
                statuses,
                departments,
                onlyWithSupplier}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the incoming id; resultHandler receives a Guid? that may be null.
        /// </summary>
        public void GetLinkedOutgoingInvoiceIdByIncoming(Guid? incomingInvoiceId, AsyncErrorHandler errorHandler, Action<Guid?> resultHandler)
        {
            this.getLinkedOutgoingInvoiceIdByIncomingCaller.CallAsync<Guid?>(new object[] {
                incomingInvoiceId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the whole document; resultHandler receives the string number.
        /// </summary>
        public void GetNewDocumentNumber(AbstractDocument document, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.getNewDocumentNumberCaller.CallAsync<string>(new object[] {
                document}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the DocumentType only; resultHandler receives a single string.
        /// </summary>
        public void GetNextDocumentNumber(DocumentType documentType, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            this.getNextDocumentNumberCaller.CallAsync<string>(new object[] {
                documentType}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the type then the count; resultHandler receives a List of string.
        /// </summary>
        public void GetNextDocumentNumbers(DocumentType documentType, int documentCount, AsyncErrorHandler errorHandler, Action<List<string>> resultHandler)
        {
            this.getNextDocumentNumbersCaller.CallAsync<List<string>>(new object[] {
                documentType,
                documentCount}, resultHandler, errorHandler);
        }

        /// <summary>
        /// No arguments are registered, so an empty array is passed with the two handlers.
        /// </summary>
        public void GetNumberingAutoIncrementValues(AsyncErrorHandler errorHandler, Action<ICollection<DocumentNumberingAutoincrementValues>> resultHandler)
        {
            this.getNumberingAutoIncrementValuesCaller.CallAsync<ICollection<DocumentNumberingAutoincrementValues>>(new object[] {
            }, resultHandler, errorHandler);
        }

        /// <summary>
        /// An empty argument array; resultHandler receives a bool.
        /// </summary>
        public void IsAccountingOnlyInChain(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.isAccountingOnlyInChainCaller.CallAsync<bool>(new object[] {
            }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the StubDocument; resultHandler receives a DocumentValidationResult.
        /// </summary>
        public void SaveDocumentNumberWithValidation(StubDocument stubDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            this.saveDocumentNumberWithValidationCaller.CallAsync<DocumentValidationResult>(new object[] {
                stubDocument}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the document then the warnings; resultHandler receives a DocumentValidationResult.
        /// </summary>
        public void SaveOrUpdateDocument(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            this.saveOrUpdateDocumentCaller.CallAsync<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Same shape as the SaveOrUpdateDocument callback overload, but bound to the
        /// WithValidation remote method.
        /// </summary>
        public void SaveOrUpdateDocumentWithValidation(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            this.saveOrUpdateDocumentWithValidationCaller.CallAsync<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Non-generic CallAsync with a plain Action, because the settings save yields no value.
        /// </summary>
        public void SaveOrUpdateNumberingSettings(ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveOrUpdateNumberingSettingsCaller.CallAsync(new object[] {
                settings}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Non-generic CallAsync; resultHandler is only signalled, with no data.
        /// </summary>
        public void SetNumberingAutoIncrementValues(ICollection<DocumentNumberingAutoincrementValues> Values, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setNumberingAutoIncrementValuesCaller.CallAsync(new object[] {
                Values}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Non-generic CallAsync, unlike the callback DeleteIncomingDocument, which delivers a
        /// bool?.
        /// </summary>
        public void UnDeleteIncomingDocument(Guid? documentId, DocumentType docType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.unDeleteIncomingDocumentCaller.CallAsync(new object[] {
                documentId,
                docType}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends documentId then documentType; resultHandler takes no arguments.
        /// </summary>
        public void UndoProcessDocument(Guid? documentId, DocumentType documentType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.undoProcessDocumentCaller.CallAsync(new object[] {
                documentId,
                documentType}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends revenueAccount then accountTo; resultHandler takes no arguments.
        /// </summary>
        public void UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateDefaultInvoiceAccountsCaller.CallAsync(new object[] {
                revenueAccount,
                accountTo}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the settings object through non-generic CallAsync.
        /// </summary>
        public void UpdateReportOfQualitySettings(ReportOfQualitySettings setting, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateReportOfQualitySettingsCaller.CallAsync(new object[] {
                setting}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends only the starting date; resultHandler receives a DocumentValidationResult.
        /// </summary>
        public void ValidateAutomaticNotProcessedDocumentsAbsence(DateTime? dateFrom, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            this.validateAutomaticNotProcessedDocumentsAbsenceCaller.CallAsync<DocumentValidationResult>(new object[] {
                dateFrom}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends the document; resultHandler receives a DocumentValidationResult.
        /// </summary>
        public void ValidateDocumentNumber(AbstractDocument document, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            this.validateDocumentNumberCaller.CallAsync<DocumentValidationResult>(new object[] {
                document}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form. asyncState is passed to Call as it stands, and an omitted requestTimeout
        /// defaults to null. The arguments follow the same documentId, docType order as the other
        /// overloads.
        /// </summary>
        public System.Threading.Tasks.Task<bool?> DeleteIncomingDocument(Guid? documentId, DocumentType docType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.deleteIncomingDocumentCaller.Call<bool?>(new object[] {
                documentId,
                docType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Typed Task&lt;object&gt;, because this operation has no meaningful result.
        /// </summary>
        public System.Threading.Tasks.Task<object> DuplicateAndProcessNontypedDocumentsByIds(ICollection<Guid> oldDocuments, Dictionary<Store, Store> storesMapping, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.duplicateAndProcessNontypedDocumentsByIdsCaller.Call<object>(new object[] {
                oldDocuments,
                storesMapping}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends type before documentId, with asyncState and the optional timeout after the array.
        /// </summary>
        public System.Threading.Tasks.Task<AbstractDocument> DuplicateDocument(DocumentType type, Guid? documentId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.duplicateDocumentCaller.Call<AbstractDocument>(new object[] {
                type,
                documentId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the date range and store set; the Task yields a non-nullable bool.
        /// </summary>
        public System.Threading.Tasks.Task<bool> ExistUnprocessedSalesDocuments(DateTime? dateFrom, DateTime? dateTo, HashSet<Store> stores, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.existUnprocessedSalesDocumentsCaller.Call<bool>(new object[] {
                dateFrom,
                dateTo,
                stores}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the session ids; the Task yields a collection of PartiallyProcessableDocument.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(ICollection<Guid> sessionIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.generateDocumentsForSessionsCaller.Call<ICollection<PartiallyProcessableDocument>>(new object[] {
                sessionIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the single nullable id; the Task yields an AbstractDocument.
        /// </summary>
        public System.Threading.Tasks.Task<AbstractDocument> GetAbstractDocument(Guid? id, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAbstractDocumentCaller.Call<AbstractDocument>(new object[] {
                id}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the id collection as one argument.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<AbstractDocument>> GetAbstractDocuments(ICollection<Guid> documentIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getAbstractDocumentsCaller.Call<ICollection<AbstractDocument>>(new object[] {
                documentIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the id collection; the Task yields a Guid-to-string dictionary.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, string>> GetDeliveryAddresses(ICollection<Guid> outgoingInvoices, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDeliveryAddressesCaller.Call<Dictionary<Guid, string>>(new object[] {
                outgoingInvoices}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends docType then id, matching the registration.
        /// </summary>
        public System.Threading.Tasks.Task<AbstractDocument> GetDocument(DocumentType docType, Guid? id, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentCaller.Call<AbstractDocument>(new object[] {
                docType,
                id}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends one document id; the Task yields a Guid-to-decimal dictionary.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, decimal>> GetDocumentItemsCosts(Guid? documentId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentItemsCostsCaller.Call<Dictionary<Guid, decimal>>(new object[] {
                documentId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the document id followed by PricingParameters.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, PricingInfo>> GetDocumentItemsPricing(Guid? documentId, PricingParameters pricingParameters, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentItemsPricingCaller.Call<Dictionary<Guid, PricingInfo>>(new object[] {
                documentId,
                pricingParameters}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the document id and item id set; the Task yields a flat list.
        /// </summary>
        public System.Threading.Tasks.Task<List<StoreTransactionInfo>> GetDocumentTransactions(Guid? documentId, HashSet<Guid> documentItemIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentTransactionsCaller.Call<List<StoreTransactionInfo>>(new object[] {
                documentId,
                documentItemIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the type and the id list.
        /// </summary>
        public System.Threading.Tasks.Task<List<AbstractDocument>> GetDocuments(DocumentType docType, List<Guid> ids, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsCaller.Call<List<AbstractDocument>>(new object[] {
                docType,
                ids}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the collection under the registered name oldDocuments.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<AbstractStoreDocument>> GetDocumentsByIds(ICollection<Guid> oldDocuments, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsByIdsCaller.Call<ICollection<AbstractStoreDocument>>(new object[] {
                oldDocuments}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the type list and the id list as two arguments.
        /// </summary>
        public System.Threading.Tasks.Task<List<AbstractDocument>> GetDocumentsByTypeList(List<DocumentType> docTypes, List<Guid> ids, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsByTypeListCaller.Call<List<AbstractDocument>>(new object[] {
                docTypes,
                ids}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the dictionary as one argument; the Task yields a dictionary keyed by
        /// DocumentType.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<DocumentType, List<AbstractDocument>>> GetDocumentsByTypes(Dictionary<DocumentType, List<Guid>> typeIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsByTypesCaller.Call<Dictionary<DocumentType, List<AbstractDocument>>>(new object[] {
                typeIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the id list registered as documentsIds.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, decimal>> GetDocumentsItemsCosts(List<Guid> documentsIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsItemsCostsCaller.Call<Dictionary<Guid, decimal>>(new object[] {
                documentsIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the id collection; the Task yields an ICollection of Store.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<Store>> GetDocumentsStoresByIds(ICollection<Guid> documents, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsStoresByIdsCaller.Call<ICollection<Store>>(new object[] {
                documents}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the id collection; the Task yields transactions keyed by Guid.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, List<StoreTransactionInfo>>> GetDocumentsTransactions(ICollection<Guid> documentIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsTransactionsCaller.Call<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Same shape as GetDocumentsTransactions, but routed through its own caller.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<Guid, List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(ICollection<Guid> documentIds, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.Call<Dictionary<Guid, List<StoreTransactionInfo>>>(new object[] {
                documentIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the date range then docType.
        /// </summary>
        public System.Threading.Tasks.Task<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType docType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getIncomingDocumentsRecordsCaller.Call<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the shared three filter values plus the department set.
        /// </summary>
        public System.Threading.Tasks.Task<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(DateTime? dateFrom, DateTime? dateTo, DocumentType docType, HashSet<DepartmentEntity> departmentsSet, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getIncomingDocumentsRecordsByDepartmentsCaller.Call<List<AbstractDocumentListRecord>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departmentsSet}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends docType before the id list.
        /// </summary>
        public System.Threading.Tasks.Task<List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, List<Guid> ids, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getIncomingDocumentsRecordsByIdsCaller.Call<List<AbstractDocumentListRecord>>(new object[] {
                docType,
                ids}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Six values in registration order, ending with withAlcoholClassOnly.
        /// </summary>
        public System.Threading.Tasks.Task<Dictionary<DocumentType, List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(DateTime? dateFrom, DateTime? dateTo, HashSet<DocumentType> docType, HashSet<DepartmentEntity> departments, HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getIncomingDocumentsRecordsByParamsCaller.Call<Dictionary<DocumentType, List<AbstractDocumentListRecord>>>(new object[] {
                dateFrom,
                dateTo,
                docType,
                departments,
                statuses,
                withAlcoholClassOnly}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Six values with statuses before departments and onlyWithSupplier last.
        /// </summary>
        public System.Threading.Tasks.Task<List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(DateTime? dateFrom, DateTime? dateTo, DocumentType documentType, ICollection<DocumentStatus> statuses, HashSet<DepartmentEntity> departments, bool onlyWithSupplier, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getInvoiceDocumentSimpleRecordsCaller.Call<List<InvoiceDocumentSimpleListRecord>>(new object[] {
                dateFrom,
                dateTo,
                documentType,
                statuses,
                departments,
                onlyWithSupplier}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task yields a Guid?, which may be null.
        /// </summary>
        public System.Threading.Tasks.Task<Guid?> GetLinkedOutgoingInvoiceIdByIncoming(Guid? incomingInvoiceId, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getLinkedOutgoingInvoiceIdByIncomingCaller.Call<Guid?>(new object[] {
                incomingInvoiceId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the whole document; the Task yields a string.
        /// </summary>
        public System.Threading.Tasks.Task<string> GetNewDocumentNumber(AbstractDocument document, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getNewDocumentNumberCaller.Call<string>(new object[] {
                document}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the DocumentType; the Task yields a single string.
        /// </summary>
        public System.Threading.Tasks.Task<string> GetNextDocumentNumber(DocumentType documentType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getNextDocumentNumberCaller.Call<string>(new object[] {
                documentType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the type then the int count; the Task yields a List of string.
        /// </summary>
        public System.Threading.Tasks.Task<List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getNextDocumentNumbersCaller.Call<List<string>>(new object[] {
                documentType,
                documentCount}, asyncState, requestTimeout);
        }

        /// <summary>
        /// An empty argument array is passed ahead of asyncState and the timeout.
        /// </summary>
        public System.Threading.Tasks.Task<ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues(object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.getNumberingAutoIncrementValuesCaller.Call<ICollection<DocumentNumberingAutoincrementValues>>(new object[] {
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// An empty argument array; the Task yields a bool.
        /// </summary>
        public System.Threading.Tasks.Task<bool> IsAccountingOnlyInChain(object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.isAccountingOnlyInChainCaller.Call<bool>(new object[] {
            }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the StubDocument; the Task yields a DocumentValidationResult.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.saveDocumentNumberWithValidationCaller.Call<DocumentValidationResult>(new object[] {
                stubDocument}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the document then the warning collection.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.saveOrUpdateDocumentCaller.Call<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Same arguments as SaveOrUpdateDocument, but routed through the WithValidation caller.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, ICollection<ValidationWarning> suppressWarnings, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.saveOrUpdateDocumentWithValidationCaller.Call<DocumentValidationResult>(new object[] {
                document,
                suppressWarnings}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the ByValue-wrapped settings; typed Task&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> SaveOrUpdateNumberingSettings(ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.saveOrUpdateNumberingSettingsCaller.Call<object>(new object[] {
                settings}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the Values collection; typed Task&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> SetNumberingAutoIncrementValues(ICollection<DocumentNumberingAutoincrementValues> Values, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.setNumberingAutoIncrementValuesCaller.Call<object>(new object[] {
                Values}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Typed Task&lt;object&gt;, whereas the Task form of DeleteIncomingDocument yields bool?.
        /// </summary>
        public System.Threading.Tasks.Task<object> UnDeleteIncomingDocument(Guid? documentId, DocumentType docType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.unDeleteIncomingDocumentCaller.Call<object>(new object[] {
                documentId,
                docType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends documentId then documentType; typed Task&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> UndoProcessDocument(Guid? documentId, DocumentType documentType, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.undoProcessDocumentCaller.Call<object>(new object[] {
                documentId,
                documentType}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends revenueAccount then accountTo; typed Task&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateDefaultInvoiceAccountsCaller.Call<object>(new object[] {
                revenueAccount,
                accountTo}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the settings object; typed Task&lt;object&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.updateReportOfQualitySettingsCaller.Call<object>(new object[] {
                setting}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends only the starting date; the Task yields a DocumentValidationResult.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(DateTime? dateFrom, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.validateAutomaticNotProcessedDocumentsAbsenceCaller.Call<DocumentValidationResult>(new object[] {
                dateFrom}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the document; the Task yields a DocumentValidationResult.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document, object asyncState, TimeSpan? requestTimeout = default)
        {
            return this.validateDocumentNumberCaller.Call<DocumentValidationResult>(new object[] {
                document}, asyncState, requestTimeout);
        }
    }
}
