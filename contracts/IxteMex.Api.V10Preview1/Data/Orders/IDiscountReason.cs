namespace IxteMex.Api.Data.Orders
{
    public interface IDiscountReason
    {
    }
}
