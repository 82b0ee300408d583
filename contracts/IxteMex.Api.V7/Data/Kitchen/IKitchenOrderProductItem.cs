namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderProductItem : IKitchenOrderCookingItem
    {
    }
}
