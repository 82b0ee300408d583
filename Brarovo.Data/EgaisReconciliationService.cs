/*
 * Wraps six read operations of the "egaisReconciliation" service. The constructor registers each
 * operation's argument names and types on its own RemoteMethodCaller, and every public method then
 * forwards its values positionally to that caller in one of three styles: a call object from
 * CreateCall, a callback pair through CallAsync, or a Task through Call. Several operations take
 * more than one argument, so the order written in each overload has to match the AddArg order, for
 * example fsRarId, dateFrom, dateTo for the document list. Single and batch forms sit side by
 * side: GetReconciliationData takes one fsRarId string, GetBatchReconciliationData a collection of
 * them.
 */
#region

using System;
using System.Collections.Generic;
using Brarovo.Common;

#endregion

namespace Brarovo.Data {
	internal class EgaisReconciliationService : IEgaisReconciliationService {
		/// <summary>
		/// Readonly and assigned only in the constructor, so each caller lives as long as the
		/// service and is reused by all three overloads of its operation.
		/// </summary>
		private readonly RemoteMethodCaller getBatchReconciliationDataCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentListCaller;
		private readonly RemoteMethodCaller getEgaisReconciliationDocumentWithMovementsCaller;
		private readonly RemoteMethodCaller getOpenedPouringMarksCaller;
		private readonly RemoteMethodCaller getReconciliationDataCaller;

		
		internal EgaisReconciliationService() {
			getBatchReconciliationDataCaller = new RemoteMethodCaller("egaisReconciliation", "getBatchReconciliationData");
			// Batch variant: a collection of ids plus the same lastReconciliationDate argument
			// that the single-id getReconciliationData registers below.
			getBatchReconciliationDataCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			getBatchReconciliationDataCaller.AddArg("lastReconciliationDate", typeof(DateTime?));
			getEgaisReconciliationDocumentCaller = new RemoteMethodCaller("egaisReconciliation", "getEgaisReconciliationDocument");
			getEgaisReconciliationDocumentCaller.AddArg("id", typeof(Guid?));
			getEgaisReconciliationDocumentListCaller = new RemoteMethodCaller("egaisReconciliation", "getEgaisReconciliationDocumentList");
			getEgaisReconciliationDocumentListCaller.AddArg("fsRarId", typeof(string));
			getEgaisReconciliationDocumentListCaller.AddArg("dateFrom", typeof(DateTime?));
			getEgaisReconciliationDocumentListCaller.AddArg("dateTo", typeof(DateTime?));
			getEgaisReconciliationDocumentWithMovementsCaller = new RemoteMethodCaller("egaisReconciliation", "getEgaisReconciliationDocumentWithMovements");
			getEgaisReconciliationDocumentWithMovementsCaller.AddArg("id", typeof(Guid?));
			getOpenedPouringMarksCaller = new RemoteMethodCaller("egaisReconciliation", "getOpenedPouringMarks");
			getOpenedPouringMarksCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			// knownRevision is registered as a non-nullable int, unlike the nullable Guid and
			// DateTime arguments elsewhere, so a value is always supplied; 0 is passed on like any
			// other number.
			getOpenedPouringMarksCaller.AddArg("knownRevision", typeof(int));
			getReconciliationDataCaller = new RemoteMethodCaller("egaisReconciliation", "getReconciliationData");
			getReconciliationDataCaller.AddArg("fsRarId", typeof(string));
			getReconciliationDataCaller.AddArg("lastReconciliationDate", typeof(DateTime?));
		}

		#region Синхронные методы
		
		/// <summary>
		/// The result type is a dictionary of item collections keyed by string, whereas the
		/// single-id GetReconciliationData returns one collection; this method builds no dictionary
		/// itself and only names the type given to CreateCall.
		/// </summary>
		public IServiceMethodCall<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate) {
			return getBatchReconciliationDataCaller.CreateCall<Dictionary<string, ICollection<EgaisReconciliationItem>>>(fsRarIds, lastReconciliationDate);
		}
		
