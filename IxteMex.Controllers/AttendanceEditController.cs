/*
 * Validates an employee's attendance interval as edited in a popup, and handles deleting it. The
 * constructor wires the popup's OK and delete events to this controller. OK closes the popup with
 * Ok only after the begin and end times pass checks against the cafe session open dates, the
 * current clock and the role's overtime allowance. Delete marks the shared model as deleted once
 * the user confirms.
 */
using System;
using System.Windows;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers 
{
    /// <summary>
    /// Редактор рабочего времени сотрудника.
    /// </summary>
    internal sealed class AttendanceEditController : PopupController 
    {
        private readonly IAttendanceEditModel model;

        public AttendanceEditController(IAttendanceEditModel model, IPopup popup) : base(popup) 
        {
            if (model == null) 
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;

            // Handlers are attached at construction, so events raised before this point do not
            // reach the controller.
            Events.AttendanceEditViewOKClick += Events_TimeIntervalEditViewOKClick;
            Events.AttendanceDeleteFromPopupClick += Events_AttendanceDeleteClick;
        }

        private void Events_TimeIntervalEditViewOKClick(object sender, RoutedEventArgs a) 
        {
            // When validation fails the popup stays open; the check has already shown the reason.
            if (!CheckAttendaceTimeInterval()) return;
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        private void Events_AttendanceDeleteClick(object sender, ModelEventArgs<IAttendanceModel> a) 
        {
            // Deleting needs an existing attendance record, so a new unsaved one throws here.
            if (model.Attendance == null) throw new InvalidOperationException();

            // If the user cancels, nothing changes and the popup stays open.
            if (MessageBox.ShowOkCancel(AttendanceLocalResources.AttendanceDeletionConfirmation, AttendanceLocalResources.DeleteAttendance)) 
            {
                model.Deleted = true;
                ClosePopup(Common.MessageBox.DialogResult.Ok);
            }
        }

        private bool CheckAttendaceTimeInterval() 
        {
            // For a confirmed attendance, the reference start is its effective begin, or its
            // confirmed begin when there is none; otherwise it is the current time.
            var curStart = model.Attendance?.Confirmed != null ? model.Attendance.Effective?.Begin ?? model.Attendance.Confirmed.Begin : DateTime.Now;
            DateTime limitStart;
            string errMsgIncorrectAttendanceStartTime;
            // A reference inside the current session limits begin to that session's opening; an
            // older one allows going back to the previous session's opening.
            if (curStart >= Services.CashServer.ServerInfo.CurrentCafeSessionOpenDate) 
            {
                limitStart = Services.CashServer.ServerInfo.CurrentCafeSessionOpenDate;
                errMsgIncorrectAttendanceStartTime = string.Format(AttendanceLocalResources.IncorrectAttendanceLowerStartTimeLimit_CurrentCafeSession, limitStart);
            } 
            else 
            {
                limitStart = Services.CashServer.ServerInfo.PreviousCafeSessionOpenDate;
                errMsgIncorrectAttendanceStartTime = string.Format(AttendanceLocalResources.IncorrectAttendanceLowerStartTimeLimit_PreviousCafeSession, limitStart);
            }

            // Checks run in order, and only the first failure is reported.
            if (model.Begin < limitStart) 
            {
                MessageBox.ShowOk(errMsgIncorrectAttendanceStartTime, AttendanceLocalResources.Attendance);
                return false;
            }
            if (model.Begin > DateTime.Now) 
            {
                MessageBox.ShowOk(AttendanceLocalResources.IncorrectAttendanceUpperStartTimeLimit, AttendanceLocalResources.Attendance);
                return false;
            }
            if (model.End < model.Begin) 
            {
                MessageBox.ShowOk(AttendanceLocalResources.IncorrectAttendanceLowerEndTimeLimit, AttendanceLocalResources.Attendance);
                return false;
            }
            // End may run past now by the role's overtime: at 18:00 with 2h overtime, an end of
            // 20:30 is rejected.
            var endLimit = DateTime.Now.Add(model.User.MainRole.AttendanceOvertime);
            if (model.End > endLimit) 
            {
                MessageBox.ShowOk(string.Format(AttendanceLocalResources.IncorrectAttendanceUpperEndTimeLimit, endLimit), AttendanceLocalResources.Attendance);
                return false;
            }
            return true;
        }
    }
}
