/*
 * Gives client code access to seven operations of the production remote service: building
 * documents from a production order or from consolidated orders, fetching goods lists with and
 * without the write-off strategy, finding documents linked to production orders, fetching station
 * cards, and shipping production. The constructor creates one RemoteMethodCaller per operation and
 * registers its arguments by name and type. Each public method packs its parameters positionally
 * into an object array for that caller. Every operation has three overloads: an IServiceMethodCall
 * from CreateCall, a callback form through CallAsync, and a Task form through Call with async
 * state and an optional timeout. A change to one operation's arguments therefore touches four
 * places.
 */
using System;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class ProductionService: IProductionService
    {
        /// <summary>
        /// Seven callers, one per remote method, each created in the constructor and shared by that
        /// method's three overloads.
        /// </summary>
        readonly RemoteMethodCaller createDocumentsByProductionOrderCaller;
        readonly RemoteMethodCaller createProductionDocumentByListCaller;
        readonly RemoteMethodCaller getGoodsListCaller;
        readonly RemoteMethodCaller getGoodsListConsideringWriteoffStrategyCaller;
        readonly RemoteMethodCaller getLinkedDocumentsByProductionOrdersCaller;
        readonly RemoteMethodCaller getStationCardListCaller;
        readonly RemoteMethodCaller shipProductionCaller;
        
        internal ProductionService()
        {
            createDocumentsByProductionOrderCaller = new RemoteMethodCaller(@"production", @"createDocumentsByProductionOrder");
            createDocumentsByProductionOrderCaller.AddArg(@"documentId", typeof(System.Nullable<System.Guid>));
            createProductionDocumentByListCaller = new RemoteMethodCaller(@"production", @"createProductionDocumentByList");
            // consolidatedOrderlist is registered as a concrete List<ConsolidatedOrder>, and the
            // public overloads take that same List type rather than an interface.
            createProductionDocumentByListCaller.AddArg(@"consolidatedOrderlist", typeof(System.Collections.Generic.List<ConsolidatedOrder>));
            getGoodsListCaller = new RemoteMethodCaller(@"production", @"getGoodsList");
            // getGoodsList and getGoodsListConsideringWriteoffStrategy register identical
            // arguments (date, an orderMap keyed by Product with decimal quantities, and store),
            // so they differ only in the remote method name they target.
            getGoodsListCaller.AddArg(@"date", typeof(System.Nullable<System.DateTime>));
            getGoodsListCaller.AddArg(@"orderMap", typeof(Dictionary<Product, decimal>));
            getGoodsListCaller.AddArg(@"store", typeof(Store));
            getGoodsListConsideringWriteoffStrategyCaller = new RemoteMethodCaller(@"production", @"getGoodsListConsideringWriteoffStrategy");
            getGoodsListConsideringWriteoffStrategyCaller.AddArg(@"date", typeof(System.Nullable<System.DateTime>));
            getGoodsListConsideringWriteoffStrategyCaller.AddArg(@"orderMap", typeof(Dictionary<Product, decimal>));
            getGoodsListConsideringWriteoffStrategyCaller.AddArg(@"store", typeof(Store));
            getLinkedDocumentsByProductionOrdersCaller = new RemoteMethodCaller(@"production", @"getLinkedDocumentsByProductionOrders");
            // documentIds is registered as List<Guid> here, whereas the prepared register service
            // takes its ids as ICollection<Guid>.
            getLinkedDocumentsByProductionOrdersCaller.AddArg(@"documentIds", typeof(System.Collections.Generic.List<System.Guid>));
            getStationCardListCaller = new RemoteMethodCaller(@"production", @"getStationCardList");
            getStationCardListCaller.AddArg(@"date", typeof(System.Nullable<System.DateTime>));
            // Although it shares the name orderMap with the goods-list calls, this argument is a
            // List of Pair rather than a Product-to-decimal dictionary, so its entries keep their
            // order and may repeat.
            getStationCardListCaller.AddArg(@"orderMap", typeof(System.Collections.Generic.List<Brarovo.Framework.Data.Pair>));
            shipProductionCaller = new RemoteMethodCaller(@"production", @"shipProduction");
            // shipProduction takes a nullable date, a target department and a nullable order blank
            // id, and is declared with no result value.
            shipProductionCaller.AddArg(@"date", typeof(System.Nullable<System.DateTime>));
            shipProductionCaller.AddArg(@"departmentTo", typeof(DepartmentEntity));
            shipProductionCaller.AddArg(@"orderBlankId", typeof(System.Nullable<System.Guid>));
        }
        
        /// <summary>
        /// A null documentId becomes a null element of the array, since a Guid? without a value
        /// boxes to null.
        /// </summary>
        public IServiceMethodCall<List<AbstractDocument>> CreateDocumentsByProductionOrder(System.Nullable<System.Guid> documentId)
        {return createDocumentsByProductionOrderCaller.CreateCall<List<AbstractDocument>>(new object[] { documentId });}

        public IServiceMethodCall<System.Collections.Generic.List<ProductionDocument>> CreateProductionDocumentByList(System.Collections.Generic.List<ConsolidatedOrder> consolidatedOrderlist)
        {return createProductionDocumentByListCaller.CreateCall<System.Collections.Generic.List<ProductionDocument>>(new object[] { consolidatedOrderlist });}

        /// <summary>
        /// The array order date, orderMap, store mirrors the AddArg order in the constructor; the
        /// write-off variant below uses the same order.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<GoodRecord>> GetGoodsList(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store)
        {return getGoodsListCaller.CreateCall<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store });}

        public IServiceMethodCall<System.Collections.Generic.List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store)
        {return getGoodsListConsideringWriteoffStrategyCaller.CreateCall<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store });}

        public IServiceMethodCall<System.Collections.Generic.List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(System.Collections.Generic.List<System.Guid> documentIds)
        {return getLinkedDocumentsByProductionOrdersCaller.CreateCall<System.Collections.Generic.List<AbstractDocument>>(new object[] { documentIds });}

        /// <summary>
        /// The result list is typed StationChartExtended, and orderMap is passed as the Pair list
        /// registered for this caller.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<StationChartExtended>> GetStationCardList(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Brarovo.Framework.Data.Pair> orderMap)
        {return getStationCardListCaller.CreateCall<System.Collections.Generic.List<StationChartExtended>>(new object[] { date, orderMap });}

        /// <summary>
        /// No result type is declared for shipping, so the call object is typed as object.
        /// </summary>
        public IServiceMethodCall<object> ShipProduction(System.Nullable<System.DateTime> date, DepartmentEntity departmentTo, System.Nullable<System.Guid> orderBlankId)
        {return shipProductionCaller.CreateCall<object>(new object[] { date, departmentTo, orderBlankId });}
        
        
        /// <summary>
        /// The callback overloads take errorHandler before resultHandler but pass them to CallAsync
        /// in the opposite order; keep that swap when adding methods.
        /// </summary>
        public void CreateDocumentsByProductionOrder(System.Nullable<System.Guid> documentId, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler)
        {createDocumentsByProductionOrderCaller.CallAsync<List<AbstractDocument>>(new object[] { documentId }, resultHandler, errorHandler);}

        public void CreateProductionDocumentByList(System.Collections.Generic.List<ConsolidatedOrder> consolidatedOrderlist, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<ProductionDocument>> resultHandler)
        {createProductionDocumentByListCaller.CallAsync<System.Collections.Generic.List<ProductionDocument>>(new object[] { consolidatedOrderlist }, resultHandler, errorHandler);}

        public void GetGoodsList(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<GoodRecord>> resultHandler)
        {getGoodsListCaller.CallAsync<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store }, resultHandler, errorHandler);}

        public void GetGoodsListConsideringWriteoffStrategy(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<GoodRecord>> resultHandler)
        {getGoodsListConsideringWriteoffStrategyCaller.CallAsync<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store }, resultHandler, errorHandler);}

        public void GetLinkedDocumentsByProductionOrders(System.Collections.Generic.List<System.Guid> documentIds, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler)
        {getLinkedDocumentsByProductionOrdersCaller.CallAsync<List<AbstractDocument>>(new object[] { documentIds }, resultHandler, errorHandler);}

        public void GetStationCardList(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Brarovo.Framework.Data.Pair> orderMap, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<StationChartExtended>> resultHandler)
        {getStationCardListCaller.CallAsync<System.Collections.Generic.List<StationChartExtended>>(new object[] { date, orderMap }, resultHandler, errorHandler);}

        /// <summary>
        /// The non-generic CallAsync with a parameterless Action signals success without a value,
        /// matching the object-typed overloads.
        /// </summary>
        public void ShipProduction(System.Nullable<System.DateTime> date, DepartmentEntity departmentTo, System.Nullable<System.Guid> orderBlankId, AsyncErrorHandler errorHandler, Action resultHandler)
        {shipProductionCaller.CallAsync(new object[] { date, departmentTo, orderBlankId }, resultHandler, errorHandler);}
        
        
        /// <summary>
        /// The Task overloads forward asyncState and requestTimeout unchanged; omitting the timeout
        /// passes null.
        /// </summary>
        public Task<List<AbstractDocument>> CreateDocumentsByProductionOrder(System.Nullable<System.Guid> documentId, object asyncState, TimeSpan? requestTimeout = null)
        {return createDocumentsByProductionOrderCaller.Call<List<AbstractDocument>>(new object[] { documentId }, asyncState, requestTimeout);}

        public Task<System.Collections.Generic.List<ProductionDocument>> CreateProductionDocumentByList(System.Collections.Generic.List<ConsolidatedOrder> consolidatedOrderlist, object asyncState, TimeSpan? requestTimeout = null)
        {return createProductionDocumentByListCaller.Call<System.Collections.Generic.List<ProductionDocument>>(new object[] { consolidatedOrderlist }, asyncState, requestTimeout);}

        public Task<System.Collections.Generic.List<GoodRecord>> GetGoodsList(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store, object asyncState, TimeSpan? requestTimeout = null)
        {return getGoodsListCaller.Call<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store }, asyncState, requestTimeout);}

        public Task<System.Collections.Generic.List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(System.Nullable<System.DateTime> date, System.Collections.Generic.Dictionary<Product, decimal> orderMap, Store store, object asyncState, TimeSpan? requestTimeout = null)
        {return getGoodsListConsideringWriteoffStrategyCaller.Call<System.Collections.Generic.List<GoodRecord>>(new object[] { date, orderMap, store }, asyncState, requestTimeout);}

        /// <summary>
        /// The short List&lt;AbstractDocument&gt; type argument is the same type as the fully
        /// qualified return type, so the Task from Call matches the declared signature.
        /// </summary>
        public Task<System.Collections.Generic.List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(System.Collections.Generic.List<System.Guid> documentIds, object asyncState, TimeSpan? requestTimeout = null)
        {return getLinkedDocumentsByProductionOrdersCaller.Call<List<AbstractDocument>>(new object[] { documentIds }, asyncState, requestTimeout);}

        public Task<System.Collections.Generic.List<StationChartExtended>> GetStationCardList(System.Nullable<System.DateTime> date, System.Collections.Generic.List<Brarovo.Framework.Data.Pair> orderMap, object asyncState, TimeSpan? requestTimeout = null)
        {return getStationCardListCaller.Call<System.Collections.Generic.List<StationChartExtended>>(new object[] { date, orderMap }, asyncState, requestTimeout);}

        /// <summary>
        /// Task&lt;object&gt; because shipProduction declares no result; compare the parameterless
        /// callback in the CallAsync overload above.
        /// </summary>
        public Task<object> ShipProduction(System.Nullable<System.DateTime> date, DepartmentEntity departmentTo, System.Nullable<System.Guid> orderBlankId, object asyncState, TimeSpan? requestTimeout = null)
        {return shipProductionCaller.Call<object>(new object[] { date, departmentTo, orderBlankId }, asyncState, requestTimeout);}
    }
}
