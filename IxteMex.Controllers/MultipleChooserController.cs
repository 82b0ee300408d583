/*
 * Controls a popup where several items can be toggled on and off. Clicking an item flips its
 * Selected flag, and the select-all button either selects everything or clears everything. Return
 * confirms with DialogResult.Ok only when the model allows it, while Back, Escape and Pause close
 * with no result.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.Framework.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class MultipleChooserController<TObj> : PopupController, IKeyboardController
    {
        private readonly IMultipleChooserModel<TObj> model;

        public MultipleChooserController(IPopup control, IMultipleChooserModel<TObj> model) : base(control)
        {
            this.model = model;
            Events.PopupButtonItemClick += OnItemSelected;
            Events.MultipleChooserSelectAllButtonClick += OnSelectAllButtonClick;
        }
        
        private void OnSelectAllButtonClick(object sender, RoutedEventArgs args)
        {
            // If any item is unselected, all become selected, and all are cleared only when every
            // item is already selected. Example: with three items and one selected, all three turn
            // on; with all three selected, all turn off.
            var newValue = model.Items.Any(p => !p.Selected);
            model.Items.ForEach(p => p.Selected = newValue);
        }

        private void OnItemSelected(
            object sender, ModelEventArgs<IButtonItemModel> args)
        {
            var item = model.Items.First(p => p == args.Model);
            item.Selected = !args.Model.Selected;
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                case Key.Escape:
                case Key.Pause:
                    ClosePopup();
                    e.Handled = true;
                    break;

                // When CanConfirmSelection is false, Return is left unhandled and the popup stays
                // open.
                case Key.Return:
                    if (model.CanConfirmSelection)
                    {
                        ClosePopup(DialogResult.Ok);
                        e.Handled = true;
                    }

                    break;
            }
        }
    }
}
