namespace IxteMex.Api.Data.Orders
{
    public interface IOrderHistoryItem
    {
    }
}
