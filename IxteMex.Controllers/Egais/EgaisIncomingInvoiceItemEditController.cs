/*
 * Lets the user set the actual amount of one incoming EGAIS invoice item, either by scanning
 * excise marks or by typing an amount, and saves the resulting mark confirmation to the server.
 * The constructor wires card-roll input events and UI events to handlers. Each scan confirms the
 * matching mark, sets the actual amount to the confirmed-marks count and marks the model dirty.
 * Cancel, switch-operations and UI lock all go through BeforeExit, which offers to save unsaved
 * changes. The cardRollingCts field is read and written only inside UiDispatcher.Execute callbacks
 * and records whether a barcode read is currently in progress.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MessageBox;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Egais
{
    internal sealed class EgaisIncomingInvoiceItemEditController : Controller
    {
        private readonly IEgaisIncomingInvoiceItemEditModel model;

        /// <summary>
        /// Non-null and not cancelled while a barcode read is in progress. ShowMessage creates it
        /// when a read starts, and cancels and clears it when any other message is shown.
        /// </summary>
        private CancellationTokenSource cardRollingCts;

        /// <summary>
        /// Delay in milliseconds, as passed to Task.Delay, between a completed read and clearing
        /// the reading notification.
        /// </summary>
        private const int ClearMessageDelay = 600;

        public EgaisIncomingInvoiceItemEditController(IEgaisIncomingInvoiceItemEditModel model, IInputObservable inputEvents)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            if (inputEvents == null)
                throw new ArgumentNullException("inputEvents");

            this.model = model;

            // These subscriptions are registered through AddDisposable, which ties their lifetime
            // to the controller.
            AddDisposable(inputEvents.SubscribeToCardRollStarted(this.CardSlideStartedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollCompleted(this.CardRollCompletedHandler));
            AddDisposable(inputEvents.SubscribeToCardRollFailed(this.CardRollFailedHandler));

            Events.EgaisIncomingInvoiceItemActualAmountEdit += this.Events_EgaisIncomingInvoiceItemActualAmountEdit;
            Events.EgaisIncomingInvoiceItemMarkConfirmClear += this.Events_EgaisIncomingInvoiceItemMarkConfirmClear;
            Events.EgaisIncomingInvoiceItemSave += this.Events_EgaisIncomingInvoiceItemSave;
            Events.EgaisIncomingInvoiceItemLockUI += this.Events_EgaisIncomingInvoiceItemLockUI;
            Events.EgaisIncomingInvoiceItemSwitchToAdditionalOperations += this.Events_EgaisIncomingInvoiceItemSwitchToAdditionalOperations;
            Events.EgaisIncomingInvoiceItemCancelChanges += this.Events_EgaisIncomingInvoiceItemCancelChanges;
            Events.EgaisMarkBarcodeScanned += this.Events_EgaisMarkBarcodeScanned;
            // Old-format and new-format mark scans share one handler.
            Events.EgaisMarkNewFormatBarcodeScanned += this.Events_EgaisMarkBarcodeScanned;
        }

        private void CardSlideStartedHandler(object sender, EventArgs e)
        {
            // Passing true for newCardRollStarted starts a fresh token source and shows the
            // progress bar.
            ShowMessage(EgaisLocalResources.ReadingBarCode, MessageType.Notification, true, true);
            Log.Info("Start reading the barcode.");
        }

        private void CardRollCompletedHandler(object sender, CardRollCompletedEventArgs args)
        {
            UiDispatcher.Execute(() =>
            {
                // If another message has already ended the read, for example a scan result or a
                // failure, no clear is scheduled.
                if (cardRollingCts == null || cardRollingCts.IsCancellationRequested)
                    return;

                // After 600 ms the reading text is cleared unless the token is cancelled first,
                // because NotOnCanceled skips the continuation. The clear also passes
                // showOnlyIfCardRollInProgress, so it is dropped if the read has ended in the
                // meantime.
                Task.Delay(ClearMessageDelay, cardRollingCts.Token).ContinueWith(_ => ShowMessage(string.Empty, MessageType.Notification, false, true),
                    TaskContinuationOptions.NotOnCanceled);
            });

            Log.Info("Completed reading the barcode.");
        }

        private void CardRollFailedHandler(object sender, EventArgs<object> args)
        {
            // The failure payload is cast to string, so a value of any other type throws
            // InvalidCastException.
            var barcode = ((string)args.Value).ToLower(CultureInfo.InvariantCulture);
            var message = barcode.IsNullOrEmpty() ? String.Empty : String.Format(EgaisLocalResources.ErrorReadBarcodeFormat, barcode);

            // Showing the error ends the read and cancels any pending delayed clear. An empty
            // barcode produces empty error text.
            ShowMessage(message, MessageType.Error, false);

            if (!barcode.IsNullOrEmpty())
                Log.Info("Error when reading the barcode: " + barcode);
        }

        private void Events_EgaisIncomingInvoiceItemActualAmountEdit(object sender, RoutedEventArgs e)
        {
            // A non-null Capacity adds the integer-amount hint. The popup enforces integral values
            // in every case.
            var restrictionMessage = model.Capacity != null ? EgaisLocalResources.PackedItemAmountShouldBeIntegerHint : null;
            // The popup is bounded from zero to model.Amount and starts at the current
            // ActualAmount. A null result means the user cancelled, and nothing changes.
            var decimalData = ViewManager.ShowSimpleAmountEditPopup(EgaisLocalResources.EditBeerActualAmountHeaderText,
                model.EgaisProductFullName, null, model.ActualAmount, decimal.Zero, model.Amount, integralValuesOnly: true, hint: restrictionMessage);
            if (decimalData == null)
                return;

            model.UpdateActualAmount(decimalData.Value);
            model.SetDirty(true);
        }

        private void Events_EgaisIncomingInvoiceItemMarkConfirmClear(object sender, ModelEventArgs<IEgaisIncomingInvoiceItemMarkEditModel> e)
        {
            // The amount is recomputed only when ClearConfirmation reports true, and it is then
            // taken from the marks that are still confirmed.
            if (e.Model.ClearConfirmation())
            {
                model.UpdateActualAmount(model.ConfirmedMarksCount);
                model.SetDirty(true);
            }
        }

        private void Events_EgaisIncomingInvoiceItemSave(object sender, RoutedEventArgs e)
        {
            SaveChanges();
        }

        private void Events_EgaisIncomingInvoiceItemLockUI(object sender, RoutedEventArgs e)
        {
            // Office-authenticated sessions lock through the check-auth-type path without a save
            // prompt. Any other session must pass BeforeExit first, so choosing Cancel in the
            // prompt leaves the screen unlocked.
            if (Services.CurrentUser.ActiveSession.AuthType == AuthType.Office)
                Common.Ui.MvcFramework.Events.OnLockUIWithCheckAuthType(sender, e);
            else if (BeforeExit())
                Common.Ui.MvcFramework.Events.OnLockUI(sender, e);
        }

        private void Events_EgaisIncomingInvoiceItemCancelChanges(object sender, RoutedEventArgs e)
        {
            CancelChangesAndNavigateAfter(() => ViewManager.NavigateBackSafe());
        }

        private void Events_EgaisIncomingInvoiceItemSwitchToAdditionalOperations(object sender, RoutedEventArgs e)
        {
            CancelChangesAndNavigateAfter(() => ViewManager.NavigateToAdditionalOperations());
        }

        /// <summary>
        /// Runs the navigation only when BeforeExit allows leaving. A null navigation throws before
        /// any prompt is shown.
        /// </summary>
        private void CancelChangesAndNavigateAfter(Action navigation)
        {
            if (navigation == null)
                throw new ArgumentNullException("navigation");

            if (!BeforeExit())
                return;

            navigation();
        }

        /// <summary>
        /// Returns true when leaving is allowed: the model is clean, the user chose No and discards
        /// changes, or the user chose Yes and SaveChanges succeeded. Cancel, or a dialog closed
        /// with None, keeps the user on the screen.
        /// </summary>
        private bool BeforeExit()
        {
            if (!model.IsDirty)
                return true;

            var result = MessageBox.Show(CommonUILocalResources.SaveChangesBeforeExitQuestion,
                CommonUILocalResources.Confirm,
                Common.MessageBox.MessageBoxButtons.YesNoCancel);

            switch (result)
            {
                case DialogResult.Yes:
                    return SaveChanges();

                case DialogResult.No:
                    return true;

                case DialogResult.Cancel:
                    return false;

                case DialogResult.None:
                    return false;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Precondition: the model must be dirty, otherwise InvalidOperationException is thrown.
        /// Returns true only when the server accepted and validated the save.
        /// </summary>
        private bool SaveChanges()
        {
            if (!model.IsDirty)
                throw new InvalidOperationException();

            DocumentValidationResult result;

            try
            {
                // Connection and internal service errors both show the generic server-unavailable
                // text. Other BrarovoServiceException instances show their AdditionalMesssage.
                result = ViewManager.ExecuteWithProgressBar(() => Services.EgaisFrontDocuments.SaveOrUpdateMarkConfirm(model.MarkConfirm),
                    EgaisLocalResources.DataExchangeWithServer);
            }
            catch (BrarovoServiceConnectionException)
            {
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                return false;
            }
            catch (BrarovoServiceInternalException)
            {
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                return false;
            }
            catch (BrarovoServiceException ex)
            {
                MessageBox.ShowError(ex.AdditionalMesssage);
                return false;
            }

            // When the server rejects the document, its error is shown and the model stays dirty.
            if (!result.Valid)
            {
                MessageBox.ShowError(result.ErrorMessage);
                return false;
            }

            // The dirty flag is cleared only here, after a valid save.
            model.SetDirty(false);
            return true;
        }

        private void Events_EgaisMarkBarcodeScanned(object sender, EventArgsWithResult<IBarcode, bool> e)
        {
            var egaisMarkBarcode = e.Value.BarcodeString;
            // The match is an exact, culture-invariant, case-sensitive comparison. Two marks with
            // the same string would make SingleOrDefault throw.
            var mark = model.Marks.SingleOrDefault(m => string.Equals(m.Mark, egaisMarkBarcode, StringComparison.InvariantCulture));
            if (mark == null)
            {
                ShowMessage(string.Format(EgaisLocalResources.MarkConfirmNotFoundFormat, egaisMarkBarcode), MessageType.Error, false);
                return;
            }

            // A mark with ConfirmCount 0 gets a success notice. An already confirmed mark gets a
            // repeat warning but is still passed to Confirm again.
            if (mark.ConfirmCount == 0)
                ShowMessage(string.Format(EgaisLocalResources.MarkConfirmSuccessFormat, egaisMarkBarcode), MessageType.Notification, false);
            else
                ShowMessage(string.Format(EgaisLocalResources.MarkConfirmRepeatedFormat, egaisMarkBarcode), MessageType.Warning, false);

            mark.Confirm();
            // The actual amount follows the confirmed count. For example, three confirmed marks
            // give an actual amount of 3.
            model.UpdateActualAmount(model.ConfirmedMarksCount);
            model.SetDirty(true);
        }

        /// <summary>
        /// A new read replaces the token source. Any other message ends the current read. With
        /// showOnlyIfCardRollInProgress the message is dropped when no read is active, for example
        /// a delayed clear that arrives after a failure was already shown.
        /// </summary>
        private void ShowMessage(string message, MessageType type, bool newCardRollStarted, bool showOnlyIfCardRollInProgress = false)
        {
            UiDispatcher.Execute(() =>
            {
                var isCardRollInProgress = cardRollingCts != null && !cardRollingCts.IsCancellationRequested;
                if (newCardRollStarted)
                {
                    cardRollingCts = new CancellationTokenSource();
                }
                else
                {
                    if (showOnlyIfCardRollInProgress && !isCardRollInProgress)
                        return;

                    cardRollingCts?.Cancel();
                    cardRollingCts = null;
                }

                // The progress bar stays visible only for the message that starts a read.
                model.ProgressBarVisible = newCardRollStarted;
                model.MarkConfirmText = message;
                model.MarkConfirmMessageType = type;
            });
        }
    }
}
