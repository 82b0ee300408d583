/*
 * Exposes five remote ConsolidatedOrderService operations to client code, each in three call
 * styles. The constructor builds one RemoteMethodCaller per operation and registers the remote
 * service name, the remote method name and each argument's name and declared type, in order. Every
 * public method packs its parameters into an object array in that same order and hands it to the
 * matching caller. CreateCall returns an IServiceMethodCall, CallAsync reports through an error
 * handler and a result handler, and Call returns a Task that takes a state object and an optional
 * request timeout. The callers are readonly and built only in the constructor, so every call on
 * one instance shares them.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.AccessNet;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.SoapNet.Caching;
using System.Threading.Tasks;
using Brarovo.Framework.Security;


namespace Brarovo.Data.V3 {
	/// <summary>
	/// The class and its constructor are both internal, so code outside this assembly cannot
	/// construct it directly and uses it through IConsolidatedOrderService.
	/// </summary>
	internal class ConsolidatedOrderService : IConsolidatedOrderService {
		/// <summary>
		/// One caller per remote operation. Each is configured once in the constructor and reused
		/// by all three call styles of that operation.
		/// </summary>
		private readonly RemoteMethodCaller getConsolidatedOrderLinkedDocumentsIdsCaller;
		private readonly RemoteMethodCaller saveConsolidatedOrderDocumentCaller;
		private readonly RemoteMethodCaller selectConsolidatedOrderCaller;
		private readonly RemoteMethodCaller selectConsolidatedOrderFieldsCaller;
		private readonly RemoteMethodCaller selectIntegratedOrdersCaller;

		/// <summary>
		/// Registers the argument list of each remote method. The public methods pass their values
		/// positionally in the order given to AddArg. Adding, removing or reordering an AddArg here
		/// must therefore be matched in every object array for that operation below, in all three
		/// overloads.
		/// </summary>
		internal ConsolidatedOrderService() {
			getConsolidatedOrderLinkedDocumentsIdsCaller = new RemoteMethodCaller("ConsolidatedOrderService", "getConsolidatedOrderLinkedDocumentsIds");
			// The date and the blank id are declared nullable, so callers may pass null for them.
			// The two flags are plain Boolean and cannot be null.
			getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("date", typeof(DateTime?));
			getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("departmentTo", typeof(DepartmentEntity));
			getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("orderBlankId", typeof(Guid?));
			getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("includeDeleted", typeof(Boolean));
			getConsolidatedOrderLinkedDocumentsIdsCaller.AddArg("processedOnly", typeof(Boolean));

			saveConsolidatedOrderDocumentCaller = new RemoteMethodCaller("ConsolidatedOrderService", "saveConsolidatedOrderDocument");
			saveConsolidatedOrderDocumentCaller.AddArg("document", typeof(ConsolidatedOrderDocument));
			saveConsolidatedOrderDocumentCaller.AddArg("deleteOnly", typeof(Boolean));

			selectConsolidatedOrderCaller = new RemoteMethodCaller("ConsolidatedOrderService", "selectConsolidatedOrder");
			selectConsolidatedOrderCaller.AddArg("date", typeof(DateTime?));
			selectConsolidatedOrderCaller.AddArg("departmentTo", typeof(DepartmentEntity));

			selectConsolidatedOrderFieldsCaller = new RemoteMethodCaller("ConsolidatedOrderService", "selectConsolidatedOrderFields");
			selectConsolidatedOrderFieldsCaller.AddArg("date", typeof(DateTime?));
			selectConsolidatedOrderFieldsCaller.AddArg("departmentTo", typeof(DepartmentEntity));
			selectConsolidatedOrderFieldsCaller.AddArg("orderBlankId", typeof(Guid?));

			selectIntegratedOrdersCaller = new RemoteMethodCaller("ConsolidatedOrderService", "selectIntegratedOrders");
			selectIntegratedOrdersCaller.AddArg("dateFrom", typeof(DateTime?));
			selectIntegratedOrdersCaller.AddArg("dateTo", typeof(DateTime?));
			selectIntegratedOrdersCaller.AddArg("dateSettings", typeof(BusinessDateSettings));
		}

		/// <summary>
		/// Returns the IServiceMethodCall from CreateCall rather than a result. The five values go
		/// in the order the constructor registered them: date, departmentTo, orderBlankId,
		/// includeDeleted, processedOnly.
		/// </summary>
		public IServiceMethodCall<Dictionary<DocumentType, List<Guid>>> GetConsolidatedOrderLinkedDocumentsIds(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, bool includeDeleted, bool processedOnly) {
			return getConsolidatedOrderLinkedDocumentsIdsCaller.CreateCall<Dictionary<DocumentType, List<Guid>>>(new object[] { date, departmentTo, orderBlankId, includeDeleted, processedOnly });
		}

		/// <summary>
		/// The call is typed as object, and its callback overload takes a parameterless Action, so
		/// no result value is passed on to callers.
		/// </summary>
		public IServiceMethodCall<object> SaveConsolidatedOrderDocument(ConsolidatedOrderDocument document, bool deleteOnly) {
			return saveConsolidatedOrderDocumentCaller.CreateCall<object>(new object[] { document, deleteOnly });
		}

		/// <summary>
		/// Takes only date and departmentTo. Unlike the fields and linked-ids operations, it has no
		/// orderBlankId.
		/// </summary>
		public IServiceMethodCall<ConsolidatedOrderDocument> SelectConsolidatedOrder(DateTime? date, DepartmentEntity departmentTo) {
			return selectConsolidatedOrderCaller.CreateCall<ConsolidatedOrderDocument>(new object[] { date, departmentTo });
		}

		public IServiceMethodCall<List<ConsolidatedOrderField>> SelectConsolidatedOrderFields(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId) {
			return selectConsolidatedOrderFieldsCaller.CreateCall<List<ConsolidatedOrderField>>(new object[] { date, departmentTo, orderBlankId });
		}

		public IServiceMethodCall<List<IntegratedProductionOrder>> SelectIntegratedOrders(DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings) {
			return selectIntegratedOrdersCaller.CreateCall<List<IntegratedProductionOrder>>(new object[] { dateFrom, dateTo, dateSettings });
		}

		/// <summary>
		/// Callback form. The signature takes errorHandler before resultHandler, but CallAsync
		/// receives them in the reverse order, result handler first. Keep that order when editing.
		/// The method itself returns no value.
		/// </summary>
		public void GetConsolidatedOrderLinkedDocumentsIds(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, bool includeDeleted, bool processedOnly, AsyncErrorHandler errorHandler, Action<Dictionary<DocumentType, List<Guid>>> resultHandler) {
			getConsolidatedOrderLinkedDocumentsIdsCaller.CallAsync(new object[] { date, departmentTo, orderBlankId, includeDeleted, processedOnly }, resultHandler, errorHandler);
		}

		/// <summary>
		/// The parameterless Action matches the object-typed result of the other two forms, so the
		/// callback receives no value.
		/// </summary>
		public void SaveConsolidatedOrderDocument(ConsolidatedOrderDocument document, bool deleteOnly, AsyncErrorHandler errorHandler, Action resultHandler) {
			saveConsolidatedOrderDocumentCaller.CallAsync(new object[] { document, deleteOnly }, resultHandler, errorHandler);
		}

		public void SelectConsolidatedOrder(DateTime? date, DepartmentEntity departmentTo, AsyncErrorHandler errorHandler, Action<ConsolidatedOrderDocument> resultHandler) {
			selectConsolidatedOrderCaller.CallAsync(new object[] { date, departmentTo }, resultHandler, errorHandler);
		}

		public void SelectConsolidatedOrderFields(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, AsyncErrorHandler errorHandler, Action<List<ConsolidatedOrderField>> resultHandler) {
			selectConsolidatedOrderFieldsCaller.CallAsync(new object[] { date, departmentTo, orderBlankId }, resultHandler, errorHandler);
		}

		public void SelectIntegratedOrders(DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings, AsyncErrorHandler errorHandler, Action<List<IntegratedProductionOrder>> resultHandler) {
			selectIntegratedOrdersCaller.CallAsync(new object[] { dateFrom, dateTo, dateSettings }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task form. asyncState and requestTimeout are forwarded to Call unchanged. A null
		/// requestTimeout is passed through as null; no value is substituted here.
		/// </summary>
		public Task<Dictionary<DocumentType, List<Guid>>> GetConsolidatedOrderLinkedDocumentsIds(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, bool includeDeleted, bool processedOnly, object asyncState, TimeSpan? requestTimeout = null) {
			return getConsolidatedOrderLinkedDocumentsIdsCaller.Call<Dictionary<DocumentType, List<Guid>>>(new object[] { date, departmentTo, orderBlankId, includeDeleted, processedOnly }, asyncState, requestTimeout);
		}

		public Task<object> SaveConsolidatedOrderDocument(ConsolidatedOrderDocument document, bool deleteOnly, object asyncState, TimeSpan? requestTimeout = null) {
			return saveConsolidatedOrderDocumentCaller.Call<object>(new object[] { document, deleteOnly }, asyncState, requestTimeout);
		}

		public Task<ConsolidatedOrderDocument> SelectConsolidatedOrder(DateTime? date, DepartmentEntity departmentTo, object asyncState, TimeSpan? requestTimeout = null) {
			return selectConsolidatedOrderCaller.Call<ConsolidatedOrderDocument>(new object[] { date, departmentTo }, asyncState, requestTimeout);
		}

		public Task<List<ConsolidatedOrderField>> SelectConsolidatedOrderFields(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, object asyncState, TimeSpan? requestTimeout = null) {
			return selectConsolidatedOrderFieldsCaller.Call<List<ConsolidatedOrderField>>(new object[] { date, departmentTo, orderBlankId }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Takes a date range plus BusinessDateSettings. The values are packed as dateFrom, dateTo,
		/// dateSettings to match the registration order.
		/// </summary>
		public Task<List<IntegratedProductionOrder>> SelectIntegratedOrders(DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings, object asyncState, TimeSpan? requestTimeout = null) {
			return selectIntegratedOrdersCaller.Call<List<IntegratedProductionOrder>>(new object[] { dateFrom, dateTo, dateSettings }, asyncState, requestTimeout);
		}
	}
}
