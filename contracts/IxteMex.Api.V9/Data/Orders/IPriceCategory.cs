namespace IxteMex.Api.Data.Orders
{
    public interface IPriceCategory
    {
    }
}
