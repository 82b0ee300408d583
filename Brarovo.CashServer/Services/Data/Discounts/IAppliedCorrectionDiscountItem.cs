namespace Brarovo.CashServer.Services.Data.Discounts
{
    /// <summary>
    /// An applied correction (an <see cref="ICorrectionDiscountItem"/>).
    /// </summary>
    public interface IAppliedCorrectionDiscountItem : IAppliedSimpleDiscountItem
    {
    }
}
