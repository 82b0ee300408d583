/*
 * Holds the state of the dialog that unbinds a cash drawer from a waiter. The constructor checks
 * its arguments and stores the drawer holder, waiter and session. It joins the waiter names into
 * one string, creates two money inputs capped at MaxPayInOutSum for recalculation and pay-out, and
 * starts at the Recalculate step. It then sets PayOutMode: None when more than one user is linked
 * to the drawer, Custom when the encashment setup is CUSTOM, and Full otherwise. A virtual
 * register, or one set to zero cash on close, forces the COMPLETE setup and therefore Full.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Model
{
    internal sealed class UnbindCashDrawerModel : DisposableModelBase<UnbindCashDrawerModel>, IUnbindCashDrawerModel
    {
        public UnbindCashDrawerModel(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IUser selectedWaiter, IEnumerable<IUser> waiters)
        {
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            if (cashDrawerHolder == null)
                throw new ArgumentNullException("cashDrawerHolder");

            // waiters is not checked here; it is read at once by the name join below.
            if (selectedWaiter == null)
                throw new ArgumentNullException("selectedWaiter");

            CashDrawerHolder = cashDrawerHolder;
            SelectedWaiter = selectedWaiter;
            // The names go into one display string, separated by "; ".
            WaiterNames = waiters.Select(user => user.Name).Join("; ");
            CafeSession = cafeSession;
            // AddDisposable ties both inputs' lifetimes to this model, and both use the same upper
            // limit.
            RecalculateNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(CurrencyHelper.MaxPayInOutSum));
            PayOutNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(CurrencyHelper.MaxPayInOutSum));
            CurrentStep = UnbindCashDrawerStep.Recalculate;
            // For a virtual register or zero cash on close, the cafe setting is ignored and
            // COMPLETE is used.
            var encashmentSetup = cashDrawerHolder.CashRegister.IsVirtual()
                                                || cashDrawerHolder.CashRegister.GetZeroCashOnClose()
                                      ? CafeSessionCloseEncashmentSetup.COMPLETE
                                      : ModelFactory.CafeSetup.CafeSessionSettings.EncashmentSetup;

            //Если у кассы несколько привязанных сотрудников, не выводим деньги
            if (Services.CashDrawers.GetLinkedUsers(cashDrawerHolder).Count > 1)
            {
                // Returning early skips the encashment check, so the computed setup has no effect
                // when several users share the drawer.
                PayOutMode = PayOutMode.None;
                return;
            }

            // For example, the CUSTOM setup gives Custom, while COMPLETE, which is forced for a
            // virtual register, gives Full.
            PayOutMode = encashmentSetup == CafeSessionCloseEncashmentSetup.CUSTOM
                             ? PayOutMode.Custom
                             : PayOutMode.Full;
        }

        /// <summary>
        /// The dialog starts at Recalculate, set in the constructor; the setter is public.
        /// </summary>
        public UnbindCashDrawerStep CurrentStep
        {
            get { return (UnbindCashDrawerStep) GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }

        public static readonly DependencyProperty CurrentStepProperty = Register(o => o.CurrentStep);

        public ICashDrawerHolder CashDrawerHolder { get; private set; }
        public IUser SelectedWaiter { get; private set; }
        public string WaiterNames { get; private set; }
        public ICafeSession CafeSession { get; private set; }
        public PayOutMode PayOutMode { get; private set; }
        public IMoneyValueInputModel RecalculateNumpadState { get; private set; }
        public IMoneyValueInputModel PayOutNumpadState { get; private set; }
    }
}
