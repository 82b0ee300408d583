namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// A discount that rounds the order sum to a set level (see ICashServerConfig.UseRoundSumDiscountOnlyForCashPayments).
    /// </summary>
    public interface IRoundSumDiscountItem : ISimpleDiscountItem
    {
    }
}
