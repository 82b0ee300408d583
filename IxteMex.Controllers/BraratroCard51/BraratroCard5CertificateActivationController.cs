/*
 * Activates a certificate from either a rolled card's Track2 or the number typed on the numpad,
 * and can first bind it to a guest found through a separate auth popup. The guest search switches
 * off card-roll handling for as long as its nested popup is open, so a card rolled then is not
 * treated as a certificate here. The AuthData it stores on the model is passed to the activation
 * service call and also decides which success message appears. A successful activation closes the
 * popup, while a BrarovoException keeps it open and shows the error.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.BraratroCard51 {
    /// <summary>
    /// Контроллер активации сертификатов для карт классов BraratroCard51
    /// </summary>
    public sealed class BraratroCard5CertificateActivationController : PopupController {
        
        /// <summary>
        /// Supplies the numpad text and keyboard mode, plus the AuthData and Order that are read at
        /// activation time.
        /// </summary>
        private readonly IBraratroCard5CertificateActivationModel model;
        /// <summary>
        /// Gate for OnCardRolledEvent: it is true except inside a WithoutCardProcessing scope.
        /// </summary>
        private bool processCardRoll = true;

        /// <summary>
        /// Инициализадия активации сертификата
        /// </summary>
        public BraratroCard5CertificateActivationController(IBraratroCard5CertificateActivationModel model, IPopup control, IInputObservable inputEvents) : base(control) {
            if(model == null) {
                throw new ArgumentNullException(nameof(model));
            }
            if(inputEvents == null) {
                throw new ArgumentNullException(nameof(inputEvents));
            }

            this.model = model;

            AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));
            Events.BraratroCard5ActivateCertificate += Events_BraratroCard5ActivateCertificate;
            Events.BraratroCard5SetCetificateGuest += Events_BraratroCard5SetCetificateGuest;
            Events.BraratroCard5ChangeKeyboard += Events_BraratroCard5ChangeKeyboard;
        }

        private void Events_BraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e)
        {
            // Each click flips the flag, so two clicks return the keyboard to its starting mode.
            model.ShowFullKeyboard = !model.ShowFullKeyboard;
        }

        #region Events

        private void Events_BraratroCard5SetCetificateGuest(object sender, RoutedEventArgs routedEventArgs) {
            // The disposable sets processCardRoll back to true when the block exits, including on
            // the early return or an exception.
            using(WithoutCardProcessing()) {
                var authData = Controller.ViewManager.ShowBraratroCard51AuthPopup();
                // A null result means the auth popup was closed without credentials, and nothing
                // changes.
                if(authData == null) {
                    return;
                }

                var authorizeResult = Controller.ViewManager.ExecuteWithProgressBar(
                    Controller.Services.BraratroCard51.TryFindGuest(authData),
                    CommonUILocalResources.SearchProcessing);

                // A null result from TryFindGuest means no guest matched the credential.
                if(authorizeResult != null) {
                    Controller.MessageBox.ShowInfo(
                        String.Format(
                            BrarovoCard5LocalResources.CertificateWillBeBindedToGuestFormat,
                            authorizeResult.UserData.FullName));

                    // AuthData is stored only after a guest is found, so a failed search leaves
                    // any earlier binding in place.
                    model.AuthData = authData;
                }
                else {
                    string messageBoxFormat;
                    // Only card-number and track searches have a message, and any other
                    // SearchScope throws IndexOutOfRangeException out of the handler.
                    switch(authData.SearchScope) {
                        case SearchScope.CardNumber:
                            messageBoxFormat = BrarovoCard5LocalResources.GuestByCardNumberNotFoundFormat;
                            break;
                        case SearchScope.CardTrack:
                            messageBoxFormat = BrarovoCard5LocalResources.GuestByTrackNotFoundFormat;
                            break;
                        default:
                            throw new IndexOutOfRangeException(authData.SearchScope.ToString());
                    }

                    Controller.MessageBox.ShowError(String.Format(messageBoxFormat, authData.Credential));
                }
            }
        }

        private void Events_BraratroCard5ActivateCertificate(object sender, RoutedEventArgs e) {
            ActivateCertificate(model.CardNumberNumpadState.StringValue);
        }
        #endregion

        #region CardRolled

        private void OnCardRolledEvent(object sender, CardRolledEventArgs e) {
			// While suppressed, the event is returned without setting Handled, so it stays
			// unhandled for other subscribers.
			if (!processCardRoll)
				return;
            // Handled is set before the type check, so a roll of any other card type is consumed
            // here and activates nothing.
            e.Handled = true;

			var brarovoCard = e.CardInfo as GeneralCard;
            if (brarovoCard == null) {
                return;
            }
            
            ActivateCertificate(brarovoCard.Track2);
        }

        #endregion

        private void ActivateCertificate(string certificateNumber) {
            try {
                // AuthData may be null (no guest binding), and a missing Order gives a null order
                // id.
                Controller.ViewManager.ExecuteWithProgressBar(
                    Controller.Services.BraratroCard51.ActivateCertificate(
                        certificateNumber,
                        model.AuthData,
                        model.Order?.Id),
                    BrarovoCard5LocalResources.CertificateActivationProgress);
                Controller.MessageBox.ShowInfo(model.AuthData != null
                    ? BrarovoCard5LocalResources.CertificateActivatedAndBindedToGuestSuccessfully
                    : BrarovoCard5LocalResources.CertificateActivatedSuccessfully);

                // The popup closes only on success; after a BrarovoException it stays open for
                // another try, and other exception types are not caught here.
                ClosePopup();
            } catch (BrarovoException e) {
                Controller.MessageBox.ShowError(e.Message);
            }
        }
        
        /// <summary>
        /// Sets the flag to false and returns a disposable that sets it back to true. Nesting is
        /// not counted, so the first disposal re-enables processing.
        /// </summary>
        private IDisposable WithoutCardProcessing()
        {
            processCardRoll = false;
			
            return Disposable.Create(() =>
			{
                processCardRoll = true;
			});
		}
	}
}
