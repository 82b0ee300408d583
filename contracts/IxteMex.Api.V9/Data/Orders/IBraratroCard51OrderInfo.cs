namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51OrderInfo
    {
    }
}
