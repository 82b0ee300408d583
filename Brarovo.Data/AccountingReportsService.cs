/*
 * Exposes two remote accounting report queries, the balance report and the profit-and-loss report,
 * through one RemoteMethodCaller per query that is built once in the constructor and reused by
 * every call. Each caller is tied to the remote group "accounting_reports" and a method name, and
 * is told the name and type of each argument in a fixed order. Each query then has three entry
 * points: one returns an IServiceMethodCall, one takes result and error callbacks, and one returns
 * a Task. All three pass the same values in the order the constructor registered them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// The class is internal, so code outside this assembly reaches it only through
    /// IAccountingReportsService.
    /// </summary>
    internal class AccountingReportsService : IAccountingReportsService
    {
        /// <summary>
        /// Set only in the constructor and never replaced, so every SelectBalance overload shares
        /// this one caller and its argument list.
        /// </summary>
        private readonly RemoteMethodCaller selectBalanceCaller;
        /// <summary>
        /// Serves all three SelectProfitAndLossByDateDepartmentConception overloads, which must
        /// pass the eleven registered arguments in the same order.
        /// </summary>
        private readonly RemoteMethodCaller selectProfitAndLossByDateDepartmentConceptionCaller;

        /// <summary>
        /// The registrations below define the argument names and declared types; any new parameter
        /// on a public overload needs a matching AddArg here at the same position.
        /// </summary>
        internal AccountingReportsService()
        {
            selectBalanceCaller = new RemoteMethodCaller("accounting_reports", "selectBalance");
            selectBalanceCaller.AddArg("dateAt", typeof(DateInfo));
            // Registered under the singular name "department" even though the declared type is a
            // collection of departments; the name stays as written.
            selectBalanceCaller.AddArg("department", typeof(ICollection<DepartmentEntity>));
            selectBalanceCaller.AddArg("detalization", typeof(DateDetalization));
            selectBalanceCaller.AddArg("detalizationFrom", typeof(DateInfo));

            selectProfitAndLossByDateDepartmentConceptionCaller = new RemoteMethodCaller("accounting_reports", "selectProfitAndLossByDateDepartmentConception");
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("dateFrom", typeof(DateInfo));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("dateTo", typeof(DateInfo));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("detalization", typeof(DateDetalization));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("businessDateSettings", typeof(BusinessDateSettings));
            // This query declares its departments as a HashSet, while the balance query accepts
            // any ICollection.
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("conceptions", typeof(ICollection<Conception>));
            // The four flags that follow are registered as bool, so each overload passes them as
            // boxed values inside the argument array.
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("spreadNullConception", typeof(bool));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("includeRevenuePercent", typeof(bool));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("includeNullConception", typeof(bool));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("mergeEmptyConceptions", typeof(bool));
            selectProfitAndLossByDateDepartmentConceptionCaller.AddArg("selection", typeof(List<PnLSelectionType>));
        }

        /// <summary>
        /// Hands the four arguments to CreateCall as separate values rather than an array, in
        /// registration order, and returns the IServiceMethodCall it builds.
        /// </summary>
        public IServiceMethodCall<BalanceReport> SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom)
        {
            return selectBalanceCaller.CreateCall<BalanceReport>(
                dateAt, department, detalization, detalizationFrom);
        }

        public IServiceMethodCall<ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(
DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, List<PnLSelectionType> selection)
        {
            return selectProfitAndLossByDateDepartmentConceptionCaller.CreateCall<ProfitAndLossReport>(
                dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection);
        }

        /// <summary>
        /// Returns nothing; the report reaches the caller only through resultHandler, and failures
        /// go to errorHandler, both handed over together with the argument array.
        /// </summary>
        public void SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, AsyncErrorHandler errorHandler, Action<BalanceReport> resultHandler)
        {
            selectBalanceCaller.CallAsync<BalanceReport>(
                new object[] { dateAt, department, detalization, detalizationFrom }, resultHandler, errorHandler);
        }

        public void SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, List<PnLSelectionType> selection,
AsyncErrorHandler errorHandler, Action<ProfitAndLossReport> resultHandler)
        {
            selectProfitAndLossByDateDepartmentConceptionCaller.CallAsync<ProfitAndLossReport>(
                new object[] { dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The Task variant adds an asyncState object and an optional timeout; leaving
        /// requestTimeout out passes null on to Call.
        /// </summary>
        public Task<BalanceReport> SelectBalance(DateInfo dateAt, ICollection<DepartmentEntity> department, DateDetalization detalization, DateInfo detalizationFrom, object asyncState, TimeSpan? requestTimeout = null)
        {
            return selectBalanceCaller.Call<BalanceReport>(new object[] { dateAt, department, detalization, detalizationFrom }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Same eleven values, in the same order as the constructor registered them, followed by
        /// asyncState and the optional timeout.
        /// </summary>
        public Task<ProfitAndLossReport> SelectProfitAndLossByDateDepartmentConception(DateInfo dateFrom, DateInfo dateTo, DateDetalization detalization, BusinessDateSettings businessDateSettings, HashSet<DepartmentEntity> departments, ICollection<Conception> conceptions, bool spreadNullConception, bool includeRevenuePercent, bool includeNullConception, bool mergeEmptyConceptions, List<PnLSelectionType> selection, object asyncState, TimeSpan? requestTimeout = null)
        {
            return selectProfitAndLossByDateDepartmentConceptionCaller.Call<ProfitAndLossReport>(new object[] { dateFrom, dateTo, detalization, businessDateSettings, departments, conceptions, spreadNullConception, includeRevenuePercent, includeNullConception, mergeEmptyConceptions, selection }, asyncState, requestTimeout);
        }
    }
}
