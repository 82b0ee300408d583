namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// A fixed correction (discount or increase) of the order sum, not tied to dishes.
    /// </summary>
    public interface ICorrectionDiscountItem : ISimpleDiscountItem
    {
    }
}
