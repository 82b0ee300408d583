/*
 * Identifies a waiter from a rolled card inside a popup. A card-roll subscription delivers the
 * card, the card's user is matched against the supplied waiter collection, and the popup closes
 * with the single match as its result. No match, several matches, or a failed roll each leave the
 * popup open and post a warning message instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.CashServer.Services.Data.CardParsers;

namespace IxteMex.Controllers
{
    internal sealed class WaiterSearchByCardController : PopupController
    {
        /// <summary>
        /// These are the candidate waiters searched on every card roll.
        /// </summary>
        private readonly ICollection<IWaiterModel> waiters;

        public WaiterSearchByCardController(ICollection<IWaiterModel> waiters, IPopup control, IInputObservable inputEvents)
            : base(control)
        {
            if (inputEvents == null)
            {
                throw new ArgumentNullException(nameof(inputEvents));
            }

            this.waiters = waiters;
            // Subscribes with the arguments "auth" and 100 as given, and the returned subscription
            // is registered through AddDisposable rather than kept in a field.
            AddDisposable(inputEvents.SubscribeToCardRolled(OnCardRolledEvent, OnCardRollFailedEvent, "auth", 100));
        }

        /// <summary>
        /// This is static because it only posts the same not-found warning used for an empty match
        /// and needs no instance state.
        /// </summary>
        private static void OnCardRollFailedEvent(object sender,  EventArgs<Object>  e)
        {
            Controller.Services.Messages.AddWarningMessage(CommonUILocalResources.WaiterNotFoundWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval, false);
        }

        private void OnCardRolledEvent(object sender, CardRolledEventArgs e)
        {
            // The card info is cast directly to AuthCard, and its User is what identifies the
            // waiter.
            var card = (AuthCard)e.CardInfo;
            // Matching uses card.User.Equals, so equality is whatever the user type defines;
            // ToList materializes the matches once, so the count checks and indexing below work on
            // one snapshot.
            var suitable = waiters.Where(w => card.User.Equals(w.User)).ToList();
            if (suitable.Count == 0)
            {
                Controller.Services.Messages.AddWarningMessage(CommonUILocalResources.WaiterNotFoundWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval, false);
                return;
            }
            else if (suitable.Count > 1)
            {
                // Two or more waiters sharing the card's user is ambiguous, so none of them is
                // chosen.
                Controller.Services.Messages.AddWarningMessage(CommonUILocalResources.ManyWaitersWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval, false);
                return;
            }
            // With exactly one match, that waiter is handed to ClosePopup as the popup's result.
            ClosePopup(suitable[0]);
        }
    }
}
