namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// A flyer discount applied to an order (the flyer count stays on the concrete item).
    /// </summary>
    public interface IFlyerDiscountItem : IDiscountItem
    {
    }
}
