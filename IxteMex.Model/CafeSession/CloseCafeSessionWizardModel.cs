/*
 * Holds the state of the wizard that closes a cafe session. At construction it reads the waiter
 * debt items from the pay-in/out service and splits their amounts into positive and negative
 * totals. From these it builds a localized summary message and decides, under the debt setting,
 * whether closing is allowed. It also creates two money input pads and one close-info model per
 * user with a personal session. After that it exposes bindable flags for the reports and
 * encashment steps, the Z report markup, the cash drawer holder, waiter names and tape printing,
 * which callers set through public setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.CafeSession
{
    internal sealed class CloseCafeSessionWizardModel : CafeSessionWizardModel, ICloseCafeSessionWizardModel
    {
        /// <summary>
        /// Going back and cancelling on the reports step are allowed by default (true); the other
        /// bool flags registered here default to false.
        /// </summary>
        public static readonly DependencyProperty CanGoBackOnReportsProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.CanGoBackOnReports, true);

        public static readonly DependencyProperty CanCancelOnReportsProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.CanCancelOnReports, true);

        public static readonly DependencyProperty CanCancelOnEncashmentProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.CanCancelOnEncashment);

        public static readonly DependencyProperty ZReportMarkupProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<XElement>(o => o.ZReportMarkup);

        public static readonly DependencyProperty IsToShutdownProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.IsToShutdown);

        public static readonly DependencyProperty CanGoBackOnEncashmentProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.CanGoBackOnEncashment);

        public static readonly DependencyProperty CashDrawerHolderProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<ICashDrawerHolder>(o => o.CashDrawerHolder, (ICashDrawerHolder)null);

        public static readonly DependencyProperty WaiterNamesProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<string>(o => o.WaiterNames, (string)null);

        public static readonly DependencyProperty PrintCashRegisterTapeProperty =
            DependencyPropertyHelper<CloseCafeSessionWizardModel>.Register<bool>(o => o.PrintCashRegisterTape);

        public CloseCafeSessionWizardModel(ICafeSessionSettings cafeSessionSettings, ICashRegister cashRegister) : base(cafeSessionSettings)
        {
            if (cafeSessionSettings == null)
                throw new ArgumentNullException(nameof(cafeSessionSettings));
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));

            // Both pads are capped at CurrencyHelper.MaxPayInOutSum and registered through
            // AddDisposable, whose return value is kept as the property.
            RecalculateNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(CurrencyHelper.MaxPayInOutSum, 0, 0, false));
            PayOutNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(CurrencyHelper.MaxPayInOutSum, 0, 0, false));

            // ToList reads the items once, so the queries below all work on the same snapshot
            // instead of enumerating the service result again.
            var waitersDebts = Services.PayInOut.GetWaitersDebtItems().ToList();
            HasWaiterDebts = waitersDebts.Any();
            // Item2 is compared to the given register with ==, which for interface types compares
            // references.
            HasWaiterDebtsForCurrentCashRegister = waitersDebts.Any(d => d.Item2 == cashRegister);
            // Item3 is a signed amount. Positive values add to waitersSurplus, negative ones are
            // negated and added to waitersDebt, and zeros count toward HasWaiterDebts but toward
            // neither sum. For example, amounts 300, -120, 50 and 0 give waitersSurplus 350 and
            // waitersDebt 120.
            var waitersSurplus = waitersDebts.Where(d => d.Item3 > 0).Sum(d => d.Item3);
            var waitersDebt = waitersDebts.Where(d => d.Item3 < 0).Sum(d => -d.Item3);
            // When both totals are above zero, as with 350 and 120, the two formatted parts are
            // joined with AndFormat. When only waitersDebt is above zero, only that part is
            // formatted. Otherwise the surplus part is used, so an empty list or all-zero amounts
            // still give a message with a zero amount.
            var debtString = waitersSurplus > 0 && waitersDebt > 0
                                 ? string.Format(CloseCafeSessionLocalResources.AndFormat,
                                     string.Format(CloseCafeSessionLocalResources.WaitersDebtsFormat,
                                         CurrencyHelper.MoneyToString(waitersSurplus)),
                                     string.Format(CloseCafeSessionLocalResources.WaitersSurplusFormat,
                                         CurrencyHelper.MoneyToString(waitersDebt)))
                                 : waitersDebt > 0
                                     ? string.Format(CloseCafeSessionLocalResources.WaitersSurplusFormat,
                                         CurrencyHelper.MoneyToString(waitersDebt))
                                     : string.Format(CloseCafeSessionLocalResources.WaitersDebtsFormat,
                                         CurrencyHelper.MoneyToString(waitersSurplus));
            // The setting is read from the global cafe setup, not from the constructor argument.
            // When it disables closing with debt, the error template is used; otherwise the
            // warning template is used.
            var finishOperationalDayMessage = Services.Config.CafeSetup.Instance.CafeSessionSettings.DisableCloseCafeSessionWithDebt
                ? CloseCafeSessionLocalResources.WaitersDebtsErrorFormat
                : CloseCafeSessionLocalResources.WaitersDebtsWarningFormat;
            WaitersDebtsString = string.Format(finishOperationalDayMessage, debtString);
            var hasWaiterSurplus = waitersSurplus > 0;
            var hasWaiterDebt = waitersDebt > 0;
            // Closing is blocked only when that setting is on and at least one total is nonzero.
            // With totals 350 and 120 and the setting on, CanCloseCafeSession becomes false.
            // Callers can still overwrite it later.
            CanCloseCafeSession = !Services.Config.CafeSetup.Instance.CafeSessionSettings.DisableCloseCafeSessionWithDebt || !(hasWaiterSurplus || hasWaiterDebt);

            // One close-info model is built for each user returned by GetAllPersonalSessionsUsers,
            // and the list is made only once, here.
            PersonalSessions = Services.Users.GetAllPersonalSessionsUsers().Select(
                user => ModelFactory.GetPersonalSessionCloseInfo(user)).ToList();
        }

        public bool CanGoBackOnReports
        {
            get { return (bool)GetValue(CanGoBackOnReportsProperty); }
            set { SetValue(CanGoBackOnReportsProperty, value); }
        }

        public bool CanCancelOnReports
        {
            get { return (bool)GetValue(CanCancelOnReportsProperty); }
            set { SetValue(CanCancelOnReportsProperty, value); }
        }

        public bool CanCancelOnEncashment
        {
            get { return (bool)GetValue(CanCancelOnEncashmentProperty); }
            set { SetValue(CanCancelOnEncashmentProperty, value); }
        }

        public XElement ZReportMarkup
        {
            get { return (XElement)GetValue(ZReportMarkupProperty); }
            set { SetValue(ZReportMarkupProperty, value); }
        }

        public bool IsToShutdown
        {
            get { return (bool)GetValue(IsToShutdownProperty); }
            set { SetValue(IsToShutdownProperty, value); }
        }

        public bool HasWaiterDebts { get; }

        public bool HasWaiterDebtsForCurrentCashRegister { get; }

        public bool CanGoBackOnEncashment
        {
            get { return (bool)GetValue(CanGoBackOnEncashmentProperty); }
            set { SetValue(CanGoBackOnEncashmentProperty, value); }
        }

        public ICashDrawerHolder CashDrawerHolder
        {
            get { return (ICashDrawerHolder)GetValue(CashDrawerHolderProperty); }
            set { SetValue(CashDrawerHolderProperty, value); }
        }

        public string WaiterNames
        {
            get { return (string)GetValue(WaiterNamesProperty); }
            set { SetValue(WaiterNamesProperty, value); }
        }

        public bool PrintCashRegisterTape
        {
            get { return (bool)GetValue(PrintCashRegisterTapeProperty); }
            set { SetValue(PrintCashRegisterTapeProperty, value); }
        }

        public IEnumerable<IPersonalSessionCloseInfoModel> PersonalSessions { get; }
        public IMoneyValueInputModel RecalculateNumpadState { get; }
        public IMoneyValueInputModel PayOutNumpadState { get; }
        public string WaitersDebtsString { get; set; }
        public bool CanCloseCafeSession { get; set; }
    }
}
