namespace IxteMex.Api.Data.Orders
{
    public interface IKitchenWorkload
    {
        ICookingPlaceType CookingPlaceType { get; }
        int KitchenWorkloadInMinutes { get; }
        int CookCount { get; }
    }
}
