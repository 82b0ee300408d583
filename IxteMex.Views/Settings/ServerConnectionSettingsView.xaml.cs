using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using System.Text.RegularExpressions;

namespace IxteMex.Views.Settings
{
    public sealed partial class ServerConnectionSettingsView : View
    {
        public ServerConnectionSettingsView()
        {
            InitializeComponent();

            // Единожды устанавливаем обработчик, т.к. объект стиля кэшируется
            AddHandler(Keyboard.PreviewKeyDownEvent, new KeyEventHandler(CapsLockHandler));
        }

        /// <summary>
        /// Only a CapsLock press changes the warning, and only while the password box has focus;
        /// the focus handlers set its state on entering and leaving.
        /// </summary>
        private void CapsLockHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.CapsLock && txtPassword.IsFocused)
                lblCapsLock.Visibility = e.IsToggled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        // Установка начальных параметров индикации при входе в поле пароля
        private void password_GotFocus(object sender, RoutedEventArgs e)
        {
            // The key handler only reacts to presses, so the current CapsLock state is read here
            // when focus arrives.
            lblCapsLock.Visibility = (Keyboard.IsKeyToggled(Key.CapsLock)) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        // Сокрытие индикации при выходе из поля пароля
        private void password_LostFocus(object sender, RoutedEventArgs e)
        {
            lblCapsLock.Visibility = System.Windows.Visibility.Hidden;
        }
         // Запрет на ввод любых символов кроме цифр
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any text with a non-digit is rejected as a whole. PreviewTextInput does not cover
            // pasted text, so a paste can still bring in non-digits.
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
