namespace IxteMex.Api.V5.Data.Orders
{
    public interface IOrderCookingItemComment
    {

    }
}
