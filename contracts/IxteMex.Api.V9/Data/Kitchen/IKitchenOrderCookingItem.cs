namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCookingItem
    {
    }
}
