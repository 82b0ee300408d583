/*
 * Exposes the remote "egaisDocuments" service to client code as typed C# methods, each of which
 * forwards to a prebuilt RemoteMethodCaller. The constructor creates one caller per remote method
 * and registers that method's parameter names and types in order. Every public method packs its
 * arguments into an object array in that same order and hands it to the matching caller. There are
 * three overloads per remote method: one returns an IServiceMethodCall<T> from CreateCall, one
 * passes result and error callbacks to CallAsync, and one returns a Task from Call. The callers
 * are the only state: they are assigned once per instance and afterwards only read.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.Data.Spi;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.FrontApi.V6.Common.Data.Egais;

namespace Brarovo.Data
{
	/// <summary>
	/// The class keeps no results or per-call data; its only fields are the callers. The internal
	/// constructor limits creation to this assembly, and outside code reaches the class through
	/// IEgaisDocumentsService.
	/// </summary>
	internal class EgaisDocumentsService : IEgaisDocumentsService
	{

		/// <summary>
		/// There is one readonly caller per remote method, named after it. All three overloads of
		/// that method share it, so the argument layout registered for it in the constructor
		/// governs the sync, callback and Task forms alike.
		/// </summary>
		private readonly RemoteMethodCaller createAndSendQueryResendInvoicesCaller;
		private readonly RemoteMethodCaller createMarkBalanceRequestsForBRegIdsCaller;
		private readonly RemoteMethodCaller deleteDocumentCaller;
		private readonly RemoteMethodCaller getEgaisDocumentCaller;
		private readonly RemoteMethodCaller getEgaisDocumentByRegIdCaller;
		private readonly RemoteMethodCaller getEgaisDocumentsCaller;
		private readonly RemoteMethodCaller getEgaisDocumentsForAlcoholJournalCaller;
		private readonly RemoteMethodCaller getEgaisIncomingInvoicesByIdsCaller;
		private readonly RemoteMethodCaller getEgaisMarkConfirmByInvoiceIdCaller;
		private readonly RemoteMethodCaller getMarkCountByBRegIdCaller;
		private readonly RemoteMethodCaller saveOrUpdateDocumentCaller;
		private readonly RemoteMethodCaller saveOrUpdateDocumentsToSendCaller;
		private readonly RemoteMethodCaller sendDocumentCaller;
		private readonly RemoteMethodCaller sendNewQueryOrganizationRequestCaller;
		private readonly RemoteMethodCaller sendNewSetTtnVersionRequestCaller;
		private readonly RemoteMethodCaller sendQueryResendInvoiceDocumentCaller;
		private readonly RemoteMethodCaller startDocumentUpdatesCaller;
		private readonly RemoteMethodCaller stopDocumentUpdatesCaller;
		private readonly RemoteMethodCaller unDeleteDocumentCaller;

		/// <summary>
		/// All callers are built here, before any method can run. In each caller, the first string
		/// is the service name, the same for every caller, and the second is the remote method
		/// name. These strings stand apart from the C# method names, so renaming a wrapper leaves
		/// the remote name unchanged.
		/// </summary>
		internal EgaisDocumentsService()
		{
			// The arguments are registered in this order: the source id string, a HashSet of ids,
			// then the skipValidation flag. All three CreateAndSendQueryResendInvoices overloads
			// build their arrays in this order, so adding or reordering an argument here means
			// editing those arrays too.
			createAndSendQueryResendInvoicesCaller = new RemoteMethodCaller("egaisDocuments", "createAndSendQueryResendInvoices");
			createAndSendQueryResendInvoicesCaller.AddArg("sourceRarId", typeof(string));
			createAndSendQueryResendInvoicesCaller.AddArg("wbRegIds", typeof(System.Collections.Generic.HashSet<string>));
			createAndSendQueryResendInvoicesCaller.AddArg("skipValidation", typeof(bool));

			// The department is registered as a whole DepartmentEntity object rather than an id.
			// The id set comes last, after sourceRarId and department.
			createMarkBalanceRequestsForBRegIdsCaller = new RemoteMethodCaller("egaisDocuments", "createMarkBalanceRequestsForBRegIds");
			createMarkBalanceRequestsForBRegIdsCaller.AddArg("sourceRarId", typeof(string));
			createMarkBalanceRequestsForBRegIdsCaller.AddArg("department", typeof(DepartmentEntity));
			createMarkBalanceRequestsForBRegIdsCaller.AddArg("bRegIds", typeof(System.Collections.Generic.HashSet<string>));

			// deleteDocument, unDeleteDocument, sendDocument and stopDocumentUpdates each register
			// a single "documentId" of type Guid?. A null id is therefore a legal value to pass
			// and is handed on as it is.
			deleteDocumentCaller = new RemoteMethodCaller("egaisDocuments", "deleteDocument");
			deleteDocumentCaller.AddArg("documentId", typeof(Guid?));

			// getEgaisDocument and getEgaisDocumentByRegId both take documentType first and "id"
			// second, but the id types differ: Guid? here and string in the next caller. Overload
			// resolution between the two wrappers depends on that difference.
			getEgaisDocumentCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisDocument");
			getEgaisDocumentCaller.AddArg("documentType", typeof(EgaisDocumentTypes));
			getEgaisDocumentCaller.AddArg("id", typeof(Guid?));

			getEgaisDocumentByRegIdCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisDocumentByRegId");
			getEgaisDocumentByRegIdCaller.AddArg("documentType", typeof(EgaisDocumentTypes));
			getEgaisDocumentByRegIdCaller.AddArg("id", typeof(string));

			// Both dates are nullable and includeDeleted is a plain bool. The two collections are
			// registered by their ICollection interface types, so callers may pass any
			// implementation, such as a List or a HashSet.
			getEgaisDocumentsCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisDocuments");
			getEgaisDocumentsCaller.AddArg("dateFrom", typeof(DateTime?));
			getEgaisDocumentsCaller.AddArg("dateTo", typeof(DateTime?));
			getEgaisDocumentsCaller.AddArg("includeDeleted", typeof(bool));
			getEgaisDocumentsCaller.AddArg("departmentIds", typeof(System.Collections.Generic.ICollection<Guid>));
			getEgaisDocumentsCaller.AddArg("connections", typeof(System.Collections.Generic.ICollection<EgaisConnectionSettings>));

			// Only the date range and a collection of fsRarIds strings are registered here. Unlike
			// getEgaisDocuments, this caller has no includeDeleted flag and no department or
			// connection filters.
			getEgaisDocumentsForAlcoholJournalCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisDocumentsForAlcoholJournal");
			getEgaisDocumentsForAlcoholJournalCaller.AddArg("dateFrom", typeof(DateTime?));
			getEgaisDocumentsForAlcoholJournalCaller.AddArg("dateTo", typeof(DateTime?));
			getEgaisDocumentsForAlcoholJournalCaller.AddArg("fsRarIds", typeof(System.Collections.Generic.ICollection<string>));

			// The ids are registered as the concrete List<Guid>, not ICollection. The typed
			// wrappers therefore accept only a List, and an array or set must be converted first.
			getEgaisIncomingInvoicesByIdsCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisIncomingInvoicesByIds");
			getEgaisIncomingInvoicesByIdsCaller.AddArg("ids", typeof(System.Collections.Generic.List<Guid>));

			// This caller takes a single nullable id. The typed wrappers declare its result as an
			// ICollection of EgaisMarkConfirm rather than a List.
			getEgaisMarkConfirmByInvoiceIdCaller = new RemoteMethodCaller("egaisDocuments", "getEgaisMarkConfirmByInvoiceId");
			getEgaisMarkConfirmByInvoiceIdCaller.AddArg("id", typeof(Guid?));

			// The whole EgaisBalanceDocument is passed, not an id. The wrappers type the result as
			// a Dictionary from string keys to int counts.
			getMarkCountByBRegIdCaller = new RemoteMethodCaller("egaisDocuments", "getMarkCountByBRegId");
			getMarkCountByBRegIdCaller.AddArg("balanceDocument", typeof(EgaisBalanceDocument));

			// This caller takes a single document and yields one DocumentValidationResult. Its
			// batch counterpart below takes a List of documents and yields a List of results.
			saveOrUpdateDocumentCaller = new RemoteMethodCaller("egaisDocuments", "saveOrUpdateDocument");
			saveOrUpdateDocumentCaller.AddArg("newDocument", typeof(EgaisAbstractInternalDocument));

			saveOrUpdateDocumentsToSendCaller = new RemoteMethodCaller("egaisDocuments", "saveOrUpdateDocumentsToSend");
			saveOrUpdateDocumentsToSendCaller.AddArg("documents", typeof(System.Collections.Generic.List<EgaisAbstractInternalDocument>));

			sendDocumentCaller = new RemoteMethodCaller("egaisDocuments", "sendDocument");
			sendDocumentCaller.AddArg("documentId", typeof(Guid?));

			// The parameters dictionary is registered with string keys and values and is passed
			// through untouched. Its contents are not checked here.
			sendNewQueryOrganizationRequestCaller = new RemoteMethodCaller("egaisDocuments", "sendNewQueryOrganizationRequest");
			sendNewQueryOrganizationRequestCaller.AddArg("sourceRarId", typeof(string));
			sendNewQueryOrganizationRequestCaller.AddArg("apiVersion", typeof(EgaisApiVersion));
			sendNewQueryOrganizationRequestCaller.AddArg("parameters", typeof(System.Collections.Generic.Dictionary<string, string>));

			// newWayBillVersion uses the same EgaisApiVersion type as apiVersion in the previous
			// caller. Both callers' wrappers declare EgaisQueryOrganization as their result type.
			sendNewSetTtnVersionRequestCaller = new RemoteMethodCaller("egaisDocuments", "sendNewSetTtnVersionRequest");
			sendNewSetTtnVersionRequestCaller.AddArg("sourceRarId", typeof(string));
			sendNewSetTtnVersionRequestCaller.AddArg("newWayBillVersion", typeof(EgaisApiVersion));

			// skipValidation follows the document id here, just as it follows the id set in
			// createAndSendQueryResendInvoices. Both callers' wrappers share the
			// EgaisResendInvoiceSendResult result type.
			sendQueryResendInvoiceDocumentCaller = new RemoteMethodCaller("egaisDocuments", "sendQueryResendInvoiceDocument");
			sendQueryResendInvoiceDocumentCaller.AddArg("documentId", typeof(Guid?));
			sendQueryResendInvoiceDocumentCaller.AddArg("skipValidation", typeof(bool));

			// breakLock is registered after the id. The matching stopDocumentUpdates caller
			// registers only the id, so the pair is not symmetric in arguments.
			startDocumentUpdatesCaller = new RemoteMethodCaller("egaisDocuments", "startDocumentUpdates");
			startDocumentUpdatesCaller.AddArg("documentId", typeof(Guid?));
			startDocumentUpdatesCaller.AddArg("breakLock", typeof(bool));

			stopDocumentUpdatesCaller = new RemoteMethodCaller("egaisDocuments", "stopDocumentUpdates");
			stopDocumentUpdatesCaller.AddArg("documentId", typeof(Guid?));

			unDeleteDocumentCaller = new RemoteMethodCaller("egaisDocuments", "unDeleteDocument");
			unDeleteDocumentCaller.AddArg("documentId", typeof(Guid?));

		}


		#region Sync calls

		/// <summary>
		/// CreateCall returns an IServiceMethodCall&lt;T&gt; built from the argument array, and the
		/// generic argument fixes the result type the caller will produce. Value-type arguments
		/// such as the bool are boxed into the object array.
		/// </summary>
		public IServiceMethodCall<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(string sourceRarId, System.Collections.Generic.HashSet<string> wbRegIds, bool skipValidation)
		{
			return createAndSendQueryResendInvoicesCaller.CreateCall<EgaisResendInvoiceSendResult>(new object[]{sourceRarId, wbRegIds, skipValidation});
		}

		/// <summary>
		/// This has the same shape as the call above, with three arguments in registration order,
		/// but the result type is int.
		/// </summary>
		public IServiceMethodCall<int> CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, System.Collections.Generic.HashSet<string> bRegIds)
		{
			return createMarkBalanceRequestsForBRegIdsCaller.CreateCall<int>(new object[]{sourceRarId, department, bRegIds});
		}

		/// <summary>
		/// A Guid? that holds no value boxes to a null reference in the array, while one with a
		/// value boxes to a plain Guid. For example, passing null yields an array holding a single
		/// null element.
		/// </summary>
		public IServiceMethodCall<bool> DeleteDocument(Guid? documentId)
		{
			return deleteDocumentCaller.CreateCall<bool>(new object[]{documentId});
		}

		/// <summary>
		/// The result is typed as the base EgaisAbstractDocument whatever documentType is passed.
		/// This method does no cast or check against the requested type.
		/// </summary>
		public IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id)
		{
			return getEgaisDocumentCaller.CreateCall<EgaisAbstractDocument>(new object[]{documentType, id});
		}

		public IServiceMethodCall<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id)
		{
			return getEgaisDocumentByRegIdCaller.CreateCall<EgaisAbstractDocument>(new object[]{documentType, id});
		}

		/// <summary>
		/// There are five arguments, and either date or either collection may be null; a null
		/// appears as a null element at its position. The result type is a List of
		/// EgaisAbstractDocument.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, System.Collections.Generic.ICollection<Guid> departmentIds, System.Collections.Generic.ICollection<EgaisConnectionSettings> connections)
		{
			return getEgaisDocumentsCaller.CreateCall<System.Collections.Generic.List<EgaisAbstractDocument>>(new object[]{dateFrom, dateTo, includeDeleted, departmentIds, connections});
		}

		/// <summary>
		/// The result element type is EgaisAbstractInternalDocument here, narrower than the
		/// EgaisAbstractDocument list returned by GetEgaisDocuments.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.ICollection<string> fsRarIds)
		{
			return getEgaisDocumentsForAlcoholJournalCaller.CreateCall<System.Collections.Generic.List<EgaisAbstractInternalDocument>>(new object[]{dateFrom, dateTo, fsRarIds});
		}

		/// <summary>
		/// The list is passed as the single array element, not spread across the array, so the
		/// remote side receives it as one "ids" argument.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(System.Collections.Generic.List<Guid> ids)
		{
			return getEgaisIncomingInvoicesByIdsCaller.CreateCall<System.Collections.Generic.List<EgaisIncomingInvoice>>(new object[]{ids});
		}

		/// <summary>
		/// The result is declared as ICollection, so code using it should not rely on List-only
		/// members.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id)
		{
			return getEgaisMarkConfirmByInvoiceIdCaller.CreateCall<System.Collections.Generic.ICollection<EgaisMarkConfirm>>(new object[]{id});
		}

		/// <summary>
		/// The result maps each string key to an int count, as declared by the generic argument
		/// given to CreateCall.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.Dictionary<string, int>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument)
		{
			return getMarkCountByBRegIdCaller.CreateCall<System.Collections.Generic.Dictionary<string, int>>(new object[]{balanceDocument});
		}

		/// <summary>
		/// The validation result comes back as the call's value, not as an exception, so callers
		/// read it to learn whether the save was accepted.
		/// </summary>
		public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument)
		{
			return saveOrUpdateDocumentCaller.CreateCall<DocumentValidationResult>(new object[]{newDocument});
		}

		/// <summary>
		/// The document list travels as a single argument, and the result is a List of validation
		/// results rather than a single one.
		/// </summary>
		public IServiceMethodCall<System.Collections.Generic.List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(System.Collections.Generic.List<EgaisAbstractInternalDocument> documents)
		{
			return saveOrUpdateDocumentsToSendCaller.CreateCall<System.Collections.Generic.List<DocumentValidationResult>>(new object[]{documents});
		}

		/// <summary>
		/// The result type is object because this method declares no meaningful value, in contrast
		/// to the bool returned by DeleteDocument and StartDocumentUpdates.
		/// </summary>
		public IServiceMethodCall<object> SendDocument(Guid? documentId)
		{
			return sendDocumentCaller.CreateCall<object>(new object[]{documentId});
		}

		public IServiceMethodCall<EgaisQueryOrganization> SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, System.Collections.Generic.Dictionary<string, string> parameters)
		{
			return sendNewQueryOrganizationRequestCaller.CreateCall<EgaisQueryOrganization>(new object[]{sourceRarId, apiVersion, parameters});
		}

		/// <summary>
		/// This passes two arguments in registration order. It shares its result type with
		/// SendNewQueryOrganizationRequest.
		/// </summary>
		public IServiceMethodCall<EgaisQueryOrganization> SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion)
		{
			return sendNewSetTtnVersionRequestCaller.CreateCall<EgaisQueryOrganization>(new object[]{sourceRarId, newWayBillVersion});
		}

		/// <summary>
		/// skipValidation is passed after the id. That matches the constructor's order, which is
		/// the reverse of how CreateAndSendQueryResendInvoices places its flag relative to its
		/// source id.
		/// </summary>
		public IServiceMethodCall<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation)
		{
			return sendQueryResendInvoiceDocumentCaller.CreateCall<EgaisResendInvoiceSendResult>(new object[]{documentId, skipValidation});
		}

		/// <summary>
		/// breakLock is forwarded as a boxed bool. The bool result is passed back unchanged from
		/// the caller.
		/// </summary>
		public IServiceMethodCall<bool> StartDocumentUpdates(Guid? documentId, bool breakLock)
		{
			return startDocumentUpdatesCaller.CreateCall<bool>(new object[]{documentId, breakLock});
		}

		public IServiceMethodCall<bool> StopDocumentUpdates(Guid? documentId)
		{
			return stopDocumentUpdatesCaller.CreateCall<bool>(new object[]{documentId});
		}

		public IServiceMethodCall<bool> UnDeleteDocument(Guid? documentId)
		{
			return unDeleteDocumentCaller.CreateCall<bool>(new object[]{documentId});
		}
		#endregion
		#region Async calls

		/// <summary>
		/// In this callback form, CallAsync receives the argument array, then resultHandler, then
		/// errorHandler. That is the reverse of the order of these two in the method's own
		/// parameter list, so any new callback overload must keep the same swap. The method returns
		/// nothing; results arrive only through the handlers.
		/// </summary>
		public void CreateAndSendQueryResendInvoices(string sourceRarId, System.Collections.Generic.HashSet<string> wbRegIds, bool skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler)
		{
			createAndSendQueryResendInvoicesCaller.CallAsync(new object[]{sourceRarId, wbRegIds, skipValidation}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler takes an int, matching the type the sync overload gives to CreateCall.
		/// </summary>
		public void CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, System.Collections.Generic.HashSet<string> bRegIds, AsyncErrorHandler errorHandler, Action<int> resultHandler)
		{
			createMarkBalanceRequestsForBRegIdsCaller.CallAsync(new object[]{sourceRarId, department, bRegIds}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The argument array is built exactly as in the sync overload, so both forms send the same
		/// values.
		/// </summary>
		public void DeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			deleteDocumentCaller.CallAsync(new object[]{documentId}, resultHandler, errorHandler);
		}

		public void GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler)
		{
			getEgaisDocumentCaller.CallAsync(new object[]{documentType, id}, resultHandler, errorHandler);
		}

		public void GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id, AsyncErrorHandler errorHandler, Action<EgaisAbstractDocument> resultHandler)
		{
			getEgaisDocumentByRegIdCaller.CallAsync(new object[]{documentType, id}, resultHandler, errorHandler);
		}

		/// <summary>
		/// This overload has seven parameters: the five remote arguments followed by the two
		/// handlers. Only the first five go into the array.
		/// </summary>
		public void GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, System.Collections.Generic.ICollection<Guid> departmentIds, System.Collections.Generic.ICollection<EgaisConnectionSettings> connections, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<EgaisAbstractDocument>> resultHandler)
		{
			getEgaisDocumentsCaller.CallAsync(new object[]{dateFrom, dateTo, includeDeleted, departmentIds, connections}, resultHandler, errorHandler);
		}

		public void GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<EgaisAbstractInternalDocument>> resultHandler)
		{
			getEgaisDocumentsForAlcoholJournalCaller.CallAsync(new object[]{dateFrom, dateTo, fsRarIds}, resultHandler, errorHandler);
		}

		public void GetEgaisIncomingInvoicesByIds(System.Collections.Generic.List<Guid> ids, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<EgaisIncomingInvoice>> resultHandler)
		{
			getEgaisIncomingInvoicesByIdsCaller.CallAsync(new object[]{ids}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives an ICollection, the same result type as the sync and Task
		/// overloads.
		/// </summary>
		public void GetEgaisMarkConfirmByInvoiceId(Guid? id, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<EgaisMarkConfirm>> resultHandler)
		{
			getEgaisMarkConfirmByInvoiceIdCaller.CallAsync(new object[]{id}, resultHandler, errorHandler);
		}

		public void GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<string, int>> resultHandler)
		{
			getMarkCountByBRegIdCaller.CallAsync(new object[]{balanceDocument}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives the DocumentValidationResult, so any rejection is seen in the
		/// result callback rather than in errorHandler.
		/// </summary>
		public void SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler)
		{
			saveOrUpdateDocumentCaller.CallAsync(new object[]{newDocument}, resultHandler, errorHandler);
		}

		public void SaveOrUpdateDocumentsToSend(System.Collections.Generic.List<EgaisAbstractInternalDocument> documents, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<DocumentValidationResult>> resultHandler)
		{
			saveOrUpdateDocumentsToSendCaller.CallAsync(new object[]{documents}, resultHandler, errorHandler);
		}

		/// <summary>
		/// This is the only callback overload whose result handler is a parameterless Action rather
		/// than an Action&lt;T&gt;. It therefore binds to a CallAsync overload that takes a
		/// callback with no value, in line with the object result type used elsewhere for
		/// SendDocument.
		/// </summary>
		public void SendDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			sendDocumentCaller.CallAsync(new object[]{documentId}, resultHandler, errorHandler);
		}

		public void SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, System.Collections.Generic.Dictionary<string, string> parameters, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler)
		{
			sendNewQueryOrganizationRequestCaller.CallAsync(new object[]{sourceRarId, apiVersion, parameters}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler type matches the other overloads of this method: an Action of
		/// EgaisQueryOrganization.
		/// </summary>
		public void SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion, AsyncErrorHandler errorHandler, Action<EgaisQueryOrganization> resultHandler)
		{
			sendNewSetTtnVersionRequestCaller.CallAsync(new object[]{sourceRarId, newWayBillVersion}, resultHandler, errorHandler);
		}

		public void SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation, AsyncErrorHandler errorHandler, Action<EgaisResendInvoiceSendResult> resultHandler)
		{
			sendQueryResendInvoiceDocumentCaller.CallAsync(new object[]{documentId, skipValidation}, resultHandler, errorHandler);
		}

		/// <summary>
		/// The handler receives the bool result. Both the id and breakLock are packed in the same
		/// order as in the other two overloads.
		/// </summary>
		public void StartDocumentUpdates(Guid? documentId, bool breakLock, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			startDocumentUpdatesCaller.CallAsync(new object[]{documentId, breakLock}, resultHandler, errorHandler);
		}

		public void StopDocumentUpdates(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			stopDocumentUpdatesCaller.CallAsync(new object[]{documentId}, resultHandler, errorHandler);
		}

		/// <summary>
		/// This has the same one-element argument layout as DeleteDocument, with a separate caller
		/// for the opposite remote method.
		/// </summary>
		public void UnDeleteDocument(Guid? documentId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
		{
			unDeleteDocumentCaller.CallAsync(new object[]{documentId}, resultHandler, errorHandler);
		}
		#endregion

		#region Task<Async calls>

		/// <summary>
		/// [PublicAPI] is the JetBrains annotation marking the member as used from outside, so code
		/// analysis does not report it as unused. The Task is the one returned by Call. asyncState
		/// and requestTimeout are passed after the argument array, and a null timeout, the default,
		/// is forwarded as null.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisResendInvoiceSendResult> CreateAndSendQueryResendInvoices(string sourceRarId, System.Collections.Generic.HashSet<string> wbRegIds, bool skipValidation, object asyncState, TimeSpan? requestTimeout = null)
		{
			return createAndSendQueryResendInvoicesCaller.Call<EgaisResendInvoiceSendResult>(new object[]{sourceRarId, wbRegIds, skipValidation},  asyncState, requestTimeout);
		}

		/// <summary>
		/// This has the same argument packing as the other two overloads, with the result delivered
		/// through Task&lt;int&gt;.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<int> CreateMarkBalanceRequestsForBRegIds(string sourceRarId, DepartmentEntity department, System.Collections.Generic.HashSet<string> bRegIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return createMarkBalanceRequestsForBRegIdsCaller.Call<int>(new object[]{sourceRarId, department, bRegIds},  asyncState, requestTimeout);
		}

		/// <summary>
		/// It differs from the callback overload by taking an object asyncState in place of the
		/// handler pair. The Task carries the bool result.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<bool> DeleteDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return deleteDocumentCaller.Call<bool>(new object[]{documentId},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisAbstractDocument> GetEgaisDocument(EgaisDocumentTypes documentType, Guid? id, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisDocumentCaller.Call<EgaisAbstractDocument>(new object[]{documentType, id},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisAbstractDocument> GetEgaisDocumentByRegId(EgaisDocumentTypes documentType, string id, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisDocumentByRegIdCaller.Call<EgaisAbstractDocument>(new object[]{documentType, id},  asyncState, requestTimeout);
		}

		/// <summary>
		/// All five remote arguments go into the array; asyncState and requestTimeout are passed to
		/// Call separately, not as remote arguments.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.List<EgaisAbstractDocument>> GetEgaisDocuments(DateTime? dateFrom, DateTime? dateTo, bool includeDeleted, System.Collections.Generic.ICollection<Guid> departmentIds, System.Collections.Generic.ICollection<EgaisConnectionSettings> connections, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisDocumentsCaller.Call<System.Collections.Generic.List<EgaisAbstractDocument>>(new object[]{dateFrom, dateTo, includeDeleted, departmentIds, connections},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.List<EgaisAbstractInternalDocument>> GetEgaisDocumentsForAlcoholJournal(DateTime? dateFrom, DateTime? dateTo, System.Collections.Generic.ICollection<string> fsRarIds, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisDocumentsForAlcoholJournalCaller.Call<System.Collections.Generic.List<EgaisAbstractInternalDocument>>(new object[]{dateFrom, dateTo, fsRarIds},  asyncState, requestTimeout);
		}

		/// <summary>
		/// Only the List of ids is sent. The timeout, if given, goes to Call alongside asyncState.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.List<EgaisIncomingInvoice>> GetEgaisIncomingInvoicesByIds(System.Collections.Generic.List<Guid> ids, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisIncomingInvoicesByIdsCaller.Call<System.Collections.Generic.List<EgaisIncomingInvoice>>(new object[]{ids},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<EgaisMarkConfirm>> GetEgaisMarkConfirmByInvoiceId(Guid? id, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getEgaisMarkConfirmByInvoiceIdCaller.Call<System.Collections.Generic.ICollection<EgaisMarkConfirm>>(new object[]{id},  asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task result is the Dictionary of string keys to int counts declared for this method.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, int>> GetMarkCountByBRegId(EgaisBalanceDocument balanceDocument, object asyncState, TimeSpan? requestTimeout = null)
		{
			return getMarkCountByBRegIdCaller.Call<System.Collections.Generic.Dictionary<string, int>>(new object[]{balanceDocument},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateDocument(EgaisAbstractInternalDocument newDocument, object asyncState, TimeSpan? requestTimeout = null)
		{
			return saveOrUpdateDocumentCaller.Call<DocumentValidationResult>(new object[]{newDocument},  asyncState, requestTimeout);
		}

		/// <summary>
		/// The Task resolves to the list of validation results for the batch of documents.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<System.Collections.Generic.List<DocumentValidationResult>> SaveOrUpdateDocumentsToSend(System.Collections.Generic.List<EgaisAbstractInternalDocument> documents, object asyncState, TimeSpan? requestTimeout = null)
		{
			return saveOrUpdateDocumentsToSendCaller.Call<System.Collections.Generic.List<DocumentValidationResult>>(new object[]{documents},  asyncState, requestTimeout);
		}

		/// <summary>
		/// Unlike the callback form, this Task overload keeps object as its result type, so
		/// awaiting it yields an object value.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<object> SendDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return sendDocumentCaller.Call<object>(new object[]{documentId},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisQueryOrganization> SendNewQueryOrganizationRequest(string sourceRarId, EgaisApiVersion apiVersion, System.Collections.Generic.Dictionary<string, string> parameters, object asyncState, TimeSpan? requestTimeout = null)
		{
			return sendNewQueryOrganizationRequestCaller.Call<EgaisQueryOrganization>(new object[]{sourceRarId, apiVersion, parameters},  asyncState, requestTimeout);
		}

		/// <summary>
		/// Both arguments are packed in registration order, and the Task yields an
		/// EgaisQueryOrganization.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisQueryOrganization> SendNewSetTtnVersionRequest(string sourceRarId, EgaisApiVersion newWayBillVersion, object asyncState, TimeSpan? requestTimeout = null)
		{
			return sendNewSetTtnVersionRequestCaller.Call<EgaisQueryOrganization>(new object[]{sourceRarId, newWayBillVersion},  asyncState, requestTimeout);
		}

		[PublicAPI]
		public System.Threading.Tasks.Task<EgaisResendInvoiceSendResult> SendQueryResendInvoiceDocument(Guid? documentId, bool skipValidation, object asyncState, TimeSpan? requestTimeout = null)
		{
			return sendQueryResendInvoiceDocumentCaller.Call<EgaisResendInvoiceSendResult>(new object[]{documentId, skipValidation},  asyncState, requestTimeout);
		}

		/// <summary>
		/// breakLock stays a remote argument in the array, while asyncState and requestTimeout are
		/// passed outside it.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<bool> StartDocumentUpdates(Guid? documentId, bool breakLock, object asyncState, TimeSpan? requestTimeout = null)
		{
			return startDocumentUpdatesCaller.Call<bool>(new object[]{documentId, breakLock},  asyncState, requestTimeout);
		}

		/// <summary>
		/// The only remote argument is the id; the Task yields the bool returned by the remote
		/// method.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<bool> StopDocumentUpdates(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return stopDocumentUpdatesCaller.Call<bool>(new object[]{documentId},  asyncState, requestTimeout);
		}

		/// <summary>
		/// This is the last Task overload. Like every other overload in the class, it only packs
		/// arguments and delegates, so all behaviour beyond argument order lives in
		/// RemoteMethodCaller.
		/// </summary>
		[PublicAPI]
		public System.Threading.Tasks.Task<bool> UnDeleteDocument(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return unDeleteDocumentCaller.Call<bool>(new object[]{documentId},  asyncState, requestTimeout);
		}

		#endregion

	}
}
