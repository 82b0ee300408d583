/*
 * Turns three popup button events into popup closes. Choosing to split the payment across cash
 * registers closes with true, choosing not to split closes with false, and cancelling closes with
 * no argument.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class MultiCashRegistersPaymentModeSelectionController : PopupController
    {
        public MultiCashRegistersPaymentModeSelectionController(IPopup control) : base(control)
        {
            Events.MultiCashRegistersPaymentModeSelection_ShouldSplit += CashRegistersPaymentInfo_ShouldSplit;
            Events.MultiCashRegistersPaymentModeSelection_DontSplit += CashRegistersPaymentInfo_DontSplit;
            Events.MultiCashRegistersPaymentModeSelection_Cancel += CashRegistersPaymentInfo_Cancel;
        }

        private void CashRegistersPaymentInfo_ShouldSplit(object _1, System.Windows.RoutedEventArgs _2)
        {
            ClosePopup(true);
        }

        private void CashRegistersPaymentInfo_DontSplit(object _1, System.Windows.RoutedEventArgs _2)
        {
            ClosePopup(false);
        }

        private void CashRegistersPaymentInfo_Cancel(object _1, System.Windows.RoutedEventArgs _2)
        {
            // No argument is passed here, unlike the two choices above, so cancelling stays
            // distinct from both true and false.
            ClosePopup();
        }
    }
}
