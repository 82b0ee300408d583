/*
 * Shows waiters' debts and settles them through cash pay-in or pay-out operations. A debt can be
 * settled by clicking it, or by rolling the waiter's authorization card and confirming. Both paths
 * end in PayInOnWaiter, which picks a cafe session, shows a popup shaped by the waiter debt
 * settings, and applies the entered sum to the debt. The card subscription is kept in a field
 * because PayInOnWaiter drops it while the popup is open and creates a new one afterwards.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class WaiterDebtController : Controller
    {
        [NotNull] private readonly IWaiterDebtModel model;
        [NotNull] private readonly IInputObservable inputEvents;

        [CanBeNull] private IDisposable cardRolledSubcription;

        public WaiterDebtController([NotNull] IWaiterDebtModel model, [NotNull] IInputObservable inputEvents)
        {
            if (inputEvents == null)
                throw new ArgumentNullException("inputEvents");

            this.model = model;
            this.inputEvents = inputEvents;
            Events.DebtClick += Events_DebtClick;
            Events.UpdateDebtsClick += Events_UpdateDebtsClick;
            cardRolledSubcription = this.inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "auth", 100);
        }

        private void Events_UpdateDebtsClick(object sender, System.Windows.RoutedEventArgs e)
        {
            model.Update();
        }

        private void Events_DebtClick(object sender, ModelEventArgs<IWaiterDebtItemModel> e)
        {
            PayInOnWaiter(e.Model.Waiter, e.Model.CashRegister, e.Model.Debt);
        }

        /// <summary>
        /// exactSum is the signed debt. A positive value means the waiter owes money and is settled
        /// by a pay-in; zero or a negative value counts as an overpayment and is settled by a
        /// pay-out.
        /// </summary>
        private void PayInOnWaiter(IUser waiter, ICashRegister cashRegister, decimal exactSum)
        {
            // Only debts on a local cash register are settled here. For a remote register, the
            // point of sale name is shown and nothing changes.
            if (!cashRegister.IsLocal())
            {
                MessageBox.ShowInfo(
                    string.Format(
                        WaiterDebtLocalResources.DebtRemoteCashRegisterFormat,
                        Services.CashRegister.TryGetPointOfSaleByCashRegister(cashRegister)?.Name));
                return;
            }

            var isDebt = exactSum > 0.0m;
            var exactAbsSum = Math.Abs(exactSum);

            var commentRequired = isDebt
                ? string.Format(WaiterDebtLocalResources.DebtSumFormat, exactAbsSum.MoneyToString())
                : string.Format(WaiterDebtLocalResources.OverpaymentSumFormat, exactAbsSum.MoneyToString());


            ICafeSession cafeSession = Services.CafeSessions[cashRegister];
            // If the debt's register has no session, the user picks among local registers with an
            // open cafe session. Cancelling that choice ends the method before the card
            // subscription is touched.
            if (cafeSession == null)
            {
                var cashRegisters = Services.LocalDevices.CashRegisters.Where(cr => Services.CafeSessions.IsCafeSessionOpen(cr)).ToList();

                var chosenCashRegister = ViewManager.ChooseCashRegister(cashRegisters, true);
                if (chosenCashRegister == null)
                    return;

                cafeSession = Services.CafeSessions[chosenCashRegister];
            }

            // Card rolling is switched off while the popup is open, so a card rolled there does
            // not start a second settlement.
            cardRolledSubcription.Dispose();

            // Two settings select one of four popups. IsExactSumAllowed pre-fills the absolute
            // debt and the explanatory text; otherwise the sum starts at 0 with no text.
            // IsGreaterThanDebtSumAllowed drops the limit; otherwise the sum is capped at the
            // absolute debt. For example, with a debt of 150 and both settings off, the popup
            // starts empty and accepts at most 150.
            var actualSum = Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsExactSumAllowed
                ? (Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsGreaterThanDebtSumAllowed
                    ? ViewManager.ShowPayInOutPopup(isDebt ? model.PayInType : model.PayOutType, cafeSession, waiter, needCounteragentApprove: false,
                        isWaiterDebt: true, exactSum: exactAbsSum, infoText: commentRequired) // без максимальной суммы
                    : ViewManager.ShowPayInOutPopup(isDebt ? model.PayInType : model.PayOutType, cafeSession, waiter, needCounteragentApprove: false,
                        isWaiterDebt: true, exactSum: exactAbsSum, infoText: commentRequired, limitSum: exactAbsSum) /* с максимальной суммой, как есть в долге */)
                : (Services.Config.CafeSetup.Instance.WaiterDebtSettings.IsGreaterThanDebtSumAllowed
                    ? ViewManager.ShowPayInOutPopup(isDebt ? model.PayInType : model.PayOutType, cafeSession, waiter, needCounteragentApprove: false,
                        isWaiterDebt: true, exactSum: 0, infoText: null) // полностью свободная операция, без суммы
                    : ViewManager.ShowPayInOutPopup(isDebt ? model.PayInType : model.PayOutType, cafeSession, waiter, needCounteragentApprove: false,
                        isWaiterDebt: true, exactSum: 0, infoText: null, limitSum: exactAbsSum) /* с максимальной суммой, как есть в долге */);

            if (actualSum.HasValue == true)
            {
                // The entered sum is applied against the sign of the debt. A debt of 150 settled
                // with 100 gives -100, and an overpayment of -40 settled with 40 gives +40. The
                // change goes to the debt's own register even when the session came from another
                // one.
                decimal correctionSum = isDebt ? -actualSum.Value : actualSum.Value;

                if (Services.PayInOut.ChangeWaitersDebt(waiter, cashRegister, correctionSum))
                {
                    Log.InfoFormat("Waiters {0} debt changed on cash register {1}. Delta is {2}.", waiter, cashRegister, correctionSum);
                }
                else
                {
                    Log.WarnFormat("Waiters {0} debt wasn't changed.", waiter);
                }
            }

            model.Update();
            cardRolledSubcription = this.inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "auth", 100);
        }

        private void OnCardRolledEvent(object sender, CardRolledEventArgs arg)
        {
            var authCard = arg.CardInfo as AuthCard;
            if (authCard == null)
                return;

            // Any authorization card is marked handled, even when the waiter has no debt or the
            // register is remote.
            arg.Handled = true;
            var debtItem = model.Debts.FirstOrDefault(wd => wd.Waiter == authCard.User);
            if (debtItem == null)
            {
                MessageBox.ShowInfo(string.Format(WaiterDebtLocalResources.NoDedtOnWaiterInfoFormat, authCard.User.Name));
                return;
            }

            if (debtItem.CashRegister.IsLocal() == false)
            {
                MessageBox.ShowInfo(
                    string.Format(
                        WaiterDebtLocalResources.PayOutDebtRemoteCashRegisterFormat,
                        debtItem.Waiter.Name,
                        debtItem.CashRegister.Name,
                        Math.Abs(debtItem.Debt).MoneyToString(),
                        string.Format(
                            WaiterDebtLocalResources.DebtRemoteCashRegisterFormat,
                            Services.CashRegister.TryGetPointOfSaleByCashRegister(debtItem.CashRegister)?.Name
                            )
                        )
                    );
                return;
            }

            // The confirmation follows the same sign rule as PayInOnWaiter: a positive debt asks
            // about a pay-in, anything else about a pay-out.
            if (MessageBox.ShowYesNo(
                string.Format(
                    debtItem.Debt > 0m ? WaiterDebtLocalResources.PayInOnWaiterYesNoFormat : WaiterDebtLocalResources.PayOutOnWaiterYesNoFormat,
                    debtItem.Waiter.Name,
                    debtItem.CashRegister.Name,
                    Math.Abs(debtItem.Debt).MoneyToString()),
                CommonUILocalResources.Information))
            {
                // The settlement is queued on the UI dispatcher instead of running inside this
                // handler, because PayInOnWaiter disposes the subscription that delivered this
                // event.
                UiDispatcher.ExecuteAsync(() => this.PayInOnWaiter(debtItem.Waiter, debtItem.CashRegister, debtItem.Debt));
            }
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            cardRolledSubcription?.Dispose();
        }
    }
}
