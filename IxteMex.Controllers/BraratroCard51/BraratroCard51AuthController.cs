/*
 * Popup controller that authorizes by card number. The number comes either from a swiped card or
 * from the numpad in the model, and either way the popup closes with authorization data searched
 * by card number. A separate event opens the photo-identification popup and passes its result on
 * as this popup's result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ValueRangeConstraints;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.BraratroCard51 {
	/// <summary>
	/// Контроллер Popup "Авторизация по braratroCard"
	/// </summary>
	public sealed class BraratroCard51AuthController : PopupController {

		private readonly IBraratroCard51AuthModel model;

		internal BraratroCard51AuthController(IBraratroCard51AuthModel model, IPopup popup, IInputObservable inputEvents) : base(popup) {
			if(model == null) {
				throw new ArgumentNullException(nameof(model));
			}

			if(inputEvents == null) {
				throw new ArgumentNullException(nameof(inputEvents));
			}

			this.model = model;
			// Subscribes to both the braratroCard5 and the general card handlers, so either kind
			// of swipe reaches OnCardRolledEvent. The subscription is handed to AddDisposable
			// together with the controller's other disposables.
			AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, OnCardRollFailEvent, new SubCardHandlerInfo.List {
				{"braratroCard5", false},
				{"general", false}
			}));

			Events.BraratroCard51AuthOk += Events_BraratroCard51AuthOk;
			Events.BraratroCard51StartAuthByPhotoGuestCard += Events_BraratroCard51AuthByPhoto;
		}

		private void OnCardRolledEvent(object sender, MultiCardRolledEventArgs e) {
			// The braratroCard5 card number wins. The general card's Track2 is used only when that
			// entry is not a BraratroCard5Card.
			var cardInfo = e.CardInfos["braratroCard5"] as BraratroCard5Card;
			string cardNumber;
			if(cardInfo != null) {
				cardNumber = cardInfo.CardNumber;
			} else {
				var generalCard = e.CardInfos["general"] as GeneralCard;
				cardNumber = generalCard?.Track2;
			}

			// A swipe that gives no number is ignored and the popup stays open: neither card type
			// matched, or the general card had a null Track2.
			if(cardNumber == null) {
				return;
			}
			// byCardRolling is true here because the number came from a swipe; the OK button path
			// passes false.
			ProcessByCardNumber(cardNumber, SearchScope.CardNumber, true);
		}

		private void OnCardRollFailEvent(object sender, EventArgs<object> e) {
			Controller.Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, BrarovoCard5LocalResources.BraratroCard5Module, CommonConstants.RemoveWarningMessagesInterval);
		}

		private void Events_BraratroCard51AuthOk(object sender, RoutedEventArgs e) {
			ProcessByCardNumber(model.CardNumberNumpadState.StringValue, SearchScope.CardNumber, false);
		}

		private void Events_BraratroCard51AuthByPhoto(object sender, RoutedEventArgs e) {
			var filter = Controller.ViewManager.ShowBraratroCard51AuthByPhotoPopup(false);
			// A null result means the photo popup gave no authorization, so this popup stays open.
			// Otherwise that result is passed on unchanged.
			if(filter != null) {
				ClosePopup(filter);
			}
		}

		private void ProcessByCardNumber(string cardNumber, SearchScope searchScope, bool byCardRolling) {
			// Both the swipe path and the numpad path end here, closing the popup with the number
			// as its search value.
			ClosePopup(new AuthorizationData(cardNumber, searchScope, false, byCardRolling));
		}
	}
}
