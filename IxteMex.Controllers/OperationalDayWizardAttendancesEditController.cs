/*
 * Handles a popup's attendance events for one employee during the operational day wizard. The
 * three handlers add an attendance, edit or delete one, and toggle acceptance. Each change is
 * applied to the employee model and then reported to the wizard model through its Register calls.
 * After an add, edit or accept, duration warnings are shown against the first non-deleted front
 * session properties record.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для редактирования списка событий сотрудника во время проведения
    /// операционного дня.
    /// </summary>
    internal sealed class OperationalDayWizardAttendancesEditController : PopupController
    {
        /// <summary>
        /// Receives the RegisterAdded/Deleted/Modified calls so the wizard can track every
        /// attendance change made in this popup.
        /// </summary>
        private readonly IOperationalDayWizardModel wizardModel;

        private readonly IEmployeeModel employee;

        /// <summary>
        /// Resolved from server entities by employee id on every access, so each read performs a
        /// new lookup.
        /// </summary>
        private IUser User => Services.ServerEntities.Get<IUser>(employee.Id);

        public OperationalDayWizardAttendancesEditController(IPopup popup, IOperationalDayWizardModel wizardModel, IEmployeeModel employee) : base(popup)
        {
            if (wizardModel == null) throw new ArgumentNullException(nameof(wizardModel));
            if (employee == null) throw new ArgumentNullException(nameof(employee));

            this.wizardModel = wizardModel;
            this.employee = employee;

            // The handlers are bound here, so they are live as soon as the controller is
            // constructed.
            Events.AddAttendance += Events_AddAttendance;
            Events.EmployeeAttendanceClick += Events_EmployeeAttendanceClick;
            Events.SwitchAttendanceState += Events_SwitchAttendanceState;
        }

        private void Events_AddAttendance(object sender, ModelEventArgs<IEmployeeModel> e)
        {
            // Adding for a deleted user needs explicit confirmation, and Cancel aborts before any
            // popup is shown.
            if (User.Deleted)
            {
                if (!MessageBox.ShowOkCancel(AttendanceLocalResources.ConfirmInactiveEmployeeAttendanceCreation, CommonUILocalResources.Attention))
                    return;
            }

            // The proposed start is the clicked day plus the current time of day; for example, a
            // current time of 14:30 gives 14:30 to 14:31 on that day.
            DateTime attendanceBegin = e.Model.TimeInterval.Day + DateTime.Now.TimeOfDay;
            ITimeIntervalModel timeInterval = ModelFactory.GetTimeInterval(attendanceBegin, attendanceBegin.AddMinutes(1));

            var dataModel = ViewManager.ShowAttendanceEditPopup(null, timeInterval, User);
            // A null result means the edit popup was cancelled, so nothing is added or registered.
            if (dataModel != null)
            {
                IAttendanceModel attendance = employee.AddAttendance(dataModel, dataModel.Comment);
                wizardModel.RegisterAddedAttendance(attendance);

                ShowWarningsForAttendanceIfNecessary(attendance);
            }
        }

        private void Events_EmployeeAttendanceClick(object sender, ModelEventArgs<IAttendanceModel> e)
        {
            var attendance = e.Model;
            // Non-editable attendances are rejected first, then open ones, each with its own
            // message.
            if (!attendance.IsEditable)
            {
                MessageBox.ShowOk(AttendanceLocalResources.UnableToEditConfirmedAttendance, AttendanceLocalResources.EditAttendance);
                return;
            }
            if (attendance.IsOpen)
            {
                MessageBox.ShowOk(AttendanceLocalResources.UnableToEditOpenAttendance, AttendanceLocalResources.EditAttendance);
                return;
            }

            var dataModel = ViewManager.ShowAttendanceEditPopup(attendance, attendance.Confirmed, User);
            if (dataModel == null)
                return;

            // The popup reports a delete request through the Deleted flag instead of a separate
            // result.
            if (dataModel.Deleted)
            {
                employee.DeleteAttendance(attendance);
                wizardModel.RegisterDeletedAttendance(attendance);
            }
            else
            {
                // Only the confirmed interval is overwritten; the attendance's other interval data
                // is left untouched.
                attendance.Confirmed.Begin = dataModel.Begin;
                attendance.Confirmed.End = dataModel.End;
                attendance.Comment = dataModel.Comment;

                ShowWarningsForAttendanceIfNecessary(attendance);
                wizardModel.RegisterModifiedAttendance(attendance);
            }
        }

        private void Events_SwitchAttendanceState(object sender, ModelEventArgs<IAttendanceModel> e)
        {
            var attendance = e.Model;
            if (!attendance.IsEditable)
            {
                // These cases throw instead of showing a message, so this event must only be
                // raised for editable, closed attendances.
                throw new InvalidOperationException("Cannot switch state of non editable attendance.");
            }
            if (attendance.IsOpen)
            {
                throw new InvalidOperationException("Cannot switch state of open attendance.");
            }

            // Because of short-circuiting, IsAccepted.Value is read only when the attendance is
            // confirmed. Confirmed and accepted attendances are un-accepted; all others are
            // accepted.
            if (attendance.IsConfirmed && attendance.IsAccepted.Value)
            {
                attendance.DontAccept();
            }
            else
            {
                attendance.Accept();
                ShowWarningsForAttendanceIfNecessary(attendance);
            }
            // Registration happens in both branches, after the state change.
            wizardModel.RegisterModifiedAttendance(attendance);
        }

        /// <summary>
        /// Runs two independent checks, so zero, one or two message boxes can appear.
        /// </summary>
        private void ShowWarningsForAttendanceIfNecessary(IAttendanceModel attendance)
        {
            var properties = Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault();

            // Проверить длину событий
            if (attendance.LengthExceedMaxAttendanceLength)
            {
                // Whole hours come from TotalHours and minutes from the minute component; for
                // example, 12h30m is shown as 12 and 30.
                string message = string.Format(AttendanceLocalResources.AttendanceTooLongTemplate,
                                               (int)properties.MaximumSessionDuration.TotalHours,
                                               properties.MaximumSessionDuration.Minutes);
                MessageBox.ShowOk(message, CommonUILocalResources.Attention);
            }

            // Проверить суммарную длину событий сотрудника
            if (employee.TotalAttendancesLengthExceedMaxSessionLength)
            {
                var role = User.MainRole;
                // The total-length limit is looked up per role, using the user's main role as the
                // key.
                TimeSpan maxLengthForRole = properties.MaximumSessionDurationForRole[role];

                string message = string.Format(AttendanceLocalResources.TotalAttendancesLengthTooLongForPositionTemplate,
                                               role.Name,
                                               (int)maxLengthForRole.TotalHours,
                                               maxLengthForRole.Minutes);
                MessageBox.ShowOk(message, CommonUILocalResources.Attention);
            }
        }
    }
}
