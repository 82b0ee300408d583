using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser.Handlers
{
    /// <summary>
    /// A subscription to card swipes of one card type: the handler run when a parser of that type
    /// reads the card, and the one run when parsing fails.
    /// </summary>
    public class CardHandler
    {
        public string CardType { get; private set; }

        public EventHandler<CardRolledEventArgs> SuccessHandler { get; protected set; }

        /// <summary>
        /// The flag tells whether every parser of the card type has been tried.
        /// </summary>
        public Action<object, EventArgs<object>, bool> FailedHandler { get; protected set; }

        protected CardHandler(string cardType)
        {
            CardType = cardType;
        }

        /// <summary>
        /// The two-argument failure handler is wrapped to drop the flag; without one FailedHandler
        /// stays null and callers skip it.
        /// </summary>
        public CardHandler(string cardType, EventHandler<CardRolledEventArgs> successHandler, EventHandler<EventArgs<object>> failedHandler)
        {
            CardType = cardType;
            SuccessHandler = successHandler;
            if (failedHandler != null)
            {
                FailedHandler = (sender, args, isProcessed) => failedHandler(sender, args);
            }
        }

        public CardHandler(string cardType, EventHandler<CardRolledEventArgs> successHandler, Action<object, EventArgs<object>, bool> failedHandler)
        {
            CardType = cardType;
            SuccessHandler = successHandler;
            FailedHandler = failedHandler;
        }
    }
}
