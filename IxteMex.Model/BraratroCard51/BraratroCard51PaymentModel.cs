/*
 * Model for paying with a restaurant card. The constructor floors the maximum sum and the optional
 * bonus balance according to the current currency. It builds a money input capped at that floored
 * maximum and seeds it with the initial sum. It then computes IsOkButtonEnabled once before
 * subscribing, so later edits keep the flag in sync. OK is allowed only while the entered amount
 * is above zero.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна оплаты по ресторанной карте 5.1.
    /// </summary>
    internal sealed class BraratroCard51PaymentModel : DisposableModelBase<BraratroCard51PaymentModel>,
        IBraratroCard51PaymentModel
    {
        #region IsOkButtonEnabled property

        private static readonly DependencyPropertyKey IsOkButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard51PaymentModel o) => o.IsOkButtonEnabled);

        public static readonly DependencyProperty IsOkButtonEnabledProperty =
            IsOkButtonEnabledPropertyKey.DependencyProperty;

        public bool IsOkButtonEnabled
        {
            get { return (bool)GetValue(IsOkButtonEnabledProperty); }
            private set { SetValue(IsOkButtonEnabledPropertyKey, value); }
        }

        #endregion

        #region BonusesSum поле

        public decimal? BonusesSum { get; }

        #endregion

        #region ShowBonusesSum поле

        public bool ShowBonusesSum { get; }

        #endregion

        #region MaxPaymentSum поле

        public decimal MaxPaymentSum { get; }

        #endregion

        #region SumNumpadState поле

        public IMoneyValueInputModel SumNumpadState { get; }

        #endregion

        #region SetExactSum поле

        public bool SetExactSum { get; }

        #endregion

        public BraratroCard51PaymentModel(decimal maxPaymentSum, decimal initialSum, decimal? bonusesSum, bool setExactSum)
        {
            // The floored value is both exposed and passed to the input as its cap, so the view
            // and the input use the same limit.
            MaxPaymentSum = CurrencyHelper.CurrencySpecificMoneyFloor(maxPaymentSum, CurrencyHelper.CurrencyProvider.Currency);
            BonusesSum = bonusesSum.HasValue ? bonusesSum.Value.CurrencySpecificMoneyFloor(CurrencyHelper.CurrencyProvider.Currency) : null;
            // This follows whether a value was passed, not its size, so a bonus balance of 0 is
            // still shown.
            ShowBonusesSum = bonusesSum.HasValue;
            SumNumpadState = AddDisposable(
                ModelFactory.GetMoneyValueInput(MaxPaymentSum, decimal.Zero, decimal.Zero, false));
            // The initial sum is set before the handler is attached, so this assignment raises no
            // handler call.
            SumNumpadState.SetValue(initialSum);
            SetExactSum = setExactSum;
            // This explicit call covers the seeded value. For example, an initial sum of 0 starts
            // with OK disabled, and any positive value the input holds starts with it enabled.
            UpdateIsOkButtonEnabled();
            SumNumpadState.ValueChanged += SumNumpadState_ValueChanged;
        }

        protected override void DisposeCore()
        {
            SumNumpadState.ValueChanged -= SumNumpadState_ValueChanged;
            base.DisposeCore();
        }

        private void UpdateIsOkButtonEnabled()
        {
            IsOkButtonEnabled = SumNumpadState.DecimalValue > decimal.Zero;
        }

        private void SumNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            UpdateIsOkButtonEnabled();
        }
    }
}
