/*
 * Code-behind for the phone keyboard window. It sends physical key input to commands on its
 * IPhoneKeyboardModel DataContext: Backspace goes to DeleteCommand and typed text goes to
 * ProcessKeyCommand.
 */
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;

namespace IxteMex.Views
{
    public sealed partial class PhoneKeyboardWindowView
    {
        public PhoneKeyboardWindowView()
        {
            InitializeComponent();
        }

        private void PhoneKeyboardWindowView_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are ignored here, because typed characters arrive through the text input
            // handler.
            if (e.Key != Key.Back)
                return;

            ((IPhoneKeyboardModel) DataContext).DeleteCommand.Execute(null);
        }

        private void PhoneKeyboardWindowView_OnTextInput(object sender, TextCompositionEventArgs e)
        {
            ((IPhoneKeyboardModel) DataContext).ProcessKeyCommand.Execute(e.Text);
        }
    }
}
