/*
 * Popup controller that collects a certificate code and closes with it as a plain string. The code
 * is either typed into the digit-string model or read from a swiped card's Track2. A separate
 * event toggles the model's full-keyboard flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Data.Exceptions;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.BraratroCard51 {
	public sealed class BraratroCard5BindCertificateController : PopupController {

		private readonly IDigitStringValueInputModel model;

		/// <summary>
		/// Unlike inputEvents, model is not null-checked here, so a null model fails only when a
		/// handler first uses it.
		/// </summary>
		public BraratroCard5BindCertificateController(IDigitStringValueInputModel model, IPopup control, IInputObservable inputEvents) : base(control) {
			if(inputEvents == null) {
				throw new ArgumentNullException(nameof(inputEvents));
			}
			this.model = model;
			// Subscribes only to the general card handler, passing 100 as given. The subscription
			// is registered through AddDisposable.
			AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));
			Events.BraratroCard5BindCertificateOk += Events_BraratroCard5BindCertificateOk;
			Events.BraratroCard5ChangeKeyboard += Events_BraratroCard5ChangeKeyboard;
		}

		private void Events_BraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e) {
			model.ShowFullKeyboard = !model.ShowFullKeyboard;
		}

		private void OnCardRolledEvent(object sender, CardRolledEventArgs e) {
			// The swipe is marked handled before the type check, so even a card that is not a
			// GeneralCard is consumed here and the popup stays open.
			e.Handled = true;
			var generalCard = e.CardInfo as GeneralCard;

			if(generalCard == null) {
				return;
			}
			// Track2 is returned as it is, without the null check the card-auth popup applies.
			ClosePopup(generalCard.Track2);
		}

		private void Events_BraratroCard5BindCertificateOk(object sender, RoutedEventArgs routedEventArgs) {
			ClosePopup(model.StringValue);
		}
	}
}
