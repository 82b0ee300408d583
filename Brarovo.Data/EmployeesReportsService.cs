/*
 * Exposes nine read operations of the employeesReports remote group as typed client methods. They
 * return aggregated infos, attendance dictionaries, transaction lists, a user set and report
 * objects. The constructor builds one RemoteMethodCaller per operation and registers each argument
 * name and type. Every public method then packs its parameters into an object array in that
 * registered order and passes it to the matching caller. Each operation has three forms that share
 * one caller: an IServiceMethodCall from CreateCall, a result and error callback pair through
 * CallAsync, and a Task through Call with an async state and an optional timeout.
 */
using Brarovo.Data.InputBuilders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// The only fields are the nine readonly callers set in the constructor, so nothing else is
    /// shared between calls made through one instance.
    /// </summary>
    internal class EmployeesReportsService : IEmployeesReportsService
    {
        /// <summary>
        /// Date arguments come in two shapes here. Some operations take one DateInterval, while
        /// getEmployeesCost and getUsersWorkedInPeriod take two DateInfo values named dateFrom and
        /// dateTo.
        /// </summary>
        private readonly RemoteMethodCaller getEmployeeTransactionTotalsOnDateCaller;
        private readonly RemoteMethodCaller getEmployeesCostCaller;
        private readonly RemoteMethodCaller getEmployerAttendanceInfosForRolesCaller;
        /// <summary>
        /// This operation differs from getEmployerAttendanceInfosForRoles by a departments list
        /// placed between roles and dateInterval. Its result nests one more dictionary level, keyed
        /// by DepartmentEntity.
        /// </summary>
        private readonly RemoteMethodCaller getEmployerAttendanceInfosForRolesByDepartmentsCaller;
        private readonly RemoteMethodCaller getLastUserTransactionsInfoCaller;
        private readonly RemoteMethodCaller getUsersWorkedInPeriodCaller;
        /// <summary>
        /// selectPersonalReport takes a HashSet of departments as a third argument.
        /// selectPersonalReportRows, on the next field, takes only user and interval and returns
        /// its rows as a list.
        /// </summary>
        private readonly RemoteMethodCaller selectPersonalReportCaller;
        private readonly RemoteMethodCaller selectPersonalReportRowsCaller;
        private readonly RemoteMethodCaller selectSalaryReportByDepartmentsCaller;

        internal EmployeesReportsService()
        {
            // The array packed by each form of this operation is { employee, interval }, so index
            // 0 is the User and index 1 the DateInterval.
            getEmployeeTransactionTotalsOnDateCaller = new RemoteMethodCaller("employeesReports", "getEmployeeTransactionTotalsOnDate");
            getEmployeeTransactionTotalsOnDateCaller.AddArg("employee", typeof(User));
            getEmployeeTransactionTotalsOnDateCaller.AddArg("interval", typeof(DateInterval));

            getEmployeesCostCaller = new RemoteMethodCaller("employeesReports", "getEmployeesCost");
            // Collection arguments are registered with the concrete types the public methods
            // accept: List here, and HashSet for the department sets below. The planning service
            // uses ICollection instead.
            getEmployeesCostCaller.AddArg("users", typeof(List<User>));
            getEmployeesCostCaller.AddArg("dateFrom", typeof(DateInfo));
            getEmployeesCostCaller.AddArg("dateTo", typeof(DateInfo));

            // Registration order for this operation is roles, then dateInterval. The
            // by-departments variant below inserts departments between them.
            getEmployerAttendanceInfosForRolesCaller = new RemoteMethodCaller("employeesReports", "getEmployerAttendanceInfosForRoles");
            getEmployerAttendanceInfosForRolesCaller.AddArg("roles", typeof(List<Role>));
            getEmployerAttendanceInfosForRolesCaller.AddArg("dateInterval", typeof(DateInterval));

            getEmployerAttendanceInfosForRolesByDepartmentsCaller = new RemoteMethodCaller("employeesReports", "getEmployerAttendanceInfosForRolesByDepartments");
            getEmployerAttendanceInfosForRolesByDepartmentsCaller.AddArg("roles", typeof(List<Role>));
            getEmployerAttendanceInfosForRolesByDepartmentsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
            getEmployerAttendanceInfosForRolesByDepartmentsCaller.AddArg("dateInterval", typeof(DateInterval));

            getLastUserTransactionsInfoCaller = new RemoteMethodCaller("employeesReports", "getLastUserTransactionsInfo");
            getLastUserTransactionsInfoCaller.AddArg("employee", typeof(User));
            // maxResults is a value type, so it is boxed when packed. For example,
            // GetLastUserTransactionsInfo(employee, 10) builds { employee, 10 }, with 10 as an
            // Int32 at index 1, the slot registered here.
            getLastUserTransactionsInfoCaller.AddArg("maxResults", typeof(Int32));

            getUsersWorkedInPeriodCaller = new RemoteMethodCaller("employeesReports", "getUsersWorkedInPeriod");
            // Both dates are DateInfo, not a DateInterval. The methods pack them as { dateFrom,
            // dateTo } in this order.
            getUsersWorkedInPeriodCaller.AddArg("dateFrom", typeof(DateInfo));
            getUsersWorkedInPeriodCaller.AddArg("dateTo", typeof(DateInfo));

            selectPersonalReportCaller = new RemoteMethodCaller("employeesReports", "selectPersonalReport");
            // The three arguments are user, dateInterval and departments, in that order.
            // selectPersonalReportRows repeats the first two without the department set.
            selectPersonalReportCaller.AddArg("user", typeof(User));
            selectPersonalReportCaller.AddArg("dateInterval", typeof(DateInterval));
            selectPersonalReportCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));

            selectPersonalReportRowsCaller = new RemoteMethodCaller("employeesReports", "selectPersonalReportRows");
            selectPersonalReportRowsCaller.AddArg("user", typeof(User));
            selectPersonalReportRowsCaller.AddArg("dateInterval", typeof(DateInterval));

            selectSalaryReportByDepartmentsCaller = new RemoteMethodCaller("employeesReports", "selectSalaryReportByDepartments");
            selectSalaryReportByDepartmentsCaller.AddArg("dateInterval", typeof(DateInterval));
            selectSalaryReportByDepartmentsCaller.AddArg("departmentsSet", typeof(HashSet<DepartmentEntity>));
            // showAllEmployees is the third slot. A false value is still packed, boxed, so the
            // array always has three elements.
            selectSalaryReportByDepartmentsCaller.AddArg("showAllEmployees", typeof(Boolean));
        }

        #region (WillBeIn)employeesReports

        public IServiceMethodCall<EmployeeTransactionsAggregatedInfo> GetEmployeeTransactionTotalsOnDate(
            User employee, DateInterval interval)
        {
            // The CreateCall forms take no handlers or timeout. They return the IServiceMethodCall
            // built from the packed values, typed by the generic argument.
            return getEmployeeTransactionTotalsOnDateCaller.CreateCall<EmployeeTransactionsAggregatedInfo>(
                new object[] { employee, interval });
        }

        public IServiceMethodCall<LaborCostsAggregatedInfo> GetEmployeesCost(
            List<User> users, DateInfo dateFrom, DateInfo dateTo)
        {
            // Packs users, dateFrom and dateTo in registration order. The result type is
            // LaborCostsAggregatedInfo.
            return getEmployeesCostCaller.CreateCall<LaborCostsAggregatedInfo>(
                new object[] { users, dateFrom, dateTo });
        }

        public IServiceMethodCall<Dictionary<User, List<AttendanceInfoForDay>>> GetEmployerAttendanceInfosForRoles(
            List<Role> roles, DateInterval dateInterval)
        {
            // The generic argument given to CreateCall fixes the returned IServiceMethodCall type,
            // so it repeats the full dictionary type from User to a list of AttendanceInfoForDay.
            return getEmployerAttendanceInfosForRolesCaller.CreateCall<Dictionary<User, List<AttendanceInfoForDay>>>(
                new object[] { roles, dateInterval });
        }

        public IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> GetEmployerAttendanceInfosForRolesByDepartments(
            List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval)
        {
            // The packing matches GetEmployerAttendanceInfosForRoles, except that departments sits
            // at index 1 and dateInterval moves to index 2, matching this caller's AddArg order.
            return getEmployerAttendanceInfosForRolesByDepartmentsCaller.CreateCall<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>>(
                new object[] { roles, departments, dateInterval });
        }

        public IServiceMethodCall<List<EmployeeTransactionInfo>> GetLastUserTransactionsInfo(
            User employee, Int32 maxResults)
        {
            // Only the first maxResults value is a primitive. The employee at index 0 is passed as
            // given.
            return getLastUserTransactionsInfoCaller.CreateCall<List<EmployeeTransactionInfo>>(
                new object[] { employee, maxResults });
        }

        public IServiceMethodCall<HashSet<User>> GetUsersWorkedInPeriod(
            DateInfo dateFrom, DateInfo dateTo)
        {
            // The result comes back as a HashSet of User, not a list.
            return getUsersWorkedInPeriodCaller.CreateCall<HashSet<User>>(
                new object[] { dateFrom, dateTo });
        }

        public IServiceMethodCall<PersonalReport> SelectPersonalReport(
            User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments)
        {
            // The department set is packed third, after user and dateInterval.
            return selectPersonalReportCaller.CreateCall<PersonalReport>(
                new object[] { user, dateInterval, departments });
        }

        public IServiceMethodCall<List<PersonalReportRow>> SelectPersonalReportRows(
            User user, DateInterval dateInterval)
        {
            // Returns a List of PersonalReportRow for the same user and interval arguments as
            // SelectPersonalReport, without the department set.
            return selectPersonalReportRowsCaller.CreateCall<List<PersonalReportRow>>(
                new object[] { user, dateInterval });
        }

        public IServiceMethodCall<SalaryReport> SelectSalaryReportByDepartments(
            DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees)
        {
            // The order is dateInterval, departmentsSet, showAllEmployees, the same as the three
            // AddArg calls for this caller.
            return selectSalaryReportByDepartmentsCaller.CreateCall<SalaryReport>(
                new object[] { dateInterval, departmentsSet, showAllEmployees });
        }

        public void GetEmployeeTransactionTotalsOnDate(
            User employee, DateInterval interval,
            AsyncErrorHandler errorHandler, Action<EmployeeTransactionsAggregatedInfo> resultHandler)
        {
            // The public signature lists errorHandler before resultHandler, but CallAsync takes
            // resultHandler first. Each callback form in this file makes the same swap.
            getEmployeeTransactionTotalsOnDateCaller.CallAsync<EmployeeTransactionsAggregatedInfo>(
                new object[] { employee, interval },
                resultHandler, errorHandler);
        }

        public void GetEmployeesCost(
            List<User> users, DateInfo dateFrom, DateInfo dateTo,
            AsyncErrorHandler errorHandler, Action<LaborCostsAggregatedInfo> resultHandler)
        {
            // Three values are packed in the order users, dateFrom, dateTo. The callback then
            // receives a LaborCostsAggregatedInfo.
            getEmployeesCostCaller.CallAsync<LaborCostsAggregatedInfo>(
                new object[] { users, dateFrom, dateTo },
                resultHandler, errorHandler);
        }

        public void GetEmployerAttendanceInfosForRoles(
            List<Role> roles, DateInterval dateInterval,
            AsyncErrorHandler errorHandler, Action<Dictionary<User, List<AttendanceInfoForDay>>> resultHandler)
        {
            // The callback receives the dictionary from User to a list of day entries, the same
            // type the CreateCall and Task forms return.
            getEmployerAttendanceInfosForRolesCaller.CallAsync<Dictionary<User, List<AttendanceInfoForDay>>>(
                new object[] { roles, dateInterval },
                resultHandler, errorHandler);
        }

        public void GetEmployerAttendanceInfosForRolesByDepartments(
            List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval,
            AsyncErrorHandler errorHandler, Action<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> resultHandler)
        {
            // The callback type nests two dictionaries, with an outer key of DepartmentEntity and
            // an inner key of User.
            getEmployerAttendanceInfosForRolesByDepartmentsCaller.CallAsync<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>>(
                new object[] { roles, departments, dateInterval },
                resultHandler, errorHandler);
        }

        public void GetLastUserTransactionsInfo(
            User employee, Int32 maxResults,
            AsyncErrorHandler errorHandler, Action<List<EmployeeTransactionInfo>> resultHandler)
        {
            // maxResults is boxed into index 1 here, just as in the other two forms.
            getLastUserTransactionsInfoCaller.CallAsync<List<EmployeeTransactionInfo>>(
                new object[] { employee, maxResults },
                resultHandler, errorHandler);
        }

        public void GetUsersWorkedInPeriod(
            DateInfo dateFrom, DateInfo dateTo,
            AsyncErrorHandler errorHandler, Action<HashSet<User>> resultHandler)
        {
            getUsersWorkedInPeriodCaller.CallAsync<HashSet<User>>(
                new object[] { dateFrom, dateTo },
                resultHandler, errorHandler);
        }

        public void SelectPersonalReport(
            User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments,
            AsyncErrorHandler errorHandler, Action<PersonalReport> resultHandler)
        {
            // The department set travels at index 2 after user and dateInterval.
            selectPersonalReportCaller.CallAsync<PersonalReport>(
                new object[] { user, dateInterval, departments },
                resultHandler, errorHandler);
        }

        public void SelectPersonalReportRows(
            User user, DateInterval dateInterval,
            AsyncErrorHandler errorHandler, Action<List<PersonalReportRow>> resultHandler)
        {
            selectPersonalReportRowsCaller.CallAsync<List<PersonalReportRow>>(
                new object[] { user, dateInterval },
                resultHandler, errorHandler);
        }

        public void SelectSalaryReportByDepartments(
            DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees,
            AsyncErrorHandler errorHandler, Action<SalaryReport> resultHandler)
        {
            // showAllEmployees is boxed into the last slot. The callback receives a SalaryReport.
            selectSalaryReportByDepartmentsCaller.CallAsync<SalaryReport>(
                new object[] { dateInterval, departmentsSet, showAllEmployees },
                resultHandler, errorHandler);
        }

        public Task<EmployeeTransactionsAggregatedInfo> GetEmployeeTransactionTotalsOnDate(
            User employee, DateInterval interval,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The Task forms pass asyncState and requestTimeout through unchanged. An omitted
            // timeout defaults to null.
            return getEmployeeTransactionTotalsOnDateCaller.Call<EmployeeTransactionsAggregatedInfo>(
                new object[] { employee, interval },
                asyncState, requestTimeout);
        }

        public Task<LaborCostsAggregatedInfo> GetEmployeesCost(
            List<User> users, DateInfo dateFrom, DateInfo dateTo,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // Same three-value packing as the other GetEmployeesCost forms, wrapped in a Task of
            // LaborCostsAggregatedInfo.
            return getEmployeesCostCaller.Call<LaborCostsAggregatedInfo>(
                new object[] { users, dateFrom, dateTo },
                asyncState, requestTimeout);
        }

        public Task<Dictionary<User, List<AttendanceInfoForDay>>> GetEmployerAttendanceInfosForRoles(
            List<Role> roles, DateInterval dateInterval,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            return getEmployerAttendanceInfosForRolesCaller.Call<Dictionary<User, List<AttendanceInfoForDay>>>(
                new object[] { roles, dateInterval },
                asyncState, requestTimeout);
        }

        public Task<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>> GetEmployerAttendanceInfosForRolesByDepartments(
            List<Role> roles, List<DepartmentEntity> departments, DateInterval dateInterval,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The array order matches the AddArg registration: roles, departments, dateInterval.
            return getEmployerAttendanceInfosForRolesByDepartmentsCaller.Call<Dictionary<DepartmentEntity, Dictionary<User, List<AttendanceInfoForDay>>>>(
                new object[] { roles, departments, dateInterval },
                asyncState, requestTimeout);
        }

        public Task<List<EmployeeTransactionInfo>> GetLastUserTransactionsInfo(
            User employee, Int32 maxResults,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            return getLastUserTransactionsInfoCaller.Call<List<EmployeeTransactionInfo>>(
                new object[] { employee, maxResults },
                asyncState, requestTimeout);
        }

        public Task<HashSet<User>> GetUsersWorkedInPeriod(
            DateInfo dateFrom, DateInfo dateTo,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The two DateInfo values are packed in the order dateFrom, dateTo.
            return getUsersWorkedInPeriodCaller.Call<HashSet<User>>(
                new object[] { dateFrom, dateTo },
                asyncState, requestTimeout);
        }

        public Task<PersonalReport> SelectPersonalReport(
            User user, DateInterval dateInterval, HashSet<DepartmentEntity> departments,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            return selectPersonalReportCaller.Call<PersonalReport>(
                new object[] { user, dateInterval, departments },
                asyncState, requestTimeout);
        }

        public Task<List<PersonalReportRow>> SelectPersonalReportRows(
            User user, DateInterval dateInterval,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // Two values are packed here, with no department set.
            return selectPersonalReportRowsCaller.Call<List<PersonalReportRow>>(
                new object[] { user, dateInterval },
                asyncState, requestTimeout);
        }

        public Task<SalaryReport> SelectSalaryReportByDepartments(
            DateInterval dateInterval, HashSet<DepartmentEntity> departmentsSet, Boolean showAllEmployees,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The final Task form packs dateInterval, departmentsSet and a boxed showAllEmployees.
            // It returns a SalaryReport task.
            return selectSalaryReportByDepartmentsCaller.Call<SalaryReport>(
                new object[] { dateInterval, departmentsSet, showAllEmployees },
                asyncState, requestTimeout);
        }

        #endregion
    } // class EmployeesReportsService
} // namespace Brarovo.Data
