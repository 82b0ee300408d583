/*
 * Wraps three remote foodcost operations of FoodcostAnalysisService. couldSave and priceDynamics
 * each take a base period and a research period, while whatIf takes a single date range with
 * product and dish filters. The constructor creates one RemoteMethodCaller per operation and
 * registers its argument names and types in order. Each of the nine public methods builds an
 * object array in exactly that order and forwards it to the matching caller, as a call object, a
 * callback call or a Task. The callers are created once and shared by all overloads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// ReSharper disable InconsistentNaming
namespace Brarovo.Data.V3
{
    /// <inheritdoc />
    internal class FoodcostAnalysisService : IFoodcostAnalysisService
    {
        /// <summary>
        /// Each caller holds the argument list of one remote method, and these lists define the
        /// positions used by the object arrays below.
        /// </summary>
        private readonly RemoteMethodCaller couldSaveCaller;
        private readonly RemoteMethodCaller priceDynamicsCaller;
        private readonly RemoteMethodCaller whatIfCaller;

        internal FoodcostAnalysisService()
        {
            // couldSave registers eight arguments: four period bounds, departments, a group filter
            // and two price sources.
            couldSaveCaller = new RemoteMethodCaller("FoodcostAnalysisService", "couldSave");
            couldSaveCaller.AddArg("baseDateFrom", typeof(DateTime?));
            couldSaveCaller.AddArg("baseDateTo", typeof(DateTime?));
            couldSaveCaller.AddArg("researchDateFrom", typeof(DateTime?));
            couldSaveCaller.AddArg("researchDateTo", typeof(DateTime?));
            couldSaveCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            couldSaveCaller.AddArg("productGroupFilter", typeof(ICollection<Guid>));
            // pricesSource and basePricesSource share the FoodcostPricesSource type, so only their
            // position tells them apart; keep them in the seventh and eighth array slots in this
            // order.
            couldSaveCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
            couldSaveCaller.AddArg("basePricesSource", typeof(FoodcostPricesSource));
            // priceDynamics shares its first seven argument slots with couldSave. After that it
            // differs: a collection of transaction sources and a nullable decimal percentage take
            // the place of the second price source.
            priceDynamicsCaller = new RemoteMethodCaller("FoodcostAnalysisService", "priceDynamics");
            priceDynamicsCaller.AddArg("baseDateFrom", typeof(DateTime?));
            priceDynamicsCaller.AddArg("baseDateTo", typeof(DateTime?));
            priceDynamicsCaller.AddArg("researchDateFrom", typeof(DateTime?));
            priceDynamicsCaller.AddArg("researchDateTo", typeof(DateTime?));
            priceDynamicsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            priceDynamicsCaller.AddArg("productGroupFilter", typeof(ICollection<Guid>));
            priceDynamicsCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
            priceDynamicsCaller.AddArg("transactionSources", typeof(ICollection<FoodcostTransactionSource>));
            // expectedLossesPercent is nullable, and null is passed through unchanged.
            priceDynamicsCaller.AddArg("expectedLossesPercent", typeof(decimal?));
            // whatIf takes one date range instead of two, plus separate List<Guid> filters for
            // products and dishes, seven arguments in all.
            whatIfCaller = new RemoteMethodCaller("FoodcostAnalysisService", "whatIf");
            whatIfCaller.AddArg("dateFrom", typeof(DateTime?));
            whatIfCaller.AddArg("dateTo", typeof(DateTime?));
            whatIfCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            // productFilter and dishFilter have the same type, so their relative order in the
            // arrays is the only thing that separates them.
            whatIfCaller.AddArg("productFilter", typeof(List<Guid>));
            whatIfCaller.AddArg("dishFilter", typeof(List<Guid>));
            whatIfCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
            whatIfCaller.AddArg("transactionSources", typeof(ICollection<FoodcostTransactionSource>));
        }

        #region Вызовы методов

        /// <summary>
        /// Returns the call object that CreateCall builds from the eight-slot array; no argument is
        /// checked or changed here.
        /// </summary>
        public IServiceMethodCall<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource)
        {
            return couldSaveCaller.CreateCall<FoodcostCouldSaveData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, basePricesSource });
        }

        /// <summary>
        /// The nine-slot array ends with transactionSources and expectedLossesPercent, matching the
        /// last two registrations on priceDynamicsCaller.
        /// </summary>
        public IServiceMethodCall<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent)
        {
            return priceDynamicsCaller.CreateCall<FoodcostPriceDynamicsData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, transactionSources, expectedLossesPercent });
        }

        /// <summary>
        /// The array mirrors the seven whatIf registrations: dates, departments, productFilter,
        /// dishFilter, pricesSource, transactionSources.
        /// </summary>
        public IServiceMethodCall<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources)
        {
            return whatIfCaller.CreateCall<FoodcostWhatIfData>(new object[] { dateFrom, dateTo, departments, productFilter, dishFilter, pricesSource, transactionSources });
        }

        #endregion

        #region Асинхронные вызовы методов

        /// <summary>
        /// Callback form: CallAsync receives resultHandler before errorHandler, the reverse of this
        /// method's own parameter order.
        /// </summary>
        public void CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource, AsyncErrorHandler errorHandler, Action<FoodcostCouldSaveData> resultHandler)
        {
            couldSaveCaller.CallAsync<FoodcostCouldSaveData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, basePricesSource }, resultHandler, errorHandler);
        }

        public void PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent, AsyncErrorHandler errorHandler, Action<FoodcostPriceDynamicsData> resultHandler)
        {
            priceDynamicsCaller.CallAsync<FoodcostPriceDynamicsData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, transactionSources, expectedLossesPercent }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Reverses the handlers in the same way as the other callback overloads.
        /// </summary>
        public void WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, AsyncErrorHandler errorHandler, Action<FoodcostWhatIfData> resultHandler)
        {
            whatIfCaller.CallAsync<FoodcostWhatIfData>(new object[] { dateFrom, dateTo, departments, productFilter, dishFilter, pricesSource, transactionSources }, resultHandler, errorHandler);
        }

        #endregion

        /// <summary>
        /// Task form: asyncState and requestTimeout follow the argument array, and an omitted
        /// timeout is forwarded as null.
        /// </summary>
        public Task<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource, object asyncState, TimeSpan? requestTimeout = null)
        {
            return couldSaveCaller.Call<FoodcostCouldSaveData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, basePricesSource }, asyncState, requestTimeout);
        }

        public Task<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent, object asyncState, TimeSpan? requestTimeout = null)
        {
            return priceDynamicsCaller.Call<FoodcostPriceDynamicsData>(new object[] { baseDateFrom, baseDateTo, researchDateFrom, researchDateTo, departments, productGroupFilter, pricesSource, transactionSources, expectedLossesPercent }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Uses the same seven-slot array as the other whatIf overloads, with the same optional
        /// null timeout.
        /// </summary>
        public Task<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, object asyncState, TimeSpan? requestTimeout = null)
        {
            return whatIfCaller.Call<FoodcostWhatIfData>(new object[] { dateFrom, dateTo, departments, productFilter, dishFilter, pricesSource, transactionSources }, asyncState, requestTimeout);
        }
    }
}
// ReSharper restore InconsistentNaming
