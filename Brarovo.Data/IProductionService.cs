/*
 * Declares the production operations. They create documents from a production order id, or
 * production documents from a list of ConsolidatedOrder. They also compute goods lists and station
 * cards for a date and an order, and find documents linked to production orders. ShipProduction
 * ships production to a department for an order blank. Every operation appears as an
 * IServiceMethodCall, a callback pair, or a Task with an optional timeout; only ShipProduction
 * yields no data, so its forms return object or take a plain Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IProductionService
    {
        IServiceMethodCall<List<AbstractDocument>> CreateDocumentsByProductionOrder(Guid? documentId);
        IServiceMethodCall<List<ProductionDocument>> CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist);
        /// <summary>
        /// GetGoodsList and GetGoodsListConsideringWriteoffStrategy take the same arguments and
        /// return the same List&lt;GoodRecord&gt; type. orderMap, being a Dictionary, holds one
        /// decimal per Product.
        /// </summary>
        IServiceMethodCall<List<GoodRecord>> GetGoodsList(DateTime? date, Dictionary<Product, decimal> orderMap, Store store);
        IServiceMethodCall<List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(DateTime? date, Dictionary<Product, decimal> orderMap, Store store);
        /// <summary>
        /// Takes a list of document ids and returns one flat List&lt;AbstractDocument&gt; rather
        /// than a list per id.
        /// </summary>
        IServiceMethodCall<List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(List<Guid> documentIds);
        /// <summary>
        /// GetStationCardList takes its order as a List&lt;Pair&gt; instead of a dictionary, so the
        /// type itself does not stop the same entry from appearing twice.
        /// </summary>
        IServiceMethodCall<List<StationChartExtended>> GetStationCardList(DateTime? date, List<Pair> orderMap);
        IServiceMethodCall<object> ShipProduction(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId);
        void CreateDocumentsByProductionOrder(Guid? documentId, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler);
        void CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist, AsyncErrorHandler errorHandler, Action<List<ProductionDocument>> resultHandler);
        void GetGoodsList(DateTime? date, Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<List<GoodRecord>> resultHandler);
        void GetGoodsListConsideringWriteoffStrategy(DateTime? date, Dictionary<Product, decimal> orderMap, Store store, AsyncErrorHandler errorHandler, Action<List<GoodRecord>> resultHandler);
        void GetLinkedDocumentsByProductionOrders(List<Guid> documentIds, AsyncErrorHandler errorHandler, Action<List<AbstractDocument>> resultHandler);
        void GetStationCardList(DateTime? date, List<Pair> orderMap, AsyncErrorHandler errorHandler, Action<List<StationChartExtended>> resultHandler);
        void ShipProduction(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<List<AbstractDocument>> CreateDocumentsByProductionOrder(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<ProductionDocument>> CreateProductionDocumentByList(List<ConsolidatedOrder> consolidatedOrderlist, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<GoodRecord>> GetGoodsList(DateTime? date, Dictionary<Product, decimal> orderMap, Store store, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<GoodRecord>> GetGoodsListConsideringWriteoffStrategy(DateTime? date, Dictionary<Product, decimal> orderMap, Store store, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<AbstractDocument>> GetLinkedDocumentsByProductionOrders(List<Guid> documentIds, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<StationChartExtended>> GetStationCardList(DateTime? date, List<Pair> orderMap, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> ShipProduction(DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, object asyncState, TimeSpan? requestTimeout = null);
    }
}
