/*
 * Closes the guest numpad popup with an OK result when an additional order is selected, after
 * first setting the model's AmountSelected to -1 and ShowNumpad to false.
 */
using System.Windows;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
    internal sealed class GuestNumpadController : PopupController
    {
        private readonly IGenericNumpadModel model;

        public GuestNumpadController(IGenericNumpadModel model, IPopup control) : base(control)
        {
            this.model = model;
            Common.Ui.MvcFramework.Events.AdditionalOrderSelected += Events_AdditionalOrderSelected;
        }

        private void Events_AdditionalOrderSelected(object? sender, RoutedEventArgs e)
        {
            model.AmountSelected = -1;
            model.ShowNumpad     = false;
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }
    }
}
