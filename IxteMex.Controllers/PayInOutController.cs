/*
 * Backs the pay-in/pay-out popup. The constructor stores the model, the waiter-debt flag and an
 * optional limit, fetches the pay-in/out operations controller and subscribes to two global
 * events. The exact-sum event copies the model's exact sum into its money numpad. The OK event
 * passes the model, flag and limit to the operations controller and closes the popup with Ok only
 * when that call returns true.
 */
using System;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    internal sealed class PayInOutController : PopupController
    {
        private readonly IPayInOutModel payInOutModel;
        private readonly IPayInOutOperationsController payInOutOperationsController;
        private readonly bool isWaiterDebt;
        /// <summary>
        /// Passed unchanged to MakePayInOrOut; this class does not read it otherwise.
        /// </summary>
        private readonly decimal? limitSum;

        private IPayInOutModel PayInOutModel
        {
            get { return payInOutModel; }
        }

        public PayInOutController(IPayInOutModel payInOutModel, IPopup popup, bool isWaiterDebt, decimal? limitSum)
            : base(popup)
        {
            this.payInOutModel = payInOutModel;
            this.isWaiterDebt = isWaiterDebt;
            this.limitSum = limitSum;

            payInOutOperationsController = Controllers.GetPayInOutOperations();

            Common.Ui.MvcFramework.Events.PayInOutOk += OnPayInOutOk;
            Common.Ui.MvcFramework.Events.PayInOutExactSum += Events_PayInOutExactSum;
        }

        private void Events_PayInOutExactSum(Object sender, EventArgs routedEventArgs)
        {
            payInOutModel.MoneyNumpadState.SetValue(payInOutModel.ExactSum);
        }

        private void OnPayInOutOk(Object sender, EventArgs e)
        {
            // When this returns false the popup stays open and the handler does nothing more.
            if (payInOutOperationsController.MakePayInOrOut(PayInOutModel, isWaiterDebt, limitSum))
            {
                ClosePopup(DialogResult.Ok);
            }
        }
    }
}
