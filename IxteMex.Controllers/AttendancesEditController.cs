/*
 * Lets a user edit one employee's attendances for a time interval. Edits go into a mutable
 * employee model, and a second snapshot of it serves as the baseline for comparison. The
 * constructor wires UI events to handlers for moving between days, adding, editing, accepting and
 * deleting attendances, closing the personal session, and saving. Adding, editing and deleting set
 * a changed flag. Reloads from the server go through UpdateAttendancesView, which replaces the
 * snapshot and clears that flag. Saving first runs CanSaveAttendances, then sends created, deleted
 * and changed attendances, found by comparing the two models by Id.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Deployment;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Entities;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class AttendancesEditController : Controller
    {
        /// <summary>
        /// Set when an attendance is added, edited or deleted, and cleared only after a successful
        /// reload. Accepting or un-accepting does not set it. It decides whether navigation and
        /// session closing ask for confirmation.
        /// </summary>
        private bool changed;
        /// <summary>
        /// Edited in place by the handlers. Its attendances are what gets validated and diffed on
        /// save.
        /// </summary>
        private readonly IEmployeeModel employeeCopy;
        /// <summary>
        /// Snapshot taken at construction and after each successful reload, and used as the
        /// baseline for the save diff. This controller creates it, so it disposes it when it is
        /// replaced and in DisposeCore.
        /// </summary>
        private IEmployeeModel employeeOriginal;

        /// <summary>
        /// Resolved by the employee's Id on every access rather than cached, so each use calls
        /// ServerEntities.Get again.
        /// </summary>
        private IUser User => Services.ServerEntities.Get<IUser>(employeeCopy.Id);

        public AttendancesEditController(IEmployeeModel employeeCopy)
        {
            // The snapshot must be taken before any edit, or the first save would see no
            // differences.
            employeeOriginal = employeeCopy.CreateCopy();
            this.employeeCopy = employeeCopy;
            Events.ChangeAccountingDateForEmployee += Events_ChangeAccountingDateForAttendances;
            Events.ShowAttendancesForPreviousDay += Events_ShowAttendancesForPreviousDay;
            Events.ShowAttendancesForNextDay += Events_ShowAttendancesForNextDay;
            Events.AddAttendance += Events_AddAttendance;
            Events.CloseOpenAttendances += Events_CloseOpenAttendances;
            Events.EmployeeAttendanceFromPopupClick += Events_EmployeeAttendanceClick;
            Events.ApplyEmployeeAttendancesChanges += Events_ApplyEmployeeAttendancesChanges;
            Events.SwitchToPersonalPage += Events_SwitchToPersonalPage;
            Events.SwitchAttendanceStateFromPopup += Events_SwitchAttendanceState;
        }

        private void Events_ChangeAccountingDateForAttendances(object sender, ModelEventArgs<IEmployeeModel> e)
        {
            // Navigation that the interval forbids is treated as a programming error and throws,
            // rather than showing a message.
            if (!e.Model.TimeInterval.CanNavigateToOtherInterval)
                throw new InvalidOperationException();

            // The picker opens at the currently shown day. A null result means the user cancelled,
            // and nothing is reloaded.
            var selectedDate = ViewManager.ShowDatePopup(e.Model.TimeInterval.Day);
            if (selectedDate.HasValue)
                UpdateAttendancesView(ModelFactory.GetAttendancesTimeIntervalFor(selectedDate.Value), true);
        }

        private void Events_ShowAttendancesForPreviousDay(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!employeeCopy.TimeInterval.CanNavigateToOtherInterval)
                throw new InvalidOperationException();

            // Passing true means unsaved edits trigger a confirmation before they are overwritten
            // by the reload.
            UpdateAttendancesView(ModelFactory.GetPreviousAttendancesTimeInterval(employeeCopy.TimeInterval), true);
        }

        private void Events_ShowAttendancesForNextDay(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!employeeCopy.TimeInterval.CanNavigateToOtherInterval)
                throw new InvalidOperationException();

            UpdateAttendancesView(ModelFactory.GetNextAttendancesTimeInterval(employeeCopy.TimeInterval), true);
        }

        private void Events_AddAttendance(object sender, ModelEventArgs<IEmployeeModel> e)
        {
            // Adding for a deleted user needs explicit confirmation, and Cancel aborts.
            if (User.Deleted && !(MessageBox.ShowOkCancel(AttendanceLocalResources.ConfirmInactiveEmployeeAttendanceCreation, CommonUILocalResources.Attention)))
                return;

            // Combines the viewed day with the current clock time. For example, at 14:30 the
            // proposed interval is 14:30 to 14:31 on the viewed day.
            var dateTime = e.Model.TimeInterval.Day + DateTime.Now.TimeOfDay;

            var defaultInterval = ModelFactory.GetTimeInterval(dateTime, dateTime.AddMinutes(1));

            var newAttendance = ViewManager.ShowAttendanceEditPopup(null, defaultInterval, User);

            if (newAttendance == null)
                return;

            changed = true;
            // Warnings are checked on the model that AddAttendance returns, not on the popup's
            // result.
            var addedAttendance = employeeCopy.AddAttendance(newAttendance, newAttendance.Comment);
            ShowWarningsForAttendanceIfNecessary(addedAttendance);
        }

        private void Events_CloseOpenAttendances(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each check below can abort in order: no open session, server unreachable, unsaved
            // edits, running orders, then missing permission.
            if (!Services.Users.HasPersonalSession(User))
            {
                MessageBox.ShowError(AttendanceLocalResources.ErrorSessionAlreadyClosed);
                return;
            }

            if (!IsServerAvailable && !MessageBox.ShowOkCancel(AttendanceLocalResources.ConfirmClosingSessionIfServerUnavailable, CommonUILocalResources.Warning))
                return;

            if (changed && !MessageBox.ShowOkCancel(AttendanceLocalResources.ConfirmClosingSessionIfAttendancesChanged, CommonUILocalResources.Warning))
                return;

            // The second argument tells whether the employee being edited is the logged-in user.
            var noRunningOrders = Controllers.GetWaiterOperations().CanClosePersonalSession(User, User == CurrentUser);
            if (!noRunningOrders)
                return;

            // A null result from the permission check means the user is not allowed, so nothing is
            // closed.
            if (MessageBox.ShowCheckPermission(Permission.CAN_KICK_FROM_SESSION) == null)
            {
                return;
            }

            try
            {
                // Returns false if the server reports failure; thrown exceptions go to the catch
                // below.
                var success = ViewManager.ExecuteWithProgressBar(() => Services.Users.ClosePersonalSession(User, DateTime.Now, true), AttendanceLocalResources.ClosingPersonalSession);

                PersonalSessionCloseSuccess(success);

                // If the logged-in user no longer has a session, for example after closing their
                // own, the UI is locked.
                if (!Services.Users.HasPersonalSession(CurrentUser))
                {
                    ViewManager.LockUI();
                    Log.Warn("Locked UI because no open personal session for current user.");
                }
            }
            catch (Exception exception)
            {
                // The try block also covers PersonalSessionCloseSuccess, so exceptions thrown
                // while starting its reload end up here too.
                PersonalSessionCloseFailed(exception);
            }
        }

        private void Events_EmployeeAttendanceClick(object sender, ModelEventArgs<IAttendanceModel> e)
        {
            var attendance = e.Model;

            // The non-editable check comes first, so a non-editable open attendance gets the
            // confirmed-attendance message.
            if (!attendance.IsEditable)
            {
                MessageBox.ShowOk(AttendanceLocalResources.UnableToEditConfirmedAttendance, AttendanceLocalResources.EditAttendance);
            }
            else if (attendance.IsOpen)
            {
                MessageBox.ShowOk(AttendanceLocalResources.UnableToEditOpenAttendance, AttendanceLocalResources.EditAttendance);
            }
            else
            {
                var result = ViewManager.ShowAttendanceEditPopup(attendance, attendance.Confirmed, User);

                if (result == null)
                    return;

                changed = true;

                // Deletion only removes the attendance from the edited model. The server learns of
                // it on save, through the Id diff.
                if (result.Deleted)
                {
                    employeeCopy.DeleteAttendance(result.Attendance);
                }
                else
                {
                    // The clicked model is updated in place, so the save diff picks up its begin,
                    // end and comment.
                    attendance.Confirmed.Begin = result.Begin;
                    attendance.Confirmed.End = result.End;
                    attendance.Comment = result.Comment;
                    ShowWarningsForAttendanceIfNecessary(attendance);
                }
            }
        }

        private void Events_ApplyEmployeeAttendancesChanges(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CanSaveAttendances())
                return;

            // These are lazy queries that run when SendAttendances enumerates them. Changed means
            // the same Id with a different confirmed begin, confirmed end or comment (compared
            // ordinally); acceptance state is not compared.
            var createdAttendances = employeeCopy.Attendances.Where(i => employeeOriginal.Attendances.All(j => j.Id != i.Id));
            var deletedAttendances = employeeOriginal.Attendances.Where(i => employeeCopy.Attendances.All(j => j.Id != i.Id));
            var changedAttendances =
                employeeCopy.Attendances.Where(
                    i => employeeOriginal.Attendances.Any(j => j.Id == i.Id && (j.Confirmed.Begin != i.Confirmed.Begin || j.Confirmed.End != i.Confirmed.End || StringComparer.Ordinal.Compare(j.Comment, i.Comment) != 0)));

            var api = new TimeManagementServerDataAccessor();
            // On success the view navigates back. On failure it logs and reloads without asking,
            // which overwrites the local edits with server data.
            api.SendAttendances(
                createdAttendances,
                deletedAttendances,
                changedAttendances,
                null,
                ViewManager.NavigateBackSafe,
                (ex) =>
                {
                    Log.Error("Sending attendances data failed.", ex);
                    MessageBox.ShowError(AttendanceLocalResources.ErrorSendingDataToServer);
                    UpdateAttendancesView(employeeCopy.TimeInterval, false);
                }
            );
        }

        private void Events_SwitchToPersonalPage(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewManager.NavigateToUserPersonalPage(User, false);
        }

        private void Events_SwitchAttendanceState(object sender, ModelEventArgs<IAttendanceModel> e)
        {
            var attendance = e.Model;
            if (!attendance.IsEditable)
                throw new InvalidOperationException("Cannot switch state of non editable attendance.");

            if (attendance.IsOpen)
                throw new InvalidOperationException("Cannot switch state of open attendance.");

            // Works as a toggle. A confirmed, accepted attendance is un-accepted and returns
            // without warnings; anything else is accepted and then checked for warnings.
            if (attendance.IsConfirmed)
            {
                // ReSharper disable once PossibleInvalidOperationException
                if (attendance.IsAccepted.Value)
                {
                    attendance.DontAccept();
                    return;
                }
            }

            attendance.Accept();
            ShowWarningsForAttendanceIfNecessary(attendance);
        }

        private void ShowWarningsForAttendanceIfNecessary(IAttendanceModel attendance)
        {
            // The limits come from the first not-deleted sessions-properties entity.
            var commonSettings = Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault();

            string resultString = null;
            if (attendance.LengthExceedMaxAttendanceLength)
            {
                // Hours are the whole TotalHours and minutes are the remainder. For example, 13 h
                // 30 min gives 13 and 30.
                resultString = String.Format(AttendanceLocalResources.AttendanceTooLongTemplate, (int)commonSettings.MaximumSessionDuration.TotalHours, commonSettings.MaximumSessionDuration.Minutes);
            }
            if (employeeCopy.TotalAttendancesLengthExceedMaxSessionLength)
            {
                var mainRole = User.MainRole;
                var userMaxSessionDuration = commonSettings.MaximumSessionDurationForRole[mainRole];
                var result = Environment.NewLine + String.Format(AttendanceLocalResources.TotalAttendancesLengthTooLongForPositionTemplate, mainRole.Name,
                    (int)userMaxSessionDuration.TotalHours, userMaxSessionDuration.Minutes);
                // Concatenation treats a null resultString as empty, so when only the total-length
                // warning applies, result is stored on its own.
                resultString += resultString != null ? Environment.NewLine + result : result;
            }

            if (resultString != null)
                MessageBox.ShowOk(resultString, CommonUILocalResources.Attention);
        }

        private bool CanSaveAttendances()
        {
            var commonSettings = Services.ServerEntities.GetAllNotDeleted<IFrontSessionsProperties>().FirstOrDefault();
            // The checks run in order, and the first failure shows its message and returns false.
            if (employeeCopy.Attendances.Any(a => a.LengthExceedMaxAttendanceLength))
            {
                var resultString = string.Format(AttendanceLocalResources.SomeAttendancesTooLongTemplate, (int)commonSettings.MaximumSessionDuration.TotalHours, commonSettings.MaximumSessionDuration.Minutes);
                MessageBox.ShowOk(resultString, CommonUILocalResources.Attention);
                return false;
            }
            if (employeeCopy.TotalAttendancesLengthExceedMaxSessionLength)
            {
                var position = User.MainRole;
                var resultString = string.Format(AttendanceLocalResources.TotalAttendancesLengthTooLongForPositionTemplate, position.Name,
                    (int)commonSettings.MaximumSessionDurationForRole[position].TotalHours, commonSettings.MaximumSessionDurationForRole[position].Minutes);
                MessageBox.ShowOk(resultString, CommonUILocalResources.Attention);
                return false;
            }
            // Pairs each attendance with every other one of a different Id and fails if any
            // confirmed intervals intersect. For n attendances this is up to n·(n−1) comparisons,
            // though Any stops at the first overlap.
            if (employeeCopy.Attendances.SelectMany(leftAttendace => employeeCopy.Attendances.Where(rightAttendance => rightAttendance.Id != leftAttendace.Id),
                (leftAttendace, rightAttendance) => new { leftAttendace, rightAttendance })
                .Where(a => a.leftAttendace.Confirmed.TimeInterval.IntersectWith(a.rightAttendance.Confirmed.TimeInterval))
                .Select(a => a.leftAttendace)
                .Any())
            {
                MessageBox.ShowOk(string.Format(AttendanceLocalResources.IntersectingAttendancesTime, employeeCopy.Name), CommonUILocalResources.Attention);
                return false;
            }
            return true;
        }

        #region Server data retrieving

        /// <summary>
        /// Default reload whose failure only shows a retrieval error and leaves the page open.
        /// </summary>
        private void UpdateAttendancesView(IAttendancesTimeIntervalModel timeInterval, bool confirm)
        {
            UpdateAttendancesView(timeInterval, confirm, () => MessageBox.ShowError(AttendanceLocalResources.RetrieveServerDataError));
        }

        private void UpdateAttendancesView(IAttendancesTimeIntervalModel timeInterval, bool confirm, Action errorCallback)
        {
            // Server availability is checked before the unsaved-edits confirmation, so an offline
            // server never reaches that prompt.
            if (!IsServerAvailable)
            {
                MessageBox.ShowError(AttendanceLocalResources.ServerUnavailable);
                return;
            }

            // Both operands are plain bools, so the non-short-circuit & gives the same result as
            // &&.
            if (changed & confirm)
            {
                if (!MessageBox.ShowOkCancel(AttendanceLocalResources.ConfirmChangingDateIfAttendancesChanged, CommonUILocalResources.Warning))
                {
                    return;
                }
            }

            var api = new TimeManagementServerDataAccessor();
            api.GetUserTimeManagementData(
                timeInterval,
                employeeCopy.Id,
                (attendances, schedule) =>
                {
                    // On success the edited model receives the new data and the snapshot is
                    // rebuilt from it, so earlier unsaved edits are discarded and the diff
                    // baseline matches the server.
                    employeeCopy.SetData(timeInterval, attendances, schedule);
                    employeeOriginal.Dispose();
                    employeeOriginal = employeeCopy.CreateCopy();
                    changed = false;
                },
                exception =>
                {
                    Log.Warn(AttendanceLocalResources.RetrieveServerDataError, exception);
                    errorCallback();
                });
        }

        private void PersonalSessionCloseSuccess(bool result)
        {
            if (result)
            {
                // After a successful close the data is reloaded without confirmation. If that
                // reload fails, the page is left and going back is disabled, because the shown
                // data can no longer be trusted for editing.
                UpdateAttendancesView(employeeCopy.TimeInterval, false, () =>
                {
                    MessageBox.ShowError(AttendanceLocalResources.ErrorRetrieveServerDataCannotContinueEdit);
                    ViewManager.NavigateBackSafe();
                    ViewManager.DisableGoBack();
                });
            }
            else MessageBox.ShowError(AttendanceLocalResources.ErrorClosingPersonalSession);
        }

        private void PersonalSessionCloseFailed(Exception e)
        {
            Log.Error(AttendanceLocalResources.ErrorClosingPersonalSession, e);
            MessageBox.ShowError(AttendanceLocalResources.ErrorClosingPersonalSession);
        }

        #endregion

        protected override void DisposeCore()
        {
            base.DisposeCore();
            // Only the snapshot is disposed here, after the base cleanup, because this controller
            // created it.
            employeeOriginal.Dispose();
        }
    }
}
