namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// An applied order-sum rounding (an <see cref="IRoundSumDiscountItem"/>).
    /// </summary>
    public interface IAppliedRoundSumDiscountItem : IAppliedSimpleDiscountItem
    {
    }
}
