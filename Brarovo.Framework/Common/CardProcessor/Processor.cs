using System;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>
    /// A source of card swipes (a reader, or a plug-in that reads cards): it tells when a swipe
    /// starts, when it ends and whether it gave data, the card data read, and read errors.
    /// </summary>
    public abstract class Processor
    {
        public event EventHandler CardRollStarted;

        public event EventHandler<CardRollCompletedEventArgs> CardRollCompleted;

        public event EventHandler<EventArgs<MagnetTrackData>> CardRollSucceeded;

        /// <summary>A read failed; the value tells why (null when unknown).</summary>
        public event EventHandler<EventArgs<object>> CardRollFailed;

        protected void OnCardRollStarted() => CardRollStarted?.Invoke(this, EventArgs.Empty);

        protected void OnCardRollCompleted(bool hasData) => CardRollCompleted?.Invoke(this, new CardRollCompletedEventArgs(hasData));

        protected void OnCardRollSucceeded(MagnetTrackData data) => CardRollSucceeded?.Invoke(this, new EventArgs<MagnetTrackData>(data));

        protected void OnCardRollFailed(object reason) => CardRollFailed?.Invoke(this, new EventArgs<object>(reason));
    }
}
