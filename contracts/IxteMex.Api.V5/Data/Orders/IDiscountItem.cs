namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IDiscountItem of plug-in API V5 (implemented by DiscountItem).
    /// </summary>
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        bool IsSelectivelyApplied { get; }
    }
}
