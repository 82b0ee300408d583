namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// KitchenWorkload as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IKitchenWorkload
    {
        ICookingPlaceType CookingPlaceType { get; }
        int KitchenWorkloadInMinutes { get; }
        int CookCount { get; }
    }
}
