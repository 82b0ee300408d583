namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>What a card parser made of a swiped card (each card kind has its own data).</summary>
    public interface ICardInfo
    {
    }
}
