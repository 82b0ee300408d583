/*
 * Model for entering a certificate number to activate, within an order and an authorization passed
 * in by the caller. It stores both values and creates a digit-string input of up to 20 characters.
 * OK is enabled whenever that input is non-empty. ShowFullKeyboard and AuthData are settable
 * dependency properties, so the view or another component can change them after construction; this
 * class does not read them. Disposal detaches the input handler, then runs the base teardown.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна ввода номера сертификата ресторанной карты 5.1.
    /// </summary>
    internal sealed class BraratroCard5CertificateActivationModel : DisposableModelBase<BraratroCard5CertificateActivationModel>,
        IBraratroCard5CertificateActivationModel
    {
        /// <summary>
        /// Passed to the input factory as the longest number the numpad accepts.
        /// </summary>
        private const int NumberMaxLength = 20;

        #region IsOkButtonEnabled property

        private static readonly DependencyPropertyKey IsOkButtonEnabledPropertyKey =
            RegisterReadOnly((BraratroCard5CertificateActivationModel o) => o.IsOkButtonEnabled);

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

        #region ShowFullKeyboard property

        /// <summary>
        /// Registered without a change callback, so it only stores a value for binding.
        /// </summary>
        public static readonly DependencyProperty ShowFullKeyboardProperty =
            Register((BraratroCard5CertificateActivationModel m) => m.ShowFullKeyboard);

        public bool ShowFullKeyboard
        {
            get { return (bool)GetValue(ShowFullKeyboardProperty); }
            set { SetValue(ShowFullKeyboardProperty, value); }
        }
        #endregion

        #region AuthData property

        /// <summary>
        /// Seeded from the constructor. Because it is a dependency property, bindings see any later
        /// replacement.
        /// </summary>
        public static readonly DependencyProperty AuthDataProperty =
            Register((BraratroCard5CertificateActivationModel o) => o.AuthData);

        public AuthorizationData AuthData
        {
            get { return (AuthorizationData)GetValue(AuthDataProperty); }
            set { SetValue(AuthDataProperty, value); }
        }

        #endregion

        #region Order поле

        public IBaseOrder Order { get; }

        #endregion

        public BraratroCard5CertificateActivationModel(IBaseOrder order, AuthorizationData authData)
        {
            Order = order;
            AuthData = authData;
            // IsOkButtonEnabled is not evaluated here, so it keeps its default until the input
            // first changes.
            cardNumberNumpadState = AddDisposable<IDigitStringValueInputModel>(ModelFactory.GetDigitStringValueInput(NumberMaxLength, true /* можно пустое значение */));
            CardNumberNumpadState.ValueChanged += CardNumberNumpadState_ValueChanged;
        }

        protected override void DisposeCore()
        {
            CardNumberNumpadState.ValueChanged -= CardNumberNumpadState_ValueChanged;
            base.DisposeCore();
        }

        private void CardNumberNumpadState_ValueChanged(object sender, EventArgs eventArgs)
        {
            // For example, "1" enables OK, and clearing back to "" disables it.
            IsOkButtonEnabled = !CardNumberNumpadState.StringValue.IsNullOrEmpty();
        }
    }
}
