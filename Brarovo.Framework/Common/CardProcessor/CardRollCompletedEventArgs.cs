using System;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>The end of a swipe; <see cref="HasData"/> is false when the reader gave no card data.</summary>
    public class CardRollCompletedEventArgs : EventArgs
    {
        public CardRollCompletedEventArgs(bool hasData)
        {
            HasData = hasData;
        }

        public bool HasData { get; }
    }
}
