/*
 * Declares create, update and delete operations for ProductionOrderBlank, each offered as an
 * IServiceMethodCall, a callback pair, or a Task with an optional timeout. Only creation yields a
 * value, the resulting ProductionOrderBlank; update and delete return object or signal through a
 * plain Action.
 */
using System;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IProductionOrderBlankService
    {
        IServiceMethodCall<ProductionOrderBlank> CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank);
        /// <summary>
        /// Create and update take the blank wrapped in ByValue&lt;ProductionOrderBlank&gt;, while
        /// delete takes the ProductionOrderBlank itself.
        /// </summary>
        IServiceMethodCall<object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank);
        IServiceMethodCall<object> UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank);
        void CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action<ProductionOrderBlank> resultHandler);
        void DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler);
        void UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<ProductionOrderBlank> CreateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> UpdateProductionOrderBlank(ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null);
    }
}
