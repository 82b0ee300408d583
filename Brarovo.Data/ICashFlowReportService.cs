/*
 * Declares the service call that builds a cash-flow Report for an optional date range and a
 * collection of departments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface ICashFlowReportService
    {
        /// <summary>
        /// Both dates are nullable DateTime, so either bound can be passed as null.
        /// </summary>
        IServiceMethodCall<Report> BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments);
        void BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<Report> resultHandler);
        Task<Report> BuildCashFlowReport(DateTime? dateFrom, DateTime? dateTo, ICollection<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null);
    }
}
