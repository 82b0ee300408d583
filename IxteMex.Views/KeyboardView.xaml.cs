/*
 * On-screen keyboard that types into the control bound to InputControl. Letter buttons inject
 * their Tag character as WPF text input, the clear button empties the control only if it is a
 * TextBox, and visibility changes are reported as keyboard opened or closed events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    /// <summary>
    /// Виртуальная клавиатура
    /// </summary>
    public sealed partial class KeyboardView
    {
        /// <summary>
        /// Поле для ввода текста
        /// </summary>
        public static readonly DependencyProperty InputControlProperty =
            DependencyProperty.Register("InputControl",
                                        typeof(System.Windows.Controls.Control),
                                        typeof(KeyboardView),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Поле для ввода текста
        /// </summary>
        public System.Windows.Controls.Control InputControl
        {
            get { return (System.Windows.Controls.Control)GetValue(InputControlProperty); }
            set { SetValue(InputControlProperty, value); }
        }

        public KeyboardView()
        {
            InitializeComponent();
        }

        #region Обработчики нажатий
        private void btnLetter_Click(object sender, RoutedEventArgs e)
        {
            // The character comes from the button's Tag; a sender that is not a ButtonBase yields
            // an empty string and the click is ignored.
            string letter = (sender as ButtonBase)?.Tag.ToString() ?? string.Empty;
            if (letter.IsNullOrEmpty())
            {
                return;
            }
            // The composition names InputControl as its source and is pushed through InputManager
            // as a TextInput event from the primary keyboard, so the control handles it like a
            // typed key.
            TextComposition tc = new TextComposition(InputManager.Current, InputControl, letter);
            TextCompositionEventArgs e2 =
                new TextCompositionEventArgs(Keyboard.PrimaryDevice, tc) { RoutedEvent = TextInputEvent };
            InputManager.Current.ProcessInput(e2);
        }

        private void btnDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // Only a TextBox can be cleared; any other InputControl, or null, leaves the click
            // without effect.
            TextBox tb = InputControl as TextBox;
            if (tb == null)
            {
                return;
            }
            tb.Text = String.Empty;
        }
        #endregion

        private void Self_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The new visibility is passed as an argument, so the lambda acts on this change's
            // value: true raises the opened event, false the closed one, both with a null sender.
            UiDispatcher.ExecuteAsync((bool isVisible) =>
                {
                    if (isVisible)
                    {
                        Events.OnKeyboardOpened(null, EventArgs.Empty);
                    }
                    else
                    {
                        Events.OnKeyboardClosed(null, EventArgs.Empty);
                    }
                }, (bool)e.NewValue);
        }
    }
}
