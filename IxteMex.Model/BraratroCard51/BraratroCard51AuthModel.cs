/*
 * Model for typing a card number on a numpad. It creates a digit-string input of up to 20
 * characters and listens to that input's ValueChanged event. It enables OK whenever the entered
 * string is non-empty. The input is registered with AddDisposable, which ties its lifetime to this
 * model. DisposeCore detaches the handler before the base disposal runs.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна авторизации ресторанной карты 5.1 по коду карты.
    /// </summary>
    internal sealed class BraratroCard51AuthModel : DisposableModelBase<BraratroCard51AuthModel>,
        IBraratroCard51AuthModel
    {
        private const int NumberMaxLength = 20;

        #region IsOkButtonEnabled property

        private static readonly DependencyPropertyKey IsOkButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard51AuthModel o) => o.IsOkButtonEnabled);

        public static readonly DependencyProperty IsOkButtonEnabledProperty =
            IsOkButtonEnabledPropertyKey.DependencyProperty;

        public bool IsOkButtonEnabled
        {
            get { return (bool)GetValue(IsOkButtonEnabledProperty); }
            private set { SetValue(IsOkButtonEnabledPropertyKey, value); }
        }

        #endregion

        #region CardNumberNumpadState поле

        private readonly IDigitStringValueInputModel cardNumberNumpadState;

        public IDigitStringValueInputModel CardNumberNumpadState { get { return cardNumberNumpadState; } }

        #endregion

        public BraratroCard51AuthModel()
        {
            // The flag value true is the same one other models in this namespace annotate as
            // allowing an empty value. IsOkButtonEnabled is not computed here, so it stays at its
            // default until the first edit.
            cardNumberNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(NumberMaxLength, true));
            CardNumberNumpadState.ValueChanged += CardNumberNumpadState_ValueChanged;
        }

        protected override void DisposeCore()
        {
            // Unsubscribing first keeps the handler from running against this model while the base
            // class tears down the input.
            CardNumberNumpadState.ValueChanged -= CardNumberNumpadState_ValueChanged;
            base.DisposeCore();
        }

        private void CardNumberNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            // For example, typing "7" enables OK, and deleting back to "" disables it again.
            IsOkButtonEnabled = !CardNumberNumpadState.StringValue.IsNullOrEmpty();
        }
    }
}
