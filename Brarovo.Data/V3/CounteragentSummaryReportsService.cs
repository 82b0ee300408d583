/*
 * Wraps three remote report operations of CounteragentSummaryReportsService, for clients,
 * employees and suppliers, each in three call styles. The constructor builds one
 * RemoteMethodCaller per operation and registers that operation's argument names and types. Every
 * public overload packs its parameters into an object array in the registered order and forwards
 * it to the matching caller. The client and supplier operations take the same two arguments, while
 * the employee one adds a role set and a group flag between the date and the departments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// ReSharper disable InconsistentNaming
namespace Brarovo.Data.V3
{
    /// <inheritdoc />
    internal class CounteragentSummaryReportsService : ICounteragentSummaryReportsService
    {
        /// <summary>
        /// Each caller is bound to one remote method name, and all three use the same service name
        /// string; they are created once and shared by all overloads of their operation.
        /// </summary>
        private readonly RemoteMethodCaller selectClientSummaryReportCaller;
        private readonly RemoteMethodCaller selectEmployeeSummaryReportCaller;
        private readonly RemoteMethodCaller selectSupplierSummaryReportCaller;

        internal CounteragentSummaryReportsService()
        {
            selectClientSummaryReportCaller = new RemoteMethodCaller("CounteragentSummaryReportsService", "selectClientSummaryReport");
            // The call methods below send dateAt first and departments second, matching the order
            // of these two registrations.
            selectClientSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
            selectClientSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));

            selectEmployeeSummaryReportCaller = new RemoteMethodCaller("CounteragentSummaryReportsService", "selectEmployeeSummaryReport");
            selectEmployeeSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
            // roles and group sit between dateAt and departments here, so every employee array
            // below uses the four-slot order dateAt, roles, group, departments.
            selectEmployeeSummaryReportCaller.AddArg("roles", typeof(HashSet<Role>));
            selectEmployeeSummaryReportCaller.AddArg("group", typeof(bool));
            selectEmployeeSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));

            selectSupplierSummaryReportCaller = new RemoteMethodCaller("CounteragentSummaryReportsService", "selectSupplierSummaryReport");
            selectSupplierSummaryReportCaller.AddArg("dateAt", typeof(DateTime?));
            selectSupplierSummaryReportCaller.AddArg("departments", typeof(List<DepartmentEntity>));
        }

        #region Вызовы методов

        /// <summary>
        /// Returns the IServiceMethodCall that CreateCall builds from the two-element array; no
        /// argument is checked or changed here.
        /// </summary>
        public IServiceMethodCall<CounteragentSummaryReport> SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments)
        {
            return selectClientSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[] { dateAt, departments });
        }

        /// <summary>
        /// The array slots must mirror the four AddArg calls for this caller: swapping roles and
        /// group would put values under the registered types HashSet&lt;Role&gt; and bool in the
        /// wrong places.
        /// </summary>
        public IServiceMethodCall<CounteragentSummaryReport> SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments)
        {
            return selectEmployeeSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[] { dateAt, roles, group, departments });
        }

        public IServiceMethodCall<CounteragentSummaryReport> SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments)
        {
            return selectSupplierSummaryReportCaller.CreateCall<CounteragentSummaryReport>(new object[] { dateAt, departments });
        }

        #endregion

        #region Асинхронные вызовы методов

        /// <summary>
        /// Callback style: the handlers go to CallAsync as resultHandler then errorHandler, the
        /// reverse of this method's parameter order.
        /// </summary>
        public void SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
        {
            selectClientSummaryReportCaller.CallAsync<CounteragentSummaryReport>(new object[] { dateAt, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The handlers are reversed here in the same way as in the other callback overloads.
        /// </summary>
        public void SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
        {
            selectEmployeeSummaryReportCaller.CallAsync<CounteragentSummaryReport>(new object[] { dateAt, roles, group, departments }, resultHandler, errorHandler);
        }

        public void SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, AsyncErrorHandler errorHandler, Action<CounteragentSummaryReport> resultHandler)
        {
            selectSupplierSummaryReportCaller.CallAsync<CounteragentSummaryReport>(new object[] { dateAt, departments }, resultHandler, errorHandler);
        }

        #endregion

        /// <summary>
        /// Task style: asyncState and requestTimeout are forwarded after the argument array, and
        /// leaving requestTimeout out passes null.
        /// </summary>
        public Task<CounteragentSummaryReport> SelectClientSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return selectClientSummaryReportCaller.Call<CounteragentSummaryReport>(new object[] { dateAt, departments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Uses the same four-slot array as the other employee overloads.
        /// </summary>
        public Task<CounteragentSummaryReport> SelectEmployeeSummaryReport(DateTime? dateAt, HashSet<Role> roles, bool group, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return selectEmployeeSummaryReportCaller.Call<CounteragentSummaryReport>(new object[] { dateAt, roles, group, departments }, asyncState, requestTimeout);
        }

        public Task<CounteragentSummaryReport> SelectSupplierSummaryReport(DateTime? dateAt, List<DepartmentEntity> departments, object asyncState, TimeSpan? requestTimeout = null)
        {
            return selectSupplierSummaryReportCaller.Call<CounteragentSummaryReport>(new object[] { dateAt, departments }, asyncState, requestTimeout);
        }
    }
}
// ReSharper restore InconsistentNaming
