/*
 * Logs a user in by PIN, card or key through the user service and then runs shared post-login
 * checks and chooses a start page. Each login method passes the service's error string, null on
 * success, to LoginResultHandler. The handler rejects the login if the current group has no
 * default table, auth failed, or diagnostics forbid use. Otherwise it reports success, refreshes
 * waiters, checks the encashment sum and navigates by the stored start page. A start page tied to
 * a cash register without an open session is reset and saved. A true result lets the caller
 * continue to its normal page.
 */
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Data;
using System;
using System.Linq;

namespace IxteMex.Controllers
{
	internal sealed class LoginOperationsController : OperationsController, ILoginOperationsController
	{
		public bool TryLoginByPin(String pin, Action<String, Boolean> setErrorText, Action<String, Boolean> setSuccessText)
		{
			String error = Services.Users.AuthByPin(pin);
			return LoginResultHandler(error, setErrorText, setSuccessText, false);
		}

		public Boolean LoginByCard(IUser user, Action<String, Boolean> setErrorText, Action<String, Boolean> setSuccessText)
		{
			String error = Services.Users.AuthByCard(user);
			return LoginResultHandler(error, setErrorText, setSuccessText);
		}

		public Boolean LoginByKey(IUser user, Action<String, Boolean> setErrorText, Action<String, Boolean> setSuccessText)
		{
			String error = Services.Users.AuthByKey(user);
			return LoginResultHandler(error, setErrorText, setSuccessText);
		}

		public void Logout()
		{
			Services.Users.Logout();
		}

		private static Boolean LoginResultHandler(String error, Action<String, Boolean> setErrorText, Action<String, Boolean> setSuccessText, Boolean showAuthError = true)
		{
			// The group check comes before the auth error is looked at, so a missing default table
			// is reported even when auth also failed.
			if (Services.Config.Group.Current.DefaultTable == null)
			{
				ActionNullSafeSetText(setErrorText, CommonLocalResources.GroupNotDefine, true);
				return false;
			}

			if (error != null)
			{
				// On a card or key auth failure the returned error string is shown. A PIN is checked
				// on every typed digit, so its error text is cleared and the digits stay.
				ActionNullSafeSetText(setErrorText, showAuthError ? error : String.Empty, showAuthError);
				return false;
			}

			String message;
			if (!Services.Diagnostics.CanUseApplication(out message))
			{
				ActionNullSafeSetText(setErrorText, message, true);
				return false;
			}

			// Success text is set before navigation, so it stays shown even when a later branch
			// navigates elsewhere and returns false.
			ActionNullSafeSetText(setSuccessText, LoginPageLocalResources.AuthenticationOk, true);

			// Обновляем официантов из кэша, чтобы все официанты были актуальными, если касса работает продолжительное время
			ModelFactory.UpdateAllWaiters();

			Services.PaymentActions.CheckEncashmentSumReached(ViewManager.CallerDeterminator);

			// For the Z-report and attendance pages, false means the page was opened here. True
			// means no open session matched, so the start page was cleared and login goes on
			// normally.
			switch (Services.CashServer.ServerInfo.StartPage)
			{
				case TerminalStartPage.CloseSessionZReport:
					if (!TryNavigateTo(TerminalStartPage.CloseSessionZReport))
						return false;
					break;
				case TerminalStartPage.EmployeeAttendances:
					if (!TryNavigateTo(TerminalStartPage.EmployeeAttendances))
						return false;
					break;
				default:
					// A user without a personal session is sent to their personal page first, so
					// the CloseSessionReports start page is only reached once that session exists.
					if (CurrentUser != null && !Services.Users.HasPersonalSession(CurrentUser))
					{
						ViewManager.NavigateToUserPersonalPage(CurrentUser, true);
						return false;
					}
					if (Services.CashServer.ServerInfo.StartPage == TerminalStartPage.CloseSessionReports
						&& !TryNavigateTo(TerminalStartPage.CloseSessionReports))
						return false;
					break;
			}
			return true;
		}

		/// <summary>
		/// Returns false after navigating. With no matching register it resets the start page and
		/// register id and saves them, so the next login skips this page, and returns true.
		/// </summary>
		private static Boolean TryNavigateTo(TerminalStartPage terminalStartPage)
		{
			ICashRegister cashRegister = GetActiveCashRegister();
			if (cashRegister == null)
			{
				Services.CashServer.ServerInfo.StartPage = default;
				Services.CashServer.ServerInfo.StartPageCashRegisterId = Guid.Empty;
				Services.CashServer.SaveServerInfo();
				return true;
			}

			// A value outside these three cases navigates nowhere but still returns false.
			switch (terminalStartPage)
			{
				case TerminalStartPage.CloseSessionReports:
					ViewManager.NavigateToCafeSessionStepReports(cashRegister);
					break;
				case TerminalStartPage.CloseSessionZReport:
					ViewManager.NavigateToCafeSessionCloseZReport(cashRegister);
					break;
				case TerminalStartPage.EmployeeAttendances:
					ViewManager.NavigateToCafeSessionStepCloseEmployeeAttendances(cashRegister);
					break;
			}
			return false;
		}

		private static ICashRegister GetActiveCashRegister()
		{
			// Takes the first local register whose Id equals the saved start page register id and
			// whose cafe session exists and is not closed, or null when none does.
			return Services.LocalDevices.CashRegisters.FirstOrDefault(cs =>
				cs.Id == Services.CashServer.ServerInfo.StartPageCashRegisterId
				&& Services.CafeSessions[cs] != null
				&& !Services.CafeSessions[cs].IsClosed);
		}

		/// <summary>
		/// Callbacks are optional and a null one is skipped. The bool goes through as the
		/// callback's second argument.
		/// </summary>
		private static void ActionNullSafeSetText(Action<String, Boolean> setText, String text, Boolean reset)
		{
			if (setText != null)
				setText(text, reset);
		}
	}
}
