#pragma warning disable 1591

namespace Brarovo.Data.V3 {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Common.XmlSerialization;
	using Brarovo.Framework.Data;
	using Framework.Common.XmlSerialization.DeserializationContexts;


	/// <summary>
	/// Proxy for the server's PreparedRegisterService. Each remote method has one caller, built
	/// once in the constructor and shared by the deferred, callback and task forms of that method,
	/// so all three send the same argument list.
	/// </summary>
	internal class PreparedRegisterService : IPreparedRegisterService {

		private readonly RemoteMethodCaller createInternalTransferCaller;
		private readonly RemoteMethodCaller createPreparedRegisterDocumentCaller;
		private readonly RemoteMethodCaller createPreparedRegisterForDocumentsCaller;

		/// <summary>
		/// Each AddArg call registers a parameter name and type on a caller. Every method below
		/// then passes an object array in the same order as these registrations. If you add, remove
		/// or reorder an AddArg here, update the arrays in all three overloads of that method to
		/// match.
		/// </summary>
		internal PreparedRegisterService() {

			// The first string names the server service and the second names its method. Both must
			// match the server-side names exactly, including the lower-case first letter.
			createInternalTransferCaller = new RemoteMethodCaller("PreparedRegisterService", "createInternalTransfer");
			createInternalTransferCaller.AddArg("preparedRegisterId", typeof(System.Guid?));
			// The item ids are registered as an ICollection of Guid, so any collection type can be
			// passed. Only the preparedRegisterId is nullable.
			createInternalTransferCaller.AddArg("itemsIds", typeof(ICollection<System.Guid>));

			createPreparedRegisterDocumentCaller = new RemoteMethodCaller("PreparedRegisterService", "createPreparedRegisterDocument");
			createPreparedRegisterDocumentCaller.AddArg("date", typeof(System.DateTime?));
			createPreparedRegisterDocumentCaller.AddArg("departmentTo", typeof(DepartmentEntity));
			// incomingMap is keyed by Product with a decimal amount. Each product can therefore
			// appear only once, and repeated lines must be summed by the caller before the call.
			createPreparedRegisterDocumentCaller.AddArg("incomingMap", typeof(Dictionary<Product, decimal>));

			// This method takes documentIds first and date second, which is the reverse of
			// CreatePreparedRegisterDocument, where date comes first. Keep this order when
			// building its argument arrays.
			createPreparedRegisterForDocumentsCaller = new RemoteMethodCaller("PreparedRegisterService", "createPreparedRegisterForDocuments");
			createPreparedRegisterForDocumentsCaller.AddArg("documentIds", typeof(ICollection<System.Guid>));
			createPreparedRegisterForDocumentsCaller.AddArg("date", typeof(System.DateTime?));
		}

		///<summary>
		///
		///</summary>
		///<param name="preparedRegisterId">
		///</param>
		///<param name="itemsIds">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///InternalTransfer
		///</returns>
		public IServiceMethodCall<InternalTransfer> CreateInternalTransfer(System.Guid? preparedRegisterId, ICollection<System.Guid> itemsIds) {

			// Returns a deferred call object and does not contact the server here. The object
			// array must match the constructor's AddArg order: preparedRegisterId, then itemsIds.
			return createInternalTransferCaller.CreateCall<InternalTransfer>(new Object[] { preparedRegisterId, itemsIds });
		}

		///<summary>
		///Создает детачу приготовления
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="incomingMap">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///PreparedRegisterDocument
		///</returns>
		public IServiceMethodCall<PreparedRegisterDocument> CreatePreparedRegisterDocument(System.DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap) {

			// Argument order must stay date, departmentTo, incomingMap, matching the registration
			// above.
			return createPreparedRegisterDocumentCaller.CreateCall<PreparedRegisterDocument>(new Object[] { date, departmentTo, incomingMap });
		}

		///<summary>
		///Создает детачу приготовления по списку id документов
		///</summary>
		///<param name="documentIds">
		///</param>
		///<param name="date">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ICollection&lt;PreparedRegisterDocument&gt;
		///</returns>
		public IServiceMethodCall<ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(ICollection<System.Guid> documentIds, System.DateTime? date) {

			// documentIds comes before date here, following this caller's own registration order
			// rather than the date-first pattern of the other methods.
			return createPreparedRegisterForDocumentsCaller.CreateCall<ICollection<PreparedRegisterDocument>>(new Object[] { documentIds, date });
		}

