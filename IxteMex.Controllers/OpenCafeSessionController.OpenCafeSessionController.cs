/*
 * Runs the wizard that opens a cafe session on a cash register by walking an ordered array of
 * steps forward and back in response to global UI events. The attendance steps always come first.
 * Unless the license module checked by IndependentCafeSession is present, the X-report print step,
 * the X-report check step and the pay-in step follow them. Moving forward past the last active
 * step opens the session, passes it to every step that implements IOpenCafeSessionStepBase, and
 * then navigates on. The controller and its nested steps share the wizard model, which carries the
 * cash register, the report user and the X-report markup between steps.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Scenarios;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using MainControllerInstance = IxteMex.Common.MainControllerInstance;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;

namespace IxteMex.Controllers
{
	internal sealed class OpenCafeSessionController : CafeSessionController, Interfaces.IOpenCafeSessionController
	{
		/// <summary>
		/// Used as the active flag of all four attendance steps. In OpenCafeSession it also decides
		/// whether an explicit operational day is opened and whether the open dates are written to
		/// the server info.
		/// </summary>
		private readonly bool isActiveVerifyAttendances;

		private IOpenCafeSessionWizardModel Model
		{
			get;
			set;
		}

		private ICashRegister CashRegister
		{
			get;
			set;
		}

		/// <summary>
		/// True when the license has module 21052601. In that case the constructor leaves out the
		/// X-report, X-report check and pay-in steps, and printing an X report does not open the
		/// fiscal register session first.
		/// </summary>
		private bool IndependentCafeSession
		{
			get
			{
				return Services.License.IsModulePresent(21052601);
			}
		}

		public OpenCafeSessionController(IOpenCafeSessionWizardModel model, bool isActiveVerifyAttendances) : base(model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			Model = model;
			CashRegister = model.CashRegister;
			this.isActiveVerifyAttendances = isActiveVerifyAttendances;
			// The array order is the navigation order: the forward handler searches after the
			// current step and the back handler searches before it.
			steps = new StepBase[]
			{
				new StepCloseEmployeeAttendances(model, this, isActiveVerifyAttendances, Guid.Empty),
				new StepCheckEmployeeAttendances(model, this, isActiveVerifyAttendances),
				new StepSetTimeEmployeeAttendances(model, this, isActiveVerifyAttendances),
				new StepEmployeeAttendancesReport(model, this, isActiveVerifyAttendances)
			};
			if (!IndependentCafeSession)
			{
				steps = steps.Concat(new StepBase[]
				{
					new StepPrintXReport(model, this, Services.Config.CashServerConfig.PrintXReportOnOpenCashSession),
					new StepCheckXReport(model, this, Services.Config.CashServerConfig.PrintXReportOnOpenCashSession),
					new StepPayIn(model)
				}).ToArray();
			}
			// If no step is active, CurrentStep is left as the base class set it, and the first
			// forward event goes straight from that step to opening the session.
			if (steps.Any(step => step.IsActive))
			{
				CurrentStep = steps.First(step => step.IsActive);
			}
			Common.Ui.MvcFramework.Events.OpenCafeSessionForward += Events_OpenCafeSessionForward;
			Common.Ui.MvcFramework.Events.OpenCafeSessionBack += Events_OpenCafeSessionBack;
		}

		private void Events_OpenCafeSessionBack(object sender, RoutedEventArgs e)
		{
			// On the first step, going back leaves the wizard instead of moving to an earlier
			// step. The user returns to the previous screen only with a personal session and when
			// the scenario allows it; otherwise the UI is locked.
			if (Model.StepNumber == 1)
			{
				CurrentStep.Exit();
				if (Services.Users.HasPersonalSession(Controller.CurrentUser) &&
				    OpenCafeSessionOnAuthScenario.CanLeaveCafeSessionOpenScreen())
				{
					Controller.ViewManager.NavigateBackSafe();
				}
				else
				{
					NavigetToLockUI();
				}
				return;
			}
			// Return can veto going back, and the current step then stays entered.
			if (!CurrentStep.Return())
			{
				return;
			}
			CurrentStep.Exit();
			CurrentStep.Back();
			// Picks the nearest active step before the current one. Last throws
			// InvalidOperationException if no earlier step is active.
			CurrentStep = steps.TakeWhile(step => step != CurrentStep).Last(step => step.IsActive);
			CurrentStep.Enter();
		}

		private void Events_OpenCafeSessionForward(object sender, RoutedEventArgs e)
		{
			// A false result, for example a cancelled permission dialog, keeps the user on the
			// current step.
			if (!CurrentStep.Complete())
			{
				return;
			}
			CurrentStep.Exit();
			CurrentStep.Forward();
			// Example: with steps A, B (inactive), C and current step A, nextSteps is B, C and
			// nextStep is C, so B receives Skip before C is entered.
			var nextSteps = steps.SkipWhile(step => step != CurrentStep).Skip(1);
			var nextStep = nextSteps.FirstOrDefault(step => step.IsActive);
			try
			{
				// Skip may refuse by throwing. StepCheckXReport runs its Complete check and throws
				// when that check fails, which stops the move here after the current step has
				// already been exited and moved forward.
				nextSteps.TakeWhile(step => step != nextStep)
				.ForEach(inactiveStep => inactiveStep.Skip());
			}
			catch (SessionStepCanceledException)
			{
				return;
			}
			if (nextStep != null)
			{
				CurrentStep = nextStep;
				CurrentStep.Enter();
			}
			else
			{
				// No active step remains, so the session is opened now. If opening fails or is
				// refused, the wizard stays where it is.
				if (!OpenCafeSession(LockedObjectsTokenExtensions.Empty))
				{
					return;
				}
				ICafeSession cafeSession = Services.CafeSessions[CashRegister];
				// StepPayIn performs its deferred pay-in here, because that pay-in needs the
				// session that now exists.
				steps.OfType<IOpenCafeSessionStepBase>().ForEach(p => p.OnSessionOpened(cafeSession));
				NavigateAfterSessionOpen(LockedObjectsTokenExtensions.Empty);
			}
		}

		/// <summary>
		/// Prints Model.XReportMarkup, which InitXReport fills only for virtual registers, as
		/// Model.AuthReportUser. A failure is shown and logged and returns false. Success raises
		/// the X-report-printed front event.
		/// </summary>
		private bool PrintXReport()
		{
			var xReport = Model.XReportMarkup;
			var result = Controller.ViewManager.ExecuteWithProgressBar(
				changeProgressBarMessage =>
					Services.LocalDevices.PrintXReport(CashRegister, xReport, Model.AuthReportUser, changeProgressBarMessage),
				AdditionalOperationsLocalResources.PrintXReport, false);

			if (!result.Success)
			{
				Controller.MessageBox.ShowError(result.Message);
				Log.ErrorFormat("Failed to print X report: {0}", result.Message);
				return false;
			}

			Services.FrontEvents.FireXReportPrinted();
			return true;
		}

		/// <summary>
		/// Asks the user to confirm the register clock only for non-virtual registers where Belarus
		/// fiscalization is enforced. If the time cannot be read, the check passes. Otherwise the
		/// user's answer in the dialog is the result.
		/// </summary>
		private bool CheckCashRegisterTime()
		{
			if (CashRegister.IsVirtual() ||
			    !Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION))
			{
				return true;
			}
			DateTime? cashRegisterTime =
				Controller.ViewManager.ExecuteWithProgressBar(() => Services.CashRegister.GetCashRegisterTime(CashRegister),
					AdditionalOperationsLocalResources.CheckingTime);
			if (!cashRegisterTime.HasValue)
			{
				return true;
			}
			return Controller.MessageBox.ShowVariant1Variant2(
				string.Format(AdditionalOperationsLocalResources.OpenSessionCheckTimeFormat, cashRegisterTime),
				AdditionalOperationsLocalResources.OpenCafeSession, AdditionalOperationsLocalResources.IsCorrectCashRegisterTime,
				CommonUILocalResources.NO);
		}

		/// <summary>
		/// Opens the session on the fiscal device for the cashier bound to the register, or for the
		/// current user if none is bound. Errors are shown and logged, and the method returns
		/// false.
		/// </summary>
		public bool OpenFiscalRegisterSession()
		{
			IUser cashier = Services.CashRegister.TryGetCashier(CashRegister) ?? Controller.CurrentUser;
			AgentPostResult result = Controller.ViewManager.ExecuteWithProgressBar(
				changeProgressBarMessage => Services.LocalDevices.OpenSession(CashRegister, cashier, changeProgressBarMessage),
				AdditionalOperationsLocalResources.OpeningCafeSession, false);
			if (result.Success)
			{
				Log.InfoFormat("Cafe session was open on cash register: {0} ({1})",
					CashRegister.FriendlyName,
					CashRegister.Id);
				return true;
			}
			else
			{
				Controller.MessageBox.ShowError(result.Message);
				Log.ErrorFormat("Failed to open session: {0}", result.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true at once, without any permission prompt, when a session is already open on
		/// the register. The remaining steps run in this order: permission check, optional
		/// operational day, opening notifications, opening the session, then reading the session
		/// back.
		/// </summary>
		public bool OpenCafeSession(ILockedObjectsToken lockedObjectsToken)
		{
			if (Services.CafeSessions.IsCafeSessionOpen(CashRegister))
			{
				return true;
			}
			var openedUser = Services.CashRegister.TryGetCashier(CashRegister) ?? Controller.CurrentUser;
			// Permission check
			IAuthData auth = Controller.MessageBox.ShowCheckPermission(Permission.CAN_OPEN_CAFE_SESSION);
			if (auth == null)
			{
				return false;
			}
			// The operational day is opened only when attendance verification is active and the
			// server reports that operational days are explicit.
			if (isActiveVerifyAttendances && Services.CafeSessions.IsOperationalDayExplicit())
			{
				Services.CafeSessions.OpenOperationalDay(Controller.CurrentUser);
			}

			// Extension notifications run before the session is created.
			Controller.ViewManager.ExecuteWithProgressBar(changeMessage => Services.ApiExtensions.Notifications.OnCafeSessionOpening(CashRegister, changeMessage),
				CloseCafeSessionLocalResources.ProcessReports);

			Controller.ViewManager.ExecuteWithProgressBar(() => Services.CafeSessions.OpenCafeSession(CashRegister, openedUser, auth.User, lockedObjectsToken),
				AdditionalOperationsLocalResources.OpeningCafeSession);

			var session = Services.CafeSessions[CashRegister];

			// Shifts the stored current open date to the previous one before recording this
			// session's open date, so the server info keeps the last two dates.
			if (isActiveVerifyAttendances)
			{
				var info = Services.CashServer.ServerInfo;
				info.PreviousCafeSessionOpenDate = info.CurrentCafeSessionOpenDate;
				info.CurrentCafeSessionOpenDate = session.OpenDate;
				Services.CashServer.SaveServerInfo();
			}

			// When Belarus fiscalization is enforced, the message shows only the session number;
			// otherwise it shows the number and the open date.
			string infoStr = !Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_BELARUS_FISCALIZATION) ? string.Format(AdditionalOperationsLocalResources.SessionNumOpenDateFormat, session.Number, session.OpenDate) : String.Format(AdditionalOperationsLocalResources.SessionNumOpenFormat, session.Number);
			Controller.MessageBox.Show(infoStr, CommonUILocalResources.Information);
			return true;
		}

		/// <summary>
		/// Does nothing while the main controller is stopping. Users without a personal session get
		/// a locked UI. Otherwise the user goes back, goes to the order screen for the routine, or
		/// goes to additional operations.
		/// </summary>
		public void NavigateAfterSessionOpen(ILockedObjectsToken lockedObjectsToken)
		{
			if (MainControllerInstance.Instance.Stopping)
				return;

			if (Controller.CurrentUser != null && Services.Users.HasPersonalSession(Controller.CurrentUser))
			{
				if (Model.GoBackOnFinish)
				{
					Controller.ViewManager.NavigateBackSafe();
				}
				else if (Services.CafeSessions.IsAllCafeSessionsOpen && Controller.CurrentUser.Allowed(Permission.CAN_HAVE_ORDERS))
				{
					Controller.ModelFactory.UpdateOrders();
					switch (Controller.Routine)
					{
						case CashServerRoutine.FastFood:
							// In fast food mode, if the order edit screen cannot be opened, the
							// user goes to additional operations instead.
							if (!Controller.ViewManager.NavigateToOrderEditFastFood(true, lockedObjectsToken))
							{
								Controller.ViewManager.NavigateToAdditionalOperations();
							}
							break;
						case CashServerRoutine.TableService:
							Controller.ViewManager.NavigateToStartPage();
							break;
						default:
							// Any routine other than FastFood or TableService throws, so a new
							// routine value needs a case here.
							throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Controller.Routine);
					}
				}
				else
				{
					Controller.ViewManager.NavigateToAdditionalOperations();
				}
			}
			else
			{
				NavigetToLockUI();
			}
			// Runs after every branch above, including the one that locks the UI.
			Controller.ViewManager.DisableGoBack();
		}

		private void NavigetToLockUI()
		{
			Controller.ViewManager.LockUI();
			Log.Warn("Locked UI because no open personal session for current user.");
		}

		/// <summary>
		/// Check step that, when the model reports fiscal cheques issued before payment, may top up
		/// the register with a correction pay-in before the wizard goes on. While this step is
		/// current, a repeat-print event reprints the X report.
		/// </summary>
		private sealed class StepCheckXReport : StepBase
		{
			private readonly OpenCafeSessionController controller;
			private bool IndependentCafeSession
			{
				get
				{
					return Services.License.IsModulePresent(21052601);
				}
			}
			public StepCheckXReport(IOpenCafeSessionWizardModel model, OpenCafeSessionController controller, bool isActive) : base(model, isActive)
			{
				this.controller = controller;
			}

			public override CafeSessionWizardStep StepType
			{
				get { return CafeSessionWizardStep.CheckXReport; }
			}

			/// <summary>
			/// The repeat-print handler is attached on entering and detached in OnExit, so it is
			/// attached only while this step is current.
			/// </summary>
			protected override void OnEnter()
			{
				Common.Ui.MvcFramework.Events.OpenCafeSessionRepeatPrint += Events_OpenCafeSessionRepeatPrint;
			}

			protected override void OnExit()
			{
				Common.Ui.MvcFramework.Events.OpenCafeSessionRepeatPrint -= Events_OpenCafeSessionRepeatPrint;
			}

			protected override bool RequiresSuspendLogout
			{
				get { return false; }
			}

			public override bool Complete()
			{
				// When fiscal cheques are not issued before payment, the step passes at once.
				return !controller.Model.IsFiscalChequeBeforePayment || CorrectionPayInIfRequired();
			}

			/// <summary>
			/// Computes the pay-in as the start book cash plus the cash from successfully
			/// fiscalized but unpaid orders, minus the real book cash. Example: 1000 + 300 − 1200 =
			/// 100 is paid in. The step passes without a pay-in if the register does not support
			/// the OFD or the real book cash is unknown.
			/// </summary>
			private bool CorrectionPayInIfRequired()
			{
				var cashRegister = controller.Model.CashRegister;
				if (!cashRegister.IsOfdSupported)
				{
					return true;
				}
				var totalBookCash = Services.CashRegister.GetRealBookCash(cashRegister);
				if (totalBookCash == null)
				{
					return true;
				}

				// Add paid by cash when transport error
				var totalCash = 0M;
				// Only orders that were fiscalized before payment and are still open are counted.
				var fiscalizedBeforePaymentOrders = Services.FrontEntities.GetAll<IBaseOrderEntity>().
					Where(o => o.IsFiscalizedBeforePayment() && o.Status.IsOpenStatus());
				foreach (var order in fiscalizedBeforePaymentOrders)
				{
					var doneOperation = Services.LongRunningOperationsHelper.TryGet(
							op => op.OrderId == order.Id && op.OperationType == OperationType.FiscalizedBeforePaymentFull &&
								op.CashRegisterId == cashRegister.Id && op.Status == OperationStatus.Completed);
					// Counts only a completed FiscalizedBeforePaymentFull operation on this
					// register whose response reports success; other orders add nothing.
					if (!(doneOperation?.Response?.Result?.Success ?? false))
					{
						continue;
					}
					var task = doneOperation.Request?.Task as ChequeTask;
					totalCash += task.CashPayment;
				}

				var payInSum = controller.Model.StartBookCash + totalCash - totalBookCash.Value;
				// A zero or negative difference needs no correction.
				if (payInSum <= decimal.Zero)
				{
					return true;
				}
				try
				{
					var payInTask = new PayInTask(cashRegister.Id, payInSum, controller.Model.AuthReportUser)
					{ OperationKind = 25 };
					// The builder is tied to the PayInOnSessionOpen operation type, this register
					// and its agent, and carries the pay-in task.
					var lroBuilder = Services.LongRunningOperationsHelper.GetOrCreateBuilder(OperationType.PayInOnSessionOpen,
						cashRegisterId: cashRegister.Id,
						agentId: cashRegister.AgentId, task: payInTask);
					Controller.ViewManager.ExecuteWithProgressBar(
						(changeProgressBarMessage) => Services.Orders.CorrectionPayInOutFfd11(cashRegister,
						controller.Model.AuthReportUser, lroBuilder, payInSum, true, changeProgressBarMessage),
					ChequeLocalResources.PayIn);
				}
				catch (CashRegisterOperationException e)
				{
					// Only CashRegisterOperationException is caught here. It is shown and logged,
					// and the step fails.
					Controller.MessageBox.ShowError(e.Message);
					Log.ErrorFormat("Failed pay in to cash register '{0}': {1}", cashRegister.ToLogStringOrEmpty("cashRegister"), e.Message);
					return false;
				}
				return true;
			}

			/// <summary>
			/// Skipping runs the same check as Complete, and a failed check cancels the forward
			/// move.
			/// </summary>
			public override void Skip()
			{
				if (!Complete())
				{
					throw new SessionStepCanceledException();
				}
			}

			/// <summary>
			/// Reopens the fiscal register session unless the independent module is licensed, then
			/// prints again. Both calls report their own errors, and their results are not used
			/// here.
			/// </summary>
			private void Events_OpenCafeSessionRepeatPrint(object sender, RoutedEventArgs e)
			{
				if (!IndependentCafeSession)
				{
					controller.OpenFiscalRegisterSession();
				}
				controller.PrintXReport();
			}
		}

		/// <summary>
		/// Pay-in step. Complete only collects the sum, the authorization and the cash drawer;
		/// OnSessionOpened performs the pay-in after the session is open.
		/// </summary>
		private sealed class StepPayIn : StepBase, IOpenCafeSessionStepBase
		{
			private readonly IOpenCafeSessionWizardModel wizard;

			/// <summary>
			/// Read once when the step is constructed, from the wizard's session settings.
			/// </summary>
			private readonly CafeSessionOpenPayInSetup payInMode;

			/// <summary>
			/// Stays zero when Complete returns early because the pay-in is inactive, and a zero
			/// sum makes OnSessionOpened do nothing.
			/// </summary>
			private decimal enteredSum;

            private ICashDrawer externalCashDrawer;

			private IAuthData auth;

            public StepPayIn(IOpenCafeSessionWizardModel wizard) : base(wizard, OpenCafeSessionPayInScenario.IsPayInActive(wizard.CafeSessionSettings))
			{
				this.wizard = wizard;
				payInMode = wizard.CafeSessionSettings.PayInOnSessionOpen;
			}

			protected override void OnEnter()
			{
				wizard.PayInNumpadState.Reset();
			}

			protected override void OnExit()
			{
				// do nothing.
			}

			public override bool Complete()
			{
				if (!OpenCafeSessionPayInScenario.IsPayInActive(wizard.CafeSessionSettings) )
				{
					return true;
				}
				// The numpad value is read on the UI dispatcher.
				enteredSum = UiDispatcher.Execute(() => wizard.PayInNumpadState.DecimalValue);

				// A zero sum passes only in OFFER mode; in any other mode it is rejected with an
				// error.
				if (enteredSum == decimal.Zero)
				{
					if (payInMode == CafeSessionOpenPayInSetup.OFFER)
					{
						return true;
					}

					Controller.MessageBox.ShowError(CashPageLocalResources.StepPayInNonZeroSumRequired);
					return false;
				}

				auth = Controller.MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAY_IN_OUT);
				if (auth == null)
				{
					return false;
				}

                // Get CashDrawer
			    externalCashDrawer = null;
			    // With drawer mapping on, the user must pick one of the drawers linked to the
			    // register and the authorizing user. Cancelling the choice fails the step. Without
			    // mapping, the drawer stays null because it was reset just above.
			    if (Services.CashDrawers.UseCashDrawersMapping)
			    {
			        var linkedDrawers = Services.CashDrawers.GetLinkedCashDrawers(wizard.CashRegister, auth.User);
			        var chosenDrawer = Controller.ViewManager.ChooseCashDrawer(linkedDrawers, wizard.CashRegister);
			        if (chosenDrawer == null)
			        {
			            return false;
                    }
			        externalCashDrawer = chosenDrawer.CashDrawer;
			    }

                return true;
			}

			public void OnSessionOpened(ICafeSession cafeSession)
			{
				if (cafeSession == null)
				{
					throw new ArgumentNullException("cafeSession");
				}

				if (enteredSum == decimal.Zero)
				{
					return;
				}

				// A missing or unusable pay-in type skips the pay-in, which is logged at debug
				// level only, and no message is shown to the user.
				if (wizard.CafeSessionSettings.PayInOnSessionOpenType == null)
				{
					Log.Debug("PayInOutType not specified. PayIn skipped");
					return;
				}
				var payInType = wizard.CafeSessionSettings.PayInOnSessionOpenType;

				if (!OpenCafeSessionPayInScenario.IsPayInTypeValid(payInType))
				{
					Log.Debug($"PayInOutType {payInType.Name} can`t be used. PayIn skipped");
					return;
				}
				var userActionEventType = Services.PayInOut.GetUserActionTypeByTransactionType(payInType.Type);

                // Unlike the correction pay-in, this builder is created for the PayIn operation
                // type and carries the id of the opened session.
                var lroBuilder = Services.LongRunningOperationsHelper.CreateBuilder(OperationType.PayIn, cafeSession.Id, cashRegisterId: cafeSession.CashRegister.Id, agentId: cafeSession.CashRegister.AgentId);
				var result = Controller.ViewManager.ExecuteWithProgressBar(
					changeProgressBarMessage => cafeSession.ProcessPayInOrOut(lroBuilder, DateTime.Now, userActionEventType, CurrentUser,
						enteredSum, null, CurrentUser, auth, cafeSession, payInType, externalCashDrawer, false, Controller.ViewManager.CallerDeterminator, changeProgressBarMessage,
						null, null, true),
					PayInOutLocalResources.PayInProcessing);

				// A null result is treated like success, and the completion message is shown.
				if (result != null && !result.Success)
				{
					Controller.MessageBox.ShowError(string.Format(CashPageLocalResources.StepPayInFail, result.Message));
				}
				else
				{
					Controller.MessageBox.ShowInfo(string.Format(CashPageLocalResources.StepPayInCompleted, CurrencyHelper.MoneyToString(enteredSum)));
				}
			}

			protected override bool RequiresSuspendLogout
			{
				get { return true; }
			}

			public override CafeSessionWizardStep StepType
			{
				get { return CafeSessionWizardStep.PayIn; }
			}
		}

		/// <summary>
		/// Step that checks permissions and the register clock, then prints the X report. Unless
		/// the independent module is licensed, it opens the fiscal register session first.
		/// </summary>
		private sealed class StepPrintXReport : StepBase
		{
			private readonly IOpenCafeSessionWizardModel model;

			private readonly OpenCafeSessionController controller;

			private bool IndependentCafeSession
			{
				get
				{
					return Services.License.IsModulePresent(21052601);
				}
			}

			public StepPrintXReport(IOpenCafeSessionWizardModel model, OpenCafeSessionController controller, bool isActive) : base(model, isActive)
			{
				this.model = model;
				this.controller = controller;
			}

			public override CafeSessionWizardStep StepType
			{
				get { return CafeSessionWizardStep.PrintXReport; }
			}

			protected override void OnEnter()
			{
			}

			protected override void OnExit()
			{
			}

			protected override bool RequiresSuspendLogout => false;

			public override bool Complete()
			{
				// When the settings require it, the report user must pass the X-report permission.
				// A cancelled prompt may return the user to the previous screen and always fails
				// the step.
				if (Services.Config.CafeSetup.Instance.CafeSessionSettings.ConfirmXReportPermission)
				{
					IAuthData auth = Controller.MessageBox.ShowCheckPermission(Permission.CAN_RECALCULATE_AND_X_REPORT, false);
					if (auth == null)
					{
						if (OpenCafeSessionOnAuthScenario.CanLeaveCafeSessionOpenScreen())
						{
							Controller.ViewManager.NavigateBackSafe();
						}
						return false;
					}
					model.AuthReportUser = auth.User;
				}
				else
				{
					model.AuthReportUser = CurrentUser;
				}
				if (!controller.CheckCashRegisterTime())
				{
					return false;
				}
				InitXReport();
				if (IndependentCafeSession)
				{
					return controller.PrintXReport();
				}
				else
				{
					// The && skips printing when the fiscal session fails to open.
					return controller.OpenFiscalRegisterSession() && controller.PrintXReport();
				}
			}

			/// <summary>
			/// Only virtual registers get markup built on the server. For other registers,
			/// XReportMarkup is not changed here.
			/// </summary>
			private void InitXReport()
			{
				if (!model.IsCashRegisterVirtual)
				{
					return;
				}
				model.XReportMarkup = Services.Reports.GetAndExecuteXReport(false, controller.CashRegister).GetMarkup();
			}
		}

		/// <summary>
		/// Implemented by steps that need the opened session; the forward handler calls it on each
		/// such step once the session is open.
		/// </summary>
		private interface IOpenCafeSessionStepBase
		{
			void OnSessionOpened(ICafeSession cafeSession);
		}
	}
}
