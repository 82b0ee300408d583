/*
 * Declares three summary report queries for clients, employees and suppliers, each taking a
 * nullable dateAt and a list of DepartmentEntity and each returning a CounteragentSummaryReport,
 * in IServiceMethodCall, callback and Task forms.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface ICounteragentSummaryReportsService
    {
        IServiceMethodCall<CounteragentSummaryReport> SelectClientSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments );
        /// <summary>
        /// The employee report adds a HashSet&lt;Role&gt;, so each role appears at most once, and a
        /// Boolean group flag; both sit between the date and the departments in all three forms.
        /// </summary>
        IServiceMethodCall<CounteragentSummaryReport> SelectEmployeeSummaryReport( DateTime? dateAt, System.Collections.Generic.HashSet<Role> roles, Boolean group, System.Collections.Generic.List<DepartmentEntity> departments );
        /// <summary>
        /// Same parameters and result as the client report; the two differ only by method name.
        /// </summary>
        IServiceMethodCall<CounteragentSummaryReport> SelectSupplierSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments );
        void SelectClientSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler );
        void SelectEmployeeSummaryReport( DateTime? dateAt, System.Collections.Generic.HashSet<Role> roles, Boolean group, System.Collections.Generic.List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler );
        void SelectSupplierSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler );
        /// <summary>
        /// Task form: asyncState must be passed, and requestTimeout defaults to null when left out.
        /// </summary>
        Task<CounteragentSummaryReport> SelectClientSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null );
        Task<CounteragentSummaryReport> SelectEmployeeSummaryReport( DateTime? dateAt, System.Collections.Generic.HashSet<Role> roles, Boolean group, System.Collections.Generic.List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null );
        Task<CounteragentSummaryReport> SelectSupplierSummaryReport( DateTime? dateAt, System.Collections.Generic.List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null );
    }
}
