/*
 * Drives the past-orders popup: its constructor subscribes to global UI events, and its handlers
 * react to selecting an order, searching again, printing a cash memo and returning an order. In
 * selection mode, selecting an order closes the popup with that order as its result, and the print
 * and return handlers are not subscribed. Otherwise selection only stores the order on the model,
 * and the print and return handlers then read it from there. The print and return handlers treat
 * closed-order info models and past-order models differently, and throw for any other kind.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using MessageBoxResult = IxteMex.Common.MessageBox.DialogResult;

namespace IxteMex.Controllers
{
    internal sealed class PastOrdersScreenController : PopupController
    {
        /// <summary>
        /// SelectedItem on this model is written by the selection handler and read by the print and
        /// return handlers.
        /// </summary>
        private readonly IPastOrdersModel model;

        public PastOrdersScreenController(IPastOrdersModel pastOrdersModel, IPopup popup)
            : base(popup)
        {
            if (pastOrdersModel == null)
            {
                throw new ArgumentNullException("pastOrdersModel");
            }

            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }

            model = pastOrdersModel;

            // SelectionMode is read only here for subscription, so the print and return handlers
            // are wired only when the popup is not choosing an order for a caller.
            if (!model.SelectionMode)
            {
                Common.Ui.MvcFramework.Events.PastOrderCashMemoChequePrint += OnPastOrderCashMemoChequePrint;
                Common.Ui.MvcFramework.Events.PastOrderReturn += OnPastOrderReturn;
            }

            Common.Ui.MvcFramework.Events.PastOrderSelected += OnPastOrderSelected;
            Common.Ui.MvcFramework.Events.SearchAnotherPastOrder += OnSearchAnotherPastOrder;
        }

        private void OnPastOrderSelected(Object sender, IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IClosedOrderBaseModel> e)
        {
            if (model.SelectionMode)
            {
                ClosePopup(e.Model);
            }
            else
            {
                model.SelectedItem = e.Model;
            }
        }

        private void OnSearchAnotherPastOrder(Object sender, EventArgs e)
        {
            ClosePopup();

            // The new search is raised through the UI dispatcher after ClosePopup has been called,
            // with a null argument.
            UiDispatcher.ExecuteAsync(() => Common.Ui.MvcFramework.Events.OnShowPastOrders(null));
        }

        private void OnPastOrderCashMemoChequePrint(Object sender, EventArgs e)
        {
            // On a waiter station the handler warns and returns; nothing is printed and the popup
            // stays open.
            if (Controller.ModelFactory.GroupSettings.IsWaiterStation)
            {
                Controller.MessageBox.ShowWarning(PastOrdersLocalResources.PastOrdersOnWaiterStationWarning);

                return;
            }

            var order = model.SelectedItem;

            // Printing needs a prior selection; without one the handler throws instead of asking
            // the question.
            if (order == null)
            {
                throw new InvalidOperationException();
            }

            var questionText = String.Format(PastOrdersLocalResources.IfToPrintCashMemoChequeQuestion, order.Number, order.CloseTime);

            var messageBoxResult = Controller.MessageBox.Show(questionText,
                PastOrdersLocalResources.IfToPrintCashMemoChequeQuestionTitle,
                MessageBoxButtons.YesNoCancel);

            // Cancel and No leave the popup open, Yes prints and then closes it, and any other
            // result throws.
            switch (messageBoxResult)
            {
                case MessageBoxResult.Cancel:
                case MessageBoxResult.No:
                    return;
                case MessageBoxResult.Yes:
                    {
                        // Closed-order info models print through the order operations controller;
                        // past-order models print their DTO through the print manager and then
                        // fire the cash-memo-printed front event with the current user.
                        var closeOrder = order as IClosedOrderInfoModel;
                        if (closeOrder != null)
                        {
                            Controller.Controllers.GetOrderOperations().PrintCashMemo(closeOrder);
                        }
                        else
                        {
                            var pastOrder = order as IPastOrderModel;
                            if (pastOrder != null)
                            {
                                Controller.PrintManager.PrintCashMemo(pastOrder.PastOrderDto, agentDevice: null);
                                
                                ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(pastOrder.PastOrderDto,
                                    Controller.CurrentUser);
                            }
                            else
                            {
                                throw new ArgumentOutOfRangeException("order");
                            }
                        }
                    }

                    break;
                default:
                    throw new NotSupportedException();
            }

            ClosePopup();
        }

        private void OnPastOrderReturn(Object sender, EventArgs e)
        {
            // As with printing, a missing selection throws.
            var order = model.SelectedItem;

            if (order == null)
            {
                throw new InvalidOperationException();
            }

            var closeOrder = order as IClosedOrderInfoModel;
            if (closeOrder != null)
            {
                // Closed orders open their details view and raise the storno event asynchronously;
                // this path returns without closing the popup.
                Controller.ViewManager.NavigateToClosedOrderDetails(closeOrder, true, true);
                UiDispatcher.ExecuteAsync(() => { Common.Ui.MvcFramework.Events.OnOrderStorno(null, closeOrder); });
                return;
            }

            var pastOrder = order as IPastOrderModel;
            if (pastOrder != null)
            {
                // A past order with any prepay payment is refused with a warning only when the
                // regional prepaid-orders return feature is allowed; the popup then stays open.
                if (pastOrder.Payments.Any(p => p.IsPrepay) &&
                    Controller.Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.PREPAID_ORDERS_RETURN_SPECIFICS))
                {
                    Controller.MessageBox.ShowWarning(PastOrdersLocalResources.PastOrdersWithPrepayWarning);

                    return;
                }

                // Otherwise the popup closes first and the return-products screen is raised
                // asynchronously with the past order.
                ClosePopup();
                UiDispatcher.ExecuteAsync(() => Common.Ui.MvcFramework.Events.OnShowReturnProductsWithClosedOrder(null, pastOrder));
                return;
            }

            throw new ArgumentOutOfRangeException("order");
        }
    }
}
