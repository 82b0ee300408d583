namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// A payment item paid in cash.
    /// </summary>
    public interface ICashPaymentItem : IPaymentItem
    {
    }
}