		public IServiceMethodCall<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id) {
			return getEgaisReconciliationDocumentCaller.CreateCall<EgaisReconciliationDocument>(id);
		}
		
		/// <summary>
		/// Values are handed over as fsRarId, dateFrom, dateTo, the registered order. Example:
		/// ("A", null, d) sends fsRarId "A", dateFrom null and dateTo d. Both dates are DateTime?,
		/// so swapping them here would still compile.
		/// </summary>
		public IServiceMethodCall<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo) {
			return getEgaisReconciliationDocumentListCaller.CreateCall<ICollection<EgaisReconciliationDocumentListRecord>>(fsRarId, dateFrom, dateTo);
		}
		
		/// <summary>
		/// Takes the same id as GetEgaisReconciliationDocument but uses a separate caller and
		/// remote method, with EgaisReconciliationDocumentResponse as its result type.
		/// </summary>
		public IServiceMethodCall<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id) {
			return getEgaisReconciliationDocumentWithMovementsCaller.CreateCall<EgaisReconciliationDocumentResponse>(id);
		}
		
		public IServiceMethodCall<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision) {
			return getOpenedPouringMarksCaller.CreateCall<EgaisOpenedPouringMarksResult>(fsRarIds, knownRevision);
		}
		
		public IServiceMethodCall<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate) {
			return getReconciliationDataCaller.CreateCall<ICollection<EgaisReconciliationItem>>(fsRarId, lastReconciliationDate);
		}
		#endregion

		#region Асинхронные callback-методы
		
		/// <summary>
		/// Values go into a new object array in registration order; a null lastReconciliationDate
		/// is boxed as a null reference, while one with a value is boxed as a plain DateTime.
		/// </summary>
		public void GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<Dictionary<string, ICollection<EgaisReconciliationItem>>> resultHandler) {
			getBatchReconciliationDataCaller.CallAsync<Dictionary<string, ICollection<EgaisReconciliationItem>>>(new object[] { fsRarIds, lastReconciliationDate }, resultHandler, errorHandler);
		}
		
		public void GetEgaisReconciliationDocument(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocument> resultHandler) {
			getEgaisReconciliationDocumentCaller.CallAsync<EgaisReconciliationDocument>(new object[] { id }, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// resultHandler and errorHandler swap places between this signature and CallAsync, as in
		/// every callback overload here.
		/// </summary>
		public void GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationDocumentListRecord>> resultHandler) {
			getEgaisReconciliationDocumentListCaller.CallAsync<ICollection<EgaisReconciliationDocumentListRecord>>(new object[] { fsRarId, dateFrom, dateTo }, resultHandler, errorHandler);
		}
		
		public void GetEgaisReconciliationDocumentWithMovements(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisReconciliationDocumentResponse> resultHandler) {
			getEgaisReconciliationDocumentWithMovementsCaller.CallAsync<EgaisReconciliationDocumentResponse>(new object[] { id }, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// knownRevision is boxed into the argument array as an int next to the id collection.
		/// </summary>
		public void GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, AsyncErrorHandler errorHandler, Action<EgaisOpenedPouringMarksResult> resultHandler) {
			getOpenedPouringMarksCaller.CallAsync<EgaisOpenedPouringMarksResult>(new object[] { fsRarIds, knownRevision }, resultHandler, errorHandler);
		}
		
		public void GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, AsyncErrorHandler errorHandler, Action<ICollection<EgaisReconciliationItem>> resultHandler) {
			getReconciliationDataCaller.CallAsync<ICollection<EgaisReconciliationItem>>(new object[] { fsRarId, lastReconciliationDate }, resultHandler, errorHandler);
		}
		#endregion

		#region Асинхронные TPL-методы
		
		/// <summary>
		/// Task form: the Task comes straight from Call, asyncState is forwarded as given, and an
		/// omitted requestTimeout is passed as null.
		/// </summary>
		public System.Threading.Tasks.Task<Dictionary<string, ICollection<EgaisReconciliationItem>>> GetBatchReconciliationData(ICollection<string> fsRarIds, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = default) {
			return getBatchReconciliationDataCaller.Call<Dictionary<string, ICollection<EgaisReconciliationItem>>>(new object[] { fsRarIds, lastReconciliationDate }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisReconciliationDocument> GetEgaisReconciliationDocument(Guid? id, object asyncState, TimeSpan? requestTimeout = default) {
			return getEgaisReconciliationDocumentCaller.Call<EgaisReconciliationDocument>(new object[] { id }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<ICollection<EgaisReconciliationDocumentListRecord>> GetEgaisReconciliationDocumentList(string fsRarId, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = default) {
			return getEgaisReconciliationDocumentListCaller.Call<ICollection<EgaisReconciliationDocumentListRecord>>(new object[] { fsRarId, dateFrom, dateTo }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisReconciliationDocumentResponse> GetEgaisReconciliationDocumentWithMovements(Guid? id, object asyncState, TimeSpan? requestTimeout = default) {
			return getEgaisReconciliationDocumentWithMovementsCaller.Call<EgaisReconciliationDocumentResponse>(new object[] { id }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisOpenedPouringMarksResult> GetOpenedPouringMarks(ICollection<string> fsRarIds, int knownRevision, object asyncState, TimeSpan? requestTimeout = default) {
			return getOpenedPouringMarksCaller.Call<EgaisOpenedPouringMarksResult>(new object[] { fsRarIds, knownRevision }, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Like the other overloads it builds a fresh argument array per call, so concurrent calls
		/// through the shared caller do not share the array passed to Call.
		/// </summary>
		public System.Threading.Tasks.Task<ICollection<EgaisReconciliationItem>> GetReconciliationData(string fsRarId, DateTime? lastReconciliationDate, object asyncState, TimeSpan? requestTimeout = default) {
			return getReconciliationDataCaller.Call<ICollection<EgaisReconciliationItem>>(new object[] { fsRarId, lastReconciliationDate }, asyncState, requestTimeout);
		}
		#endregion
	}
}
