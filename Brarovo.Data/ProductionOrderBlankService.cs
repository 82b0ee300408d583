/*
 * Wraps the create, delete and update operations of the productionOrderBlank remote service. The
 * constructor sets up one RemoteMethodCaller per operation, each with a single argument named
 * productionOrderBlank. Each public method forwards its one parameter to that caller in a
 * one-element object array. Create and update take the blank wrapped in ByValue, while delete
 * takes it plain. Only create is typed to return a ProductionOrderBlank; delete and update are
 * typed as object, or use a parameterless callback.
 */
using System;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class ProductionOrderBlankService: IProductionOrderBlankService
    {
        /// <summary>
        /// Each caller is built once and reused by the IServiceMethodCall, callback and Task
        /// overloads of the same operation.
        /// </summary>
        readonly RemoteMethodCaller createProductionOrderBlankCaller;
        readonly RemoteMethodCaller deleteProductionOrderBlankCaller;
        readonly RemoteMethodCaller updateProductionOrderBlankCaller;
        
        internal ProductionOrderBlankService()
        {
            createProductionOrderBlankCaller = new RemoteMethodCaller(@"productionOrderBlank", @"createProductionOrderBlank");
            // Create and update register the argument as ByValue<ProductionOrderBlank>, while
            // delete registers the bare type; the public signatures mirror these registered types,
            // so changing one means changing the other.
            createProductionOrderBlankCaller.AddArg(@"productionOrderBlank", typeof(Brarovo.Framework.Data.ByValue<ProductionOrderBlank>));
            deleteProductionOrderBlankCaller = new RemoteMethodCaller(@"productionOrderBlank", @"deleteProductionOrderBlank");
            deleteProductionOrderBlankCaller.AddArg(@"productionOrderBlank", typeof(ProductionOrderBlank));
            updateProductionOrderBlankCaller = new RemoteMethodCaller(@"productionOrderBlank", @"updateProductionOrderBlank");
            updateProductionOrderBlankCaller.AddArg(@"productionOrderBlank", typeof(Brarovo.Framework.Data.ByValue<ProductionOrderBlank>));
        }
        
        public IServiceMethodCall<ProductionOrderBlank> CreateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank)
        {return createProductionOrderBlankCaller.CreateCall<ProductionOrderBlank>(new object[] { productionOrderBlank });}

        /// <summary>
        /// No result type is declared for delete, so the call object is typed as object.
        /// </summary>
        public IServiceMethodCall<object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank)
        {return deleteProductionOrderBlankCaller.CreateCall<object>(new object[] { productionOrderBlank });}

        /// <summary>
        /// Update also declares no result type and is typed object, even though it takes the same
        /// ByValue argument as create.
        /// </summary>
        public IServiceMethodCall<object> UpdateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank)
        {return updateProductionOrderBlankCaller.CreateCall<object>(new object[] { productionOrderBlank });}
        
        
        public void CreateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action<ProductionOrderBlank> resultHandler)
        {createProductionOrderBlankCaller.CallAsync<ProductionOrderBlank>(new object[] { productionOrderBlank }, resultHandler, errorHandler);}

        /// <summary>
        /// Uses the non-generic CallAsync with a parameterless Action, so success is reported
        /// without a value; failures still go to errorHandler.
        /// </summary>
        public void DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler)
        {deleteProductionOrderBlankCaller.CallAsync(new object[] { productionOrderBlank }, resultHandler, errorHandler);}

        public void UpdateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank, AsyncErrorHandler errorHandler, Action resultHandler)
        {updateProductionOrderBlankCaller.CallAsync(new object[] { productionOrderBlank }, resultHandler, errorHandler);}
        
        
        public Task<ProductionOrderBlank> CreateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null)
        {return createProductionOrderBlankCaller.Call<ProductionOrderBlank>(new object[] { productionOrderBlank }, asyncState, requestTimeout);}

        /// <summary>
        /// This Task is typed object for the same reason as the untyped delete and update overloads
        /// above, unlike the create Task, which is typed ProductionOrderBlank.
        /// </summary>
        public Task<object> DeleteProductionOrderBlank(ProductionOrderBlank productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null)
        {return deleteProductionOrderBlankCaller.Call<object>(new object[] { productionOrderBlank }, asyncState, requestTimeout);}

        public Task<object> UpdateProductionOrderBlank(Brarovo.Framework.Data.ByValue<ProductionOrderBlank> productionOrderBlank, object asyncState, TimeSpan? requestTimeout = null)
        {return updateProductionOrderBlankCaller.Call<object>(new object[] { productionOrderBlank }, asyncState, requestTimeout);}
    }
}
