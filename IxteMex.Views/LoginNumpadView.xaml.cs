/*
 * PIN keypad view that moves keyboard focus to the PIN field each time the field is shown.
 */
using System.Windows;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для LoginNumpadView.xaml
    /// </summary>
    public sealed partial class LoginNumpadView
    {
        public LoginNumpadView()
        {
            InitializeComponent();
        }

        private void numPin_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads the field's current IsVisible, so a change to hidden does nothing.
            if (numPin.IsVisible)
            {
                numPin.Focus();
            }
        }
    }
}
