namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// An applied per-unit rounding (an <see cref="IRoundPricePerUnitDiscountItem"/>).
    /// </summary>
    public interface IAppliedRoundPricePerUnitDiscountItem : IAppliedSimpleDiscountItem
    {
    }
}
