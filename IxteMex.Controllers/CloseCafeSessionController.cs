/*
 * Runs the multi-step wizard that closes a cafe session on a cash register. The controller builds
 * an ordered array of step objects once and picks the first active step. It then moves through the
 * array on Back, Forward and Cancel events. Forward asks the current step to Complete, exits it,
 * skips inactive steps and enters the next active one; after the last step it deletes empty
 * fast-food orders and navigates away. All steps share the wizard and session-info models, reading
 * user input from them and writing navigation flags back. The close step runs pay-out, Z report
 * and session-data removal in an order set by the two encashment settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Core;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Controllers;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.FrontEvents;
using Brarovo.Common;
using Brarovo.Common.Ui;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Controllers.Combo;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Data.Utils;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Extensions;
using static Brarovo.CashServer.Services.PermissionsCheckMode;
using static Brarovo.CashServer.Services.Core.CashServerRoutine;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Access;
using Brarovo.Common.Logging;
using Brarovo.CashServer.Services.Data.Orders;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;

namespace IxteMex.Controllers
{
    internal sealed partial class CloseCafeSessionController : CafeSessionController
    {
        /// <summary>
        /// Set only by DisposeCore. The Forward handler checks it after Complete returns, so a step
        /// whose completion disposed the controller triggers no further step transitions.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Holds both models the steps share. CloseCafeSessionWizardModel carries user input and
        /// navigation flags; CafeSessionInfoModel carries the session, orders and reports. Every
        /// step built in GetSteps gets references to these same instances.
        /// </summary>
        private readonly ICloseCafeSessionModel closeCafeSessionModel;

        /// <summary>
        /// True when the license reports the module with this id as present. In GetSteps it decides
        /// whether per-cash-drawer recount and pay-out steps are added, and whether the close step
        /// pays out cash or closes without any pay-out. It is read on every access, not cached.
        /// </summary>
        private bool IndependentCafeSession
        {
            get { return Controller.Services.License.IsModulePresent(21052601); }
        }

        /// <summary>
        /// Builds the step list and picks the starting step before subscribing to the wizard
        /// events. Inactive steps before the starting point are therefore skipped, running their
        /// Skip logic, during construction. forceCloseSessionStep selects where the wizard starts;
        /// isActiveVerifyAttendances is passed on to the close and attendance steps.
        /// </summary>
        public CloseCafeSessionController(
            ICloseCafeSessionModel closeCafeSessionModel,
            ForceCloseCafeSessionMode forceCloseSessionStep,
            bool isActiveVerifyAttendances) : base(closeCafeSessionModel.CloseCafeSessionWizardModel)
        {
            if(closeCafeSessionModel == null)
                throw new ArgumentNullException("closeCafeSessionModel");

            this.closeCafeSessionModel = closeCafeSessionModel;
            // The steps must exist before GetInitialStep, which searches this array by step type.
            steps = GetSteps(isActiveVerifyAttendances);
            // GetInitialStep may call Skip on inactive steps that come before the first active
            // one. Skip side effects, such as StepShutdown running Complete, can therefore happen
            // inside the constructor.
            CurrentStep = GetInitialStep(forceCloseSessionStep);

            // These handlers stay attached for the controller's lifetime. Per-step events such as
            // CloseCafeSessionPrint are attached only in each step's OnEnter and detached in
            // OnExit.
            Events.CloseCafeSessionBack += Events_CloseCafeSessionBack;
            Events.CloseCafeSessionCancel += Events_CloseCafeSessionCancel;
            Events.CloseCafeSessionForward += Events_CloseCafeSessionForward;
            Events.CloseCafeSessionGoToOrders += Events_CloseCafeSessionGoToOrders;
            Events.CloseCafeSessionGoToDeliveries += Events_CloseCafeSessionGoToDeliveries;
        }

        internal IDisposable StartPageSubstitute { get; set; }

        #region Event handlers
        /// <summary>
        /// Moves to the nearest earlier active step. Nothing happens unless the current step agrees
        /// to leave through Return() and at least one active step comes before it. Return() is
        /// evaluated first, so it runs even when there is no earlier active step. Inactive steps
        /// that were skipped on the way forward are passed over again, not re-run.
        /// </summary>
        private void Events_CloseCafeSessionBack(object sender, RoutedEventArgs e)
        {
            if (!CurrentStep.Return() || !steps.TakeWhile(step => step != CurrentStep).Any(step => step.IsActive))
                return;

            // Exit, Back, then switch and Enter: the leaving step drops its event handlers and
            // start-page substitute before the earlier step attaches its own. Example: with
            // [WaiterDebt active, UnclosedOrders inactive, PreliminaryOrders current], Back lands
            // on WaiterDebt.
            CurrentStep.Exit();
            CurrentStep.Back();
            CurrentStep = steps.TakeWhile(step => step != CurrentStep).Last(step => step.IsActive);
            CurrentStep.Enter();
        }

        /// <summary>
        /// Cancel asks for confirmation first. On Yes, the current step's Abort shows its own
        /// message (the close steps say whether encashment was done), and the view goes back.
        /// </summary>
        private void Events_CloseCafeSessionCancel(object sender, RoutedEventArgs e)
        {
            if (MessageBox.ShowYesNo(CloseCafeSessionLocalResources.CancelWizardConfirm, CommonUILocalResources.Warning))
            {
                CurrentStep.Abort();
                ViewManager.NavigateBackSafe();
            }
        }

        /// <summary>
        /// Advances the wizard. The current step must return true from Complete; false keeps the
        /// user on that step. After Exit and Forward, every inactive step between the current one
        /// and the next active one is skipped in array order. When no active step remains, the
        /// session close is finished here.
        /// </summary>
        private void Events_CloseCafeSessionForward(object sender, RoutedEventArgs e)
        {
            if (!CurrentStep.Complete() || disposed)
                return;

            CurrentStep.Exit();
            CurrentStep.Forward();

            // Collects the steps after the current one, in array order. Example: [A current, B
            // inactive, C active, D] gives stepsLeft [B, C, D] and nextStep C, so only B is
            // skipped.
            var stepsLeft = steps.SkipWhile(step => step != CurrentStep).Skip(1).ToList();
            CafeSessionController.StepBase nextStep = stepsLeft.FirstOrDefault(step => step.IsActive);
            try {
                // When nextStep is null, TakeWhile never meets it, so every remaining step is
                // skipped. A step that refuses to be skipped throws SessionStepCanceledException;
                // StepUnclosedOrders does this when its Complete fails. The handler then returns
                // without changing CurrentStep.
                stepsLeft.TakeWhile(step => step != nextStep).ForEach(inactiveStep => inactiveStep.Skip());
            } catch(SessionStepCanceledException) {
                return;
            }

            if(nextStep != null)
            {
                CurrentStep = nextStep;
                CurrentStep.Enter();
            }
            else
            {
                // All steps are done: empty fast-food orders are removed, and the user is sent to
                // the post-close screen or the UI is locked.
                DeleteEmptyFastFoodOrdersIfNecessary(closeCafeSessionModel.CafeSessionInfoModel);
                NavigateAfterSessionClose();
            }
        }

        private void Events_CloseCafeSessionGoToOrders(object sender, RoutedEventArgs e)
        {
            NavigateToAllOrders();
        }

        private void Events_CloseCafeSessionGoToDeliveries(object sender, RoutedEventArgs e)
        {
            // Opens the deliveries screen filtered to the problem deliveries held by the info
            // model.
            ViewManager.NavigateToDeliveriesScreenView(closeCafeSessionModel.CafeSessionInfoModel.ProblemDeliveriesFilterInfo);
        }
        #endregion

        #region Steps
        /// <summary>
        /// Shared logic for the two final steps that actually close the session. Complete runs a
        /// fixed sequence. BeforeComplete collects authorization, and an optional closing summary
        /// report is prepared. DoCompleteActions (the subclass's pay-out and Z report) and
        /// ClearData then run under one progress bar. Finally any warning is shown and the summary
        /// report is printed. An exception anywhere in that sequence is shown, and Complete returns
        /// false.
        /// </summary>
        private abstract class StepCloseSessionBase : CafeSessionController.StepBase
        {
            /// <summary>
            /// Set from BeforeComplete's result in Complete. CreateSessionCloseParameters passes it
            /// into the close parameters, so it must be set before DoCompleteActions runs.
            /// </summary>
            protected IAuthData AuthClose;
            /// <summary>
            /// Session cash calculated on entry. The close parameters, the pay-out limit and the
            /// pay-in sums are all derived from it.
            /// </summary>
            protected decimal SessionCash;
            protected readonly ICloseCafeSessionWizardModel CloseCafeSessionWizardModel;
            protected readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel CafeSessionInfoModel;
            private readonly bool isActiveVerifyAttendances;
            /// <summary>
            /// True only when the user asked for the cash register tape and the register supports
            /// it. Passed to the close parameters.
            /// </summary>
            internal bool printEklzReportRequested;

            /// <summary>
            /// The disposable returned by SubstituteStartPageFor in OnEnter. OnExit disposes it, so
            /// the substitution lasts only while the step is shown.
            /// </summary>
            private IDisposable startPageSubstitute;

            protected StepCloseSessionBase(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel, bool isActiveVerifyAttendances)
                : base(closeCafeSessionWizardModel, true)
            {
                CloseCafeSessionWizardModel = closeCafeSessionWizardModel;
                CafeSessionInfoModel = cafeSessionInfoModel;
                this.isActiveVerifyAttendances = isActiveVerifyAttendances;
            }

            protected abstract string AbortMessage { get; }

            /// <summary>
            /// The close steps always require logout to be suspended. The property is sealed, so
            /// subclasses cannot change this.
            /// </summary>
            protected override sealed bool RequiresSuspendLogout
            {
                get { return true; }
            }

            /// <summary>
            /// Prepares the close step. It enables Print, computes the back and cancel flags,
            /// calculates the session cash and, for virtual registers, builds the Z report markup.
            /// </summary>
            protected override void OnEnter()
            {
                Events.CloseCafeSessionPrint += Events_CloseCafeSessionPrint;

                // A checked report means the reports step still had work selected. The flag
                // affects both cancel and the start-page substitution below.
                var isAnyReportChecked = CafeSessionInfoModel.Reports.Any(r => r.IsChecked);
                // Back is offered only when this is not the first wizard step, the terminal start
                // page is not the Z-report page and attendance verification is off. Cancel also
                // requires that no report is checked and that cancel was still allowed on the
                // reports step.
                CloseCafeSessionWizardModel.CanGoBackOnEncashment = CafeSessionWizardModel.StepNumber > 1
                                                                    && Controller.Services.CashServer.ServerInfo.StartPage != TerminalStartPage.CloseSessionZReport && !isActiveVerifyAttendances;
                CloseCafeSessionWizardModel.CanCancelOnEncashment = !isAnyReportChecked
                                                                    && CloseCafeSessionWizardModel.CanCancelOnReports
                                                                    && Controller.Services.CashServer.ServerInfo.StartPage != TerminalStartPage.CloseSessionZReport
                                                                    && !isActiveVerifyAttendances;

                Log.Debug("Calculating session cash");
                // GetCash runs under a progress bar. The result is kept in SessionCash for the
                // close parameters, the pay-out limit and the pay-in sums.
                SessionCash = ViewManager.ExecuteWithProgressBar(CafeSessionInfoModel.CafeSession.GetCash, CashPageLocalResources.Step3TakingCash);

                // While the step is shown, the start page is replaced by the Z-report page for
                // this cash register. This happens when the start page already is that page or a
                // report is checked.
                if(Controller.Services.CashServer.ServerInfo.StartPage == TerminalStartPage.CloseSessionZReport || isAnyReportChecked)
                    startPageSubstitute = SubstituteStartPageFor(TerminalStartPage.CloseSessionZReport, CafeSessionInfoModel.CafeSession.CashRegister.Id);

                FillZReportMarkup();
            }

            /// <summary>
            /// Undoes OnEnter: disposes the start-page substitute, if one was made, and detaches
            /// the Print handler.
            /// </summary>
            protected override void OnExit()
            {
                if(startPageSubstitute != null)
                    startPageSubstitute.Dispose();

                Events.CloseCafeSessionPrint -= Events_CloseCafeSessionPrint;
            }

            /// <summary>
            /// A null result from BeforeComplete means the user declined or lacked a permission;
            /// the step stays open and nothing has changed yet.
            /// </summary>
            public sealed override bool Complete()
            {
                AuthClose = BeforeComplete();
                if(AuthClose == null)
                    return false;

                // Both conditions must hold. Example: a tape request on a register without tape
                // support gives false.
                printEklzReportRequested = CloseCafeSessionWizardModel.PrintCashRegisterTape && CafeSessionInfoModel.CafeSession.CashRegister.IsCashRegisterTapeSupported();

                try
                {
                    // Prepared before the close actions and ClearData run, while the session's
                    // data still exist. A null result means no summary report will be printed.
                    var closingReport = PrepareCafeSessionClosingSummaryReportMarkup();
                    
                    // Copied to a local before the progress-bar action runs, so the action uses
                    // the markup as it was when Complete started.
                    var zReportMarkup = CloseCafeSessionWizardModel.ZReportMarkup;
                    string warnMsg = String.Empty;
                    ViewManager.ExecuteWithProgressBar(
                        changeProgressBarMessage =>
                        {
                            // DoCompleteActions returns a warning text or null. ClearData runs
                            // only if DoCompleteActions did not throw, so session data are removed
                            // only after the close actions succeed.
                            warnMsg = DoCompleteActions(zReportMarkup, changeProgressBarMessage);
                            ClearData();
                        },
                        CloseCafeSessionLocalResources.ProcessClosing);

                    // A warning does not fail the step; by this point the session is already
                    // closed.
                    if (!string.IsNullOrEmpty(warnMsg))
                    {
                        ShowWarning(warnMsg);
                    }

                    // Printed after the session is closed. Problems while printing are reported as
                    // messages, not as exceptions.
                    PrintReportIfExists(closingReport);
                }
                catch(Exception err)
                {
                    // A failure in closing, clearing or printing is shown and keeps the user on
                    // the step, so Complete can be tried again.
                    ShowError(err, this);
                    return false;
                }

                return true;
            }

            protected abstract string DoCompleteActions(XElement zReportMarkup, Action<string> changeProgressBarMessage);

            protected abstract IAuthData BeforeComplete();

            /// <summary>
            /// Sealed: the text comes from each subclass's AbortMessage, which for StepCloseSession
            /// depends on whether a pay-out has already happened.
            /// </summary>
            public sealed override void Abort()
            {   
                MessageBox.ShowOk(AbortMessage, CommonUILocalResources.Warning);
            }

            #region Event handlers
            /// <summary>
            /// Prints the stored Z report markup; does nothing when ZReportMarkup is null.
            /// </summary>
            private void Events_CloseCafeSessionPrint(object sender, RoutedEventArgs e)
            {
                if (CloseCafeSessionWizardModel.ZReportMarkup != null)
                    PrintManager.PrintMarkupAsReport(CloseCafeSessionWizardModel.ZReportMarkup);
            }
            #endregion

            /// <summary>
            /// Only virtual cash registers get markup here. An X report is generated with
            /// isZReport: true for the session's register, and its markup is stored on the wizard
            /// model, where the Print handler and Complete read it.
            /// </summary>
            private void FillZReportMarkup()
            {
                if(!CafeSessionInfoModel.IsCashRegisterVirtual)
                    return;

                CloseCafeSessionWizardModel.ZReportMarkup = Services.Reports.GetAndExecuteXReport(isZReport: true, cashRegister: CafeSessionInfoModel.CafeSession.CashRegister).GetMarkup();
            }

            /// <summary>
            /// Closes the session on the server, then updates attendance and operational-day state.
            /// A false result from CloseActiveCafeSession becomes an exception carrying its error
            /// message; Complete catches and shows it, and the rest of this method does not run.
            /// Closing attendance verification is best effort: a FrontConnectionException is logged
            /// and the close continues.
            /// </summary>
            protected void ZReport(XElement zReportMarkup, Action<string> changeProgressBarMessage)
            {
                Log.Debug("Creating session close parameters.");
                // Built by the subclass from AuthClose, SessionCash and the pay-out state, so it
                // reflects whatever PayOut did before this call in DoCompleteActions.
                var sessionCloseParameters = CreateSessionCloseParameters();
                var cashRegister = CafeSessionInfoModel.CafeSession.CashRegister;
                Log.Debug("Closing cafe session.");
                if(!Services.CafeSessions.CloseActiveCafeSession(sessionCloseParameters, cashRegister, zReportMarkup, out var closeErrorMessage, ViewManager.CallerDeterminator, false, changeProgressBarMessage))
                    throw new BrarovoException(closeErrorMessage);

                try
                {
                    Services.AttendancesVerification.Close(cashRegister.Id);
                }
                catch (FrontConnectionException exception)
                {
                    Log.WarnFormat("Cannot set 'Close' state cafe session for cashRegister {0} ({1})\n{2}",
                        cashRegister.Name, cashRegister.Id, exception);
                }

                // The operational day is closed only when attendance verification is active and
                // the day is explicit.
                if (isActiveVerifyAttendances && Services.CafeSessions.IsOperationalDayExplicit())
                    Services.CafeSessions.CloseOperationalDay();
            }

            /// <summary>
            /// Removes the session-related data using the locked-objects token. It then refreshes
            /// the order and delivery models on the UI dispatcher so the lists no longer show the
            /// removed data.
            /// </summary>
            private void ClearData()
            {
                Log.Debug("Removing session data.");
                Services.CafeSessions.RemoveCafeSessionRelatedData(CafeSessionInfoModel.CafeSession, CafeSessionInfoModel.RelatedEntities, CafeSessionInfoModel.LockedObjectsToken);
                Log.Debug("Updating orders after removing session data.");
                UiDispatcher.Execute(() =>
                {
                    ModelFactory.UpdateOrders();
                    ModelFactory.UpdateDeliveries();
                });
            }

            /// <summary>
            /// Returns the calculated closing summary report, or null. Null comes back for virtual
            /// registers, when the license lacks the module with this id, or when no non-deleted
            /// restaurant section has FiscalChequeBeforePayment set. Any error is logged and turned
            /// into a timed warning message and null, so a failing report never blocks the close.
            /// </summary>
            private IReport PrepareCafeSessionClosingSummaryReportMarkup()
            {
                try
                {
                    if (CafeSessionInfoModel.IsCashRegisterVirtual ||
                        !Services.License.IsModulePresent(21096301) ||
                        !Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>(s => s.FiscalChequeBeforePayment).Any())
                    {
                        return null;
                    }

                    var reportMarkup = Services.Reports.GetCafeSessionClosingSummaryReport();
                    // The cash register must be set and the settings loaded before Calculate,
                    // which runs under a progress bar.
                    reportMarkup.CashRegister = CafeSessionInfoModel.CafeSession.CashRegister;
                    reportMarkup.LoadSettings();
                    ViewManager.ExecuteWithProgressBar(reportMarkup.Calculate, IxteMex.Localization.Resources.ReportLocalResources.CreatingProgressText);
                    return reportMarkup;
                }
                catch (Exception ex)
                {
                    Log.Error("Error while loading CafeSessionClosingSummaryReport.", ex);
                    Services.Messages.AddWarningMessage(ReportLocalResources.CannotPrintCafeSessionClosingSummaryReportWarningMessage, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                    return null;
                }
            }

            /// <summary>
            /// Sends the markup to the report printer. In the continuation, OnPrintReport is called
            /// only when at least one print result succeeded. The missing-printer check happens
            /// after the print request is issued and shows a timed warning.
            /// </summary>
            private void PrintReportIfExists(IReport report)
            {
                if (report == null)
                    return;

                PrintManager.PrintMarkupAsReportWithContinuation(report.GetMarkup(), task =>
                {
                    if (task.Result.Any(r => r.Success))
                        report.OnPrintReport();
                });
                if(!PrintManager.IsReportPrinterSet())
                    Services.Messages.AddWarningMessage(ReportLocalResources.ReportPrinterNotSetWarningMessage, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
            }

            protected abstract ISessionCloseParameters CreateSessionCloseParameters();
        }

        /// <summary>
        /// Шаг закрытия смены с деньгами. 
        /// Производит выплату по кассе
        /// Деньги списываются из кассового ящика.
        /// </summary>
        private sealed class StepCloseSession : StepCloseSessionBase
        {
            /// <summary>
            /// Authorization for cash pay-in and pay-out. BeforeComplete gets it from a permission
            /// check when a positive custom sum is entered; otherwise it is built from the current
            /// user.
            /// </summary>
            private IAuthData authPayInOut;
            /// <summary>
            /// Whether the cash pay-out actually happened. PayOut sets it from the device result;
            /// the AUTOANDPAYIN branches set it when the register shows zero cash after the Z
            /// report. It decides the abort message, whether PayOut skips the device call, whether
            /// PayIn runs, and which close parameters are built.
            /// </summary>
            private bool performedPayOut;
            /// <summary>
            /// The sum to pay out, as chosen by GetPayOutCash. It is null only when the input was
            /// rejected, and then BeforeComplete returns null.
            /// </summary>
            private decimal? cashSum;
            /// <summary>
            /// Cash in the session when the step was entered. It serves as the full pay-out sum and
            /// as the baseline for spotting cash changes made by the Z report.
            /// </summary>
            private decimal cashSumInit;

            public StepCloseSession(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel,
                bool isActiveVerifyAttendances) : base(closeCafeSessionWizardModel, cafeSessionInfoModel, isActiveVerifyAttendances)
            {
            }

           public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.CloseSession; }
            }
            protected override string AbortMessage
            {
                get
                {
                    // Tells the user on cancel whether cash was already taken out of the register.
                    return performedPayOut
                        ? CloseCafeSessionLocalResources.EncashmentDone
                        : CloseCafeSessionLocalResources.EncashmentNotDone;
                }
            }

            protected override void OnEnter()
            {
                base.OnEnter();

                // A second GetCash call, kept apart from SessionCash. DoCompleteActions pays it
                // out in full and compares it with the cash after the Z report.
                cashSumInit = CafeSessionInfoModel.CafeSession.GetCash();
            }

            /// <summary>
            /// Checks the pay-out sum and collects permissions before anything changes. It returns
            /// null, keeping the step open, when the sum is rejected, the pay in/out permission is
            /// refused, or the user cancels a changed-sum warning. Otherwise it returns the result
            /// of the close-session permission check, which may itself be null.
            /// </summary>
            protected override IAuthData BeforeComplete()
            {
                cashSum = GetPayOutCash();
                if (!cashSum.HasValue)
                {
                    // Example: with SessionCash 1000 and 1200 typed on the pay-out numpad,
                    // GetPayOutCash returns null, and this error shows the typed text.
                    MessageBox.ShowError(
                        string.Format(CloseCafeSessionLocalResources.EncashmentNotEnoughMoney, CloseCafeSessionWizardModel.PayOutNumpadState.StringValue));
                    return null;
                }

                // Only a positive custom sum needs the extra permission. A zero sum continues with
                // authorization built from the current user below.
                if (cashSum.Value > 0 && CafeSessionInfoModel.IsCustomEncashment)
                {
                    if (
                        (authPayInOut = MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAY_IN_OUT)) ==
                        null)
                    {
                        MessageBox.ShowError(CloseCafeSessionLocalResources.EncashmentInsufficientRightsZeroSum);
                        return null;
                    }
                }

                // For a custom partial encashment, a pay-out operation already recorded for this
                // session and register may hold a different sum. Example: the earlier task held
                // 500 and 700 is now entered; the user sees both sums, and Cancel stops
                // completion. When the sums match, or no earlier operation exists, nothing is
                // asked.
                if (CafeSessionInfoModel.EncashmentSetup == CafeSessionCloseEncashmentSetup.CUSTOM &&
                    CafeSessionInfoModel.CafeSession.CashRegister.CloseEncashmentSetup == CashRegisterCloseEncashmentSetup.PARTIAL)
                {
                    var prevOp = Controller.Services.LongRunningOperationsHelper.TryGet(op =>
                        op.OperationType == OperationType.PayOut && op.SessionId == CafeSessionInfoModel.CafeSession.Id && op.CashRegisterId == CafeSessionInfoModel.CafeSession.CashRegister.Id);

                    if (prevOp != null)
                    {
                        decimal? prevCashSum = (prevOp.Request?.Task as PayOutTask)?.Sum;
                        if (prevCashSum.HasValue && cashSum.HasValue && prevCashSum != cashSum
                            && !UiDispatcher.Execute(() => Controller.MessageBox.ShowOkCancel(string.Format(CloseCafeSessionLocalResources.PayOutSumChangedWarning, prevCashSum.Value.MoneyToString(), cashSum.Value.MoneyToString()), CommonUILocalResources.Confirm)))
                        {
                            return null;
                        }
                    }
                }

                // Fallback built from the current user, so PayOut and PayIn always get
                // authorization data.
                if (authPayInOut == null)
                    authPayInOut = Controller.Services.DataFactory.CreateAuthData(CurrentUser);

                // The confirm popup is shown even when the current user already has the
                // permission. The result becomes AuthClose.
                var cashRegisterClosingAuthData = MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_SESSION, showConfirmPopupAnyway: true);
                
                return cashRegisterClosingAuthData;
            }

            /// <summary>
            /// Performs the cash and Z report actions for each pair of session encashment setup and
            /// register encashment setup, and returns a warning text or null. Order matters.
            /// FULLANDPAYIN pays out the initial cash before the Z report and pays back afterwards.
            /// AUTOANDPAYIN leaves the pay-out to the Z report and only checks that cash is zero.
            /// PARTIAL checks that the Z report left the cash unchanged.
            /// </summary>
            protected override string DoCompleteActions(XElement zReportMarkup, Action<string> changeProgressBarMessage)
            {
                CafeSessionCloseEncashmentSetup encashmentSetup = CafeSessionInfoModel.EncashmentSetup;
                CashRegisterCloseEncashmentSetup cashRegisterEncashmentSetup = CafeSessionInfoModel.CafeSession.CashRegister.CloseEncashmentSetup;
                string warnMsg = null;
                if (encashmentSetup == CafeSessionCloseEncashmentSetup.NONE)
                {
                    // ZReport builds the close parameters before performedPayOut is set, so they
                    // record no pay-out. Zero cash afterwards counts as a completed pay-out: the
                    // flag is set, and PayIn returns SessionCash minus cashSum. Example: 1000 and
                    // 0 pay 1000 back in. Non-zero cash is logged and handled by
                    // HandleUnexpectedEncashment, with no pay-in.
                    if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
                    {
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        var cashAfter = CafeSessionInfoModel.CafeSession.GetCash();
                        if (cashAfter != 0)
                        {
                            Log.Warn($"Expected zero cash sum after Z-report (NONE, AUTOANDPAYIN), but got: {cashAfter}");
                            warnMsg = HandleUnexpectedEncashment(CloseCafeSessionLocalResources.CashRegisterCloseEncashmentSetupAutoAndPayInError);
                        }
                        else
                        {
                            performedPayOut = true;
                            PayIn(changeProgressBarMessage);
                        }
                    }
                    else if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
                    {
                        // The whole initial cash is paid out first, then the Z report runs. PayIn
                        // then returns SessionCash minus cashSum, but only if the pay-out
                        // succeeded.
                        PayOut(cashSumInit, changeProgressBarMessage);
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        PayIn(changeProgressBarMessage);
                    }
                    else if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.PARTIAL)
                    {
                        // Nothing is paid out here, so the cash after the Z report should equal
                        // cashSumInit. Example: 1000 before and 990 after is logged and becomes a
                        // warning.
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        var sessionCashAfterZ = CafeSessionInfoModel.CafeSession.GetCash();
                        if (cashSumInit != sessionCashAfterZ)
                        {
                            Log.Warn($"Cash sum changed after Z-report (NONE, PARTIAL): before: {cashSumInit}, after: {sessionCashAfterZ}");
                            warnMsg = HandleUnexpectedEncashment(CloseCafeSessionLocalResources.CashRegisterCloseEncashmentSetupPartialError);
                        }
                    }
                }
                else if (encashmentSetup == CafeSessionCloseEncashmentSetup.COMPLETE)
                {
                    // Only the zero-cash check runs. performedPayOut is not set here, so there is
                    // no pay-in and the abort message reports no encashment.
                    if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
                    {
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        var cashAfter = CafeSessionInfoModel.CafeSession.GetCash();
                        if (cashAfter != 0)
                        {
                            Log.Warn($"Expected zero cash sum after Z-report (COMPLETE, AUTOANDPAYIN), but got sum after: {cashAfter}");
                            warnMsg = HandleUnexpectedEncashment(CloseCafeSessionLocalResources.CashRegisterCloseEncashmentSetupAutoAndPayInError);
                        }
                    }
                    else if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.FULLANDPAYIN || cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.PARTIAL)
                    {
                        // The full initial cash is paid out before the Z report, and nothing is
                        // paid back in.
                        PayOut(cashSumInit, changeProgressBarMessage);
                        ZReport(zReportMarkup, changeProgressBarMessage);
                    }
                }
                else if (encashmentSetup == CafeSessionCloseEncashmentSetup.CUSTOM)
                {
                    // Mirrors the NONE branch: zero cash after the Z report marks the pay-out as
                    // done and pays back SessionCash minus the custom sum. Example: SessionCash
                    // 1000 and a custom sum of 700 pay 300 back in.
                    if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.AUTOANDPAYIN)
                    {
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        var cashAfter = CafeSessionInfoModel.CafeSession.GetCash();
                        if (cashAfter != 0)
                        {
                            Log.Warn($"Expected zero cash sum after Z-report (CUSTOM, AUTOANDPAYIN), but got sum after: {cashAfter}");
                            warnMsg = HandleUnexpectedEncashment(CloseCafeSessionLocalResources.CashRegisterCloseEncashmentSetupAutoAndPayInError);
                        }
                        else
                        {
                            performedPayOut = true;
                            PayIn(changeProgressBarMessage);
                        }
                    }
                    else if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.FULLANDPAYIN)
                    {
                        // Pays out the whole initial cash, runs the Z report, then pays in
                        // SessionCash minus the custom sum. Example: 1000 and 700 pay 1000 out and
                        // 300 back in.
                        PayOut(cashSumInit, changeProgressBarMessage);
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        PayIn(changeProgressBarMessage);
                    }
                    else if (cashRegisterEncashmentSetup == CashRegisterCloseEncashmentSetup.PARTIAL)
                    {
                        // Only the entered sum is paid out. The cash is read again after the
                        // pay-out, so the check measures the Z report's effect alone. Example:
                        // 1000 initially and 700 paid out leave 300, and 300 must remain after the
                        // Z report.
                        PayOut(cashSum.GetValueOrDefault(), changeProgressBarMessage);
                        var sessionCashBeforeZ = CafeSessionInfoModel.CafeSession.GetCash();
                        ZReport(zReportMarkup, changeProgressBarMessage);
                        var sessionCashAfterZ = CafeSessionInfoModel.CafeSession.GetCash();
                        if (sessionCashBeforeZ != sessionCashAfterZ)
                        {
                            Log.Warn($"Cash sum changed after Z-report (CUSTOM, PARTIAL): before: {sessionCashBeforeZ}, after: {sessionCashAfterZ}");
                            warnMsg = HandleUnexpectedEncashment(CloseCafeSessionLocalResources.CashRegisterCloseEncashmentSetupPartialError);
                        }
                    }
                }

                // For registers with IsOfdSupported, the cash left in the register becomes the
                // start book cash. Example: cashSumInit 1000 and cashSum 700 give 300; a cashSum
                // of null or 0 gives the whole 1000.
                if (CafeSessionInfoModel.CafeSession.CashRegister.IsOfdSupported)
                {
                    var startBookCash = cashSumInit - cashSum.GetValueOrDefault();
                    CafeSessionInfoModel.CafeSession.CashRegister.AddOrUpdateStartBookCash(startBookCash);
                }

                return warnMsg;
            }

            /// <summary>
            /// Logs the mismatch and returns the message for Complete to show. When IsOfdSupported
            /// is true it returns null instead, and no warning appears.
            /// </summary>
            private string HandleUnexpectedEncashment(string message)
            {
                Log.Warn($"Unexpected encashment: {message} Session close continues.");
                return CafeSessionInfoModel.CafeSession.CashRegister.IsOfdSupported
                    ? null
                    : message;
            }

            /// <summary>
            /// Returns the sum to pay out, or null when the input is invalid. With custom
            /// encashment the numpad value is used and must equal its currency-specific rounding;
            /// otherwise the minimum-denomination notice is shown. Without custom encashment,
            /// COMPLETE pays out all of SessionCash and any other setup pays out 0.
            /// </summary>
            private decimal? GetPayOutCash()
            {
                decimal cash;
                if (CafeSessionInfoModel.IsCustomEncashment)
                {
                    cash = CloseCafeSessionWizardModel.PayOutNumpadState.DecimalValue;

                    if (cash != cash.CurrencySpecificMoneyRound())
                    {
                        MessageBox.ShowOk(CommonUILocalResources.MinimumDenominationViolation,
                            CommonUILocalResources.Attention);
                        return null;
                    }
                }
                else
                {
                    cash = CafeSessionInfoModel.EncashmentSetup == CafeSessionCloseEncashmentSetup.COMPLETE ? SessionCash : 0;
                }

                // Any sum above SessionCash is refused. Example: with SessionCash 1000, 999.50
                // passes and 1000.01 returns null.
                if (cash > SessionCash)
                    return null;
                return cash;
            }

            /// <summary>
            /// Pays out the sum and lets the user retry after device failures. Once performedPayOut
            /// is true, later passes skip the device and use an OK result. DoPayOutOnClose may
            /// change sum through ref, and the changed value reaches CompletePayOutOnClose. On
            /// failure the user chooses Retry or Ignore. Ignore with nothing paid shows an error
            /// and returns; Ignore after isPaidOut was reported falls through to
            /// CompletePayOutOnClose.
            /// </summary>
            private void PayOut(decimal sum, Action<string> changeProgressBarMessage)
            {
                bool retryPayOut = true;
                bool isPaidOut = false;
                while (retryPayOut)
                {
                    AgentPostResult agentResult;
                    if (performedPayOut)
                    {
                        Log.Debug("Skipping pay out.");
                        agentResult = new AgentOkResult();
                    }
                    else
                    {
                        Log.Debug("Executing pay out.");
                        // Passes the register's GetZeroCashOnClose setting. isPaidOut reports
                        // whether money was paid out, and it can be true even when the agent
                        // result is a failure.
                        agentResult = CafeSessionInfoModel.CafeSession.DoPayOutOnClose(authPayInOut, CurrentUser, ref sum, CafeSessionInfoModel.CafeSession.CashRegister.GetZeroCashOnClose(), out isPaidOut, ViewManager.CallerDeterminator, changeProgressBarMessage);
                        performedPayOut = isPaidOut;
                    }

                    retryPayOut = !agentResult.Success;
                    if (retryPayOut)
                    {
                        Log.Error("Can't execute pay out: " + agentResult.Message);
                        // The dialog goes through UiDispatcher because PayOut runs inside the
                        // progress-bar action.
                        if (
                            !UiDispatcher.Execute(
                                () =>
                                    MessageBox.ShowRetryIgnore(
                                        string.Format(CloseCafeSessionLocalResources.PayOutErrorRetryIgnore,
                                            agentResult.Message), CommonUILocalResources.Error)))
                        {
                            Log.Info("Trying to pay out cancelled.");
                            retryPayOut = false;
                        }

                        if (!performedPayOut && !retryPayOut)
                        {
                            UiDispatcher.Execute(
                                () =>
                                    MessageBox.ShowError(string.Format(CloseCafeSessionLocalResources.EncashmentPayOutError,
                                        agentResult.Message)));
                            return;
                        }
                    }

                    if (performedPayOut && !retryPayOut)
                    {
                        Log.Debug("Firing whole pay out event and printing cheque.");
                        // Fires the pay-out event and prints the cheque once, when the pay-out is
                        // done and no retry is pending. The loop then ends because retryPayOut is
                        // false.
                        CafeSessionInfoModel.CafeSession.CompletePayOutOnClose(authPayInOut, CurrentUser, sum);
                    }
                }
            }

            /// <summary>
            /// The three amounts are paid out, remaining and total cash. Example: SessionCash 1000
            /// and cashSum 700 after a pay-out give (700, 300, 1000); without a pay-out they give
            /// (0, 1000, 1000). cashSum.Value is read only when performedPayOut is true, which
            /// requires BeforeComplete to have set it.
            /// </summary>
            protected override ISessionCloseParameters CreateSessionCloseParameters()
            {
                return performedPayOut 
                    ? Services.CafeSessions.GetSessionCloseParameters(cashSum.Value, SessionCash - cashSum.Value, SessionCash, AuthClose, CurrentUser, printEklzReportRequested)
                    : Services.CafeSessions.GetSessionCloseParameters(0, SessionCash, SessionCash, AuthClose, CurrentUser, printEklzReportRequested);
            }

            /// <summary>
            /// Returns the cash that was not paid out, and only after a pay-out. Example:
            /// SessionCash 1000 and cashSum 700 pay in 300. A successful device call is followed by
            /// PayInEvent. A failure is logged and shown but does not stop the close.
            /// </summary>
            private void PayIn(Action<string> changeProgressBarMessage)
            {
                if (!performedPayOut)
                    return;

                var payInSum = SessionCash - cashSum.GetValueOrDefault();
                var payInResult = CafeSessionInfoModel.CafeSession.DoPayInOnClose(authPayInOut, CurrentUser, payInSum, ViewManager.CallerDeterminator, changeProgressBarMessage);
                if (payInResult.Success)
                {
                    CafeSessionInfoModel.CafeSession.PayInEvent(authPayInOut, CurrentUser,
                        payInSum, ViewManager.CallerDeterminator);
                }
                else
                {
                    Log.Error("Can't execute pay in: " + payInResult.Message);
                    UiDispatcher.Execute(
                        () =>
                            MessageBox.ShowError(string.Format(CloseCafeSessionLocalResources.EncashmentPayInError,
                                payInResult.Message)));
                }
            }
        }

        /// <summary>
        /// Упрощённый шаг закрытия смены без денег.
        /// Не производит никакой выплаты по кассе (деньги остаются в кассовом ящике).
        /// </summary>
        private sealed class StepCloseSessionWithoutPayOut : StepCloseSessionBase
        {
            public StepCloseSessionWithoutPayOut(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel,
                bool isActiveVerifyAttendances)
                    : base(closeCafeSessionWizardModel, cafeSessionInfoModel, isActiveVerifyAttendances)
            {
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.CloseSessionWithoutPayOut; }
            }

            protected override string AbortMessage
            {
                get { return CloseCafeSessionLocalResources.EncashmentDone; }
            }

            /// <summary>
            /// Asks only for the close-session permission, with the confirm popup always shown.
            /// </summary>
            protected override IAuthData BeforeComplete()
            {
                var cashRegisterClosingAuthData = MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_SESSION, showConfirmPopupAnyway: true);
                
                return cashRegisterClosingAuthData;
            }

            /// <summary>
            /// Prints the cash drawers report and sets the start book cash to 0 before the Z
            /// report. No cash moves, so no warning is returned.
            /// </summary>
            protected override string DoCompleteActions(XElement zReportMarkup, Action<string> changeProgressBarMessage)
            {
                PrintManager.PrintCashDrawersReport(CafeSessionInfoModel.CafeSession);
                CafeSessionInfoModel.CafeSession.CashRegister.AddOrUpdateStartBookCash(0);
                ZReport(zReportMarkup, changeProgressBarMessage);
                return null;
            }

            protected override ISessionCloseParameters CreateSessionCloseParameters()
            {
                // Nothing is paid out: the remaining and total cash both equal SessionCash.
                return Services.CafeSessions.GetSessionCloseParameters(0, SessionCash, SessionCash, AuthClose, CurrentUser, printEklzReportRequested);
            }
        }

        /// <summary>
        /// Handles orders and deliveries still open when the session closes. Complete blocks on
        /// urgent or outdated deliveries and on fiscalized-before-payment orders the user wants to
        /// inspect. It then closes the orders marked for closing at the waiter's expense and asks
        /// for permission to leave the rest open.
        /// </summary>
        private sealed class StepUnclosedOrders : CafeSessionController.StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;

            public StepUnclosedOrders(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
                : base(closeCafeSessionWizardModel, IsStepActive(closeCafeSessionWizardModel, cafeSessionInfoModel))
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;
            }

            /// <summary>
            /// The step is shown unless all open orders are to be transferred and there are no
            /// unclosed deliveries. Example: TRANSFER_ALL with no deliveries gives false; the step
            /// is inactive, but its Skip still runs Complete.
            /// </summary>
            private static bool IsStepActive(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
            {
               return closeCafeSessionWizardModel.CafeSessionSettings.OpenOrdersSetup != CafeSessionCloseOpenOrdersSetup.TRANSFER_ALL ||
                       cafeSessionInfoModel.HasUnclosedDeliveries;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.UnclosedOrders; }
            }

            protected override void OnEnter()
            {
            }

            protected override void OnExit()
            {
            }

            protected override bool RequiresSuspendLogout
            {
                get { return false; }
            }

            /// <summary>
            /// The checks run in a fixed order. Each delivery problem ends Complete with false,
            /// whether or not the user opens the deliveries screen, so the wizard stays here until
            /// they are resolved.
            /// </summary>
            public override bool Complete()
            {
                try
                {
                    if (cafeSessionInfoModel.HasUrgentPaidDeliveries)
                    {
                        if (MessageBox.ShowYesNo(CloseCafeSessionLocalResources.GoToCloseUrgentPaidDeliveries, CommonUILocalResources.Warning))
                            NavigateToDeliveries();
                        
                        return false;
                    }

                    if (cafeSessionInfoModel.HasUrgentPrepaidDeliveries)
                    {
                        if (MessageBox.ShowYesNo(CloseCafeSessionLocalResources.GoToClosePrepaidDeliveries, CommonUILocalResources.Warning))
                            NavigateToDeliveries();
                        
                        return false;
                    }

                    if (cafeSessionInfoModel.HasOutdatedDeliveries)
                    {
                        // The message depends on whether promised delivery times are checked
                        // against the previous operational day.
                        var message =
                            Controller.Services.Config.CafeSetup.Instance.CafeSessionSettings.PromisedDeliveryTimeSetup ==
                            CafeSessionClosePromisedDeliveryTimeSetup.CHECK_PREVIOUS_OPER_DAY
                                ? CloseCafeSessionLocalResources.GoToCloseOutdatedYesterdayDeliveries
                                : CloseCafeSessionLocalResources.GoToCloseOutdatedTodayDeliveries;
                        if (MessageBox.ShowYesNo(message, CommonUILocalResources.Warning))
                            NavigateToDeliveries();
                        
                        return false;
                    }

                    // Only a Yes answer blocks. With No, the fiscalized orders stay open and count
                    // among the remaining orders below.
                    if(cafeSessionInfoModel.UnclosedOrders.Any(o => o.Order.IsFiscalizedBeforePayment)
                        && MessageBox.ShowYesNo(CloseCafeSessionLocalResources.HasFiscalizedBeforePaymentOrdersGoToAllOrders, CommonUILocalResources.Warning))
                    {
                        NavigateToAllOrders();
                        return false;
                    }

                    // Marked orders are closed before the permission check, so only orders still
                    // open afterwards are counted.
                    if (!CloseOrders())
                        return false;

                    // With CLOSE_ALL no order counts as remaining. Otherwise the orders not marked
                    // for closing stay open. The list is materialised so both uses below see the
                    // same orders.
                    var openOrders = closeCafeSessionWizardModel.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.CLOSE_ALL
                                    ? Enumerable.Empty<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>()
                                    : cafeSessionInfoModel.UnclosedOrders.Where(o => !o.IsToClose).Select(o => o.Order).ToList();

                    // Orders whose state is BillPrinted or later decide which permissions are
                    // needed.
                    IOpenedOrderInfoModel[] orderInfosToProceed = openOrders.Where(order => order.State >= TableServiceState.BillPrinted).ToArray();
                    if (openOrders.IsEmpty())
                        return true;

                    // If any remaining order has a printed bill,
                    // CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS is required. Otherwise either of the
                    // two listed permissions is enough, as the Any mode allows. A refused check
                    // returns false.
                    return orderInfosToProceed.Any()
                           ? MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS) != null
                           : MessageBox.ShowCheckPermissions(new[] { Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_ORDERS, Permission.CAN_CLOSE_SESSION_WITH_UNCLOSED_UNBILLED_ORDERS }, false, Any) != null;
                }
                catch (Exception e)
                {
                    ShowError(e, this);
                    return false;
                }
            }

            /// <summary>
            /// Skip cannot bypass the checks: Complete runs even when the step is inactive. A
            /// failure throws SessionStepCanceledException, which the Forward handler catches to
            /// stop advancing.
            /// </summary>
            public override void Skip()
            {
                if(!Complete())
                    throw new SessionStepCanceledException();
            }

            private void NavigateToDeliveries()
            {
                ViewManager.NavigateToDeliveriesScreenView(cafeSessionInfoModel.ProblemDeliveriesFilterInfo);
            }

            /// <summary>
            /// Closes the orders marked IsToClose at the waiter's expense and returns false if
            /// anything stops it. Banquet orders and orders fiscalized before payment are never
            /// closed here. The needed permissions come from the orders themselves, then all orders
            /// are locked together, missing order types are filled, combos are auto-collected and
            /// each order is closed. The models are refreshed even when closing fails.
            /// </summary>
            private bool CloseOrders()
            {
                if(closeCafeSessionWizardModel.CafeSessionSettings.OpenOrdersSetup == CafeSessionCloseOpenOrdersSetup.TRANSFER_ALL)
                    return true;

                var orderIdsToClose = cafeSessionInfoModel.UnclosedOrders.Where(o => o.IsToClose).Select(o => o.Order.Id).ToArray();
                if(orderIdsToClose.Length == 0)
                    return true;

                // TryGetByIds returns only the orders it finds, so the array may be shorter than
                // the id list.
                IBaseOrderEntity[] ordersToClose = Controller.Services.FrontEntities
                    .TryGetByIds<IBaseOrderEntity>(orderIdsToClose)
                    .Where(order => !order.IsBanquetOrder() && !order.IsFiscalizedBeforePayment()).ToArray();
                if (ordersToClose.Length == 0)
                    return true;

                // Each permission is added once if at least one order needs it. Example: one order
                // with payments and one with unprinted items require both
                // CAN_DELETE_NOT_PRINTED_ITEMS and AUTO_CLOSE_ORDERS_IN_CREDIT.
                var requiredPermissions = new List<Permission>();
                if (ordersToClose.Any(order => Controller.Services.Orders.HasNonPrintedNotDeletedProducts(order)))
                    requiredPermissions.Add(Permission.CAN_DELETE_NOT_PRINTED_ITEMS);

                if (ordersToClose.Any(order => order.Status != OrderStatus.NEW || !Controller.Services.Orders.CanDelete(order) || order.Payments.Any()))
                    requiredPermissions.Add(Permission.AUTO_CLOSE_ORDERS_IN_CREDIT);

                if(ordersToClose.Any(order => order.BillCancelledWithoutConfirmation && order.Items.WithIncludedChildren().Any(e => e.BillCancelledWithoutConfirmation())))
                    requiredPermissions.Add(Permission.CAN_CANCEL_BILL);

                var authData = MessageBox.ShowCheckPermissions(requiredPermissions, false);
                if (authData == null)
                    return false;
                
                // A silent lock on all orders at once. If it fails, nothing is closed and the step
                // stays open. The lock is released when the using block ends, after closing and
                // the model updates.
                using (var lockHolder = Controller.Services.Locks.GetLockSilent(cafeSessionInfoModel.LockedObjectsToken, ordersToClose))
                {
                    if (!lockHolder.IsSuccessLock)
                        return false;

                    // The builders are made once and reused for type filling, combo collection and
                    // closing, so each stage's changes carry into the next.
                    var orderBuildersToClose = ordersToClose.Select(o => o.CreateBuilder()).ToArray();
                    if(!TryFillCommonOrdersTypeIfRequired(orderBuildersToClose, lockHolder.LockedObjects))
                        return false;

                    // Ids are taken before closing, so afterwards the orders closed here can be
                    // picked out of the session's closed orders.
                    var orderIds = orderBuildersToClose.Select(order => order.Id).ToHashSet();
                    ICafeSession cafeSession = cafeSessionInfoModel.CafeSession;
                    ViewManager.ExecuteWithProgressBar(() =>
                    {
                        foreach (var orderBuilder in orderBuildersToClose)
                        {
                            try
                            {
                                // Each order is tried separately, and a changed builder from the
                                // combo collector replaces the order's contents. On a collector
                                // error the user decides. Yes moves on to the next order. No
                                // rethrows, which ends the progress-bar action and reaches the
                                // catch in Complete.
                                var changedOrderBuilder = new ComboAutoCollector(orderBuilder, lockHolder.LockedObjects).TryCollect();
                                if (changedOrderBuilder != null)
                                {
                                    orderBuilder.Update(changedOrderBuilder.ToBaseOrder());
                                }
                            }
                            catch (BraratroCard51Exception e)
                            {
                                Log.Error(e);
                                if (!UiDispatcher.Execute(() => ViewManager.MessageBox.ShowYesNo(
                                            string.Format(
                                                CloseCafeSessionLocalResources.ComboAutoCollectErrorFormat,
                                                orderBuilder.Number, e.Message), string.Empty)))
                                {
                                    throw;
                                }
                            }
                        }
                    }, CloseCafeSessionLocalResources.ComboAutoCollectProcessing);

                    try
                    {
                        // Orders are closed one by one under one progress bar. The first exception
                        // of the three kinds below is shown, stops the remaining orders and
                        // returns false.
                        ViewManager.ExecuteWithProgressBar(
                            changeMessage => orderBuildersToClose.ForEach(order =>
                                Controller.Services.Orders.CloseAtWaiterExpense(order, cafeSession, authData, lockHolder.LockedObjects, changeMessage, ViewManager.PermissionChecker, ViewManager.BackgroundRunner, ViewManager.CallerDeterminator, suggestRepeatOnError: false)),
                            CloseCafeSessionLocalResources.ProcessOrdersClosing);
                    }
                    catch (BillOperationException e)
                    {
                        ViewManager.MessageBox.ShowError(e.Message);
                        return false;
                    }
                    catch (DeleteOperationException e)
                    {
                        ViewManager.MessageBox.ShowError(e.Message);
                        return false;
                    }
                    catch (BrarovoException e)
                    {
                        ViewManager.MessageBox.ShowError(e.Message);
                        return false;
                    }
                    finally
                    {
                        // Runs even on failure, so the order lists and the info model's unclosed
                        // orders reflect any orders closed before the error.
                        ModelFactory.UpdateOrders();
                        cafeSessionInfoModel.UpdateUnclosedOrders(closeCafeSessionWizardModel.CafeSessionSettings);
                    }

                    // Only orders closed during this call are passed to the info model, while the
                    // locked objects are still held.
                    var closedOrders = cafeSession.GetClosedOrders()
                        .Where(order => orderIds.Contains(order.Id)).ToArray();

                    if (closedOrders.Length != 0)
                    {
                        cafeSessionInfoModel.AddClosedOrders(closedOrders, lockHolder.LockedObjects);
                    }
                }
                return true;
            }

            /// <summary>
            /// Gives orders that lack an order type a common type before closing; delivery builders
            /// and typed orders are left alone. An empty result from
            /// GetCommonOrderTypeForRequirements means no type could be obtained, and false is
            /// returned. A null type inside the result returns true without changing anything. Each
            /// filled order is saved under the lock token.
            /// </summary>
            private static bool TryFillCommonOrdersTypeIfRequired(IEnumerable<IBaseOrderBuilder> orderBuilders, ILockedObjectsToken token)
            {
                var ordersToFill = orderBuilders.Where(order => order.OrderType == null && !(order is IDeliveryOrderBuilder)).ToList();
                if (ordersToFill.IsEmpty())
                {
                    return true;
                }

                var commonOrderTypeMaybe = Controller.Controllers.GetOrderOperations().GetCommonOrderTypeForRequirements(OrderTypeFillRequirements.FillOnPrecheque, silentMode: true);
                if(commonOrderTypeMaybe.IsEmpty)
                    return false;

                var commonOrderType = commonOrderTypeMaybe.Value;
                if (commonOrderType == null)
                    return true;

                foreach (var order in ordersToFill)
                {
                    order.OrderType = commonOrderType;
                    order.ToBaseOrder().Save(token);
                }

                return true;
            }
        }

        /// <summary>
        /// Active only when the preliminary orders screen is enabled. Complete deletes the
        /// preliminary orders the user marked and refreshes the list; with none marked it simply
        /// passes.
        /// </summary>
        private sealed class StepPreliminaryOrders : CafeSessionController.StepBase
        {
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;

            public StepPreliminaryOrders(ICafeSessionWizardModel cafeSessionWizardModel, 
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
                : base(cafeSessionWizardModel, Controller.Services.PreliminaryOrders.IsPreliminaryOrdersScreenEnabled)
            {
                if(cafeSessionInfoModel == null)
                    throw new ArgumentNullException("cafeSessionInfoModel");

                this.cafeSessionInfoModel = cafeSessionInfoModel;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.PreliminaryOrders; }
            }

            protected override bool RequiresSuspendLogout
            {
                get { return false; }
            }

            protected override void OnEnter()
            {
            }

            protected override void OnExit()
            {
            }

            public override bool Complete()
            {
                var ordersToDelete = cafeSessionInfoModel.PreliminaryOrders
                                                         .Where(o => o.IsToDelete)
                                                         .Select(o => o.PreliminaryOrder)
                                                         .ToList();

                if (ordersToDelete.IsEmpty())
                    return true;

                Controller.Services.PreliminaryOrders.DeleteOrders(ordersToDelete);
                cafeSessionInfoModel.UpdatePreliminaryOrders();
                return true;
            }
        }

        /// <summary>
        /// Cash recount for the whole register. It is active when recalculation is REQUIRED and the
        /// session service does not skip it. Complete works in two rounds. The first correction
        /// goes to FirstRecalculate; if that reports a mismatch, the user enters the count again,
        /// and the second value is finalized without another check.
        /// </summary>
        private sealed class StepRecalculate : CafeSessionController.StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;
            /// <summary>
            /// Counts rejected first rounds. After the first mismatch it is 1, and later Complete
            /// calls go straight to FinalizeRecalculate.
            /// </summary>
            private int recalCount;
            /// <summary>
            /// State from FirstRecalculate that FinalizeRecalculate needs; kept across Complete
            /// calls.
            /// </summary>
            private IUncompleteRecalculateInfo uncompleteRecalculateInfo;

            public StepRecalculate(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel) :
                    base(closeCafeSessionWizardModel,
                        (closeCafeSessionWizardModel.CafeSessionSettings.RecalculationSetup == CafeSessionCloseRecalculationSetup.REQUIRED) &&
                         !Controller.Services.CafeSessions.SkipRecalculationOnSessionClose)
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.Recalculate; }
            }

            protected override void OnEnter()
            {
                // Opens the register's cash drawer and clears the numpad on every entry, so going
                // back and forward starts a fresh count.
                Controller.Controllers.GetRecalculate().OpenCashDrawer(cafeSessionInfoModel.CafeSession);
                closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
            }

            protected override void OnExit()
            {
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                try
                {
                    // The settings are checked again at completion. Either condition completes the
                    // step without recalculating.
                    if (Controller.Services.CafeSessions.SkipRecalculationOnSessionClose ||
                        (closeCafeSessionWizardModel.CafeSessionSettings.RecalculationSetup ==
                         CafeSessionCloseRecalculationSetup.NOT_REQUIRED))
                    {
                        Log.Info("Recalculation step skipped because of settings.");
                        return true;
                    }

                    // The numpad value is read on the UI dispatcher.
                    decimal correction = UiDispatcher.Execute(() => closeCafeSessionWizardModel.RecalculateNumpadState.DecimalValue);
                    if (recalCount == 0)
                    {
                        // First says whether the first count is accepted; Second is the info
                        // needed to finalize. Null info resets the numpad and keeps the step open
                        // with recalCount unchanged, so the next try is again a first round.
                        // Example: 950 is entered and a mismatch reported; the user then enters
                        // 1000, and that value is finalized.
                        var firstRecalculateResult = Controller.Controllers.GetRecalculate().FirstRecalculate(
                            correction, cafeSessionInfoModel.CafeSession, Controller.Services.CurrentUser.ActiveSession.User);

                        uncompleteRecalculateInfo = firstRecalculateResult.Second;

                        if(uncompleteRecalculateInfo == null)
                        {
                            closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
                            return false;
                        }

                        if (!firstRecalculateResult.First)
                        {
                            recalCount++;
                            closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
                            return false;
                        }
                    }

                    // Reached after an accepted first round or on any later round, with the
                    // current numpad value as the correction.
                    Controller.Controllers.GetRecalculate().FinalizeRecalculate(correction, cafeSessionInfoModel.CafeSession, CurrentUser, uncompleteRecalculateInfo);
                    return true;
                }
                catch (Exception err)
                {
                    ShowError(err, this);
                    return false;
                }
            }
        }

        /// <summary>
        /// Shown only when the wizard model reports waiter debts for this register. Completing it
        /// needs a Yes to the debts warning. The go-to-debts handler is attached only while the
        /// step is current.
        /// </summary>
        private sealed class StepWaiterDebt : CafeSessionController.StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;

            public StepWaiterDebt(ICloseCafeSessionWizardModel closeCafeSessionWizardModel)
                : base(closeCafeSessionWizardModel, closeCafeSessionWizardModel.HasWaiterDebtsForCurrentCashRegister)
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.WaiterDebt; }
            }

            protected override void OnEnter()
            {
                Events.CloseCafeSessionGoToDebts += Events_CloseCafeSessionGoToDebts;
            }

            protected override void OnExit()
            {
                Events.CloseCafeSessionGoToDebts -= Events_CloseCafeSessionGoToDebts;
            }

            protected override bool RequiresSuspendLogout
            {
                get { return false; }
            }

            public override bool Complete()
            {
                // An inactive step passes without asking when Complete is called on it.
                if (!IsActive) 
                    return true;

                Log.InfoFormat("Waiters Debts on next step {0}", closeCafeSessionWizardModel.WaitersDebtsString);

                return MessageBox.ShowYesNo(CloseCafeSessionLocalResources.WaitersDebtsMessage, CommonUILocalResources.Warning);
            }

            private void Events_CloseCafeSessionGoToDebts(object sender, RoutedEventArgs routedEventArgs)
            {
                // Going back is disabled only when navigation to the waiters' debts screen
                // succeeds.
                if(ViewManager.NavigateToWaitersDebts())
                    ViewManager.DisableGoBack();
            }
        }

        /// <summary>
        /// Lets the user print the checked reports before closing, and always prints the mandatory
        /// reports at completion. Active when some report is checked at construction. A successful
        /// manual print turns off back and cancel on this step.
        /// </summary>
        private sealed class StepReports : CafeSessionController.StepBase
        {
            /// <summary>
            /// Set once the Print handler has printed. It turns off back and cancel on re-entry and
            /// bypasses the unprinted-report checks in Complete.
            /// </summary>
            private bool hasPrintAttempt;
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;
            /// <summary>
            /// As in the close step, OnEnter creates this substitute and OnExit disposes it.
            /// </summary>
            private IDisposable startPageSubstitute;

            public StepReports(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
                    : base(closeCafeSessionWizardModel, cafeSessionInfoModel.Reports.Any(report => report.IsChecked))
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;

                // Users without the report-viewing permission see every report disabled. Complete
                // then refuses to continue while a disabled report is still checked.
                if (!CurrentUser.Allowed(Any, Permission.CAN_VIEW_FRONT_REPORTS))
                    cafeSessionInfoModel.Reports.ForEach(x => x.IsEnabled = false);
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.Reports; }
            }

            protected override void OnEnter()
            {
                Events.CloseCafeSessionPrint += Events_CloseCafeSessionPrint;

                // Back is allowed only when this is not the first step. A Default start page or an
                // earlier print attempt turns off both back and cancel. The start page is replaced
                // by Default only when neither back nor cancel remains. Example: start page
                // Default sets both flags to false and then installs the substitute.
                closeCafeSessionWizardModel.CanGoBackOnReports = CafeSessionWizardModel.StepNumber > 1;
                if(Controller.Services.CashServer.ServerInfo.StartPage == TerminalStartPage.Default || hasPrintAttempt)
                    closeCafeSessionWizardModel.CanCancelOnReports = closeCafeSessionWizardModel.CanGoBackOnReports = false;

                if (closeCafeSessionWizardModel.CanCancelOnReports || closeCafeSessionWizardModel.CanGoBackOnReports)
                    return;

                startPageSubstitute = SubstituteStartPageFor(TerminalStartPage.Default, cafeSessionInfoModel.CafeSession.CashRegister.Id);
            }

            protected override void OnExit()
            {
                Events.CloseCafeSessionPrint -= Events_CloseCafeSessionPrint;

                if (startPageSubstitute != null)
                    startPageSubstitute.Dispose();
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                // Before any print attempt, checked reports block completion. If any of them is
                // disabled, the user is told to print the required reports; otherwise a Yes to
                // skipping them is needed. After a print attempt, or with nothing checked, these
                // checks are skipped, and the mandatory reports are always printed automatically.
                if(!hasPrintAttempt)
                {
                    var selectedReports = cafeSessionInfoModel.Reports.Where(x => x.IsChecked).ToList();
                    if (selectedReports.Count > 0)
                    {
                        if (selectedReports.Any(x => !x.IsEnabled))
                        {
                            MessageBox.ShowOk(CloseCafeSessionLocalResources.TryPrintRequiredReports,
                                CommonUILocalResources.Warning);
                            return false;
                        }

                        if (!MessageBox.ShowYesNo(CloseCafeSessionLocalResources.ReportsSkip,
                            CommonUILocalResources.Warning))
                            return false;
                    }
                }

                // Automatically process mandatory reports.
                PrintReports(cafeSessionInfoModel.MandatoryReports, automaticExecution: true);

                return true;
            }

            #region Event handlers
            /// <summary>
            /// Prints the checked reports. Without the view permission, the user only confirms and
            /// the reports print anyway. With it, the permission check with its popup must pass.
            /// Either way a print attempt is recorded and back on the encashment step is turned
            /// off.
            /// </summary>
            private void Events_CloseCafeSessionPrint(object sender, RoutedEventArgs e)
            {
                var reportsToPrint = GetReportsToPrint().ToList();
                if (!reportsToPrint.Any())
                {
                    MessageBox.ShowError(CloseCafeSessionLocalResources.ReportsNotSelected);
                    return;
                }

                if (!CurrentUser.Allowed(Any, Permission.CAN_VIEW_FRONT_REPORTS))
                {
                    if (!MessageBox.ShowOkCancel(CloseCafeSessionLocalResources.PrintMandatoryReport, ""))
                        return;

                    PrintReports(reportsToPrint, false);
                }
                else
                {
                    if (MessageBox.ShowCheckPermission(Permission.CAN_VIEW_FRONT_REPORTS) == null)
                        return;

                    PrintReports(reportsToPrint, false);
                }

                hasPrintAttempt = true;
                closeCafeSessionWizardModel.CanGoBackOnEncashment = false;
            }
            #endregion

            /// <summary>
            /// Runs the printing under a progress bar whose text follows the messages subject, then
            /// lists the names of the reports that failed. The subject is disposed even if printing
            /// throws; the exception then propagates and corruptedReports is not read.
            /// </summary>
            private void PrintReports(IReadOnlyCollection<IReport> reportsToPrint, bool automaticExecution)
            {
                var messages = new Subject<string>();

                List<string> corruptedReports;
                try {
                    corruptedReports = ViewManager.ExecuteWithProgressBar(
                        () => ProcessPrintReports(reportsToPrint, automaticExecution, messages.OnNext),
                        CloseCafeSessionLocalResources.ProcessReports, messages, false);
                }
                finally
                {
                    messages?.Dispose();
                }

                if (corruptedReports.Any())
                    MessageBox.ShowError(String.Format(CommonUILocalResources.ReportPrintingErrorPattern, String.Join(", ", corruptedReports)));
            }

            /// <summary>
            /// Calculates and prints each report and returns the names of those that failed.
            /// Settings dialogs and model updates go through UiDispatcher because this runs in the
            /// progress-bar action. In manual runs, failures mark a report corrupted, and successes
            /// uncheck it, clear the flag, enable it and turn off back and cancel. Automatic runs
            /// leave the report list alone and end with the session-closing notification.
            /// </summary>
            private List<string> ProcessPrintReports(IEnumerable<IReport> reportsToPrint, bool automaticExecution, Action<string> changeProgressBarMessage)
            {
                if(changeProgressBarMessage == null)
                    throw new ArgumentNullException("changeProgressBarMessage");

                var corruptedReports = new List<string>();

                foreach (var report in reportsToPrint)
                {
                    AgentPostResult[] postResults;
                    try
                    {
                        report.CashRegister = cafeSessionInfoModel.CafeSession.CashRegister;

                        // A report with a settings dialog is skipped when the dialog is cancelled;
                        // in manual runs it is also unchecked. Automatic runs open the dialog with
                        // true; manual runs pass whether the report is enabled.
                        if (report.HasSettingsDialog
                            && !UiDispatcher.Execute(() =>
                            {
                                if (automaticExecution)
                                    return report.ShowSettingsDialog(true);

                                // Single requires each report to appear exactly once in the info
                                // model's report list.
                                var info = cafeSessionInfoModel.Reports.Single(i => i.Report == report);
                                if (report.ShowSettingsDialog(info.IsEnabled))
                                    return true;
                                info.IsChecked = false;
                                return false;
                            }))
                            continue;

                        report.Calculate();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Error while calculating \"" + report.Name + "\" report.", e);
                        if (!automaticExecution)
                            UiDispatcher.Execute(() => cafeSessionInfoModel.Reports.Single(i => i.Report == report).IsCorrupted = true);
                        corruptedReports.Add(report.Name);
                        continue;
                    }

                    postResults = PrintReport(report, changeProgressBarMessage);
                    // A report counts as failed only when every print result failed; the first
                    // result's message is logged.
                    if (postResults.All(r => !r.Success))
                    {
                        Log.Error("Error while printing \"" + report.Name + "\" report. " + postResults[0].Message);
                        if (!automaticExecution)
                            UiDispatcher.Execute(() => cafeSessionInfoModel.Reports.Single(i => i.Report == report).IsCorrupted = true);
                        corruptedReports.Add(report.Name);
                    }
                    // Uncheck successfully printed reports.
                    else if (!automaticExecution)
                    {
                        UiDispatcher.Execute(() =>
                            {
                                var info = cafeSessionInfoModel.Reports.Single(i => i.Report == report);
                                info.IsCorrupted = false;
                                info.IsChecked = false;
                                info.IsEnabled = true;

                                closeCafeSessionWizardModel.CanGoBackOnReports = false;
                                closeCafeSessionWizardModel.CanCancelOnReports = false;
                            });
                    }
                }

                // The session-closing notification is sent once, after the automatic pass over the
                // mandatory reports, whatever their results.
                if (automaticExecution)
                    Controller.Services.ApiExtensions.Notifications.OnCafeSessionClosing(cafeSessionInfoModel.CafeSession.CashRegister, changeProgressBarMessage);

                return corruptedReports;
            }

            /// <summary>
            /// Picks the print path by report type. X reports print as a receipt cheque on a
            /// virtual register, and through the local device on a real one, whose single result is
            /// wrapped in an array. Any other report goes to the report printer. For an X report,
            /// success of any result is reported to the server.
            /// </summary>
            private AgentPostResult[] PrintReport(IReport report, Action<string> changeProgressBarMessage)
            {
                var reportMarkup = report.GetMarkup();

                var postResults = report.Type == ReportType.XReport
                    ? cafeSessionInfoModel.CafeSession.CashRegister.IsVirtual()
                                     ? PrintManager.PrintReceiptCheque(cafeSessionInfoModel.CafeSession.CashRegister, reportMarkup, false).Result
                                     : new[] { Controller.Services.LocalDevices.PrintXReport(cafeSessionInfoModel.CafeSession.CashRegister, reportMarkup, CurrentUser, changeProgressBarMessage) }
                    : PrintManager.PrintReport(reportMarkup);

                // Notify sever that x report was printed
                if (postResults.Any(r => r.Success) && report.Type == ReportType.XReport)
                    Controller.Services.FrontEvents.FireXReportPrinted();

                return postResults;
            }

            private IEnumerable<IReport> GetReportsToPrint()
            {
                // A lazy query; the caller materialises it to get a snapshot of the checked
                // reports.
                return cafeSessionInfoModel.Reports.Where(i => i.IsChecked).Select(i => i.Report);
            }
        }

        /// <summary>
        /// One instance per cash drawer holder when cash drawer mapping is used; always active.
        /// Entering opens the drawer, completing pays out the holder's calculated book cash, and
        /// leaving unlinks all users from the drawer.
        /// </summary>
        private sealed class StepPayOutCashDrawer : StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;
            private readonly ICashDrawerHolder cashDrawerHolder;

            public StepPayOutCashDrawer(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel,
                ICashDrawerHolder cashDrawerHolder) :
                    base(closeCafeSessionWizardModel, true)
            {
                if (cashDrawerHolder == null)
                    throw new ArgumentNullException("cashDrawerHolder");

                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;
                this.cashDrawerHolder = cashDrawerHolder;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.PayOutCashDrawer; }
            }

            protected override void OnEnter()
            {
                // The holder is set on the model and the numpad cleared before the drawer is
                // opened under a progress bar.
                closeCafeSessionWizardModel.CashDrawerHolder = cashDrawerHolder;
                closeCafeSessionWizardModel.PayOutNumpadState.Reset();
                ViewManager.ExecuteWithProgressBar(changeProgressBarMessage => cafeSessionInfoModel.CafeSession.CashRegister.OpenDrawer(
                        cashDrawerHolder.CashDrawer, true, changeProgressBarMessage),
                        CloseCafeSessionLocalResources.ProcessOpenCashDrawer);
            }

            /// <summary>
            /// Unlinks every user from this drawer holder when the step is left, in either
            /// direction, recording the current user as the one who removed the link.
            /// </summary>
            protected override void OnExit()
            {
                foreach (var user in Controller.Services.CashDrawers.GetLinkedUsers(cashDrawerHolder))
                {
                    Controller.Services.CashDrawers.Remove(cashDrawerHolder.CashRegister.Id,
                        cashDrawerHolder.CashDrawer?.Id, user.Id, Controller.Services.CurrentUser.ActiveSession.User.Id);
                }
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                try
                {
                    // The amount comes from this holder's calculated book cash, not from the
                    // numpad.
                    var enteredSum = cafeSessionInfoModel.CafeSession.GetCalculatedBookCash(cashDrawerHolder);

                    IAuthData authPayInOut = null;
                    // Only a positive sum asks for the pay in/out permission; a sum of 0 is paid
                    // out with null authorization.
                    if (enteredSum > 0)
                    {
                        if (
                            (authPayInOut =
                                MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAY_IN_OUT)) == null)
                        {
                            MessageBox.ShowError(CloseCafeSessionLocalResources.EncashmentInsufficientRightsZeroSum);
                            return false;
                        }
                    }

                    var linkedUsers = Controller.Services.CashDrawers.GetLinkedUsers(cashDrawerHolder);
                    var loggedUser = ModelFactory.ActiveSession.CurrentUser;
                    // With exactly one linked user, that user is the cashier; with none or
                    // several, the logged-in user is.
                    IUser cashier = linkedUsers.Count == 1 ? linkedUsers.Single() : loggedUser;
                    var isSuccess = ViewManager.ExecuteWithProgressBar(changeProgressBarMessage => cafeSessionInfoModel.CafeSession.DoPayOut(
                            authPayInOut, loggedUser, cashier, enteredSum, cashDrawerHolder.CashDrawer, ViewManager.CallerDeterminator,
                        changeProgressBarMessage).Success, CashPageLocalResources.Step3TakingCash);

                    // A failed pay-out shows an error but still returns true, so the wizard moves
                    // on.
                    if (!isSuccess)
                        MessageBox.ShowError(CashPageLocalResources.UnableToPayOutOnSessionClose);

                    return true;
                }
                catch (Exception err)
                {
                    ShowError(err, this);
                    return false;
                }
            }
        }

        /// <summary>
        /// Per-holder version of StepRecalculate. It is always active, uses the same two-round
        /// count, and passes the holder to every recalculation call.
        /// </summary>
        private sealed class StepRecalculateCashDrawer : CafeSessionController.StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;
            private readonly ICashDrawerHolder cashDrawerHolder;
            private int recalCount;
            private IUncompleteRecalculateInfo uncompleteRecalculateInfo;

            public StepRecalculateCashDrawer(
                ICloseCafeSessionWizardModel closeCafeSessionWizardModel,
                IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel,
                ICashDrawerHolder cashDrawerHolder) :
                    base(closeCafeSessionWizardModel, true)
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;
                this.cashDrawerHolder = cashDrawerHolder;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.RecalculateCashDrawer; }
            }

            protected override void OnEnter()
            {
                Controller.Controllers.GetRecalculate().OpenCashDrawer(cafeSessionInfoModel.CafeSession, cashDrawerHolder);
                closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
                closeCafeSessionWizardModel.CashDrawerHolder = cashDrawerHolder;

                // Names of the users linked to this holder, joined with "; " for display. Example:
                // two linked users give "Name1; Name2".
                closeCafeSessionWizardModel.WaiterNames = Controller.Services.CashDrawers.GetLinkedUsers(cashDrawerHolder)
                                                                      .Select(user => user.Name)
                                                                      .Join("; ");
            }

            protected override void OnExit()
            {
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                try
                {
                    decimal correction = UiDispatcher.Execute(() => closeCafeSessionWizardModel.RecalculateNumpadState.DecimalValue);

                    if (recalCount == 0)
                    {
                        // Same contract as StepRecalculate. Null info keeps the step open for
                        // another first round; First false resets the numpad and moves to the
                        // final round.
                        var firstRecalculateResult = Controller.Controllers.GetRecalculate().FirstRecalculate(
                            correction, cafeSessionInfoModel.CafeSession, cashDrawerHolder, Controller.Services.CurrentUser.ActiveSession.User);

                        uncompleteRecalculateInfo = firstRecalculateResult.Second;

                        if(uncompleteRecalculateInfo == null)
                        {
                            closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
                            return false;
                        }

                        if (!firstRecalculateResult.First)
                        {
                            recalCount++;
                            closeCafeSessionWizardModel.RecalculateNumpadState.Reset();
                            return false;
                        }
                    }

                    Controller.Controllers.GetRecalculate().FinalizeRecalculate(correction, cafeSessionInfoModel.CafeSession, cashDrawerHolder, CurrentUser, uncompleteRecalculateInfo);
                    return true;
                }
                catch (Exception err)
                {
                    ShowError(err, this);
                    return false;
                }
            }
        }

        private sealed partial class StepPersonalSessions : StepBase
        {
            /// <summary>
            /// Personal sessions and their close marks live on this model. The click handler and
            /// the out-of-schedule check write IsToClose and SessionCloseTime there.
            /// </summary>
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            
            /// <summary>
            /// Active only with MANAGER verification, where the user chooses which sessions to
            /// close.
            /// </summary>
            public StepPersonalSessions(ICloseCafeSessionWizardModel closeCafeSessionWizardModel)
                : base(closeCafeSessionWizardModel, closeCafeSessionWizardModel.CafeSessionSettings.PersonalSessionsVerificationSetup == CafeSessionClosePersonalSessionsVerificationSetup.MANAGER)
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
            }
            
            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.PersonalSessions; }
            }
            
            protected override void OnEnter()
            {
                Events.CloseCafeSessionPersonalSessionClick += Events_CloseCafeSessionPersonalSessionClick;
            }
            
            protected override void OnExit()
            {
                Events.CloseCafeSessionPersonalSessionClick -= Events_CloseCafeSessionPersonalSessionClick;
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                // With CLOSE_OUT_SHEDULE, the out-of-schedule check marks sessions first.
                // ProcessPersonalSessions then runs under a progress bar, and its result decides
                // completion.
                if (closeCafeSessionWizardModel.CafeSessionSettings.PersonalSessionsVerificationSetup == CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)
                    TryCloseSessionsOutOfSchedule();

                var result = ViewManager.ExecuteWithProgressBar(ProcessPersonalSessions, CloseCafeSessionLocalResources.ProcessSessionsClosing);
                return result;
            }

            /// <summary>
            /// Toggles a session. A marked session is unmarked at once. An unmarked one is marked
            /// only after the user picks a close time no earlier than the session open time;
            /// cancelling the popup leaves it unmarked.
            /// </summary>
            private void Events_CloseCafeSessionPersonalSessionClick(object sender, ModelEventArgs<IPersonalSessionCloseInfoModel> e)
            {
                var personalSession = e.Model;
                if (personalSession.IsToClose)
                {
                    personalSession.IsToClose = false;
                    return;
                }

                string errorMessage = string.Format(CloseCafeSessionLocalResources.SessionClosedDateCannotBeLessThanStartedDate, personalSession.SessionOpenTime);

                DateTime? sessionCloseTime = ViewManager.ShowDateTimePopup(
                    DateTime.Now,
                    CloseCafeSessionLocalResources.EnterCloseDate,
                    personalSession.SessionOpenTime,
                    errorMessage);

                if (sessionCloseTime.HasValue)
                {
                    personalSession.SessionCloseTime = sessionCloseTime.Value;
                    personalSession.IsToClose = true;
                }
            }

            /// <summary>
            /// Maps each user to a close time. MANAGER and CLOSE_OUT_SHEDULE take only marked
            /// sessions, CLOSE_ALL takes all of them, and any other setup takes none. A session
            /// with no close time gets the current time. ToDictionary throws if a user appears
            /// twice.
            /// </summary>
            private IDictionary<IUser, DateTime> GetSessionsToClose()
            {
                return (closeCafeSessionWizardModel.CafeSessionSettings.PersonalSessionsVerificationSetup.In(CafeSessionClosePersonalSessionsVerificationSetup.MANAGER, CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_OUT_SHEDULE)
                      ? closeCafeSessionWizardModel.PersonalSessions.Where(session => session.IsToClose)
                      : closeCafeSessionWizardModel.CafeSessionSettings.PersonalSessionsVerificationSetup == CafeSessionClosePersonalSessionsVerificationSetup.CLOSE_ALL
                            ? closeCafeSessionWizardModel.PersonalSessions
                            : Enumerable.Empty<IPersonalSessionCloseInfoModel>()
                  ).ToDictionary(
                      i => i.User, 
                      i => i.SessionCloseTime ?? DateTime.Now);
            }

            /// <summary>
            /// Loads attendances and schedules for employee users, for the window from two days
            /// before now to one day after, with all filters cleared. On success, sessions outside
            /// their schedule are marked. On failure the data are emptied, an error is shown and no
            /// session is marked.
            /// </summary>
            private void TryCloseSessionsOutOfSchedule()
            {
                var now = DateTime.Now;

                var employeeAttendances = ModelFactory.GetEmployeesAttendances();
                var users = closeCafeSessionWizardModel.PersonalSessions.Select(s => s.User).Where(u => u.IsEmployee).ToList();
                IAttendancesTimeIntervalModel timeInterval = ModelFactory.GetArbitraryAttendancesTimeInterval(now.AddDays(-2), now.AddDays(1));
                employeeAttendances.ClearAndSetFilters(EmployeeAttendancesFilterCriterion.All, AttendanceStateFilterCriterion.All);

                new TimeManagementServerDataAccessor()
                    .GetAllTimeManagementData(timeInterval,
                        (attendances, schedule) =>
                        {
                            employeeAttendances.SetData(timeInterval, users, attendances, schedule);
                            EmployeeAttendancesReceived(employeeAttendances, now);
                        },
                        e =>
                        {
                            employeeAttendances.SetEmptyData(timeInterval);
                            Log.Error("Receiving attendances data failed.", e);
                            MessageBox.ShowError(AttendanceLocalResources.RetrieveServerDataError);
                        }
                    );
            }

            /// <summary>
            /// Marks a session for closing when none of its employee's schedule intervals includes
            /// now. Example: with a 09:00–18:00 schedule, 20:00 marks the session and 12:00 leaves
            /// it unchanged. Sessions are never unmarked here. Users missing from the data, which
            /// includes non-employees, are logged and skipped.
            /// </summary>
            private void EmployeeAttendancesReceived(IEmployeesAttendancesModel employeeAttendances, DateTime now)
            {
                foreach (var session in closeCafeSessionWizardModel.PersonalSessions)
                {
                    var employee = employeeAttendances.Employees.FirstOrDefault(e => e.Id == session.User.Id);
                    if (employee == null)
                    {
                        Log.Warn($"Employee with Id={session.User.Id} not found.");
                        continue;
                    }

                    if (employee.Schedule.All(s => !new Interval<DateTime>(s.Begin, s.End).Includes(now)))
                        session.IsToClose = true;
                }
            }
        }

        /// <summary>
        /// Offers to shut the terminal down after closing. Active for the two SUGGEST setups.
        /// </summary>
        private sealed class StepShutdown : StepBase
        {
            private readonly ICloseCafeSessionWizardModel closeCafeSessionWizardModel;
            private readonly IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel;

            public StepShutdown(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
                : base(closeCafeSessionWizardModel, closeCafeSessionWizardModel.CafeSessionSettings.ShutdownSetup.In(CafeSessionCloseShutdownSetup.SUGGEST_SHUTDOWN, CafeSessionCloseShutdownSetup.SUGGEST_NOT_SHUTDOWN))
            {
                this.closeCafeSessionWizardModel = closeCafeSessionWizardModel;
                this.cafeSessionInfoModel = cafeSessionInfoModel;
            }

            public override CafeSessionWizardStep StepType
            {
                get { return CafeSessionWizardStep.Shutdown; }
            }

            protected override void OnEnter()
            {
                // Preselects shutdown only for SUGGEST_SHUTDOWN; the user can change IsToShutdown
                // before completing.
                closeCafeSessionWizardModel.IsToShutdown = closeCafeSessionWizardModel.CafeSessionSettings.ShutdownSetup == CafeSessionCloseShutdownSetup.SUGGEST_SHUTDOWN;
            }

            protected override void OnExit()
            {
            }

            /// <summary>
            /// Skip runs Complete, so an inactive step with AWLWAYS_SHUTDOWN still shuts the
            /// terminal down.
            /// </summary>
            public override void Skip()
            {
                Complete();
            }

            protected override bool RequiresSuspendLogout
            {
                get { return true; }
            }

            public override bool Complete()
            {
                // Shuts down only when every cafe session is closed and either the user chose to
                // or the setup always does. Returning false makes the Forward handler stop before
                // its own cleanup and navigation, so the empty fast-food orders are deleted here
                // instead. Otherwise true lets the wizard end normally.
                if (Controller.Services.CafeSessions.IsAllCafeSessionsClosed &&
                    (closeCafeSessionWizardModel.IsToShutdown
                    || closeCafeSessionWizardModel.CafeSessionSettings.ShutdownSetup == CafeSessionCloseShutdownSetup.AWLWAYS_SHUTDOWN))
                {
                    DeleteEmptyFastFoodOrdersIfNecessary(cafeSessionInfoModel);
                    Controller.Controllers.GetSystemOperations().TryShutdownTerminal();
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Builds the ordered step array that Forward and Back walk. With cash drawer mapping, a
        /// recount and pay-out pair per drawer holder replaces the register-wide recount (none when
        /// sessions are independent), and the close step never pays out. Without mapping, the close
        /// step pays out unless sessions are independent. Every step type apart from the per-drawer
        /// ones appears once, which GetInitialStep relies on.
        /// </summary>
        private CafeSessionController.StepBase[] GetSteps(bool isActiveVerifyAttendances)
        {
            if (Controller.Services.CashDrawers.UseCashDrawersMapping)
            {
                var stepsMultipleCashDrawers = new List<CafeSessionController.StepBase>
                {
                    new StepWaiterDebt(closeCafeSessionModel.CloseCafeSessionWizardModel),
                    new StepUnclosedOrders(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                    new StepPreliminaryOrders(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel)
                };

                if (!IndependentCafeSession)
                {
                    // Adds two steps per holder, in holder order: recount first, then pay-out.
                    // Example: two holders give Recalc1, PayOut1, Recalc2, PayOut2.
                    var cashDrawerHolders = Controller.Services.CashDrawers.GetAllCashDrawerHolders(closeCafeSessionModel.CafeSessionInfoModel.CafeSession.CashRegister);
                    foreach (var cashDrawerHolder in cashDrawerHolders)
                    {
                        stepsMultipleCashDrawers.Add(
                            new StepRecalculateCashDrawer(closeCafeSessionModel.CloseCafeSessionWizardModel,
                                                closeCafeSessionModel.CafeSessionInfoModel, cashDrawerHolder));
                        stepsMultipleCashDrawers.Add(
                            new StepPayOutCashDrawer(closeCafeSessionModel.CloseCafeSessionWizardModel,
                                           closeCafeSessionModel.CafeSessionInfoModel, cashDrawerHolder));
                    }
                }

                stepsMultipleCashDrawers.AddRange(new List<CafeSessionController.StepBase>
                {
                    new StepReports(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                    new StepCloseEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        this, isActiveVerifyAttendances, closeCafeSessionModel.CafeSessionInfoModel.CafeSession.CashRegister.Id),
                    new StepCheckEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        this, isActiveVerifyAttendances),
                    new StepSetTimeEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        this, isActiveVerifyAttendances),
                    new StepEmployeeAttendancesReport(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        this, isActiveVerifyAttendances),
                    new StepCloseSessionWithoutPayOut(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        closeCafeSessionModel.CafeSessionInfoModel, isActiveVerifyAttendances),
                    new StepPersonalSessions(closeCafeSessionModel.CloseCafeSessionWizardModel),
                    new StepShutdown(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel)
                });
                return stepsMultipleCashDrawers.ToArray();
            }
            
            var steps = new List<CafeSessionController.StepBase>
            {
                new StepWaiterDebt(closeCafeSessionModel.CloseCafeSessionWizardModel),
                new StepUnclosedOrders(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                new StepPreliminaryOrders(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                new StepRecalculate(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                new StepReports(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel),
                new StepCloseEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                    this, isActiveVerifyAttendances, closeCafeSessionModel.CafeSessionInfoModel.CafeSession.CashRegister.Id),
                new StepCheckEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                    this, isActiveVerifyAttendances),
                new StepSetTimeEmployeeAttendances(closeCafeSessionModel.CloseCafeSessionWizardModel,
                    this, isActiveVerifyAttendances),
                new StepEmployeeAttendancesReport(closeCafeSessionModel.CloseCafeSessionWizardModel,
                    this, isActiveVerifyAttendances)
            };

            // Вопрос о выплате по кассе не должен возникать в случае независимых сессий.
            if (IndependentCafeSession)
            {
                steps.Add(new StepCloseSessionWithoutPayOut(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        closeCafeSessionModel.CafeSessionInfoModel, isActiveVerifyAttendances));
            }
            else
            {
                steps.Add(new StepCloseSession(closeCafeSessionModel.CloseCafeSessionWizardModel,
                        closeCafeSessionModel.CafeSessionInfoModel, isActiveVerifyAttendances));
            }

            steps.AddRange(new CafeSessionController.StepBase[]
            {
                new StepPersonalSessions(closeCafeSessionModel.CloseCafeSessionWizardModel),
                new StepShutdown(closeCafeSessionModel.CloseCafeSessionWizardModel, closeCafeSessionModel.CafeSessionInfoModel)
            });
            
            return steps.ToArray();
        }

        /// <summary>
        /// Starts at the step named by forceCloseSessionStep, or at the first active step after it.
        /// Inactive steps passed over are skipped in order, as in the Forward handler. Example:
        /// StepZReport with the close step active starts there directly. First throws if no step
        /// from the candidate onward is active, and the default case throws for any mode not
        /// listed.
        /// </summary>
        private CafeSessionController.StepBase GetInitialStep(ForceCloseCafeSessionMode forceCloseSessionStep)
        {
            CafeSessionController.StepBase firstStepCandidate;
            switch(forceCloseSessionStep)
            {
                case ForceCloseCafeSessionMode.None:
                    // Single requires exactly one step of each type in the array; for StepZReport,
                    // StepCloseSessionBase matches whichever close step GetSteps chose.
                    firstStepCandidate = steps.OfType<StepWaiterDebt>().Single();
                    break;
                case ForceCloseCafeSessionMode.StepReports:
                    firstStepCandidate = steps.OfType<StepReports>().Single();
                    break;
                case ForceCloseCafeSessionMode.StepZReport:
                    firstStepCandidate = steps.OfType<StepCloseSessionBase>().Single();
                    break;
                case ForceCloseCafeSessionMode.StepCloseEmployeeAttendances:
                    firstStepCandidate = steps.OfType<StepCloseEmployeeAttendances>().Single();
                    break;
                default:
                    throw new NotSupportedException();
            }

            var stepsLeft = steps.SkipWhile(step => step != firstStepCandidate).ToList();
            var initialStep = stepsLeft.First(step => step.IsActive);

            stepsLeft.TakeWhile(step => step != initialStep).ForEach(inactiveStep => inactiveStep.Skip());

            return initialStep;
        }

        /// <summary>
        /// Удаляет пустые заказы экспресса.
        /// </summary>
        /// <param name="cafeSessionInfoModel">Детали текущей кафе сессии</param>
        private static void DeleteEmptyFastFoodOrdersIfNecessary(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession.ICafeSessionInfoModel cafeSessionInfoModel)
        {
            if (cafeSessionInfoModel == null)
                throw new ArgumentNullException("cafeSessionInfoModel");

            // Runs only for the FastFood routine or when the orders counter is reset after the
            // session closes.
            if (Controller.ModelFactory.GroupSettings.Routine != CashServerRoutine.FastFood && !Controller.Services.Config.ResetOrdersCounterAfterCafeSessionClose)
                return;

            // Ids come from the UI model's opened orders. The entities are then fetched by id, and
            // any that are not found are dropped.
            var orderIds = Controller.ModelFactory.AllOrders.OpenedOrders
                .Where(o => o.IsDeletableEmptyFastFoodOrder())
                .Select(o => o.Id)
                .ToList();

            var orders = Controller.Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(orderIds);
            foreach (var order in orders)
            {
                // Each order is locked separately, and orders that cannot be locked are skipped. A
                // delete failure is shown without stopping the loop.
                using (var lockHolder = Controller.Services.Locks.GetLockSilent(cafeSessionInfoModel.LockedObjectsToken, order))
                {
                    if (!lockHolder.IsSuccessLock)
                        continue;

                    try {
                        Controller.Services.Orders.DeleteOrder(order.CreateBuilder(), null, lockHolder.LockedObjects, Controller.Services.CurrentUser.ActiveSession.User, Controller.ViewManager.PermissionChecker, Controller.ViewManager.BackgroundRunner, null, Controller.ViewManager.CallerDeterminator, true, false, null, true, null);
                    } catch (DeleteOperationException e) {
                        Controller.ViewManager.MessageBox.ShowError(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the all-orders screen for the current routine; any routine other than FastFood and
        /// TableService throws.
        /// </summary>
        private static void NavigateToAllOrders()
        {
            switch(Controller.Routine)
            {
                case FastFood:
                    Controller.ViewManager.NavigateToOrderEditFastFood(true);
                    break;
                case TableService:
                    Controller.ViewManager.NavigateToOrdersByAllTables(true);
                    break;
                default:
                    throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Controller.Routine);
            }
        }
        
        /// <summary>
        /// Chooses the screen after the last step. With no current user or no personal session, the
        /// UI is locked. Otherwise the user's start page opens, unless it is Delivery or Orders or
        /// the navigation fails; then additional operations open with going back disabled.
        /// </summary>
        private static void NavigateAfterSessionClose()
        {
            if (Controller.CurrentUser == null || !Controller.Services.Users.HasPersonalSession(Controller.CurrentUser))
                Controller.ViewManager.LockUI();
            else if (Controller.Services.Users.StartPage.NotIn(UserStartPage.Delivery, UserStartPage.Orders)
                && Controller.ViewManager.NavigateToStartPage())
                return;
            else
            {
                Controller.ViewManager.NavigateToAdditionalOperations();
                Controller.ViewManager.DisableGoBack();
            }
        }

        #endregion

        /// <summary>
        /// Exits the current step so its event handlers and start-page substitute are released,
        /// then sets disposed so a later Forward event stops after Complete.
        /// </summary>
        protected override void DisposeCore()
        {
            base.DisposeCore();

            CurrentStep.Exit();

            disposed = true;
        }
    }
}
