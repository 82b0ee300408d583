namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// OrderServiceType as plug-in API V6 names it.
    /// </summary>
    public enum OrderServiceType
    {
        DeliveryOrder,
        TableOrder,
        BarOrder,
        /// <summary>Not a delivery: a delivery order cannot take an order type of this kind (Editors/Actions/CreateDeliveryOrder.cs).</summary>
        Common
    }
}
