/*
 * Verifies a guest by SMS. One handler has the BraratroCard51 service generate and send a code and
 * keeps it on the model, and the other compares the typed code with that stored code. Sends and
 * wrong entries are each capped at MaxAttemptsNumber, and the wrong-entry counter restarts with
 * every new code. When an order is present, each sent code is also recorded in
 * SmsVerificationThrottle under the order id and phone number, and that record is removed after a
 * match. ClosePopup(true) reports success and ClosePopup(false) reports failure.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.BraratroCard51 {
    /// <summary>
    /// Контроллер проверки гостя для карт классов BraratroCard51
    /// </summary>
    public sealed class BraratroCard5VerificationController : PopupController {
        private readonly IBraratroCard5VerificationModel model;

        /// <summary>
        /// Shared limit for both the number of codes sent and the wrong entries allowed per code.
        /// </summary>
        private const int MaxAttemptsNumber = 3;

        /// <summary>
        /// Создать экземпляр Контролера для отправки SMS с кодом верификации гостя
        /// </summary>
        public BraratroCard5VerificationController(IBraratroCard5VerificationModel model, IPopup control) : base(control) {
            if(model == null) {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;

            Events.BraratroCard5SendVerificationCode += Events_BraratroCard5SendVerificationCode;
            Events.BraratroCard5Verify += Events_BraratroCard5Verify;
        }

        #region Events

        private void Events_BraratroCard5Verify(object sender, RoutedEventArgs e) {
            // After three wrong entries for the current code, checks only show this error until a
            // new code is sent.
            if(model.TryVerifyCurrentCodeCount >= MaxAttemptsNumber) {
                Controller.MessageBox.ShowError(BrarovoCard5LocalResources.NumberOfAttemptsToEnterTheCurrentVerirficationCodeExceeded);
                return;
            }
			
			if(model.VerificationCodeNumpadState.StringValue != model.CurrentVerificationCode) {
				// For example, the third wrong entry raises the count to 3, so the message already
				// reports the limit instead of asking the user to try again.
				++model.TryVerifyCurrentCodeCount;
				Controller.MessageBox.ShowError(
					model.TryVerifyCurrentCodeCount == MaxAttemptsNumber
					? BrarovoCard5LocalResources.NumberOfAttemptsToEnterTheCurrentVerirficationCodeExceeded
					: BrarovoCard5LocalResources.IncorrectCodeTryAgain);
				return;
			}

			if(model.Order != null)
			{
				// Drops the cached code for this order and phone pair once verification succeeds.
				SmsVerificationThrottle.Remove(model.Order.Id, model.PhoneNumber);
			}

			ClosePopup(true);
		}

        private void Events_BraratroCard5SendVerificationCode(object sender, RoutedEventArgs e) {
			// Once three codes have been sent, the popup closes as failed.
			if(model.SentVerificationCodesCount >= MaxAttemptsNumber) {
				Controller.MessageBox.ShowError(BrarovoCard5LocalResources.NumberOfSentVerificationMesagesExceeded);
				ClosePopup(false);
				return;
			}

			try
			{
				var responseCode = Controller.ViewManager.ExecuteWithProgressBar(
					Controller.Services.BraratroCard51.GenerateAndSendVerificationCode(model.PhoneNumber, model.Order?.Id),
					BrarovoCard5LocalResources.GuestVerificationCodeSending);

				// The returned code is kept on the model and compared locally by the verify
				// handler.
				model.CurrentVerificationCode = responseCode;
				++model.SentVerificationCodesCount;
				// Each new code gets a fresh set of three entry attempts.
				model.TryVerifyCurrentCodeCount = 0;
				if (model.Order != null)
				{
					SmsVerificationThrottle.Record(model.Order.Id, model.PhoneNumber, responseCode);
				}
				// В сервисе предусмотрен лимит SMS-сообщений в час,
				// при переборе гостю присылается спам
				// Запретим пользоваться верификацией чаще раза в минуту
				model.StartSendVerificationCodeButtonTimeout(timeoutSec: 60);
			}
			catch (BraratroCard51Exception ex) {
                // When the service does not deny authorization on verification failure and an
                // order exists, a send failure is logged and treated as a successful verification.
                // Otherwise the error is shown and the popup closes as failed.
                if (!Controller.Services.BraratroCard51.IsDenyAuthorizationOnVerificationFail && model.Order != null)
                {
                    Log.Info($"Guest ({model.PhoneNumber}) verified in order ({model.Order.Id}) in unexisting connection/zero sms balance.");

                    ClosePopup(true);
                    return;
                }

                Controller.MessageBox.ShowError(ex.Message);
                ClosePopup(false);
            }
		}

        #endregion
    }
}
