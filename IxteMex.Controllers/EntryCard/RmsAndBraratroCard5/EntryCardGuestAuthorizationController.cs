using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.EntryCard.RmsAndBraratroCard5
{
    /// <summary>
    /// Контроллер авторизации гостя с помощью карты для Entry карты РМС и карт braratroCard 5 (без гостей).
    /// </summary>
    internal sealed class EntryCardGuestAuthorizationController : Controller
    {
        /// <summary>
        /// Subscribes to card swipes that carry a general, discount or braratroCard5 track. The two
        /// parsers flagged false are passed with false while the general one is not, and all three
        /// are registered at priority -100.
        /// </summary>
        public EntryCardGuestAuthorizationController(IInputObservable inputEvents)
        {
            if (inputEvents == null)
            {
                throw new ArgumentNullException("inputEvents");
            }

            AddDisposable(
                inputEvents.SubscribeToCardRolled(
                    OnGuestCardRolled,
                    null,
                    new SubCardHandlerInfo.List
                        {
                            { CardTypes.General },
                            { CardTypes.Discount, false },
                            { CardTypes.BraratroCard5, false }
                        },
                    -100));
        }

        private void OnGuestCardRolled(object sender, MultiCardRolledEventArgs e)
        {
            // Only some of these keys may be filled for a swipe, so each lookup is cast with "as"
            // and checked for null below.
            var discountCard = e.CardInfos["discount"] as IDiscountCardInfo;
            var generalCard = e.CardInfos["general"] as GeneralCard;
            var braratroCard5 = e.CardInfos["braratroCard5"] as BraratroCard5Card;
            string cardNumber = null;

            // The order of precedence matters: a discount card number wins over an braratroCard5
            // number, which wins over the raw general Track2.
            if (discountCard != null)
            {
                cardNumber = discountCard.Card;
            }
            else if (braratroCard5 != null)
            {
                cardNumber = braratroCard5.CardNumber;
            }
            else if (generalCard != null)
            {
                cardNumber = generalCard.Track2;
            }
            
            // If no parser gave a usable number, nothing is searched and no guest is authorized.
            if (cardNumber.IsNullOrWhiteSpace())
            {
                Log.Warn("Can't get card number form card roll event.");
                return;
            }

            // The track is masked before it is written to the log.
            Log.InfoFormat("Try to find or create order by entry card with track = {0}", CardUtils.MaskCardTrack(cardNumber));
            var customerEntity = ViewManager.ExecuteWithProgressBar(
                () => Services.Search.SearchCustomerByCardEqual(cardNumber, false),
                CommonUILocalResources.SearchProcessing);

            // When the local search finds nothing, the old braratroCard lookup is tried as a
            // fallback, except in Rms mode, where the swipe is simply dropped.
            if (customerEntity == null)
            {
                Log.Info("Customer with rolled card is not found in braratro.");
                if (ModelFactory.GroupSettings.EntryCardMode == EntryCardMode.Rms)
                    return;

                Log.Info("Trying to find customer in braratroCard (old).");
                var authData = new Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData(cardNumber, Brarovo.CashServer.Services.Data.BraratroCard51.SearchScope.CardNumber, false, false);
                // This blocks on the task's Result while the progress bar is shown.
                customerEntity = ViewManager.ExecuteWithProgressBar(
                    () => Services.CustomerToOrderBinding.TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(authData).Result,
                    CommonUILocalResources.TryFindCustomer);

                if (customerEntity == null)
                {
                    Log.Info("Customer not found in braratroCard");
                    return;
                }
                // A customer found or created through the fallback is saved before the
                // authorization event is raised.
                customerEntity.Save();
            }

            Events.OnEntryCardGuestAuthorized(this, customerEntity);
        }
    }
}
