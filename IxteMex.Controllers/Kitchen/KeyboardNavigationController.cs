/*
 * Base keyboard handling for kitchen product screens. Pause and Apps raise events with a null
 * argument, and Back toggles recall mode on the all-products model. Each of these three keys marks
 * the event handled. HandleKeyPress is virtual, so derived controllers can extend it.
 */
using System;
using System.Windows.Input;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers.Kitchen
{
    internal abstract class KeyboardNavigationController : Controller, IKeyboardController
    {
        readonly IKitchenProductsBaseModel model;

        protected KeyboardNavigationController(IKitchenProductsBaseModel model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));
            this.model = model;
        }

        public virtual void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Pause:
                    Events.OnSwitchToAdditionalOperations(null);
                    break;
                case Key.Back:
                    // Each Back press flips the flag, so two presses restore the original mode.
                    model.AllKitchenProducts.IsRecallMode = !model.AllKitchenProducts.IsRecallMode;
                    break;
                case Key.Apps:
                    Events.OnShowKitchenProductsFilterEditPopup(null);
                    e.Handled = true;
                    break;
                default:
                    // Any other key returns before the shared Handled assignment, leaving
                    // e.Handled unchanged.
                    return;
            }
            e.Handled = true;
        }
    }
}
