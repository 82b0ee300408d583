/*
 * Runs a popup of button items that each carry a TObj value, and turns item clicks and key presses
 * into calls of the delegates passed in. The constructor subscribes two handlers to the shared
 * Events click events. A plain button passes its Object to clickAction. A toggle button passes its
 * Object, current Name and IsChecked to toggleFunc, then stores the returned pair back on the
 * item. HandleKeyPress closes the popup on Escape; other keys select an item and raise the same
 * click events a mouse click would, so both inputs reach the same handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Utils;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class ButtonsController<TObj> : PopupController, IKeyboardController
    {
        #region [ Fields ]

        private readonly IButtonsModel<TObj> model;
        private readonly Action<TObj> clickAction;
        /// <summary>
        /// Gets the item's Object and its current (name, isChecked) and returns the pair to write
        /// back; for example, returning (name, !isChecked) flips the check and keeps the label.
        /// </summary>
        private readonly Func<TObj, (string name, bool isChecked), (string name, bool isChecked)> toggleFunc;

        #endregion [ Fields ]

        #region [ Constructor ]

        public ButtonsController(IPopup control, IButtonsModel<TObj> model, Action<TObj> clickAction, Func<TObj, (string name, bool isChecked), (string name, bool isChecked)> toggleFunc) : base(control)
        {
            this.model = model;
            this.clickAction = clickAction;
            this.toggleFunc = toggleFunc;
            Events.PopupButtonItemClick += this.Events_PopupButtonItemClick;
            Events.PopupToggleButtonItemClick += this.Events_PopupToggleButtonItemClick;
        }

        void Events_PopupButtonItemClick(object sender, ModelEventArgs<IButtonItemBaseModel> e)
        {
            // The cast throws InvalidCastException if the clicked item does not implement
            // IButtonItemModel for this TObj.
            var buttonsItemModel = (IButtonItemModel<TObj>)e.Model;

            // The handler is detached while clickAction runs, so a click raised again from inside
            // the action cannot re-enter it; finally reattaches it even if the action throws.
            Events.PopupButtonItemClick -= this.Events_PopupButtonItemClick;
            try
            {
                this.clickAction(buttonsItemModel.Object);
            }
            finally
            {
                Events.PopupButtonItemClick += this.Events_PopupButtonItemClick;
            }
        }

        void Events_PopupToggleButtonItemClick(object sender, ModelEventArgs<IToggleButtonItemModel> e)
        {
            var buttonsItemModel = (IToggleButtonItemModel<TObj>)e.Model;

            // Detached for the same reason as the plain-button handler: a nested toggle click
            // raised by toggleFunc does not re-enter here.
            Events.PopupToggleButtonItemClick -= this.Events_PopupToggleButtonItemClick;
            try
            {
                var changed = this.toggleFunc(buttonsItemModel.Object, (buttonsItemModel.Name, buttonsItemModel.IsChecked));
                // Both properties are overwritten from the returned pair, so toggleFunc must
                // return the name unchanged when only the check state should change.
                buttonsItemModel.Name = changed.name;
                buttonsItemModel.IsChecked = changed.isChecked;
            }
            finally
            {
                Events.PopupToggleButtonItemClick += this.Events_PopupToggleButtonItemClick;
            }
        }

        #endregion [ Constructor ]

        #region [ Methods ]

        public void HandleKeyPress(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.ClosePopup();
                e.Handled = true;
                return;
            }

            // Null means the pressed key selects no item, and the event is left unhandled so other
            // code can process it.
            var buttonItem = KeyboardUtils.GetValueByKeyIndex(this.model.Items, e.Key);
            if (buttonItem == null) { return; }

            e.Handled = true;

            // The toggle case is tested first, so an item matching both patterns raises the toggle
            // event. Any other item type throws NotSupportedException with its type name.
            switch (buttonItem)
            {
                case IToggleButtonItemModel<TObj> togglItemModel:
                    Events.OnPopupToggleButtonItemClick(null, togglItemModel);
                    break;
                case IButtonItemModel<TObj> itemModel:
                    Events.OnPopupButtonItemClick(null, itemModel);
                    break;
                default:
                    throw new NotSupportedException(buttonItem.GetType().ToString());
            }
        }

        #endregion
    }
}
