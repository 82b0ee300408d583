namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IDiscountItem of plug-in API V4 (implemented by DiscountItem).
    /// </summary>
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        bool IsSelectivelyApplied { get; }
    }
}
