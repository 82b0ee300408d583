/*
 * Client-side proxy for the operations of a remote service registered under the name
 * "DocumentService". The constructor builds one RemoteMethodCaller per operation. Each caller
 * records the remote method name and the name and declared type of each argument, in order, and is
 * kept in a readonly field. Every operation then has three public forms that share that one
 * caller: an IServiceMethodCall<T> form built by CreateCall, a void form that hands result and
 * error callbacks to CallAsync, and a Task<T> form built by Call with an async state and an
 * optional timeout. Each form packs its arguments into an object array whose order must match the
 * AddArg order for that caller.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Data.V3;
using Brarovo.Framework;
using Brarovo.Framework.Common.MethodCalls;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
    /// <summary>
    /// Implements IDocumentService by delegation alone. It keeps no state besides the caller fields
    /// and does no checking, caching or conversion of its own. Null, empty and failing input all
    /// pass straight through to RemoteMethodCaller and the remote side, so any rule about such
    /// input lives there, not here.
    /// </summary>
    internal class DocumentService : IDocumentService
    {
        /// <summary>
        /// Each caller field is assigned exactly once, in the constructor, and then read by all
        /// three forms of its operation. A change to a registration, such as a renamed argument or
        /// a changed type, therefore affects the IServiceMethodCall, callback and Task forms alike.
        /// </summary>
        private readonly RemoteMethodCaller deleteIncomingDocumentCaller;
        /// <summary>
        /// Registered with an ICollection&lt;Guid&gt; and a Dictionary&lt;Store, Store&gt;. The
        /// operation has no typed result, so its forms use CreateCall&lt;object&gt;, the
        /// non-generic CallAsync with a plain Action, and Call&lt;object&gt;.
        /// </summary>
        private readonly RemoteMethodCaller duplicateAndProcessNontypedDocumentsByIdsCaller;
        private readonly RemoteMethodCaller duplicateDocumentCaller;
        /// <summary>
        /// Takes a nullable date pair and a HashSet&lt;Store&gt;, and its result is read as a plain
        /// bool rather than bool?, unlike deleteIncomingDocumentCaller whose result type is
        /// nullable.
        /// </summary>
        private readonly RemoteMethodCaller existUnprocessedSalesDocumentsCaller;
        private readonly RemoteMethodCaller generateDocumentsForSessionsCaller;
        private readonly RemoteMethodCaller getAbstractDocumentCaller;
        private readonly RemoteMethodCaller getAbstractDocumentsCaller;
        private readonly RemoteMethodCaller getDeliveryAddressesCaller;
        private readonly RemoteMethodCaller getDocumentCaller;
        private readonly RemoteMethodCaller getDocumentItemsCostsCaller;
        private readonly RemoteMethodCaller getDocumentItemsPricingCaller;
        /// <summary>
        /// Sends a single nullable document id together with a HashSet&lt;Guid&gt; and reads back
        /// one flat List&lt;StoreTransactionInfo&gt;. The plural getDocumentsTransactionsCaller
        /// instead returns a dictionary of such lists.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentTransactionsCaller;
        private readonly RemoteMethodCaller getDocumentsCaller;
        private readonly RemoteMethodCaller getDocumentsByIdsCaller;
        private readonly RemoteMethodCaller getDocumentsByTypeListCaller;
        private readonly RemoteMethodCaller getDocumentsByTypesCaller;
        /// <summary>
        /// Takes a List&lt;Guid&gt; where most other multi-id callers take an
        /// ICollection&lt;Guid&gt;. The registered type follows each method's declared parameter
        /// type exactly, so the two kinds should not be swapped.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsItemsCostsCaller;
        private readonly RemoteMethodCaller getDocumentsStoresByIdsCaller;
        /// <summary>
        /// Same argument shape as getDocumentsTransactionsWithoutTotalAmountsBeforeCaller, a single
        /// ICollection&lt;Guid&gt; named documentIds, and the same dictionary result type.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsTransactionsCaller;
        /// <summary>
        /// Only the remote method name string distinguishes this caller from
        /// getDocumentsTransactionsCaller. Using the wrong field would still compile and would send
        /// the same arguments to the other operation.
        /// </summary>
        private readonly RemoteMethodCaller getDocumentsTransactionsWithoutTotalAmountsBeforeCaller;
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsCaller;
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByDepartmentsCaller;
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByIdsCaller;
        /// <summary>
        /// Carries the widest argument list here, six values: two nullable dates, three hash sets
        /// and a bool. All six must be sent in the registered order.
        /// </summary>
        private readonly RemoteMethodCaller getIncomingDocumentsRecordsByParamsCaller;
        private readonly RemoteMethodCaller getInvoiceDocumentSimpleRecordsCaller;
        private readonly RemoteMethodCaller getLinkedOutgoingInvoiceIdByIncomingCaller;
        /// <summary>
        /// Of the three numbering callers, this one takes a whole AbstractDocument.
        /// getNextDocumentNumberCaller takes only a DocumentType, and getNextDocumentNumbersCaller
        /// adds an int count and returns a list of strings.
        /// </summary>
        private readonly RemoteMethodCaller getNewDocumentNumberCaller;
        private readonly RemoteMethodCaller getNextDocumentNumberCaller;
        private readonly RemoteMethodCaller getNextDocumentNumbersCaller;
        /// <summary>
        /// Registered with no arguments. Its forms therefore send an empty object array rather than
        /// null.
        /// </summary>
        private readonly RemoteMethodCaller getNumberingAutoIncrementValuesCaller;
        /// <summary>
        /// Also registered without arguments, and its result is read as a plain bool.
        /// </summary>
        private readonly RemoteMethodCaller isAccountingOnlyInChainCaller;
        private readonly RemoteMethodCaller saveDocumentNumberWithValidationCaller;
        /// <summary>
        /// Unlike the two save-or-update callers, this one takes a single StubDocument instead of
        /// an AbstractDocument with a warnings collection. All three, however, return
        /// DocumentValidationResult.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateDocumentCaller;
        /// <summary>
        /// Registered with exactly the same argument names, types and order as
        /// saveOrUpdateDocumentCaller. Only the remote method name differs, so picking the wrong
        /// field would go unnoticed at compile time.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateDocumentWithValidationCaller;
        private readonly RemoteMethodCaller saveOrUpdateNumberingSettingsCaller;
        private readonly RemoteMethodCaller setNumberingAutoIncrementValuesCaller;
        private readonly RemoteMethodCaller unDeleteIncomingDocumentCaller;
        private readonly RemoteMethodCaller undoProcessDocumentCaller;
        private readonly RemoteMethodCaller updateDefaultInvoiceAccountsCaller;
        private readonly RemoteMethodCaller updateReportOfQualitySettingsCaller;
        /// <summary>
        /// Takes one nullable DateTime and returns DocumentValidationResult, the same result type
        /// as the number and save validations.
        /// </summary>
        private readonly RemoteMethodCaller validateAutomaticNotProcessedDocumentsAbsenceCaller;
        private readonly RemoteMethodCaller validateDocumentNumberCaller;

        /// <summary>
        /// Creates every caller up front, so all later calls reuse ready descriptors and no method
        /// here allocates a caller. Each caller names the same service, "DocumentService", and a
        /// method name in lower camel case. Both are plain strings, so nothing here checks them
        /// against the remote side.
        /// </summary>
        internal DocumentService()
        {
            // Argument order for this operation is documentId first, then docType. The three
            // public forms send values in exactly this order.
            deleteIncomingDocumentCaller = new RemoteMethodCaller("DocumentService", "deleteIncomingDocument");
            deleteIncomingDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            deleteIncomingDocumentCaller.AddArg("docType", typeof(DocumentType));
            // Neither argument is a nullable value type here: both are reference-typed
            // collections.
            duplicateAndProcessNontypedDocumentsByIdsCaller = new RemoteMethodCaller("DocumentService", "duplicateAndProcessNontypedDocumentsByIds");
            duplicateAndProcessNontypedDocumentsByIdsCaller.AddArg("oldDocuments", typeof(System.Collections.Generic.ICollection<System.Guid>));
            duplicateAndProcessNontypedDocumentsByIdsCaller.AddArg("storesMapping", typeof(System.Collections.Generic.Dictionary<Store, Store>));
            // This caller registers the type first and the id second, the reverse of
            // deleteIncomingDocument. Argument order therefore differs from one operation to
            // another and has to be read from each caller's own registration.
            duplicateDocumentCaller = new RemoteMethodCaller("DocumentService", "duplicateDocument");
            duplicateDocumentCaller.AddArg("type", typeof(DocumentType));
            duplicateDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            // Both date bounds are registered as Nullable<DateTime>, so either bound can be sent
            // as null. What a null bound means is decided remotely.
            existUnprocessedSalesDocumentsCaller = new RemoteMethodCaller("DocumentService", "existUnprocessedSalesDocuments");
            existUnprocessedSalesDocumentsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            existUnprocessedSalesDocumentsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            existUnprocessedSalesDocumentsCaller.AddArg("stores", typeof(System.Collections.Generic.HashSet<Store>));
            // Takes one collection of Guids; the result type is declared later, when each form
            // supplies it.
            generateDocumentsForSessionsCaller = new RemoteMethodCaller("DocumentService", "generateDocumentsForSessions");
            generateDocumentsForSessionsCaller.AddArg("sessionIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // The single-id lookup registers one argument, id. getAbstractDocumentsCaller right
            // after it takes a collection named documentIds instead.
            getAbstractDocumentCaller = new RemoteMethodCaller("DocumentService", "getAbstractDocument");
            getAbstractDocumentCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
            getAbstractDocumentsCaller = new RemoteMethodCaller("DocumentService", "getAbstractDocuments");
            getAbstractDocumentsCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            getDeliveryAddressesCaller = new RemoteMethodCaller("DocumentService", "getDeliveryAddresses");
            getDeliveryAddressesCaller.AddArg("outgoingInvoices", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // Same two values as duplicateDocument, a DocumentType and a nullable Guid, registered
            // under the names docType and id.
            getDocumentCaller = new RemoteMethodCaller("DocumentService", "getDocument");
            getDocumentCaller.AddArg("docType", typeof(DocumentType));
            getDocumentCaller.AddArg("id", typeof(System.Nullable<System.Guid>));
            getDocumentItemsCostsCaller = new RemoteMethodCaller("DocumentService", "getDocumentItemsCosts");
            getDocumentItemsCostsCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            // Adds a PricingParameters object after the document id. The pricing forms must
            // therefore pass the id first.
            getDocumentItemsPricingCaller = new RemoteMethodCaller("DocumentService", "getDocumentItemsPricing");
            getDocumentItemsPricingCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            getDocumentItemsPricingCaller.AddArg("pricingParameters", typeof(PricingParameters));
            // The second argument is a HashSet<Guid> of item ids, sent as a set rather than as a
            // list or collection.
            getDocumentTransactionsCaller = new RemoteMethodCaller("DocumentService", "getDocumentTransactions");
            getDocumentTransactionsCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            getDocumentTransactionsCaller.AddArg("documentItemIds", typeof(System.Collections.Generic.HashSet<System.Guid>));
            // getDocuments puts a single DocumentType before a List<Guid>, while
            // getDocumentsByTypeList puts a List<DocumentType> first. The two registrations must
            // not be confused even though both end with an argument named ids.
            getDocumentsCaller = new RemoteMethodCaller("DocumentService", "getDocuments");
            getDocumentsCaller.AddArg("docType", typeof(DocumentType));
            getDocumentsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            getDocumentsByIdsCaller = new RemoteMethodCaller("DocumentService", "getDocumentsByIds");
            getDocumentsByIdsCaller.AddArg("oldDocuments", typeof(System.Collections.Generic.ICollection<System.Guid>));
            getDocumentsByTypeListCaller = new RemoteMethodCaller("DocumentService", "getDocumentsByTypeList");
            getDocumentsByTypeListCaller.AddArg("docTypes", typeof(System.Collections.Generic.List<DocumentType>));
            getDocumentsByTypeListCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            // A single argument whose type is a nested generic: a dictionary from DocumentType to
            // a list of Guids. The matching result is a dictionary keyed by DocumentType as well.
            getDocumentsByTypesCaller = new RemoteMethodCaller("DocumentService", "getDocumentsByTypes");
            getDocumentsByTypesCaller.AddArg("typeIds", typeof(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>>));
            getDocumentsItemsCostsCaller = new RemoteMethodCaller("DocumentService", "getDocumentsItemsCosts");
            getDocumentsItemsCostsCaller.AddArg("documentsIds", typeof(System.Collections.Generic.List<System.Guid>));
            // The argument is named documents even though its values are Guids.
            getDocumentsStoresByIdsCaller = new RemoteMethodCaller("DocumentService", "getDocumentsStoresByIds");
            getDocumentsStoresByIdsCaller.AddArg("documents", typeof(System.Collections.Generic.ICollection<System.Guid>));
            getDocumentsTransactionsCaller = new RemoteMethodCaller("DocumentService", "getDocumentsTransactions");
            getDocumentsTransactionsCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // The remote method name repeats the field name with the trailing Caller removed, the
            // pattern every registration here follows.
            getDocumentsTransactionsWithoutTotalAmountsBeforeCaller = new RemoteMethodCaller("DocumentService", "getDocumentsTransactionsWithoutTotalAmountsBefore");
            getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.AddArg("documentIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // The three record callers starting here share dateFrom, dateTo and docType as their
            // first three arguments. The departments variant adds a fourth argument, a
            // HashSet<DepartmentEntity>.
            getIncomingDocumentsRecordsCaller = new RemoteMethodCaller("DocumentService", "getIncomingDocumentsRecords");
            getIncomingDocumentsRecordsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsCaller.AddArg("docType", typeof(DocumentType));
            getIncomingDocumentsRecordsByDepartmentsCaller = new RemoteMethodCaller("DocumentService", "getIncomingDocumentsRecordsByDepartments");
            getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("docType", typeof(DocumentType));
            getIncomingDocumentsRecordsByDepartmentsCaller.AddArg("departmentsSet", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            // The by-ids variant drops the dates and sends docType then a List<Guid>.
            getIncomingDocumentsRecordsByIdsCaller = new RemoteMethodCaller("DocumentService", "getIncomingDocumentsRecordsByIds");
            getIncomingDocumentsRecordsByIdsCaller.AddArg("docType", typeof(DocumentType));
            getIncomingDocumentsRecordsByIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<System.Guid>));
            // Here the argument registered as docType is a HashSet<DocumentType>, not a single
            // type. Statuses travel as a HashSet<DocumentStatus>, followed last by a bool.
            getIncomingDocumentsRecordsByParamsCaller = new RemoteMethodCaller("DocumentService", "getIncomingDocumentsRecordsByParams");
            getIncomingDocumentsRecordsByParamsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsByParamsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            getIncomingDocumentsRecordsByParamsCaller.AddArg("docType", typeof(System.Collections.Generic.HashSet<DocumentType>));
            getIncomingDocumentsRecordsByParamsCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            getIncomingDocumentsRecordsByParamsCaller.AddArg("statuses", typeof(System.Collections.Generic.HashSet<DocumentStatus>));
            getIncomingDocumentsRecordsByParamsCaller.AddArg("withAlcoholClassOnly", typeof(bool));
            // statuses is registered as ICollection<DocumentStatus> here but as
            // HashSet<DocumentStatus> in the by-params caller above. Each registration matches its
            // own method's declared parameter type.
            getInvoiceDocumentSimpleRecordsCaller = new RemoteMethodCaller("DocumentService", "getInvoiceDocumentSimpleRecords");
            getInvoiceDocumentSimpleRecordsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            getInvoiceDocumentSimpleRecordsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            getInvoiceDocumentSimpleRecordsCaller.AddArg("documentType", typeof(DocumentType));
            getInvoiceDocumentSimpleRecordsCaller.AddArg("statuses", typeof(System.Collections.Generic.ICollection<DocumentStatus>));
            getInvoiceDocumentSimpleRecordsCaller.AddArg("departments", typeof(System.Collections.Generic.HashSet<DepartmentEntity>));
            getInvoiceDocumentSimpleRecordsCaller.AddArg("onlyWithSupplier", typeof(bool));
            // Both the argument and the result are nullable Guids.
            getLinkedOutgoingInvoiceIdByIncomingCaller = new RemoteMethodCaller("DocumentService", "getLinkedOutgoingInvoiceIdByIncoming");
            getLinkedOutgoingInvoiceIdByIncomingCaller.AddArg("incomingInvoiceId", typeof(System.Nullable<System.Guid>));
            // The whole document object is sent to obtain a number, rather than only its type.
            getNewDocumentNumberCaller = new RemoteMethodCaller("DocumentService", "getNewDocumentNumber");
            getNewDocumentNumberCaller.AddArg("document", typeof(AbstractDocument));
            getNextDocumentNumberCaller = new RemoteMethodCaller("DocumentService", "getNextDocumentNumber");
            getNextDocumentNumberCaller.AddArg("documentType", typeof(DocumentType));
            // documentCount is a plain int, registered after documentType.
            getNextDocumentNumbersCaller = new RemoteMethodCaller("DocumentService", "getNextDocumentNumbers");
            getNextDocumentNumbersCaller.AddArg("documentType", typeof(DocumentType));
            getNextDocumentNumbersCaller.AddArg("documentCount", typeof(int));
            // No AddArg follows this caller or the next one, so both operations take no arguments.
            getNumberingAutoIncrementValuesCaller = new RemoteMethodCaller("DocumentService", "getNumberingAutoIncrementValues");
            isAccountingOnlyInChainCaller = new RemoteMethodCaller("DocumentService", "isAccountingOnlyInChain");
            saveDocumentNumberWithValidationCaller = new RemoteMethodCaller("DocumentService", "saveDocumentNumberWithValidation");
            saveDocumentNumberWithValidationCaller.AddArg("stubDocument", typeof(StubDocument));
            // The same two-argument shape is registered for saveOrUpdateDocument and
            // saveOrUpdateDocumentWithValidation: an AbstractDocument followed by an
            // ICollection<ValidationWarning> named suppressWarnings.
            saveOrUpdateDocumentCaller = new RemoteMethodCaller("DocumentService", "saveOrUpdateDocument");
            saveOrUpdateDocumentCaller.AddArg("document", typeof(AbstractDocument));
            saveOrUpdateDocumentCaller.AddArg("suppressWarnings", typeof(System.Collections.Generic.ICollection<ValidationWarning>));
            saveOrUpdateDocumentWithValidationCaller = new RemoteMethodCaller("DocumentService", "saveOrUpdateDocumentWithValidation");
            saveOrUpdateDocumentWithValidationCaller.AddArg("document", typeof(AbstractDocument));
            saveOrUpdateDocumentWithValidationCaller.AddArg("suppressWarnings", typeof(System.Collections.Generic.ICollection<ValidationWarning>));
            saveOrUpdateNumberingSettingsCaller = new RemoteMethodCaller("DocumentService", "saveOrUpdateNumberingSettings");
            // Each setting is wrapped in ByValue<> from Brarovo.Framework.Data.
            saveOrUpdateNumberingSettingsCaller.AddArg("settings", typeof(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>>));
            // The argument name is registered with a capital V, matching the method parameter, and
            // is sent under that spelling.
            setNumberingAutoIncrementValuesCaller = new RemoteMethodCaller("DocumentService", "setNumberingAutoIncrementValues");
            setNumberingAutoIncrementValuesCaller.AddArg("Values", typeof(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>));
            // Same registered names and order as deleteIncomingDocument, documentId then docType,
            // but the public forms read no typed result.
            unDeleteIncomingDocumentCaller = new RemoteMethodCaller("DocumentService", "unDeleteIncomingDocument");
            unDeleteIncomingDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            unDeleteIncomingDocumentCaller.AddArg("docType", typeof(DocumentType));
            // The registered names here are documentId and documentType, rather than the docType
            // used by the incoming-document callers.
            undoProcessDocumentCaller = new RemoteMethodCaller("DocumentService", "undoProcessDocument");
            undoProcessDocumentCaller.AddArg("documentId", typeof(System.Nullable<System.Guid>));
            undoProcessDocumentCaller.AddArg("documentType", typeof(DocumentType));
            // Two Account values are registered, revenueAccount first and accountTo second. Since
            // both have the same type, swapping them at a call site would not be caught by the
            // compiler.
            updateDefaultInvoiceAccountsCaller = new RemoteMethodCaller("DocumentService", "updateDefaultInvoiceAccounts");
            updateDefaultInvoiceAccountsCaller.AddArg("revenueAccount", typeof(Account));
            updateDefaultInvoiceAccountsCaller.AddArg("accountTo", typeof(Account));
            // Registers one ReportOfQualitySettings under the singular name setting.
            updateReportOfQualitySettingsCaller = new RemoteMethodCaller("DocumentService", "updateReportOfQualitySettings");
            updateReportOfQualitySettingsCaller.AddArg("setting", typeof(ReportOfQualitySettings));
            // Registers only the lower date bound, with no upper bound and no filters.
            validateAutomaticNotProcessedDocumentsAbsenceCaller = new RemoteMethodCaller("DocumentService", "validateAutomaticNotProcessedDocumentsAbsence");
            validateAutomaticNotProcessedDocumentsAbsenceCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            // Takes the whole AbstractDocument, like getNewDocumentNumber, but reads back a
            // DocumentValidationResult instead of a string.
            validateDocumentNumberCaller = new RemoteMethodCaller("DocumentService", "validateDocumentNumber");
            validateDocumentNumberCaller.AddArg("document", typeof(AbstractDocument));
        }

        /// <summary>
        /// The first group of forms returns an IServiceMethodCall&lt;T&gt; from CreateCall and
        /// passes only the argument array, with no handlers, state or timeout. For a documentId g
        /// and a docType t, the array sent is { g, t }, matching the registration order.
        /// </summary>
        public IServiceMethodCall<System.Nullable<bool>> DeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType)
        {
            return deleteIncomingDocumentCaller.CreateCall<System.Nullable<bool>>(new object[] { documentId, docType });
        }

        /// <summary>
        /// The result type is object because the operation has no typed result. The array is {
        /// oldDocuments, storesMapping }.
        /// </summary>
        public IServiceMethodCall<object> DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping)
        {
            return duplicateAndProcessNontypedDocumentsByIdsCaller.CreateCall<object>(new object[] { oldDocuments, storesMapping });
        }

        /// <summary>
        /// For a DocumentType t and an id g, the array is { t, g }: type first, as registered,
        /// unlike DeleteIncomingDocument just above.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> DuplicateDocument(DocumentType type, System.Nullable<System.Guid> documentId)
        {
            return duplicateDocumentCaller.CreateCall<AbstractDocument>(new object[] { type, documentId });
        }

        /// <summary>
        /// The three values go out as { dateFrom, dateTo, stores }. Either date may be null, since
        /// both are registered as nullable.
        /// </summary>
        public IServiceMethodCall<bool> ExistUnprocessedSalesDocuments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<Store> stores)
        {
            return existUnprocessedSalesDocumentsCaller.CreateCall<bool>(new object[] { dateFrom, dateTo, stores });
        }

        /// <summary>
        /// The result is declared as ICollection&lt;PartiallyProcessableDocument&gt;, so callers
        /// see only the interface, not a concrete collection type.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds)
        {
            return generateDocumentsForSessionsCaller.CreateCall<System.Collections.Generic.ICollection<PartiallyProcessableDocument>>(new object[] { sessionIds });
        }

        /// <summary>
        /// A one-element array { id } is built for every call; a null id is still sent as a single
        /// null element, not as an empty array.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> GetAbstractDocument(System.Nullable<System.Guid> id)
        {
            return getAbstractDocumentCaller.CreateCall<AbstractDocument>(new object[] { id });
        }

        /// <summary>
        /// The ids and the returned documents are both typed as ICollection.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<AbstractDocument>> GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds)
        {
            return getAbstractDocumentsCaller.CreateCall<System.Collections.Generic.ICollection<AbstractDocument>>(new object[] { documentIds });
        }

        /// <summary>
        /// The result is a dictionary from Guid to string.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, string>> GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices)
        {
            return getDeliveryAddressesCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, string>>(new object[] { outgoingInvoices });
        }

        /// <summary>
        /// The array is { docType, id }, the same order as the registration.
        /// </summary>
        public IServiceMethodCall<AbstractDocument> GetDocument(DocumentType docType, System.Nullable<System.Guid> id)
        {
            return getDocumentCaller.CreateCall<AbstractDocument>(new object[] { docType, id });
        }

        /// <summary>
        /// The costs come back as a dictionary from Guid to decimal; GetDocumentsItemsCosts further
        /// down returns the same shape for a list of document ids.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentItemsCosts(System.Nullable<System.Guid> documentId)
        {
            return getDocumentItemsCostsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentId });
        }

        /// <summary>
        /// The pricing parameters travel as the second element, after the document id.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> GetDocumentItemsPricing(System.Nullable<System.Guid> documentId, PricingParameters pricingParameters)
        {
            return getDocumentItemsPricingCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>>(new object[] { documentId, pricingParameters });
        }

        /// <summary>
        /// The result is a flat List&lt;StoreTransactionInfo&gt; for the one document, optionally
        /// narrowed by the given item ids as the remote side decides.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<StoreTransactionInfo>> GetDocumentTransactions(System.Nullable<System.Guid> documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds)
        {
            return getDocumentTransactionsCaller.CreateCall<System.Collections.Generic.List<StoreTransactionInfo>>(new object[] { documentId, documentItemIds });
        }

        /// <summary>
        /// The array is { docType, ids }; the List&lt;Guid&gt; is passed as is, without copying
        /// here.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocument>> GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids)
        {
            return getDocumentsCaller.CreateCall<System.Collections.Generic.List<AbstractDocument>>(new object[] { docType, ids });
        }

        /// <summary>
        /// The parameter is named oldDocuments, as in its registration, and the result is typed as
        /// ICollection&lt;AbstractStoreDocument&gt; rather than AbstractDocument.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<AbstractStoreDocument>> GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments)
        {
            return getDocumentsByIdsCaller.CreateCall<System.Collections.Generic.ICollection<AbstractStoreDocument>>(new object[] { oldDocuments });
        }

        /// <summary>
        /// Both arguments are lists, with types first and ids second.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocument>> GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids)
        {
            return getDocumentsByTypeListCaller.CreateCall<System.Collections.Generic.List<AbstractDocument>>(new object[] { docTypes, ids });
        }

        /// <summary>
        /// The nested dictionary argument is sent as a single array element, { typeIds }, and the
        /// result is likewise one dictionary.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds)
        {
            return getDocumentsByTypesCaller.CreateCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>>(new object[] { typeIds });
        }

        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds)
        {
            return getDocumentsItemsCostsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentsIds });
        }

        /// <summary>
        /// The result is a collection of Store objects, not of ids.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<Store>> GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents)
        {
            return getDocumentsStoresByIdsCaller.CreateCall<System.Collections.Generic.ICollection<Store>>(new object[] { documents });
        }

        /// <summary>
        /// The result maps each Guid to a list of StoreTransactionInfo.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds)
        {
            return getDocumentsTransactionsCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds });
        }

        /// <summary>
        /// Built exactly like GetDocumentsTransactions except for the caller field. Only that field
        /// decides which remote method is invoked.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds)
        {
            return getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds });
        }

        /// <summary>
        /// The array is { dateFrom, dateTo, docType }, so the dates come before the type here. In
        /// GetIncomingDocumentsRecordsByIds the type comes first.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType)
        {
            return getIncomingDocumentsRecordsCaller.CreateCall<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType });
        }

        /// <summary>
        /// Adds departmentsSet as the fourth element of the array.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet)
        {
            return getIncomingDocumentsRecordsByDepartmentsCaller.CreateCall<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType, departmentsSet });
        }

        /// <summary>
        /// The array is { docType, ids }: type first, then the id list.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids)
        {
            return getIncomingDocumentsRecordsByIdsCaller.CreateCall<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { docType, ids });
        }

        /// <summary>
        /// Six values in the order dateFrom, dateTo, docType (a set), departments, statuses and
        /// withAlcoholClassOnly. The bool is boxed into the object array, so no compile-time check
        /// would catch it being moved.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly)
        {
            return getIncomingDocumentsRecordsByParamsCaller.CreateCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>>(new object[] { dateFrom, dateTo, docType, departments, statuses, withAlcoholClassOnly });
        }

        /// <summary>
        /// Also six values, but documentType is a single type and statuses an ICollection. The
        /// result is a flat list rather than a dictionary keyed by type.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier)
        {
            return getInvoiceDocumentSimpleRecordsCaller.CreateCall<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>>(new object[] { dateFrom, dateTo, documentType, statuses, departments, onlyWithSupplier });
        }

        /// <summary>
        /// Returns a nullable Guid.
        /// </summary>
        public IServiceMethodCall<System.Nullable<System.Guid>> GetLinkedOutgoingInvoiceIdByIncoming(System.Nullable<System.Guid> incomingInvoiceId)
        {
            return getLinkedOutgoingInvoiceIdByIncomingCaller.CreateCall<System.Nullable<System.Guid>>(new object[] { incomingInvoiceId });
        }

        /// <summary>
        /// The whole document is sent; only a string comes back.
        /// </summary>
        public IServiceMethodCall<string> GetNewDocumentNumber(AbstractDocument document)
        {
            return getNewDocumentNumberCaller.CreateCall<string>(new object[] { document });
        }

        public IServiceMethodCall<string> GetNextDocumentNumber(DocumentType documentType)
        {
            return getNextDocumentNumberCaller.CreateCall<string>(new object[] { documentType });
        }

        /// <summary>
        /// For a documentType t and a documentCount of 3, the array is { t, 3 } and the result is
        /// read as List&lt;string&gt;. How many strings it holds is decided remotely.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount)
        {
            return getNextDocumentNumbersCaller.CreateCall<System.Collections.Generic.List<string>>(new object[] { documentType, documentCount });
        }

        /// <summary>
        /// An empty array, new object[0], is sent, matching a registration with no arguments.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues()
        {
            return getNumberingAutoIncrementValuesCaller.CreateCall<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>>(new object[0]);
        }

        /// <summary>
        /// Same empty-array pattern, with the result read as bool.
        /// </summary>
        public IServiceMethodCall<bool> IsAccountingOnlyInChain()
        {
            return isAccountingOnlyInChainCaller.CreateCall<bool>(new object[0]);
        }

        /// <summary>
        /// The stub document is the only argument, and the result is a DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument)
        {
            return saveDocumentNumberWithValidationCaller.CreateCall<DocumentValidationResult>(new object[] { stubDocument });
        }

        /// <summary>
        /// The array is { document, suppressWarnings }, and the result is a
        /// DocumentValidationResult rather than the saved document.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings)
        {
            return saveOrUpdateDocumentCaller.CreateCall<DocumentValidationResult>(new object[] { document, suppressWarnings });
        }

        /// <summary>
        /// Identical to SaveOrUpdateDocument apart from the caller field used.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings)
        {
            return saveOrUpdateDocumentWithValidationCaller.CreateCall<DocumentValidationResult>(new object[] { document, suppressWarnings });
        }

        /// <summary>
        /// The settings collection is sent as one array element, and the result is typed as object.
        /// </summary>
        public IServiceMethodCall<object> SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings)
        {
            return saveOrUpdateNumberingSettingsCaller.CreateCall<object>(new object[] { settings });
        }

        /// <summary>
        /// The parameter keeps its capitalized name, Values, as registered.
        /// </summary>
        public IServiceMethodCall<object> SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values)
        {
            return setNumberingAutoIncrementValuesCaller.CreateCall<object>(new object[] { Values });
        }

        public IServiceMethodCall<object> UnDeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType)
        {
            return unDeleteIncomingDocumentCaller.CreateCall<object>(new object[] { documentId, docType });
        }

        /// <summary>
        /// The array is { documentId, documentType }; the result is typed as object.
        /// </summary>
        public IServiceMethodCall<object> UndoProcessDocument(System.Nullable<System.Guid> documentId, DocumentType documentType)
        {
            return undoProcessDocumentCaller.CreateCall<object>(new object[] { documentId, documentType });
        }

        /// <summary>
        /// The array is { revenueAccount, accountTo }, and the order is what keeps the two accounts
        /// apart.
        /// </summary>
        public IServiceMethodCall<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo)
        {
            return updateDefaultInvoiceAccountsCaller.CreateCall<object>(new object[] { revenueAccount, accountTo });
        }

        public IServiceMethodCall<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting)
        {
            return updateReportOfQualitySettingsCaller.CreateCall<object>(new object[] { setting });
        }

        /// <summary>
        /// The array sent is { dateFrom }, a single nullable date.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(System.Nullable<System.DateTime> dateFrom)
        {
            return validateAutomaticNotProcessedDocumentsAbsenceCaller.CreateCall<DocumentValidationResult>(new object[] { dateFrom });
        }

        /// <summary>
        /// Sends the document alone and reads a DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document)
        {
            return validateDocumentNumberCaller.CreateCall<DocumentValidationResult>(new object[] { document });
        }

        /// <summary>
        /// The callback forms call CallAsync with the argument array, then resultHandler, then
        /// errorHandler, then null. That handler order is the reverse of this method's own
        /// parameter list, which takes errorHandler first. The method returns nothing itself, so
        /// any result or error reaches the caller through the two handlers.
        /// </summary>
        public void DeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType, AsyncErrorHandler errorHandler, Action<System.Nullable<bool>> resultHandler)
        {
            deleteIncomingDocumentCaller.CallAsync<System.Nullable<bool>>(new object[] { documentId, docType }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Operations without a typed result use the non-generic CallAsync, and resultHandler is a
        /// plain Action that receives no value.
        /// </summary>
        public void DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            duplicateAndProcessNontypedDocumentsByIdsCaller.CallAsync(new object[] { oldDocuments, storesMapping }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler receives an AbstractDocument; the array is { type, documentId }, as in
        /// the other two forms.
        /// </summary>
        public void DuplicateDocument(DocumentType type, System.Nullable<System.Guid> documentId, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            duplicateDocumentCaller.CallAsync<AbstractDocument>(new object[] { type, documentId }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler takes a plain bool; the array holds the two dates and the store set in
        /// registered order.
        /// </summary>
        public void ExistUnprocessedSalesDocuments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<Store> stores, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            existUnprocessedSalesDocumentsCaller.CallAsync<bool>(new object[] { dateFrom, dateTo, stores }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler is typed with the same ICollection&lt;PartiallyProcessableDocument&gt;
        /// used by the other two forms of this operation.
        /// </summary>
        public void GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> resultHandler)
        {
            generateDocumentsForSessionsCaller.CallAsync<System.Collections.Generic.ICollection<PartiallyProcessableDocument>>(new object[] { sessionIds }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The arguments, handlers and trailing null are passed on unchanged, with nothing checked
        /// first.
        /// </summary>
        public void GetAbstractDocument(System.Nullable<System.Guid> id, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            getAbstractDocumentCaller.CallAsync<AbstractDocument>(new object[] { id }, resultHandler, errorHandler, null);
        }

        public void GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<AbstractDocument>> resultHandler)
        {
            getAbstractDocumentsCaller.CallAsync<System.Collections.Generic.ICollection<AbstractDocument>>(new object[] { documentIds }, resultHandler, errorHandler, null);
        }

        public void GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, string>> resultHandler)
        {
            getDeliveryAddressesCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, string>>(new object[] { outgoingInvoices }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The arguments go out as { docType, id }, then resultHandler, errorHandler and null, in
        /// that order.
        /// </summary>
        public void GetDocument(DocumentType docType, System.Nullable<System.Guid> id, AsyncErrorHandler errorHandler, Action<AbstractDocument> resultHandler)
        {
            getDocumentCaller.CallAsync<AbstractDocument>(new object[] { docType, id }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler receives a Guid-to-decimal dictionary.
        /// </summary>
        public void GetDocumentItemsCosts(System.Nullable<System.Guid> documentId, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, decimal>> resultHandler)
        {
            getDocumentItemsCostsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentId }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { documentId, pricingParameters }.
        /// </summary>
        public void GetDocumentItemsPricing(System.Nullable<System.Guid> documentId, PricingParameters pricingParameters, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> resultHandler)
        {
            getDocumentItemsPricingCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>>(new object[] { documentId, pricingParameters }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The item-id set goes second, after the document id.
        /// </summary>
        public void GetDocumentTransactions(System.Nullable<System.Guid> documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<StoreTransactionInfo>> resultHandler)
        {
            getDocumentTransactionsCaller.CallAsync<System.Collections.Generic.List<StoreTransactionInfo>>(new object[] { documentId, documentItemIds }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { docType, ids }, as in the other two GetDocuments forms.
        /// </summary>
        public void GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AbstractDocument>> resultHandler)
        {
            getDocumentsCaller.CallAsync<System.Collections.Generic.List<AbstractDocument>>(new object[] { docType, ids }, resultHandler, errorHandler, null);
        }

        public void GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<AbstractStoreDocument>> resultHandler)
        {
            getDocumentsByIdsCaller.CallAsync<System.Collections.Generic.ICollection<AbstractStoreDocument>>(new object[] { oldDocuments }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Lists of types and of ids, in that order.
        /// </summary>
        public void GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AbstractDocument>> resultHandler)
        {
            getDocumentsByTypeListCaller.CallAsync<System.Collections.Generic.List<AbstractDocument>>(new object[] { docTypes, ids }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// One nested dictionary in, one nested dictionary out through resultHandler.
        /// </summary>
        public void GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> resultHandler)
        {
            getDocumentsByTypesCaller.CallAsync<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>>(new object[] { typeIds }, resultHandler, errorHandler, null);
        }

        public void GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, decimal>> resultHandler)
        {
            getDocumentsItemsCostsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentsIds }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler is typed with ICollection&lt;Store&gt;.
        /// </summary>
        public void GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<Store>> resultHandler)
        {
            getDocumentsStoresByIdsCaller.CallAsync<System.Collections.Generic.ICollection<Store>>(new object[] { documents }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Same array and handler types as the next method. Only the caller field differs between
        /// them.
        /// </summary>
        public void GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> resultHandler)
        {
            getDocumentsTransactionsCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Only the caller field differs from GetDocumentsTransactions, so the two remote
        /// operations are told apart here by that field alone.
        /// </summary>
        public void GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> resultHandler)
        {
            getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { dateFrom, dateTo, docType }.
        /// </summary>
        public void GetIncomingDocumentsRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler)
        {
            getIncomingDocumentsRecordsCaller.CallAsync<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The fourth element is the department set.
        /// </summary>
        public void GetIncomingDocumentsRecordsByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler)
        {
            getIncomingDocumentsRecordsByDepartmentsCaller.CallAsync<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType, departmentsSet }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { docType, ids }, with the type first.
        /// </summary>
        public void GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AbstractDocumentListRecord>> resultHandler)
        {
            getIncomingDocumentsRecordsByIdsCaller.CallAsync<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { docType, ids }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The six values keep the registered order, and the handler receives a dictionary keyed by
        /// DocumentType.
        /// </summary>
        public void GetIncomingDocumentsRecordsByParams(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> resultHandler)
        {
            getIncomingDocumentsRecordsByParamsCaller.CallAsync<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>>(new object[] { dateFrom, dateTo, docType, departments, statuses, withAlcoholClassOnly }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The six values keep the registered order, and the handler receives a flat list of
        /// InvoiceDocumentSimpleListRecord.
        /// </summary>
        public void GetInvoiceDocumentSimpleRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> resultHandler)
        {
            getInvoiceDocumentSimpleRecordsCaller.CallAsync<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>>(new object[] { dateFrom, dateTo, documentType, statuses, departments, onlyWithSupplier }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The resultHandler takes a nullable Guid.
        /// </summary>
        public void GetLinkedOutgoingInvoiceIdByIncoming(System.Nullable<System.Guid> incomingInvoiceId, AsyncErrorHandler errorHandler, Action<System.Nullable<System.Guid>> resultHandler)
        {
            getLinkedOutgoingInvoiceIdByIncomingCaller.CallAsync<System.Nullable<System.Guid>>(new object[] { incomingInvoiceId }, resultHandler, errorHandler, null);
        }

        public void GetNewDocumentNumber(AbstractDocument document, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            getNewDocumentNumberCaller.CallAsync<string>(new object[] { document }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Sends only the DocumentType; the resultHandler receives a string.
        /// </summary>
        public void GetNextDocumentNumber(DocumentType documentType, AsyncErrorHandler errorHandler, Action<string> resultHandler)
        {
            getNextDocumentNumberCaller.CallAsync<string>(new object[] { documentType }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { documentType, documentCount }, and the resultHandler receives
        /// List&lt;string&gt;.
        /// </summary>
        public void GetNextDocumentNumbers(DocumentType documentType, int documentCount, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<string>> resultHandler)
        {
            getNextDocumentNumbersCaller.CallAsync<System.Collections.Generic.List<string>>(new object[] { documentType, documentCount }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The empty array is passed along with the handlers, as for any operation registered
        /// without arguments.
        /// </summary>
        public void GetNumberingAutoIncrementValues(AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> resultHandler)
        {
            getNumberingAutoIncrementValuesCaller.CallAsync<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>>(new object[0], resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The empty array again, with a bool resultHandler.
        /// </summary>
        public void IsAccountingOnlyInChain(AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            isAccountingOnlyInChainCaller.CallAsync<bool>(new object[0], resultHandler, errorHandler, null);
        }

        public void SaveDocumentNumberWithValidation(StubDocument stubDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            saveDocumentNumberWithValidationCaller.CallAsync<DocumentValidationResult>(new object[] { stubDocument }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { document, suppressWarnings }.
        /// </summary>
        public void SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            saveOrUpdateDocumentCaller.CallAsync<DocumentValidationResult>(new object[] { document, suppressWarnings }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Same as SaveOrUpdateDocument except for the caller field.
        /// </summary>
        public void SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            saveOrUpdateDocumentWithValidationCaller.CallAsync<DocumentValidationResult>(new object[] { document, suppressWarnings }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Non-generic CallAsync with a plain Action, because no typed result is read.
        /// </summary>
        public void SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveOrUpdateNumberingSettingsCaller.CallAsync(new object[] { settings }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The capitalized Values parameter is passed through as the only array element.
        /// </summary>
        public void SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setNumberingAutoIncrementValuesCaller.CallAsync(new object[] { Values }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// Reads no typed result, unlike DeleteIncomingDocument, whose callback receives a bool?.
        /// </summary>
        public void UnDeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            unDeleteIncomingDocumentCaller.CallAsync(new object[] { documentId, docType }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { documentId, documentType }, with a plain Action as resultHandler.
        /// </summary>
        public void UndoProcessDocument(System.Nullable<System.Guid> documentId, DocumentType documentType, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            undoProcessDocumentCaller.CallAsync(new object[] { documentId, documentType }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The two Account values are passed in registered order, revenueAccount then accountTo.
        /// </summary>
        public void UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateDefaultInvoiceAccountsCaller.CallAsync(new object[] { revenueAccount, accountTo }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// A single settings object is passed, and the callback receives nothing.
        /// </summary>
        public void UpdateReportOfQualitySettings(ReportOfQualitySettings setting, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            updateReportOfQualitySettingsCaller.CallAsync(new object[] { setting }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The array is { dateFrom }, and the resultHandler receives a DocumentValidationResult.
        /// </summary>
        public void ValidateAutomaticNotProcessedDocumentsAbsence(System.Nullable<System.DateTime> dateFrom, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            validateAutomaticNotProcessedDocumentsAbsenceCaller.CallAsync<DocumentValidationResult>(new object[] { dateFrom }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The document is the single element, and the resultHandler takes a
        /// DocumentValidationResult.
        /// </summary>
        public void ValidateDocumentNumber(AbstractDocument document, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            validateDocumentNumberCaller.CallAsync<DocumentValidationResult>(new object[] { document }, resultHandler, errorHandler, null);
        }

        /// <summary>
        /// The Task forms call Call&lt;T&gt; with the argument array, the caller's asyncState and
        /// requestTimeout. requestTimeout defaults to null when omitted, and both it and asyncState
        /// are passed through unchanged. A bool? result here comes back as Task&lt;bool?&gt;.
        /// </summary>
        public Task<System.Nullable<bool>> DeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return deleteIncomingDocumentCaller.Call<System.Nullable<bool>>(new object[] { documentId, docType }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Operations with no typed result still return Task&lt;object&gt; in this form.
        /// </summary>
        public Task<object> DuplicateAndProcessNontypedDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, System.Collections.Generic.Dictionary<Store, Store> storesMapping, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return duplicateAndProcessNontypedDocumentsByIdsCaller.Call<object>(new object[] { oldDocuments, storesMapping }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { type, documentId }; the Task yields an AbstractDocument.
        /// </summary>
        public Task<AbstractDocument> DuplicateDocument(DocumentType type, System.Nullable<System.Guid> documentId, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return duplicateDocumentCaller.Call<AbstractDocument>(new object[] { type, documentId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Yields a plain bool; either date may be null.
        /// </summary>
        public Task<bool> ExistUnprocessedSalesDocuments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<Store> stores, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return existUnprocessedSalesDocumentsCaller.Call<bool>(new object[] { dateFrom, dateTo, stores }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Yields the ICollection&lt;PartiallyProcessableDocument&gt; declared for this operation.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<PartiallyProcessableDocument>> GenerateDocumentsForSessions(System.Collections.Generic.ICollection<System.Guid> sessionIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return generateDocumentsForSessionsCaller.Call<System.Collections.Generic.ICollection<PartiallyProcessableDocument>>(new object[] { sessionIds }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The single-element array { id } is sent, together with asyncState and the optional
        /// timeout.
        /// </summary>
        public Task<AbstractDocument> GetAbstractDocument(System.Nullable<System.Guid> id, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getAbstractDocumentCaller.Call<AbstractDocument>(new object[] { id }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.ICollection<AbstractDocument>> GetAbstractDocuments(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getAbstractDocumentsCaller.Call<System.Collections.Generic.ICollection<AbstractDocument>>(new object[] { documentIds }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<System.Guid, string>> GetDeliveryAddresses(System.Collections.Generic.ICollection<System.Guid> outgoingInvoices, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDeliveryAddressesCaller.Call<System.Collections.Generic.Dictionary<System.Guid, string>>(new object[] { outgoingInvoices }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { docType, id }, in the same order as the other two GetDocument forms.
        /// </summary>
        public Task<AbstractDocument> GetDocument(DocumentType docType, System.Nullable<System.Guid> id, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentCaller.Call<AbstractDocument>(new object[] { docType, id }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentItemsCosts(System.Nullable<System.Guid> documentId, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentItemsCostsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The pricing parameters follow the document id in the array.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>> GetDocumentItemsPricing(System.Nullable<System.Guid> documentId, PricingParameters pricingParameters, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentItemsPricingCaller.Call<System.Collections.Generic.Dictionary<System.Guid, PricingInfo>>(new object[] { documentId, pricingParameters }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Yields a flat list of StoreTransactionInfo.
        /// </summary>
        public Task<System.Collections.Generic.List<StoreTransactionInfo>> GetDocumentTransactions(System.Nullable<System.Guid> documentId, System.Collections.Generic.HashSet<System.Guid> documentItemIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentTransactionsCaller.Call<System.Collections.Generic.List<StoreTransactionInfo>>(new object[] { documentId, documentItemIds }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.List<AbstractDocument>> GetDocuments(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsCaller.Call<System.Collections.Generic.List<AbstractDocument>>(new object[] { docType, ids }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.ICollection<AbstractStoreDocument>> GetDocumentsByIds(System.Collections.Generic.ICollection<System.Guid> oldDocuments, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsByIdsCaller.Call<System.Collections.Generic.ICollection<AbstractStoreDocument>>(new object[] { oldDocuments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Type list first, then id list.
        /// </summary>
        public Task<System.Collections.Generic.List<AbstractDocument>> GetDocumentsByTypeList(System.Collections.Generic.List<DocumentType> docTypes, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsByTypeListCaller.Call<System.Collections.Generic.List<AbstractDocument>>(new object[] { docTypes, ids }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The nested dictionary is one array element, and the Task yields a nested dictionary.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>> GetDocumentsByTypes(System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<System.Guid>> typeIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsByTypesCaller.Call<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocument>>>(new object[] { typeIds }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.Dictionary<System.Guid, decimal>> GetDocumentsItemsCosts(System.Collections.Generic.List<System.Guid> documentsIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsItemsCostsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, decimal>>(new object[] { documentsIds }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.ICollection<Store>> GetDocumentsStoresByIds(System.Collections.Generic.ICollection<System.Guid> documents, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsStoresByIdsCaller.Call<System.Collections.Generic.ICollection<Store>>(new object[] { documents }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Shares its array and result type with the next method; only the caller field differs.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactions(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsTransactionsCaller.Call<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Identical to GetDocumentsTransactions apart from the caller field, which alone selects
        /// the remote method.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>> GetDocumentsTransactionsWithoutTotalAmountsBefore(System.Collections.Generic.ICollection<System.Guid> documentIds, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getDocumentsTransactionsWithoutTotalAmountsBeforeCaller.Call<System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.List<StoreTransactionInfo>>>(new object[] { documentIds }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { dateFrom, dateTo, docType }.
        /// </summary>
        public Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getIncomingDocumentsRecordsCaller.Call<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType }, asyncState, requestTimeout);
        }

        public Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType docType, System.Collections.Generic.HashSet<DepartmentEntity> departmentsSet, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getIncomingDocumentsRecordsByDepartmentsCaller.Call<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { dateFrom, dateTo, docType, departmentsSet }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Type first, then the id list, as registered.
        /// </summary>
        public Task<System.Collections.Generic.List<AbstractDocumentListRecord>> GetIncomingDocumentsRecordsByIds(DocumentType docType, System.Collections.Generic.List<System.Guid> ids, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getIncomingDocumentsRecordsByIdsCaller.Call<System.Collections.Generic.List<AbstractDocumentListRecord>>(new object[] { docType, ids }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Six values in registered order; the trailing bool is boxed into the array.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>> GetIncomingDocumentsRecordsByParams(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.HashSet<DocumentType> docType, System.Collections.Generic.HashSet<DepartmentEntity> departments, System.Collections.Generic.HashSet<DocumentStatus> statuses, bool withAlcoholClassOnly, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getIncomingDocumentsRecordsByParamsCaller.Call<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<AbstractDocumentListRecord>>>(new object[] { dateFrom, dateTo, docType, departments, statuses, withAlcoholClassOnly }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Six values, with statuses typed as ICollection and the bool last.
        /// </summary>
        public Task<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>> GetInvoiceDocumentSimpleRecords(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, DocumentType documentType, System.Collections.Generic.ICollection<DocumentStatus> statuses, System.Collections.Generic.HashSet<DepartmentEntity> departments, bool onlyWithSupplier, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getInvoiceDocumentSimpleRecordsCaller.Call<System.Collections.Generic.List<InvoiceDocumentSimpleListRecord>>(new object[] { dateFrom, dateTo, documentType, statuses, departments, onlyWithSupplier }, asyncState, requestTimeout);
        }

        public Task<System.Nullable<System.Guid>> GetLinkedOutgoingInvoiceIdByIncoming(System.Nullable<System.Guid> incomingInvoiceId, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getLinkedOutgoingInvoiceIdByIncomingCaller.Call<System.Nullable<System.Guid>>(new object[] { incomingInvoiceId }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Yields the new number as a string.
        /// </summary>
        public Task<string> GetNewDocumentNumber(AbstractDocument document, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getNewDocumentNumberCaller.Call<string>(new object[] { document }, asyncState, requestTimeout);
        }

        public Task<string> GetNextDocumentNumber(DocumentType documentType, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getNextDocumentNumberCaller.Call<string>(new object[] { documentType }, asyncState, requestTimeout);
        }

        /// <summary>
        /// For a count of 3 the array is { documentType, 3 }, and the Task yields a
        /// List&lt;string&gt;.
        /// </summary>
        public Task<System.Collections.Generic.List<string>> GetNextDocumentNumbers(DocumentType documentType, int documentCount, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getNextDocumentNumbersCaller.Call<System.Collections.Generic.List<string>>(new object[] { documentType, documentCount }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends an empty array, and the caller still chooses asyncState and the timeout.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>> GetNumberingAutoIncrementValues(object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return getNumberingAutoIncrementValuesCaller.Call<System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues>>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Empty array; the Task yields a plain bool.
        /// </summary>
        public Task<bool> IsAccountingOnlyInChain(object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return isAccountingOnlyInChainCaller.Call<bool>(new object[0], asyncState, requestTimeout);
        }

        /// <summary>
        /// Yields a DocumentValidationResult for the stub document.
        /// </summary>
        public Task<DocumentValidationResult> SaveDocumentNumberWithValidation(StubDocument stubDocument, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return saveDocumentNumberWithValidationCaller.Call<DocumentValidationResult>(new object[] { stubDocument }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { document, suppressWarnings }.
        /// </summary>
        public Task<DocumentValidationResult> SaveOrUpdateDocument(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return saveOrUpdateDocumentCaller.Call<DocumentValidationResult>(new object[] { document, suppressWarnings }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Differs from SaveOrUpdateDocument only in the caller field used.
        /// </summary>
        public Task<DocumentValidationResult> SaveOrUpdateDocumentWithValidation(AbstractDocument document, System.Collections.Generic.ICollection<ValidationWarning> suppressWarnings, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return saveOrUpdateDocumentWithValidationCaller.Call<DocumentValidationResult>(new object[] { document, suppressWarnings }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The ByValue-wrapped settings collection is sent as one element.
        /// </summary>
        public Task<object> SaveOrUpdateNumberingSettings(System.Collections.Generic.ICollection<Brarovo.Framework.Data.ByValue<DocumentNumberingSettings>> settings, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return saveOrUpdateNumberingSettingsCaller.Call<object>(new object[] { settings }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The capitalized Values argument is passed as is.
        /// </summary>
        public Task<object> SetNumberingAutoIncrementValues(System.Collections.Generic.ICollection<DocumentNumberingAutoincrementValues> Values, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return setNumberingAutoIncrementValuesCaller.Call<object>(new object[] { Values }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns Task&lt;object&gt; rather than the Task&lt;bool?&gt; of DeleteIncomingDocument.
        /// </summary>
        public Task<object> UnDeleteIncomingDocument(System.Nullable<System.Guid> documentId, DocumentType docType, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return unDeleteIncomingDocumentCaller.Call<object>(new object[] { documentId, docType }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { documentId, documentType }.
        /// </summary>
        public Task<object> UndoProcessDocument(System.Nullable<System.Guid> documentId, DocumentType documentType, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return undoProcessDocumentCaller.Call<object>(new object[] { documentId, documentType }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The accounts are passed in registered order, and swapping them would not fail to compile
        /// because both are of type Account.
        /// </summary>
        public Task<object> UpdateDefaultInvoiceAccounts(Account revenueAccount, Account accountTo, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return updateDefaultInvoiceAccountsCaller.Call<object>(new object[] { revenueAccount, accountTo }, asyncState, requestTimeout);
        }

        /// <summary>
        /// A single settings object is sent, and the Task carries no typed result.
        /// </summary>
        public Task<object> UpdateReportOfQualitySettings(ReportOfQualitySettings setting, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return updateReportOfQualitySettingsCaller.Call<object>(new object[] { setting }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array is { dateFrom }, and the Task yields a DocumentValidationResult.
        /// </summary>
        public Task<DocumentValidationResult> ValidateAutomaticNotProcessedDocumentsAbsence(System.Nullable<System.DateTime> dateFrom, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return validateAutomaticNotProcessedDocumentsAbsenceCaller.Call<DocumentValidationResult>(new object[] { dateFrom }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Sends the document alone and yields a DocumentValidationResult.
        /// </summary>
        public Task<DocumentValidationResult> ValidateDocumentNumber(AbstractDocument document, object asyncState, System.Nullable<TimeSpan> requestTimeout = null)
        {
            return validateDocumentNumberCaller.Call<DocumentValidationResult>(new object[] { document }, asyncState, requestTimeout);
        }
    }
}
