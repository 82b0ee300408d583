/*
 * Opens the order-details popup for a current cafe-session order when the shared click event
 * reports one, passing along the order's Id.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers {
    internal sealed class CurrentCafeSessionOrdersScreenController : Controller {
        public CurrentCafeSessionOrdersScreenController() {
            Events.CurrentCafeSessionOrderClicked += Events_CurrentCafeSessionOrderClicked;
        }

        private void Events_CurrentCafeSessionOrderClicked(object sender, ModelEventArgs<ICurrentCafeSessionOrderModel> e) {
            // A click that arrives without a model throws, and no popup is opened.
            if (e.Model == null)
                throw new ArgumentNullException("Model");

            ViewManager.ShowCurrentCafeSessionOrderDetailsPopup(e.Model.Id);
        }
    }
}
