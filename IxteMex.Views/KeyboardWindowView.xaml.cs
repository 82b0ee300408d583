/*
 * Keyboard window that sends letters as text input and keeps a text box and a password box ready
 * for entry. Each letter button types into the element set as its CommandTarget. Showing the text
 * box focuses it with the caret at the end, showing the password box focuses and empties it, and
 * the clear button empties both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для KeyboardWindowView.xaml
    /// </summary>
    public sealed partial class KeyboardWindowView
    {
        public KeyboardWindowView()
        {
            InitializeComponent();
        }

        #region Обработчики нажатий

        /// <summary>
        /// Обработчик нажатия на кнопку с буквой
        /// </summary>
        private void OnLetterButtonClick(object sender, RoutedEventArgs e)
        {
            // Direct cast, so this handler may only be attached to ButtonBase controls.
            var button = (ButtonBase)sender;
            var letter = button.Tag?.ToString();
            if (letter.IsNullOrEmpty())
            {
                return;
            }

            // Text goes to the button's CommandTarget rather than to the focused element, so each
            // letter button needs CommandTarget set to an input.
            var tc = new TextComposition(InputManager.Current, button.CommandTarget, letter);
            var e2 = new TextCompositionEventArgs(Keyboard.PrimaryDevice, tc)
                {
                    RoutedEvent = TextInputEvent
                };

            InputManager.Current.ProcessInput(e2);
        }

        /// <summary>
        /// Обработчик изменения видимости элемента ввода
        /// </summary>
        private void txtInput_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only becoming visible matters; hiding does nothing.
            if (!(bool) e.NewValue)
            {
                return;
            }

            txtInput.Focus();
            txtInput.ScrollToEnd();
            // Caret after the last character so new letters append; empty or null text puts it at
            // 0.
            txtInput.CaretIndex = txtInput.Text.IsNullOrEmpty() ? 0 : txtInput.Text.Length;
        }

        /// <summary>
        /// Обработчик изменения видимости элемента ввода пароля
        /// </summary>
        private void pwdInput_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool) e.NewValue)
            {
                return;
            }
            pwdInput.Focus();
            pwdInput.Clear();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Отменить все"
        /// </summary>
        private void btnClearAllClick(object sender, RoutedEventArgs e)
        {
            // Both fields are cleared whichever of them is shown.
            txtInput.Clear();
            pwdInput.Clear();
        }

        #endregion
    }
}
