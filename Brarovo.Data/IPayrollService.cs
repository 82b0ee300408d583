/*
 * Declares payroll reads: a brief list of payroll documents, and payroll items fetched either by
 * one payroll id or by a period and department. Each read has a form returning IServiceMethodCall,
 * a callback form and a Task form. The brief list takes no arguments, so its other forms carry
 * only the delegates, or only asyncState and the timeout.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Brarovo.Data
{
    public interface IPayrollService
    {
        IServiceMethodCall<List<PayrollDocumentListRecord>> GetBriefPayrollList();
        /// <summary>
        /// The items come back as List&lt;PayrollItem&gt; whether the caller asks by nullable
        /// payroll Guid or by DateInterval and department.
        /// </summary>
        IServiceMethodCall<List<PayrollItem>> GetPayrollItems(System.Nullable<System.Guid> payrollId);
        IServiceMethodCall<List<PayrollItem>> GetPayrollItemsForPeriod(DateInterval period, DepartmentEntity department);
        void GetBriefPayrollList(AsyncErrorHandler errorHandler, System.Action<List<PayrollDocumentListRecord>> resultHandler);
        void GetPayrollItems(System.Nullable<System.Guid> payrollId, AsyncErrorHandler errorHandler, System.Action<List<PayrollItem>> resultHandler);
        void GetPayrollItemsForPeriod(DateInterval period, DepartmentEntity department, AsyncErrorHandler errorHandler, System.Action<List<PayrollItem>> resultHandler);
        Task<List<PayrollDocumentListRecord>> GetBriefPayrollList(object asyncState, TimeSpan? requestTimeout = null);
        Task<List<PayrollItem>> GetPayrollItems(System.Nullable<System.Guid> payrollId, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<PayrollItem>> GetPayrollItemsForPeriod(DateInterval period, DepartmentEntity department, object asyncState, TimeSpan? requestTimeout = null);
    }
}
