/*
 * Drives a popup showing a preliminary order's details with convert and delete actions. The
 * two-argument constructor gives a plain popup whose convert action converts the order and
 * navigates. The four-argument constructor adds a target order and a lock token, so convert merges
 * into that target through the operations controller and closes the popup. Delete asks for
 * confirmation, removes the order if one is loaded and closes the popup.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.PreliminaryOrders
{
    internal sealed class PreliminaryOrderPopupController : PopupController
    {
        private readonly IPreliminaryOrderDetailsModel model;
        private readonly IOrderModel targetOrder;
        private readonly ILockedObjectsToken token;

        public PreliminaryOrderPopupController(IPreliminaryOrderDetailsModel model, IPopup control)
            : base(control)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            this.model = model;
            Events.ConvertPreliminaryOrder += ConvertPreliminaryOrder;
            Events.DeletePreliminaryOrder += DeletePreliminaryOrder;
        }

        /// <summary>
        /// Chains to the first constructor, so the event subscriptions are made in both cases;
        /// targetOrder and token must both be non-null here.
        /// </summary>
        public PreliminaryOrderPopupController(IPreliminaryOrderDetailsModel model, IOrderModel targetOrder, ILockedObjectsToken token, IPopup control)
            : this(model, control)
        {
            if (targetOrder == null)
            {
                throw new ArgumentNullException("targetOrder");
            }
            if (token == null)
            {
                throw new ArgumentNullException("token");
            }
            this.targetOrder = targetOrder;
            this.token = token;
        }

        private void ConvertPreliminaryOrder(object sender, RoutedEventArgs routedEventArgs)
        {
            var preliminaryOrder = model.PreliminaryOrder;
            if (preliminaryOrder == null)
            {
                // Convert requires a loaded preliminary order.
                throw new InvalidOperationException();
            }
            IPreliminaryOrderOperationsController controller = Controller.Controllers.GetPreliminaryOrderOperations();
            // A null targetOrder means the two-argument constructor was used; the popup is not
            // closed on this path.
            if (targetOrder == null)
            {
                controller.ConvertPreliminaryOrderAndNavigate(preliminaryOrder);
            }
            else
            {
                controller.ConvertPreliminaryOrder(preliminaryOrder, targetOrder, token);
                ClosePopup();
            }
        }

        private void DeletePreliminaryOrder(object sender, RoutedEventArgs routedEventArgs)
        {
            // Cancelling keeps the popup open; after OK it closes even when no order was loaded.
            if (MessageBox.ShowOkCancel(PreliminaryOrdersLocalResources.ConfirmPreliminaryOrderDeletionMessage, PreliminaryOrdersLocalResources.DeletePreliminaryOrderMessageTitle))
            {
                var preliminaryOrder = model.PreliminaryOrder;
                if (preliminaryOrder != null)
                {
                    Services.PreliminaryOrders.DeleteOrder(preliminaryOrder);
                }
                ClosePopup();
            }
        }
    }
}
