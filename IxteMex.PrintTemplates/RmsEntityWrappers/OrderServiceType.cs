namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Service type of an order.</summary>
    public enum OrderServiceType
    {
        Common,
        DeliveryByCourier,
        DeliveryPickup
    }
}
