/*
 * Translates key presses on the kitchen products-by-status screen into screen switches, scrolling
 * and selection moves, and hands every other key to the base KeyboardNavigationController. Screen
 * switches and the scroll reset are raised as Events notifications. Page scrolling is delegated to
 * the model. Single-step moves pick a neighbour from model.Items and pass it to model.SelectItem.
 */
using System;
using System.Linq;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Interfaces.Kitchen;
using Brarovo.Framework.Common.Helpers;

namespace IxteMex.Controllers.Kitchen
{
    internal sealed class KitchenProductsByStatusNavigationController : KeyboardNavigationController
    {
        private readonly IKitchenProductsByStatusModel model;
        private readonly IKitchenScreenController kitchenScreenController;

        /// <summary>
        /// Both arguments are required. The model also goes to the base constructor and is kept
        /// here for the scroll and selection calls.
        /// </summary>
        public KitchenProductsByStatusNavigationController(
            IKitchenProductsByStatusModel model,
            IKitchenScreenController kitchenScreenController)
            : base(model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (kitchenScreenController == null)
            {
                throw new ArgumentNullException("kitchenScreenController");
            }

            this.model = model;
            this.kitchenScreenController = kitchenScreenController;
        }

        public override void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Tab moves forward to the by-serve screen and Shift+Tab back to the by-order
                // screen. X and Z below reach the same two screens without a modifier.
                case Key.Tab:
                    if (KeyboardHelper.IsShiftPressed)
                    {
                        Events.OnShowKitchenProductsByOrderScreen(this);
                    }
                    else
                    {
                        Events.OnShowKitchenProductsByServeScreen(this);
                    }
                    e.Handled = true;
                    break;

                case Key.X:
                    Events.OnShowKitchenProductsByServeScreen(this);
                    e.Handled = true;
                    break;

                case Key.Z:
                    Events.OnShowKitchenProductsByOrderScreen(this);
                    e.Handled = true;
                    break;
                    
                case Key.Prior:
                    ScrollPageUp();
                    e.Handled = true;
                    break;

                case Key.Next:
                    ScrollPageDown();
                    e.Handled = true;
                    break;

                case Key.Up:
                    ScrollUp();
                    e.Handled = true;
                    break;

                case Key.Down:
                    ScrollDown();
                    e.Handled = true;
                    break;

                case Key.Home:
                    Events.OnResetKitchenDisplayScrollPosition(this);
                    e.Handled = true;
                    break;

                // These keys get no handling of their own here. Like any unlisted key, they go to
                // the base handler, and whether e.Handled is set is left to it.
                case Key.Add:
                case Key.Subtract:
                case Key.OemPlus:
                case Key.OemMinus:
                default:
                    base.HandleKeyPress(e);
                    break;
            }
        }

        private void ScrollPageUp()
        {
            model.ScrollPageUp();
        }

        private void ScrollPageDown()
        {
            model.ScrollPageDown();
        }

        /// <summary>
        /// Moves the selection to the item just before the current one. With Items A, B, C and B
        /// selected, TakeWhile yields A, so A is selected. With A selected nothing is taken and the
        /// selection stays. Without a selection nothing happens.
        /// </summary>
        private void ScrollUp()
        {
            if (model.SelectedItem == null) return;

            var newSelectedItem = model.Items.TakeWhile(item => item != model.SelectedItem).LastOrDefault();

            if (newSelectedItem != null)
            {
                model.SelectItem(newSelectedItem);
            }
        }

        private void ScrollDown()
        {
            if (model.SelectedItem == null) return;

            // SkipWhile drops items up to the selected one and Skip(1) drops that one too, so with
            // A, B, C and B selected, C is chosen. When the last item is selected the result is
            // null and the selection is unchanged.
            var newSelectedItem = model.Items.SkipWhile(item => item != model.SelectedItem).Skip(1).FirstOrDefault();

            if (newSelectedItem != null)
            {
                model.SelectItem(newSelectedItem);
            }
        }
    }
}
