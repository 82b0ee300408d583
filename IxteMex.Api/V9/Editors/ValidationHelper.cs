namespace IxteMex.Api.V9.Editors
{
    /// <summary>
    /// The bounds the edit session's checks hold amounts and prices to (the values V10's
    /// EditSessionWriter writes in place).
    /// </summary>
    internal static class ValidationHelper
    {
        /// <summary>A modifier's amount lies in 1..99.</summary>
        internal const int ModifierAmountUpperBound = 99;

        /// <summary>The largest modifier amount times the largest product amount: 99 × 1000.001.</summary>
        internal const decimal PositionAmountUpperBound = 98999.901m;

        internal const decimal ProductPriceUpperBound = 9999999999.999999999m;

        /// <summary>Items for purchase carry their price as a non-positive value.</summary>
        internal const decimal ProductPriceLowerBound = -9999999999.999999999m;
    }
}
