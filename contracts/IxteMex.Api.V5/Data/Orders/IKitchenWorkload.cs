namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IKitchenWorkload of plug-in API V5 (implemented by KitchenWorkload).
    /// </summary>
    public interface IKitchenWorkload
    {
        ICookingPlaceType CookingPlaceType { get; }
        int KitchenWorkloadInMinutes { get; }
        int CookCount { get; }
    }
}
