/*
 * Loads employee attendance and schedule data for a time interval from the server into a shared
 * attendances model, and drives the screen's actions against that model: position filter toggles,
 * closing employees' personal sessions, checks before saving, and sending wizard edits back. Every
 * load goes through the private UpdateAttendances, which fills the model with server data or with
 * empty data for the requested interval. A successful session close reloads the interval the model
 * already holds. Server problems are reported through message boxes and logs instead of being
 * thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using Brarovo.Framework.Data;
using Brarovo.Framework.Models;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class AttendancesViewOperationsController : OperationsController, IAttendancesViewOperationsController
    {
        /// <summary>
        /// Shared model that every operation reads from or writes to; the constructor rejects null,
        /// so it is always set.
        /// </summary>
        private readonly IEmployeesAttendancesModel employeesAttendances;

        public AttendancesViewOperationsController(IEmployeesAttendancesModel employeesAttendances)
        {
            if (employeesAttendances == null)
                throw new ArgumentNullException("employeesAttendances");
            this.employeesAttendances = employeesAttendances;
        }

        public void UpdateAttendancesFromServer()
        {
            // Reuses the interval already held by the model, which is how the view refreshes after
            // personal sessions are closed.
            UpdateAttendancesFromServer(employeesAttendances.TimeInterval);
        }

        public void UpdateAttendancesFromServer(IAttendancesTimeIntervalModel timeInterval)
        {
            UpdateAttendances(timeInterval);
        }

        public void ShowAddEditAttendancesInstructions()
        {
            MessageBox.ShowOk(AttendanceLocalResources.AttendancesEditInstructions, AttendanceLocalResources.Hint);
        }

        public void AllEmployeePositionsButtonClick()
        {
            // Only when every position that has employees is excluded does a click add all
            // positions back; if even one is included, the click clears the filter. For example,
            // with A, B and C all excluded the click adds all three, but with only B included it
            // removes every position.
            if (employeesAttendances.EmployeePositionsWithEmployees.All(ep => ep.IsNotInFilter))
                employeesAttendances.EmployeesByPositionsFilter.AddEmployeePositionsToFilter(employeesAttendances.EmployeePositions);
            else
                employeesAttendances.EmployeesByPositionsFilter.RemoveAllEmployeePositionFromFilter();
        }

        public void EmployeePositionClick(IEmployeePositionModel employeePosition)
        {
            if (employeePosition == null)
                throw new ArgumentNullException("employeePosition");
            // Flips the exclusion flag of a single position; a null position is rejected before
            // anything changes.
            employeePosition.IsNotInFilter = !employeePosition.IsNotInFilter;
        }

        private void UpdateAttendances(IAttendancesTimeIntervalModel timeInterval)
        {
            // Even with no server, the model is given the requested interval with empty data
            // before the error is shown.
            if (!IsServerAvailable)
            {
                employeesAttendances.SetEmptyData(timeInterval);
                MessageBox.ShowError(AttendanceLocalResources.ServerUnavailable);
                return;
            }
            TimeManagementServerDataAccessor accessor = new TimeManagementServerDataAccessor();
            accessor.GetAllTimeManagementData(timeInterval,
                (attendances, schedules) =>
                {
                    // The DisplayEmployee setting decides whether the logged-in user is listed;
                    // when it is off, the user of the current session is filtered out. The
                    // remaining employees are ordered by name before the model is filled.
                    Func<IUser, bool> userPredicate = Services.Config.RestarauntDepartment.OperationalDaySettings.DisplayEmployee
                        ? (u => u.IsEmployee)
                        : u => u.IsEmployee && !Services.CurrentUser.ActiveSession.User.Equals(u);
                    IOrderedEnumerable<IUser> employeeUsers = Services.ServerEntities.GetAll<IUser>(userPredicate).OrderBy(u => u.Name);
                    employeesAttendances.SetData(timeInterval, employeeUsers, attendances, schedules);
                },
                exception =>
                {
                    // The failure path matches the unavailable-server path with empty data, but it
                    // also logs the exception as a warning.
                    employeesAttendances.SetEmptyData(timeInterval);
                    Log.Warn(AttendanceLocalResources.RetrieveServerDataError, exception);
                    MessageBox.ShowError(AttendanceLocalResources.RetrieveServerDataError);
                });
        }

        public void ClosePersonalSession(IEmployeeModel employee)
        {
            // The server user is found by the employee's id. If that user has no personal session,
            // the method returns before any confirmation is shown. Otherwise the session is closed
            // at the current time.
            IUser user = Services.ServerEntities.Get<IUser>(employee.Id);
            if (!Services.Users.HasPersonalSession(user))
                return;
            DoClosePersonalSessions(
                () => Services.Users.ClosePersonalSession(user, DateTime.Now, true),
                string.Format(AttendanceLocalResources.ConfirmEmployeeAttendancesClose, employee.Name));
        }

        public void CloseAllOpenPersonalSessions()
        {
            // Every listed employee with a personal session is closed at the same moment in one
            // call; with none open, nothing is asked.
            DateTime now = DateTime.Now;
            List<IEmployeeModel> employees = employeesAttendances.Employees
                .Where(e => Services.Users.HasPersonalSession(Services.ServerEntities.Get<IUser>(e.Id)))
                .ToList();
            if (employees.Count == 0)
                return;
            // Every user is mapped to the single timestamp captured above. ToDictionary needs each
            // listed employee to resolve to a different user, because it rejects duplicate keys.
            Dictionary<IUser, DateTime> sessionsToClose = employees.ToDictionary(e => Services.ServerEntities.Get<IUser>(e.Id), e => now);
            DoClosePersonalSessions(
                () => Services.Users.ClosePersonalSession(sessionsToClose, true),
                string.Format(AttendanceLocalResources.ConfirmEmployeeAttendancesClose, string.Join(", ", employees.Select(e => e.Name))));
        }

        private void DoClosePersonalSessions(Func<bool> personalSessionsCloseMethod, string confirmMessage)
        {
            // Steps run in this order: server check, permission, user confirmation, then the close
            // under a progress bar. A false result shows an error and skips the reload, and a
            // thrown exception is logged as an error.
            if (!CheckCanClosePersonalSession(confirmMessage))
                return;
            try
            {
                bool closeResult = ViewManager.ExecuteWithProgressBar(personalSessionsCloseMethod, AttendanceLocalResources.ClosingPersonalSession);
                if (closeResult)
                    UpdateAttendancesFromServer();
                else
                    MessageBox.ShowError(AttendanceLocalResources.ErrorClosingPersonalSession);
            }
            catch (Exception ex)
            {
                Log.Error(AttendanceLocalResources.ErrorClosingPersonalSession, ex);
                MessageBox.ShowError(AttendanceLocalResources.ErrorClosingPersonalSession);
            }
        }

        private static bool CheckCanClosePersonalSession(string confirmMessage)
        {
            // Returns false in three cases: the server is unavailable, the permission check
            // returns null, or the user cancels the confirmation.
            if (!IsServerAvailable)
            {
                MessageBox.ShowError(AttendanceLocalResources.AttendancesCloseServerUnavailable);
                return false;
            }
            if (MessageBox.ShowCheckPermission(Permission.CAN_KICK_FROM_SESSION) == null)
                return false;
            return MessageBox.ShowOkCancel(confirmMessage, AttendanceLocalResources.ConfirmAttendanceCloseTitle);
        }

        public bool CheckOpenAttendances()
        {
            // Uses the first non-deleted front-sessions settings record for the maximum session
            // duration.
            IFrontSessionsProperties sessionProps = Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault();
            DateTime now = DateTime.Now;
            foreach (IEmployeeModel employee in employeesAttendances.VisibleEmployees)
            {
                // An attendance is open when its confirmed length has no value. It is too long
                // when the time since its begin exceeds the maximum. For example, with a 12h
                // maximum, an attendance begun at 08:00 fails at 21:00 because 13h is more than
                // 12h. Only the first offending visible employee is reported.
                if (employee.Attendances.Where(a => !a.Confirmed.Length.HasValue)
                    .Any(attendance => now - attendance.Confirmed.Begin > sessionProps.MaximumSessionDuration))
                {
                    // The duration is shown as whole hours and leftover minutes, so 12h30m appears
                    // as 12 and 30.
                    string message = string.Format(AttendanceLocalResources.SomeOpenAttendancesOfEmployeeTooLongTemplate, employee.Name,
                        (int) sessionProps.MaximumSessionDuration.TotalHours, sessionProps.MaximumSessionDuration.Minutes);
                    MessageBox.ShowOk(message, CommonUILocalResources.Attention);
                    return false;
                }
            }
            return true;
        }

        public bool CanSaveAttendances()
        {
            IFrontSessionsProperties frontSessionsProps = Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault();
            // Three checks run for each employee who has attendances: single attendance length,
            // total length against the role limit, and overlap. The first failure shows a message
            // and returns false.
            foreach (IEmployeeModel employee in employeesAttendances.Employees.Where(e => e.Attendances.Count > 0))
            {
                if (employee.Attendances.Any(a => a.LengthExceedMaxAttendanceLength))
                {
                    string message = string.Format(AttendanceLocalResources.SomeCloseAttendancesOfEmployeeTooLongTemplate, employee.Name,
                        (int)frontSessionsProps.MaximumSessionDuration.TotalHours, frontSessionsProps.MaximumSessionDuration.Minutes);
                    MessageBox.ShowOk(message, CommonUILocalResources.Attention);
                    return false;
                }
                if (employee.TotalAttendancesLengthExceedMaxSessionLength)
                {
                    // The limit comes from the per-role duration table, keyed by the main role of
                    // the employee's server user.
                    IRole mainRole = Services.ServerEntities.Get<IUser>(employee.Id).MainRole;
                    TimeSpan maximumRoleDuration = frontSessionsProps.MaximumSessionDurationForRole[mainRole];
                    string message = string.Format(AttendanceLocalResources.TotalAttendancesLengthOfEmployeeTooLongForPositionTemplate,
                        employee.Name, mainRole.Name, (int)maximumRoleDuration.TotalHours, maximumRoleDuration.Minutes);
                    MessageBox.ShowOk(message, CommonUILocalResources.Attention);
                    return false;
                }
                // Each attendance is paired with every other one of the same employee, matched by
                // Id, so each pair is tested in both orders. Any intersection between confirmed
                // intervals blocks saving.
                if (employee.Attendances
                    .SelectMany(leftAttendace => employee.Attendances.Where(rightAttendance => rightAttendance.Id != leftAttendace.Id),
                        (leftAttendace, rightAttendance) => new { leftAttendace, rightAttendance })
                    .Where(a => a.leftAttendace.Confirmed.TimeInterval.IntersectWith(a.rightAttendance.Confirmed.TimeInterval))
                    .Select(a => a.leftAttendace)
                    .Any())
                {
                    MessageBox.ShowOk(string.Format(AttendanceLocalResources.IntersectingAttendancesTime, employee.Name), CommonUILocalResources.Attention);
                    return false;
                }
            }
            return true;
        }

        public void UpdateAttendances(IOperationalDayWizardModel operationalDayWizardModel)
        {
            List<IAttendanceModel> added = operationalDayWizardModel.GetAddedAttendances().ToList();
            List<IAttendanceModel> deleted = operationalDayWizardModel.GetDeletedAttendances().ToList();
            List<IAttendanceModel> edited = operationalDayWizardModel.GetModifiedAttendances().ToList();
            // Collects each user affected by an addition, deletion or edit, with duplicates
            // removed. The query is deferred, so it runs only when the recalculation callback
            // enumerates it.
            IEnumerable<IUser> users = added.Concat(deleted).Concat(edited).Select(a => Services.ServerEntities.Get<IUser>(a.Employee.Id)).Distinct();
            new TimeManagementServerDataAccessor().SendAttendances(added, deleted, edited,
                                                                   () => Services.RmsUsers.RecalculateIncentivePrograms(users),
                                                                   () => EndWizard(operationalDayWizardModel),
                                                                   ex =>
                                                                   {
                                                                       // The log gets a fixed English text with the
                                                                       // exception, while the user sees the localized
                                                                       // message.
                                                                       Log.Error("Sending attendances data failed.", ex);
                                                                       MessageBox.ShowError(AttendanceLocalResources.ErrorSendingDataToServer);
                                                                   });
        }

        private void EndWizard(IOperationalDayWizardModel operationalDayWizardModel)
        {
            // Prints the wizard's report markup as a report.
            PrintManager.PrintMarkupAsReport(operationalDayWizardModel.ReportBody);
        }

        public void LoadData(IAttendancesTimeIntervalModel timeInterval)
        {
            // Loading data is the same server refresh for the given interval.
            UpdateAttendancesFromServer(timeInterval);
        }
    }
}
