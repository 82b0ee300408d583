namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItemDto
    {
    }
}
