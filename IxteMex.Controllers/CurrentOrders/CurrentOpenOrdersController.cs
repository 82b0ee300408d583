/*
 * Controller for the current open orders list. It wires the list's events to the switch handlers
 * inherited from BaseCurrentOrdersController and to its own click handler. A click opens the order
 * normally, or in delete mode runs a chain of checks and confirmations before fast-cancelling it.
 * Every check that fails ends the handler without further action.
 */
using System;

using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.CurrentOrders
{
    internal sealed class CurrentOpenOrdersController : BaseCurrentOrdersController
    {
        private readonly ICurrentOpenOrdersModel model;
        public CurrentOpenOrdersController(ICurrentOpenOrdersModel model)
            : base(model)
        {
            this.model = model;

            Events.SwitchToDocuments += SwitchToDocuments;
            Events.SwitchToPreliminaryOrders += SwitchToPreliminaryOrders;
            Events.SwitchToClosedOrders += SwitchToClosedOrders;
            Events.OpenOrderClick += OpenOrderClick;
        }

        private void OpenOrderClick(object sender, ModelEventArgs<IOpenedOrderInfoModel> e)
        {
            var openedOrderInfo = e.Model;
            if (openedOrderInfo == null)
                throw new ArgumentException("Model is null.");
            // The order operations controller is fetched before the mode check because both
            // branches use it.
            var orderOperations = Controllers.GetOrderOperations();
            if (model.DeleteMode)
            {
                // The order may no longer exist, and then the click is ignored.
                var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(openedOrderInfo.Id);
                if (order == null)
                {
                    return;
                }
                // The model and lock are both disposed on every exit path, releasing the lock even
                // on early return.
                using (var orderModel = ModelFactory.AllOrders.GetOrderDisposable(order))
                using (var lockHolder = orderModel.GetNewLock())
                {
                    // If another holder has the order locked, the click is silently ignored.
                    if (!lockHolder.IsSuccessLock)
                    {
                        return;
                    }
                    // In fast food mode the only open order cannot be deleted while empty. With
                    // one open order that has no items, the message is shown and nothing is
                    // deleted.
                    if (Routine == CashServerRoutine.FastFood && model.OpenOrdersCount == 1 && Services.Orders.IsEmpty(order))
                    {
                        MessageBox.ShowOk(CurrentOrdersLocalResources.OrderDeletionFFSingleEmptyOrderUnavailable,
                                          CurrentOrdersLocalResources.OrderDeletionUnavailableTitle);
                        return;
                    }
                    // Only orders the service says cannot be deleted outside the session must pass
                    // the cafe session check, which is called with true.
                    if (!Services.Orders.CanDeleteOutOfSession(order) &&
                        !orderOperations.PrepareDeleteAndCheckCafeSession(true))
                    {
                        return;
                    }
                    // Prepaid orders need a second, separate check, called with false.
                    if (order.WasPrepaid && !orderOperations.PrepareDeleteAndCheckCafeSession(false))
                    {
                        return;
                    }
                    if (!orderOperations.ConfirmFastCancelOrder(order, false))
                    {
                        return;
                    }
                    // A null result means authorization was not obtained, so cancellation stops
                    // here.
                    var authData = orderOperations.CanUserFastCancelOrder(order, false);
                    if (authData == null)
                    {
                        return;
                    }
                    var orderCancelInfo = orderOperations.BeforeFastCancelOpenedOrder(orderModel, authData);
                    if (orderCancelInfo == null)
                    {
                        return;
                    }
                    // Cancellation runs under the locked objects of the lock just acquired.
                    orderOperations.TryFastCancelOpenedOrder(orderModel, orderCancelInfo, lockHolder.LockedObjects);
                }
            }
            else
                orderOperations.OpenOrder(openedOrderInfo, LockedObjectsTokenExtensions.Empty);
        }
    }
}
