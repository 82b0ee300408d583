/*
 * Runs a cafe-session wizard as an ordered array of steps. One step at a time is current, and its
 * type, visible step number and whether finishing is allowed are copied into the shared wizard
 * model. A step must be chosen through CurrentStep before Init enters it. Each step's Enter and
 * Exit come in pairs: entering may suspend the logout timer and subscribe to static UI events, and
 * exiting undoes both. The four nested attendance steps hand their work to an attendances
 * operations controller and to the operational-day sub-wizard. They gate forward and backward
 * moves on server availability and the attendance-confirmation setting, and share a temporary
 * terminal start-page substitution.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers {
    internal abstract partial class CafeSessionController : Core.Controller, Interfaces.ICafeSessionController, IDisposable {
        #region Fields

        /// <summary>
        /// Wizard model that the CurrentStep setter updates with the current step's type, visible
        /// number and finish state.
        /// </summary>
        private readonly ICafeSessionWizardModel cafeSessionWizardModel;
        /// <summary>
        /// All steps in wizard order, active and inactive alike; inactive steps still hold
        /// positions, so indexes here differ from the visible StepNumber.
        /// </summary>
        protected StepBase[] steps;
        /// <summary>
        /// Index into steps of the current step; it stays -1 until the CurrentStep setter runs, so
        /// reading CurrentStep or calling Init before then indexes steps with -1 and throws.
        /// </summary>
        private int currentStepIndex = -1;

        #endregion

        #region Constructors

        protected CafeSessionController(ICafeSessionWizardModel cafeSessionWizardModel) {
            this.cafeSessionWizardModel = cafeSessionWizardModel;
        }

        #endregion

        #region Internal and Protected properties

        /// <summary>
        /// Reading returns the step at currentStepIndex; writing accepts only an active step that
        /// is in steps, then recomputes the model's step fields.
        /// </summary>
        protected StepBase CurrentStep {
            get { return steps[currentStepIndex]; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }
                if (!value.IsActive) {
                    throw new ArgumentException("Current step must be active.", "value");
                }
                // IndexOf gives -1 for a step that isn't in the array, which is rejected rather
                // than stored as the index.
                var index = steps.IndexOf(value);
                if (index == -1) {
                    throw new ArgumentOutOfRangeException("value");
                }
                // Selecting the step that is already current changes nothing, so the model is not
                // rewritten.
                if (index == currentStepIndex) {
                    return;
                }
                currentStepIndex = index;
                cafeSessionWizardModel.CurrentStep = value.StepType;
                // The visible number counts only active steps up to and including this one: with
                // steps [A active, B inactive, C active, D inactive], selecting C (index 2) gives
                // StepNumber 2.
                cafeSessionWizardModel.StepNumber = steps.Take(currentStepIndex + 1).Count(step => step.IsActive);
                // Finishing is allowed when no active step follows: in the same array, selecting C
                // leaves only inactive D, so CanGoFinish is true, while selecting A gives false
                // because C is still ahead; All() on an empty tail is true, so the last step can
                // finish.
                cafeSessionWizardModel.CanGoFinish = steps.Skip(currentStepIndex + 1).All(step => !step.IsActive);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Enters the step already chosen through CurrentStep; it does not pick one itself.
        /// </summary>
        public void Init() {
            CurrentStep.Enter();
        }

        /// <summary>
        /// Returns false only when the server is unavailable, the user cancels the prompt and
        /// confirming attendances on session closing is enabled. With the server available and the
        /// setting on, it passes silently. With the server unavailable and OK pressed, it logs,
        /// calls SkipSteps(null, false) and passes. In every remaining case the setting is off: it
        /// shows a warning, calls SkipSteps(null, false) and passes, even after a cancelled prompt.
        /// </summary>
        private bool CheckCanNavigateForward() {
            if (IsServerAvailable && Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionClosing) {
                return true;
            }
            // Because of &&, the OK/Cancel prompt only appears when the server is unavailable.
            if (!IsServerAvailable && MessageBox.ShowOkCancel(AttendanceLocalResources.CantNavigateForwardServerUnavailable, CommonUILocalResources.Warning)) {
                Log.Warn("Server unavailable. Employee attendances will not be.");
                SkipSteps(null, false);
                return true;
            }
            if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionClosing) {
                return false;
            }
            MessageBox.ShowWarning(AttendanceLocalResources.CantNavigateVerificationAttendanceDisabled);
            SkipSteps(null, false);
            return true;
        }

        /// <summary>
        /// Stricter check for moving backward: it passes only when the server is available and
        /// attendance confirmation is enabled. Otherwise it shows a warning for each condition that
        /// fails, two warnings when both fail, and refuses. It is static because it reads no
        /// controller state.
        /// </summary>
        private static bool CheckCanNavigateBackward() {
            if (IsServerAvailable && Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionClosing) {
                return true;
            }

            if (!IsServerAvailable) {
                MessageBox.ShowWarning(AttendanceLocalResources.CantNavigateBackwardServerUnavailable);
            }

            if (!Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmEmployeeAttendancesOnSessionClosing) {
                MessageBox.ShowWarning(AttendanceLocalResources.CantNavigateVerificationAttendanceDisabled);
            }
            return false;
        }

        /// <summary>
        /// Временно меняет СП, сохраняя текущий СП в backup.
        /// </summary>
        protected static IDisposable SubstituteStartPageFor(TerminalStartPage substitutePage, Guid cashRegisterId) {
            // If the substitute is already the start page, Default is backed up instead, so
            // disposing does not leave the substitute in place: start page X is backed up as X on
            // the first call, but a second call before disposal backs up Default.
            var backupStartPage = Services.CashServer.ServerInfo.StartPage == substitutePage ? TerminalStartPage.Default
                : Services.CashServer.ServerInfo.StartPage;
            Services.CashServer.ServerInfo.StartPage = substitutePage;
            Services.CashServer.ServerInfo.StartPageCashRegisterId = cashRegisterId;
            Services.CashServer.SaveServerInfo();

            // Disposing restores only the start page, not StartPageCashRegisterId, and saves
            // again; a Disposable.Create action runs on the first Dispose only, so later disposals
            // of the same handle do nothing.
            return Disposable.Create(() => {
                                         Services.CashServer.ServerInfo.StartPage = backupStartPage;
                                         Services.CashServer.SaveServerInfo();
                                     });
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Base of every wizard step. IsActive decides whether the controller counts the step and
        /// may make it current. Enter and Exit wrap the subclass hooks, and Forward and Back run
        /// their hooks only while the server is available. Complete must pass before the wizard
        /// leaves the step forward, and Return is the gate for going back, which allows it by
        /// default.
        /// </summary>
        protected abstract class StepBase {
            #region Constructors

            protected StepBase(ICafeSessionWizardModel cafeSessionWizardModel, bool isActive) {
                if (cafeSessionWizardModel == null) {
                    throw new ArgumentNullException("cafeSessionWizardModel");
                }
                CafeSessionWizardModel = cafeSessionWizardModel;
                IsActive = isActive;
            }

            #endregion

            #region Public properties

            /// <summary>
            /// Settable after construction; the CurrentStep setter refuses inactive steps and
            /// counts only active ones.
            /// </summary>
            public bool IsActive { get; set; }

            #endregion

            #region Protected properties

            protected ICafeSessionWizardModel CafeSessionWizardModel { get; private set; }

            protected ILog Log {
                // Created on first use for the runtime subclass type, so log entries name the
                // concrete step.
                get { return log ?? (log = LogFactory.Instance.GetLogger(GetType())); }
            }

            #endregion

            #region Public abstract methods

            public abstract CafeSessionWizardStep StepType { get; }

            protected abstract void OnEnter();

            protected abstract void OnExit();

            public abstract bool Complete();

            #endregion

            #region Public methods

            /// <summary>
            /// Takes the logout-suspension token before OnEnter, so the logout timer is already
            /// held while the step sets itself up.
            /// </summary>
            public void Enter() {
                if (RequiresSuspendLogout) {
                    suspendLogout = MainControllerInstance.Instance.SuspendLogoutTimer();
                }
                OnEnter();
            }

            /// <summary>
            /// Runs OnExit first and releases the token afterwards; a step that never suspended
            /// logout has a null token and releases nothing.
            /// </summary>
            public void Exit() {
                OnExit();
                if (suspendLogout != null) {
                    suspendLogout.Dispose();
                }
            }

            public void Forward() {
                // Если сервер недоступен, то никаких операций не выполняем
                if (!IsServerAvailable) {
                    return;
                }
                OnForward();
            }

            protected virtual void OnForward() { }

            public void Back() {
                // Если сервер недоступен, то никаких операций не выполняем
                if (!IsServerAvailable) {
                    return;
                }
                OnBack();
            }

            protected virtual void OnBack() { }

            /// <summary>
            /// Gate for leaving this step backward; the base allows it unconditionally.
            /// </summary>
            public virtual bool Return() {
                return true;
            }

            public virtual void Abort() { }

            /// <summary>
            /// Default for a step being passed over: it must still complete, and a false Complete
            /// throws. All four attendance steps below override it with an empty body.
            /// </summary>
            public virtual void Skip() {
                if (!Complete()) {
                    throw new InvalidOperationException(String.Format("Step {0} is not active, but cannot be completed.", GetType()));
                }
            }

            #endregion

            #region Protected methods

            /// <summary>
            /// Last user of the active session, read from ModelFactory on each access.
            /// </summary>
            protected IUser CurrentUser {
                get { return ModelFactory.ActiveSession.LastUser; }
            }

            /// <summary>
            /// Логирует и выдает ошибку.
            /// </summary>
            /// <param name="e">Ошибка.</param>
            /// <param name="step">Шаг, выполнение которого привело к ошибке.</param>
            protected void ShowError(Exception e, StepBase step) {
                Log.ErrorFormat(e, "Error on step {0}", step.GetType().Name);
                MessageBox.ShowOk(e.Message, CommonLocalResources.Error);

                // At StepNumber 0 the view goes back after the error; the CurrentStep setter
                // writes at least 1, since it accepts only active steps and counts the current
                // one.
                if (CafeSessionWizardModel.StepNumber == 0) {
                    ViewManager.NavigateBack();
                }
            }

            protected void ShowWarning(string msg) {
                MessageBox.ShowOk(msg, CommonLocalResources.Warning);
            }

            #endregion

            #region Private properties

            /// <summary>
            /// Decides whether Enter suspends the logout timer; all four attendance steps return
            /// true.
            /// </summary>
            protected abstract bool RequiresSuspendLogout { get; }

            #endregion

            #region Private fields

            private ILog log;
            /// <summary>
            /// Token from SuspendLogoutTimer, held from Enter until Exit disposes it.
            /// </summary>
            private IDisposable suspendLogout;

            #endregion
        }

        /// <summary>
        /// Checks employee attendances before the session continues. Entering wires two static
        /// events to the operations controller (refresh from the server, and close a personal
        /// session on an employee click), and exiting unwires them. Moving forward advances the
        /// operational-day sub-wizard and auto-confirms attendances.
        /// </summary>
        protected sealed class StepCheckEmployeeAttendances : StepBase {
            #region Constructors

            public StepCheckEmployeeAttendances(ICafeSessionWizardModel model, CafeSessionController controller, bool isActive)
                : base(model, isActive) {
                this.controller = controller;
            }

            #endregion

            #region Public properties

            public override CafeSessionWizardStep StepType { get { return CafeSessionWizardStep.CheckEmployeeAttendances; } }

            #endregion

            #region Public methods

            protected override void OnEnter() {
                // A new operations controller is fetched on every entry and kept for Complete and
                // the handlers, so Complete relies on the step having been entered.
                operationsController = Controllers.GetAttendancesViewOperations(CafeSessionWizardModel.OperationalDayWizardModel);

                // These are static events and must be removed in OnExit; if left attached, they
                // would keep calling into this step after it is left.
                IxteMex.Common.Ui.MvcFramework.Events.UpdateAttendancesFromServer += Events_UpdateAttendancesFromServer;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick += Events_EmployeeAttendancesClick;
            }

            protected override void OnExit() {
                IxteMex.Common.Ui.MvcFramework.Events.UpdateAttendancesFromServer -= Events_UpdateAttendancesFromServer;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick -= Events_EmployeeAttendancesClick;
            }

            protected override void OnBack() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateBackward();
            }

            public override bool Complete() {
                // Order matters: the navigation check, with its dialogs and possible SkipSteps
                // call, runs first, and open attendances are checked only if it passes.
                if (!controller.CheckCanNavigateForward() || !operationsController.CheckOpenAttendances()) {
                    return false;
                }

                // When an inactive step completes, it ends the start-page substitution held by a
                // CloseCafeSessionController, restoring the previous start page; for other
                // controller types the cast yields null and nothing runs.
                if (!IsActive) {
                    (controller as CloseCafeSessionController)?.StartPageSubstitute.Dispose();
                }

                return true;
            }

            public override bool Return() {
                return CheckCanNavigateBackward();
            }

            /// <summary>
            /// Advances the sub-wizard first, then auto-confirms attendances; Forward calls this
            /// only while the server is available.
            /// </summary>
            protected override void OnForward() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateForward();
                CafeSessionWizardModel.OperationalDayWizardModel.AutoConfirmAttendances();
            }

            /// <summary>
            /// Empty, so a passed-over step neither runs Complete nor throws.
            /// </summary>
            public override void Skip() { }

            #endregion

            #region Protected properties

            protected override bool RequiresSuspendLogout { get { return true; } }

            #endregion

            #region Private methods

            private void Events_UpdateAttendancesFromServer(object sender, RoutedEventArgs e) {
                operationsController.UpdateAttendancesFromServer();
            }

            private void Events_EmployeeAttendancesClick(object sender, ModelEventArgs<IEmployeeModel> e) {
                operationsController.ClosePersonalSession(e.Model);
            }
            #endregion

            #region Private fields

            private IAttendancesViewOperationsController operationsController;

            private readonly CafeSessionController controller;

            #endregion
        }

        /// <summary>
        /// Step where open employee attendances are closed. On entry it loads attendances for the
        /// operational day's interval. For a CloseCafeSessionController with a non-empty cash
        /// register id, it makes EmployeeAttendances the terminal start page until the substitution
        /// is disposed.
        /// </summary>
        protected sealed class StepCloseEmployeeAttendances : StepBase {
            #region Constructors

            public StepCloseEmployeeAttendances(ICafeSessionWizardModel model, CafeSessionController controller, bool isActive, Guid cashRegisterId)
                : base(model, isActive) {
                this.controller = controller;
                this.cashRegisterId = cashRegisterId;
            }

            #endregion

            #region Public properties

            public override CafeSessionWizardStep StepType { get { return CafeSessionWizardStep.CloseEmployeeAttendances; } }

            #endregion

            #region Public methods

            protected override void OnEnter() {
                operationsController = Controllers.GetAttendancesViewOperations(CafeSessionWizardModel.OperationalDayWizardModel);
                operationsController.LoadData(ModelFactory.GetOperationalDayAttendancesTimeInterval());

                var closeController = controller as CloseCafeSessionController;
                // With Guid.Empty the start page is left unchanged; otherwise each entry stores a
                // new restore handle in StartPageSubstitute.
                if (closeController != null && cashRegisterId != Guid.Empty) {
                    closeController.StartPageSubstitute = SubstituteStartPageFor(TerminalStartPage.EmployeeAttendances, cashRegisterId);
                }

                IxteMex.Common.Ui.MvcFramework.Events.UpdateAttendancesFromServer += Events_UpdateAttendancesFromServer;
                IxteMex.Common.Ui.MvcFramework.Events.ShowAllEmployeePositions += Events_ShowAllEmployeePositions;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeePositionClick += Events_EmployeePositionClick;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick += Events_EmployeeAttendancesClick;
                IxteMex.Common.Ui.MvcFramework.Events.CloseAllOpenAttendances += Events_CloseAllOpenAttendances;
            }

            protected override void OnExit() {
                UnsubscribeFromEvents();
            }

            /// <summary>
            /// Mirrors the subscriptions in OnEnter; all five handlers have to be removed here.
            /// </summary>
            private void UnsubscribeFromEvents() {
                IxteMex.Common.Ui.MvcFramework.Events.UpdateAttendancesFromServer -= Events_UpdateAttendancesFromServer;
                IxteMex.Common.Ui.MvcFramework.Events.ShowAllEmployeePositions -= Events_ShowAllEmployeePositions;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeePositionClick -= Events_EmployeePositionClick;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick -= Events_EmployeeAttendancesClick;
                IxteMex.Common.Ui.MvcFramework.Events.CloseAllOpenAttendances -= Events_CloseAllOpenAttendances;
            }

            /// <summary>
            /// Applies only the navigation check; closing open attendances is left to the event
            /// handlers and is not verified here.
            /// </summary>
            public override bool Complete() {
                if (!controller.CheckCanNavigateForward()) {
                    return false;
                }

                if (!IsActive) {
                    (controller as CloseCafeSessionController)?.StartPageSubstitute.Dispose();
                }

                return true;
            }

            public override bool Return() {
                return CheckCanNavigateBackward();
            }

            protected override void OnBack() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateBackward();
                // ReportBody is cleared on the way back, so a report built earlier is not shown
                // again.
                CafeSessionWizardModel.OperationalDayWizardModel.ReportBody = null;
            }

            protected override void OnForward() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateForward();
                // StepNumber is read after NavigateForward, so it is the sub-wizard's new
                // position. At 3, CheckEmployeeAttendances goes to SkipSteps with false and
                // attendances are auto-confirmed; at any other number it goes with true.
                if (CafeSessionWizardModel.OperationalDayWizardModel.StepNumber == 3) { // Последний шаг
                    controller.SkipSteps(new[] { CafeSessionWizardStep.CheckEmployeeAttendances }, false);
                    CafeSessionWizardModel.OperationalDayWizardModel.AutoConfirmAttendances();
                } else {
                    controller.SkipSteps(new[] { CafeSessionWizardStep.CheckEmployeeAttendances }, true);
                }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Empty, as in the other attendance steps, so skipping never forces Complete.
            /// </summary>
            public override void Skip() { }

            #endregion

            #region Protected properties

            protected override bool RequiresSuspendLogout { get { return true; } }

            #endregion

            #region Private methods

            private void Events_UpdateAttendancesFromServer(object sender, RoutedEventArgs e) {
                operationsController.UpdateAttendancesFromServer();
            }

            private void Events_ShowAllEmployeePositions(object sender, RoutedEventArgs e) {
                operationsController.AllEmployeePositionsButtonClick();
            }

            private void Events_EmployeePositionClick(object sender, ModelEventArgs<IEmployeePositionModel> e) {
                operationsController.EmployeePositionClick(e.Model);
            }

            private void Events_EmployeeAttendancesClick(object sender, ModelEventArgs<IEmployeeModel> e) {
                operationsController.ClosePersonalSession(e.Model);
            }

            private void Events_CloseAllOpenAttendances(object sender, RoutedEventArgs e) {
                operationsController.CloseAllOpenPersonalSessions();
            }
            #endregion

            #region Private fields

            private IAttendancesViewOperationsController operationsController;
            private readonly CafeSessionController controller;
            private readonly Guid cashRegisterId;

            #endregion
        }

        /// <summary>
        /// Shows the employee attendances report. It needs only the operations controller and
        /// subscribes to no events, and leaving it in either direction ends the start-page
        /// substitution.
        /// </summary>
        protected sealed class StepEmployeeAttendancesReport : StepBase {
            #region Constructors

            public StepEmployeeAttendancesReport(ICafeSessionWizardModel model, CafeSessionController controller, bool isActive)
                : base(model, isActive) {
                this.controller = controller;
            }

            #endregion

            #region Public properties

            public override CafeSessionWizardStep StepType { get { return CafeSessionWizardStep.EmployeeAttendancesReport; } }

            #endregion

            protected override void OnEnter() {
                operationsController = Controllers.GetAttendancesViewOperations(CafeSessionWizardModel.OperationalDayWizardModel);
            }

            /// <summary>
            /// Disposes the substitution on every exit when the controller is a
            /// CloseCafeSessionController, so the start page set by the close-attendances step is
            /// restored whether the user moves on or back.
            /// </summary>
            protected override void OnExit() {
                (controller as CloseCafeSessionController)?.StartPageSubstitute.Dispose();
            }

            protected override void OnBack() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateBackward();
                CafeSessionWizardModel.OperationalDayWizardModel.ReportBody = null;
            }

            protected override bool RequiresSuspendLogout { get { return true; } }

            public override bool Complete() {
                if (!controller.CheckCanNavigateForward()) {
                    return false;
                }

                if (!IsActive) {
                    (controller as CloseCafeSessionController)?.StartPageSubstitute.Dispose();
                }

                return true;
            }

            public override bool Return() {
                return CheckCanNavigateBackward();
            }

            public override void Skip() { }

            protected override void OnForward() {
                // Sends the sub-wizard's attendance data through the operations controller; runs
                // only while the server is available.
                operationsController.UpdateAttendances(CafeSessionWizardModel.OperationalDayWizardModel);
            }

            #region Private fields

            private IAttendancesViewOperationsController operationsController;
            private readonly CafeSessionController controller;
            #endregion
        }

        /// <summary>
        /// Step for setting attendance times. Clicking an employee opens that employee's edit popup
        /// instead of closing the personal session as the other steps do. Going forward builds the
        /// report markup, and going back discards the edits.
        /// </summary>
        protected sealed class StepSetTimeEmployeeAttendances : StepBase {
            #region Constructors

            public StepSetTimeEmployeeAttendances(ICafeSessionWizardModel model, CafeSessionController controller, bool isActive)
                : base(model, isActive) {
                this.controller = controller;
            }

            #endregion

            #region Public properties

            public override CafeSessionWizardStep StepType { get { return CafeSessionWizardStep.SetTimeEmployeeAttendances; } }

            #endregion

            protected override void OnEnter() {
                operationsController = Controllers.GetAttendancesViewOperations(CafeSessionWizardModel.OperationalDayWizardModel);

                IxteMex.Common.Ui.MvcFramework.Events.ShowAllEmployeePositions += Events_ShowAllEmployeePositions;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeePositionClick += Events_EmployeePositionClick;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick += Events_EmployeeAttendancesClick;
                IxteMex.Common.Ui.MvcFramework.Events.EditAttendances += Events_EditAttendances;
            }

            protected override void OnExit() {
                IxteMex.Common.Ui.MvcFramework.Events.ShowAllEmployeePositions -= Events_ShowAllEmployeePositions;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeePositionClick -= Events_EmployeePositionClick;
                IxteMex.Common.Ui.MvcFramework.Events.EmployeeAttendancesClick -= Events_EmployeeAttendancesClick;
                IxteMex.Common.Ui.MvcFramework.Events.EditAttendances -= Events_EditAttendances;
            }

            protected override bool RequiresSuspendLogout { get { return true; } }

            public override bool Complete() {
                if (!controller.CheckCanNavigateForward()) {
                    return false;
                }

                if (!IsActive) {
                    (controller as CloseCafeSessionController)?.StartPageSubstitute.Dispose();
                }

                // With the server unavailable, the save check is skipped and the step passes;
                // otherwise it passes only if the operations controller reports the attendances
                // can be saved.
                return !IsServerAvailable || operationsController.CanSaveAttendances();
            }

            public override bool Return() {
                return CheckCanNavigateBackward();
            }

            public override void Skip() { }

            protected override void OnBack() {
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateBackward();
                // Rolls back edits after moving back, so unsaved time changes are not kept.
                CafeSessionWizardModel.OperationalDayWizardModel.RollbackChanges();
                // Landing on sub-wizard step 1 passes CheckEmployeeAttendances to SkipSteps with
                // false.
                if (CafeSessionWizardModel.OperationalDayWizardModel.StepNumber == 1) {
                    controller.SkipSteps(new[] { CafeSessionWizardStep.CheckEmployeeAttendances }, false);
                }
            }

            protected override void OnForward() {
                // The report markup is built from the current attendance data before moving
                // forward, so the report step has a body when shown; going back from that step
                // sets ReportBody to null again.
                CafeSessionWizardModel.OperationalDayWizardModel.ReportBody = PrintManager.GetEmployeeAttendanceReportMarkup(CafeSessionWizardModel.OperationalDayWizardModel);
                CafeSessionWizardModel.OperationalDayWizardModel.NavigateForward();
            }

            #region Private methods
            
            private void Events_ShowAllEmployeePositions(object sender, RoutedEventArgs e) {
                operationsController.AllEmployeePositionsButtonClick();
            }

            private void Events_EmployeePositionClick(object sender, ModelEventArgs<IEmployeePositionModel> e) {
                operationsController.EmployeePositionClick(e.Model);
            }

            private void Events_EmployeeAttendancesClick(object sender, ModelEventArgs<IEmployeeModel> e) {
                ViewManager.ShowAttendancesEditPopup(CafeSessionWizardModel.OperationalDayWizardModel, e.Model);
            }

            private void Events_EditAttendances(object sender, RoutedEventArgs e) {
                operationsController.ShowAddEditAttendancesInstructions();
            }
            #endregion

            #region Private fields

            private IAttendancesViewOperationsController operationsController;
            private readonly CafeSessionController controller;

            #endregion
        }

        #endregion

    }
}
