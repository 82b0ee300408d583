/*
 * Runs cash pay-ins and pay-outs at a register. The session-based entry filters the pay-in/out
 * types for one direction, lets the user pick a type and, if needed, a counteragent, then opens
 * the pay-in/out popup. For the courier-change waiter-debt type it also adjusts the waiter's debt
 * afterwards. The model-based entry checks the entered sum, limits, comment, permission and
 * counteragent confirmation, picks a mapped cash drawer when mapping is on, then posts under a
 * progress bar. Posting failures surface as BrarovoException, which that entry shows as an error
 * and turns into a false result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.Helpers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
	public sealed class PayInOutOperationsController : OperationsController, IPayInOutOperationsController
	{
		public void MakePayIn(ICafeSession cafeSession)
		{
			PayInOutOperationsController.MakePayInOrOut(cafeSession, true);
		}

		public void MakePayOut(ICafeSession cafeSession)
		{
			PayInOutOperationsController.MakePayInOrOut(cafeSession, false);
		}

		private static void MakePayInOrOut(ICafeSession cafeSession, bool isPayIn)
		{
			if (cafeSession == null)
			{
				throw new ArgumentNullException("cafeSession");
			}
			// Keeps only non-deleted, non-hidden types whose direction matches isPayIn, and drops
			// the configured waiter-debt pay-in/out types unless they are the courier-change type.
			List<IPayInOutType> list =
				(from type in Services.ServerEntities.GetAllNotDeleted<IPayInOutType>()
				where isPayIn == (type.Type == TransactionType.PAYIN) && !type.IsHidden
				    && !PayInOutOperationsController.IsHiddenWaiterDebtType(type)
				select type).ToList<IPayInOutType>();
			if (list.Count == 0)
			{
				MessageBox.ShowError(
					isPayIn
						? PayInOutLocalResources.NoPayInTypes
						: PayInOutLocalResources.NoPayOutTypes, null);
				return;
			}
			// A single candidate is used without asking; otherwise names are sorted
			// case-sensitively by the current UI culture, and a cancelled chooser yields null,
			// which ends the operation.
			IPayInOutType payInOutType = (list.Count == 1) ? list[0] : ViewManager.ShowChooserPopup<IPayInOutType>(
				list.OrderBy(item => item.Name, StringComparer.Create(CultureInfo.CurrentUICulture, false)),
				CommonLocalResources.ChoosePayInOutType).GetValueOrDefault();
			if (payInOutType == null)
			{
				return;
			}
			UserSelectionResult userSelectionResult = null;
			// A counteragent is searched for only when the type requires one; a null search result
			// means the user cancelled, so nothing is opened.
			if (payInOutType.CounteragentType != CounteragentType.NONE)
			{
				string popupTitle = PayInOutOperationsController.GetPopupTitle(payInOutType.Type,
					payInOutType.UserType);
				userSelectionResult =
					Controllers.GetUserOperation().SearchUser(payInOutType.UserType, popupTitle, null);
				if (userSelectionResult == null)
				{
					return;
				}
			}
			IUser user = (userSelectionResult != null) ? userSelectionResult.User : null;
			// True when the chosen user forbids operations without a card but was not picked by
			// rolling a card, so the popup can account for that.
			bool wasSearchedWithoutCardOnly = user != null && user.DontAllowOperationsWithoutCard &&
			                                  !userSelectionResult.SelectedByCardRolling;
			bool waiterDebtType = payInOutType.In(Services.Config
				.CafeSetup.Instance.WaiterDebtSettings.PayOutForCourierChange);
			decimal? enteredSum = ViewManager.ShowPayInOutPopup(payInOutType, cafeSession, user,
				wasSearchedWithoutCardOnly, waiterDebtType, decimal.Zero, null, null);
			// The debt change runs only for the courier-change type, after a sum was entered and a
			// user was chosen; a false result from ChangeWaitersDebt shows an error.
			if (waiterDebtType && enteredSum != null && userSelectionResult != null &&
			    !Services.PayInOut.ChangeWaitersDebt(userSelectionResult.User, cafeSession.CashRegister, enteredSum.Value))
			{
				MessageBox.ShowError(CashServerLocalResources.PayOutForCourierChangeError, null);
			}
		}

		/// <summary>
		/// Hides the configured waiter-debt pay-in and pay-out types from the chooser, except when
		/// a type is also the courier-change type, which stays visible.
		/// </summary>
		private static bool IsHiddenWaiterDebtType(IPayInOutType payInOutType)
		{
			return payInOutType != Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayOutForCourierChange &&
			       payInOutType.In(Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayInType,
				       Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayOutType);
		}

		/// <summary>
		/// Returns true only when the operation was posted; a failed check, a cancelled drawer
		/// choice or a caught BrarovoException all give false.
		/// </summary>
		public bool MakePayInOrOut(IPayInOutModel payInOutModel, bool isWaiterDebt, decimal? limitSum)
		{
			if (!PayInOutOperationsController.CheckAndFillPayInOutPrerequisites(payInOutModel, limitSum))
			{
				return false;
			}
			ICashDrawer externalCashDrawer = null;
			// With drawer mapping on, the user must pick one of the drawers linked to this
			// register and the authorised user; a null pick cancels.
			if (Services.CashDrawers.UseCashDrawersMapping)
			{
				List<ICashDrawerHolder> linkedCashDrawers =
					Services.CashDrawers.GetLinkedCashDrawers(payInOutModel.Session.CashRegister,
						payInOutModel.Auth.User);
				ICashDrawerHolder cashDrawerHolder =
					ViewManager.ChooseCashDrawer(linkedCashDrawers, payInOutModel.Session.CashRegister);
				if (cashDrawerHolder == null)
				{
					return false;
				}
				externalCashDrawer = cashDrawerHolder.CashDrawer;
			}
			// The active session's last user is recorded as the cashier, separate from the user
			// who authorised the operation.
			IUser lastUser = ModelFactory.ActiveSession.LastUser;
			try
			{
				PayInOutOperationsController.MakePayInOrOut(payInOutModel.PayInOutType, payInOutModel.Session,
					payInOutModel.Auth, payInOutModel.Counteragent,
					payInOutModel.MoneyNumpadState.DecimalValue, payInOutModel.Comment, externalCashDrawer,
					isWaiterDebt, lastUser, payInOutModel.OperationProcessText);
				return true;
			}
			catch (BrarovoException ex)
			{
				MessageBox.ShowError(ex.Message, null);
			}
			return false;
		}

		/// <summary>
		/// Each failed check shows its own message and returns false. On success the model's Auth
		/// has been filled, and the posting step relies on it.
		/// </summary>
		private static bool CheckAndFillPayInOutPrerequisites(IPayInOutModel payInOutModel, decimal? limitSum)
		{
			decimal decimalValue = payInOutModel.MoneyNumpadState.DecimalValue;
			// A zero or negative sum is allowed only when the sum is to be set by the processor.
			if (decimalValue <= decimal.Zero && !payInOutModel.SetSumFromProcessor)
			{
				MessageBox.ShowOk(PayInOutLocalResources.PleaseInputSum, PayInOutLocalResources.PayInOrOut,
					false, null, null);
				return false;
			}
			// Rejects any sum that changes when rounded to the currency's smallest denomination.
			if (decimalValue != CurrencyHelper.CurrencySpecificMoneyRound(decimalValue, false))
			{
				MessageBox.ShowOk(CommonUILocalResources.MinimumDenominationViolation,
					CommonUILocalResources.Attention, false, null, null);
				return false;
			}
			decimal? typeLimit = payInOutModel.PayInOutType.Limit;
			// A type limit of zero or less counts as no limit.
			decimal? positiveTypeLimit = (typeLimit != null && typeLimit.GetValueOrDefault() > decimal.Zero)
				? new decimal?(payInOutModel.PayInOutType.Limit.Value)
				: null;
			decimal? cap;
			// With both limits present the smaller applies; otherwise whichever one exists does.
			// Example: a type limit of 500 and a limitSum of 300 give a cap of 300, so 350 is
			// refused.
			if (positiveTypeLimit == null || limitSum == null)
			{
				cap = positiveTypeLimit ?? limitSum;
			}
			else
			{
				cap = new decimal?(Math.Min(positiveTypeLimit.Value, limitSum.Value));
			}
			if (cap != null && decimalValue > cap.GetValueOrDefault())
			{
				MessageBox.ShowOk(
					string.Format(PayInOutLocalResources.PleaseInputSumThatSatisfiesToLimit,
						CurrencyHelper.MoneyToString(cap.Value)), PayInOutLocalResources.PayInOrOut, false, null,
					null);
				return false;
			}
			if (payInOutModel.RequireComment && String.IsNullOrWhiteSpace(payInOutModel.Comment))
			{
				MessageBox.ShowOk(PayInOutLocalResources.ThisPayInOutTypeRequiresComment,
					PayInOutLocalResources.PayInOrOut, false, null, null);
				return false;
			}

			// Asks for the pay-in/out permission; a null result means it was refused or cancelled.
			payInOutModel.Auth = MessageBox.ShowCheckPermission(Permission.CAN_AUTH_PAY_IN_OUT, true, false, null);
			if (payInOutModel.Auth == null)
			{
				return false;
			}
			// When the model needs counteragent approval, that counteragent must confirm by
			// roll-up; a null result cancels.
			if (payInOutModel.NeedCounteragentApprove &&
			    MessageBox.ShowRollUpForAllowedUser(payInOutModel.Counteragent, CommonUILocalResources.Confirm,
				    CommonUILocalResources.RollUpForAllowedCounteragent, payInOutModel.Counteragent.Name) == null)
			{
				return false;
			}
			return true;
		}

		private static void MakePayInOrOut(IPayInOutType type, ICafeSession session, IAuthData authData,
			IUser counteragent, decimal sum, string comment, ICashDrawer externalCashDrawer, bool isWaiterDebt,
			IUser cashier, string operationProcessText)
		{
			// Runs the posting under a progress bar whose text the posting step can change through
			// the passed callback.
			ViewManager.ExecuteWithProgressBar(
				delegate(Action<string> changeProgressBarMessage)
				{
					PayInOutOperationsController.MakePayInOrOutImpl(type, session, authData, counteragent, sum,
						comment, externalCashDrawer, isWaiterDebt, cashier, changeProgressBarMessage);
				}, operationProcessText, false);
		}

		private static void MakePayInOrOutImpl(IPayInOutType type, ICafeSession session, IAuthData authData,
			IUser counteragent, decimal sum, string comment, ICashDrawer externalCashDrawer, bool isWaiterDebt,
			IUser cashier, Action<string> changeProgressBarMessage)
		{
			// Available cash is checked only for fiscal pay-outs, on the positive sum before it is
			// negated below.
			if (type.IsFiscalPayOut)
			{
				if (Services.CashDrawers.UseCashDrawersMapping)
				{
					decimal? payoutSum = sum;
					// With mapping, the session's cash total for the chosen drawer is used, or the
					// total for a null drawer id when none was chosen; the check fails only when
					// both values exist and the sum is larger.
					decimal? cashTransactionSum = session.GetCashTransactionSum(externalCashDrawer == null
						? null
						: new Guid?(externalCashDrawer.Id));
					if ((payoutSum.GetValueOrDefault() > cashTransactionSum.GetValueOrDefault()) &&
					    (payoutSum != null && cashTransactionSum != null))
					{
						throw new BrarovoException(PayInOutLocalResources.CashDrawerHasNotEnoughCash);
					}
				}
				else if (sum > session.GetCash())
				{
					throw new BrarovoException(PayInOutLocalResources.CashRegisterHasNotEnoughCash);
				}
			}
			// Anything other than a pay-in is posted as a negative amount, so a pay-out of 100 is
			// sent as -100.
			if (type.Type != TransactionType.PAYIN)
			{
				sum = -sum;
			}
			UserActionEventType userActionTypeByTransactionType =
				Services.PayInOut.GetUserActionTypeByTransactionType(type.Type);
			// Builds the long-running operation record as PayIn or PayOut, tagged with the
			// session, the register and the register's agent.
			ILongRunningOperationBuilder longRunningOperationBuilder =
				Services.LongRunningOperationsHelper.CreateBuilder(
					(type.Type == TransactionType.PAYIN)
						? Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayIn
						: Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType.PayOut, new Guid?(session.Id), null,
					new Guid?(session.CashRegister.Id), session.CashRegister.AgentId, null);
			AgentPostResult agentPostResult =
				session.ProcessPayInOrOut(longRunningOperationBuilder, DateTime.Now,
					userActionTypeByTransactionType, counteragent, sum, comment, cashier, authData, session, type,
					externalCashDrawer, isWaiterDebt, ViewManager.CallerDeterminator, changeProgressBarMessage,
					null, null, true);
			// A null result counts as success; only an explicit failure is rethrown with the
			// agent's message.
			if (agentPostResult != null && !agentPostResult.Success)
			{
				throw new BrarovoException(agentPostResult.Message);
			}
		}

		/// <summary>
		/// Picks the counteragent search title by direction and counteragent type; user types other
		/// than employee, client or supplier throw.
		/// </summary>
		private static string GetPopupTitle(TransactionType type, UserType counteragentType)
		{
			if (type != TransactionType.PAYIN)
			{
				switch (counteragentType)
				{
				case UserType.EMPLOYEE:
					return PayInOutLocalResources.ChooseEmployeeForPayOut;
				case UserType.CLIENT:
					return PayInOutLocalResources.ChooseGuestForPayOut;
				case UserType.SUPPLIER:
					return PayInOutLocalResources.ChooseSupplierForPayOut;
				default:
					throw new ArgumentOutOfRangeException("counteragentType");
				}
			}
			switch (counteragentType)
			{
			case UserType.EMPLOYEE:
				return PayInOutLocalResources.ChooseEmployeeForPayIn;
			case UserType.CLIENT:
				return PayInOutLocalResources.ChooseGuestForPayIn;
			case UserType.SUPPLIER:
				return PayInOutLocalResources.ChooseSupplierForPayIn;
			default:
				throw new ArgumentOutOfRangeException("counteragentType");
			}
		}
	}
}
