/*
 * Wraps four remote operations of EgaisDocumentsFrontService. The first takes a document type and
 * an optional id, the second a collection of connection strings, and the last two save one
 * EgaisMarkConfirm or a list of them and get DocumentValidationResult values back. Each operation
 * has one RemoteMethodCaller, prepared in the constructor, and three overloads that reach it.
 * CreateCall returns an IServiceMethodCall, CallAsync reports through a result callback and an
 * error callback, and Call returns a Task. The overloads pass their parameters in the order the
 * constructor registered them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Brarovo.Data.V3 {
	internal class EgaisDocumentsFrontService : IEgaisDocumentsFrontService {
		/// <summary>
		/// Holds one caller per remote operation. Each is created once in the constructor and
		/// shared by that operation's three overloads, and none is reassigned afterwards.
		/// </summary>
		readonly RemoteMethodCaller getEgaisDocumentForFrontCaller;
		readonly RemoteMethodCaller getEgaisDocumentsForFrontCaller;
		readonly RemoteMethodCaller saveOrUpdateEgaisMarkConfirmFromFrontCaller;
		readonly RemoteMethodCaller saveOrUpdateEgaisMarkConfirmsFromFrontCaller;

		internal EgaisDocumentsFrontService() {
			getEgaisDocumentForFrontCaller = new RemoteMethodCaller("EgaisDocumentsFrontService", "getEgaisDocumentForFront");
			// The argument names and types registered here describe the remote signature. The
			// arrays built in the CallAsync and Call overloads below list the values in this same
			// order, for example documentType before id.
			getEgaisDocumentForFrontCaller.AddArg("documentType", typeof (EgaisDocumentTypes));
			getEgaisDocumentForFrontCaller.AddArg("id", typeof (Guid?));
			getEgaisDocumentsForFrontCaller = new RemoteMethodCaller("EgaisDocumentsFrontService", "getEgaisDocumentsForFront");
			getEgaisDocumentsForFrontCaller.AddArg("connections", typeof (ICollection<string>));
			saveOrUpdateEgaisMarkConfirmFromFrontCaller = new RemoteMethodCaller("EgaisDocumentsFrontService", "saveOrUpdateEgaisMarkConfirmFromFront");
			saveOrUpdateEgaisMarkConfirmFromFrontCaller.AddArg("newDocument", typeof (EgaisMarkConfirm));
			saveOrUpdateEgaisMarkConfirmsFromFrontCaller = new RemoteMethodCaller("EgaisDocumentsFrontService", "saveOrUpdateEgaisMarkConfirmsFromFront");
			// The batch save registers a single List argument, so the whole list is passed as one
			// value. Its overloads expect a List of DocumentValidationResult back.
			saveOrUpdateEgaisMarkConfirmsFromFrontCaller.AddArg("documents", typeof (List<EgaisMarkConfirm>));
		}

		#region EgaisDocumentsFrontService Members
		public IServiceMethodCall<ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id) {
			return getEgaisDocumentForFrontCaller.CreateCall<ICollection<EgaisAbstractDocument>>(documentType, id);
		}

		public IServiceMethodCall<List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(ICollection<string> connections) {
			return getEgaisDocumentsForFrontCaller.CreateCall<List<EgaisAbstractDocument>>(connections);
		}

		public IServiceMethodCall<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument) {
			return saveOrUpdateEgaisMarkConfirmFromFrontCaller.CreateCall<DocumentValidationResult>(newDocument);
		}

		public IServiceMethodCall<List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents) {
			return saveOrUpdateEgaisMarkConfirmsFromFrontCaller.CreateCall<List<DocumentValidationResult>>(documents);
		}

		/// <summary>
		/// Every callback overload passes null as the last CallAsync argument. Results arrive
		/// through resultHandler and failures through errorHandler.
		/// </summary>
		public void GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, AsyncErrorHandler errorHandler, Action<ICollection<EgaisAbstractDocument>> resultHandler) {
			getEgaisDocumentForFrontCaller.CallAsync(new object[] { documentType, id }, resultHandler, errorHandler, null);
		}

		public void GetEgaisDocumentsForFront(ICollection<string> connections, AsyncErrorHandler errorHandler, Action<List<EgaisAbstractDocument>> resultHandler) {
			getEgaisDocumentsForFrontCaller.CallAsync(new object[] { connections }, resultHandler, errorHandler, null);
		}

		public void SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler) {
			saveOrUpdateEgaisMarkConfirmFromFrontCaller.CallAsync(new object[] { newDocument }, resultHandler, errorHandler, null);
		}

		public void SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler) {
			saveOrUpdateEgaisMarkConfirmsFromFrontCaller.CallAsync(new object[] { documents }, resultHandler, errorHandler, null);
		}

		#endregion

		#region EgaisDocumentsFrontService .net 4.5 Members
		/// <summary>
		/// In the Task-returning form, asyncState is handed to the caller as given, and
		/// requestTimeout is null when the argument is omitted.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EgaisAbstractDocument>> GetEgaisDocumentForFront(EgaisDocumentTypes documentType, Guid? id, object asyncState, TimeSpan? requestTimeout = null) {
			return getEgaisDocumentForFrontCaller.Call<ICollection<EgaisAbstractDocument>>(new object[] { documentType, id }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<List<EgaisAbstractDocument>> GetEgaisDocumentsForFront(ICollection<string> connections, object asyncState, TimeSpan? requestTimeout = null) {
			return getEgaisDocumentsForFrontCaller.Call<List<EgaisAbstractDocument>>(new object[] { connections }, asyncState, requestTimeout);
		}

		public System.Threading.Tasks.Task<DocumentValidationResult> SaveOrUpdateEgaisMarkConfirmFromFront(EgaisMarkConfirm newDocument, object asyncState, TimeSpan? requestTimeout = null) {
			return saveOrUpdateEgaisMarkConfirmFromFrontCaller.Call<DocumentValidationResult>(new object[] { newDocument }, asyncState, requestTimeout);
		}

		/// <summary>
		/// As in the other Task forms, the documents list is the single element of the argument
		/// array and is not spread into it, which matches the one registered documents argument.
		/// </summary>
		public System.Threading.Tasks.Task<List<DocumentValidationResult>> SaveOrUpdateEgaisMarkConfirmsFromFront(List<EgaisMarkConfirm> documents, object asyncState, TimeSpan? requestTimeout = null) {
			return saveOrUpdateEgaisMarkConfirmsFromFrontCaller.Call<List<DocumentValidationResult>>(new object[] { documents }, asyncState, requestTimeout);
		}

		#endregion
	}
}
