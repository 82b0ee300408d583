using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

// ReSharper disable ArrangeAccessorOwnerBody

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер операций пересчета денег
	/// </summary>
	internal sealed class RecalculateController : Controller, IReculculateController
	{
		#region Implementation of IReculculateController

		/// <summary>
		/// Открыть касcу
		/// </summary>
		/// <param name="cafeSession">Кафе-смену</param>
		public void OpenCashDrawer(ICafeSession cafeSession)
		{
			// A null holder makes the register open its default drawer.
			OpenCashDrawer(cafeSession, null);
		}

		/// <summary>
		/// Открыть кассу
		/// </summary>
		/// <param name="cafeSession">Кафе-смена</param>
		/// <param name="cashDrawerHolder">Носитель ящика</param>
		public void OpenCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder)
		{
			// Only the session is checked. A null holder is allowed and means the default drawer.
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			ViewManager.ExecuteWithProgressBar(changeProgressBarMessage =>
				cafeSession.CashRegister.OpenDrawer(cashDrawerHolder == null ? null : cashDrawerHolder.CashDrawer,
					true, changeProgressBarMessage),
				CloseCafeSessionLocalResources.ProcessOpenCashDrawer);
		}

		/// <summary>
		/// Первоначальный пересчет денег
		/// </summary>
		/// <param name="enteredSum">Введенная сумма кассы</param>
		/// <param name="cafeSession">Кафе-смена</param>
		/// <param name="user">Пользователь, создавший пересчет</param>
		/// <returns>Результат пересчета: успешно завершен, <c>true</c>; результат не подтверждён (Сумма введенная пользователем и сумма в базе отличаются),
		/// <c>false</c>. В случае, если результат был не подтвержден (Сумма введенная пользователем и сумма в базе отличаются) 
		/// возвращается информация о незавершенном пересчете</returns>
		public Pair<bool, IUncompleteRecalculateInfo> FirstRecalculate(decimal enteredSum, ICafeSession cafeSession, IUser user)
		{
			return FirstRecalculate(enteredSum, cafeSession, null, user);
		}

        /// <summary>
        /// Первоначальный пересчет денег
        /// </summary>
        /// <param name="enteredSum">Введенная сумма кассы</param>
        /// <param name="cashDrawerHolder">Носитель ящика</param>
        /// <param name="cafeSession">Кафе-смена</param>
        /// <param name="user">Пользователь, создавший пересчет</param>
        /// <returns>Результат пересчета: успешно завершен, <c>true</c>; результат не подтверждён (Сумма введенная пользователем и сумма в базе отличаются),
        /// <c>false</c>. В случае, если результат был не подтвержден (Сумма введенная пользователем и сумма в базе отличаются) 
        /// возвращается информация о незавершенном пересчете</returns>
        public Pair<bool, IUncompleteRecalculateInfo> FirstRecalculate(decimal enteredSum, ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser user)
		{
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			// An amount finer than the smallest coin is rejected before any recalculation record
			// is created, and the result carries no info.
			if (!CheckCurrencySpecificMoney(enteredSum)) return new Pair<bool, IUncompleteRecalculateInfo>(false, null);
			return ViewManager.ExecuteWithProgressBar(() => FirstRecalculateProcess(enteredSum, cafeSession, cashDrawerHolder, user),
				CloseCafeSessionLocalResources.ProcessRecalculating);
		}

		/// <summary>
		/// Second step after FirstRecalculate returned false. It stores the recalculation signed by
		/// both the first and the current user.
		/// </summary>
		public bool FinalizeRecalculate(decimal enteredSum, ICafeSession cafeSession, IUser user, IUncompleteRecalculateInfo uncompleteRecalc)
		{
			return FinalizeRecalculate(enteredSum, cafeSession, null, user, uncompleteRecalc);
		}

		public bool FinalizeRecalculate(
			decimal enteredSum, ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, 
			IUser user, IUncompleteRecalculateInfo uncompleteRecalc)
		{
			if (cafeSession == null) throw new ArgumentNullException("cafeSession");
			if (!CheckCurrencySpecificMoney(enteredSum)) return false;
			ViewManager.ExecuteWithProgressBar(changeProgressBarMessage =>
				FinalizeRecalculateProcess(enteredSum, cafeSession, cashDrawerHolder, user, uncompleteRecalc, 
                    ViewManager.CallerDeterminator, changeProgressBarMessage),
				CloseCafeSessionLocalResources.ProcessRecalculating);
			// Returns true whenever the amount passes the denomination check. A mismatch is
			// reported in a message, not through the return value.
			return true;
		}
		#endregion

		/// <summary>
		/// Проверяет масштаб введённой в пересчёт суммы.
		/// Если масштаб больше допустимого, выводит сообщение пользователю.
		/// </summary>
		/// <param name="enteredSum">Введённая сумма</param>
		/// <returns>True, если масштаб введённой суммы соответствует требованиям.</returns>
		private static bool CheckCurrencySpecificMoney(decimal enteredSum)
		{
			// The sum is valid when rounding to the currency's smallest unit leaves it unchanged.
			// For example, 10.50 passes, while 10.505 fails with a two-decimal unit.
			if (enteredSum == CurrencyHelper.CurrencySpecificMoneyRound(enteredSum))
				return true;
			UiDispatcher.Execute(
				() => MessageBox.ShowOk(CommonUILocalResources.MinimumDenominationViolation, CommonUILocalResources.Attention));
			return false;
		}


        private static Pair<bool, IUncompleteRecalculateInfo> FirstRecalculateProcess(decimal enteredSum, 
            ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser user)
        {
            // With a holder, the book amount is computed for that drawer. Without one, the whole
            // session's cash is used.
            var cashDrawerSum = cashDrawerHolder == null ? cafeSession.GetCash() : cafeSession.GetCalculatedBookCash(cashDrawerHolder);
            // The pending record is created even when the count matches, and is returned in both
            // cases.
            IUncompleteRecalculateInfo uncompleteRecalc = cafeSession.CreateUncompleteRecalculation(user, enteredSum);
            decimal diff = enteredSum - cashDrawerSum;
            // A difference under 0.1 counts as a match. For example, a count of 100.05 against a
            // book amount of 100.00 passes without a warning.
            if (Math.Abs(diff) < 0.1M)
                return new Pair<bool, IUncompleteRecalculateInfo>(true, uncompleteRecalc);
            UiDispatcher.Execute(() => MessageBox.ShowOk(diff > 0 ? CloseCafeSessionLocalResources.RecalculateMore : CloseCafeSessionLocalResources.RecalculateLess, CommonUILocalResources.Warning));
            // Raised only when the first count misses, so the caller can require the finalize
            // step.
            Services.FrontEvents.FireDemandBalanceCheckFailed(cafeSession, user, diff);
            return new Pair<bool, IUncompleteRecalculateInfo>(false, uncompleteRecalc);
        }

        private static void FinalizeRecalculateProcess(decimal enteredSum, ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser user,
            IUncompleteRecalculateInfo uncompleteRecalc, CallerDeterminator determinator, Action<string> changeProgressBarMessage)
        {
            if (uncompleteRecalc == null) throw new ArgumentNullException("uncompleteRecalc");
            // The difference is measured again against the current book amount, which may have
            // changed since the first count.
            var cashDrawerSum = cashDrawerHolder == null ? cafeSession.GetCash() : cafeSession.GetCalculatedBookCash(cashDrawerHolder);
            var diff = enteredSum - cashDrawerSum;
            IAuthData authData = Services.DataFactory.CreateAuthData(user);
            // The first counter's auth comes first and the finalizing user's second. The stored
            // recalculation keeps both the first entered rest and this sum.
            cafeSession.AddRecalculation(uncompleteRecalc.EnteredCashRest, enteredSum, user,
                new List<IAuthData> {Services.DataFactory.CreateAuthData(uncompleteRecalc.User), authData}, cashDrawerHolder, determinator, changeProgressBarMessage);
            string message = CloseCafeSessionLocalResources.RecalculateResult;
            // Three bands: exact, under 0.1 (close) and otherwise. The balance event is raised
            // only in the last band.
            if (diff == 0)
                message += CloseCafeSessionLocalResources.RecalculateResultExact;
            else if (Math.Abs(diff) < 0.1M)
                message += CloseCafeSessionLocalResources.RecalculateResultClose;
            else
            {
                message +=
                    string.Format(
                        diff < 0 ? CloseCafeSessionLocalResources.RecalculateResultLess : CloseCafeSessionLocalResources.RecalculateResultMore,
                        CurrencyHelper.MoneyToString(Math.Abs(diff)));
                Services.FrontEvents.FireDemandBalanceCheckFailed(cafeSession, user, diff);
            }
            UiDispatcher.Execute(() => MessageBox.ShowOk(message, CashPageLocalResources.RecalculateResult));
        }
	}
}