		///<summary>
		///
		///</summary>
		///<param name="preparedRegisterId">
		///</param>
		///<param name="itemsIds">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///InternalTransfer
		///</returns>
		public void CreateInternalTransfer(System.Guid? preparedRegisterId, ICollection<System.Guid> itemsIds, AsyncErrorHandler errorHandler, Action<InternalTransfer> resultHandler) {

			// The callback form passes the result handler before the error handler, which is the
			// reverse of this method's parameter order. The trailing null fills the caller's last
			// argument, which this overload never supplies.
			createInternalTransferCaller.CallAsync<InternalTransfer>(new Object[] { preparedRegisterId, itemsIds }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Создает детачу приготовления
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="incomingMap">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///PreparedRegisterDocument
		///</returns>
		public void CreatePreparedRegisterDocument(System.DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, AsyncErrorHandler errorHandler, Action<PreparedRegisterDocument> resultHandler) {

			// Same ordering as the deferred form: date, departmentTo, incomingMap. Note that
			// resultHandler is passed to CallAsync ahead of errorHandler.
			createPreparedRegisterDocumentCaller.CallAsync<PreparedRegisterDocument>(new Object[] { date, departmentTo, incomingMap }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Создает детачу приготовления по списку id документов
		///</summary>
		///<param name="documentIds">
		///</param>
		///<param name="date">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ICollection&lt;PreparedRegisterDocument&gt;
		///</returns>
		public void CreatePreparedRegisterForDocuments(ICollection<System.Guid> documentIds, System.DateTime? date, AsyncErrorHandler errorHandler, Action<ICollection<PreparedRegisterDocument>> resultHandler) {

			// documentIds then date, as registered. The handlers are passed as result first, then
			// error.
			createPreparedRegisterForDocumentsCaller.CallAsync<ICollection<PreparedRegisterDocument>>(new Object[] { documentIds, date }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="preparedRegisterId">
		///</param>
		///<param name="itemsIds">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///InternalTransfer
		///</returns>
		public System.Threading.Tasks.Task<InternalTransfer> CreateInternalTransfer(System.Guid? preparedRegisterId, ICollection<System.Guid> itemsIds, object asyncState, System.TimeSpan? requestTimeout = null) {

			// The task form forwards asyncState and the optional requestTimeout. A null timeout is
			// passed through unchanged, and the method documentation says the default timeout then
			// applies.
			return createInternalTransferCaller.Call<InternalTransfer>(new Object[] { preparedRegisterId, itemsIds }, asyncState, requestTimeout);
		}

		///<summary>
		///Создает детачу приготовления
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="incomingMap">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///PreparedRegisterDocument
		///</returns>
		public System.Threading.Tasks.Task<PreparedRegisterDocument> CreatePreparedRegisterDocument(System.DateTime? date, DepartmentEntity departmentTo, Dictionary<Product, decimal> incomingMap, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of CreatePreparedRegisterDocument. Its arguments keep the same order as
			// the other two forms.
			return createPreparedRegisterDocumentCaller.Call<PreparedRegisterDocument>(new Object[] { date, departmentTo, incomingMap }, asyncState, requestTimeout);
		}

		///<summary>
		///Создает детачу приготовления по списку id документов
		///</summary>
		///<param name="documentIds">
		///</param>
		///<param name="date">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ICollection&lt;PreparedRegisterDocument&gt;
		///</returns>
		public System.Threading.Tasks.Task<ICollection<PreparedRegisterDocument>> CreatePreparedRegisterForDocuments(ICollection<System.Guid> documentIds, System.DateTime? date, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of CreatePreparedRegisterForDocuments, again with documentIds before date.
			return createPreparedRegisterForDocumentsCaller.Call<ICollection<PreparedRegisterDocument>>(new Object[] { documentIds, date }, asyncState, requestTimeout);
		}
	}

}

namespace Brarovo.Data.V3 {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Common.XmlSerialization;
	using Brarovo.Framework.Data;
	using Framework.Common.XmlSerialization.DeserializationContexts;


	/// <summary>
	/// Proxy for the server's ProductionOrderBlankService. Create and update take the blank wrapped
	/// in ByValue, while delete takes the bare ProductionOrderBlank. Each registered type must
	/// match what the matching method passes.
	/// </summary>
	internal class ProductionOrderBlankService : IProductionOrderBlankService {

		private readonly RemoteMethodCaller createProductionOrderBlankCaller;
		private readonly RemoteMethodCaller deleteProductionOrderBlankCaller;
		private readonly RemoteMethodCaller updateProductionOrderBlankCaller;

		internal ProductionOrderBlankService() {

			createProductionOrderBlankCaller = new RemoteMethodCaller("ProductionOrderBlankService", "createProductionOrderBlank");
			// Registered as ByValue of ProductionOrderBlank, unlike the delete caller below.
			// Changing one of these registrations without the other would send different parameter
			// types for the same entity.
			createProductionOrderBlankCaller.AddArg("productionOrderBlank", typeof(ByValue<ProductionOrderBlank>));

			deleteProductionOrderBlankCaller = new RemoteMethodCaller("ProductionOrderBlankService", "deleteProductionOrderBlank");
			// Delete registers the plain ProductionOrderBlank type rather than the ByValue wrapper
			// that create and update use.
			deleteProductionOrderBlankCaller.AddArg("productionOrderBlank", typeof(ProductionOrderBlank));

			updateProductionOrderBlankCaller = new RemoteMethodCaller("ProductionOrderBlankService", "updateProductionOrderBlank");
			// Update uses the ByValue wrapper, the same as create.
			updateProductionOrderBlankCaller.AddArg("productionOrderBlank", typeof(ByValue<ProductionOrderBlank>));
		}

		///<summary>
		///Создает бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ProductionOrderBlank
		///</returns>
		public IServiceMethodCall<ProductionOrderBlank> CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank) {

			// Deferred create. The created blank is returned typed as ProductionOrderBlank.
			return createProductionOrderBlankCaller.CreateCall<ProductionOrderBlank>(new Object[] { productionOrderBlank });
		}

		///<summary>
		///Удаляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public IServiceMethodCall<Object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank) {

			// Delete is typed as Object in the deferred and task forms because the server call has
			// no meaningful result to read.
			return deleteProductionOrderBlankCaller.CreateCall<Object>(new Object[] { productionOrderBlank });
		}

		///<summary>
		///Обновляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public IServiceMethodCall<Object> UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank) {

			// Update is typed as Object, the same as delete, so callers should not rely on any
			// returned value.
			return updateProductionOrderBlankCaller.CreateCall<Object>(new Object[] { productionOrderBlank });
		}

		///<summary>
		///Создает бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ProductionOrderBlank
		///</returns>
		public void CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action<ProductionOrderBlank> resultHandler) {

			createProductionOrderBlankCaller.CallAsync<ProductionOrderBlank>(new Object[] { productionOrderBlank }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Удаляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public void DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler) {

			// This uses the non-generic CallAsync overload, so the resultHandler is a plain Action
			// that receives no value.
			deleteProductionOrderBlankCaller.CallAsync(new Object[] { productionOrderBlank }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Обновляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public void UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler) {

			// Non-generic CallAsync again, so success is signalled without a value.
			updateProductionOrderBlankCaller.CallAsync(new Object[] { productionOrderBlank }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Создает бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///ProductionOrderBlank
		///</returns>
		public System.Threading.Tasks.Task<ProductionOrderBlank> CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of create. asyncState is handed to the caller, and a null requestTimeout
			// is passed through as is.
			return createProductionOrderBlankCaller.Call<ProductionOrderBlank>(new Object[] { productionOrderBlank }, asyncState, requestTimeout);
		}

		///<summary>
		///Удаляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public System.Threading.Tasks.Task<Object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, object asyncState, System.TimeSpan? requestTimeout = null) {

			// The Task of Object returned by delete carries whatever the caller yields for a call
			// with no result; callers should await it only for completion.
			return deleteProductionOrderBlankCaller.Call<Object>(new Object[] { productionOrderBlank }, asyncState, requestTimeout);
		}

		///<summary>
		///Обновляет бланк заказа
		///</summary>
		///<param name="productionOrderBlank">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public System.Threading.Tasks.Task<Object> UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of update, with the same result typing as delete.
			return updateProductionOrderBlankCaller.Call<Object>(new Object[] { productionOrderBlank }, asyncState, requestTimeout);
		}
	}

}

namespace Brarovo.Data.V3 {
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Common.XmlSerialization;
	using Brarovo.Framework.Data;
	using Framework.Common.XmlSerialization.DeserializationContexts;


	/// <summary>
	/// Proxy for the server's ProductionService: production documents, goods lists, station charts,
	/// linked documents and shipping. As in the other proxies, each method's three forms share one
	/// caller.
	/// </summary>
	internal class ProductionService : IProductionService {

		private readonly RemoteMethodCaller createDocumentsByProductionOrderCaller;
		private readonly RemoteMethodCaller createProductionDocumentByListCaller;
		private readonly RemoteMethodCaller getGoodsListCaller;
		private readonly RemoteMethodCaller getGoodsListConsideringWriteoffStrategyCaller;
		private readonly RemoteMethodCaller getLinkedDocumentsByProductionOrdersCaller;
		private readonly RemoteMethodCaller getStationCardListCaller;
		private readonly RemoteMethodCaller shipProductionCaller;

		internal ProductionService() {

			createDocumentsByProductionOrderCaller = new RemoteMethodCaller("ProductionService", "createDocumentsByProductionOrder");
			// The only argument is a nullable document id.
			createDocumentsByProductionOrderCaller.AddArg("documentId", typeof(System.Guid?));

			createProductionDocumentByListCaller = new RemoteMethodCaller("ProductionService", "createProductionDocumentByList");
			// The consolidated orders are registered as a concrete List of ConsolidatedOrder, not
			// an interface, so the methods must be given a List.
			createProductionDocumentByListCaller.AddArg("consolidatedOrderlist", typeof(List<ConsolidatedOrder>));

			getGoodsListCaller = new RemoteMethodCaller("ProductionService", "getGoodsList");
			getGoodsListCaller.AddArg("date", typeof(System.DateTime?));
			// orderMap is a Dictionary keyed by Product, so each product can appear once with a
			// single decimal quantity.
			getGoodsListCaller.AddArg("orderMap", typeof(Dictionary<Product, decimal>));
			getGoodsListCaller.AddArg("store", typeof(Store));

			// This caller registers the same three arguments, with the same types and order, as
			// getGoodsList. The two differ only in the server method they call.
			getGoodsListConsideringWriteoffStrategyCaller = new RemoteMethodCaller("ProductionService", "getGoodsListConsideringWriteoffStrategy");
			getGoodsListConsideringWriteoffStrategyCaller.AddArg("date", typeof(System.DateTime?));
			getGoodsListConsideringWriteoffStrategyCaller.AddArg("orderMap", typeof(Dictionary<Product, decimal>));
			getGoodsListConsideringWriteoffStrategyCaller.AddArg("store", typeof(Store));

			getLinkedDocumentsByProductionOrdersCaller = new RemoteMethodCaller("ProductionService", "getLinkedDocumentsByProductionOrders");
			// documentIds is registered as a List of Guid here. PreparedRegisterService uses an
			// ICollection of Guid for a similar argument instead.
			getLinkedDocumentsByProductionOrdersCaller.AddArg("documentIds", typeof(List<System.Guid>));

			getStationCardListCaller = new RemoteMethodCaller("ProductionService", "getStationCardList");
			getStationCardListCaller.AddArg("date", typeof(System.DateTime?));
			// Unlike the other orderMap arguments, this one is a List of Pair and not a
			// Dictionary, so it does not enforce one entry per product.
			getStationCardListCaller.AddArg("orderMap", typeof(List<Pair>));

			shipProductionCaller = new RemoteMethodCaller("ProductionService", "shipProduction");
			shipProductionCaller.AddArg("date", typeof(System.DateTime?));
			shipProductionCaller.AddArg("departmentTo", typeof(DepartmentEntity));
			// shipProduction takes date, departmentTo and orderBlankId in that order. Only date
			// and orderBlankId are nullable value types.
			shipProductionCaller.AddArg("orderBlankId", typeof(System.Guid?));
		}

		///<summary>
		///Осуществляет сборку бланка заказа, если он не смешанный, то
		///на сервере произойдет рекурсивное разделение.
		///</summary>
		///<param name="documentId">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public IServiceMethodCall<List<AbstractDocument>> CreateDocumentsByProductionOrder(System.Guid? documentId) {

			// Deferred form. The documentation says the server itself splits a blank that is not
			// mixed, so one id can produce several documents in the returned list.
			return createDocumentsByProductionOrderCaller.CreateCall<List<AbstractDocument>>(new Object[] { documentId });
		}

		///<summary>
		///
		///</summary>
		///<param name="consolidatedOrderlist">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;ProductionDocument&gt;
		///</returns>
		public IServiceMethodCall<List<ProductionDocument>> CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist) {

			// Argument array holds only the consolidated order list.
			return createProductionDocumentByListCaller.CreateCall<List<ProductionDocument>>(new Object[] { consolidatedOrderlist });
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public IServiceMethodCall<List<GoodRecord>> GetGoodsList(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store) {

			// Order must stay date, orderMap, store to match the registration.
			return getGoodsListCaller.CreateCall<List<GoodRecord>>(new Object[] { date, orderMap, store });
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public IServiceMethodCall<List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store) {

			// Identical arguments to GetGoodsList. Keep the two in step if either signature
			// changes.
			return getGoodsListConsideringWriteoffStrategyCaller.CreateCall<List<GoodRecord>>(new Object[] { date, orderMap, store });
		}

		///<summary>
		///
		///</summary>
		///<param name="documentIds">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public IServiceMethodCall<List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(List<System.Guid> documentIds) {

			// Deferred lookup of documents linked to the given production orders.
			return getLinkedDocumentsByProductionOrdersCaller.CreateCall<List<AbstractDocument>>(new Object[] { documentIds });
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;StationChartExtended&gt;
		///</returns>
		public IServiceMethodCall<List<StationChartExtended>> GetStationCardList(System.DateTime? date, List<Pair> orderMap) {

			// The argument array is date then the list of Pair values.
			return getStationCardListCaller.CreateCall<List<StationChartExtended>>(new Object[] { date, orderMap });
		}

		///<summary>
		///Производит отгрузку в торговой точке, возвращает id документа
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="orderBlankId">
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public IServiceMethodCall<Object> ShipProduction(System.DateTime? date, DepartmentEntity departmentTo, System.Guid? orderBlankId) {

			// The documentation says this returns a document id, but the result is typed as Object
			// and must be cast by the caller.
			return shipProductionCaller.CreateCall<Object>(new Object[] { date, departmentTo, orderBlankId });
		}

		///<summary>
		///Осуществляет сборку бланка заказа, если он не смешанный, то
		///на сервере произойдет рекурсивное разделение.
		///</summary>
		///<param name="documentId">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public void CreateDocumentsByProductionOrder(System.Guid? documentId, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler) {

			// The callback receives the full list of documents produced from the one order.
			createDocumentsByProductionOrderCaller.CallAsync<List<AbstractDocument>>(new Object[] { documentId }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="consolidatedOrderlist">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;ProductionDocument&gt;
		///</returns>
		public void CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist, AsyncErrorHandler errorHandler, Action<List<ProductionDocument>> resultHandler) {

			// The result handler receives a List of ProductionDocument.
			createProductionDocumentByListCaller.CallAsync<List<ProductionDocument>>(new Object[] { consolidatedOrderlist }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public void GetGoodsList(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<List<GoodRecord>> resultHandler) {

			// Handlers are passed result first, then error, and the trailing null fills the
			// caller's last argument.
			getGoodsListCaller.CallAsync<List<GoodRecord>>(new Object[] { date, orderMap, store }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public void GetGoodsListConsideringWriteoffStrategy(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<List<GoodRecord>> resultHandler) {

			// Same call shape as GetGoodsList, but sent to the write-off strategy variant.
			getGoodsListConsideringWriteoffStrategyCaller.CallAsync<List<GoodRecord>>(new Object[] { date, orderMap, store }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="documentIds">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public void GetLinkedDocumentsByProductionOrders(List<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler) {

			// Callback form of the linked-documents lookup.
			getLinkedDocumentsByProductionOrdersCaller.CallAsync<List<AbstractDocument>>(new Object[] { documentIds }, resultHandler, errorHandler, null);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;StationChartExtended&gt;
		///</returns>
		public void GetStationCardList(System.DateTime? date, List<Pair> orderMap, AsyncErrorHandler errorHandler, Action<List<StationChartExtended>> resultHandler) {

			// Callback form of GetStationCardList. Its arguments are date then orderMap.
			getStationCardListCaller.CallAsync<List<StationChartExtended>>(new Object[] { date, orderMap }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Производит отгрузку в торговой точке, возвращает id документа
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="orderBlankId">
		///</param>
		///<param name="errorHandler">
		///Callback, вызываемый при получении ошибки.
		///</param>
		///<param name="resultHandler">
		///Callback, вызываемый в случае успешного завершения вызова.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public void ShipProduction(System.DateTime? date, DepartmentEntity departmentTo, System.Guid? orderBlankId, AsyncErrorHandler errorHandler, Action resultHandler) {

			// The non-generic CallAsync gives resultHandler no value, so the shipped document id
			// is not available in this form. Use the deferred or task form to read it.
			shipProductionCaller.CallAsync(new Object[] { date, departmentTo, orderBlankId }, resultHandler, errorHandler, null);
		}

		///<summary>
		///Осуществляет сборку бланка заказа, если он не смешанный, то
		///на сервере произойдет рекурсивное разделение.
		///</summary>
		///<param name="documentId">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<AbstractDocument>> CreateDocumentsByProductionOrder(System.Guid? documentId, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of the production-order split. A null requestTimeout selects the default
			// timeout, according to the documentation.
			return createDocumentsByProductionOrderCaller.Call<List<AbstractDocument>>(new Object[] { documentId }, asyncState, requestTimeout);
		}

		///<summary>
		///
		///</summary>
		///<param name="consolidatedOrderlist">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;ProductionDocument&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<ProductionDocument>> CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of CreateProductionDocumentByList, with the same single list argument.
			return createProductionDocumentByListCaller.Call<List<ProductionDocument>>(new Object[] { consolidatedOrderlist }, asyncState, requestTimeout);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<GoodRecord>> GetGoodsList(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of GetGoodsList. Argument order is unchanged.
			return getGoodsListCaller.Call<List<GoodRecord>>(new Object[] { date, orderMap, store }, asyncState, requestTimeout);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="store">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;GoodRecord&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(System.DateTime? date, Dictionary<Product, decimal> orderMap, Store store, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of the write-off strategy goods list.
			return getGoodsListConsideringWriteoffStrategyCaller.Call<List<GoodRecord>>(new Object[] { date, orderMap, store }, asyncState, requestTimeout);
		}

		///<summary>
		///
		///</summary>
		///<param name="documentIds">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;AbstractDocument&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(List<System.Guid> documentIds, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of the linked-documents lookup.
			return getLinkedDocumentsByProductionOrdersCaller.Call<List<AbstractDocument>>(new Object[] { documentIds }, asyncState, requestTimeout);
		}

		///<summary>
		///
		///</summary>
		///<param name="date">
		///</param>
		///<param name="orderMap">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///List&lt;StationChartExtended&gt;
		///</returns>
		public System.Threading.Tasks.Task<List<StationChartExtended>> GetStationCardList(System.DateTime? date, List<Pair> orderMap, object asyncState, System.TimeSpan? requestTimeout = null) {

			// Task form of GetStationCardList, which takes the Pair list.
			return getStationCardListCaller.Call<List<StationChartExtended>>(new Object[] { date, orderMap }, asyncState, requestTimeout);
		}

		///<summary>
		///Производит отгрузку в торговой точке, возвращает id документа
		///</summary>
		///<param name="date">
		///</param>
		///<param name="departmentTo">
		///</param>
		///<param name="orderBlankId">
		///</param>
		///<param name="requestTimeout">
		///Таймаут запроса. Если значение не передано, то используется таймаут по умолчанию.
		///</param>
		///<param name="asyncState">
		///Пользовательский контейнер, в котором может быть передано состояние асинхронной операции.
		///</param>
		///<exception cref="FaultException" />
		///<returns>
		///Object
		///</returns>
		public System.Threading.Tasks.Task<Object> ShipProduction(System.DateTime? date, DepartmentEntity departmentTo, System.Guid? orderBlankId, object asyncState, System.TimeSpan? requestTimeout = null) {

			// The task result is an Object that the documentation describes as the document id.
			// The caller has to cast it to the expected type.
			return shipProductionCaller.Call<Object>(new Object[] { date, departmentTo, orderBlankId }, asyncState, requestTimeout);
		}
	}

}

#pragma warning restore 1591
