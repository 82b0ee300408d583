/*
 * Turns card swipes into guest authorization events. A swipe with an auth-guest track, together
 * with the discount card info, becomes a GuestUser raised through GuestAuthorized. A failed read
 * raises GuestAuthorizationFailed.
 */
using System;

using Brarovo.Framework.Common.CardProcessor;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.EntryCard.OldBraratroCard
{
    /// <summary>
    /// Контроллер авторизации гостя с помощью карты.
    /// </summary>
    internal sealed class GuestAuthorizationController : Controller
    {
        public GuestAuthorizationController(IInputObservable inputEvents)
        {
            if (inputEvents == null)
            {
                throw new ArgumentNullException("inputEvents");
            }

            // The subscription is registered through AddDisposable and passes priority -100 with
            // the card types, the discount type being flagged false.
            AddDisposable(
                inputEvents.SubscribeToCardRolled(
                    OnGuestCardRolled,
                    OnGuestCardFailed,
                    new SubCardHandlerInfo.List
                        {
                            CardTypes.AuthGuest,
                            { CardTypes.Discount, false }
                        },
                    -100));
        }

        private void OnGuestCardRolled(object sender, MultiCardRolledEventArgs e)
        {
            // The card infos are read by the keys authGuest and discount and cast to their
            // interfaces.
            var guestUser = new GuestUser(
                (IGuestAuthCardInfo)e.CardInfos["authGuest"],
                (IDiscountCardInfo)e.CardInfos["discount"]);
            Events.OnGuestAuthorized(this, guestUser);
        }

        private void OnGuestCardFailed(object sender, Brarovo.Framework.Common.EventArgs<object> e)
        {
            Events.OnGuestAuthorizationFailed(this);
        }
    }
}
