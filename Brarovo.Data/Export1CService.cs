/**
 * The service.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Framework.Data;
    
	/**
	 * A service class.
	 */
	internal class Export1CService : IExport1CService
	{
	    /// <summary>
	    /// Both callers target the remote service "export1c" and are configured once in the
	    /// constructor.
	    /// </summary>
	    private readonly RemoteMethodCaller buildExport1CReportCaller;
	    private readonly RemoteMethodCaller getDefaultMappingCaller;
	    
	    /**
	     * Initializes a new instance of the Brarovo.Data.Export1CService class.
	     */
	    internal Export1CService()
	    {
	        buildExport1CReportCaller = new RemoteMethodCaller(
	            "export1c",
	            "buildExport1CReport");
	        // The mapping is registered as ByValue<Export1CMapping>, the same type
	        // GetDefaultMapping returns, so a default mapping fetched from the server can be
	        // passed straight back here.
	        buildExport1CReportCaller.AddArg("mapping", typeof(ByValue<Export1CMapping>));
	        // from and to are both nullable DateTime, so the compiler cannot catch them swapped;
	        // the arrays below keep the order mapping, from, to.
	        buildExport1CReportCaller.AddArg("from", typeof(DateTime?));
	        buildExport1CReportCaller.AddArg("to", typeof(DateTime?));
	        // getDefaultMapping registers no arguments, which is why all of its calls pass an
	        // empty object array.
	        getDefaultMappingCaller = new RemoteMethodCaller(
	            "export1c",
	            "getDefaultMapping");
	    }
	    
	    /**
	     * Build export 1 c report.
	     */
	    public IServiceMethodCall<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to)
	    {
	        // Returns an IServiceMethodCall over the three arguments rather than the report
	        // itself.
	        return buildExport1CReportCaller.CreateCall<Export1CReport>(new object[]{
	            mapping,
	            from,
	            to});
	    }
	    
	    /**
	     * Gets the default mapping.
	     * @return A MethodCall&lt;ByValue&lt;Export1CMapping&gt;&gt;
	     */
	    public IServiceMethodCall<ByValue<Export1CMapping>> GetDefaultMapping()
	    {
	        return getDefaultMappingCaller.CreateCall<ByValue<Export1CMapping>>(new object[]{});
	    }
	    
	    /**
	     * Build export 1 c report.
	     */
	    public void BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, AsyncErrorHandler errorHandler, Action<Export1CReport> resultHandler)
	    {
	        // The handlers reach CallAsync as result then error, the reverse of this method's
	        // parameter order.
	        buildExport1CReportCaller.CallAsync(new object[]{
	            mapping,
	            from,
	            to}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Gets the default mapping.
	     */
	    public void GetDefaultMapping(AsyncErrorHandler errorHandler, Action<ByValue<Export1CMapping>> resultHandler)
	    {
	        getDefaultMappingCaller.CallAsync(new object[]{}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Build export 1 c report async using TAP pattern.
	     */
	    public Task<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        return buildExport1CReportCaller.Call<Export1CReport>(new object[]{
	            mapping,
	            from,
	            to}, asyncState, requestTimeout);
	    }
	    
	    /**
	     * Gets the default mapping
	     * async using TAP pattern.
	     */
	    public Task<ByValue<Export1CMapping>> GetDefaultMapping(object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // asyncState is passed to Call as given, and requestTimeout is null when omitted.
	        return getDefaultMappingCaller.Call<ByValue<Export1CMapping>>(new object[]{}, asyncState, requestTimeout);
	    }
	}
}
