/*
 * Controller for the current preliminary orders list. It subscribes to switching to the other
 * three lists and to clicks on a preliminary order. A click deletes the order, converts it or
 * shows it in a popup, depending on the model's mode flags. Deleting and converting each need the
 * user to confirm first.
 */
using System;

using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Localization.Resources;
using IPreliminaryOrderModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders.IPreliminaryOrderModel;

namespace IxteMex.Controllers.CurrentOrders
{
    internal sealed class CurrentPreliminaryOrdersController : BaseCurrentOrdersController
    {
        private readonly ICurrentPreliminaryOrdersModel model;
        public CurrentPreliminaryOrdersController(ICurrentPreliminaryOrdersModel model)
            : base(model)
        {
            this.model = model;

            Events.SwitchToDocuments += SwitchToDocuments;
            Events.SwitchToOpenOrders += SwitchToOpenOrders;
            Events.SwitchToClosedOrders += SwitchToClosedOrders;

            Events.PreliminaryOrderClick += PreliminaryOrderClick;
        }

        private void PreliminaryOrderClick(object sender, ModelEventArgs<IPreliminaryOrderModel> e)
        {
            var preliminaryOrderInfo = e.Model;
            if (preliminaryOrderInfo == null)
                throw new ArgumentException("Model is null.");
            // Delete mode is checked first, so if both delete and convert modes are set, the click
            // deletes.
            if (model.DeleteMode)
            {
                if (!MessageBox.ShowOkCancel(PreliminaryOrdersLocalResources.ConfirmPreliminaryOrderDeletionMessage, 
                                             PreliminaryOrdersLocalResources.DeletePreliminaryOrderMessageTitle))
                    return;
                Services.PreliminaryOrders.DeleteOrder(preliminaryOrderInfo.PreliminaryOrder);
            }
            else
            {
                if (model.ConvertMode)
                {
                    if (!MessageBox.ShowOkCancel(PreliminaryOrdersLocalResources.ConfirmPreliminaryOrderConvertationMessage, 
                                                 PreliminaryOrdersLocalResources.ConvertPreliminaryOrderMessageTitle))
                        return;
                    // Converting is handed to the preliminary order operations controller, which
                    // also performs the navigation.
                    Controllers.GetPreliminaryOrderOperations().ConvertPreliminaryOrderAndNavigate(preliminaryOrderInfo.PreliminaryOrder);
                }
                else
                    ViewManager.ShowPreliminaryOrderPopup(preliminaryOrderInfo.PreliminaryOrder);
            }
        }
    }
}
