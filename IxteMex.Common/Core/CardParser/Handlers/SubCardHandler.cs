using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common.Core.CardParser.Handlers
{
    /// <summary>
    /// One card type of a <see cref="MultiCardHandler"/>: keeps what the swipe gave for that type
    /// until the multi-card handler can finish.
    /// </summary>
    public sealed class SubCardHandler : CardHandler
    {
        public bool IsProcessed { get; private set; }

        public bool Mandatory { get; private set; }

        public ICardInfo CardInfo { get; private set; }

        public object FailInfo { get; private set; }

        public SubCardHandler(SubCardHandlerInfo cardType, MultiCardHandler multiCardHandler)
            : base(cardType.CardType)
        {
            Mandatory = cardType.Mandatory;
            SuccessHandler = (_, args) =>
            {
                CardInfo = args.CardInfo;
                FailInfo = null;
                IsProcessed = true;
                // The swipe counts as handled only when it completes the whole multi-card.
                if (multiCardHandler.TryFinish())
                {
                    args.Handled = true;
                }
            };
            FailedHandler = (_, args, isProcessed) =>
            {
                // The type is processed only when no other parser of it is left to try.
                if (isProcessed)
                {
                    IsProcessed = true;
                }

                FailInfo = args.Value;
                multiCardHandler.TryFinish();
            };
        }

        public void Reset()
        {
            IsProcessed = false;
            CardInfo = null;
            FailInfo = null;
        }
    }
}
