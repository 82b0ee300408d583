/**
 * The service.
 */
namespace Brarovo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
	/**
	 * A service class.
	 */
	internal class FoodcostAnalysisService : IFoodcostAnalysisService
	{
	    /// <summary>
	    /// There is one caller per remote method of "foodcostAnalysis", each configured in the
	    /// constructor and shared by its three call styles: CreateCall, CallAsync and Call.
	    /// </summary>
	    private readonly RemoteMethodCaller couldSaveCaller;
	    private readonly RemoteMethodCaller priceDynamicsCaller;
	    private readonly RemoteMethodCaller whatIfCaller;
	    
	    /**
	     * Initializes a new instance of the Brarovo.Data.FoodcostAnalysisService class.
	     */
	    internal FoodcostAnalysisService()
	    {
	        // Names the remote service and method; the AddArg calls that follow set the argument
	        // list for every call made through this caller.
	        couldSaveCaller = new RemoteMethodCaller(
	            "foodcostAnalysis",
	            "couldSave");
	        // couldSave takes two date ranges, base then research, and all four values are
	        // nullable DateTime. Since the types cannot tell them apart, the object arrays must
	        // keep from before to and base before research.
	        couldSaveCaller.AddArg("baseDateFrom", typeof(DateTime?));
	        couldSaveCaller.AddArg("baseDateTo", typeof(DateTime?));
	        couldSaveCaller.AddArg("researchDateFrom", typeof(DateTime?));
	        couldSaveCaller.AddArg("researchDateTo", typeof(DateTime?));
	        // Departments are registered as a HashSet here, while productGroupFilter is registered
	        // under the interface ICollection<Guid>.
	        couldSaveCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
	        couldSaveCaller.AddArg("productGroupFilter", typeof(ICollection<Guid>));
	        // pricesSource and basePricesSource share the type FoodcostPricesSource, so their
	        // position in the arrays is the only thing that distinguishes them; pricesSource comes
	        // first.
	        couldSaveCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
	        couldSaveCaller.AddArg("basePricesSource", typeof(FoodcostPricesSource));
	        priceDynamicsCaller = new RemoteMethodCaller(
	            "foodcostAnalysis",
	            "priceDynamics");
	        // priceDynamics repeats the first seven arguments of couldSave in the same order. It
	        // then replaces basePricesSource with transactionSources and expectedLossesPercent.
	        priceDynamicsCaller.AddArg("baseDateFrom", typeof(DateTime?));
	        priceDynamicsCaller.AddArg("baseDateTo", typeof(DateTime?));
	        priceDynamicsCaller.AddArg("researchDateFrom", typeof(DateTime?));
	        priceDynamicsCaller.AddArg("researchDateTo", typeof(DateTime?));
	        priceDynamicsCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
	        priceDynamicsCaller.AddArg("productGroupFilter", typeof(ICollection<Guid>));
	        priceDynamicsCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
	        priceDynamicsCaller.AddArg("transactionSources", typeof(ICollection<FoodcostTransactionSource>));
	        // expectedLossesPercent is a nullable decimal and is the last of the nine arguments.
	        priceDynamicsCaller.AddArg("expectedLossesPercent", typeof(decimal?));
	        whatIfCaller = new RemoteMethodCaller(
	            "foodcostAnalysis",
	            "whatIf");
	        // whatIf uses a single date range rather than base and research ranges, for seven
	        // arguments in total.
	        whatIfCaller.AddArg("dateFrom", typeof(DateTime?));
	        whatIfCaller.AddArg("dateTo", typeof(DateTime?));
	        whatIfCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
	        // productFilter and dishFilter are both List<Guid>, registered product first; swapping
	        // them in an array would still compile.
	        whatIfCaller.AddArg("productFilter", typeof(List<Guid>));
	        whatIfCaller.AddArg("dishFilter", typeof(List<Guid>));
	        whatIfCaller.AddArg("pricesSource", typeof(FoodcostPricesSource));
	        whatIfCaller.AddArg("transactionSources", typeof(ICollection<FoodcostTransactionSource>));
	    }
	    
	    /**
	     * Could save.
	     */
	    public IServiceMethodCall<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource)
	    {
	        // Eight values in the constructor's order. The array is typed object, so a misordered
	        // entry is not a compile error.
	        return couldSaveCaller.CreateCall<FoodcostCouldSaveData>(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            basePricesSource});
	    }
	    
	    /**
	     * Price dynamics.
	     */
	    public IServiceMethodCall<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent)
	    {
	        // Nine values, ending with transactionSources and then expectedLossesPercent, to match
	        // the priceDynamics registration.
	        return priceDynamicsCaller.CreateCall<FoodcostPriceDynamicsData>(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            transactionSources,
	            expectedLossesPercent});
	    }
	    
	    /**
	     * What if.
	     */
	    public IServiceMethodCall<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources)
	    {
	        // Seven values, with productFilter ahead of dishFilter.
	        return whatIfCaller.CreateCall<FoodcostWhatIfData>(new object[]{
	            dateFrom,
	            dateTo,
	            departments,
	            productFilter,
	            dishFilter,
	            pricesSource,
	            transactionSources});
	    }
	    
	    /**
	     * Could save.
	     */
	    public void CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource, AsyncErrorHandler errorHandler, Action<FoodcostCouldSaveData> resultHandler)
	    {
	        // The handlers go to CallAsync result first and error second, the reverse of the
	        // parameter list. Nothing is returned, so the outcome arrives only through them.
	        couldSaveCaller.CallAsync(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            basePricesSource}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Price dynamics.
	     */
	    public void PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent, AsyncErrorHandler errorHandler, Action<FoodcostPriceDynamicsData> resultHandler)
	    {
	        // Same callback arrangement as CouldSave, carrying the nine priceDynamics arguments.
	        priceDynamicsCaller.CallAsync(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            transactionSources,
	            expectedLossesPercent}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * What if.
	     */
	    public void WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, AsyncErrorHandler errorHandler, Action<FoodcostWhatIfData> resultHandler)
	    {
	        // Same callback arrangement, carrying the seven whatIf arguments.
	        whatIfCaller.CallAsync(new object[]{
	            dateFrom,
	            dateTo,
	            departments,
	            productFilter,
	            dishFilter,
	            pricesSource,
	            transactionSources}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Could save async using TAP pattern.
	     */
	    public Task<FoodcostCouldSaveData> CouldSave(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, FoodcostPricesSource basePricesSource, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // In the Task-returning form, asyncState and a requestTimeout that defaults to null
	        // follow the eight arguments.
	        return couldSaveCaller.Call<FoodcostCouldSaveData>(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            basePricesSource}, asyncState, requestTimeout);
	    }
	    
	    /**
	     * Price dynamics async using TAP pattern.
	     */
	    public Task<FoodcostPriceDynamicsData> PriceDynamics(DateTime? baseDateFrom, DateTime? baseDateTo, DateTime? researchDateFrom, DateTime? researchDateTo, HashSet<DepartmentEntity> departments, ICollection<Guid> productGroupFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, decimal? expectedLossesPercent, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // The nine arguments are followed by asyncState and requestTimeout, which is null when
	        // omitted.
	        return priceDynamicsCaller.Call<FoodcostPriceDynamicsData>(new object[]{
	            baseDateFrom,
	            baseDateTo,
	            researchDateFrom,
	            researchDateTo,
	            departments,
	            productGroupFilter,
	            pricesSource,
	            transactionSources,
	            expectedLossesPercent}, asyncState, requestTimeout);
	    }
	    
	    /**
	     * What if async using TAP pattern.
	     */
	    public Task<FoodcostWhatIfData> WhatIf(DateTime? dateFrom, DateTime? dateTo, HashSet<DepartmentEntity> departments, List<Guid> productFilter, List<Guid> dishFilter, FoodcostPricesSource pricesSource, ICollection<FoodcostTransactionSource> transactionSources, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // Same argument array as the other whatIf forms, plus asyncState and the optional
	        // timeout.
	        return whatIfCaller.Call<FoodcostWhatIfData>(new object[]{
	            dateFrom,
	            dateTo,
	            departments,
	            productFilter,
	            dishFilter,
	            pricesSource,
	            transactionSources}, asyncState, requestTimeout);
	    }
	}
}
