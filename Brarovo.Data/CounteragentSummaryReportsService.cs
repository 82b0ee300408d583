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
	internal class CounteragentSummaryReportsService : ICounteragentSummaryReportsService
	{
	    /// <summary>
	    /// Each of the three callers is built once in the constructor for one remote method of
	    /// "CounteragentSummaryReports". All three call styles of that method below reuse it, and
	    /// readonly keeps its configuration fixed after construction.
	    /// </summary>
	    private readonly RemoteMethodCaller selectClientSummaryReportCaller;
	    private readonly RemoteMethodCaller selectEmployeeSummaryReportCaller;
	    private readonly RemoteMethodCaller selectSupplierSummaryReportCaller;
	    
	    /**
	     * Initializes a new instance of the Brarovo.Data.CounteragentSummaryReportsService class.
	     */
	    internal CounteragentSummaryReportsService()
	    {
	        // The client caller takes two arguments: a nullable report date and the department
	        // list.
	        selectClientSummaryReportCaller = new RemoteMethodCaller(
	            "CounteragentSummaryReports",
	            "selectClientSummaryReport");
	        // The order of the AddArg calls sets the argument positions, so every object array
	        // passed to this caller lists dateAt first and departments second.
	        selectClientSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
	        selectClientSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));
	        selectEmployeeSummaryReportCaller = new RemoteMethodCaller(
	            "CounteragentSummaryReports",
	            "selectEmployeeSummaryReport");
	        // The employee caller has four arguments, registered in the order dateAt, roles,
	        // group, departments, and the object arrays in the employee methods repeat that order.
	        selectEmployeeSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
	        selectEmployeeSummaryReportCaller.AddArg("roles", typeof(HashSet<Role>));
	        // group is a non-nullable bool, so unlike the other arguments it always carries a
	        // value; it is boxed when placed in the object array.
	        selectEmployeeSummaryReportCaller.AddArg("group", typeof(bool));
	        selectEmployeeSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));
	        // The supplier caller takes the same two arguments as the client caller and differs
	        // only in the remote method name.
	        selectSupplierSummaryReportCaller = new RemoteMethodCaller(
	            "CounteragentSummaryReports",
	            "selectSupplierSummaryReport");
	        selectSupplierSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
	        selectSupplierSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));
	    }
	    
	    /**
	     * Select client summary report.
	     */
	    public IServiceMethodCall<CounteragentSummaryReport> SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments)
	    {
	        // Wraps the positional argument array in an IServiceMethodCall from CreateCall rather
	        // than returning the report directly. The array holds no names, so its order must stay
	        // in step with the AddArg calls in the constructor.
	        return selectClientSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            departments});
	    }
	    
	    /**
	     * Select employee summary report.
	     */
	    public IServiceMethodCall<CounteragentSummaryReport> SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments)
	    {
	        // Four values in registration order; because the array is typed object, swapped
	        // entries would not be caught by the compiler.
	        return selectEmployeeSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            roles,
	            group,
	            departments});
	    }
	    
	    /**
	     * Select supplier summary report.
	     */
	    public IServiceMethodCall<CounteragentSummaryReport> SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments)
	    {
	        return selectSupplierSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            departments});
	    }
	    
	    /**
	     * Select client summary report.
	     */
	    public void SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
	    {
	        // The handlers go to CallAsync in the reverse of this method's parameter order, result
	        // handler first and error handler second. The method returns nothing, so the report
	        // arrives only through those handlers.
	        selectClientSummaryReportCaller.CallAsync(new object[]{
	            dateAt,
	            departments}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Select employee summary report.
	     */
	    public void SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
	    {
	        // Same callback form as the client variant, with the four employee arguments in
	        // registration order and the handlers again passed result first.
	        selectEmployeeSummaryReportCaller.CallAsync(new object[]{
	            dateAt,
	            roles,
	            group,
	            departments}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Select supplier summary report.
	     */
	    public void SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
	    {
	        selectSupplierSummaryReportCaller.CallAsync(new object[]{
	            dateAt,
	            departments}, resultHandler, errorHandler);
	    }
	    
	    /**
	     * Select client summary report async using TAP pattern.
	     */
	    public Task<CounteragentSummaryReport> SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        // In the Task-returning form, asyncState and requestTimeout follow the argument array,
	        // and requestTimeout is null when the caller omits it.
	        return selectClientSummaryReportCaller.Call<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            departments}, asyncState, requestTimeout);
	    }
	    
	    /**
	     * Select employee summary report async using TAP pattern.
	     */
	    public Task<CounteragentSummaryReport> SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        return selectEmployeeSummaryReportCaller.Call<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            roles,
	            group,
	            departments}, asyncState, requestTimeout);
	    }
	    
	    /**
	     * Select supplier summary report async using TAP pattern.
	     */
	    public Task<CounteragentSummaryReport> SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
	    {
	        return selectSupplierSummaryReportCaller.Call<CounteragentSummaryReport>(new object[]{
	            dateAt,
	            departments}, asyncState, requestTimeout);
	    }
	}
}
