/*
 * Popup controller for choosing a cancel cause: when the static CommentedChooseOk event fires, it
 * sets the model's Result to true and closes its popup.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers {
    internal sealed class CancelCauseChooseController : PopupController {
        private readonly ICancelCauseChooseModel cancelCauseChooseModel;

        public CancelCauseChooseController(ICancelCauseChooseModel cancelCauseChooseModel, IPopup popup)
            : base(popup) {
            if (cancelCauseChooseModel == null) {
                throw new ArgumentNullException("cancelCauseChooseModel");
            }
            this.cancelCauseChooseModel = cancelCauseChooseModel;
            
            // The handler is attached to a global event. Disposing the controller when its popup
            // closes detaches it.
            Events.CommentedChooseOk += Events_CancelCauseSelected;
        }

        /// <summary>
        /// Result is set before the popup closes, so code reading the model after closing sees the
        /// confirmation.
        /// </summary>
        private void Events_CancelCauseSelected(object sender, RoutedEventArgs e) {
            cancelCauseChooseModel.Result = true;
            ClosePopup();
        }
    }
}
