namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of a discount card (IDiscountCardInfo) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class DiscountCardInfoResolver
    {
    }
}
