using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>
    /// One swipe read as several card kinds at once: what each kind's parser made of it, or why it
    /// failed, by card kind.
    /// </summary>
    public class MultiCardRolledEventArgs : EventArgs
    {
        public MultiCardRolledEventArgs(IReadOnlyDictionary<string, ICardInfo> cardInfos, IReadOnlyDictionary<string, object> failInfos)
        {
            CardInfos = cardInfos ?? throw new ArgumentNullException(nameof(cardInfos));
            FailInfos = failInfos ?? throw new ArgumentNullException(nameof(failInfos));
        }

        public IReadOnlyDictionary<string, ICardInfo> CardInfos { get; }

        public IReadOnlyDictionary<string, object> FailInfos { get; }
    }
}
