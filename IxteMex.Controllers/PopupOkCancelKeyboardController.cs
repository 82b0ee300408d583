/*
 * Closes its popup from the keyboard. Back, Pause and Escape close it without a result, and Return
 * closes it with DialogResult.Ok. Any other key is left unhandled for other handlers.
 */
using System.Windows.Input;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class PopupOkCancelKeyboardController : PopupController, IKeyboardController
    {
        public PopupOkCancelKeyboardController(IPopup control) : base(control)
        {
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                case Key.Pause:
                case Key.Escape:
                    ClosePopup();
                    e.Handled = true;
                    break;

                // Return is the only key that gives the popup a positive result.
                case Key.Return:
                    ClosePopup(DialogResult.Ok);
                    e.Handled = true;
                    break;
            }
        }
    }
}
