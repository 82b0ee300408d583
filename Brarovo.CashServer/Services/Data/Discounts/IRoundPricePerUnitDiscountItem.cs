namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// A discount that rounds the discount on one unit of each dish to the money unit.
    /// </summary>
    public interface IRoundPricePerUnitDiscountItem : ISimpleDiscountItem
    {
    }
}
