/*
 * Waits in a popup for a card swipe, stores the card on the model and closes with OK. The card
 * subscription is registered through AddDisposable so it is released with the controller.
 */
using Brarovo.CashServer.Services;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Controllers
{
	public sealed class MagnetCardListenerController : PopupController
	{
		private readonly IMagnetCardListenerModel magnetCardModel;

	    public MagnetCardListenerController(IMagnetCardListenerModel magnetCardModel, IPopup control, IInputObservable inputEvents) : base(control)
	    {
		    this.magnetCardModel = magnetCardModel;
			AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "general", 100));
	    }

		private void OnCardRolledEvent(object sender, CardRolledEventArgs e)
		{
			// CardInfo must be a GeneralCard, or this cast throws before the popup can close.
			magnetCardModel.Card = (GeneralCard)e.CardInfo;
			ClosePopup(DialogResult.Ok);
		}
	}
}
