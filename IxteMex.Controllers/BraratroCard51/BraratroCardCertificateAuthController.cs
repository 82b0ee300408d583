/*
 * Collects a certificate credential and returns it as the popup result, taken either from a rolled
 * card's Track2 or from the text typed on the numpad. Both paths end in ProcessCertificate, which
 * passes the string to ClosePopup unchanged. The keyboard event only flips ShowFullKeyboard on the
 * model.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;

namespace IxteMex.Controllers.BraratroCard51
{
    /// <summary>
	/// Контроллер авторизации для карт классов BraratroCard51
	/// </summary>
    public sealed class BraratroCardCertificateAuthController : PopupController
    {
        private readonly IBraratroCardCertificateAuthModel model;

		#region Initialize

		internal BraratroCardCertificateAuthController(IBraratroCardCertificateAuthModel model, IPopup popup, IInputObservable inputEvents)
			: base(popup)
        {
            if(model == null) {
                throw new ArgumentNullException(nameof(model));
            }
            if(inputEvents == null) {
                throw new ArgumentNullException(nameof(inputEvents));
            }

            this.model = model;

            // The card-roll subscription goes through AddDisposable rather than being kept in a
            // field.
            AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));

            Events.BraratroCard51AuthOk += Events_BraratroCard51AuthOk;
            Events.BraratroCard5ChangeKeyboard += Events_BraratroCard5ChangeKeyboard;
        }

        private void Events_BraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e)
        {
            model.ShowFullKeyboard = !model.ShowFullKeyboard;
        }

        #endregion

        #region CardRolled

        private void OnCardRolledEvent(object sender, CardRolledEventArgs e) {
            // Every roll is marked handled, and the card info is cast directly to GeneralCard,
            // whose Track2 becomes the credential.
            e.Handled = true;
			var brarovoCard = (GeneralCard)e.CardInfo;
			ProcessCertificate(brarovoCard.Track2);
		}

        #endregion

        #region Events

        private void Events_BraratroCard51AuthOk(object sender, RoutedEventArgs e) {
			ProcessCertificate(model.CardNumberNumpadState.StringValue);
		}

        #endregion

		/// <summary>
		/// Both input paths end here, so the popup's result is exactly the raw credential string,
		/// even when nothing was typed.
		/// </summary>
		private void ProcessCertificate(string credential)
		{
			ClosePopup(credential);
		}
	}
}
