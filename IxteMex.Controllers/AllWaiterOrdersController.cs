/*
 * Controls the popup listing one waiter's open orders. The IsDeleteMode flag on the model decides
 * what a click on an order does: normally it opens the order through the shared order-operations
 * controller, and in delete mode it deletes the order. The delete button toggles this mode, and
 * the add button turns it off and raises an order click for a new slot.
 */
using System.Linq;
using System.Windows;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер окна заказов официанта
    /// </summary>
    internal sealed class AllWaiterOrdersController : PopupController
    {
        #region CONSTRUCTORS

        public AllWaiterOrdersController(IAllWaiterOrdersModel model, IPopup popup) : base(popup)
        {
            orderOperationsController = Controllers.GetOrderOperations();
            allWaiterOrdersModel = model;
            Events.AllWaiterOrdersOrderClick += Events_AllWaiterOrdersOrderClick;
            Events.AllWaiterOrdersAddOrder += Events_AllWaiterOrdersAddOrder;
            Events.AllWaiterOrdersDeleteOrder += Events_AllWaiterOrdersDeleteOrder;
        }

        #endregion

        #region METHODS

        private void Events_AllWaiterOrdersOrderClick(object sender, ModelEventArgs<IOpenedOrderInfoModel> args)
        {
            // The same click event either opens or deletes an order, depending on the current
            // mode.
            if (!allWaiterOrdersModel.IsDeleteMode)
            {
                // Opens a single order, passed as a one-element list, with an empty lock token.
                orderOperationsController.OpenOrder(args.Model.AsSequence().ToList(),
                    LockedObjectsTokenExtensions.Empty);
            }
            else
            {
                OrderToDeleteClick(args.Model);
            }
        }

        private void Events_AllWaiterOrdersAddOrder(object sender, RoutedEventArgs args)
        {
            // Adding an order always leaves delete mode, so the next order click opens an order
            // again.
            allWaiterOrdersModel.IsDeleteMode = false;

            // The slot model is built for position -1 with the popup's waiter and is disposed once
            // OnOrderClick returns.
            using (var waiterSlotModel = Controller.ModelFactory.GetPositionOrderWaiter(-1, allWaiterOrdersModel.Waiter))
                Events.OnOrderClick(this, waiterSlotModel);
        }

        private void Events_AllWaiterOrdersDeleteOrder(object sender, RoutedEventArgs args)
        {
            // Each press of the delete button flips the mode.
            allWaiterOrdersModel.IsDeleteMode = !allWaiterOrdersModel.IsDeleteMode;
        }

        private void OrderToDeleteClick(IOpenedOrderInfoModel orderInfo)
        {
            orderOperationsController.DeleteOrder(orderInfo);
        }

        #endregion

        #region FIELDS

        private readonly IOrderOperationsController orderOperationsController;
        private readonly IAllWaiterOrdersModel allWaiterOrdersModel;

        #endregion
    }
}
