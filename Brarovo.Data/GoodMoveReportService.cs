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
	internal class GoodMoveReportService : IGoodMoveReportService
	{
	    /// <summary>
	    /// The only caller in this class; it is bound to the remote method getProductMoveReport of
	    /// "goodMove" and shared by the three call styles below.
	    /// </summary>
	    private readonly RemoteMethodCaller getProductMoveReportCaller;
	    
	    /**
	     * Initializes a new instance of the Brarovo.Data.GoodMoveReportService class.
	     */
	    internal GoodMoveReportService()
	    {
	        getProductMoveReportCaller = new RemoteMethodCaller(
	            "goodMove",
	            "getProductMoveReport");
	        // Five arguments are registered in the order product, stores, dateFrom, dateTo,
	        // includeCostDetalization, and each object array below lists them in that same order.
	        getProductMoveReportCaller.AddArg("product", typeof(Product));
	        getProductMoveReportCaller.AddArg("stores", typeof(ICollection<Store>));
	        getProductMoveReportCaller.AddArg("dateFrom", typeof(DateTime?));
	        getProductMoveReportCaller.AddArg("dateTo", typeof(DateTime?));
	        // includeCostDetalization is a non-nullable bool, so unlike the nullable dates it
	        // always has a value.
	        getProductMoveReportCaller.AddArg("includeCostDetalization", typeof(bool));
	    }
	    
	    /**
	     * Gets the product move report.
	     * @return A MethodCall&lt;GoodMoveReportData&gt;
	     */
	    public IServiceMethodCall<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization)
	    {
	        // Wraps the five values in an IServiceMethodCall instead of returning the report data
	        // directly.
	        return getProductMoveReportCaller.CreateCall<GoodMoveReportData>(new object[]{
	            product,
	            stores,
	            dateFrom,
	            dateTo,
	            includeCostDetalization});
	    }
	    
	    /**
	     * Gets the product move report.
	     */
	    public void GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, AsyncErrorHandler errorHandler, Action<GoodMoveReportData> resultHandler)
	    {
	        // The result handler goes to CallAsync before the error handler, the reverse of this
	        // method's parameter order.
	        getProductMoveReportCaller.CallAsync(new object[]{
	            product,
	            stores,
	            dateFrom,
	            dateTo,
	            includeCostDetalization}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Gets the product move report async
	     * using TAP pattern.
	     */
	    public Task<GoodMoveReportData> GetProductMoveReport(Product product, ICollection<Store> stores, DateTime? dateFrom, DateTime? dateTo, bool includeCostDetalization, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // asyncState and requestTimeout follow the arguments, and requestTimeout is null when
	        // omitted.
	        return getProductMoveReportCaller.Call<GoodMoveReportData>(new object[]{
	            product,
	            stores,
	            dateFrom,
	            dateTo,
	            includeCostDetalization}, asyncState, requestTimeout);
	    }
	}
}
