/*
 * Runs a user's personal page: it opens and closes the user's personal work session, changes the
 * session role, shows incentive program details and loads the page's report data from the server.
 * The constructor subscribes to server session-change notifications and to UI events, and each
 * handler updates the IPersonalInformationModel. Data loading uses one request handle kept in
 * personalPageDataUpdate. InitialLoadData starts a request, CancelLoadData disposes and clears the
 * handle, and the success and failure callbacks dispose it after queueing the result for the UI.
 * InitialLoadData throws while a handle is still held, so every reload path in the class calls
 * CancelLoadData first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.DI;
using Brarovo.Framework.Data.DataTable;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Scenarios;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class UserPersonalPageController : Controller, IUserPersonalPageController
    {
        /// <summary>
        /// Passed as the delay argument of every GetPersonalPageDataAsync call.
        /// </summary>
        private static readonly TimeSpan ServerRequestDelay = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Labels for the product-list dialog title. ALL_MENU has no entry because that handler
        /// returns before the lookup; any other type missing here gets an empty title.
        /// </summary>
        private static readonly Dictionary<SearchType, string> SearchTypeLabels = new Dictionary<SearchType, string>
        {
            { SearchType.CATEGORY, UserPersonalPageLocalResources.ByCategories },
            { SearchType.PRODUCT,  UserPersonalPageLocalResources.ByProducts },
            { SearchType.GROUP,    UserPersonalPageLocalResources.ByGroups }
        };

        private readonly IPersonalInformationModel model;
        private readonly Action onRefresh;
        private readonly UserPersonalPageServerDataAccessor dataAccessor = new UserPersonalPageServerDataAccessor();
        /// <summary>
        /// Handle of the page-data request. It is non-null from InitialLoadData until
        /// CancelLoadData, even after a callback has disposed it.
        /// </summary>
        private IDisposable personalPageDataUpdate;

        public UserPersonalPageController(IPersonalInformationModel personalInformationModel, Action onRefresh = null)
        {
            // onRefresh may be null; it is invoked on every InitialLoadData when set.
            if (personalInformationModel == null) throw new ArgumentNullException(nameof(personalInformationModel));

            model = personalInformationModel;
            this.onRefresh = onRefresh;

            // Notifications are moved to the UI dispatcher because the handler writes to the
            // model. The subscription goes through AddDisposable, which ties it to the
            // controller's disposal.
            AddDisposable(Services.Users.PersonalSessionsChanged
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Subscribe(PersonalSessionsChanged));

            Events.OpenPersonalSession += (s, e) => OpenPersonalSession();
            Events.ClosePersonalSession += (s, e) => ClosePersonalSession();
            Events.ChangeRole += (s, e) => ChangeRole();

            Events.GoBackFromUserPersonalPage += Events_GoBackFromUserPersonalPage;
            Events.RefreshPersonalPage += (s, e) => Events_RefreshPersonalPage();
            Events.ShowIncentiveProgramDetails += Events_ShowIncentiveProgramDetails;
        }

        private void Events_RefreshPersonalPage()
        {
            // Cancelling first is required: InitialLoadData throws while the previous handle is
            // still held.
            CancelLoadData();
            InitialLoadData();
        }

        private void Events_ShowIncentiveProgramDetails(object sender, ModelEventArgs<IPersonalMonthIncentiveProgramInfo> e)
        {
            var type = e.Model.IncentiveProgram.SearchType;
            // An all-menu program has no product list to show, so no dialog opens.
            if (type == SearchType.ALL_MENU)
            {
                return;
            }

            var productNames = e.Model.IncentiveProgram.GetProductNames();
            if (productNames.Count == 0)
            {
                return;
            }

            // Only a program with at least one product name reaches this point, so the dialog
            // never shows an empty list.
            var searchTypeLabel = SearchTypeLabels.GetOrDefault(type, string.Empty);
            ViewManager.MessageBox.ShowListInfo(title: searchTypeLabel, text: null, items: productNames);
        }

        private void PersonalSessionsChanged(PersonalSessionsChangedEventArgs args)
        {
            // Reacts to session events for this page's user. When the session is open, a close
            // event takes priority over a role change. When it is closed, the only thing checked
            // is whether the event carries an open time for the user.
            if (model.IsPersonalSessionOpened)
            {
                if (args.ContainsSessionCloseFor(model.User))
                {
                    model.IsPersonalSessionOpened = false;
                    model.CanChangeRole = false;
                    // A null role clears the displayed role together with the closed session.
                    model.ChangeRole(null);
                    return;
                }
                if (args.ContainsSessionChangeRoleFor(model.User))
                {
                    model.CanChangeRole = Services.Users.RoleChangeAvailableFor(model.User);
                    model.ChangeRole(Services.Users.TryGetCurrentRole(model.User));
                    return;
                }
            }
            else
            {
                // For example, if another terminal opened the user's session at 09:00, the event
                // yields 09:00 and the page switches to the opened state without a reload.
                var personalSessionOpenTime = args.GetSessionOpenTimeFor(model.User);
                if (personalSessionOpenTime.HasValue)
                {
                    model.IsPersonalSessionOpened = true;
                    model.PersonalSessionOpenTime = personalSessionOpenTime.Value;
                    model.CanChangeRole = Services.Users.RoleChangeAvailableFor(model.User);
                    model.ChangeRole(Services.Users.TryGetCurrentRole(model.User));
                }
            }
        }

        private void ClosePersonalSession()
        {
            // The checks run in order, and any refusal ends the close with no change:
            // confirmation, then permission when closing someone else's session, then the
            // waiter-operations rule, then PIN authorization.
            var rollUpYesNo = MessageBox.ShowYesNo(
                CommonUILocalResources.PersonalSessionCloseConfirmation,
                CommonUILocalResources.PersonalSessionCloseRollUpWindowTitle);
            if (!rollUpYesNo)
                return;

            var activeUser = ModelFactory.ActiveSession.CurrentUser;
            // This is an identity comparison, so the session counts as the user's own only when
            // the page shows the same user object as the active session.
            var isOwnSessionClosing = ReferenceEquals(model.User, activeUser);
            if (!isOwnSessionClosing && MessageBox.ShowCheckPermission(Permission.CAN_KICK_FROM_SESSION) == null)
            {
                return;
            }

            var waiterOperations = Controllers.GetWaiterOperations();
            if (!waiterOperations.CanClosePersonalSession(model.User, isUserHimself: isOwnSessionClosing))
            {
                return;
            }

            if (!CheckAuthByPin(CommonUILocalResources.PersonalSessionCloseRollUpWindowTitle, personalSessionRole: null))
            {
                return;
            }

            try
            {
                // The time is captured once, so the server call and the closing message use the
                // same moment.
                var closeTime = DateTime.Now;
                var result = ViewManager.ExecuteWithProgressBar(
                    () => Services.Users.ClosePersonalSession(model.User,
                                                              closeTime,
                                                              sendSync: true),
                    CommonLocalResources.ClosingPersonalSession);

                // On a false result the model keeps showing the open session.
                if (!result) return;
                model.IsPersonalSessionOpened = false;
                model.CanChangeRole = false;
                model.ChangeRole(null);
                // The pending load is dropped, and no new load is started after closing.
                CancelLoadData();

                if (isOwnSessionClosing)
                {
                    // Seconds are removed from both ends before subtracting, so the duration
                    // counts whole-minute boundaries. For example, an open time of 10:15:40 and a
                    // close time of 12:03:20 become 10:15 and 12:03, giving 1:48.
                    closeTime = closeTime.AddSeconds(-closeTime.Second);
                    var timeSpan = closeTime - model.PersonalSessionOpenTime.AddSeconds(-model.PersonalSessionOpenTime.Second);
                    var toHourMinutesFormattedString = timeSpan.ToHourMinutesFormattedString();

                    MessageBox.ShowOk(
                        string.Format(UserPersonalPageLocalResources.SessionClosedMessageFormat,
                            closeTime, toHourMinutesFormattedString),
                        UserPersonalPageLocalResources.PersonalSessionTitle);

                    // Closing one's own session locks the UI; closing another user's session
                    // returns to the previous page instead.
                    ViewManager.LockUI();
                }
                else
                {
                    ViewManager.TryNavigateBack();
                }
            }
            catch (Exception e)
            {
                // Errors from the server call or from the follow-up steps are shown as a message,
                // not rethrown.
                MessageBox.ShowError(e.Message);
            }
        }

        private void OpenPersonalSession()
        {
            // One timestamp serves both the role-availability check and the session open time.
            var now = DateTime.Now;

            var roleForSession = TryGetRoleForPersonalSessionOpen(now);
            // An empty result means the user aborted or no role is available. A present null value
            // means the session opens without a role.
            if (roleForSession.IsEmpty)
            {
                return;
            }

            if (!CheckAuthByPin(CommonUILocalResources.PersonalSessionOpenRollUpWindowTitle, roleForSession.Value))
            {
                return;
            }

            var result = ViewManager.ExecuteWithProgressBar(() => Services.Users.OpenPersonalSession(model.User, now,
                roleForSession.Value), CommonLocalResources.OpeningPersonalSession);
            if (!result)
            {
                return;
            }

            CancelLoadData();
            // The start time is read back from the service instead of reusing now.
            model.PersonalSessionOpenTime = Services.Users.GetPersonalSessionStartDate(model.User);
            model.IsPersonalSessionOpened = true;
            model.CanChangeRole = Services.Users.RoleChangeAvailableFor(model.User);
            model.ChangeRole(roleForSession.Value);

            MessageBox.ShowOk(
                 roleForSession.Value == null
                    ? string.Format(CommonUILocalResources.SessionOpened, model.PersonalSessionOpenTime)
                    : string.Format(CommonUILocalResources.SessionOpenedWithRole, model.PersonalSessionOpenTime, roleForSession.Value.Name),
                UserPersonalPageLocalResources.PersonalSessionTitle);

            // The steps after this work on the controller's CurrentUser, not on the page's user.
            if (CurrentUser == null)
            {
                return;
            }

            if (CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS))
            {
                // Only users allowed to have orders become the selected waiter.
                ModelFactory.AllWaiters.SelectedWaiter = ModelFactory.GetWaiterById(CurrentUser.Id);
            }
            if (!model.CanNavigateToAdditionalOperations)
            {
                return;
            }
            if (ViewManager.NavigateToStartPage())
            {
                // The auth scenario runs only if navigation to the start page succeeded.
                OpenCafeSessionOnAuthScenario.OnUserAuth();
            }
        }

        private void ChangeRole()
        {
            var now = DateTime.Now;

            var newRole = TryGetRoleForChange(Services.Users.TryGetCurrentRole(model.User), now);
            // A null role is ignored as well; the role chooser only returns a non-null role.
            if (newRole.IsEmpty || newRole.Value == null)
            {
                return;
            }

            try
            {
                ViewManager.ExecuteWithProgressBar(
                    () => Services.Users.ChangeRole(model.User, now, newRole.Value),
                    UserPersonalPageLocalResources.ChangingRoleTitle);
            }
            catch (Exception e)
            {
                MessageBox.ShowError(e.Message);
                return;
            }

            // A reload happens only when the change makes the waiter cash section appear (false to
            // true). Hiding it keeps the loaded data.
            var oldShowCash = model.ShowWaiterSessionCash;
            model.ChangeRole(newRole.Value);
            if (!oldShowCash && model.ShowWaiterSessionCash)
            {
                // Update view with IWaiterSessionModel
                CancelLoadData();
                InitialLoadData();
            }
            MessageBox.ShowOk(string.Format(UserPersonalPageLocalResources.RoleChanged, newRole.Value.Name),
                UserPersonalPageLocalResources.ChangingRoleTitle);
        }

        /// <summary>
        /// The result is Empty to abort and Return(null) to open without a role. Without strict
        /// schedule checks, no role is asked for.
        /// </summary>
        private Maybe<IRole> TryGetRoleForPersonalSessionOpen(DateTime now)
        {
            var salarySettings = Services.ServerEntities.GetSingleton<ISalarySettings>();
            if (!salarySettings.StrictScheduleCheck)
            {
                return Maybe<IRole>.Return(null);
            }

            // Two items are enough to tell none, exactly one and several apart.
            var availableRoles = model.User.GetAvailableRoles(now).Take(2).ToList();
            if (availableRoles.Count == 0)
            {
                // Пользователь не имеет допуска ни к одной из ролей.
                MessageBox.ShowOk(
                    UserPersonalPageLocalResources.NoRolesAvailable,
                    UserPersonalPageLocalResources.ChoosingRoleTitle);
                return Maybe<IRole>.Empty;
            }
            if (availableRoles.Count == 1)
            {
                // A single available role is used without showing the chooser.
                return Maybe<IRole>.Return(availableRoles.Single());
            }

            return TryGetUserRole();
        }

        /// <summary>
        /// The result is Empty when no change should happen. A single available role that differs
        /// from the current one still goes through the chooser.
        /// </summary>
        private Maybe<IRole> TryGetRoleForChange(IRole currentRole, DateTime now)
        {
            var availableRoles = model.User.GetAvailableRoles(now).Take(2).ToList();
            if (availableRoles.Count == 0)
            {
                // Пользователь не имеет допуска ни к одной из ролей.
                MessageBox.ShowOk(
                    UserPersonalPageLocalResources.NoRolesAvailable,
                    UserPersonalPageLocalResources.ChangingRoleTitle);
                return Maybe<IRole>.Empty;
            }
            if (availableRoles.Count == 1 && availableRoles.Single() == currentRole)
            {
                // Пользователь имеет допуск только к текущей роли.
                MessageBox.ShowOk(
                    string.Format(UserPersonalPageLocalResources.OnlyCurrentRoleAvailable, currentRole.Name),
                    UserPersonalPageLocalResources.ChangingRoleTitle);
                return Maybe<IRole>.Empty;
            }

            var newRole = TryGetUserRole();
            // Choosing the role already in use is reported and treated as no change.
            if (newRole.HasValue && newRole.Value == currentRole)
            {
                MessageBox.ShowOk(
                    string.Format(UserPersonalPageLocalResources.RoleAlreadyUsed, currentRole.Name),
                    UserPersonalPageLocalResources.ChangingRoleTitle);
                return Maybe<IRole>.Empty;
            }

            return newRole;
        }

        /// <summary>
        /// Shows the role chooser and returns the chosen role, or Empty on cancel or a failed
        /// out-of-schedule confirmation. The chooser lists every active role of the user by name.
        /// Its contents are rebuilt each time the schedule data may have changed.
        /// </summary>
        private Maybe<IRole> TryGetUserRole()
        {
            HashSet<IRole> availableScheduleRoles;
            var ret = default(IRole);

            using (var chooserModel = ModelFactory.GetChooser<IRole>())
            {
                // The closure assigns this set on each refresh, so after the popup closes it holds
                // the schedule from the latest refresh, which the check below uses.
                availableScheduleRoles = null;
                Action updateChooserModel = () =>
                {
                    availableScheduleRoles = Services.EmployeesSchedule.GetAvailableScheduleRolesFor(model.User,
                        DateTime.Now);
                    // The clear and re-add are grouped in one items transaction.
                    using (chooserModel.Items.InTransaction())
                    {
                        chooserModel.Items.Clear();
                        foreach (var userRole in
                            model.User.GetActiveRoles().OrderBy(role => role.Name))
                        {
                            // A role is selectable when it is scheduled now, when its schedule
                            // type is not BYSESSION, or when the user may confirm unscheduled
                            // work. For example, a BYSESSION role without a schedule entry is
                            // disabled for a user without that permission.
                            chooserModel.AddItem(
                                userRole,
                                enabled: availableScheduleRoles.Contains(userRole)
                                           || userRole.ScheduleType != RoleScheduleType.BYSESSION
                                           || model.User.Allowed(Permission.CAN_CONFIRM_WORK_AS_UNSCHEDULED),
                                name: userRole.Name);
                        }
                        // The item for the model's current role is preselected; if that role is
                        // not listed, nothing is selected.
                        chooserModel.SelectedItem =
                            chooserModel.Items.SingleOrDefault(
                                        i => i.Object.Equals(model.Role));
                    }
                };

                // StartWith fills the list before the popup opens. After that it is refreshed on
                // five-second ticks, schedule changes and role or user entity changes. Disposing
                // the subscription when the popup closes stops these refreshes.
                using (Observable
                    .Merge(
                        ModelFactory.CurrentTime.FiveSecondsNotifications
                            .Select(_ => Unit.Default),
                        Services.EmployeesSchedule.ScheduleChanged
                            .ObserveOn(UiDispatcher.DispatcherScheduler),
                        UiBatchServerEntityChanged.GetUiDispatcherObservable<IRole, IUser>())
                    .StartWith(Unit.Default)
                    .Subscribe(_ => updateChooserModel()))
                {
                    // A cancelled popup yields null through GetValueOrDefault.
                    ret = ViewManager.ShowChooserPopup(chooserModel, UserPersonalPageLocalResources.ChooseRoleTitle)
                        .GetValueOrDefault();
                }
            }

            if (ret == null)
            {
                return Maybe<IRole>.Empty;
            }

            var scheduled = availableScheduleRoles.Contains(ret);

            // An unscheduled role that requires confirmation needs either the user's own
            // permission or a permission check passed in the dialog. A null from the dialog aborts
            // the choice.
            if (!scheduled
                && ret.RequiresConfirmationForWorkOutOfSchedule
                && !model.User.Allowed(Permission.CAN_CONFIRM_WORK_AS_UNSCHEDULED)
                && MessageBox.ShowCheckPermission(
                    Permission.CAN_CONFIRM_WORK_AS_UNSCHEDULED)
                == null)
            {
                return Maybe<IRole>.Empty;
            }

            return Maybe<IRole>.Return(ret);
        }

        private void Events_GoBackFromUserPersonalPage(object sender, RoutedEventArgs e)
        {
            // On pages that require logout on back, the UI is locked instead of navigating back.
            if (model.MustLogoutOnBack)
            {
                ViewManager.LockUI();
            }
            else
            {
                Events.OnGoBack(sender, e);
            }
        }

        /// <summary>
        /// Authorizes a session open or close. It fails when there is no active session and passes
        /// for any non-PIN session.
        /// </summary>
        private bool CheckAuthByPin(string title, IRole personalSessionRole)
        {
            if (Services.CurrentUser.ActiveSession == null)
            {
                return false;
            }

            // Если сессия сотрудника открыта по ПИН-коду, то текущий пользователь обязан иметь такой же или более высокий допуск
            if (Services.CurrentUser.ActiveSession.AuthType == AuthType.Pin)
            {
                // The role is part of the permission check, so permission can depend on the role
                // the session opens with.
                if (Services.CurrentUser.ActiveSession.User.Allowed(Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN, personalSessionRole))
                {
                    return true;
                }

                var authData = MessageBox.ShowCheckPermission(
                    Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN,
                    CommonUILocalResources.AuthByPINPleaseRollUpWindowText,
                    title: title,
                    allowCurrentUser: true,
                    showConfirmPopupAnyway: false);
                // If the page's own user confirms, that is accepted as it is. Any other confirming
                // user must hold the PIN permission, checked without a role here.
                if (authData == null
                    || model.User != authData.User && !authData.User.Allowed(Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN))
                {
                    return false;
                }
            }

            return true;
        }

        private void CancelLoadData()
        {
            // Does nothing when no request is held, so callers can use it before any reload.
            if (personalPageDataUpdate != null)
            {
                personalPageDataUpdate.Dispose();
                personalPageDataUpdate = null;
            }
        }

        public void InitialLoadData()
        {
            // The refresh callback runs even when the server turns out to be unavailable.
            onRefresh?.Invoke();

            if (!IsServerAvailable)
            {
                model.SetServerUnavailableState();
                return;
            }

            Log.Debug("LoadData start.");

            // The loading state is set before the guard below, so the guard's exception leaves the
            // model in the loading state.
            model.SetDataLoadingState();

            if (personalPageDataUpdate != null)
            {
                throw new InvalidOperationException("Getting data for personal page already requested.");
            }
            // Whether cash data is requested follows the model's current ShowWaiterSessionCash, so
            // a role change that shows cash needs a reload.
            personalPageDataUpdate = dataAccessor.GetPersonalPageDataAsync(model.ShowWaiterSessionCash, model.User,
                model.PeriodStart, model.PeriodEnd, UpdateView, GetPersonalPageDataFailCallback, ServerRequestDelay);
        }

        private void UpdateView(bool loadCash, Dictionary<DateTime,List<PersonalReportRow>> rows, IList<EmployeeTransactionInfo> allTransactions, Dictionary<DateTime, List<ProgramDescription>> programDescription, Dictionary<DateTime, EmployeeTransactionsAggregatedInfo> sums, IList<Announcement> announcements)
        {
            // The using statement disposes the handle but does not clear the field, so the next
            // load still needs CancelLoadData. The model update is queued through UiDispatcher and
            // does not run on the callback's thread.
            using (personalPageDataUpdate)
            {
                UiDispatcher.ExecuteAsync(
                    () => model.SetData(loadCash, rows, allTransactions, programDescription, sums, announcements));
            }
        }

        private void GetPersonalPageDataFailCallback(Exception exception)
        {
            // As UpdateView: the request delivers one result; the model then shows the load error.
            Log.Error("Getting data for personal page failed.", exception);
            // The failure path disposes the handle the same way as the success path, after logging
            // the exception.
            using (personalPageDataUpdate)
            {
                UiDispatcher.ExecuteAsync(() => model.SetDataLoadErrorState());
            }
        }

        /// <summary>
        /// Handles Pause, Return and Escape and marks them handled; other keys return early and
        /// stay unhandled.
        /// </summary>
        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Pause:
                {
                    if (model.CanNavigateToAdditionalOperations)
                    {
                        Events.OnSwitchToAdditionalOperations(null);
                    }
                    else
                    {
                        Events.OnLockUI(null);
                    }

                    break;
                }
                case Key.Return:
                {
                    // Return toggles the session: it closes an open one and opens a closed one,
                    // with the same prompts as the buttons.
                    if (model.IsPersonalSessionOpened)
                    {
                        ClosePersonalSession();
                    }
                    else
                    {
                        OpenPersonalSession();
                    }

                    break;
                }
                case Key.Escape:
                {
                    Events.OnLockUI(null);
                    break;
                }

                default: return;
            }

            e.Handled = true;
        }

        protected override void DisposeCore()
        {
            // After the base disposal, any held page-data request is released, and the handle is
            // cleared.
            base.DisposeCore();
            CancelLoadData();
        }
    }
}
