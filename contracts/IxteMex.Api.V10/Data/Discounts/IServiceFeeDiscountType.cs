namespace IxteMex.Api.Data.Discounts
{
    public interface IServiceFeeDiscountType
    {
    }
}
