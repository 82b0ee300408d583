/*
 * Wraps four remote operations of the employeesPlanning group as typed client methods: one
 * planning report read and three save-or-update writes. The constructor builds one
 * RemoteMethodCaller per operation and registers each argument's name and type once. The public
 * methods then pack their parameters into an object array and hand it to the matching caller,
 * which is shared across calls. Each operation comes in three forms on that same caller:
 * CreateCall returns an IServiceMethodCall, CallAsync reports through a result callback and an
 * error callback, and Call returns a Task with an async state and an optional timeout.
 */
using Brarovo.Data.InputBuilders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// The constructor is internal, so instances are created from inside this assembly. The only
    /// fields are the four readonly callers, and every call made through an instance reuses them.
    /// </summary>
    internal class EmployeesPlanningService : IEmployeesPlanningService
    {
        /// <summary>
        /// Serves all three GetEmployeesPlanningReport overloads. Its seven registered arguments
        /// match the seven values each overload packs.
        /// </summary>
        private readonly RemoteMethodCaller getEmployeesPlanningReportCaller;
        private readonly RemoteMethodCaller saveOrUpdateEmployeeAvailabilityEntriesCaller;
        /// <summary>
        /// This caller and the role-requirement caller below take a second argument named delete, a
        /// collection of Guids, next to the collection being saved. Both collections travel in one
        /// request.
        /// </summary>
        private readonly RemoteMethodCaller saveOrUpdateEmployeeAvailabilityScheduleCaller;
        private readonly RemoteMethodCaller saveOrUpdateRoleRequirementItemsCaller;

        internal EmployeesPlanningService()
        {
            // The first string names the remote group and the second the operation. Values are
            // later passed without names, so each array built for this caller lists dateFrom, the
            // three dateTo values, then departments, roles and employees in exactly this AddArg
            // order. Adding or moving an argument means changing both places.
            getEmployeesPlanningReportCaller = new RemoteMethodCaller("employeesPlanning", "getEmployeesPlanningReport");
            // The dates are registered as Nullable<DateTime>, so a caller may pass null for any of
            // them. The null is still placed in its slot, and the array keeps seven elements.
            getEmployeesPlanningReportCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            getEmployeesPlanningReportCaller.AddArg("dateToAvailability", typeof(Nullable<DateTime>));
            getEmployeesPlanningReportCaller.AddArg("dateToTimeline", typeof(Nullable<DateTime>));
            getEmployeesPlanningReportCaller.AddArg("dateToRequirements", typeof(Nullable<DateTime>));
            getEmployeesPlanningReportCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            getEmployeesPlanningReportCaller.AddArg("roles", typeof(ICollection<Role>));
            getEmployeesPlanningReportCaller.AddArg("employees", typeof(ICollection<User>));

            // This operation has a single registered argument, so each of its three forms passes a
            // one-element array holding entries.
            saveOrUpdateEmployeeAvailabilityEntriesCaller = new RemoteMethodCaller("employeesPlanning", "saveOrUpdateEmployeeAvailabilityEntries");
            saveOrUpdateEmployeeAvailabilityEntriesCaller.AddArg("entries", typeof(ICollection<EmployeeAvailabilityEntry>));

            saveOrUpdateEmployeeAvailabilityScheduleCaller = new RemoteMethodCaller("employeesPlanning", "saveOrUpdateEmployeeAvailabilitySchedule");
            saveOrUpdateEmployeeAvailabilityScheduleCaller.AddArg("schedules", typeof(ICollection<EmployeeAvailabilitySchedule>));
            saveOrUpdateEmployeeAvailabilityScheduleCaller.AddArg("delete", typeof(ICollection<Guid>));

            // Registration order here is items, then delete. The three
            // SaveOrUpdateRoleRequirementItems forms pack their values in that same order.
            saveOrUpdateRoleRequirementItemsCaller = new RemoteMethodCaller("employeesPlanning", "saveOrUpdateRoleRequirementItems");
            saveOrUpdateRoleRequirementItemsCaller.AddArg("items", typeof(ICollection<RoleRequirementItem>));
            saveOrUpdateRoleRequirementItemsCaller.AddArg("delete", typeof(ICollection<Guid>));
        }

        #region (WillBeIn)employeesPlanning

        public IServiceMethodCall<EmployeesPlanningReport> GetEmployeesPlanningReport(
            Nullable<DateTime> dateFrom, Nullable<DateTime> dateToAvailability, Nullable<DateTime> dateToTimeline, Nullable<DateTime> dateToRequirements,
            ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees)
        {
            // This form takes no handlers, state or timeout. It returns the IServiceMethodCall
            // that CreateCall builds from the seven packed values, typed by the
            // EmployeesPlanningReport generic argument.
            return getEmployeesPlanningReportCaller.CreateCall<EmployeesPlanningReport>(
                new object[] { dateFrom, dateToAvailability, dateToTimeline, dateToRequirements,
                departments, roles, employees });
        }

        public IServiceMethodCall<object> SaveOrUpdateEmployeeAvailabilityEntries(
            ICollection<EmployeeAvailabilityEntry> entries)
        {
            // Write operations have no typed result, so this form and the Task form use object as
            // the result type.
            return saveOrUpdateEmployeeAvailabilityEntriesCaller.CreateCall<object>(
                new object[] { entries });
        }

        public IServiceMethodCall<object> SaveOrUpdateEmployeeAvailabilitySchedule(
            ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete)
        {
            // Schedules go at index 0 and delete at index 1, mirroring the two AddArg calls for
            // this caller.
            return saveOrUpdateEmployeeAvailabilityScheduleCaller.CreateCall<object>(
                new object[] { schedules, delete });
        }

        public IServiceMethodCall<object> SaveOrUpdateRoleRequirementItems(
            ICollection<RoleRequirementItem> items, ICollection<Guid> delete)
        {
            return saveOrUpdateRoleRequirementItemsCaller.CreateCall<object>(
                new object[] { items, delete });
        }

        public void GetEmployeesPlanningReport(
            Nullable<DateTime> dateFrom, Nullable<DateTime> dateToAvailability, Nullable<DateTime> dateToTimeline, Nullable<DateTime> dateToRequirements,
            ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees,
            AsyncErrorHandler errorHandler, Action<EmployeesPlanningReport> resultHandler)
        {
            // The public signature takes errorHandler before resultHandler, but CallAsync receives
            // resultHandler first. Keep this swap when adding overloads, or the handlers end up in
            // the wrong slots.
            getEmployeesPlanningReportCaller.CallAsync<EmployeesPlanningReport>(
                new object[] { dateFrom, dateToAvailability, dateToTimeline, dateToRequirements,
                departments, roles, employees },
                resultHandler, errorHandler);
        }

        public void SaveOrUpdateEmployeeAvailabilityEntries(
            ICollection<EmployeeAvailabilityEntry> entries,
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // The non-generic CallAsync is used here because resultHandler is a plain Action with
            // no value to receive.
            saveOrUpdateEmployeeAvailabilityEntriesCaller.CallAsync(
                new object[] { entries },
                resultHandler, errorHandler);
        }

        public void SaveOrUpdateEmployeeAvailabilitySchedule(
            ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete,
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveOrUpdateEmployeeAvailabilityScheduleCaller.CallAsync(
                new object[] { schedules, delete },
                resultHandler, errorHandler);
        }

        public void SaveOrUpdateRoleRequirementItems(
            ICollection<RoleRequirementItem> items, ICollection<Guid> delete,
            AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Same packing as the other role-requirement forms, with the two handlers passed in
            // CallAsync's result-then-error order.
            saveOrUpdateRoleRequirementItemsCaller.CallAsync(
                new object[] { items, delete },
                resultHandler, errorHandler);
        }

        public Task<EmployeesPlanningReport> GetEmployeesPlanningReport(
            Nullable<DateTime> dateFrom, Nullable<DateTime> dateToAvailability, Nullable<DateTime> dateToTimeline, Nullable<DateTime> dateToRequirements,
            ICollection<DepartmentEntity> departments, ICollection<Role> roles, ICollection<User> employees,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The Task form passes asyncState and requestTimeout through unchanged. When the
            // caller omits the timeout, it arrives here as null.
            return getEmployeesPlanningReportCaller.Call<EmployeesPlanningReport>(
                new object[] { dateFrom, dateToAvailability, dateToTimeline, dateToRequirements,
                departments, roles, employees },
                asyncState, requestTimeout);
        }

        public Task<object> SaveOrUpdateEmployeeAvailabilityEntries(
            ICollection<EmployeeAvailabilityEntry> entries,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // Returns Task<object> because the operation has no typed result.
            return saveOrUpdateEmployeeAvailabilityEntriesCaller.Call<object>(
                new object[] { entries },
                asyncState, requestTimeout);
        }

        public Task<object> SaveOrUpdateEmployeeAvailabilitySchedule(
            ICollection<EmployeeAvailabilitySchedule> schedules, ICollection<Guid> delete,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            return saveOrUpdateEmployeeAvailabilityScheduleCaller.Call<object>(
                new object[] { schedules, delete },
                asyncState, requestTimeout);
        }

        public Task<object> SaveOrUpdateRoleRequirementItems(
            ICollection<RoleRequirementItem> items, ICollection<Guid> delete,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The array order is items then delete, the same as in the CreateCall and CallAsync
            // forms above.
            return saveOrUpdateRoleRequirementItemsCaller.Call<object>(
                new object[] { items, delete },
                asyncState, requestTimeout);
        }

        #endregion
    } // class EmployeesPlanningService
} // namespace Brarovo.Data
