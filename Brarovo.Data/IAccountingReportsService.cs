/*
 * Declares two accounting reports, balance and profit and loss, each offered in three forms with
 * the same leading arguments. One form returns an IServiceMethodCall for the report. One takes an
 * AsyncErrorHandler and an Action that receives the report. One returns a Task and adds an
 * asyncState object and an optional request timeout that defaults to null. The forms are overloads
 * that differ only in their trailing arguments, so a change to one form's report parameters has to
 * be made in all three.
 */
using System;
using Brarovo.Common.Service;
using Brarovo.Data;
using System.Collections.Generic;

namespace Brarovo.Data {
    public interface IAccountingReportsService {
        
        IServiceMethodCall<BalanceReport> SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom);
        
        /// <summary>
        /// Departments come as a HashSet but conceptions as an ICollection; the four Boolean flags
        /// share one type, so calls by position must keep their order.
        /// </summary>
        IServiceMethodCall<ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, Boolean spreadNullConception, Boolean includeRevenuePercent, Boolean includeNullConception, Boolean mergeEmptyConceptions, List<PnLSelectionType> selection);

        void SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, AsyncErrorHandler errorHandler, Action<BalanceReport> resultHandler);

        void SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, Boolean spreadNullConception, Boolean includeRevenuePercent, Boolean includeNullConception, Boolean mergeEmptyConceptions, List<PnLSelectionType> selection, AsyncErrorHandler errorHandler, Action<ProfitAndLossReport> resultHandler);

        global::System.Threading.Tasks.Task<BalanceReport> SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null);

        global::System.Threading.Tasks.Task<ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, Boolean spreadNullConception, Boolean includeRevenuePercent, Boolean includeNullConception, Boolean mergeEmptyConceptions, List<PnLSelectionType> selection, object asyncState, global::System.Nullable<global::System.TimeSpan> requestTimeout = null);
    }
}
