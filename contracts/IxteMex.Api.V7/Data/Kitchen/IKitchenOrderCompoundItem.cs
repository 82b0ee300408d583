namespace IxteMex.Api.Data.Kitchen
{
    public interface IKitchenOrderCompoundItem : IKitchenOrderCookingItem
    {
    }
}
