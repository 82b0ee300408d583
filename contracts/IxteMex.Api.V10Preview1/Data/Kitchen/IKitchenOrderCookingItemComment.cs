namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItemComment
    {
        string Comment { get; }
        bool Deleted { get; }
    }
}
