using System;

namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>A swiped card a parser recognised; a handler that took it sets <see cref="Handled"/>.</summary>
    public class CardRolledEventArgs : EventArgs
    {
        public CardRolledEventArgs(ICardInfo cardInfo)
        {
            CardInfo = cardInfo;
        }

        public ICardInfo CardInfo { get; }

        public bool Handled { get; set; }
    }
}
