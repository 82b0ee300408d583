namespace Brarovo.Framework.Common
{
    /// <summary>Limits the cash server sets on what the front may send it.</summary>
    public static class CoreConstants
    {
        /// <summary>
        /// The first money value the server does not take: sums are held up to 9999999999999999999
        /// (19 nines) either way, so an entry must stay below this.
        /// </summary>
        public const decimal MaxServerMoneyValue = 10000000000000000000m;
    }
}
