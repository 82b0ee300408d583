namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// DiscountItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        bool IsSelectivelyApplied { get; }
    }
}
