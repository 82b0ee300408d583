namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IKitchenWorkload of plug-in API V4 (implemented by KitchenWorkload).
    /// </summary>
    public interface IKitchenWorkload
    {
        ICookingPlaceType CookingPlaceType { get; }
        int KitchenWorkloadInMinutes { get; }
        int CookCount { get; }
    }
}
