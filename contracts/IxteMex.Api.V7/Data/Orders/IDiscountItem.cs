namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
        bool IsSelectivelyApplied { get; }
    }
}
