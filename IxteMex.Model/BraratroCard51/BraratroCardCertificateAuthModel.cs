/*
 * Model for authorizing by certificate code. It exposes a digit-string input of up to 20
 * characters and a settable ShowFullKeyboard flag. It has no OK-enable state and does not listen
 * to the input's changes. The input's lifetime is tied to this model through AddDisposable.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель окна авторизации ресторанной карты 5.1 по коду сертификата.
    /// </summary>
    internal sealed class BraratroCardCertificateAuthModel : DisposableModelBase<BraratroCardCertificateAuthModel>,
        IBraratroCardCertificateAuthModel
    {
        private const int NumberMaxLength = 20;

        #region ShowFullKeyboard property

        /// <summary>
        /// Registered without a change callback, so it only carries the keyboard choice for
        /// binding.
        /// </summary>
        public static readonly DependencyProperty ShowFullKeyboardProperty =
            Register((BraratroCardCertificateAuthModel m) => m.ShowFullKeyboard);

        public bool ShowFullKeyboard
        {
            get { return (bool)GetValue(ShowFullKeyboardProperty); }
            set { SetValue(ShowFullKeyboardProperty, value); }
        }
        #endregion

        #region CardNumberNumpadState поле

        private readonly IDigitStringValueInputModel cardNumberNumpadState;

        public IDigitStringValueInputModel CardNumberNumpadState { get { return cardNumberNumpadState; } }

        #endregion

        public BraratroCardCertificateAuthModel()
        {
            cardNumberNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput(NumberMaxLength, true /* можно пустое значение */));
        }
    }
}
