/*
 * Turns key presses in a commodity mark popup into close actions: Return closes it with an Ok
 * result only while the edit model allows saving, and Escape closes it without that result.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers
{
    internal sealed class CommodityMarkKeyboardController : PopupController, IKeyboardController
    {
        private readonly ICommodityMarkEditModel model;

        public CommodityMarkKeyboardController(IPopup control, ICommodityMarkEditModel model)
            : base(control)
        {
            this.model = model;
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    if (model.CanSave)
                    {
                        ClosePopup(DialogResult.Ok);
                    }

                    // Return is marked handled even when saving is refused, so the popup stays
                    // open and the key is not passed on.
                    e.Handled = true;
                    break;
                
                case Key.Escape:
                    ClosePopup();
                    e.Handled = true;
                    break;
            }
        }
    }
}
