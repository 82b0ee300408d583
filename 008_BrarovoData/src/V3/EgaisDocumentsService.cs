/*
 * Client-side proxy that exposes each remote operation of the "EgaisDocumentsService" endpoint in
 * three forms. The first returns the IServiceMethodCall<T> built by CreateCall, the second starts
 * a callback-style call through CallAsync, and the third returns the Task<T> produced by Call. The
 * constructor builds one RemoteMethodCaller per remote method and registers that method's
 * parameter names and types with AddArg. Each overload then packs its arguments into an object
 * array and hands it to that same caller. The callers are the only state the class holds: they are
 * assigned once in the constructor and shared by all three forms. No overload checks, copies or
 * transforms its arguments before passing them on.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data.V3
{
    /// <summary>
    /// Both the class and its constructor are internal, so only code in this assembly can create an
    /// instance. Code elsewhere works with it through IEgaisDocumentsService, whose members are all
    /// implemented here as plain forwarding methods.
    /// </summary>
    internal class EgaisDocumentsService : IEgaisDocumentsService
    {
        /// <summary>
        /// One caller per remote method, named after the lower-camel-case remote name with a
        /// "Caller" suffix. Because each field is readonly and set only in the constructor, the
        /// three overloads of a method always use the same caller and the same argument
        /// registrations.
        /// </summary>
        readonly RemoteMethodCaller createAndSendQueryResendInvoicesCaller;
        readonly RemoteMethodCaller createMarkBalanceRequestsForBRegIdsCaller;
        readonly RemoteMethodCaller deleteDocumentCaller;
        readonly RemoteMethodCaller getEgaisDocumentCaller;
        readonly RemoteMethodCaller getEgaisDocumentByRegIdCaller;
        readonly RemoteMethodCaller getEgaisDocumentsCaller;
        readonly RemoteMethodCaller getEgaisDocumentsForAlcoholJournalCaller;
        readonly RemoteMethodCaller getEgaisIncomingInvoicesByIdsCaller;
        readonly RemoteMethodCaller getEgaisMarkConfirmByInvoiceIdCaller;
        readonly RemoteMethodCaller getMarkCountByBRegIdCaller;
        readonly RemoteMethodCaller saveOrUpdateDocumentCaller;
        readonly RemoteMethodCaller saveOrUpdateDocumentsToSendCaller;
        readonly RemoteMethodCaller sendDocumentCaller;
        readonly RemoteMethodCaller sendNewQueryOrganizationRequestCaller;
        readonly RemoteMethodCaller sendNewSetTtnVersionRequestCaller;
        readonly RemoteMethodCaller sendQueryResendInvoiceDocumentCaller;
        readonly RemoteMethodCaller startDocumentUpdatesCaller;
        readonly RemoteMethodCaller stopDocumentUpdatesCaller;
        readonly RemoteMethodCaller unDeleteDocumentCaller;

        /// <summary>
        /// Registers each remote method's parameters in positional order. The object arrays built
        /// by the overloads carry no names, so a value is tied to its registered name and type only
        /// by its position. The AddArg order for a method must therefore match the element order of
        /// the arrays in all three of its overloads. Adding, removing or reordering a parameter
        /// means changing this block and every overload of that method together.
        /// </summary>
        internal EgaisDocumentsService()
        {
            // The first constructor argument is the same service name for every caller. The second
            // is the remote method name, which differs from the C# method name only in the case of
            // its first letter.
            createAndSendQueryResendInvoicesCaller = new RemoteMethodCaller("EgaisDocumentsService", "createAndSendQueryResendInvoices");
            createAndSendQueryResendInvoicesCaller.AddArg("sourceRarId", typeof (string));
            // The registered type is exactly the public parameter type, HashSet<string>, not a
            // wider collection interface. The array element at index 1 must hold this set.
            createAndSendQueryResendInvoicesCaller.AddArg("wbRegIds", typeof (HashSet<string>));
            createAndSendQueryResendInvoicesCaller.AddArg("skipValidation", typeof (bool));

            createMarkBalanceRequestsForBRegIdsCaller = new RemoteMethodCaller("EgaisDocumentsService", "createMarkBalanceRequestsForBRegIds");
            createMarkBalanceRequestsForBRegIdsCaller.AddArg("sourceRarId", typeof (string));
            // The department is registered as a whole DepartmentEntity rather than by id, so the
            // full object is what each overload places at index 1.
            createMarkBalanceRequestsForBRegIdsCaller.AddArg("department", typeof (DepartmentEntity));
            createMarkBalanceRequestsForBRegIdsCaller.AddArg("bRegIds", typeof (HashSet<string>));

            deleteDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "deleteDocument");
            // The id is registered as Guid?. When a caller passes null, the nullable value is
            // boxed into the array as a null reference, and no overload here rejects it.
            deleteDocumentCaller.AddArg("documentId", typeof (Guid?));

            getEgaisDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisDocument");
            // The enum comes first and the Guid? id second. getEgaisDocumentByRegId below uses the
            // same two names, but its id is a string, so the two callers are not interchangeable.
            getEgaisDocumentCaller.AddArg("documentType", typeof (EgaisDocumentTypes));
            getEgaisDocumentCaller.AddArg("id", typeof (Guid?));

            getEgaisDocumentByRegIdCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisDocumentByRegId");
            getEgaisDocumentByRegIdCaller.AddArg("documentType", typeof (EgaisDocumentTypes));
            getEgaisDocumentByRegIdCaller.AddArg("id", typeof (string));

            getEgaisDocumentsCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisDocuments");
            // This is the largest registration, with five arguments: two nullable dates, a bool,
            // and two collections typed as ICollection. The overloads must supply them in exactly
            // this order: dateFrom, dateTo, includeDeleted, departmentIds, connections.
            getEgaisDocumentsCaller.AddArg("dateFrom", typeof (DateTime?));
            getEgaisDocumentsCaller.AddArg("dateTo", typeof (DateTime?));
            getEgaisDocumentsCaller.AddArg("includeDeleted", typeof (bool));
            getEgaisDocumentsCaller.AddArg("departmentIds", typeof (ICollection<Guid>));
            getEgaisDocumentsCaller.AddArg("connections", typeof (ICollection<EgaisConnectionSettings>));

            getEgaisDocumentsForAlcoholJournalCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisDocumentsForAlcoholJournal");
            getEgaisDocumentsForAlcoholJournalCaller.AddArg("dateFrom", typeof (DateTime?));
            getEgaisDocumentsForAlcoholJournalCaller.AddArg("dateTo", typeof (DateTime?));
            // The filter collection here is ICollection<string>, while getEgaisDocuments above
            // filters by ICollection<Guid>. The two date ranges are registered the same way in
            // both.
            getEgaisDocumentsForAlcoholJournalCaller.AddArg("fsRarIds", typeof (ICollection<string>));

            getEgaisIncomingInvoicesByIdsCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisIncomingInvoicesByIds");
            // Registered as the concrete List<Guid>, matching the public parameter type of
            // GetEgaisIncomingInvoicesByIds.
            getEgaisIncomingInvoicesByIdsCaller.AddArg("ids", typeof (List<Guid>));

            getEgaisMarkConfirmByInvoiceIdCaller = new RemoteMethodCaller("EgaisDocumentsService", "getEgaisMarkConfirmByInvoiceId");
            getEgaisMarkConfirmByInvoiceIdCaller.AddArg("id", typeof (Guid?));

            getMarkCountByBRegIdCaller = new RemoteMethodCaller("EgaisDocumentsService", "getMarkCountByBRegId");
            // The single argument is a whole EgaisBalanceDocument. Its result, typed in the
            // overloads below, is a Dictionary<string, int>.
            getMarkCountByBRegIdCaller.AddArg("balanceDocument", typeof (EgaisBalanceDocument));

            saveOrUpdateDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "saveOrUpdateDocument");
            // The argument is typed as the abstract base EgaisAbstractInternalDocument, so a value
            // of any subtype is placed in the array unchanged.
            saveOrUpdateDocumentCaller.AddArg("newDocument", typeof (EgaisAbstractInternalDocument));

            saveOrUpdateDocumentsToSendCaller = new RemoteMethodCaller("EgaisDocumentsService", "saveOrUpdateDocumentsToSend");
            // This is the batch counterpart of saveOrUpdateDocument. It takes a List of the same
            // base type, and its overloads expect a List of results instead of one.
            saveOrUpdateDocumentsToSendCaller.AddArg("documents", typeof (List<EgaisAbstractInternalDocument>));

            sendDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "sendDocument");
            sendDocumentCaller.AddArg("documentId", typeof (Guid?));

            sendNewQueryOrganizationRequestCaller = new RemoteMethodCaller("EgaisDocumentsService", "sendNewQueryOrganizationRequest");
            sendNewQueryOrganizationRequestCaller.AddArg("sourceRarId", typeof (string));
            // apiVersion and the string dictionary follow sourceRarId. The dictionary reference is
            // put into the array as passed, including when it is null.
            sendNewQueryOrganizationRequestCaller.AddArg("apiVersion", typeof (EgaisApiVersion));
            sendNewQueryOrganizationRequestCaller.AddArg("parameters", typeof (Dictionary<string, string>));

            sendNewSetTtnVersionRequestCaller = new RemoteMethodCaller("EgaisDocumentsService", "sendNewSetTtnVersionRequest");
            sendNewSetTtnVersionRequestCaller.AddArg("sourceRarId", typeof (string));
            // This uses the same EgaisApiVersion type as apiVersion above but registers it under a
            // different name, newWayBillVersion.
            sendNewSetTtnVersionRequestCaller.AddArg("newWayBillVersion", typeof (EgaisApiVersion));

            sendQueryResendInvoiceDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "sendQueryResendInvoiceDocument");
            sendQueryResendInvoiceDocumentCaller.AddArg("documentId", typeof (Guid?));
            // skipValidation is also registered for createAndSendQueryResendInvoices. There it is
            // the third argument; here it is the second, after documentId.
            sendQueryResendInvoiceDocumentCaller.AddArg("skipValidation", typeof (bool));

            startDocumentUpdatesCaller = new RemoteMethodCaller("EgaisDocumentsService", "startDocumentUpdates");
            startDocumentUpdatesCaller.AddArg("documentId", typeof (Guid?));
            // breakLock is a plain bool, so the array always holds a boxed true or false at index
            // 1, never null.
            startDocumentUpdatesCaller.AddArg("breakLock", typeof (bool));

            stopDocumentUpdatesCaller = new RemoteMethodCaller("EgaisDocumentsService", "stopDocumentUpdates");
            stopDocumentUpdatesCaller.AddArg("documentId", typeof (Guid?));

            unDeleteDocumentCaller = new RemoteMethodCaller("EgaisDocumentsService", "unDeleteDocument");
            // The last registration mirrors deleteDocument, with a single nullable documentId. Its
            // overloads also expect a bool result.
            unDeleteDocumentCaller.AddArg("documentId", typeof (Guid?));
        }


        /// <summary>
        /// First of the CreateCall overloads. The values are packed as {sourceRarId, wbRegIds,
        /// skipValidation}, matching the AddArg order above. The type argument fixes the result
        /// type the returned call is typed with.
        /// </summary>
        public IServiceMethodCall<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(string sourceRarId, HashSet<string> wbRegIds, bool skipValidation)
        {
            return createAndSendQueryResendInvoicesCaller.CreateCall<EgaisResendInvoiceSendResult>(new object[] {sourceRarId, wbRegIds, skipValidation});
        }

        /// <summary>
        /// The result type is int. The three values follow the order sourceRarId, department,
        /// bRegIds registered in the constructor.
        /// </summary>
        public IServiceMethodCall<int> CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, HashSet<string> bRegIds)
        {
            return createMarkBalanceRequestsForBRegIdsCaller.CreateCall<int>(new object[] {sourceRarId, department, bRegIds});
        }

        /// <summary>
        /// A single-element array. A null documentId becomes a null element rather than an empty
        /// array.
        /// </summary>
        public IServiceMethodCall<bool> DeleteDocument(Guid? documentId)
        {
            return deleteDocumentCaller.CreateCall<bool>(new object[] {documentId});
        }

        /// <summary>
        /// Returns a call typed with the abstract EgaisAbstractDocument. The concrete type of the
        /// result is not chosen here.
        /// </summary>
        public IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id)
        {
            return getEgaisDocumentCaller.CreateCall<EgaisAbstractDocument>(new object[] {documentType, id});
        }

        /// <summary>
        /// Same shape as GetEgaisDocument, but id is a string, so the registered type at index 1
        /// differs.
        /// </summary>
        public IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id)
        {
            return getEgaisDocumentByRegIdCaller.CreateCall<EgaisAbstractDocument>(new object[] {documentType, id});
        }

        /// <summary>
        /// All five values go into one array in the registered order. For example,
        /// GetEgaisDocuments(null, null, false, ids, conns) yields {null, null, false, ids, conns}.
        /// </summary>
        public IServiceMethodCall<List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections)
        {
            return getEgaisDocumentsCaller.CreateCall<List<EgaisAbstractDocument>>(new object[] {dateFrom, dateTo, includeDeleted, departmentIds, connections});
        }

        /// <summary>
        /// The result list is typed with EgaisAbstractInternalDocument, while GetEgaisDocuments
        /// uses EgaisAbstractDocument.
        /// </summary>
        public IServiceMethodCall<List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<string> fsRarIds)
        {
            return getEgaisDocumentsForAlcoholJournalCaller.CreateCall<List<EgaisAbstractInternalDocument>>(new object[] {dateFrom, dateTo, fsRarIds});
        }

        public IServiceMethodCall<List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(List<Guid> ids)
        {
            return getEgaisIncomingInvoicesByIdsCaller.CreateCall<List<EgaisIncomingInvoice>>(new object[] {ids});
        }

        /// <summary>
        /// The result is typed as the interface ICollection&lt;EgaisMarkConfirm&gt;, not as a
        /// concrete list.
        /// </summary>
        public IServiceMethodCall<ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id)
        {
            return getEgaisMarkConfirmByInvoiceIdCaller.CreateCall<ICollection<EgaisMarkConfirm>>(new object[] {id});
        }

        /// <summary>
        /// The result maps string keys to int counts. The key and value meaning comes from the
        /// remote side, not from this class.
        /// </summary>
        public IServiceMethodCall<Dictionary<string, int>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument)
        {
            return getMarkCountByBRegIdCaller.CreateCall<Dictionary<string, int>>(new object[] {balanceDocument});
        }

        /// <summary>
        /// The single-document save is typed with one DocumentValidationResult.
        /// </summary>
        public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument)
        {
            return saveOrUpdateDocumentCaller.CreateCall<DocumentValidationResult>(new object[] {newDocument});
        }

        /// <summary>
        /// The batch form is typed with List&lt;DocumentValidationResult&gt;.
        /// </summary>
        public IServiceMethodCall<List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents)
        {
            return saveOrUpdateDocumentsToSendCaller.CreateCall<List<DocumentValidationResult>>(new object[] {documents});
        }

        /// <summary>
        /// The result type is plain object. This is the only CreateCall overload without a specific
        /// result type.
        /// </summary>
        public IServiceMethodCall<object> SendDocument(Guid? documentId)
        {
            return sendDocumentCaller.CreateCall<object>(new object[] {documentId});
        }

        /// <summary>
        /// Both request senders return a call typed with EgaisQueryOrganization.
        /// </summary>
        public IServiceMethodCall<EgaisQueryOrganization> SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, Dictionary<string, string> parameters)
        {
            return sendNewQueryOrganizationRequestCaller.CreateCall<EgaisQueryOrganization>(new object[] {sourceRarId, apiVersion, parameters});
        }

        /// <summary>
        /// This has two values against the three of SendNewQueryOrganizationRequest, since no
        /// parameter dictionary is registered for it.
        /// </summary>
        public IServiceMethodCall<EgaisQueryOrganization> SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion)
        {
            return sendNewSetTtnVersionRequestCaller.CreateCall<EgaisQueryOrganization>(new object[] {sourceRarId, newWayBillVersion});
        }

        public IServiceMethodCall<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation)
        {
            return sendQueryResendInvoiceDocumentCaller.CreateCall<EgaisResendInvoiceSendResult>(new object[] {documentId, skipValidation});
        }

        /// <summary>
        /// breakLock is forwarded as given. Any locking it controls happens outside this class.
        /// </summary>
        public IServiceMethodCall<bool> StartDocumentUpdates(Guid? documentId, bool breakLock)
        {
            return startDocumentUpdatesCaller.CreateCall<bool>(new object[] {documentId, breakLock});
        }

        public IServiceMethodCall<bool> StopDocumentUpdates(Guid? documentId)
        {
            return stopDocumentUpdatesCaller.CreateCall<bool>(new object[] {documentId});
        }

        /// <summary>
        /// This is the last CreateCall overload. It forwards the same single-element array as
        /// DeleteDocument, to its own caller.
        /// </summary>
        public IServiceMethodCall<bool> UnDeleteDocument(Guid? documentId)
        {
            return unDeleteDocumentCaller.CreateCall<bool>(new object[] {documentId});
        }

        /// <summary>
        /// First of the callback overloads, which return void, so the outcome reaches the caller
        /// only through the handlers. The public signature lists errorHandler before resultHandler,
        /// but CallAsync takes resultHandler first. Every overload in this group performs that
        /// swap, and new ones must do the same.
        /// </summary>
        public void CreateAndSendQueryResendInvoices(string sourceRarId, HashSet<string> wbRegIds, bool skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler)
        {
            createAndSendQueryResendInvoicesCaller.CallAsync(new object[] {sourceRarId, wbRegIds, skipValidation}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The result handler is typed Action&lt;int&gt;, matching the int used by the CreateCall
        /// and Task forms of this method.
        /// </summary>
        public void CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, HashSet<string> bRegIds, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            createMarkBalanceRequestsForBRegIdsCaller.CallAsync(new object[] {sourceRarId, department, bRegIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The argument array is identical to the CreateCall form. Only the delivery of the bool
        /// result differs.
        /// </summary>
        public void DeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            deleteDocumentCaller.CallAsync(new object[] {documentId}, resultHandler, errorHandler);
        }

        public void GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler)
        {
            getEgaisDocumentCaller.CallAsync(new object[] {documentType, id}, resultHandler, errorHandler);
        }

        public void GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler)
        {
            getEgaisDocumentByRegIdCaller.CallAsync(new object[] {documentType, id}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The five values are passed in the same order as in the other two forms of
        /// GetEgaisDocuments, followed by the swapped handler pair.
        /// </summary>
        public void GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractDocument>> resultHandler)
        {
            getEgaisDocumentsCaller.CallAsync(new object[] {dateFrom, dateTo, includeDeleted, departmentIds, connections}, resultHandler, errorHandler);
        }

        public void GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractInternalDocument>> resultHandler)
        {
            getEgaisDocumentsForAlcoholJournalCaller.CallAsync(new object[] {dateFrom, dateTo, fsRarIds}, resultHandler, errorHandler);
        }

        public void GetEgaisIncomingInvoicesByIds(List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<EgaisIncomingInvoice>> resultHandler)
        {
            getEgaisIncomingInvoicesByIdsCaller.CallAsync(new object[] {ids}, resultHandler, errorHandler);
        }

        public void GetEgaisMarkConfirmByInvoiceId(Guid? id, AsyncErrorHandler errorHandler, Action<ICollection<EgaisMarkConfirm>> resultHandler)
        {
            getEgaisMarkConfirmByInvoiceIdCaller.CallAsync(new object[] {id}, resultHandler, errorHandler);
        }

        public void GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, AsyncErrorHandler errorHandler, Action<Dictionary<string, int>> resultHandler)
        {
            getMarkCountByBRegIdCaller.CallAsync(new object[] {balanceDocument}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The validation result arrives through resultHandler. Any failure of the call itself goes
        /// to errorHandler.
        /// </summary>
        public void SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
        {
            saveOrUpdateDocumentCaller.CallAsync(new object[] {newDocument}, resultHandler, errorHandler);
        }

        public void SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler)
        {
            saveOrUpdateDocumentsToSendCaller.CallAsync(new object[] {documents}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Unlike its object-typed CreateCall and Task forms, this overload takes a non-generic
        /// Action as the result handler. It still passes it to CallAsync in the resultHandler
        /// position.
        /// </summary>
        public void SendDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            sendDocumentCaller.CallAsync(new object[] {documentId}, resultHandler, errorHandler);
        }

        public void SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, Dictionary<string, string> parameters, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler)
        {
            sendNewQueryOrganizationRequestCaller.CallAsync(new object[] {sourceRarId, apiVersion, parameters}, resultHandler, errorHandler);
        }

        public void SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler)
        {
            sendNewSetTtnVersionRequestCaller.CallAsync(new object[] {sourceRarId, newWayBillVersion}, resultHandler, errorHandler);
        }

        public void SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler)
        {
            sendQueryResendInvoiceDocumentCaller.CallAsync(new object[] {documentId, skipValidation}, resultHandler, errorHandler);
        }

        /// <summary>
        /// breakLock goes into the array at index 1, as in the other two forms of
        /// StartDocumentUpdates.
        /// </summary>
        public void StartDocumentUpdates(Guid? documentId, bool breakLock, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            startDocumentUpdatesCaller.CallAsync(new object[] {documentId, breakLock}, resultHandler, errorHandler);
        }

        public void StopDocumentUpdates(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            stopDocumentUpdatesCaller.CallAsync(new object[] {documentId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// This is the last callback overload. It follows the same swap of handler order as the
        /// rest of the group.
        /// </summary>
        public void UnDeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            unDeleteDocumentCaller.CallAsync(new object[] {documentId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// First of the Task overloads. asyncState is passed through untouched. requestTimeout
        /// defaults to null, and that null is forwarded to Call as is, so this class applies no
        /// timeout of its own.
        /// </summary>
        public System.Threading.Tasks.Task<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(string sourceRarId, HashSet<string> wbRegIds, bool skipValidation, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createAndSendQueryResendInvoicesCaller.Call<EgaisResendInvoiceSendResult>(new object[] {sourceRarId, wbRegIds, skipValidation}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<int> CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, HashSet<string> bRegIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createMarkBalanceRequestsForBRegIdsCaller.Call<int>(new object[] {sourceRarId, department, bRegIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// For example, DeleteDocument(id, null) calls Call&lt;bool&gt; with {id}, a null
        /// asyncState and a null requestTimeout.
        /// </summary>
        public System.Threading.Tasks.Task<bool> DeleteDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteDocumentCaller.Call<bool>(new object[] {documentId}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisDocumentCaller.Call<EgaisAbstractDocument>(new object[] {documentType, id}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisDocumentByRegIdCaller.Call<EgaisAbstractDocument>(new object[] {documentType, id}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The longest argument list in the class. The optional requestTimeout comes after
        /// asyncState, so callers can omit only the timeout.
        /// </summary>
        public System.Threading.Tasks.Task<List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, ICollection<Guid> departmentIds, ICollection<EgaisConnectionSettings> connections, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisDocumentsCaller.Call<List<EgaisAbstractDocument>>(new object[] {dateFrom, dateTo, includeDeleted, departmentIds, connections}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, ICollection<string> fsRarIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisDocumentsForAlcoholJournalCaller.Call<List<EgaisAbstractInternalDocument>>(new object[] {dateFrom, dateTo, fsRarIds}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(List<Guid> ids, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisIncomingInvoicesByIdsCaller.Call<List<EgaisIncomingInvoice>>(new object[] {ids}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getEgaisMarkConfirmByInvoiceIdCaller.Call<ICollection<EgaisMarkConfirm>>(new object[] {id}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<Dictionary<string, int>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getMarkCountByBRegIdCaller.Call<Dictionary<string, int>>(new object[] {balanceDocument}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns Task&lt;DocumentValidationResult&gt;. The batch form below returns
        /// Task&lt;List&lt;DocumentValidationResult&gt;&gt; for a list argument.
        /// </summary>
        public System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveOrUpdateDocumentCaller.Call<DocumentValidationResult>(new object[] {newDocument}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(List<EgaisAbstractInternalDocument> documents, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveOrUpdateDocumentsToSendCaller.Call<List<DocumentValidationResult>>(new object[] {documents}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The task is typed object, matching the CreateCall form. The callback form instead takes
        /// a non-generic Action.
        /// </summary>
        public System.Threading.Tasks.Task<object> SendDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return sendDocumentCaller.Call<object>(new object[] {documentId}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisQueryOrganization> SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, Dictionary<string, string> parameters, object asyncState, TimeSpan? requestTimeout = null)
        {
            return sendNewQueryOrganizationRequestCaller.Call<EgaisQueryOrganization>(new object[] {sourceRarId, apiVersion, parameters}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisQueryOrganization> SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion, object asyncState, TimeSpan? requestTimeout = null)
        {
            return sendNewSetTtnVersionRequestCaller.Call<EgaisQueryOrganization>(new object[] {sourceRarId, newWayBillVersion}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation, object asyncState, TimeSpan? requestTimeout = null)
        {
            return sendQueryResendInvoiceDocumentCaller.Call<EgaisResendInvoiceSendResult>(new object[] {documentId, skipValidation}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The same {documentId, breakLock} array as the other two forms, with asyncState and the
        /// optional timeout added.
        /// </summary>
        public System.Threading.Tasks.Task<bool> StartDocumentUpdates(Guid? documentId, bool breakLock, object asyncState, TimeSpan? requestTimeout = null)
        {
            return startDocumentUpdatesCaller.Call<bool>(new object[] {documentId, breakLock}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> StopDocumentUpdates(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return stopDocumentUpdatesCaller.Call<bool>(new object[] {documentId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Ends the Task group. Every remote method registered in the constructor has exactly one
        /// CreateCall, one CallAsync and one Call overload in this class.
        /// </summary>
        public System.Threading.Tasks.Task<bool> UnDeleteDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return unDeleteDocumentCaller.Call<bool>(new object[] {documentId}, asyncState, requestTimeout);
        }
    }
}
