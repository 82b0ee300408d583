/*
 * Closes the message box popup when Back, Pause or Escape is pressed and leaves every other key
 * unhandled.
 */
using System.Windows.Input;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class MessageBoxKeyboardController : PopupController, IKeyboardController
    {
        public MessageBoxKeyboardController(IPopup control) : base(control)
        {
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Нажатия клавиш "Back", "Pause" и "Escape" закрывают окно.
                case Key.Back:
                case Key.Pause:
                case Key.Escape:
                    ClosePopup();
                    // Marking the event handled keeps the closing key from being processed
                    // further.
                    e.Handled = true;
                    break;
            }
        }
    }
}
