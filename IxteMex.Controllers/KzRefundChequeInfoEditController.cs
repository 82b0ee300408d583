/*
 * Lets the user fill in the details of the cheque being refunded in a popup, either by hand or by
 * scanning the cheque's fiscal QR code. Each edit event opens a picker popup seeded from the
 * current model value and writes back only when the popup returns a value, so cancelling leaves
 * the field unchanged. A scanned barcode that parses fills the registration number, date, time,
 * sum and fiscal sign in one step. Card-roll events only show and hide the model's progress bar.
 */
#nullable enable
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class KzRefundChequeInfoEditController : PopupControllerWithLocks
    {
        /// <summary>
        /// Upper bound passed to the time popup, with zero as the lower bound, so any time within
        /// one day can be entered.
        /// </summary>
        private static readonly TimeSpan MaxDayTimeSpan = new TimeSpan(23, 59, 59);
        /// <summary>
        /// The order of the labels matters: OfflineTypeIndex selects the Offline entry, and the
        /// chooser's answer is compared against it.
        /// </summary>
        private static readonly string[] ChequeTypes = new []
        {
            KzRefundChequeLocalResources.Online,
            KzRefundChequeLocalResources.Offline
        };

        private const int OfflineTypeIndex = 1;
        
        /// <summary>
        /// Receives every edited value; the controller holds no field state of its own.
        /// </summary>
        private readonly IKzRefundChequeInfoModel model;

        /// <summary>
        /// The card-roll subscriptions are registered through AddDisposable, while the edit and
        /// barcode handlers are attached to the static Events members.
        /// </summary>
        public KzRefundChequeInfoEditController(IKzRefundChequeInfoModel model, IPopup control, IInputObservable inputEvents, ILockedObjectsToken token) :
                base(control, token)
        {
            this.model = model;
            Events.KzRefundChequeInfoEditChequeType += OnEditChequeType;
            Events.KzRefundChequeInfoEditDate += OnEditDate;
            Events.KzRefundChequeInfoEditTimeOfDay += OnEditTimeOfDay;
            Events.KzRefundChequeInfoEditFiscalSign += OnEditFiscalSign;
            Events.KzRefundChequeInfoEditRegistrationNumber += OnEditRegistrationNumber;
            Events.KzRefundChequeInfoEditSum += OnEditSum;
            AddDisposable(inputEvents.SubscribeToCardRollStarted(CardRollStartedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollCompleted(CardRollCompletedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollFailed(CardRollFailedHandler));
            Events.BarcodeReceived += Events_BarcodeReceived;
        }

        /// <summary>
        /// Started turns the progress bar on; both Completed and Failed turn it off, so it is
        /// hidden whichever way the roll ends.
        /// </summary>
        private void CardRollStartedHandler(object sender, EventArgs e)
        {
            model.ProgressBarVisible = true;
        }

        private void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs e)
        {
            model.ProgressBarVisible = false;
        }

        private void CardRollFailedHandler(object sender, EventArgs e)
        {
            model.ProgressBarVisible = false;
        }

        private void Events_BarcodeReceived(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            // A barcode that is not a fiscal QR code shows a warning and leaves every model field
            // as it was.
            if (!QrCodeFiscalKz.TryParse(e.Value.BarcodeString, out var fiscalKz))
            {
                Controller.MessageBox.ShowWarning(CommonUILocalResources.UnknownBarcode);
                return;
            }

            model.RegistrationNumber = fiscalKz.RegistrationNumber;
            // The single parsed DateTime is split across two fields: a value of day D at 14:30
            // gives Date as D at midnight and TimeOfDay as 14:30. The cheque type (Offline) is not
            // changed by a scan.
            model.Date = fiscalKz.DateTime.Date;
            model.TimeOfDay = fiscalKz.DateTime.TimeOfDay;
            model.Sum = fiscalKz.Sum;
            model.FiscalSign = fiscalKz.FiscalSign.ToString();
        }

        private void OnEditChequeType(object sender, RoutedEventArgs e)
        {
            // Nothing changes when the chooser returns no value; any choice other than the Offline
            // label sets Offline to false.
            var selectedType = ViewManager.ShowChooserPopup(ChequeTypes, KzRefundChequeLocalResources.ChequeType);
            if (selectedType.HasValue)
            {
                model.Offline = selectedType.Value == ChequeTypes[OfflineTypeIndex];
            }
        }

        private void OnEditDate(object sender, RoutedEventArgs e)
        {
            // An unset date opens the numpad at today's date.
            var initialDate = model.Date ?? DateTime.Today;

            var result = ViewManager.ShowDateNumpadPopup(initialDate);

            if (result.HasValue)
            {
                model.Date = result;
            }
        }

        private void OnEditTimeOfDay(object sender, RoutedEventArgs e)
        {
            // An unset time opens the popup at 12:00.
            var initialDate = model.TimeOfDay ?? TimeSpan.FromHours(12);

            // The validator accepts every value, so only the zero to 23:59:59 bounds limit the
            // input; the time is read from the second item of the returned tuple.
            var result = ViewManager.ShowTimePopup(
                initialDate,
                TimeSpan.Zero,
                MaxDayTimeSpan,
                KzRefundChequeLocalResources.EditTimeOfDayPopupTitle,
                false,
                _ => ValidationResult.ValidResult);

            if (result.HasValue)
            {
                model.TimeOfDay = result.Value.Item2;
            }
        }

        private void OnEditFiscalSign(object sender, RoutedEventArgs e)
        {
            // Input is limited to the fiscal sign's maximum length from the QR parser, and a null
            // result means the popup was cancelled.
            string? value = ViewManager.ShowDigitStringPopup(KzRefundChequeLocalResources.ChequeFiscalSign,
                QrCodeFiscalKz.FiscalSignMaxLength, model.FiscalSign);

            if (value != null)
            {
                model.FiscalSign = value;
            }
        }

        private void OnEditRegistrationNumber(object sender, RoutedEventArgs e)
        {
            string? value = ViewManager.ShowDigitStringPopup(KzRefundChequeLocalResources.ChequeRegistrationNumber,
                QrCodeFiscalKz.RegistrationNumberMaxLength, model.RegistrationNumber);

            if (value != null)
            {
                model.RegistrationNumber = value;
            }
        }

        private void OnEditSum(object sender, RoutedEventArgs e)
        {
            // The sum is limited to the range from zero to the QR parser's maximum, and an unset
            // sum opens the popup at 0.
            decimal? result = ViewManager.ShowMoneyPopup(
                KzRefundChequeLocalResources.EditSumPopupTitle,
                decimal.Zero,
                QrCodeFiscalKz.MaxPossibleSum,
                model.Sum ?? 0,
                false);

            if (result.HasValue)
            {
                model.Sum = result.Value;
            }
        }
    }
}
