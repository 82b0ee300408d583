namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IAppliedDiscountItem of plug-in API V5 (implemented by AppliedDiscountItem).
    /// </summary>
    public interface IAppliedDiscountItem
    {
        IDiscountItem Discount { get; }
        decimal DiscountSum { get; }
    }
}
