namespace IxteMex.Api.Data.Orders
{
    public interface IKitchenWorkload
    {
        int CookCount { get; }
        ICookingPlaceType CookingPlaceType { get; }
        int KitchenWorkloadInMinutes { get; }
    }
}
