namespace Brarovo.CashServer.Services
{
    /// <summary>Precision of an order item's amount, as its split rules check it.</summary>
    internal static class OrderPriceConstants
    {
        /// <summary>An item amount's fractional digits: its smallest part is 0.001 (SplitCookingItem, CanSplitOrderItem).</summary>
        public const int MinimalDigits = 3;
    }
}
