namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItemComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
