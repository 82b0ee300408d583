using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser.Handlers
{
    /// <summary>
    /// One swipe read as several card types at once; the success handler gets the result of every
    /// type when all of them are processed.
    /// </summary>
    public sealed class MultiCardHandler
    {
        private static readonly EventArgs<object> EmptyCardRollFailedEventArgs = new EventArgs<object>(null);

        public List<SubCardHandler> CardHandlers { get; private set; }

        private EventHandler<MultiCardRolledEventArgs> SuccessHandler { get; set; }

        private EventHandler<EventArgs<object>> FailedHandler { get; set; }

        public MultiCardHandler(IEnumerable<SubCardHandlerInfo> cardTypes,
            EventHandler<MultiCardRolledEventArgs> successHandler, EventHandler<EventArgs<object>> failedHandler)
        {
            CardHandlers = cardTypes.Select(cardType => new SubCardHandler(cardType, this)).ToList();
            SuccessHandler = successHandler;
            FailedHandler = failedHandler;
        }

        /// <summary>
        /// Fires only once every type is processed. Success needs card info for every mandatory
        /// type; optional ones may be null. The state is reset afterwards, even if a handler
        /// throws, so the next swipe starts clean.
        /// </summary>
        public bool TryFinish()
        {
            if (!CardHandlers.All(ch => ch.IsProcessed))
            {
                return false;
            }

            try
            {
                if (CardHandlers.Where(ch => ch.Mandatory).All(ch => ch.CardInfo != null))
                {
                    SuccessHandler(this, new MultiCardRolledEventArgs(
                        CardHandlers.ToDictionary(ch => ch.CardType, ch => ch.CardInfo),
                        CardHandlers.ToDictionary(ch => ch.CardType, ch => ch.FailInfo)));
                    return true;
                }

                FailedHandler?.Invoke(this, EmptyCardRollFailedEventArgs);
                return false;
            }
            finally
            {
                CardHandlers.ForEach(ch => ch.Reset());
            }
        }
    }
}
